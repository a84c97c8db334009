/// <summary>
/// Saved form of a VillageUpgrade: the type by id, and the level.
/// </summary>
[System.Serializable]
public class VillageUpgradeData
{
	public int villageUpgradeTypeID;
	public int level;

	public VillageUpgradeData(VillageUpgrade villageUpgrade)
	{
		villageUpgradeTypeID = villageUpgrade.villageUpgradeType.id;
		level = villageUpgrade.level;
	}
}
