/*
 * Metrics gathering modes; Automatic is 0 and therefore the default value.
 */
namespace Unity.Cloud.UserReporting.Client
{
	public enum MetricsGatheringMode
	{
		Automatic,
		Manual,
		Disabled
	}
}
