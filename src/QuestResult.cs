/// <summary>
/// Quest outcomes: none at 0 is the default value, succeeded is 1, failed is 2.
/// </summary>
public enum QuestResult
{
	none,
	succeeded,
	failed
}
