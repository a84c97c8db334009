/// <summary>
/// Whether a search keeps the highest or lowest score, and whether A* produces a path or a movement
/// range.
/// </summary>
public enum KeepMaxOrMinScore
{
	keepMax,
	keepMin
}

public enum AStarMode
{
	path,
	movementRange
}
