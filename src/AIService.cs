/*
 * Scores grid cells, builds candidate actions, and issues move, shoot and buy orders for
 * computer-controlled players in battle. Init caches the sibling components and has to run first,
 * because every other method reads those references. CalcLocationValues fills each AI's goodness,
 * king-goodness and risk grids. The List* methods turn those grids and unit stats into valued
 * AIAction entries, and DoBestAction sorts them and issues the top one through Move or
 * UseAbilityAt. Recruiting runs through BuyRandomThings, which picks types with
 * ChooseThingTypeToBuild and places them next to the king. Grid cells map to world positions as
 * index times 1000 in most of these methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AIService : MonoBehaviour
{
	General general;
	GenerateMap generateMap;
	ManageContent manageContent;
	Net net;
	ManageMatch manageMatch;
	ManageOrders manageOrders;
	ManageUI manageUI;
	ManageMovement manageMovement;
	ManageAI manageAI;
	/// <summary>
	/// Baseline risk written into every cell before hostiles are counted; mine and summon checks
	/// treat a cell at or below it as safe.
	/// </summary>
	int zeroRiskLevel = 0;
	/// <summary>
	/// Range term of the risk formula: a threat at grid distance d contributes (maxDistGrid - d)
	/// times its potential. A threat farther than this gives a negative value, which never raises a
	/// cell above the baseline.
	/// </summary>
	public int maxDistGrid;

	public void Init()
	{
		general = GetComponent<General>();
		generateMap = general.GetComponent<GenerateMap>();
		manageContent = general.manageContent;
		manageMatch = general.manageMatch;
		net = general.net;
		manageOrders = GetComponent<ManageOrders> ();
		manageUI = GetComponent<ManageUI> ();
		manageMovement = GetComponent<ManageMovement> ();
		manageAI = GetComponent<ManageAI> ();

		zeroRiskLevel = 0;
	}
	/// <summary>
	/// In overworld mode, gathers the distinct non-base types the player already fields and takes
	/// the race from the first of them. It returns that race's overworld-enabled recruits, mapped
	/// to the player's own variants and minus the types already fielded. Outside overworld it
	/// filters the race list only by the start-recruit flag. An empty result is logged but still
	/// returned.
	/// </summary>
	public List<ThingType> AssembleRecruitList(AI a, int hasToBeStartRecruitAllowed)
	{
		Player player = a.player;
		List<ThingType> ret = new List<ThingType>();
        if (general.gameMode.hasOverWorld > 0)
		{
			List<ThingType> playerDoesNotHaveBaseThingType = new List<ThingType>();
			foreach (Thing t in player.thingsBattle)
			{
				if(manageMatch.ThingNotNull(t) > 0)
				{


					ThingType tt = t.thingType;

					if (tt.isBaseThingType > 0)
					{
						if (Application.isEditor)
						{
							Debug.LogError("Not supposed to have basethingtypes in battle for AI in overworld");
						}
					}
					else
					{
						if (!playerDoesNotHaveBaseThingType.Contains(tt))
						{
							playerDoesNotHaveBaseThingType.Add(tt);
						}
					}
				}
			}
			if (playerDoesNotHaveBaseThingType.Count > 0)
			{
				if(playerDoesNotHaveBaseThingType[0] != null)
				{
					player.race = manageContent.races[(int)playerDoesNotHaveBaseThingType[0].raceID];
				}
			}


			foreach (ThingType tt in player.race.recruitList)
			{
				if (tt.disabledInOverWorldGameModes <= 0)
				{
					// Maps the race's base entry to the player-specific variant, so the Contains
					// check below compares like with like.
					ThingType ott = player.FindThingTypeByBaseThingType(tt);
				
					if (!playerDoesNotHaveBaseThingType.Contains(ott))
					{
						ret.Add(ott);
					}
				}
			}
		}
		else
		{
			foreach (ThingType tt in player.race.recruitList)
			{
				// A zero or negative flag accepts every entry; a positive flag keeps only entries
				// marked as allowed at start.
				if (hasToBeStartRecruitAllowed <= 0 || tt.aiStartRecruitAllowed > 0)
				{
					if (general.gameMode.hasOverWorld <= 0 || tt.disabledInOverWorldGameModes <= 0)
					{
						ret.Add(tt);
					}
				}
			}
		}
		if (ret.Count <= 0)
		{
			Debug.LogError("p" + player.id + " assembleRecruitList: ai recruitlist empty");
		}
		return ret;
	}
	/// <summary>
	/// Returns the nearest visible thing in the first circle owned by a player this player rates at
	/// zero or below in diplomacy. maxDist shrinks to each closer hit. The search stops early once
	/// a hit lies within 1.5 cells; with cellSize 1000 that is a distance of 1500 or less.
	/// </summary>
	Thing GetNearbyEnemyPos(Player myPlayer, int maxDist, V2Int myPos)
	{
		if(maxDist < 1000)
		{
			Debug.LogError("GetNearbyEnemyPos: Maxdist < 1000 which would not work");
		}
		Thing ret = null;
		foreach(Thing t in manageMatch.circles[0].things)
		{
			if (manageMatch.ThingNotNull(t) > 0)
			{
				if (myPlayer.diplomacy[t.player.id] <= 0 && t.isInvisible <= 0)
				{
					int dist = V2Int.Distance(myPos, t.currentPos);
					if (dist < maxDist)
					{
						maxDist = dist;
						ret = t;
						if(dist <= general.cellSize * 15 / 10)
						{
							return ret;
						}
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Same nearest search, but only over the kings of hostile players, starting from int.MaxValue.
	/// The early exit here needs a distance strictly below 1.5 cells.
	/// </summary>
	Thing GetClosestHostileKing(Player myPlayer, V2Int myPos)
	{
		Thing ret = null;
		int maxDist = int.MaxValue;
		foreach(Player hostile in general.players)
		{
			if (myPlayer.diplomacy[hostile.id] <= 0)
			{
				foreach(Thing t in hostile.kings)
				{
					if (manageMatch.ThingNotNull(t) > 0 && t.isInvisible <= 0)
					{
						int dist = V2Int.Distance(myPos, t.currentPos);
						if (dist < maxDist)
						{
							maxDist = dist;
							ret = t;
							if(dist < general.cellSize * 15 / 10)
							{
								return ret;
							}
						}
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Wraps ManageOrders' move order and queues it on the thing. A null order is logged and
	/// nothing is queued.
	/// </summary>
	public void Move(Player p, Thing t, int xx, int yy)
	{
		V2Int dest = new V2Int(xx, yy);
		Order order = manageOrders.CreateMoveOrder(dest.x, dest.y, p, t);
		if (order != null)
		{
			t.thingOrders.AddNewOrder(order);
		}
		else
		{
			Debug.LogError("Move order null for ai");
		}
	}
	/// <summary>
	/// Clamps the target to the ability's range and minimum range around the shooter before
	/// building the shoot order. The thing's own shooting component must exist, or only an error is
	/// logged.
	/// </summary>
	public void UseAbilityAt(Player p, Thing t, int xx, int yy, Ability ab, Shooting shoo)
	{
		if(ab == null)
		{
			Debug.LogError("AI. ability null");
			return;
		}
		V2Int dest = new V2Int(xx, yy);
		if(t.shooting != null)
		{
			manageMovement.LimitShootingByRange(t.currentPos, ref dest, ab.range, ab.minRange);
			Order order = manageOrders.CreateShootOrder(dest.x, dest.y, p, t, ab.id, 0, -1);
			if (order != null)
			{
				t.thingOrders.AddNewOrder(order);
			}
			else
			{
				Debug.LogError("Shoot order null for ai");
			}
		}
		else
		{
			Debug.LogError("t.shooting null");
		}
	}
	/// <summary>
	/// Buys up to maxCount units for one AI. Affordability is checked against resAvailable, a copy
	/// of the player's resources that is spent down after each purchase, so several buys in one
	/// call cannot overdraw it. A pick that is unaffordable still uses up one attempt.
	/// </summary>
	public void BuyRandomThings(AI a, int maxCount)
	{
		List<int> resAvailable = new List<int>();
		Player p = a.player;
		if(p != null)
		{
            // The overworld cap is checked only once per call, so a single call can push the count
            // past 30.
            if (general.gameMode.hasOverWorld > 0 && p.aiRecruitsThisBattle > 30)
            {
                return;
            }
            if (p.noRecruiting <= 0)
			{
				for (int r = 0; r < manageContent.resourceTypes.Count; r++)
				{
					resAvailable.Add(p.resources[r]);
				}
				if (p.GetFirstAliveKing() == null && general.noMatchEndInEditor > 0)
				{
					return;
				}

				// Every purchase in this call goes to the same spot, the cached position next to
				// the king.
				V2Int buyPos = GetBuildPosTowardsMapCentre(p);
				while (maxCount > 0)
				{
					maxCount--;
					ThingType tt = ChooseThingTypeToBuild(a);
					if (tt != null)
					{
						if (p.HasResourcesForPriceList(tt.prices, 0, resAvailable) > 0)
						{
							if (buyPos == null)
							{
								Debug.LogError("Buildpos null");
								buyPos = p.startLocation;
							}
							if(buyPos != null)
							{
								manageOrders.AddOrderBuy(buyPos.x, buyPos.y, tt, p, manageMatch.GetWorldCircle());
								p.SpendResourcesList(tt.prices, ref resAvailable);
								p.aiRecruitsThisBattle++;
							}
						}
					}
					else
					{
						Debug.LogError("AI.ChooseWhatToBuy: didn't find thing type. Probably recruitlist empty");
						// A null type means the recruit list is empty, so the remaining attempts
						// are abandoned.
						return;
					}
				}
				return;
			}
		}
		else
		{
			Debug.LogError("ai player null");
		}
	}
	/// <summary>
	/// Draws random entries until one is under its recommended cap, counting owned units plus
	/// pending buy orders, and is allowed at the selected difficulty. If none passes within 20
	/// draws per entry, the last draw is returned anyway. With 3 entries that means 60 draws; an
	/// empty list returns null.
	/// </summary>
	public ThingType ChooseThingTypeToBuild(AI a)
	{
		ThingType ret = null;
		Player p = a.player;
		List<ThingType> recruitList = a.recruitList;
		// At lockstep 1 or earlier, the opening list is used instead of the main one.
		if(net.currentLockStepId <= 1)
		{
			recruitList = a.recruitListStart;
		}
		int failsafe = recruitList.Count * 20;

		while (failsafe > 0)
		{
			failsafe--;
			int rnd = general.rnd.Range(name, 0, recruitList.Count);
			ret = recruitList[rnd];

			if (ret.activeAIRecommendedMaxNrOfThis > 0 && ret.activeAIRecommendedMaxNrOfThis > p.thingsOfType[ret.id] + manageOrders.GetBuyOrderCountForAI(a.player, ret) 
				&& general.selectedAIDifficulty.id >= ret.aiMinDifficultyIDToUseThisOutsideCampaign)
			{
				return ret;
			}
		}
		return ret;
	}
	/// <summary>
	/// Result is stored on the player and returned unchanged while that field is non-null.
	/// Otherwise it is one cell diagonally from the first alive king toward the map centre.
	/// Example: king (3000,8000), centre (5000,5000) gives dir (2000,-3000), signs (1,-1), position
	/// (4000,7000). Mathf.Sign returns 1 for zero, so a king level with the centre on one axis
	/// still steps positively on it.
	/// </summary>
	public V2Int GetBuildPosTowardsMapCentre(Player p)
	{
		if(p.buildPosForAIThisTurn != null)
		{
			return p.buildPosForAIThisTurn;
		}
		Thing king = p.GetFirstAliveKing();
		if(king == null)
		{
			if (Application.isEditor)
			{
				Debug.LogError("p" + p.id + " GetBuildPosTowardsMapCentre: king null");
			}
			return null;
		}
		V2Int dir = V2Int.AMinusB(generateMap.mapCentrePos1000, king.currentPos);
		int signX = (int)(Mathf.Sign(dir.x));
		int signY = (int)(Mathf.Sign(dir.y));
		p.buildPosForAIThisTurn = new V2Int(king.currentPos.x + 1000 * signX, king.currentPos.y + 1000 * signY);

		return p.buildPosForAIThisTurn;
	}
	/// <summary>
	/// Refills every cell of the AI's grids and tracks their extremes. Only the goodness bounds are
	/// reset here; the risk bounds start from whatever values they already hold.
	/// </summary>
	public void CalcLocationValues(AI a, int ignoreRisk)
	{
		Player p = a.player;
		a.minLocationGoodness = 2147483647;
		a.maxLocationGoodness = -2147483648;
		V2Int mapCentreGrid = new V2Int(manageMovement.mapSizeGrids / 2, manageMovement.mapSizeGrids / 2);
		for (int z = 0; z < manageMovement.mapSizeGrids; z++)
		{
			for (int x = 0; x < manageMovement.mapSizeGrids; x++)
			{
				V2Int gridPos = new V2Int(x, z);
				if (ignoreRisk > 0)
				{
					// z goes in as k and x as i, so the callee writes [x, z], the same layout read
					// below.
					CalcGridGoodnessIgnoreRisk(a, p, z, x, gridPos);
				}
				else
				{
					CalcGridGoodnessAndRisk(a, p, z, x, gridPos);
				}

				a.minLocationGoodness = Math.Min(a.minLocationGoodness, a.locationGoodness[x, z]);
				a.maxLocationGoodness = Math.Max(a.maxLocationGoodness, a.locationGoodness[x, z]);

				a.minLocationRisk = Math.Min(a.minLocationRisk, a.locationRisk[x, z]);
				a.maxLocationRisk = Math.Max(a.maxLocationRisk, a.locationRisk[x, z]);
			}
		}
	}
	/// <summary>
	/// Cell goodness is minus the sum of grid distances to every visible, mobile, attacking thing
	/// of players this player rates at zero or below. Example: two such units 3 and 5 cells away
	/// give -8, so cells near many enemies score low. Risk is not touched in this mode.
	/// </summary>
	public void CalcGridGoodnessIgnoreRisk(AI a, Player p, int k, int i, V2Int tposGrid)
	{
		a.locationGoodness[i, k] = 0;
		foreach (Player hostile in general.players)
		{
			if (p.diplomacy[hostile.id] <= 0)
			{
				foreach (Thing hostileThing in hostile.thingsBattle)
				{
					if (hostileThing.isInvisible <= 0)
					{
						if (hostileThing.thingType.canAttack > 0 && hostileThing.thingType.isMobile > 0)
						{
							a.locationGoodness[i, k] -= V2Int.Distance(tposGrid, hostileThing.movement.gridPos);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// First term: minus the summed distances to hostile kings only. King goodness is minus the
	/// distance to the map centre, which ListRelocateToSaferSquares uses. The own-units term does
	/// not depend on the cell, so it shifts every cell by the same amount.
	/// </summary>
	public void CalcGridGoodnessAndRisk(AI a, Player p, int k, int i, V2Int tposGrid)
	{
		a.locationGoodness[i, k] = 0;
		foreach (Player hostile in general.players)
		{
			if (p.diplomacy[hostile.id] <= 0)
			{
				foreach (Thing hostileThing in hostile.thingsBattle)
				{
					if(hostileThing.isKing > 0 && hostileThing.isInvisible <= 0)
					{
						if (hostileThing.thingType.canAttack > 0 && hostileThing.thingType.isMobile > 0)
						{
							a.locationGoodness[i, k] -= V2Int.Distance(tposGrid, hostileThing.movement.gridPos);
						}
					}
				}
			}
		}

		a.locationGoodnessKing[i, k] = 0;
		V2Int mapCentreGrid = new V2Int(manageMovement.mapSizeGrids / 2, manageMovement.mapSizeGrids / 2);
		a.locationGoodnessKing[i, k] = -V2Int.Distance(mapCentreGrid, tposGrid);

		//For main defense operations
		Thing ownKing = p.GetFirstAliveKing();
		// The first alive king is excluded; every other own unit adds a quarter of its attack
		// potential.
		foreach(Thing myThing in p.thingsBattle)
		{
			if(myThing != ownKing)
			{
				a.locationGoodness[i, k] += myThing.attackPotentialForAI / 4;
			}
		}

		//Find risks
		a.locationRisk[i, k] = zeroRiskLevel;
		foreach (Player hostile in general.players)
		{
			if (hostile.defeatedThisBattle <= 0)
			{
				Thing hostileKing = hostile.GetFirstAliveKing();

				// Unlike the loops above, this one uses the hostile's diplomacy toward this
				// player.
				if (hostile.diplomacy[p.id] <= 0)
				{
					foreach (Thing hostileThing in hostile.thingsBattle)
					{
						if (manageMatch.ThingNotNull(hostileThing) > 0)
						{
							if (hostileThing.thingType.canAttack > 0 && hostileThing.isInvisible <= 0)
							{
								int dist = V2Int.Distance(tposGrid, hostileThing.movement.gridPos);
								// A hostile threatens a cell within its movement range or shoot
								// range plus one cell, converted to grid units. Example: movement
								// 3000, cellSize 1000 gives 4 cells.
								if(dist <= (hostileThing.realMovementRange + general.cellSize) / 1000 || dist <= (hostileThing.longestShootRangeForAI + general.cellSize) / 1000)
								{
									int bonusIfKingPresent = 0;
									if(hostileThing == hostileKing)
									{
										// The bonus grows with the king owner's first resource at
										// 200 per unit.
										bonusIfKingPresent += hostile.resources[0] * 200;//Make the ai want to run away from defending kings
									}
									// The cell keeps the strongest risk among the qualifying
									// hostiles. Example: maxDistGrid 20, dist 5,
									// potential 400 gives (20-5)*400/100 = 60.
									a.locationRisk[i, k] = Math.Max(a.locationRisk[i, k], (maxDistGrid - dist) * (hostileThing.attackPotentialForAI + bonusIfKingPresent) / 100);

								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Scans z-outer, x-inner for the highest-goodness cell that lies within movement range and
	/// passes the path check with the AI's reservations. Ties keep the first cell found. If no cell
	/// qualifies, it returns (0,0). The result is in world units.
	/// </summary>
	public V2Int BestPointToMoveTo(AI a, Thing t)
	{
		V2Int ret = new V2Int(0, 0);
		V2Int retGrid = new V2Int(0, 0);
		long maxGoodness = int.MinValue;
		for (int z = 0; z < manageMovement.mapSizeGrids; z++)
		{
			for (int x = 0; x < manageMovement.mapSizeGrids; x++)
			{
				if (a.locationGoodness[x, z] > maxGoodness)
				{
					// Despite its name, retGrid holds a world position, which is what the range
					// and path checks expect.
					retGrid = new V2Int(x * 1000, z * 1000);
					if(V2Int.Distance(t.currentPos, retGrid) < t.realMovementRange
						&& t.movement.CanMoveToLimitPathAndRange(retGrid, Walkability.canWalkOnHostiles, a.aiReserved) > 0)
					{
						ret.x = x;
						ret.y = z;
						maxGoodness = a.locationGoodness[x, z];
					}
				}
			}
		}
		return new V2Int(ret.x * 1000, ret.y * 1000);
	}
	/// <summary>
	/// Collects hostile mobile, visible units that are not following and not rooted and whose
	/// movement range reaches the first alive king, and sums their baseAIValue. With no king, the
	/// list stays empty and the value stays 0.
	/// </summary>
	public void ListOurKingAttackers(AI a)
	{
		Player p = a.player;
		a.ourKingAttackers.Clear();
		a.ourKingAttackersAIValue = 0;
		Thing king = p.GetFirstAliveKing();
		if(king != null)
		{
			foreach (Player pp in general.players)
			{
				if (p.diplomacy[pp.id] <= 0)
				{
					foreach (Thing t in pp.thingsBattle)
					{
						if(manageMatch.ThingNotNull(t) <= 0)
						{
							continue;
                        }
						if (t.thingType.isMobile > 0)//Buildings can't attack
						{
							if(t.movement.IsFollowing() <= 0 && t.IsRooted() <= 0)//Tricky to calculate damage vs all units in a certain area, as they may move first
							{
								if (t.isInvisible <= 0)
								{
									if (V2Int.Distance(king.currentPos, t.currentPos) <= t.realMovementRange)
									{
										a.ourKingAttackers.Add(t);
										a.ourKingAttackersAIValue += t.thingType.baseAIValue;
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Lists own mobile units other than the king that are not following and not rooted, sorted
	/// ascending by distance to the king over movement range in whole cells. Example: distance 6000
	/// and range 3000 give 6000/3 = 2000. A range under 1000 divides by 1.
	/// </summary>
	public void ListAndPrioritizeKingDefenders(AI a)
	{
		Player p = a.player;
		a.kingDefenders.Clear();
		a.kingDefendersValue = 0;
		Thing king = p.GetFirstAliveKing();
		string allList = "";
		if (king != null)
		{
			foreach (Thing t in p.thingsBattle)
			{
				if (manageMatch.ThingNotNull(t) > 0)
				{
					if (t != king && t.thingType.isMobile > 0 && t.movement.IsFollowing() <= 0 && t.IsRooted() <= 0)
					{
						if(t.currentPos != null && king.currentPos != null)
						{
							int dist = V2Int.Distance(king.currentPos, t.currentPos);
							t.aiTempValueSort = dist / Mathf.Max(1, t.realMovementRange / 1000);
							a.kingDefenders.Add(t);

							a.kingDefendersValue += t.thingType.baseAIValue;
						}
						else if(Application.isEditor)
						{
							Debug.LogError("thing currentpos.null || ourking.currentpos null");
						}
					}
				}
			}
			if(a.kingDefenders.Count > 0)
			{
				a.kingDefenders.Sort((pn1, pn2) => pn1.aiTempValueSort.CompareTo(pn2.aiTempValueSort));
			}
		}

		allList = "";
		foreach (Thing t in a.kingDefenders)
		{
			allList += t.thingType.technicalName + " \t";
		}
	}
	/// <summary>
	/// Tries, in order: move onto the first attacker in list order that is reachable; else move to
	/// the first reachable cell around the king; else count a unit already within 1.5 cells of the
	/// king as ordered without moving. If none applies, aiOrdersGiven is left unchanged.
	/// </summary>
	public void MoveThingToDefendKing(AI a, Thing t, Thing ourKing)
	{
		Player p = a.player;
		foreach (Thing attacker in a.ourKingAttackers)
		{
			V2Int thingToAttackPos = attacker.currentPos;
			if (V2Int.Distance(t.currentPos, thingToAttackPos) <= t.realMovementRange
				&& t.movement.CanMoveToLimitPathAndRange(thingToAttackPos, Walkability.canWalkOnHostiles, a.aiReserved) > 0)
			{
				t.aiOrdersGiven++;
				Move(p, t, thingToAttackPos.x, thingToAttackPos.y);
				return;
			}
		}
		List<V2Int> positions = manageMovement.GetGridPositionsAround(ourKing.movement.gridPos);
		foreach (V2Int gridPos in positions)
		{
			V2Int pos = new V2Int(gridPos.x * 1000, gridPos.y * 1000);

			if (V2Int.Distance(t.currentPos, pos) <= t.realMovementRange
				&& t.movement.CanMoveToLimitPathAndRange(pos, Walkability.canWalkOnHostiles, a.aiReserved) > 0)
			{
				t.aiOrdersGiven++;
				Move(p, t, pos.x, pos.y);
				return;
			}
		}

		if (V2Int.Distance(t.currentPos, ourKing.currentPos) <= general.cellSize * 15 / 10)//Diagonally is also ok
		{
			t.aiOrdersGiven++;
			return;
		}
	}


	/// <summary>
	/// Adds one move action per mine within movement range when the unit holds no mine or this mine
	/// produces more. Optionally, mines on risky cells are skipped. Example: range 4000, distance
	/// 1000 and production 2 add 3 + 100 to the value.
	/// </summary>
	public void ListMoveToMineActions(AI a, Thing t, int ignoreMinesInDangerousSquares)
	{
		foreach (Mine m in manageMatch.mines)
		{
			int dist = V2Int.Distance(t.currentPos, m.currentPos);
			if (dist <= t.realMovementRange)
			{
				if (t.currentMine == null || m.mineType.production > t.currentMine.mineType.production)
				{
					// Mines are indexed by their grid position in the risk grid.
					if(ignoreMinesInDangerousSquares <= 0 || a.locationRisk[m.gridPos.x, m.gridPos.y] <= zeroRiskLevel)
					{
						if (t.movement.CanMoveToLimitPathAndRange(m.currentPos, Walkability.canWalkOnHostiles, a.aiReserved) > 0)
						{
							AIAction aa = new AIAction(AIActionType.move);
							aa.actorThing = t;
							aa.targetPos1000 = new V2Int(m.currentPos.x, m.currentPos.y);
							aa.value += (t.realMovementRange - dist) / 1000;
							aa.value += m.mineType.production * 50;
							aa.capturingMine = 1;

							a.aIActions.Add(aa);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Adds a move to every empty cell the unit can reach, valued as king goodness minus risk. This
	/// favours safe cells near the map centre. Cell positions here use cellSize rather than the
	/// fixed 1000.
	/// </summary>
	public void ListRelocateToSaferSquares(AI a, Thing t)
	{
		for (int x = 0; x < manageMovement.mapSizeGrids; x++)
		{
			for (int z = 0; z < manageMovement.mapSizeGrids; z++)
			{
				V2Int pos = new V2Int(x * general.cellSize, z * general.cellSize);
				if (V2Int.Distance(t.currentPos, pos) <= t.realMovementRange
					&& t.movement.CanMoveToLimitPathAndRange(pos, Walkability.mustBeEmpty, a.aiReserved) > 0)
				{
					AIAction aa = new AIAction(AIActionType.move);
					aa.actorThing = t;
					aa.targetPos1000 = new V2Int(pos.x, pos.y);

					aa.value = -a.locationRisk[x, z] + a.locationGoodnessKing[x, z];

					a.aIActions.Add(aa);
				}
			}
		}
	}
	
	/// <summary>
	/// Appends candidate casts for each targeted ability that has ammunition, cooldown and health
	/// available. The negative and positive branches are independent, so one ability can add
	/// actions from both. The movement-ability filter and the 50 percent roll for skip-turn
	/// abilities apply to both branches.
	/// </summary>
	public void ListAbilityCasts(AI a, Thing t, ref List<AIAction> tactions, int noMovementAbilities)
	{
		Player aiPlayer = t.player;
		foreach (Ability ab in t.abilities)
		{
			if (ab.isTargetedAbility > 0
				&& t.shooting.HasArrowsCooldownHealthFor(ab) > 0)
			{
				if (noMovementAbilities <= 0 || ab.moveTowardsTargetPos <= 0)
				{
					if (ab.targetSkipTurn <= 0 || general.rnd.Range("listAbilityCasts", 0, 10) < 5)
					{
						if (ab.aiNotAllowedToUse <= 0)
						{
							if (ab.effectIsNegative > 0 && ab.targetHostileThings > 0)
							{
								foreach (Player hostile in general.players)
								{
									if (aiPlayer.diplomacy[hostile.id] <= 0)
									{
										foreach (Thing target in hostile.thingsBattle)
										{
											if (manageMatch.ThingNotNull(target) > 0)
											{
												if (target.HasAbilityEffectApplied(ab) <= 0 && target.thingType.isMobile > 0
													&& target.movement.IsFollowing() <= 0
													&& target.isInvisible <= 0)//Shortsighted
												{
													// Skip-turn abilities are not wasted on targets that
													// are already stunned.
													if(ab.targetSkipTurn <= 0 || target.IsStunned() <= 0)
													{
														if (target.CanBeTargetedByAbilityIgnoringHostility(ab, t) > 0
															&& target.IsImmuneToNegativeAbilities() <= 0)
														{
															int dist = V2Int.Distance(t.currentPos, target.currentPos);
															long damageTarget = t.GetDamageAmount(target.damage * target.thingType.nrOfAttacks, target, target.thingType.damageFactorToMounted, target.thingType.damageFactorToBuilding);
															int modifiedRange = ab.range + ab.targetingSplashRadius;
															// Within two thirds of range plus splash, the target
															// always qualifies. Out to the full distance, it
															// needs to be in a mine, or the ability has
															// arrowSpeed -1, or damageTarget reaches the
															// caster's hp. Example: range 6000 with no splash
															// accepts 4000 unconditionally.
															if (dist <= modifiedRange * 2/3//Ignore splash for ai
																|| (dist <= modifiedRange && (target.currentMine != null || (dist <= modifiedRange && ab.arrowSpeed == -1 || (dist <= modifiedRange && damageTarget >= t.hp))))//slow down the ia a bit outside mines
																												//when full range allowed only attack if in mine or if not moving
															)
															{
																if(dist >= ab.minRange)
																{
																	if(t.shooting.ProjectileFlightIsFreeFromIndestructibleWalls(target.currentPos, ab) > 0)
																	{
																		AIAction aa = new AIAction(AIActionType.ability);
																		aa.actorThing = t;
																		aa.ability = ab;
																		aa.targetPos1000 = new V2Int(target.currentPos.x, target.currentPos.y);
																		if(ab.arrowSpeed != -1)
																		{
																			// Only projectile abilities are spread over free
																			// cells.
																			AdjustProjetileTargetToCoverArea(a, ab, aa, t);
																		}
																		aa.value += ab.aiValueBonusPerTarget;
																		// Closer targets score higher by the spare range in
																		// whole cells.
																		aa.value += (ab.range - dist) / 1000;
																		aa.value += damageTarget;
																		// Total damage is the instant hit plus the per-turn
																		// damage over the full duration. Killing the target
																		// adds its baseAIValue, doubled when it holds a
																		// mine.
																		long killAmount = target.GetDamageAmount(ab.targetDamageInstant + ab.targetDamagePerTurn * ab.durationOnTarget, t, 1000, 1000);
																		if(target.hp < killAmount)
																		{
																			long toTake = target.thingType.baseAIValue;
																			aa.value += toTake;
																			if(target.currentMine != null)
																			{
																				aa.value += toTake;
																			}
																		}
                                                                        else
                                                                        {
                                                                            //add bonus damage if not dead
                                                                            aa.value += killAmount / 1_000;
                                                                        }
																		if (ab.targetDamageDealFactor != 1000)
																		{
																			// Reducing the target's outgoing damage adds a share
																			// of its value. Example: factor 700 and baseAIValue
																			// 200 add 60.
																			aa.value += target.thingType.baseAIValue * (1000 - ab.targetDamageDealFactor) / 1000;
																		}

																		tactions.Add(aa);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
							if (ab.effectIsPositive > 0)
							{
								if (ab.targetAlwaysSelf > 0)
								{
									// Self heal qualifies if the instant gain stays below max hp,
									// or if the ability regenerates and hp is under a third of
									// max.
									if ((ab.targetHPGainInstant > 0 && t.hp + ab.targetHPGainInstant < t.hpMax)
										|| (ab.targetHpGainPerTurn > 0 && t.hp < t.hpMax / 3))
									{
										AIAction aa = new AIAction(AIActionType.ability);
										aa.actorThing = t;
										aa.ability = ab;
										aa.targetPos1000 = new V2Int(t.currentPos.x, t.currentPos.y);
										aa.value += t.thingType.baseAIValue;
										tactions.Add(aa);
									}
									else if (ab.targetDamageTakeFactor < 1000 && t.currentMine != null)
									{
										AIAction aa = new AIAction(AIActionType.ability);
										aa.actorThing = t;
										aa.ability = ab;
										aa.targetPos1000 = new V2Int(t.currentPos.x, t.currentPos.y);
										aa.value = 0;
										tactions.Add(aa);
									}
									else if(ab.removeAbilityEffectID == AbilityID.root && t.IsRooted() > 0 && t.hp >= t.hpMax)
									{
										AIAction aa = new AIAction(AIActionType.ability);
										aa.actorThing = t;
										aa.ability = ab;
										aa.targetPos1000 = new V2Int(t.currentPos.x, t.currentPos.y);
										aa.value = t.thingType.baseAIValue;
										tactions.Add(aa);
									}
								}

								// Mine summoning is worth production times 50, the same scale as
								// capturing a mine.
								if (ab.summonMineTypeID > 0 && a.locationRisk[t.movement.gridPos.x, t.movement.gridPos.y] <= zeroRiskLevel)//Not really useful if the mine can't be utilized
								{
									AIAction aa = new AIAction(AIActionType.ability);
									aa.actorThing = t;
									aa.ability = ab;
									aa.targetPos1000 = new V2Int(t.currentPos.x, t.currentPos.y);
									aa.value = manageContent.mineTypes[(int)ab.summonMineTypeID].production * 50;
									tactions.Add(aa);
								}
								// Summons stop once the player's battle things reach a third of
								// the grid's cell count.
								int maxTotalSummonedThings = manageMovement.mapSizeGrids * manageMovement.mapSizeGrids;
								if (ab.summonBaseThingTypeID > 0 && aiPlayer.thingsBattle.Count < maxTotalSummonedThings / 3)
								{
									// A health cost is accepted only when hp is above half of max
									// and above the cost.
									if (ab.casterLosesHealth <= 0 || ((t.hp > t.hpMax / 2) && t.hp > ab.casterLosesHealth))
									{
										ThingType unitType = manageContent.thingTypes[(int)ab.summonBaseThingTypeID];
										ThingType tt = aiPlayer.FindThingTypeByBaseThingType(unitType);//Only used for wall/mounted, which always have the same stats for all races
										if (tt.isMobile > 0)
										{
											AIAction aa = new AIAction(AIActionType.ability);
											aa.actorThing = t;
											aa.ability = ab;
											aa.targetPos1000 = new V2Int(t.currentPos.x, t.currentPos.y);
											aa.value = 1073741823;
											tactions.Add(aa);
										}
										else
										{
											// Walls are summoned only if they vanish within the
											// configured maximum, and only on half of the rolls.
											if ((tt.unSpawnDelay <= general.aiWallSummonMaxDuration
												&& general.rnd.Range("manageaiListSpells", 0, 10) < 5))//Not too much spam of walls
											{
												V2Int tpos = FindGridForSummoningWall(aiPlayer, t, ab);
												if (tpos != null)
												{
													AIAction aa = new AIAction(AIActionType.ability);
													aa.actorThing = t;
													aa.ability = ab;
													aa.targetPos1000 = new V2Int(tpos.x, tpos.y);
													aa.value = 1073741823;
													tactions.Add(aa);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}	
	/// <summary>
	/// Keeps projectile casts in one decision round from piling onto one cell by marking targets in
	/// reservedShootTarget. If the target cell is taken, the search moves outward in steps of 1 to
	/// 3, depending on the lockstep id, and retargets the first free cell inside the grid. Example:
	/// lockstep 7 gives step 2. If the failsafe runs out, the original target stays.
	/// </summary>
	void AdjustProjetileTargetToCoverArea(AI ai, Ability ab, AIAction aa, Thing t)
	{

		V2Int tgtPosGrid = general.CalcGridPos(aa.targetPos1000);

		if (ai.reservedShootTarget[tgtPosGrid.x, tgtPosGrid.y] > 0)
		{
			int spd = 1 + net.currentLockStepId % 3;
			int failsafe = (manageMovement.mapSizeGrids * manageMovement.mapSizeGrids) * 2;
			for (int maxdist = 0; maxdist < manageMovement.mapSizeGrids; maxdist += spd)
			{
				for (int vspds = 0; vspds <= maxdist; vspds += spd)
				{
					for (int signy = -vspds; signy <= vspds; signy += spd)
					{
						for (int hspds = 0; hspds <= vspds; hspds += spd)
						{
							for (int signx = -hspds; signx <= hspds; signx += spd)
							{
								V2Int v = new V2Int(tgtPosGrid.x + signx, tgtPosGrid.y + signy);
								if (manageMovement.GridPosOutsideGrid(v) <= 0 && ai.reservedShootTarget[v.x, v.y] <= 0)
								{
									ai.reservedShootTarget[v.x, v.y] = 1;
									// Cell centre in world units, clamped to the map.
									aa.targetPos1000 = new V2Int(v.x * 1000, v.y * 1000);
									aa.targetPos1000 = general.ClampToMap1000(aa.targetPos1000);
									return;
								}
								failsafe--;
								if (failsafe <= 0) //Too many attempts? Perhaps too many dudes targeting around the hotspot. Instead of finding who it is, and if it needs change, shoot anywhere to save time here
								{
									Debug.LogError("et <= 0. maxdist: " + maxdist + " hspd: " + hspds + " vspd: " + vspds + " signV: " + 1 + " xoff: " + signx + " yoff: " + signy);
									return;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			ai.reservedShootTarget[tgtPosGrid.x, tgtPosGrid.y] = 1;
			return;
		}
		// Reached only when the whole search finds no free cell; the original cell is marked and
		// kept as target.
		ai.reservedShootTarget[tgtPosGrid.x, tgtPosGrid.y] = 1;
	}
	/// <summary>
	/// For a positive-valued move longer than three cells, swaps in the first self-targeted,
	/// positive ability with ammunition left that raises movement speed and range above the 1000
	/// baseline. The replacement is aimed at the move's destination and valued 9999999. Otherwise
	/// the old action is returned.
	/// </summary>
	public AIAction ReplaceMoveWithMoveEnchancingAbilityIfPossible(Thing t, AIAction oldAction)
	{
		if (oldAction.value > 0 && V2Int.Distance(oldAction.targetPos1000, t.currentPos) > general.cellSize * 3)//Don't start any abilities for the already traveled for the movement
		{
			foreach (Ability ab in t.abilities)
			{
				if (ab.isTargetedAbility > 0 && t.shooting.abilityArrowsCount[ab] > 0 && ab.effectIsPositive > 0 && ab.targetAlwaysSelf > 0 && ab.targetMovementSpeedAndRangeFactor > 1000)
				{
					AIAction aa = new AIAction(AIActionType.ability);
					aa.actorThing = t;
					aa.ability = ab;
					aa.targetPos1000 = new V2Int(oldAction.targetPos1000.x, oldAction.targetPos1000.y);
					aa.value = 9999999;
					return aa;
				}
			}
		}
		return oldAction;
	}
	/// <summary>
	/// Fires at most once per AI, only when no AI surrender is already showing, the difficulty's
	/// earliest lockstep has passed, and at most one net player is present. It compares this
	/// player's strength plus first resource with the local player's strength. Example: 100 against
	/// 301 offers, 100 against 300 does not.
	/// </summary>
	public void OfferSurrenderIfAppropriate(AI a)
	{

		if (a.hasOfferedSurrender <= 0 && manageUI.lastAIToSurrender == null && net.currentLockStepId >= general.selectedAIDifficulty.earliestSurrender)
		{
            if (net.playerNets.Count > 1) return;

            //Consider how strong or weak you are to decide if offering surrender is a good idea
            Player player = a.player;
			long yourPower = player.GetBattleStrengthRating() + player.resources[0];
			long theirPower = general.locallyControlledPlayer.GetBattleStrengthRating();
			if(3 * yourPower < theirPower)
			{
				Debug.Log("Offer surrender as ai");
				a.hasOfferedSurrender = 1;
				manageUI.ShowOfferSurrenderMenu(a);
			}
		}
	}
	/// <summary>
	/// Aims at the first hostile thing within range, in player and list order. Half the time the
	/// distance is cut to 80 percent, clamped between one cell and the range. The point is then
	/// pulled along the line from the caster to that distance. Returns null when no hostile is in
	/// range.
	/// </summary>
	public V2Int FindGridForSummoningWall(Player myPlayer, Thing casterThing, Ability ab)
	{
		V2Int ret = new V2Int(0, 0);
		foreach (Player hostile in general.players)
		{
			if (hostile.id != myPlayer.id && myPlayer.diplomacy[hostile.id] <= 0)
			{
				foreach (Thing t in hostile.thingsBattle)
				{
					if (manageMatch.ThingNotNull(t) > 0)
					{
						int dist = V2Int.Distance(casterThing.currentPos, t.currentPos);
						if (dist <= ab.range)
						{
							V2Int wallTargetPos2 = new V2Int(t.currentPos.x, t.currentPos.y);
							if(general.rnd.Range("FindGridForSummoningWall", 0, 10) < 5)
							{
								dist = Mathf.Clamp((dist * 8) / 10, general.cellSize, ab.range);//Summon a bit in front, but only partially
							}
							manageMovement.LimitShootingByRange(casterThing.currentPos, ref wallTargetPos2, dist, ab.minRange);	
							return wallTargetPos2;
						}
					}
				}
			}
		}
		
		return null;
	}
	/// <summary>
	/// Sorts the list in place by descending value and issues only the top entry. A move may first
	/// be replaced by a speed ability. The list is not cleared here.
	/// </summary>
	public void DoBestAction(AI a, Player p, Thing t)
	{
		if (a.aIActions.Count > 0)
		{
			a.aIActions.Sort((pn1, pn2) => pn2.value.CompareTo(pn1.value));
			AIAction aa = a.aIActions[0];
			if (aa.aIActionType == AIActionType.move)
			{
				aa = ReplaceMoveWithMoveEnchancingAbilityIfPossible(t, aa);
			}
			switch (aa.aIActionType)
			{
				case AIActionType.move:
					Move(p, aa.actorThing, aa.targetPos1000.x, aa.targetPos1000.y);
					t.aiOrdersGiven = 1;
					if(aa.capturingMine > 0)
					{
						V2Int dest = general.CalcGridPos(aa.targetPos1000);
						// Only mine captures reserve their destination. The stored movement is
						// what later path checks receive as aiReserved, so other units avoid that
						// cell.
						a.aiReserved[dest.x, dest.y] = aa.actorThing.movement;
					}
					break;
				case AIActionType.ability:
					// The checks and the ordered flag refer to t, while the order itself goes to
					// the action's actor.
					if (manageMatch.ThingNotNull(t) > 0)
					{
						if (t.shooting != null)
						{
							UseAbilityAt(p, aa.actorThing, aa.targetPos1000.x, aa.targetPos1000.y, aa.ability, t.shooting);
							t.aiOrdersGiven = 1;
						}
					}
					break;
				default:
					t.aiOrdersGiven = 1;
					Debug.LogError("actiontype not implemented: " + aa.aIActionType);
					break;
			}
		}
		else
		{
			if(Application.isEditor && t.thingType.isWall <= 0)
			Debug.Log(t.permaId + " " + t.thingType.technicalName + " NO ACTIONS");
		}
	}
	/// <summary>
	/// Makes attacks on walls and on neutral players' things less attractive, whatever the value's
	/// sign. A positive value is divided and any other value is multiplied: 100 for walls, 10 for
	/// neutrals, applied in turn. Example: 5000 against a neutral wall gives 50, then 5. Integer
	/// division sends 99 against a wall to 0.
	/// </summary>
	public void LowerActionValueIfWallOrNeutralPassive(Thing target, AIAction aa)
	{
		if (target.thingType.isWall > 0)
		{
			if (aa.value > 0)
			{
				aa.value /= 100;
			}
			else
			{
				aa.value *= 100;
			}
		}
		if (target.player.id < general.firstPlayerIdThatsHumanOrAI)
		{
			if (aa.value > 0)
			{
				aa.value /= 10;
			}
			else
			{
				aa.value *= 10;
			}
		}
	}
	/// <summary>
	/// Draws a sphere per grid cell for each AI with battle things, at (x, z) on the XY plane.
	/// Radius is the cell's goodness normalised between the extremes and halved, from 0 to 0.5.
	/// Example: min -100, max -20, cell -60 gives 40/80/2 = 0.25.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (manageMovement != null && manageAI.ais.Count > 0)
		{
			if (manageAI.ais[0] != null)
			{
				Gizmos.color = Color.magenta;
				Gizmos.DrawSphere(Vector3.zero, 1);
				foreach (AI a in manageAI.ais)
				{
					if (a != null && a.player != null)
					{
						if (a.player.thingsBattle.Count > 0)
						{
							for (int z = 0; z < manageMovement.mapSizeGrids; z++)
							{
								for (int x = 0; x < manageMovement.mapSizeGrids; x++)
								{
									if (a.locationGoodness != null)
									{
										float col = -a.minLocationGoodness + a.locationGoodness[x, z];
										col = col / (-a.minLocationGoodness + a.maxLocationGoodness) / 2;
										Gizmos.color = Color.red;
										Gizmos.DrawSphere(new Vector3(x, z), col);
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
