/*
 * Lists the services a user reporting client needs from its platform: JSON conversion, device
 * metadata, report changes, HTTP posting, background tasks, analytics events, screenshots and
 * per-frame hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Cloud.UserReporting.Client
{
	public interface IUserReportingPlatform
	{
		T DeserializeJson<T>(string json);
		IDictionary<string, string> GetDeviceMetadata();
		void ModifyUserReport(UserReport userReport);
		void OnEndOfFrame(UserReportingClient client);
		/// <summary>
		/// Results come back through callbacks rather than return values: progress as two floats,
		/// completion as a bool and a byte array.
		/// </summary>
		void Post(string endpoint, string contentType, byte[] content, Action<float, float> progressCallback, Action<bool, byte[]> callback);
		void RunTask(Func<object> task, Action<object> callback);
		void SendAnalyticsEvent(string eventName, Dictionary<string, object> eventData);
		string SerializeJson(object instance);
		void TakeScreenshot(int frameNumber, int maximumWidth, int maximumHeight, object source, Action<int, byte[]> callback);
		void Update(UserReportingClient client);
	}
}
