/*
 * Component that, when it awakes, caches the General found on the Manager object.
 */
using Steamworks;
using UnityEngine;

public class MassJoin : MonoBehaviour
{
    General general;
    int joinStarted;
    int massJoinStatus;

    void Awake()
    {
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
    }

    void Update()
    {
        
    }
}
