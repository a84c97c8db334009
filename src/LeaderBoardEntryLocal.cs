/*
 * Holds one downloaded leaderboard row: global rank, Steam user, display name and score.
 */
using Steamworks;

public class LeaderBoardEntryLocal
{
	public int rank;

	public CSteamID steamId;

	public string name;

	public int score;

	public LeaderBoardEntryLocal(int rank, CSteamID steamId, string name, int score)
	{
		this.rank = rank;
		this.steamId = steamId;
		this.name = name;
		this.score = score;
	}
}
