// Stand-in for Unity's user reporting plugin (UnityUserReporting, UserReportingClient, UserReport, UserReportingMonitor):
// the reporting service is not rebuilt; a configured client exists and a triggered report is logged, not sent.
namespace Unity.Cloud.UserReporting
{
	public class UserReport { }
}

namespace Unity.Cloud.UserReporting.Client
{
	public class UserReportingClient { }
}

namespace Unity.Cloud.UserReporting.Plugin
{
	using Unity.Cloud.UserReporting.Client;

	public static class UnityUserReporting
	{
		public static UserReportingClient CurrentClient { get; private set; }
		public static void Configure() { CurrentClient = new UserReportingClient(); }
	}

	public class UserReportingMonitor : UnityEngine.MonoBehaviour
	{
		protected void Trigger()
		{
			if (UnityUserReporting.CurrentClient != null) UnityEngine.Debug.LogWarning(GetType().Name + ": user report not sent, the reporting service is not available");
		}
	}
}
