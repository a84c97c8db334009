/// <summary>
/// Names leaderboards; the 15 members take implicit values 0 through 14 in declaration order.
/// </summary>
public enum LeaderBoardID
{
	ratingPvp,
	pvpWins,
	sPNormalWinTurn,
	coopWins,
	xp,
	humanMultiWins,
	orcMultiWins,
	wizardMultiWins,
	humanMultiLosses,
	orcMultiLosses,
	wizardMultiLosses,
	ratingPvpUnranked,
	pvpLosses,
	gamesWithTS,
	gamesWithDesync
}
