/*
 * Report appearance hints valued 0 to 3; Normal is the default.
 */
namespace Unity.Cloud.UserReporting
{
	public enum UserReportAppearanceHint
	{
		Normal,
		Landscape,
		Portrait,
		Large
	}
}
