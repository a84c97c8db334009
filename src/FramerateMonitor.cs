/*
 * Counts how long the frame rate has stayed below MinimumFramerate and calls the inherited Trigger
 * once that streak exceeds MaximumDurationInSeconds, then starts counting again.
 */
using Unity.Cloud.UserReporting.Plugin;
using UnityEngine;

public class FramerateMonitor : UserReportingMonitor
{
    private float duration;

    public float MaximumDurationInSeconds = 10.0f;
    public float MinimumFramerate = 15.0f;

    private void Update()
    {
        var deltaT = Time.deltaTime;
        if (1 / deltaT < MinimumFramerate)
        {
            duration += deltaT;
        }
        else
        {
            // A single frame at or above the minimum clears the streak.
            duration = 0.0f;
        }

        if (duration > MaximumDurationInSeconds)
        {
            duration = 0.0f;
            Trigger();
        }
    }
}
