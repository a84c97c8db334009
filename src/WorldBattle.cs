using System.Collections.Generic;

/// <summary>
/// A battle on one overworld circle between the players whose things stand in it, made by
/// WorldManager.CreateBattles at the end of an action phase. Flags are int 0/1.
/// </summary>
public class WorldBattle
{
	public WorldCircle worldCircle;
	public List<Player> players;
	public int hasHumanPlayer;
	public int helpCircleJoined;

	public WorldBattle(WorldCircle worldCircle, List<Player> players, int hasHumanPlayer)
	{
		this.worldCircle = worldCircle;
		// CreateBattles clears and refills one list for every circle, so the battle keeps a copy.
		this.players = new List<Player>(players);
		this.hasHumanPlayer = hasHumanPlayer;
	}
}
