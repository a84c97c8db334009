/// <summary>
/// Wins and losses recorded for one piece of content (race, game mode, difficulty, hunt, token).
/// </summary>
[System.Serializable]
public class VictoryCounts
{
	public int wins;
	public int losses;

	public VictoryCounts(int wins, int losses)
	{
		this.wins = wins;
		this.losses = losses;
	}
}
