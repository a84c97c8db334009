/// <summary>
/// Count must stay last; it equals the number of tips (10).
/// </summary>
public enum TutorialTipID
{
	buyCreatures,
	endTurn,
	moveOnMines,
	zoomCamera,
	meleeAttacking,
	abilities,
	shiftOrders,
	gameSpeed,
	defeatAllToWin,
	autoSelectCanBeToggled,
	Count
}
