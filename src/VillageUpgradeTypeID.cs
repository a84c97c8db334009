/// <summary>
/// Village upgrade types; farm is the only member, with value 0.
/// </summary>
public enum VillageUpgradeTypeID
{
	farm
}
