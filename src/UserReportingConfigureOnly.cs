using UnityEngine;
using Unity.Cloud.UserReporting.Plugin;

public class UserReportingConfigureOnly : MonoBehaviour
{
    /// <summary>
    /// Configures only when no client exists, so an existing configuration is never replaced.
    /// </summary>
    private void Start()
    {
        // Attempt to configure user reporting, if not configured automatically
        if (UnityUserReporting.CurrentClient == null)
        {
            UnityUserReporting.Configure();
        }
    }
}
