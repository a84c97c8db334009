/*
 * Keeps two order queues for one Thing: newOrders, built while orders are given and sent over the
 * network when the thing belongs to the local player, and ordersToApply, which CustomUpdate runs
 * one at a time as each movement finishes. Init must run before use to cache the Thing, Shooting
 * and manager references. NewRound clears targets and prunes newOrders down to repeating ability
 * orders, while the Clear methods and Reset empty the queues. Changes to the queues reset
 * thing.movement.decidedLineUpdated to 0. The remaining methods read the queues for display,
 * positions, distances and idle checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThingOrders : MonoBehaviour
{
    /// <summary>
    /// Orders given for the coming turn, in order of issue; the last one supplies the preview end
    /// position.
    /// </summary>
    public List<Order> newOrders = new List<Order>();
    /// <summary>
    /// Orders being carried out; index 0 is the next to run, and a running order stays in the list
    /// until its movement finishes.
    /// </summary>
    public List<Order> ordersToApply = new List<Order>();
    /// <summary>
    /// The order most recently passed to the Thing, removed from ordersToApply on the next finished
    /// movement.
    /// </summary>
    public Order lastAppliedOrder;
    Thing thing;
    Shooting shooting;
    General general;
    Net net;
    ManageContent mg;
    ManageMatch manageMatch;
    LocalizationManager localizationManager;
    TileMapManager tileMapManager;
 
    public void Init(General general)
    {
        this.general = general;
        thing = GetComponent<Thing>();
        shooting = GetComponent<Shooting>();
        mg = general.manageContent;
        manageMatch = general.manageMatch;
        net = general.net;
        localizationManager = general.localizationManager;
        tileMapManager = general.tileMapManager;
    }
    public void InitForBattle()
    {
        ClearNewOrders();
        ClearOrdersToApply();
    }
    /// <summary>
    /// An overWriteMustClear of 0 or 1 overrides the choice below; the default -1 lets the order
    /// type and the Shift key decide.
    /// </summary>
    public void AddNewOrder(Order o, int overWriteMustClear = -1)
    {
        if (o == null) { return; }

        int mustClear = 0;// if 1, old targets or move orders will be deleted (about to be overwritten)
        if (overWriteMustClear != -1)
        {
            mustClear = overWriteMustClear;
        }
        else
        {
            // Any non-move order replaces the queue; a move order is appended only while Shift is
            // held and no forced clear is pending. The forced-clear flag is consumed here, so it
            // affects one order only.
            if (o.orderType != OrderType.MoveTo)
            {
                mustClear = 1;
            }
            else
            {
                if (thing.movement.clearOrdersRegardlessOfShift > 0)
                {
                    mustClear = 1;
                    thing.movement.clearOrdersRegardlessOfShift = 0;
                }
                if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    mustClear = 1;
                }
            }
        }
        if (mustClear > 0)
        {
            newOrders.Clear();
        }
        newOrders.Add(o);
        tileMapManager.RefreshTileMapNextFrame();
        // Only the local player's orders are sent, together with the clear flag as a byte.
        if (thing.player == general.locallyControlledPlayer && thing.player.playerNet != null)
        {
            thing.player.playerNet.SendMidTurnOrder(o, (byte)mustClear);
        }

        thing.movement.decidedLineUpdated = 0;
    }
    public void CustomUpdate()
    {
        // Nothing happens until the current movement is finished and the round is past game step
        // 0.
        if (ordersToApply.Count >0 && thing.movement.MovementIsFinished()>0)
        {
            if (net.gameStepIdInCurrentRound > 0)
            {
                // Removing the finished order first makes index 0 the next one; e.g. with [A, B]
                // and A applied, once A's movement ends A is dropped and B applied.
                if (lastAppliedOrder != null)
                {
                    if (ordersToApply.Contains(lastAppliedOrder))
                    {
                        ordersToApply.Remove(lastAppliedOrder);
                        thing.movement.decidedLineUpdated = 0;
                    }
                    lastAppliedOrder = null;
                }
                if (ordersToApply.Count > 0)
                {
                    Order o = ordersToApply[0];
                    if (o != null)
                    {
                        if (o.orderType == OrderType.MoveTo)
                        {
                            thing.ApplyMovementOrder(o.xTimesK, o.yTimesK,o.i1);
                            
                        }
                        else
                        {
                            Debug.LogError("ThingOrders: apply: ordertype not handled: " + o.orderType);
                        }
                        // An unhandled order type is still recorded as applied, so it is dropped
                        // on the next pass instead of staying at the head of the queue.
                        lastAppliedOrder = o;
                    }
                }
            }
        }
    }
    public void NewRound()
    {
        thing.shooting.ClearTarget();
        thing.movement.ClearTargetAndStopMovement();
        // Runs backwards so RemoveAt does not shift unvisited entries. An order survives only when
        // i2 names an existing ability, the owner is human, the ability does not auto-clear
        // targeting and the thing has more than one arrow of it; every other order is dropped.
        for (int i = newOrders.Count - 1; i >= 0; i--)
        {
            Order o = newOrders[i];
            if (o != null && o.i2 >= 0 && o.i2 < mg.abilities.Count)
            {
                Ability ab = mg.abilities[o.i2];
                if (thing.player.isHumanPlayer <= 0 || ab == null || ab.autoClearTargeting > 0 || !shooting.abilityArrowsCount.ContainsKey(ab) ||
                    shooting.abilityArrowsCount[ab] <= 1)
                {
                    newOrders.RemoveAt(i);
                }
            }
            else
            {
                newOrders.RemoveAt(i);
            }
        }

    }
    public void AddOrderToApply(Order o)
    {
        if (o == null) { return; }

        ordersToApply.Add(o);
        thing.movement.decidedLineUpdated = 0;
    }
    public void Reset()
    {
        ClearOrdersToApply();
        ClearNewOrders();
        lastAppliedOrder = null;
    }
    /// <summary>
    /// Builds one line per new order: a localized move label, or the ability name for shoot orders
    /// with an id from 1 to abilities.Count-1; anything else is logged and adds no line.
    /// </summary>
    public string GetNewOrdersString()
    {
        string s = "";
        foreach (Order o in newOrders)
        {
            switch (o.orderType)
            {
                case OrderType.MoveTo:
                    s += localizationManager.dictionary["other_move"] + "\n";
                    break;
                case OrderType.Shoot:
                    int id = o.i2;
                    if (id > 0 && id < mg.abilities.Count)
                    {
                        Ability a = mg.abilities[id];
                        if (a != null)
                        {
                            s += a.name + "\n";
                        }
                        else
                        {
                            Debug.LogError("Ability null");
                        }
                    }
                    else
                    {
                        Debug.LogError("Ability id out of range: " + id);
                    }
                    break;
                default:
                    Debug.LogError("Unhandled order type: " + o.orderType);
                    break;
            }
        }
        return s;
    }
    /// <summary>
    /// Falls back to the current position when there are no new orders or the last one is null.
    /// </summary>
    public V2Int GetLastNewOrderPos()
    {
        if (newOrders != null && newOrders.Count>0)
        {
            Order o = newOrders[newOrders.Count-1];
            if (o != null)
            {
                return new V2Int(o.xTimesK, o.yTimesK);
            }
        }
        return new V2Int (thing.currentPos.x,thing.currentPos.y);
    }
    public Order GetFirstShootingOrderFromNewOrders()
    {
        foreach (Order o in newOrders)
        {
            if(o.orderType == OrderType.Shoot)
            {
                return o;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the ability of the first shoot order in the list; an invalid id is logged and the
    /// search continues.
    /// </summary>
    public Ability GetFirstShootingOrderAbilityFromOrderList(List<Order>tlist)
    {
        foreach (Order o in tlist)
        {
            if (o.orderType == OrderType.Shoot)
            {
                if (o.i2 >= 0 && o.i2 < mg.abilities.Count)
                {
                    return mg.abilities[o.i2];
                }
                else
                {
                    Debug.LogError("GetFirstShootingOrderAbilityFromNewOrders: Invalid ability id: " + o.i2);
                }
            }
            
        }
        return null;
    }
    public Order GetFirstShootingOrderFromOrdersToApply()
    {
        foreach (Order o in ordersToApply)
        {
            if (o.orderType == OrderType.Shoot)
            {
                return o;
            }
        }
        return null;
    }

    /// <summary>
    /// Sums path length over the move orders in the list, each leg starting where the previous move
    /// ended. For the locally controlled player the stored i2 values are summed, e.g. 5 and 7 give
    /// 12; otherwise each leg is estimated as two straight distances through the midpoint from
    /// CalcMidPosOfMovement.
    /// </summary>
    public int GetMoveOrdersDistanceAccurateOnlyLocalplayer(List<Order>tlist)
    {
        if (tlist.Count <= 0) { return 0; }
        int a = 0;
        V2Int fromMeds = new V2Int(thing.currentPos.x,thing.currentPos.y);
        V2Int toJs = new V2Int(0, 0);
        foreach(Order o in tlist)
        {
            if (o!=null && o.orderType == OrderType.MoveTo)
            {
                toJs.x = o.xTimesK;
                toJs.y = o.yTimesK;
                if (thing.player.isLocallyControlledPlayer>0)
                {
                    a += o.i2;
                }
                else
                {
                    V2Int mid = general.manageMovement.CalcMidPosOfMovement(fromMeds, toJs);
                    a += V2Int.Distance(fromMeds, mid);
                    a += V2Int.Distance(mid, toJs);
                }
                fromMeds.x = toJs.x;
                fromMeds.y = toJs.y;
            }
        }
        return a;
    }
    public void ClearNewOrders()
    {
        newOrders.Clear();
        thing.movement.decidedLineUpdated = 0;
    }
    /// <summary>
    /// Returns 1 when the thing exists, can move or has abilities, is not a snake body whose type
    /// lacks abilities, is neither stunned nor rooted and has no new orders; 0 otherwise.
    /// </summary>
    public int IsIdle()
    {
        if (manageMatch.ThingNotNull(thing) > 0            
            && thing.thingType != null            
            && thing.abilities != null
            && (thing.thingType.isMobile > 0 || thing.abilities.Count > 0)
            &&( thing.thingType.isSnakeBody<=0 || thing.thingType.abilities.Count > 0)
            && thing.IsStunned() <= 0 && thing.IsRooted() <= 0 
            && newOrders.Count <= 0            
            )
                    
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// With the flag set, only shoot orders whose ability has targetSkipTurn are kept, walking
    /// backwards so removals skip no entries; with the default 0 everything is cleared.
    /// </summary>
    public void ClearOrdersToApply(int exceptAbilitiesThatSkipTurn = 0)
    {
        thing.movement.decidedLineUpdated = 0;
        if (exceptAbilitiesThatSkipTurn <= 0)
        {
            ordersToApply.Clear();
            return;
        }
        for (int i = ordersToApply.Count - 1; i >= 0; i--)
        {
            Order o = ordersToApply[i];
            int keep = 0;
            if (o.orderType == OrderType.Shoot)
            {
                Ability ab = mg.defineAbilities.GetAbilityFromId(o.i2);
                if (ab != null && ab.targetSkipTurn > 0)
                {
                    keep = 1;
                }
            }
            if (keep <= 0)
            {
                ordersToApply.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Removes move orders and shoot orders whose ability moves toward the target position, walking
    /// backwards so removals skip no entries.
    /// </summary>
    public void ClearMoveOrdersAndMovementAbilityOrdersToApply()
    {
        thing.movement.decidedLineUpdated = 0;
        for (int i=ordersToApply.Count-1;i>=0;i--)
        {
            Order o = ordersToApply[i];
            if (o == null || o.orderType == OrderType.MoveTo)
            {                
                    ordersToApply.RemoveAt(i);
            }
            if (o == null || o.orderType == OrderType.Shoot)
            {
                Ability ab = general.defineAbilities.GetAbilityFromId(o.i2);
                if(ab != null && ab.moveTowardsTargetPos > 0)
                {
                    ordersToApply.RemoveAt(i);
                    if (Application.isEditor)
                    {
                        Debug.Log(thing.thingType.technicalName +" ClearMoveOrdersToApply: removed 1 ability order "+ab.technicalName);
                    }
                }
            }
        }
    }
    public int LocalPlayerCanSeeMyOrders()
    {
        // Observers see all orders when the game mode has no overworld; otherwise the owning
        // player decides.
        if (general.locallyControlledPlayer.isObserver > 0 && general.gameMode.hasOverWorld<=0)
        {
            return 1;
        }

        if(thing==null || thing.player == null)
        {
            return 0;
        }
        return thing.player.LocalPlayerCanSeeMyOrders();
    }
}
