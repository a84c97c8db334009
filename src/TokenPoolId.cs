/// <summary>
/// Token pools, five members valued 0 through 4.
/// </summary>
public enum TokenPoolId
{
	basicNotOwned,
	advancedNotOwned,
	basicRecruitsNotOwned,
	advancedRecruitsNotOwned,
	lateGameMayBeOwned
}
