/*
 * While general.isDemo is above zero, each frame either makes this object's Button
 * non-interactable (when hideIfButton is zero or less and a Button exists) or deactivates the
 * whole object. Outside demo mode it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideInSPDemo : MonoBehaviour
{
    General general;
    Button button;

    public int hideIfButton;

    private void Awake()
    {
    }


    private void OnEnable()
    {
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        button = GetComponent<Button>();
    }

    private void Update()
    {
        if (general && general.isDemo > 0)
        {
            if (hideIfButton <= 0 && button)
            {
                button.interactable = false;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
