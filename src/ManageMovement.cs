using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle grid: mapSizeGrids cells a side, cell (x,y) centred on position (x*1000, y*1000).
/// Each cell is reserved by at most one grounded unit (reserved); paths, free-cell searches and
/// projectile hits are worked out on it in integer math, so every peer gets the same result.
/// </summary>
public class ManageMovement : MonoBehaviour
{
	public int mapSizeGrids;
	public Movement[,] reserved;
	public ThingPlaceHolder[,] thingPlaceHolderMap;
	public List<Movement> movements = new List<Movement>();

	General general;
	ManageMatch manageMatch;

	void Awake()
	{
		general = GetComponent<General>();
		manageMatch = GetComponent<ManageMatch>();
	}

	public void Restart(int newMapSizeGrids)
	{
		mapSizeGrids = newMapSizeGrids;
		reserved = new Movement[mapSizeGrids, mapSizeGrids];
		thingPlaceHolderMap = new ThingPlaceHolder[mapSizeGrids, mapSizeGrids];
		movements.Clear();
	}

	public int GridPosOutsideGrid(V2Int gridPos)
	{
		if (gridPos == null || gridPos.x < 0 || gridPos.y < 0 || gridPos.x >= mapSizeGrids || gridPos.y >= mapSizeGrids)
		{
			return 1;
		}
		return 0;
	}

	public int Pos1000OutsideGrid(V2Int pos1000)
	{
		return GridPosOutsideGrid(general.CalcGridPos(pos1000));
	}

	public Movement GetReservationOwner(V2Int gridPos, Movement asking = null)
	{
		if (reserved == null || GridPosOutsideGrid(gridPos) > 0)
		{
			return null;
		}
		return reserved[gridPos.x, gridPos.y];
	}

	public void ReserveFor(V2Int gridPos, Movement movement)
	{
		if (reserved != null && GridPosOutsideGrid(gridPos) <= 0)
		{
			reserved[gridPos.x, gridPos.y] = movement;
		}
	}

	/// <summary>
	/// Frees the cell only if the given unit holds it.
	/// </summary>
	public void UnReserveFromMe(V2Int gridPos, Movement movement)
	{
		if (GetReservationOwner(gridPos) == movement && movement != null)
		{
			reserved[gridPos.x, gridPos.y] = null;
		}
	}

	/// <summary>
	/// Rebuilds the reservations from where the units stand once everyone has finished: gone units
	/// leave the list, airborne and transported units hold no cell.
	/// </summary>
	public void ResetReservationsAfterRoundEnd()
	{
		if (reserved == null)
		{
			return;
		}
		System.Array.Clear(reserved, 0, reserved.Length);
		for (int i = movements.Count - 1; i >= 0; i--)
		{
			Movement m = movements[i];
			if (m == null || m.thing == null || m.thing.hasBeenDestroyed > 0)
			{
				movements.RemoveAt(i);
			}
		}
		foreach (Movement m in movements)
		{
			if (m.inAir <= 0 && m.gridPos != null && manageMatch.ThingIsNull(m.thing.transportedBy) > 0 && GetReservationOwner(m.gridPos) == null)
			{
				ReserveFor(m.gridPos, m);
			}
		}
	}

	public void ClearThingPlaceHolderMap()
	{
		if (thingPlaceHolderMap != null)
		{
			System.Array.Clear(thingPlaceHolderMap, 0, thingPlaceHolderMap.Length);
		}
	}

	int IsFree(V2Int gridPos, Movement me)
	{
		if (reserved == null || GridPosOutsideGrid(gridPos) > 0)
		{
			return 0;
		}
		Movement owner = reserved[gridPos.x, gridPos.y];
		return (owner == null || owner == me) ? 1 : 0;
	}

