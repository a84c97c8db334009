/*
 * Holds a world thing's orders in two lists. newOrders holds the orders given during the current
 * turn, and ordersToApply is the queue they move into when the turn ends. WorldTurnsManager calls
 * MoveOrdersFromNewToApply and then ApplyOrder for every thing, and ApplyOrder hands world move
 * orders to WorldThingMovement. Init must receive the General before ApplyOrder or
 * LocalPlayerCanSeeMyOrders are used.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldThingOrders : MonoBehaviour
{
    WorldThing worldThing;
    General general;
    ManageMatch manageMatch;

    public Order lastAppliedOrder = null;

    public List<Order> newOrders = new List<Order>();
    public List<Order> ordersToApply = new List<Order>();

    public void Init(General general)
    {
        this.general = general;

        worldThing = GetComponent<WorldThing>();
        manageMatch = general.manageMatch;
    }

    /// <summary>
    /// A thing keeps at most one new order: a non-null order replaces all earlier ones, while null
    /// leaves the list untouched.
    /// </summary>
    public void AddAndOverwriteNewOrder(Order o)
    {
        if(o == null)
        {
            return;
        }

        newOrders.Clear();
        newOrders.Add(o);
    }

    
    /// <summary>
    /// Applies at most one order per call, and only once movement has finished. The order taken
    /// stays in the list and is remembered in lastAppliedOrder, which the next call removes before
    /// taking the new front entry. If something else removed it meanwhile, the Contains check skips
    /// the removal.
    /// </summary>
    public void ApplyOrder()
    {
        //world only so far
        if (ordersToApply.Count > 0 && worldThing.worldThingMovement.MovementIsFinished() > 0)
        {
            //if last order wasn't murdered, remove it from list
            if(lastAppliedOrder != null)
            {
                if (ordersToApply.Contains(lastAppliedOrder))
                {
                    ordersToApply.Remove(lastAppliedOrder);
                }

                lastAppliedOrder = null;
            }

            if (ordersToApply.Count > 0)
            {
                var order = ordersToApply[0];

                if (order != null)
                {
                    if (order.orderType == 51)
                    {
                        worldThing.worldThingMovement.ApplyWorldMovementOrder(order.i2);
                    }
                    else
                    {
                        // An unhandled type is still recorded below, so the next call drops it
                        // instead of retrying it.
                        Debug.LogError("WorldThingOrders: apply: ordertype not handled: " + order.orderType.ToString());
                    }

                    lastAppliedOrder = order;
                }
            }
        }
    }

    public void AddOrderToApply(Order o)
    {
        if (o == null)
        {
            return;
        }

        ordersToApply.Add(o);
    }


    

    public void Reset()
    {
        ClearOrdersToApply();
        ClearNewOrders();

        lastAppliedOrder = null;
    }

    public string GetNewOrdersString()
    {
        var s = "";
        foreach (var o in newOrders)
        {
            if (o.orderType == 51)
            {
                // Entries are joined without a separator; other types are logged and left out.
                s = s + "moveWorld " + o.ToStringCustom();
            }
            else
            {
                Debug.LogError("Unhandled order type: " + o.orderType.ToString());
            }

        }

        return s;
    }

    public V2Int GetLastNewOrderPos()
    {
        if (newOrders != null)
        {
            if (newOrders.Count > 0)
            {
                var o = newOrders[newOrders.Count - 1];
                if(o != null)
                {
                    // Returns the last new order's xTimesK and yTimesK; with no orders, the
                    // current circle's position is returned instead.
                    return new V2Int(o.xTimesK, o.yTimesK);
                }
            }
        }

        return new V2Int(worldThing.worldCircle.currentPos.x, worldThing.worldCircle.currentPos.y);
    }

    

    public void ClearNewOrders()
    {
        newOrders.Clear();
    }


    

    public void ClearOrdersToApply(int exceptAbilitiesThatSkipTurn = 0)
    {
        if (exceptAbilitiesThatSkipTurn <= 0)
        {
            ordersToApply.Clear();
        }
        else
        {
            for(int i = ordersToApply.Count - 1; i >= 0; i--)
            {
                ordersToApply.RemoveAt(i);
            }
        }
    }

    public void ClearMoveOrdersToApply()
    {
        // Walks backwards so RemoveAt does not shift entries still to be checked; null entries are
        // removed as well.
        for (int i = ordersToApply.Count - 1; i >= 0; i--)
        {
            var o = ordersToApply[i];
            if(o == null || o.orderType == 2)
            {
                ordersToApply.RemoveAt(i);
            }
        }
    }

    //used to identify if player can see all orders
    public int LocalPlayerCanSeeMyOrders()
    {
        // Players are matched by id, not by reference.
        if (worldThing.player.id == general.locallyControlledPlayer.id)
            return 1;
        else
            return 0;
    }

    public void MoveOrdersFromNewToApply()
    {
        // The queue is replaced, not extended. Old entries are cleared, AddOrderToApply skips null
        // new orders, and newOrders ends up empty.
        ClearOrdersToApply();

        for (int i = 0; i < newOrders.Count; i++)
        {
            var no = newOrders[i];
            AddOrderToApply(no);
        }

        ClearNewOrders();
    }

    public Order GetFirstMoveOrderFromNewOrders()
    {
        // Returns the first order of type 51, the move type ApplyOrder handles, or null.
        foreach(var no in newOrders)
        {
            if(no.orderType == 51)
            {
                return no;
            }
        }

        return null;
    }


}
