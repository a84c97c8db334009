// Stand-in for UnityEngine.Analytics: the analytics service is not rebuilt; events are checked and then dropped.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, InvalidData }

	public static class Analytics
	{
		public static AnalyticsResult SetUserId(string userId) => userId == null ? AnalyticsResult.InvalidData : AnalyticsResult.Ok;
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			string.IsNullOrEmpty(customEventName) ? AnalyticsResult.InvalidData : AnalyticsResult.Ok;
	}
}
