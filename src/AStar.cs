using System.Collections.Generic;
using Priority_Queue;
using UnityEngine;

/// <summary>
/// A* over the battle grid. Cells reserved by other units block the way, except the goal cell (a
/// unit walks up to the one it attacks) and cells of hostiles that are invisible to the searching
/// player. Steps cost 1000 straight and 1414 diagonally, as Movement counts distanceMovedThisRound,
/// and no diagonal step squeezes between two linked snake parts.
/// </summary>
public class AStar : MonoBehaviour
{
	int size;
	int[][] neighbours;
	int[] cost;
	int[] cameFrom;
	int[] visitStamp;
	int stamp;
	ManageMovement manageMovement;

	void Awake()
	{
		manageMovement = GetComponent<ManageMovement>();
	}

	public void CreatePointMapWithAllAdjecentNeighbours()
	{
		if (manageMovement == null)
		{
			manageMovement = GetComponent<ManageMovement>();
		}
		size = manageMovement.mapSizeGrids;
		int n = size * size;
		neighbours = new int[n][];
		cost = new int[n];
		cameFrom = new int[n];
		visitStamp = new int[n];
		stamp = 0;
		List<int> list = new List<int>();
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				list.Clear();
				for (int dy = -1; dy <= 1; dy++)
				{
					for (int dx = -1; dx <= 1; dx++)
					{
						if ((dx != 0 || dy != 0) && x + dx >= 0 && x + dx < size && y + dy >= 0 && y + dy < size)
						{
							list.Add((y + dy) * size + x + dx);
						}
					}
				}
				neighbours[y * size + x] = list.ToArray();
			}
		}
	}

	/// <summary>
	/// path mode: the cells from 'from' to 'to', cut where the cost passes maxRange. With
	/// mustReachTarget above 0 only a complete path within maxRange is returned, else null; with 0 an
	/// unreachable target gives the way to the reachable cell nearest to it. movementRange mode: every
	/// cell reachable within maxRange ('to' is ignored).
	/// </summary>
	public AStarPath Search(V2Int from, V2Int to, int maxRange, Movement movement, int mustReachTarget, AStarMode mode, Player player)
	{
		if (neighbours == null || size != manageMovement.mapSizeGrids)
		{
			CreatePointMapWithAllAdjecentNeighbours();
		}
		if (OutOfMap(from) > 0 || (mode == AStarMode.path && OutOfMap(to) > 0))
		{
			return null;
		}
		int start = from.y * size + from.x;
		int goal = mode == AStarMode.path ? to.y * size + to.x : -1;
		stamp++;
		SimplePriorityQueue<int, int> open = new SimplePriorityQueue<int, int>();
		Visit(start, 0, -1);
		open.Enqueue(start, Heuristic(start, goal));
		int best = start;
		AStarPath ret = new AStarPath();
		while (open.Count > 0)
		{
			int c = open.Dequeue();
			if (c == goal)
			{
				best = c;
				break;
			}
			if (mode == AStarMode.movementRange)
			{
				ret.points.Add(Point(c));
				ret.distance = Mathf.Max(ret.distance, cost[c]);
			}
			else if (Heuristic(c, goal) < Heuristic(best, goal))
			{
				best = c;
			}
			foreach (int nb in neighbours[c])
			{
				int step = (nb % size == c % size || nb / size == c / size) ? 1000 : 1414;
				int g = cost[c] + step;
				// A cell that cannot lead to the goal within range is not worth opening when the goal
				// must be reached.
				if ((mode == AStarMode.movementRange && g > maxRange) || (visitStamp[nb] == stamp && cost[nb] <= g)
					|| (mustReachTarget > 0 && mode == AStarMode.path && g + Heuristic(nb, goal) > maxRange))
				{
					continue;
				}
				if ((nb != goal && Blocked(nb, movement, player) > 0)
					|| (step > 1000 && manageMovement.NextGridGoesThroughSnakeDiagonally(Point(c), Point(nb), movement) != null))
				{
					continue;
				}
				Visit(nb, g, c);
				if (open.Contains(nb))
				{
					open.UpdatePriority(nb, g + Heuristic(nb, goal));
				}
				else
				{
					open.Enqueue(nb, g + Heuristic(nb, goal));
				}
			}
		}
		if (mode == AStarMode.movementRange)
		{
			return ret;
		}
		if (best != goal && mustReachTarget > 0)
		{
			return null;
		}
		List<int> cells = new List<int>();
		for (int c = best; c != -1; c = cameFrom[c])
		{
			cells.Add(c);
		}
		for (int i = cells.Count - 1; i >= 0; i--)
		{
			if (cost[cells[i]] > maxRange)
			{
				if (mustReachTarget > 0)
				{
					return null;
				}
				break;
			}
			ret.points.Add(Point(cells[i]));
			ret.distance = cost[cells[i]];
		}
		return ret;
	}

	int Blocked(int cell, Movement movement, Player player)
	{
		Movement owner = manageMovement.reserved[cell % size, cell / size];
		if (owner == null || owner == movement)
		{
			return 0;
		}
		// The searching player does not know about hostiles it cannot see.
		if (player != null && owner.thing != null && owner.thing.isInvisible > 0 && player.diplomacy[owner.thing.player.id] <= 0)
		{
			return 0;
		}
		return 1;
	}

	void Visit(int cell, int g, int parent)
	{
		visitStamp[cell] = stamp;
		cost[cell] = g;
		cameFrom[cell] = parent;
	}

	int Heuristic(int cell, int goal)
	{
		if (goal < 0)
		{
			return 0;
		}
		int dx = Mathf.Abs(cell % size - goal % size);
		int dy = Mathf.Abs(cell / size - goal / size);
		return 1000 * Mathf.Max(dx, dy) + 414 * Mathf.Min(dx, dy);
	}

	int OutOfMap(V2Int p)
	{
		return (p == null || p.x < 0 || p.y < 0 || p.x >= size || p.y >= size || manageMovement.reserved == null) ? 1 : 0;
	}

	V2Int Point(int cell)
	{
		return new V2Int(cell % size, cell / size);
	}
}
