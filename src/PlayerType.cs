/// <summary>
/// A record pairing a player type id with its display name.
/// </summary>
public class PlayerType
{
	public int id;

	public string name;

	public PlayerType(int id, string name)
	{
		this.id = id;
		this.name = name;
	}
}
