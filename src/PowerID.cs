/// <summary>
/// Power kinds, eight members numbered 0 to 7 in declaration order.
/// </summary>
public enum PowerID
{
	moveAndAttackWithCircles,
	alterMoney,
	alterLives,
	alterReputation,
	rerollMarket,
	changeTokenLevel,
	teleportCircle,
	controlTokenTypes
}
