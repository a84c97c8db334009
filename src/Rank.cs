using UnityEngine;

/// <summary>
/// A rating band shown next to player names; a player holds the highest rank whose minScore their
/// leaderboard score reaches.
/// </summary>
public class Rank
{
	public int id;
	public string technicalName;
	public string name;
	public int minScore;
	public Sprite sprite;

	public Rank(int id, string technicalName, int minScore)
	{
		this.id = id;
		this.technicalName = technicalName;
		this.minScore = minScore;
		name = technicalName;
	}
}
