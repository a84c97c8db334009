/*
 * Starts the flame sprite animation with each frame given 8 more timing units than the previous
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurningParticles : MonoBehaviour
{
    private ManualAnimation manualAnimation;

    void Awake()
    {
        manualAnimation = transform.Find("FlameSprite").GetComponent<ManualAnimation>();

        List<int> timing = new List<int>();

        int val = 8;

        timing.Add(val);
        for (int i = 1; i < manualAnimation.sprites.Count; i++)
        {
            // Timings are cumulative: three sprites give 8, 16, 24.
            timing.Add(timing[i - 1] + val);
        }
        manualAnimation.Init(manualAnimation.spriteRenderer, manualAnimation.sprites, timing, 1, 0);
    }
}
