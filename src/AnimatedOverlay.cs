/*
 * Destroys its GameObject once durationMS milliseconds of real time have passed since Start, with
 * any value of zero or less replaced by 6000.
 */
using UnityEngine;
using System.Diagnostics;

public class AnimatedOverlay : MonoBehaviour
{
    public int durationMS;

    /// <summary>
    /// A Stopwatch counts wall-clock time, so Time.timeScale does not affect when the object is
    /// destroyed.
    /// </summary>
    private Stopwatch sw = new Stopwatch();

    private void Start()
    {
        if (durationMS <= 0) {
            durationMS = 6000;
        }
        sw.Start();
    }

    private void Update()
    {
        if (durationMS > 0) {
            if (sw.ElapsedMilliseconds >= durationMS) {
                Destroy(gameObject);
            }
        }
    }
}
