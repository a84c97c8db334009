/// <summary>
/// Values of ManageMatch.matchFinishResult.
/// </summary>
public static class FinishResult
{
	public const int victory = 1;
}
