/// <summary>
/// A single player hunt: defeat the quest giver of questGiverType shown under the name at
/// qgNameIndex, on the area map areaMapFname.
/// </summary>
public class MonsterHuntType
{
	public int id;
	public QuestGiverType questGiverType;
	public int qgNameIndex;
	public string areaMapFname;
	public UnLockable unLockable;
	public VictoryCounts victoryCounts;

	public MonsterHuntType(int id, QuestGiverType questGiverType, int qgNameIndex)
	{
		this.id = id;
		this.questGiverType = questGiverType;
		this.qgNameIndex = qgNameIndex;
		areaMapFname = "";
		unLockable = new UnLockable("", 0);
		victoryCounts = new VictoryCounts(0, 0);
	}
}
