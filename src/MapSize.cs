/// <summary>
/// Overworld size: the number of area rounds around the start and the quest giver limit.
/// </summary>
public class MapSize
{
	public int id;
	public string name;
	public int areaRounds;
	public int questGiversMaxCount;
	public UnLockable unLockable;

	public MapSize(int id)
	{
		this.id = id;
		name = "";
	}
}
