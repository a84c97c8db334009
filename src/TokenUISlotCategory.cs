/// <summary>
/// Token slot kinds, nine members valued 0 through 8.
/// </summary>
public enum TokenUISlotCategory
{
	regular,
	buyThis,
	reward,
	readOnly,
	tokenopedia,
	selectStartToken,
	favorUpgradeThisToken,
	favorAskForSpecificToken,
	freeToken
}
