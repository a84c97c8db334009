/*
 * Builds lockstep orders and routes them into shared lists. Each order is stamped for the lockstep
 * after the current one, except world movement, which is stamped for the next world turn. Orders
 * of the locally controlled human wait in myListOfOrders until TakeMySinglePlayerOrders moves them
 * into orders. AI orders go straight into orders, and orders received per player arrive through
 * AddPlayerOrderlistToGlobalOrderList. While ordersListIsLockedForAMoment is positive, incoming
 * orders are diverted to ordersBacklog. ClearOldOrders trims stale entries, and CleanLastBattle
 * empties everything between battles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


    public class ManageOrders : MonoBehaviour
    {
        private General general;
        private ManageContent manageContent;
        private ManageMatch manageMatch;
        private Net net;
        /// <summary>
        /// Orders of the locally controlled player that TakeMySinglePlayerOrders has not yet
        /// stamped and moved into orders.
        /// </summary>
        public List<Order> myListOfOrders = new List<Order>();
        /// <summary>
        /// Global order list for the lockstep. GetBuyOrderCountForAI counts in it, and
        /// ClearOldOrders drops entries older than the previous lockstep.
        /// </summary>
        public List<Order> orders = new List<Order>();
        /// <summary>
        /// Receives orders in place of orders while ordersListIsLockedForAMoment is above zero.
        /// </summary>
        public List<Order> ordersBacklog = new List<Order>();
        public List<Order> allAppliedOrders = new List<Order>();
        public int nrOfOrdersThatDidntProcessBecauseLockstepWasPassed;
        /// <summary>
        /// Used as a flag: any value above zero diverts incoming orders to ordersBacklog.
        /// </summary>
        public int ordersListIsLockedForAMoment;
        private WorldManager worldManager;
        private WorldTurnsManager worldTurnsManager;

        private void Awake()
        {
            this.general = base.GetComponent<General>();
            this.manageContent = base.GetComponent<ManageContent>();
            this.manageMatch = base.GetComponent<ManageMatch>();
            this.net = base.GetComponent<Net>();
            this.worldManager = base.GetComponent<WorldManager>();
            this.worldTurnsManager = base.GetComponent<WorldTurnsManager>();
        }

        /// <summary>
        /// Copies the new orders of every thing owned by the locally controlled player into
        /// myListOfOrders, and does nothing when no player is locally controlled. The things'
        /// newOrders lists are left as they are.
        /// </summary>
        public void AddMyThingOrdersToMyOrders()
        {
            if (this.general.locallyControlledPlayer != null)
            {
                foreach (Circle circle in this.manageMatch.circles)
                {
                    foreach (Thing thing in circle.things)
                    {
                        if (thing.player.id == this.general.locallyControlledPlayer.id)
                        {
                            foreach (Order order in thing.thingOrders.newOrders)
                            {
                                this.myListOfOrders.Add(order);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders of non-human players (isHumanPlayer zero or below) skip myListOfOrders and the
        /// lock check, and keep the lockstep they were created with.
        /// </summary>
        public void AddAIOrdersStraightToOrders()
        {
            foreach (Circle circle in this.manageMatch.circles)
            {
                foreach (Thing thing in circle.things)
                {
                    if (thing.player.isHumanPlayer <= 0)
                    {
                        foreach (Order order in thing.thingOrders.newOrders)
                        {
                            this.orders.Add(order);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stamps each pending local order for the next lockstep (current lockstep 10 gives 11). It
        /// then routes the order to orders or, while the list is locked, to ordersBacklog.
        /// </summary>
        public void TakeMySinglePlayerOrders()
        {
            foreach (Order order in this.myListOfOrders)
            {
                order.lockStepId = this.net.currentLockStepId + 1;
                if (this.ordersListIsLockedForAMoment <= 0)
                {
                    this.orders.Add(order);
                }
                else
                {
                    this.ordersBacklog.Add(order);
                }
            }
            // Emptied after the loop so that no order is moved twice.
            this.myListOfOrders.Clear();
        }

        /// <summary>
        /// Routes a new order by the player index stored in it. The locally controlled human's
        /// order is queued in myListOfOrders and an AI player's order is added straight to orders.
        /// An order for any other human player, or for an index past the end of players, is only
        /// logged and then dropped.
        /// </summary>
        private void AddOrder(Order o)
        {
            // While a replay is being watched, new orders are discarded.
            if (this.general.isWatchingReplay > 0)
            {
                return;
            }
            int num = o.playerIdInCasePlayerNetNotExist;
            if (num < this.general.players.Count)
            {
                Player player = this.general.players[num];
                if (player.isHumanPlayer > 0)
                {
                    if (player == this.general.locallyControlledPlayer)
                    {
                        this.myListOfOrders.Add(o);
                    }
                    else
                    {
                        Debug2.LogError("Trying to add order to humanplayer who is not locally controlled player");
                    }
                }
                else
                {
                    this.orders.Add(o);
                }
            }
            else
            {
                Debug.Log("Adding order to player which id is greater than players.count: " + o.playerIdInCasePlayerNetNotExist);
            }
        }

        /// <summary>
        /// Returns null without creating anything when the thing type fails the DLC check. The
        /// order carries the type id in i1 and a world circle permaID in i2. The given circle is
        /// used first; otherwise the match's current world circle if the game mode has an
        /// overworld; otherwise 0.
        /// </summary>
        public Order AddOrderBuy(int xx, int yy, ThingType tthingType, Player tplayer, WorldCircle worldCircle)
        {
            if (this.manageContent.CheckThingTypeDLCRequirements(tthingType) <= 0)
            {
                Debug.Log("Addorderbuy: cancelled because dlc requirements unmet: " + tthingType.name);
                return null;
            }
            int num = -1;
            // A player without a network object is recorded with -1 in place of a net id; each
            // builder below repeats this pattern.
            if (tplayer.playerNet != null)
            {
                num = (int) tplayer.playerNet.netId.Value;
            }
            int num2 = 0;
            if (worldCircle != null)
            {
                num2 = worldCircle.permaID;
            }
            else if (this.general.gameMode.hasOverWorld > 0 && this.manageMatch.GetWorldCircle() != null)
            {
                num2 = this.manageMatch.GetWorldCircle().permaID;
            }
            // Order type 0 marks a buy; GetBuyOrderCountForAI matches these orders by player id
            // and i1.
            Order order = new Order(this.net.currentLockStepId + 1, num, (byte) tplayer.id, 0, tthingType.id, num2, 99, xx, yy, null);
            this.AddOrder(order);
            // Only the local player's own buys are also sent as a mid-turn order through its
            // network object.
            if (tplayer == this.general.locallyControlledPlayer && tplayer.playerNet != null)
            {
                tplayer.playerNet.SendMidTurnOrder(order, 0);
            }
            return order;
        }

        /// <summary>
        /// Counts orders in orders that belong to an AI player and whose i1 equals the thing type
        /// id. It logs an error and returns 0 for null arguments or a human player, because
        /// AddOrder queues human orders in myListOfOrders, not in orders.
        /// </summary>
        public int GetBuyOrderCountForAI(Player p, ThingType t)
        {
            if (p == null || t == null)
            {
                Debug.LogError("Nulls! p: " + p + " t: " + t);
                return 0;
            }
            if (p.isHumanPlayer > 0)
            {
                Debug.LogError("AI only");
                return 0;
            }
            int num = 0;
            foreach (Order current in this.orders)
            {
                if (current.playerIdInCasePlayerNetNotExist == p.id && current.i1 == t.id)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Builds a type 2 move order for the thing's permaId without adding it to any list, so the
        /// caller has to route it. i2 holds the distance of the path being chosen, but only for a
        /// locally controlled player that has such a path; otherwise it is 0.
        /// </summary>
        public Order CreateMoveOrder(int xx1000, int yy1000, Player tplayer, Thing tthing)
        {
            if (this.manageMatch.ThingNotNull(tthing) <= 0)
            {
                Debug.LogError("Thing null, can't create move order");
                return null;
            }
            int i2 = 0;
            if (tplayer.isLocallyControlledPlayer > 0 && tthing.movement.choosingPosPath != null)
            {
                i2 = tthing.movement.choosingPosPath.distance;
            }
            int num = -1;
            if (tplayer.playerNet != null)
            {
                num = (int) tplayer.playerNet.netId.Value;
            }
            return new Order(this.net.currentLockStepId + 1, num, (byte) tplayer.id, 2, tthing.permaId, i2, 0, xx1000, yy1000, null);
        }

        /// <summary>
        /// Builds a type 4 order with furtherType in i2 and the button type in the byte slot, so
        /// values above 255 wrap. A missing thing gives permaId -1, and a missing player returns
        /// null and adds nothing.
        /// </summary>
        public Order AddOrderActionButton(int tbuttonType, int furtherType, Thing owningThing, Player owningPlayer)
        {
            Player player = owningPlayer;
            int permID = -1;
            if (this.manageMatch.ThingNotNull(owningThing) > 0)
            {
                permID = owningThing.permaId;
            }
            if (player == null)
            {
                Debug.LogWarning("Add order action button tplayer null");
                return null;
            }
            int num = -1;
            if (player.playerNet != null)
            {
                num = (int) player.playerNet.netId.Value;
            }
            Order order = new Order(this.net.currentLockStepId + 1, num, (byte) player.id, 4, permID, furtherType, (byte) tbuttonType, 0, 0, null);
            this.AddOrder(order);
            return order;
        }

        /// <summary>
        /// Type 12 order: the amount goes in i1 and the receiving player's id goes in the last
        /// coordinate slot. Returns null when either player is null.
        /// </summary>
        public Order AddOrderSendResources(Player sendingPlayer, Player receivingPlayer, int goldAmount)
        {
            if (sendingPlayer == null || receivingPlayer == null)
            {
                return null;
            }
            int num = -1;
            if (sendingPlayer.playerNet != null)
            {
                num = (int) sendingPlayer.playerNet.netId.Value;
            }
            Order order = new Order(this.net.currentLockStepId + 1, num, (byte) sendingPlayer.id, 12, goldAmount, 0, 0, 0, receivingPlayer.id, null);
            this.AddOrder(order);
            return order;
        }

        public Order AddOrderSurrender(Player tplayer)
        {
            int num = -1;
            if (tplayer.playerNet != null)
            {
                num = (int) tplayer.playerNet.netId.Value;
            }
            // Surrender (type 5) carries no payload; only the player fields matter.
            Order order = new Order(this.net.currentLockStepId + 1, num, (byte) tplayer.id, 5, 0, 0, 0, 0, 0, null);
            this.AddOrder(order);
            return order;
        }

        public Order AddOrderSpawn(Player tplayer, Player owningPlayer, ThingType thingType, V2Int pos1000, int count)
        {
            int num = -1;
            if (tplayer.playerNet != null)
            {
                num = (int) tplayer.playerNet.netId.Value;
            }
            // Type 7 spawn order: thing type id, count, the owning player's id as a byte, and the
            // position in the coordinate slots.
            Order order = new Order(this.net.currentLockStepId + 1, num, (byte) tplayer.id, 7, thingType.id, count, (byte) owningPlayer.id, pos1000.x, pos1000.y, null);
            this.AddOrder(order);
            return order;
        }

        /// <summary>
        /// Builds a type 14 order without adding it. The ability id goes in i2, the number of casts
        /// in the byte slot, and the extra target permaId is the single element of the extra data
        /// array.
        /// </summary>
        public Order CreateShootOrder(int xx1000, int yy1000, Player tplayer, Thing tthing, int abilityID, byte numberOfCastsChosen, int extraTargetPermaID)
        {
            if (this.manageMatch.ThingNotNull(tthing) <= 0)
            {
                Debug.LogError("Thing null, can't create shoot order");
                return null;
            }
            int num = -1;
            if (tplayer.playerNet != null)
            {
                num = (int) tplayer.playerNet.netId.Value;
            }
            int[] extraData = new int[]
            {
                extraTargetPermaID
            };
            return new Order(this.net.currentLockStepId + 1, num, (byte) tplayer.id, 14, tthing.permaId, abilityID, numberOfCastsChosen, xx1000, yy1000, extraData);
        }

        /// <summary>
        /// Stores a player's received order list at index lstep of that player's orderLists. It
        /// then expands the list's parallel arrays into one Order per index, each stamped lstep +
        /// 1. A null player is logged and ignored, for example when the player has left the game.
        /// </summary>
        public void AddPlayerOrderlistToGlobalOrderList(NetworkInstanceId tnetid, int lstep, OrderList orderList, Player tplayer)
        {
            if (tplayer == null)
            {
                Debug.LogError("AddPlayerOrderlistToGlobalOrderList: player is null (perhaps the player left the game?)");
                return;
            }
            // The length of b sets the order count; the other arrays are read with the same index.
            int num = orderList.b.Length;
            OrderList item = orderList;
            // Grows orderLists by one on every call, then by one more if lstep is still out of
            // range. Example: a Count of 5 becomes 6, so lstep 5 fits; lstep 6 triggers the second
            // add, to 7; lstep 7 or higher is logged and nothing is stored.
            tplayer.orderLists.Add(default(OrderList));
            if (lstep >= tplayer.orderLists.Count)
            {
                Debug.Log(string.Concat(new string[]
                {
                    "AddPlayerOrderlistToGlobalOrderList: lstepId (", 
                    lstep.ToString(), 
                    ") >= tplayer.orderLists.Count (", 
                    tplayer.orderLists.Count.ToString(), 
                    "). Inreasing safely list by 1. lstep = ", 
                    this.net.currentLockStepId.ToString(), 
                    " tplayer: ",
                    tplayer.id.ToString()
                }));
                tplayer.orderLists.Add(default(OrderList));
                if (lstep >= tplayer.orderLists.Count)
                {
                    Debug2.LogError("AddPlayerOrderlistToGlobalOrderList: stepId (" + lstep.ToString() + ") >= tplayer.orderLists.Count (" + tplayer.orderLists.Count.ToString() + ") tplayer: " + tplayer.id.ToString() + " localplayer: " + this.general.locallyControlledPlayer.id.ToString());
                    return;
                }
            }
            tplayer.orderLists[lstep] = item;
            for (int i = 0; i < num; i++)
            {
                int[] array = null;
                // An empty string means the order has no extra data; otherwise the string is
                // unpacked into the extra int array.
                if (item.idsCombined[i] != "")
                {
                    array = this.general.UnPackIntArray(item.idsCombined[i]);
                }
                int num2 = -1;
                if (tplayer.playerNet != null)
                {
                    num2 = (int) tplayer.playerNet.netId.Value;
                }
                Order order = new Order(lstep + 1, num2, (byte)tplayer.id, item.orderType[i], item.i1[i], item.i2[i], item.b[i], item.xTimesK[i], item.yTimesK[i], array);
                // Same lock rule as TakeMySinglePlayerOrders: orders go to the backlog while the
                // list is locked.
                if (this.ordersListIsLockedForAMoment <= 0)
                {
                    this.orders.Add(order);
                }
                else
                {
                    this.ordersBacklog.Add(order);
                }
            }
        }

        /// <summary>
        /// Removes orders stamped more than one lockstep behind the current one. With current
        /// lockstep 10, ids 8 and below are removed while 9 and above stay.
        /// </summary>
        public void ClearOldOrders()
        {
            int num = 0;
            while (this.orders.Count > num)
            {
                if (this.orders[num].lockStepId < this.net.currentLockStepId - 1)
                {
                    // The index is not advanced after a removal, because the next item shifts into
                    // this slot.
                    this.orders.RemoveAt(num);
                }
                else
                {
                    num++;
                }
            }
        }

        /// <summary>
        /// Resets every list and counter and unlocks the order list, so a new battle starts with no
        /// pending or applied orders.
        /// </summary>
        public void CleanLastBattle()
        {
            this.orders.Clear();
            this.ordersBacklog.Clear();
            this.myListOfOrders.Clear();
            this.allAppliedOrders.Clear();
            this.nrOfOrdersThatDidntProcessBecauseLockstepWasPassed = 0;
            this.ordersListIsLockedForAMoment = 0;
        }

        /// <summary>
        /// Builds a type 51 order that moves a world thing to circle c. It is stamped with the next
        /// world turn, not a lockstep, and is not added to any list. The net id slot is always -1,
        /// and null is returned when the thing fails the check or has no player.
        /// </summary>
        public Order CreateWorldMovementOrder(WorldThing t, WorldCircle c)
        {
            if (this.worldManager.ThingNotNull(t) <= 0)
            {
                Debug.LogError("Thing null, can't create move order");
                return null;
            }
            int num = -1;
            if (t.player == null)
            {
                Debug.LogError("CreateWorldMovementOrder: t.player null");
                return null;
            }
            return new Order(this.worldTurnsManager.worldTurn + 1, num, (byte) t.player.id, 51, t.thing.permaId, c.permaID, 0, 0, 0, null);
        }
    }
