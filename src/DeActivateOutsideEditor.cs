/*
 * Switches its object off whenever it is enabled outside the Unity editor, so it only stays active
 * in the editor.
 */
using UnityEngine;

public class DeActivateOutsideEditor : MonoBehaviour
{
    public void OnEnable()
    {
        if(Application.isEditor == false)
        {
            gameObject.SetActive(false);
        }
    }
}
