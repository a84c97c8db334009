/// <summary>
/// World phases valued 0 to 4, matching Phase member for member.
/// </summary>
public enum WorldPhase
{
	none,
	giveOrders,
	waitForOthers,
	placeBoughtUnits,
	action
}
