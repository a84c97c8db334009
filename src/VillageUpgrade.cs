/// <summary>
/// The level a village has reached in one upgrade type.
/// </summary>
public class VillageUpgrade
{
	public VillageUpgradeType villageUpgradeType;
	public int level;

	public VillageUpgrade(VillageUpgradeType villageUpgradeType)
	{
		this.villageUpgradeType = villageUpgradeType;
		level = villageUpgradeType.startLevel;
	}
}
