/*
 * Re-enables every listed GameObject each frame while General's debugModeCE is positive. Init must
 * run first; until then Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugManager : MonoBehaviour
{
    General general;

    public List<GameObject> reactivateInDebug = new List<GameObject>();

    public void Init()
    {
        general = GetComponent<General>();
    }

    void Update()
    {
        if (general == null || general.debugModeCE <= 0) { return; }
        // Null entries, such as destroyed objects, are skipped.
        for (int a = reactivateInDebug.Count - 1; a >= 0; a--)
        {
            if (reactivateInDebug[a] != null)
            {
                reactivateInDebug[a].SetActive(true);
            }
        }
    }    
}
