/*
 * Runs one AI player's action phase. EndOfActionPhase reallocates the per-cell grids, has
 * AIService compute location values, then walks each ready battle unit. For each unit it fills the
 * shared AI.aIActions list with attacks on reachable visible hostiles and ability casts, or, if
 * none, fallback moves, then hands the list to AIService.DoBestAction. Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIOverworldGeneric : MonoBehaviour
{
    General general;
    Net net;
    ManageMatch manageMatch;
    ManageMovement manageMovement;
    ManageAI manageAI;
    AIService ais;

    

    /// <summary>
    /// Must run before EndOfActionPhase. All lookups are components on this GameObject, except
    /// manageMatch and net, which come from General.
    /// </summary>
    public void Init()
    {
        general = this.GetComponent<General>();
        manageMatch = general.manageMatch;

        net = general.net;
        manageMovement = this.GetComponent<ManageMovement>();
        manageAI = this.GetComponent<ManageAI>();
        ais = this.GetComponent<AIService>();
    }

    public void EndOfActionPhase(AI a)
    {
        a.player.buildPosForAIThisTurn = null;
        // New arrays, sized mapSizeGrids by mapSizeGrids, are made each phase so reservations and
        // scores from earlier turns do not carry over, and they exist before CalcLocationValues
        // runs.
        a.aiReserved = new Movement[manageMovement.mapSizeGrids, manageMovement.mapSizeGrids];
        a.reservedShootTarget = new int[manageMovement.mapSizeGrids, manageMovement.mapSizeGrids];
        a.locationGoodness = new long[manageMovement.mapSizeGrids, manageMovement.mapSizeGrids];
        a.locationGoodnessKing = new long[manageMovement.mapSizeGrids, manageMovement.mapSizeGrids];
        a.locationRisk = new long[manageMovement.mapSizeGrids, manageMovement.mapSizeGrids];

        ais.CalcLocationValues(a, 1);

        ListActionsAndDo(a);
    }



    void ListActionsAndDo(AI a)
    {
        Player p = a.player;
        p.GetFirstAliveKing();

        foreach(Thing t in p.thingsBattle)
        {
            // Skips units that are gone, already given orders, or stunned; the list is cleared
            // only for units that pass.
            if (manageMatch.ThingNotNull(t) <= 0) continue;
            if (t.aiOrdersGiven > 0) continue;
            if (t.IsStunned() > 0) continue;
            a.aIActions.Clear();

            // attack hostile in range
            foreach (Player hostPlayer in general.players)
            {
                if (p.diplomacy[hostPlayer.id] > 0)
                {
                    continue;
                }

                foreach (Thing ht in hostPlayer.thingsBattle)
                {
                    if (manageMatch.ThingNotNull(ht) <= 0)
                    {
                        continue;
                    }
                    if (ht.isInvisible > 0)
                    {
                        continue;
                    }

                    int d = V2Int.Distance(t.currentPos, ht.currentPos);
                    // The cheap straight-line check runs first, so pathing is tried only within
                    // realMovementRange; a path result of zero or less means unreachable given the
                    // current aiReserved cells.
                    if (d > t.realMovementRange)
                    {
                        continue;
                    }

                    int dis = t.movement.CanMoveToLimitPathAndRange(ht.currentPos, Walkability.canWalkOnHostiles, a.aiReserved);
                    if (dis <= 0) continue;

                    // A unit on a mine won't chase a target that is off mines beyond 1.5 cells;
                    // for example, cellSize 1000 gives a limit of 1500.
                    if (t.currentMine != null && ht.currentMine == null)
                    {
                        // dont leave home
                        if (d > general.cellSize * 15 / 10)
                        {
                            continue;
                        }
                    }

                    AIAction action = new AIAction(AIActionType.move);
                    action.actorThing = t;
                    action.targetPos1000 = new V2Int(ht.currentPos.x, ht.currentPos.y);
                    // Nearer targets score slightly more; for example, range 5000 and distance
                    // 2000 add 3 after integer division.
                    action.value += (t.realMovementRange - d) / 1000;

                    long attackFactor = ht.GetDamageAmount(t.damage * t.thingType.nrOfAttacks, t, t.thingType.damageFactorToMounted, t.thingType.damageFactorToBuilding);

                    // If one round of attacks (damage times nrOfAttacks, passed through
                    // GetDamageAmount) exceeds the target's hp, the target's baseAIValue is added,
                    // doubled when it is on a mine; otherwise damage/1000 is added.
                    if (ht.hp < attackFactor)
                    {
                        // will defeat, so prioritize
                        long killValue = ht.thingType.baseAIValue;
                        action.value += killValue;
                        if (ht.currentMine != null)
                        {
                            action.value += killValue;
                        }
                    }
                    else
                    {
                        action.value += attackFactor / 1000;
                    }

                    ais.LowerActionValueIfWallOrNeutralPassive(t, action);

                    a.aIActions.Add(action);
                    action.debugStr = "attack_hostile: " + ht.thingType.technicalName;
                }
            }

            // Ability casts go into the same list, and any entry there blocks the move fallbacks
            // below, which run only while the list is empty.
            ais.ListAbilityCasts(a, t, ref a.aIActions, 0);

            // move close to hostile thing
            if (a.aIActions.Count <= 0 && t.thingType.isMobile > 0 && t.movement.IsFollowing() <= 0 && t.IsRooted() <= 0)
            {
                foreach (Player hostPlayer in general.players)
                {
                    if (p.diplomacy[hostPlayer.id] > 0)
                    {
                        continue;
                    }

                    foreach (Thing ht in hostPlayer.thingsBattle)
                    {
                        if (ht.isInvisible > 0)
                        {
                            continue;
                        }
                        if (manageMatch.ThingNotNull(ht) <= 0)
                        {
                            continue;
                        }

                        // Each reachable cell around a hostile becomes a move favouring nearer
                        // cells and weaker hostiles; for example, hp 3000 subtracts 3.
                        List<V2Int> points = manageMovement.GetGridPositionsAround(ht.movement.gridPos);
                        foreach(V2Int point in points)
                        {
                            int d = V2Int.Distance(t.currentPos, point);
                            if (d > t.realMovementRange)
                            {
                                continue;
                            }

                            int dis = t.movement.CanMoveToLimitPathAndRange(point, Walkability.canWalkOnHostiles, a.aiReserved);
                            if (dis <= 0) continue;

                            AIAction action = new AIAction(AIActionType.move);
                            action.actorThing = t;
                            action.targetPos1000 = new V2Int(point.x, point.y);
                            action.value += (t.realMovementRange - d) / 1000;
                            action.value += -ht.hp / 1000;

                            ais.LowerActionValueIfWallOrNeutralPassive(t, action);

                            a.aIActions.Add(action);
                            action.debugStr = "move_next_to_hostile: " + ht.thingType.technicalName;
                        }
                    }
                }

                // random move
                if (a.aIActions.Count <= 0)
                {
                    // Only units off mines get the fallback move to BestPointToMoveTo, scored 0; a
                    // unit on a mine with nothing else adds no action.
                    if (t.currentMine == null)
                    {
                        V2Int controlPos = ais.BestPointToMoveTo(a, t);

                        AIAction action = new AIAction(AIActionType.move);
                        action.actorThing = t;
                        action.targetPos1000 = new V2Int(controlPos.x, controlPos.y);
                        action.value = 0;
                        a.aIActions.Add(action);
                        action.debugStr = "move_random";
                    }
                }
            }

            // Called for every unit that passed the skip checks, even when the list is empty.
            ais.DoBestAction(a, p, t);
        }
    }
}
