/// <summary>
/// Turn phases valued 0 to 4; WorldPhase has the same members with the same values.
/// </summary>
public enum Phase
{
	none,
	giveOrders,
	waitForOthers,
	placeBoughtUnits,
	action
}
