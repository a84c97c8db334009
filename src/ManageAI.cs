using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the computer players of a battle. Every peer runs them alike, once per lockstep (at the
/// start of the battle and at the end of each action phase), so their orders are not sent: the
/// buys go to the order list through ManageOrders.AddOrderBuy and the unit orders are moved there
/// afterwards, all for the next lockstep. In an overworld battle AIOverworldGeneric chooses the unit
/// actions; otherwise AIService's pieces do: defend the king, cast, attack, take mines, advance.
/// </summary>
public class ManageAI : MonoBehaviour
{
	public List<AI> ais = new List<AI>();
	public int maxBuysPerTurn = 10;
	int lastLockStepIdActed = -1;

	General general;
	Net net;
	ManageMatch manageMatch;
	ManageMovement manageMovement;
	ManageOrders manageOrders;
	AIService aiService;
	AIOverworldGeneric aiOverworldGeneric;

	void Awake()
	{
		general = GetComponent<General>();
		net = GetComponent<Net>();
		manageMatch = GetComponent<ManageMatch>();
		manageMovement = GetComponent<ManageMovement>();
		manageOrders = GetComponent<ManageOrders>();
		aiService = GetComponent<AIService>();
		aiOverworldGeneric = GetComponent<AIOverworldGeneric>();
	}

	/// <summary>
	/// One AI for every computer player taking part; they give their first orders at once.
	/// </summary>
	public void StartAIs()
	{
		ais.Clear();
		lastLockStepIdActed = -1;
		aiService.maxDistGrid = manageMovement.mapSizeGrids * 2;
		foreach (Player p in general.players)
		{
			p.ai = null;
			if (p.isAIPlayer <= 0 || p.isHumanPlayer > 0 || p.isObserver > 0 || p.defeatedThisBattle > 0)
			{
				continue;
			}
			AI a = new AI(p);
			a.recruitList = aiService.AssembleRecruitList(a, 0);
			a.recruitListStart = aiService.AssembleRecruitList(a, 1);
			if (a.recruitListStart.Count <= 0)
			{
				a.recruitListStart = a.recruitList;
			}
			p.ai = a;
			ais.Add(a);
		}
		EndOfActionPhaseForAIs();
	}

	public void EndOfActionPhaseForAIs()
	{
		if (general.battleIsOngoing <= 0 || net.currentLockStepId == lastLockStepIdActed)
		{
			return;
		}
		lastLockStepIdActed = net.currentLockStepId;
		foreach (AI a in ais)
		{
			Player p = a.player;
			if (p.defeatedThisBattle > 0 || p.hasQuittedGame > 0)
			{
				continue;
			}
			if (general.gameMode.hasOverWorld > 0)
			{
				aiOverworldGeneric.EndOfActionPhase(a);
			}
			else
			{
				TakeBattleTurn(a);
			}
			aiService.BuyRandomThings(a, Mathf.Clamp(p.softPopulationLimit - p.thingsBattle.Count, 0, maxBuysPerTurn));
		}
		// A replay holds every order already; the AI still runs so that it draws the same random
		// numbers.
		if (general.isWatchingReplay <= 0)
		{
			manageOrders.AddAIOrdersStraightToOrders();
		}
	}

	void TakeBattleTurn(AI a)
	{
		Player p = a.player;
		int n = manageMovement.mapSizeGrids;
		p.buildPosForAIThisTurn = null;
		a.aiReserved = new Movement[n, n];
		a.reservedShootTarget = new int[n, n];
		a.locationGoodness = new long[n, n];
		a.locationGoodnessKing = new long[n, n];
		a.locationRisk = new long[n, n];
		aiService.CalcLocationValues(a, 0);
		aiService.ListOurKingAttackers(a);
		aiService.ListAndPrioritizeKingDefenders(a);

		// The nearest defenders go to the king until they outweigh the units that can reach it.
		Thing king = p.GetFirstAliveKing();
		long defendersValue = 0;
		if (king != null)
		{
			foreach (Thing t in a.kingDefenders)
			{
				if (defendersValue >= a.ourKingAttackersAIValue)
				{
					break;
				}
				if (t.aiOrdersGiven > 0 || t.IsStunned() > 0)
				{
					continue;
				}
				aiService.MoveThingToDefendKing(a, t, king);
				if (t.aiOrdersGiven > 0)
				{
					defendersValue += t.thingType.baseAIValue;
				}
			}
		}

		foreach (Thing t in p.thingsBattle)
		{
			if (manageMatch.ThingNotNull(t) <= 0 || t.aiOrdersGiven > 0 || t.IsStunned() > 0)
			{
				continue;
			}
			a.aIActions.Clear();
			aiService.ListAbilityCasts(a, t, ref a.aIActions, 0);
			if (t.thingType.isMobile > 0 && t.movement.IsFollowing() <= 0 && t.IsRooted() <= 0)
			{
				if (t == king)
				{
					aiService.ListRelocateToSaferSquares(a, t);
				}
				else
				{
					ListAttackActions(a, t);
					aiService.ListMoveToMineActions(a, t, 1);
					// Nothing better to do: advance towards the hostile kings.
					if (a.aIActions.Count <= 0 && t.currentMine == null)
					{
						AIAction aa = new AIAction(AIActionType.move);
						aa.actorThing = t;
						aa.targetPos1000 = aiService.BestPointToMoveTo(a, t);
						a.aIActions.Add(aa);
					}
				}
			}
			aiService.DoBestAction(a, p, t);
		}
		aiService.OfferSurrenderIfAppropriate(a);
	}

	/// <summary>
	/// Walking into a visible hostile's cell attacks it: worth its whole value when the blows kill
	/// it (twice on a mine), else the damage in thousands, plus a little for nearness.
	/// </summary>
	void ListAttackActions(AI a, Thing t)
	{
		if (t.thingType.canAttack <= 0 || t.thingType.nrOfAttacks <= 0)
		{
			return;
		}
		foreach (Player hostile in general.players)
		{
			if (a.player.diplomacy[hostile.id] > 0)
			{
				continue;
			}
			foreach (Thing ht in hostile.thingsBattle)
			{
				if (manageMatch.ThingNotNull(ht) <= 0 || ht.isInvisible > 0 || ht.movement.inAir > 0)
				{
					continue;
				}
				int d = V2Int.Distance(t.currentPos, ht.currentPos);
				if (d > t.realMovementRange || t.movement.CanMoveToLimitPathAndRange(ht.currentPos, Walkability.canWalkOnHostiles, a.aiReserved) <= 0)
				{
					continue;
				}
				AIAction aa = new AIAction(AIActionType.move);
				aa.actorThing = t;
				aa.targetPos1000 = new V2Int(ht.currentPos.x, ht.currentPos.y);
				long damage = ht.GetDamageAmount(t.damage * t.thingType.nrOfAttacks, t, t.thingType.damageFactorToMounted, t.thingType.damageFactorToBuilding);
				aa.value = (t.realMovementRange - d) / 1000;
				if (ht.hp < damage)
				{
					aa.value += ht.thingType.baseAIValue * (ht.currentMine != null ? 2 : 1);
				}
				else
				{
					aa.value += damage / 1000;
				}
				aiService.LowerActionValueIfWallOrNeutralPassive(ht, aa);
				a.aIActions.Add(aa);
			}
		}
	}
}
