/// <summary>
/// Tutorial tips; none is -1, so buyCreatures is 0 and Count is 10.
/// </summary>
public enum TutorialTipID
{
	none = -1,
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
