using System.Collections.Generic;

/// <summary>
/// A path found by AStar: grid cells from the start cell to the last cell reached, and the cost of
/// walking them (1000 per straight step, 1414 per diagonal step, the units of movement range).
/// </summary>
public class AStarPath
{
	public List<V2Int> points = new List<V2Int>();
	public int distance;
}