	/// <summary>
	/// firstChoice if it is free, else the nearest free cell on growing squares around aroundGridPos,
	/// each square scanned from its lower left corner. placementSpreadValue above 1 keeps that many
	/// cells between candidates (spreads placed units out); when no such cell is left, tighter
	/// spacing is tried. Null if the map is full.
	/// </summary>
	public V2Int FindFreeGridPosLowerLeft(V2Int aroundGridPos, V2Int firstChoice, Movement me, int placementSpreadValue = 1)
	{
		if (IsFree(firstChoice, me) > 0)
		{
			return new V2Int(firstChoice.x, firstChoice.y);
		}
		if (aroundGridPos == null)
		{
			return null;
		}
		for (int spread = Mathf.Max(1, placementSpreadValue); spread >= 1; spread--)
		{
			for (int r = 0; r <= 2 * mapSizeGrids / spread; r++)
			{
				for (int i = -r; i <= r; i++)
				{
					for (int j = -r; j <= r; j++)
					{
						if (Mathf.Max(Mathf.Abs(i), Mathf.Abs(j)) != r)
						{
							continue;
						}
						V2Int g = new V2Int(aroundGridPos.x + i * spread, aroundGridPos.y + j * spread);
						if (IsFree(g, me) > 0)
						{
							return g;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// For a unit coming down where it cannot land: the first free cell further along its last
	/// direction of movement, else the nearest free cell.
	/// </summary>
	public V2Int FindFreeGridPosBasedOnSpeeds(V2Int aroundGridPos, V2Int firstChoice, Movement me, int hspeed, int vspeed)
	{
		int sx = System.Math.Sign(hspeed);
		int sy = System.Math.Sign(vspeed);
		if (aroundGridPos != null && (sx != 0 || sy != 0))
		{
			for (int r = 1; r < mapSizeGrids; r++)
			{
				V2Int g = new V2Int(aroundGridPos.x + sx * r, aroundGridPos.y + sy * r);
				if (GridPosOutsideGrid(g) > 0)
				{
					break;
				}
				if (IsFree(g, me) > 0)
				{
					return g;
				}
			}
		}
		return FindFreeGridPosLowerLeft(aroundGridPos, firstChoice, me, 1);
	}

	/// <summary>
	/// The (up to 8) cells next to gridPos that lie in the map, straight ones first.
	/// </summary>
	public List<V2Int> GetGridPositionsAround(V2Int gridPos)
	{
		List<V2Int> ret = new List<V2Int>();
		int[] dx = { 1, 0, -1, 0, 1, -1, -1, 1 };
		int[] dy = { 0, 1, 0, -1, 1, 1, -1, -1 };
		for (int i = 0; i < 8; i++)
		{
			V2Int g = new V2Int(gridPos.x + dx[i], gridPos.y + dy[i]);
			if (GridPosOutsideGrid(g) <= 0)
			{
				ret.Add(g);
			}
		}
		return ret;
	}

	/// <summary>
	/// Cells of the map whose centre is within radius (position units) of the centre of centreGridPos.
	/// </summary>
	public List<V2Int> ListAOEGridPositions(V2Int centreGridPos, int radius)
	{
		List<V2Int> ret = new List<V2Int>();
		int r = radius / general.cellSize;
		V2Int centre = new V2Int(centreGridPos.x * general.cellSize, centreGridPos.y * general.cellSize);
		for (int y = centreGridPos.y - r; y <= centreGridPos.y + r; y++)
		{
			for (int x = centreGridPos.x - r; x <= centreGridPos.x + r; x++)
			{
				V2Int g = new V2Int(x, y);
				if (GridPosOutsideGrid(g) <= 0 && V2Int.Distance(centre, new V2Int(x * general.cellSize, y * general.cellSize)) <= radius)
				{
					ret.Add(g);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// The cells a projectile may fly through: those within the ability's range (melee range without
	/// an ability) of its start position.
	/// </summary>
	public List<V2Int> GetGridList(OrderingMode orderingMode, Ability ability, V2Int startPos1000, Shooting shooting)
	{
		int range = (orderingMode == OrderingMode.ability && ability != null) ? ability.range : general.meleeRange;
		V2Int startGrid = general.CalcGridPos(startPos1000);
		int r = range / general.cellSize + 1;
		List<V2Int> ret = new List<V2Int>();
		for (int y = startGrid.y - r; y <= startGrid.y + r; y++)
		{
			for (int x = startGrid.x - r; x <= startGrid.x + r; x++)
			{
				V2Int g = new V2Int(x, y);
				if (GridPosOutsideGrid(g) <= 0 && V2Int.Distance(startPos1000, new V2Int(x * general.cellSize, y * general.cellSize)) <= range)
				{
					ret.Add(g);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Moves targetPos along the line from fromPos so that its distance lies within minRange..range.
	/// </summary>
	public void LimitShootingByRange(V2Int fromPos, ref V2Int targetPos, int range, int minRange)
	{
		V2Int dif = V2Int.AMinusB(targetPos, fromPos);
		int dist = V2Int.Distance(targetPos, fromPos);
		if (dist <= 0)
		{
			return;
		}
		int limited = Mathf.Clamp(dist, minRange, Mathf.Max(range, minRange));
		if (limited != dist)
		{
			targetPos = new V2Int(fromPos.x + (int)((long)dif.x * limited / dist), fromPos.y + (int)((long)dif.y * limited / dist));
		}
	}

	/// <summary>
	/// The corner of a grid move from fromPos to toPos (positions): the diagonal part first, then the
	/// straight rest, so the two legs together measure the walked distance.
	/// </summary>
	public V2Int CalcMidPosOfMovement(V2Int fromPos, V2Int toPos)
	{
		int dx = toPos.x - fromPos.x;
		int dy = toPos.y - fromPos.y;
		int d = Mathf.Min(Mathf.Abs(dx), Mathf.Abs(dy));
		return new V2Int(fromPos.x + System.Math.Sign(dx) * d, fromPos.y + System.Math.Sign(dy) * d);
	}

	/// <summary>
	/// A diagonal step passes between the two cells beside it; if those hold two linked parts of one
	/// snake (other than the mover), the step would cut the snake: that snake part is returned.
	/// </summary>
	public Thing NextGridGoesThroughSnakeDiagonally(V2Int gridPos, V2Int nextGrid, Movement me = null)
	{
		if (gridPos == null || nextGrid == null || gridPos.x == nextGrid.x || gridPos.y == nextGrid.y)
		{
			return null;
		}
		Movement side1 = GetReservationOwner(new V2Int(gridPos.x, nextGrid.y));
		Movement side2 = GetReservationOwner(new V2Int(nextGrid.x, gridPos.y));
		if (side1 == null || side2 == null || side1 == me || side2 == me || side1.thing == null || side2.thing == null)
		{
			return null;
		}
		if ((side1.follower == side2 || side2.follower == side1)
			&& (side1.thing.thingType.isSnakeBody > 0 || side1.thing.thingType.isSnakeHead > 0)
			&& (side2.thing.thingType.isSnakeBody > 0 || side2.thing.thingType.isSnakeHead > 0))
		{
			return side1.thing;
		}
		return null;
	}

	/// <summary>
	/// The things a projectile of ability (fired by shooter for player) hits at pos1000, nearest
	/// first: hostiles for a harmful ability, allies for a helpful one, within the ability's line
	/// attack radius (at least half a cell). alsoHit (a snake part the flight cuts through) is hit
	/// too. Transported things and, for flying projectiles, things that ignore projectiles are
	/// passed over.
	/// </summary>
	public List<Target> ListFirstTargetThatArrowHitsAtPos(Thing shooter, Ability ability, Player player, V2Int pos1000, Thing alsoHit = null)
	{
		List<Target> ret = new List<Target>();
		int radius = general.cellSize / 2;
		if (ability != null)
		{
			radius = Mathf.Max(radius, ability.lineAttackRadius);
		}
		foreach (Thing t in manageMatch.battleThings)
		{
			if (ArrowCanHit(shooter, ability, player, t) <= 0)
			{
				continue;
			}
			int dist = V2Int.Distance(pos1000, t.currentPos);
			if (dist <= radius || t == alsoHit)
			{
				int i = 0;
				while (i < ret.Count && ret[i].dist <= dist)
				{
					i++;
				}
				ret.Insert(i, new Target(t, dist));
			}
		}
		return ret;
	}

	int ArrowCanHit(Thing shooter, Ability ability, Player player, Thing t)
	{
		if (manageMatch.ThingIsNull(t) > 0 || t == shooter || manageMatch.ThingNotNull(t.transportedBy) > 0)
		{
			return 0;
		}
		if (ability != null && ability.arrowSpeed != -1 && t.thingType.ignoreProjectiles > 0)
		{
			return 0;
		}
		int hostile = player.diplomacy[t.player.id] <= 0 ? 1 : 0;
		if (ability == null)
		{
			return hostile;
		}
		return ((ability.targetHostileThings > 0 && hostile > 0) || (ability.targetOurThingsAndAllies > 0 && hostile <= 0)) ? 1 : 0;
	}
}
