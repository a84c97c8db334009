/*
 * Named container for one leaderboard's rows, starting with an empty list.
 */
using System.Collections.Generic;
using Steamworks;

public class LeaderBoardLocal
{
	public string name;

	public List<LeaderBoardEntryLocal> entries;

	public LeaderBoardLocal(string name)
	{
		this.name = name;
		entries = new List<LeaderBoardEntryLocal>();
	}
}
