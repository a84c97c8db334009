/*
 * Runs the world turn cycle: a giveOrders phase with no time limit, ended by EndTurn, then an
 * action phase lasting actionPhaseDurationMax seconds, after which the world returns to giving
 * orders. EndTurn applies every thing's orders in one pass. The action phase is the window in
 * which WorldThingMovement slides things, reading nextPhaseTimer and actionPhaseDurationMax to
 * place them. Update does nothing until Init has run, or while the world view is not shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldTurnsManager : MonoBehaviour
{
    public int worldTurn;

    private General general;
    private WorldManager worldManager;
    private int initDone = 0;

    public WorldPhase worldPhase;
    /// <summary>
    /// Counts down during the action phase; SetPhaseTo resets it to actionPhaseDurationMax on every
    /// phase change.
    /// </summary>
    public float nextPhaseTimer;
    public float actionPhaseDurationMax;

    /// <summary>
    /// Set general
    /// </summary>
    public void Init()
    {
        general = GetComponent<General>();
        worldManager = GetComponent<WorldManager>();

        actionPhaseDurationMax = 0.25f;

        Restart();

        initDone = 1;
    }

    public void Restart()
    {
        worldTurn = 1;
        // The phase is set directly, so the timer is not reset here; it is set when SetPhaseTo
        // next enters the action phase.
        worldPhase = WorldPhase.giveOrders;
    }


    void Update()
    {
        if (initDone <= 0 || general.viewID != ViewID.world)
        {
            return;
        }



        //quickfix instant next click
        if(general.manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0 && Input.GetKeyDown(KeyCode.Space))
        {
            // Space only ends the turn when no menu is open and battlesStarted or debugModeCE is
            // above 0.
            if(worldManager.battlesStarted > 0 || general.debugModeCE > 0)
            {
                EndTurn();
            }
        }

        if (worldPhase == WorldPhase.action)
        {
            // The timer is only decremented while positive, and the phase ends on the first frame
            // it is 0 or below. For example, 0.25 with frame steps of 0.1 goes 0.15, 0.05, -0.05,
            // and the phase ends on the fourth frame.
            if(nextPhaseTimer > 0)
            {
                nextPhaseTimer -= Time.deltaTime;
            }
            else
            {
                worldManager.EndOfActionPhase();
                SetPhaseTo(WorldPhase.giveOrders);
                general.worldUI.Refresh();
            }
        }
    }


    public void EndTurn()
    {
        // Ignored during the action phase, so repeated presses cannot apply orders twice in one
        // cycle.
        if (worldPhase == WorldPhase.giveOrders)
        {
            worldTurn += 1;

            general.manageTokenMarket.EndWorldTurn();

            // Orders are applied while the phase is still giveOrders; the phase change below then
            // resets the timer to its full length.
            ApplyOrders();

            SetPhaseTo(WorldPhase.action);

            general.questManager.EndWorldTurn();

            if (general.managePowers.selectCircleMode != SelectCircleMode.none)
            {
                general.managePowers.CancelSelectCircle();
            }
        }

    }

    private void ApplyOrders()
    {
        //reset orders if a friendly thing is coming
        var circlesWhereFriendsReset = new List<WorldCircle>();

        // First pass: a discovered circle whose player's isHumanPlayer is 0 or less is collected
        // when a thing in an adjacent discovered human-player circle has a first move order aimed
        // at its permaID. The inner break leaves the thing loop and addedWC leaves the adjacent
        // loop, so each circle is added at most once.
        foreach (var wc in worldManager.worldCircles)
        {
            if (wc.discovered > 0)
            {
                if (wc.worldThings.Count > 0)
                {
                    if (wc.player.isHumanPlayer <= 0)
                    {
                        var addedWC = 0;
                        foreach (var adjWC in wc.adjecentCircles)
                        {
                            if (adjWC.discovered > 0)
                            {
                                if (adjWC.worldThings.Count > 0)
                                {
                                    if (adjWC.player.isHumanPlayer > 0)
                                    {
                                        foreach (var t in adjWC.worldThings)
                                        {
                                            if (worldManager.ThingNotNull(t) > 0)
                                            {
                                                var o = t.worldThingOrders.GetFirstMoveOrderFromNewOrders();
                                                if (o != null)
                                                {
                                                    if (o.i2 == wc.permaID)
                                                    {
                                                        circlesWhereFriendsReset.Add(wc);
                                                        addedWC = 1;
                                                        break;
                                                    }
                                                }
                                            }


                                        }
                                    }
                                }

                                if (addedWC > 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Things in the collected circles lose their new orders, so they apply nothing this turn.
        foreach (var wc in circlesWhereFriendsReset)
        {
            foreach (var t in wc.worldThings)
            {
                if (worldManager.ThingNotNull(t) > 0)
                {
                    t.worldThingOrders.ClearNewOrders();
                }
            }
        }

        //moveordersfromnewtoapply
        foreach (var wc in worldManager.worldCircles)
        {
            // Every thing's new orders become its queue before any are applied, so the clearing
            // above decides which things act.
            foreach (var t in wc.worldThings)
            {
                if (worldManager.ThingNotNull(t) > 0)
                {
                    t.worldThingOrders.MoveOrdersFromNewToApply();
                }
            }
        }

        //move
        //backwards because ordermove can remove things
        for (int i = worldManager.worldCircles.Count - 1; i >= 0; i--)
        {
            // Both loops run backwards because applying a move removes the thing from its circle's
            // list; counting down keeps the unvisited lower indices in place.
            var wc = worldManager.worldCircles[i];

            for (int j = wc.worldThings.Count - 1; j >= 0; j--)
            {
                var t = wc.worldThings[j];
                if (worldManager.ThingNotNull(t) > 0)
                {
                    t.worldThingOrders.ApplyOrder();
                }
            }
        }

        //again because move things can create circle guards / battles
        foreach (var wc in worldManager.worldCircles)
        {
            // Runs after all moves, since moves can bring things together and create guards or
            // battles; guard types are only refreshed where needsToRefreshBattleType is set.
            wc.RefreshStrengthOfQuedPlayers();

            if(wc.needsToRefreshBattleType > 0)
            {
                wc.RefreshGuardTypesWithCurrentThings();
            }
        }
    }

    public void SetPhaseTo(WorldPhase newPhase)
    {
        // Setting the current phase again does nothing, so the timer is not restarted mid-phase.
        if (worldPhase != newPhase)
        {
            worldPhase = newPhase;
            nextPhaseTimer = actionPhaseDurationMax;
        }
    }

}
