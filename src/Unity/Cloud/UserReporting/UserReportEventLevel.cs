/*
 * Report event levels, from Info at 0 up to Error at 3.
 */
namespace Unity.Cloud.UserReporting
{
	public enum UserReportEventLevel
	{
		Info,
		Success,
		Warning,
		Error
	}
}
