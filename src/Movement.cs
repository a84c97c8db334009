/*
 * Moves one unit across a reservation grid in integer steps, where a cell index times 1000 gives
 * the cell's position. SetTargetPos snaps and clamps a destination and can run the A* search.
 * CalcNextGridAndSpeeds then picks the next cell and per-axis speeds and flags the new cell
 * through nextGridNeedsApplying. TryMoveToNextGrid claims that cell or reacts to whoever holds it
 * by attacking, jumping, retrying or re-pathing, and UpdateCurrentPosFromSpeeds adds the speeds to
 * the position. A retry budget and timer limit how long a blocked unit keeps trying, and a
 * follower link lets one unit trail another into the cell it just left.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class Movement : MonoBehaviour
{
    /// <summary>
    /// Destination in 1000-scaled position units, always snapped to a cell and clamped to the map
    /// by SetTargetPos; null means there is no target, and the movement methods then do nothing.
    /// </summary>
    public V2Int targetPos;
    /// <summary>
    /// Position of the cell the local player is hovering, clipped to reachable range by
    /// UpdateChoosingPos and scaled by general.cellSize.
    /// </summary>
    public V2Int choosingPos;
    public V2Int gridPos;
    /// <summary>
    /// Cell the unit is stepping into; it equals gridPos while standing still, as
    /// StopMovementKeepTheTarget resets it that way.
    /// </summary>
    public V2Int nextGrid;
    public V2Int lastReservedGrid;

    public AStarPath aStarPath;
    public AStarPath reachableTiles;
    public AStarPath choosingPosPath;
    private V2Int side1;
    private V2Int side2;

    /// <summary>
    /// Per-tick position deltas in 1000-scaled units; each is at most timeAdjustedSpeed in size and
    /// is recalculated from zero on every CalcNextGridAndSpeeds call.
    /// </summary>
    public int hspeed;
    public int vspeed;

    /// <summary>
    /// Set to 1 when CalcNextGridAndSpeeds has chosen a new nextGrid that still has to be claimed,
    /// and cleared by TryMoveToNextGrid.
    /// </summary>
    public int nextGridNeedsApplying;

    /// <summary>
    /// Speeds from the previous tick, kept so a landing flyer can look for a free cell in the
    /// direction it was travelling.
    /// </summary>
    private int previousHspeed;
    private int previousVspeed;

    public int timeAdjustedSpeed;


    private GameObject choosingMovementLineObject;
    private GameObject decidedMovementLineObject;
    private MovementLine decidedMovementLine;
    private MovementLine choosingMovementLine;

    public Thing thing;

    public int radius;
    int retriesMax;
    public int retries;
    /// <summary>
    /// Countdown in net.dTime units; while it is above zero the unit neither recomputes speeds nor
    /// moves, which is how a blocked unit pauses between retries.
    /// </summary>
    public int retryTimer;
    /// <summary>
    /// How many times retries were refilled this round; RestoreRetriesIfAvailable stops refilling
    /// at 10, and EndOfActionPhase resets it.
    /// </summary>
    public int retriesRestoredTimesThisRound;
    int retryTimerMax;

    public List<FollowerConnection> followerConnections = new List<FollowerConnection>();

    public Vector2 currentWorldPosToVector2UnityUnits;

    public GameObject setTargetEffect;

    private ThingOrders thingOrders;

    /// <summary>
    /// Nonzero while the unit is airborne; an airborne unit holds no grid reservation until
    /// StopFlying claims a cell.
    /// </summary>
    public int inAir;
    /// <summary>
    /// Visual height offset in Unity units that eases toward or away from the flight height in
    /// UpdateTransformPosition.
    /// </summary>
    public float airY;

    int battleInitDone;

    /// <summary>
    /// Distance walked this round in 1000-scaled units, adding 1000 per straight cell and 1414 per
    /// diagonal cell, which is about 1000 times the square root of two.
    /// </summary>
    private int distanceMovedThisRound;

    public Movement following;
    public Movement follower;

    public Ability followingAbility;

    public V2Int choosingStartPos;

    /// <summary>
    /// When set by SetChoosingStartPos, the range for choosing and reachable tiles is reduced by
    /// the distance of the move orders already given.
    /// </summary>
    int limitMovementRangeByPreviousOrdersLocalPlayerOnly;
    public int clearOrdersRegardlessOfShift;

    public GameObject decidedMovementLinePref;
    public GameObject choosingMovementLinePref;

    /// <summary>
    /// Zero marks the decided path line as stale so UpdateTargetingVisual redraws it; the code sets
    /// it to zero whenever the target or path changes.
    /// </summary>
    public int decidedLineUpdated;

    /// <summary>
    /// Countdown of blocked retries against an ally before
    /// CheckToCancelMovementToGridAndRePathIfAlly asks for a fresh path.
    /// </summary>
    int retriesToWaitBeforeRePath;
    int retriesToWaitBeforeRePathMax;


    General general;
    ManageMovement manageMovement;
    ManageUI manageUI;
    Net net;
    ManageMatch manageMatch;
    ManagePhases managePhases;
    ManageOrders manageOrders;
    public AStar aStar;

    /// <summary>
    /// Sets up the unit for a battle and must run before Update or any movement call, since those
    /// use the manager references gathered here. The references are looked up before SetCurrentPos,
    /// which needs manageMatch, and the unit then jumps to a free cell near its start, which
    /// reserves that cell.
    /// </summary>
    public void InitForBattle(V2Int startPos, int radius, int retriesMax, int wasBought, int placementSpreadValue)
    {


        this.radius = radius;
        this.retriesMax = retriesMax;


        // Refills retries to retriesMax and uses one of this round's refills.
        RestoreRetriesIfAvailable();
        retryTimerMax = 500;
        thing = GetComponent<Thing>();
        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
        net = general.net;
        aStar = general.aStar;
        manageMatch = general.manageMatch;
        manageUI = managerObject.GetComponent<ManageUI>();
        manageMovement = managerObject.GetComponent<ManageMovement>();
        managePhases = managerObject.GetComponent<ManagePhases>();
        manageOrders = managerObject.GetComponent<ManageOrders>();
        thingOrders = GetComponent<ThingOrders>();



        decidedLineUpdated = 0;

        SetCurrentPos(startPos.x, startPos.y);

        UpdateTransformPosition();

        // Initial grid cell from the start position; JumpToUnReservedGridPos below may move the
        // unit and overwrite it.
        gridPos = general.CalcGridPos(thing.currentPos);
        lastReservedGrid = new V2Int(gridPos.x, gridPos.y);

        thing.player.GetFirstAliveKing();

        V2Int spawnPos = gridPos;
        // placementSpreadValue is passed on to the free-cell search so that spawned units can be
        // spread around the spawn cell.
        JumpToUnReservedGridPos(spawnPos, gridPos, placementSpreadValue);

        manageMovement.movements.Add(this);

        inAir = 0;
        airY = 0;

        // The first order of the battle starts a new route from the current position, so range is
        // not reduced by earlier orders.
        SetChoosingStartPos(thing.currentPos, 1);

        // Waits two blocked retries before re-pathing, capped so it stays below retriesMax; for
        // example retriesMax 5 gives 2 and retriesMax 2 gives 1.
        retriesToWaitBeforeRePathMax = Mathf.Clamp(2, 1, retriesMax - 1);
        retriesToWaitBeforeRePath = retriesToWaitBeforeRePathMax;
        battleInitDone = 1;
    }

    /// <summary>
    /// Only clears the init flag, which makes Update stop drawing the path lines; reservations and
    /// target are left as they are.
    /// </summary>
    public void UnInitForBattle()
    {

        battleInitDone = 0;
    }


    /// <summary>
    /// Per-frame visual refresh only; it is skipped before InitForBattle and while the match is
    /// paused.
    /// </summary>
    private void Update()
    {
        if (battleInitDone <= 0 || manageMatch.isPaused > 0)
        {
            return;
        }
        UpdateTargetingVisual();
    }

    /// <summary>
    /// Resets the per-round counters and starts the next order route from where the unit now
    /// stands.
    /// </summary>
    public void EndOfActionPhase()
    {

        SetChoosingStartPos(thing.currentPos, 1);

        distanceMovedThisRound = 0;
        retriesRestoredTimesThisRound = 0;
    }

    /// <summary>
    /// Redraws the decided path line when it is stale and on every frame of the action phase, while
    /// the unit is moving. Orders being carried out are shown during the action phase and orders
    /// being given are shown otherwise. It then refreshes the hovered destination and shows the
    /// choosing line only for a selected, mobile, free-to-act unit of the local player during order
    /// giving.
    /// </summary>
    private void UpdateTargetingVisual()
    {


        // Marking the line as updated here means a stale line is rebuilt once outside the action
        // phase instead of every frame.
        if (decidedLineUpdated <= 0 || managePhases.IsActionPhaseOrSubSet() > 0)
        {
            decidedLineUpdated = 1;

            // A unit that is following another draws no line of its own, and the line is hidden
            // when the local player may not see this unit's orders.
            if (thingOrders.LocalPlayerCanSeeMyOrders() > 0 && IsFollowing() <= 0)
            {

                ShowOrCreateDecidedMovementLine();
                if (managePhases.IsActionPhaseOrSubSet() > 0)
                {
                    decidedMovementLine.UpdateWithMultipleTargets(thing.currentPos, thing.movement.gridPos, thing.thingOrders.ordersToApply,2,  LineMode.pathing, thing.player, this);
                }
                else
                {

                    decidedMovementLine.UpdateWithMultipleTargets(thing.currentPos, thing.movement.gridPos, thing.thingOrders.newOrders,2, LineMode.pathing, thing.player, this);
                }

            }
            else
            {

                HideDecidedMovementLine();
            }
        }

        UpdateChoosingPos();

        if (thing.selectedStatus > 0 && thing.orderingMode == OrderingMode.movement &&
             managePhases.phase == Phase.giveOrders
             && thing.thingType.isMobile > 0
             && thing.player == general.locallyControlledPlayer
             && thing.IsStunned() <= 0
             && IsFollowing() <= 0 && thing.IsRooted() <= 0)
        {
            ShowOrCreateChoosingMovementLine();
            // The choosing line runs from the route start, which may be the end of earlier orders,
            // to the hovered destination.
            choosingMovementLine.UpdateWithTarget(choosingStartPos, choosingPos, null, LineMode.pathing, thing.player, this);
        }
        else
        {

            HideChoosingMovementLine();
        }

    }

    /// <summary>
    /// Creates the line object from its prefab on first use, under the unit's visual group, and
    /// otherwise only reactivates it; InitIfNotDone gets a label made from the unit's type name and
    /// permaId.
    /// </summary>
    private void ShowOrCreateChoosingMovementLine()
    {

        if (choosingMovementLineObject == null)
        {
            choosingMovementLineObject = Instantiate(choosingMovementLinePref, thing.visualGroup.transform);
            choosingMovementLine = choosingMovementLineObject.GetComponent<MovementLine>();
        }
        else
        {
            choosingMovementLineObject.SetActive(true);
        }
        choosingMovementLine.InitIfNotDone(thing.thingType.technicalName + " permaid: " + thing.permaId.ToString() + " movement choosing");
    }

    private void HideChoosingMovementLine()
    {

        if (choosingMovementLineObject)
        {
            choosingMovementLineObject.SetActive(false);
        }
    }



    /// <summary>
    /// Same create-or-reactivate pattern as the choosing line, using the decided line prefab.
    /// </summary>
    private void ShowOrCreateDecidedMovementLine()
    {
        if (decidedMovementLineObject == null)
        {
            decidedMovementLineObject = Instantiate(decidedMovementLinePref, thing.visualGroup.transform);
            decidedMovementLine = decidedMovementLineObject.GetComponent<MovementLine>();
        }
        else
        {
            decidedMovementLineObject.SetActive(true);
        }
        decidedMovementLine.InitIfNotDone(thing.thingType.technicalName + " permaid: " + thing.permaId.ToString() + " movement decided");
    }

    private void HideDecidedMovementLine()
    {

        if (decidedMovementLineObject)
        {
            decidedMovementLineObject.SetActive(false);
        }
    }


    /// <summary>
    /// Turns the mouse position into a reachable destination for a selected human unit in movement
    /// ordering mode. It searches from the route start toward the clamped mouse cell with a range
    /// limit and takes the path's last point, so a far target is cut back to the furthest reachable
    /// cell. With no path, or with the mouse on the start cell, the destination stays at the start.
    /// </summary>
    public void UpdateChoosingPos()
    {

        if (thing.player.isHumanPlayer <= 0 || thing.selectedStatus <= 0 || thing.orderingMode != OrderingMode.movement)
        {
            return;
        }
        // No mouse world position means there is nothing to aim at, so the previous choosingPos is
        // kept.
        if (manageUI.mouseWorldPosGrid1000 == null)
        {
            return;
        }
        V2Int fromPos = general.CalcGridPos(choosingStartPos);
        V2Int toPos = general.CalcGridPos(general.ClampToMap1000(manageUI.mouseWorldPosGrid1000));

        V2Int lastChosen;

        if (!(fromPos.x == toPos.x && fromPos.y == toPos.y))
        {

            int maxRange = thing.realMovementRange;


            if (thing.player == general.locallyControlledPlayer && limitMovementRangeByPreviousOrdersLocalPlayerOnly > 0)
            {
                int previousOrdersDistance =
                    thingOrders.GetMoveOrdersDistanceAccurateOnlyLocalplayer(thingOrders.newOrders);
                // Range left after earlier move orders, never below zero; for example range 6000
                // with 4000 already ordered leaves 2000, and 7000 ordered leaves 0.
                maxRange = Mathf.Clamp(thing.realMovementRange - previousOrdersDistance, 0, thing.realMovementRange);
                
            }



            choosingPosPath = aStar.Search(fromPos, toPos, maxRange, this, 0, AStarMode.path,thing.player);
            if (choosingPosPath != null && choosingPosPath.points.Count > 0)
            {
                lastChosen = choosingPosPath.points[choosingPosPath.points.Count - 1];
            }
            else
            {
                lastChosen = fromPos;
            }
        }
        else
        {
            lastChosen = fromPos;
            choosingPosPath = null;
        }

        // Converts the chosen cell back to a position with cellSize, while the movement code
        // itself scales cells by 1000.
        choosingPos = new V2Int(lastChosen.x * general.cellSize, lastChosen.y * general.cellSize);

    }

    /// <summary>
    /// Picks this tick's speeds toward nextGrid and, once the unit is within one step of that cell,
    /// snaps onto it and chooses the cell after it. It returns early without moving when the thing
    /// is destroyed, while retryTimer runs down, or when there is no target.
    /// </summary>
    public void CalcNextGridAndSpeeds()
    {
        if (thing.hasBeenDestroyed > 0)
        {
            return;
        }




        previousHspeed = hspeed;
        previousVspeed = vspeed;

        // Speeds are cleared before any early return so a waiting or idle unit does not keep
        // drifting.
        hspeed = 0;
        vspeed = 0;
        nextGridNeedsApplying = 0;

        thing.CalcRealSpeed();

        // Integer speed per tick; for example dTime 20 and realSpeed 250 give 20 * 4 * 250 / 1000
        // = 20 units per tick.
        timeAdjustedSpeed = net.dTime * 4 * thing.realSpeed / 1000;

        if (retryTimer > 0)
        {
            retryTimer = retryTimer - net.dTime;
            return;
        }

        if (targetPos == null)
        {
            return;
        }

        if (nextGrid == null)
        {
            // nextGrid should always be set once InitForBattle has run; if it is missing, the unit
            // is re-seated on a free cell and its order is dropped.
            Debug.LogError(thing.thingType.technicalName + " " + thing.thingType.id.ToString() + " Nextgrid null, stopping");

            JumpToUnReservedGridPos(gridPos, gridPos);
            ClearTargetAndStopMovement();
            return;
        }

        V2Int nextGridPosPos = new V2Int(nextGrid.x * 1000, nextGrid.y * 1000);
        int distance = V2Int.Distance(nextGridPosPos, thing.currentPos);
        // Each axis moves by at most timeAdjustedSpeed toward the cell. For example, with speed
        // 120 and a gap of 300 on x and 50 on y, hspeed is 120 and vspeed is 50, so a short axis
        // lands exactly and does not overshoot.
        if (distance > timeAdjustedSpeed)
        {


            //  x speed
            if (Mathf.Abs(nextGridPosPos.x - thing.currentPos.x) > timeAdjustedSpeed)
            {
                hspeed = timeAdjustedSpeed * Mathf.RoundToInt(Mathf.Sign(nextGridPosPos.x - thing.currentPos.x));
            }
            else
            {

                hspeed = nextGridPosPos.x - thing.currentPos.x;
            }

            //  y speed
            if (Mathf.Abs(nextGridPosPos.y - thing.currentPos.y) > timeAdjustedSpeed)
            {
                vspeed = timeAdjustedSpeed * Mathf.RoundToInt(Mathf.Sign(nextGridPosPos.y - thing.currentPos.y));
            }
            else
            {

                vspeed = nextGridPosPos.y - thing.currentPos.y;

            }
        }
        else
        {
            // Within one step of the cell: the unit snaps onto it exactly and gridPos becomes that
            // cell.
            gridPos.x = nextGrid.x;
            gridPos.y = nextGrid.y;
            SetCurrentPos(nextGridPosPos.x, nextGridPosPos.y);

            // With no retries left the unit stays on this cell and picks no further cell.
            if (retries > 0)
            {
                if (targetPos.x != thing.currentPos.x || targetPos.y != thing.currentPos.y)
                {



                    // No A* path, as with targets set with ignorePathFinding: the unit steps one
                    // cell per axis toward the target, clamped to the map, which also allows
                    // diagonal steps.
                    if (aStarPath == null)
                    {
                        //keep going the ai way for ai
                        if (targetPos.x - thing.currentPos.x > 0)
                        {
                            nextGrid.x = Mathf.Clamp(nextGrid.x + 1, 0, manageMovement.mapSizeGrids - 1);
                        }
                        else if (targetPos.x - thing.currentPos.x < 0)
                        {
                            nextGrid.x = Mathf.Clamp(nextGrid.x - 1, 0, manageMovement.mapSizeGrids - 1);
                        }
                        else
                        {
                            nextGrid.x = gridPos.x;
                        }
                        if (targetPos.y - thing.currentPos.y > 0)
                        {
                            nextGrid.y = Mathf.Clamp(nextGrid.y + 1, 0, manageMovement.mapSizeGrids - 1);
                        }
                        else if (targetPos.y - thing.currentPos.y < 0)
                        {
                            nextGrid.y = Mathf.Clamp(nextGrid.y - 1, 0, manageMovement.mapSizeGrids - 1);
                        }
                        else
                        {
                            nextGrid.y = gridPos.y;
                        }
                    }
                    else
                    {

                        if (aStarPath.points.Count > 0)
                        {


                            // The first path point is kept until it has been reached (it equals
                            // gridPos after a snap), so a blocked step re-targets the same cell;
                            // on the last retry it is consumed at once.
                            nextGrid.x = aStarPath.points[0].x;
                            nextGrid.y = aStarPath.points[0].y;

                            if (retries <= 1 || (gridPos.x == nextGrid.x && gridPos.y == nextGrid.y))
                            {
                                aStarPath.points.RemoveAt(0);
                            }

                        }
                        else
                        {
                            // An empty path while not yet at the target position counts as arrival
                            // at the end of the path.
                            ArriveAtTarget();

                        }
                    }
                    nextGridNeedsApplying = 1;
                }
                else
                {
                    ArriveAtTarget();
                }
            }

        }
    }

    /// <summary>
    /// Ends a move. A grounded unit just stops. A flyer lands on its cell if nobody holds it,
    /// otherwise it is sent to a free cell chosen from its last speeds without pathfinding; if
    /// there is none, the thing is destroyed.
    /// </summary>
    void ArriveAtTarget()
    {

        if (inAir <= 0)
        {
            ClearTargetAndStopMovement();
        }
        else
        {
            if (manageMovement.GetReservationOwner(gridPos, this) == null)
            {


                StopFlying(gridPos);
                ClearTargetAndStopMovement();
            }
            else
            {

                V2Int freeGridPosNextTo = manageMovement.FindFreeGridPosBasedOnSpeeds(gridPos, gridPos, this, previousHspeed, previousVspeed);
                if (freeGridPosNextTo != null)
                {
                    SetTargetPos(new V2Int(freeGridPosNextTo.x * 1000,freeGridPosNextTo.y * 1000), 1, 0);
                }
                else
                {
                    ClearTargetAndStopMovement();
                    thing.DestroyDetailed(null, null, 1);
                    if (Application.isEditor)
                    {
                        Debug.Log(thing.thingType.technicalName + " cant land");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the speeds from CalcNextGridAndSpeeds to the logical position, under the same skip
    /// conditions, and turns the sprite to face its motion, or toward the followed thing while
    /// following.
    /// </summary>
    public void UpdateCurrentPosFromSpeeds()
    {
        if (thing.hasBeenDestroyed > 0 || retryTimer > 0 || targetPos == null)
        {
            return;
        }

        SetCurrentPos(thing.currentPos.x + hspeed, thing.currentPos.y + vspeed);

        if (IsFollowing() <= 0 || following == null || manageMatch.ThingIsNull(following.thing) > 0)
        {

            thing.UpdateVisualWithNewSpeeds();
        }
        else
        {

            thing.UpdateHorisontalDirToTarget(following.thing.currentPos);
        }
    }

    /// <summary>
    /// Tries to claim nextGrid. Returns 1 when the move went ahead or when a blocking unit was
    /// handled by attack, jump or retry. Returns 0 when another unit holds the cell but its thing
    /// is in manageMatch.moveThings, so the step is neither taken nor counted as a failure.
    /// </summary>
    public int TryMoveToNextGrid()
    {

        nextGridNeedsApplying = 0;
        Movement reservedBy = manageMovement.GetReservationOwner(nextGrid, this);
        // A diagonal step can squeeze between two cells; this finds a thing that such a step would
        // pass through, which blocks it like an occupied cell.
        Thing snakeThroughThing = manageMovement.NextGridGoesThroughSnakeDiagonally(gridPos, nextGrid, this);
        if (reservedBy == this || reservedBy == null)
        {
            if (manageMatch.ThingIsNull(snakeThroughThing) > 0)
            {
                // Flying units claim nothing in flight; they only land, reserving nextGrid, once
                // the flying ability effect has ended.
                if (inAir > 0)
                {
                    if (thing.GetAbilityEffectFlying() <= 0)
                    {
                        StopFlying(nextGrid);
                    }
                }
                else
                {
                    if (!(gridPos.x == nextGrid.x && gridPos.y == nextGrid.y))
                    {
                        //grid traversed
                        if (gridPos.x == nextGrid.x || gridPos.y == nextGrid.y)
                        {
                            distanceMovedThisRound = distanceMovedThisRound + 1000;
                        }
                        else
                        {
                            distanceMovedThisRound = distanceMovedThisRound + 1414;
                        }
                        // The reservation moves to the new cell before the unit physically
                        // arrives, so no other unit can take the cell it is walking into.
                        manageMovement.UnReserveFromMe(gridPos, this);
                        manageMovement.ReserveFor(nextGrid, this);
                        //reserve  previousgrid for follower
                        if (follower != null)
                        {
                            // The follower gets the cell just left, both as a reservation and as a
                            // target without pathfinding, with full retries and no wait.
                            manageMovement.ReserveFor(gridPos, follower);
                            follower.SetTargetPos(new V2Int(gridPos.x * 1000,gridPos.y * 1000), 1, 0);
                            follower.retries = retriesMax;
                            follower.retryTimer = 0;
                        }
                    }
                }

                return 1;
            }
        }
        // Reached when the cell is held by a unit whose thing is not in moveThings, or when a
        // diagonal squeeze is blocked; a blocker with a null thing returns 0 below instead.
        if ((reservedBy != null && reservedBy.thing != null && manageMatch.moveThings.Contains(reservedBy.thing) == false) || manageMatch.ThingNotNull(snakeThroughThing) > 0)
        {
            // Attacks the occupant of nextGrid first; only if that found no enemy is the thing on
            // the squeezed diagonal attacked.
            if (thing.nrOfAttacks > 0 && AttackIfEnemyAtGridPos(nextGrid) <= 0)
            {
                if (manageMatch.ThingNotNull(snakeThroughThing) > 0)
                {
                    AttackIfEnemyAtGridPos(snakeThroughThing.movement.gridPos);
                }
            }
            if (inAir <= 0)
            {
                if (thing.HasAbilityToJump() > 0)
                {//jump OR retry
                    StartFlying();
                }
                else
                {


                    // Each failed attempt costs one retry; while any remain the unit waits
                    // retryTimerMax before trying again and may re-path around allies.
                    retries--;
                    if (retries > 0)
                    {
                        retryTimer = retryTimerMax;
                        CheckToCancelMovementToGridAndRePathIfAlly();

                    }
                    StopMovementKeepTheTarget();
                }
            }

            return 1;
        }

        return 0;

    }

    /// <summary>
    /// Lands by clearing the flag and reserving the landing cell; the caller must already know the
    /// cell is free.
    /// </summary>
    void StopFlying(V2Int tgrid)
    {


        inAir = 0;
        manageMovement.ReserveFor(tgrid, this);
    }

    /// <summary>
    /// Takes off: the follower link is cut and the unit gives up its ground reservation, so it can
    /// pass over occupied cells.
    /// </summary>
    public void StartFlying()
    {
        if (follower != null && manageMatch.ThingNotNull(follower.thing) > 0)
        {

            follower.StopFollowing();
        }
        manageMovement.UnReserveFromMe(gridPos, this);
        inAir = 1;

    }

    /// <summary>
    /// Returns 1 when an enemy occupant was found and both sides swapped attacks; diplomacy of zero
    /// or less counts as hostile, and airborne units neither attack nor are attacked.
    /// </summary>
    int AttackIfEnemyAtGridPos(V2Int tgridPos)
    {

        if (general.GridPosIsInMap(tgridPos) <= 0)
        {
            return 0;
        }

        if (inAir > 0)
        {
            return 0;
        }

        Movement reservedBy = manageMovement.GetReservationOwner(tgridPos, this);
        if (reservedBy != this && reservedBy != null)
        {


            if (reservedBy.thing.player.diplomacy[thing.player.id] <= 0)
            {
                if (reservedBy.inAir <= 0)
                {

                    thing.AttackIfAttacksRemaining(reservedBy.thing);
                    reservedBy.thing.AttackIfAttacksRemaining(thing);
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Halts in place and keeps targetPos, so movement can resume on a later retry.
    /// </summary>
    private void StopMovementKeepTheTarget()
    {


        hspeed = 0;
        vspeed = 0;
        if (nextGrid != null)
        {
            nextGrid.x = gridPos.x;
            nextGrid.y = gridPos.y;
        }
    }

    /// <summary>
    /// Stops and forgets both the target and the path, so the movement methods go idle, and marks
    /// the decided line to be redrawn.
    /// </summary>
    public void ClearTargetAndStopMovement()
    {
        StopMovementKeepTheTarget();
        targetPos = null;
        aStarPath = null;
        decidedLineUpdated = 0;
    }


    /// <summary>
    /// Snaps and clamps the destination to the map, resets the path and the ally re-path countdown,
    /// and by default refills retries. With pathfinding the search is limited to the range left
    /// this round, for example realMovementRange 5000 after moving 2414 leaves 2586. With
    /// removeRetriesIfNopath, a failed search sets retries to zero, so the unit stops at its next
    /// cell.
    /// </summary>
    public void SetTargetPos(V2Int pos1000, int ignorePathFinding, int removeRetriesIfNopath = 0, int restoreRetries = 1 )
    {
        
        if (restoreRetries > 0)
        {
            RestoreRetriesIfAvailable();

        }
        targetPos = general.SnapToGrid1000(pos1000);
        targetPos.x = Mathf.Clamp(targetPos.x, 0, (manageMovement.mapSizeGrids - 1) * 1000);
        targetPos.y = Mathf.Clamp(targetPos.y, 0, (manageMovement.mapSizeGrids - 1) * 1000);
        aStarPath = null;
        decidedLineUpdated = 0;

        retriesToWaitBeforeRePath = retriesToWaitBeforeRePathMax;

        if (ignorePathFinding <= 0)
        {
            if (targetPos.x != thing.currentPos.x || targetPos.y != thing.currentPos.y)
            {
                V2Int tgrid = general.CalcGridPos(targetPos);
                int travelRange = thing.realMovementRange - distanceMovedThisRound;
                aStarPath = aStar.Search(gridPos, tgrid,
                            travelRange,
                            this, 0, AStarMode.path, thing.player);
                if (removeRetriesIfNopath > 0)
                {
                    if (aStarPath == null || aStarPath.points.Count <= 0)
                    {
                        LoseRetries();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refills the retry budget and clears the wait timer, at most 10 times per round, so a unit
    /// caught in a loop of re-pathing cannot retry forever.
    /// </summary>
    public void RestoreRetriesIfAvailable()
    {
        if (retriesRestoredTimesThisRound >= 10)
        {
            if (Application.isEditor)
            {
                Debug.LogError("Out of restore retries. Thing had lot of move orders or got got stuck in permaloop with movement");
            }
            return;
        }
        retriesRestoredTimesThisRound++;
        retries = retriesMax;
        retryTimer = 0;
    }

    public void LoseRetries()
    {
        retries = 0;

    }

    /// <summary>
    /// Only spawns the target effect at the world position (pos1000 divided by 1000) under the
    /// map's things group; it changes no movement state.
    /// </summary>
    public void SetNextTurnTargetPos(V2Int pos1000)
    {
        Vector3 truepos = new Vector3(pos1000.x / 1000f, pos1000.y / 1000f);

        GameObject eff = Instantiate(setTargetEffect, truepos, Quaternion.identity,
            general.generateMap.thingsGroup.transform);
    }

    /// <summary>
    /// Maps the logical position to the transform, with y scaled by general.angleY / 1000 for the
    /// view angle. It eases the flight height and shadow offset and adds any visual knockback.
    /// Height rises by 20% of the remaining gap each call toward 1.5 (0, 0.3, 0.54, ...) and falls
    /// by 20% when grounded, snapping to zero below 0.05.
    /// </summary>
    public void UpdateTransformPosition()
    {
        if (thing.ThingIsNull(thing) > 0)
        {
            return;
        }
        float newXUnits = (thing.currentPos.x / 1000f);
        float newYUnits = (thing.currentPos.y / 1000f) * general.angleY / 1000f;

        currentWorldPosToVector2UnityUnits.x = newXUnits;
        currentWorldPosToVector2UnityUnits.y = newYUnits;

        float maxAir = 1.5f;
        if (inAir > 0)
        {
            airY = airY + (maxAir - airY) * 0.2f;
        }
        else if (airY > 0.05f)
        {
            airY = airY + (-airY * 0.2f);
        }
        else
        {
            airY = 0;
            // Once fully landed the shadow goes back to its starting offset; while in the air it
            // is moved down by airY.
            thing.shadowRenderer.transform.localPosition = thing.shadowInitialPosition;
        }
        if (airY != 0)
        {
            thing.shadowRenderer.transform.localPosition = new Vector3(thing.shadowInitialPosition.x,
                thing.shadowInitialPosition.y - airY, thing.shadowInitialPosition.z);
        }


        if (thing.visualKnockBack.magnitude > 0)
        {

            transform.position = (new Vector2(newXUnits + thing.visualKnockBack.x, newYUnits + thing.visualKnockBack.y + airY));
        }
        else
        {

            transform.position = (new Vector2(newXUnits, newYUnits + airY));

        }
        thing.RefreshSortingOrder(airY);
    }

    /// <summary>
    /// Every position change goes through here so the nearby mine (within 100 units) is always
    /// looked up again.
    /// </summary>
    void SetCurrentPos(int x, int y)
    {

        thing.currentPos = new V2Int(x, y);

        thing.currentMine = manageMatch.GetMineNearPos(thing.currentPos, 100);
    }

    /// <summary>
    /// Teleports the unit to a free cell found around aroundGridPos, preferring firstChoice, and
    /// moves its reservation there. A reservation on the old cell is released only when this unit
    /// owns it. If no cell is found, the position and reservations are left as they were.
    /// </summary>
    public void JumpToUnReservedGridPos(V2Int aroundGridPos, V2Int firstChoice, int placementSpreadValue = 1)
    {
        //find free grid pos for gridposx and y
        V2Int freeGridPos = manageMovement.FindFreeGridPosLowerLeft(aroundGridPos, firstChoice, this, placementSpreadValue);

        if (freeGridPos != null)
        {
            if (gridPos != null && manageMovement.GetReservationOwner(gridPos, this) == this)
            {
                manageMovement.UnReserveFromMe(gridPos, this);
            }
            SetCurrentPos(freeGridPos.x * 1000, freeGridPos.y * 1000);

            gridPos = general.CalcGridPos(thing.currentPos);
            // nextGrid equal to gridPos means the unit stands still on its new cell.
            nextGrid = new V2Int(gridPos.x, gridPos.y);

            manageMovement.ReserveFor(gridPos, this);
        }
        else
        {
            Debug.LogError(thing.thingType.technicalName + " JumpToUnReservedGridPos: didnt find free grid pos");
        }
    }

    /// <summary>
    /// Finished means grounded both logically and visually (airY at zero) and either out of
    /// retries, without a target, or standing on the target.
    /// </summary>
    public int MovementIsFinished()
    {
        if (airY <= 0)
        {
            if (retries <= 0 || targetPos == null || (targetPos.x == thing.currentPos.x && targetPos.y == thing.currentPos.y))
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Tears down a unit that is leaving play: its path lines and follower links, then the
    /// reservation it holds, then its target.
    /// </summary>
    public void Remove()
    {


        if (choosingMovementLine)
        {
            choosingMovementLine.Remove();
        }
        if (decidedMovementLine)
        {
            decidedMovementLine.Remove();
        }
        StopFollowerFromFollowingUs();
        StopFollowing();
        StopFollowerFromFollowingUs();
        RemoveFollowerConnections();

        retries = 0;
        // A grounded unit holds nextGrid instead of gridPos while it is stepping, because
        // TryMoveToNextGrid moved the reservation ahead; a flyer holds none.
        if (inAir <= 0)
        {
            if (nextGrid != null && (nextGrid.x != gridPos.x || nextGrid.y != gridPos.y))
            {
                manageMovement.UnReserveFromMe(nextGrid, this);
            }
            else
            {
                manageMovement.UnReserveFromMe(gridPos, this);
            }
        }
        ClearTargetAndStopMovement();

    }

    void RemoveFollowerConnections()
    {
        foreach (FollowerConnection followerConnection in followerConnections)
        {
            if (followerConnection != null)
            {
                Destroy(followerConnection.gameObject);
            }
        }
    }

    /// <summary>
    /// Checks whether the unit could walk to ttarget. The target must be outside cells in the given
    /// AI reservation grid, walkable under walkabilityMode, and reachable by a path search within
    /// the unit's full movement range. Returns 1 or 0.
    /// </summary>
    public int CanMoveToLimitPathAndRange(V2Int ttarget, Walkability walkabilityMode,
        Movement[,] aiReservedGrid)
    {
        V2Int tgrid = general.CalcGridPos(ttarget);
        if (aiReservedGrid != null)
        {
            if (tgrid.x < 0 || tgrid.x >= aiReservedGrid.GetLength(0) || tgrid.y < 0 ||
                tgrid.y >= aiReservedGrid.GetLength(1))
            {
                Debug.LogError(thing.thingType.technicalName + " CanMoveToIgnoreRange: gridposOutOfRange: " +
                               tgrid.ToStringCustom() + " overworld: " + general.gameMode.hasOverWorld);
                return 0;
            }
            if (aiReservedGrid[tgrid.x, tgrid.y] != null)
            {
                return 0;
            }
        }
        ttarget = general.SnapToGrid1000(ttarget);
        if (PosIsWalkable(ttarget, walkabilityMode) <= 0)
        {
            return 0;
        }

        AStarPath testCheckPath;
        testCheckPath = aStar.Search(gridPos, tgrid,
        thing.realMovementRange,
        this, 1, AStarMode.path, thing.player
        );
        if (testCheckPath == null || testCheckPath.points.Count <= 0)
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// An empty in-map cell is walkable. An occupant marked indestructible for the AI blocks it.
    /// Otherwise mustBeEmpty rejects any occupant, canWalkOnHostiles rejects allied occupants, and
    /// other modes accept the cell.
    /// </summary>
    private int PosIsWalkable(V2Int ttarget, Walkability walkabilityMode)
    {
        V2Int tgrid = general.CalcGridPos(ttarget);
        if (general.GridPosIsInMap(tgrid) <= 0)
        { return 0; }

        Movement reservation = manageMovement.GetReservationOwner(tgrid, this);
        if (reservation == null)
        { return 1; }
        else
            if (reservation.thing != null && reservation.thing.thingType.aiConsidersItIndestructible > 0)
            {

                return 0;
            }

        switch (walkabilityMode)
        {
            case Walkability.mustBeEmpty:
                return 0;

            case Walkability.canWalkOnHostiles:
                if (thing.player.diplomacy[reservation.thing.player.id] > 0)
                { return 0; }
                break;
        }


        return 1;

    }

    /// <summary>
    /// Runs after a blocked step. If an ally holds nextGrid and an ally that is finished for the
    /// round holds the target cell, the order is dropped. Otherwise, after a few blocked retries,
    /// or after game step 3 if the blocker is done for the round, the unit re-paths to the same
    /// target and loses its retries if no path is found.
    /// </summary>
    void CheckToCancelMovementToGridAndRePathIfAlly()
    {
        Movement reservedBy = manageMovement.GetReservationOwner(nextGrid, this);
        if (reservedBy != null && thing.player.diplomacy[reservedBy.thing.player.id] > 0)//allied
        {
            V2Int fgrid = general.CalcGridPos(targetPos);
            Movement reservedByTarget = manageMovement.GetReservationOwner(fgrid, this);
            if (reservedByTarget != null && thing.player.diplomacy[reservedByTarget.thing.player.id] > 0)//allied
            {
                if (reservedByTarget.thing.FinishedForTheRound() > 0)
                {
                    ClearTargetAndStopMovement();
                    return;
                }
            }
            retriesToWaitBeforeRePath--;
            if (retriesToWaitBeforeRePath <= 0 || (net.gameStepIdInCurrentRound > 3 && reservedBy.thing.FinishedForTheRound() > 0))
            {
                StopMovementKeepTheTarget();
                int withNewRetries = 1;
                // Behind an invisible blocker the re-path does not refill retries, so the
                // remaining budget still runs down.
                if (reservedBy.thing.isInvisible > 0)
                {
                    withNewRetries = 0;
                }
                SetTargetPos(targetPos, 0, 1, withNewRetries);
            }
        }
    }
    //calc and show choosing --- calc and show decided ---- apply decided

    public void SetChoosingStartPos(V2Int tpos1000, int isNewRoute)
    {
        choosingStartPos = tpos1000;

        if (isNewRoute > 0)
        {
            limitMovementRangeByPreviousOrdersLocalPlayerOnly = 0;
            clearOrdersRegardlessOfShift = 1;
        }
        else
        {

            limitMovementRangeByPreviousOrdersLocalPlayerOnly = 1;
            clearOrdersRegardlessOfShift = 0;
        }
    }
    /// <summary>
    /// Editor debug drawing of reachable tiles, target, current position, grid cell and next cell;
    /// grid cells are drawn at their index values and positions at value / 1000.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (thing == null)
        { return; }

        if (reachableTiles != null && thing.selectedStatus > 0)
        {
            foreach (V2Int p in reachableTiles.points)
            {
                Gizmos.color = Color.white;
                Gizmos.DrawWireSphere(new Vector3(p.x, p.y), 0.45f);
            }
        }
        if (targetPos != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position, new Vector3(targetPos.x / 1000f, targetPos.y / 1000f));
        }
        if (thing.currentPos != null)
        {
            // The position marker colour depends on the player id.
            if (thing.player.id == 4)
            {
                Gizmos.color = Color.cyan;
            }
            else
            {
                Gizmos.color = Color.red;
            }
            Gizmos.DrawWireSphere(new Vector3(thing.currentPos.x / 1000f, thing.currentPos.y / 1000f, 0), 0.2f);
        }
        if (gridPos != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(new Vector3(gridPos.x, gridPos.y, 0), 0.2f);
        }

        if (nextGrid != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(new Vector3(nextGrid.x, nextGrid.y, 0), 0.3f);
            Gizmos.color = Color.white;
            Gizmos.DrawLine(new Vector3(gridPos.x, gridPos.y, 0), new Vector3(nextGrid.x, nextGrid.y, 0));
        }
    }

    //FOLLOW 
    public int CanFollow(Movement targetMovement)
    {
        if (targetMovement == null)
        {
            return 0;
        }

        if (targetMovement.follower != null && manageMatch.ThingNotNull(targetMovement.follower.thing) > 0)
        {

            return 0;
        }

        if (targetMovement == follower)
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Links both sides, this unit as follower and targetMovement as followed, and makes the
    /// followed unit create the connection visuals.
    /// </summary>
    public void StartFollowing(Movement targetMovement, Ability a)
    {
        if (targetMovement == null)
        {
            return;
        }

        targetMovement.follower = this;
        following = targetMovement;
        followingAbility = a;

        following.CreateFolowerConnections(this, a);

    }

    /// <summary>
    /// Runs on the followed unit and places the connection objects under its visual group. Each
    /// gets an evenly spaced share of 1000 along the link, for example 4 visuals give 250, 500, 750
    /// and 1000.
    /// </summary>
    public void CreateFolowerConnections(Movement tail, Ability a)
    {
        if (tail == null || a == null)
        {
            Debug.LogError("Can't create followerconnection because nulls: tmovement: " + tail + " a: " + a);
            return;
        }
        for (int i = 0; i < a.followerConnectionVisualCount; i++)
        {


            GameObject newCon = Instantiate(a.followerConnectionPrefab, this.thing.visualGroup.transform);
            FollowerConnection newFollowerConnection = newCon.GetComponent<FollowerConnection>();


            int amount50 = (i + 1) * 1000 / a.followerConnectionVisualCount;
            newFollowerConnection.Init(tail.thing, thing, a, amount50);
            followerConnections.Add(newFollowerConnection);

        }
    }

    /// <summary>
    /// A link only counts while the other unit's thing still exists, so a stale reference to a
    /// destroyed unit reads as not following.
    /// </summary>
    public int IsFollowing()
    {

        if (following != null && manageMatch.ThingNotNull(following.thing) > 0)
        {

            return 1;
        }
        return 0;
    }

    public int HasFollower()
    {

        if (follower != null && manageMatch.ThingNotNull(follower.thing) > 0)
        {

            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Clears both sides of the link and removes the connection visuals held by the followed unit.
    /// </summary>
    public void StopFollowing()
    {

        if (following != null && manageMatch.ThingNotNull(following.thing) > 0)
        {
            following.follower = null;
            following.RemoveFollowerConnections();
            following = null;
            followingAbility = null;
        }
    }
    public void StopFollowerFromFollowingUs()
    {

        if (follower != null && manageMatch.ThingNotNull(follower.thing) > 0)
        {
            RemoveFollowerConnections();
            follower.StopFollowing();
        }
    }



    /// <summary>
    /// Runs a range-mode search from the route start with no destination and stores it in
    /// reachableTiles. The range is reduced by earlier orders' distance when the route continues
    /// them, using the same clamp as UpdateChoosingPos.
    /// </summary>
    public void CalcReachableTiles()
    {

        V2Int fromPos = general.CalcGridPos(choosingStartPos);
        
        int previousOrdersDistance = 0;
        if (limitMovementRangeByPreviousOrdersLocalPlayerOnly > 0)
        {
            previousOrdersDistance = thingOrders.GetMoveOrdersDistanceAccurateOnlyLocalplayer(thingOrders.newOrders);
        }
        int maxRange = Mathf.Clamp(thing.realMovementRange - previousOrdersDistance, 0, thing.realMovementRange);

        reachableTiles = aStar.Search(fromPos, new V2Int(-1, -1), maxRange, this, 1, AStarMode.movementRange, thing.player);
    }
}
