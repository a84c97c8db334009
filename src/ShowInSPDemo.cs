/*
 * Turns off its own game object in the first frame where the manager's General component reports
 * that the game is not a demo.
 */
using UnityEngine;

public class ShowInSPDemo : MonoBehaviour
{
    General general;
    void Awake()
    {
    }
    private void OnEnable()
    {
        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
    }

    // Update is called once per frame
    void Update()
    {
        if (general && general.isDemo <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
