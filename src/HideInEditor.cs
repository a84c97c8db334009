/*
 * Deactivates its own GameObject whenever it is enabled inside the Unity Editor.
 */
using UnityEngine;

public class HideInEditor : MonoBehaviour
{
    private void OnEnable()
    {
        if (Application.isEditor)
        {
            gameObject.SetActive(false);
        }
    }
}
