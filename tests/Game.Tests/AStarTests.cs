/*
 * Tests AStar.Search on a grid of walls that are cells reserved for an inactive unit's Movement.
 * The expected distances show that a straight step costs 1000 and a diagonal step costs 1414, and
 * the tests also check the cost budget and the search modes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AStarTests
{
	static AStar Grid(params (int x, int y)[] walls)
	{
		EngineLoop.Reset();
		GameObject manager = new GameObject("Manager");
		ManageMovement mm = manager.AddComponent<ManageMovement>();
		AStar aStar = manager.AddComponent<AStar>();
		GameObject other = new GameObject("unit");
		other.SetActive(false);
		Movement blocker = other.AddComponent<Movement>();
		mm.Restart(5);
		foreach (var w in walls) mm.ReserveFor(new V2Int(w.x, w.y), blocker);
		return aStar;
	}

	static (int, int)[] Cells(AStarPath p) => p.points.Select(v => (v.x, v.y)).ToArray();

	[Fact]
	public void PathGoesAroundReservedCellsToAnOccupiedGoal()
	{
		AStar aStar = Grid((2, 1), (2, 2), (2, 3), (2, 4), (4, 4));
		AStarPath p = aStar.Search(new V2Int(0, 4), new V2Int(4, 4), 20000, null, 0, AStarMode.path, null);

		(int x, int y)[] cells = Cells(p);
		Assert.Equal((4, 4), cells[^1]);
		Assert.Contains((2, 0), cells);
		Assert.DoesNotContain(cells, c => c.x == 2 && c.y > 0);
		Assert.All(cells.Zip(cells.Skip(1)), s => Assert.Equal(1, Mathf.Max(Mathf.Abs(s.First.x - s.Second.x), Mathf.Abs(s.First.y - s.Second.y))));
		// Each leg, from (0,4) to (2,0) and from (2,0) to (4,4), takes two diagonal and two
		// straight steps, so it costs 2828 + 2000 = 4828; the two legs together cost 9656.
		Assert.Equal(2 * (2 * 1414 + 2000), p.distance);
		Assert.Equal((2, 0), Cells(aStar.Search(new V2Int(0, 4), new V2Int(4, 4), 2 * 1414 + 2000, null, 0, AStarMode.path, null))[^1]);
		// The budget of 9000 is below 9656, and with the fifth argument set to 1 the search gives
		// null instead of the partial path that 0 allows.
		Assert.Null(aStar.Search(new V2Int(0, 4), new V2Int(4, 4), 9000, null, 1, AStarMode.path, null));
		Assert.Equal(3, aStar.Search(new V2Int(0, 4), new V2Int(-1, -1), 1000, null, 1, AStarMode.movementRange, null).points.Count);
	}

	[Fact]
	public void WalledOffTargetGivesNullOrTheWayToTheNearestCell()
	{
		AStar aStar = Grid((2, 4), (3, 4), (3, 3), (4, 3));

		Assert.Null(aStar.Search(new V2Int(0, 0), new V2Int(4, 4), 20000, null, 1, AStarMode.path, null));
		AStarPath p = aStar.Search(new V2Int(0, 0), new V2Int(4, 4), 20000, null, 0, AStarMode.path, null);
		// The walls box in (4,4), and (4,2) is reached from (0,0) in two diagonal and two straight
		// steps, which cost 4828.
		Assert.Equal((4, 2), Cells(p)[^1]);
		Assert.Equal(2 * 1414 + 2000, p.distance);
	}
}
