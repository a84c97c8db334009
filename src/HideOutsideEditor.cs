/*
 * Deactivates this object once General's debugModeCE is zero or less, first adding it to
 * debugManager.reactivateInDebug.
 */
using UnityEngine;

public class HideOutsideEditor : MonoBehaviour
{
    General general;

    public void OnEnable()
    {
        GameObject manager = GameObject.Find("Manager");
        if (manager)
        {
            general = manager.GetComponent<General>();
        }
    }


    public void Update()
    {
        if (general && general.debugModeCE <= 0 && gameObject.activeSelf)
        {
            general.debugManager.reactivateInDebug.Add(gameObject);
            gameObject.SetActive(false);
        }
    }
}
