/// <summary>
/// A lobby entry: the network player (null in single player) and the game player it controls.
/// </summary>
public class PlayerNetAndPlayer
{
	public PlayerNet pn;
	public Player p;

	public PlayerNetAndPlayer(PlayerNet pn, Player p)
	{
		this.pn = pn;
		this.p = p;
	}
}
