/*
 * Caches the General and ManageContent components found on its own GameObject when it wakes.
 */
using UnityEngine;

public class Services : MonoBehaviour
{
    General general;
    ManageContent manageContent;

    void Awake()
    {
        general = (General)GetComponent(typeof(General));
        manageContent = (ManageContent)GetComponent(typeof(ManageContent));
    }
}
