/*
 * Screenshot formats: Raw is 0 and Png is 1.
 */
namespace Unity.Screenshots
{
	public enum ScreenshotType
	{
		Raw,
		Png
	}
}
