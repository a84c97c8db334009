/*
 * Moves a world thing between circles and animates its on-screen position. It also draws two lines
 * for the thing: one that follows the mouse while the thing is selected, and one towards its first
 * pending move order. Init must run first, because it caches components from the object named
 * Manager, and Update does nothing until it has. WorldThingOrders calls MovementIsFinished and
 * ApplyWorldMovementOrder when orders are applied. StartTween and FinishTween drive the visual
 * slide, whose progress each frame comes from the action phase timer in WorldTurnsManager.
 */
using UnityEngine;

public class WorldThingMovement : MonoBehaviour
{
    public WorldMovementLine choosingMovementLine;
    public WorldMovementLine decidedMovementLine;

    public WorldCircle choosingCircle;
    public WorldCircle targetCircle;

    WorldCircle choosingStartCircle = null;
    /// <summary>
    /// SetChoosingStartPos sets this together with clearOrdersRegardlessOfShift, always to opposite
    /// values: 0 and 1 for a new route, 1 and 0 otherwise.
    /// </summary>
    int limitMovementRangeByPreviousOrders = 0;
    public int clearOrdersRegardlessOfShift = 0;

    /// <summary>
    /// Stays 0 until Init finishes, so Update cannot touch the cached references before they are
    /// set.
    /// </summary>
    int initDone = 0;
    /// <summary>
    /// 1 when no slide is running; UpdateTween returns early while it is above 0, and StartTween
    /// sets it back to 0.
    /// </summary>
    int tweenDone = 0;

    Vector3 startPos;
    Vector3 targetPos;

    WorldThing worldThing;
    WorldThingOrders worldThingOrders;
    General general;
    ManageUI manageUI;
    WorldManager worldManager;
    WorldUI worldUI;

    public void Init()
    {
        var GM = GameObject.Find("Manager");
        general = GM.GetComponent<General>();
        manageUI = GM.GetComponent<ManageUI>();
        worldManager = GM.GetComponent<WorldManager>();
        worldUI = GM.GetComponent<WorldUI>();

        worldThing = GetComponent<WorldThing>();
        worldThingOrders = GetComponent<WorldThingOrders>();

        decidedMovementLine.Init();
        choosingMovementLine.Init();

        // Passing 1 starts a new route from the current circle, which also sets
        // clearOrdersRegardlessOfShift to 1.
        SetChoosingStartPos(worldThing.worldCircle, 1);

        initDone = 1;
        tweenDone = 1;

        choosingMovementLine.Hide();
        decidedMovementLine.Hide();
    }

    public void ResetTween()
    {
        // Start and target are the same point, so UpdateTween returns at its first check and the
        // thing stays put until a real StartTween.
        StartTween(transform.position, transform.position);
    }

    void Update()
    {
        if (initDone <= 0)
            return;

        UpdateTween();

        // Lines are only refreshed for a selected thing or one inside the camera test, which is
        // given a margin of 0.3f.
        if(worldThing.selectedStatus > 0 || general.cameraMoves.WorldV3IsInCamera(transform.position, 0.3f) > 0)
        {
            // choosingCircle follows the circle under the mouse only when the local player owns
            // this thing, matched by player id.
            if(worldThingOrders.LocalPlayerCanSeeMyOrders() > 0)
            {
                choosingCircle = worldUI.mouseWorldCircle;
            }

            UpdateMovementLines();

        }
    }

    /// <summary>
    /// The decided line is only handled when the owner's isHumanPlayer is 0 or less. It is hidden
    /// when there are no new orders, when no move order is among them, or when the first move
    /// order's i2 is the permaID of the circle the thing already stands on.
    /// </summary>
    public void UpdateMovementLines()
    {
        //decided
        if(worldThing.thing.player.isHumanPlayer <= 0)
        {

            if(worldThing.worldThingOrders.newOrders.Count > 0)
            {
                Order o = worldThing.worldThingOrders.GetFirstMoveOrderFromNewOrders();
                if(o != null)
                {
                    if(o.i2 != worldThing.worldCircle.permaID)
                    {
                        // 51 is the order type these files treat as a world move; the line is
                        // drawn from the thing's current position.
                        decidedMovementLine.UpdateWithFirstTargetFromMultipleTargets(worldThing.worldCircle, worldThing.worldThingOrders.newOrders, 51, transform.position);
                    }
                    else
                    {
                        decidedMovementLine.Hide();
                    }
                }
                else
                {
                    decidedMovementLine.Hide();
                }
            }
            else
            {
                decidedMovementLine.Hide();
            }
        }

        //choosing
        if (worldThing.selectedStatus > 0 && choosingStartCircle != null && general.manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0 && manageUI.IsOverUI() <= 0)
        {
            // The choosing line needs a selected thing, a start circle, no open menu and a pointer
            // not over UI; otherwise it is hidden.
            var v2 = worldUI.mouseWorldPos;

            choosingMovementLine.UpdateWithTargetPos(v2, transform.position);
        }
        else
        {
            choosingMovementLine.Hide();
        }
    }

    
    public int MovementIsFinished()
    {
        // A null target counts as finished, so a thing with no target never blocks ApplyOrder.
        if(targetCircle == null || targetCircle == worldThing.worldCircle)
        {
            return 1;
        }

        return 0;
    }

    //used when applying movement orders
    public void ApplyWorldMovementOrder(int newCircleId)
    {

        // newCircleId is a permaID, passed in from an order's i2 field.
        WorldCircle newCircle = worldManager.GetCircleWithId(newCircleId);

        if(newCircle != null)
        {
            WorldCircle oldCircle = worldThing.worldCircle;

            worldThing.worldCircle.RemoveThing(worldThing, 1);
            newCircle.AddThing(worldThing);

            //move content to new circle
            var player = worldThing.player;
            if(player != null)
            {
                if(player.isHumanPlayer <= 0)
                {
                    // For players whose isHumanPlayer is 0 or less, the rest of the player's
                    // content in the old circle moves along as well, apart from things.
                    if(oldCircle != null)
                    {
                        worldManager.MoveContentExceptThings(oldCircle, newCircle, player);
                    }
                }
            }

            if(worldThing.player == general.locallyControlledPlayer)
            {
                general.manageSound.PlayAmbientWithTerrainType(newCircle.terrainType);
            }
        }
        else
        {
            // An unknown id leaves the thing in its current circle and only logs.
            Debug.LogError("ApplyWorldMovementOrder: Invalid c. id: " + newCircleId.ToString());
        }
    }

    public void LimitMovementByRange(ref V2Int targetPos)
    {
    }

    public void SetChoosingStartPos(WorldCircle tworldCircle, int isNewRoute)
    {
        choosingStartCircle = tworldCircle;

        if(isNewRoute > 0)
        {
            limitMovementRangeByPreviousOrders = 0;
            clearOrdersRegardlessOfShift = 1;
        }
        else
        {
            limitMovementRangeByPreviousOrders = 1;
            clearOrdersRegardlessOfShift = 0;
        }
    }

    public void StartTween(Vector3 oldPos, Vector3 visualTargetPos)
    {
        startPos = new Vector3(oldPos.x, oldPos.y, oldPos.z);
        targetPos = new Vector3(visualTargetPos.x, visualTargetPos.y, visualTargetPos.z);
        tweenDone = 0;
    }

    private void UpdateTween()
    {
        if (tweenDone > 0 || startPos == targetPos)
            return;

        //active tween
        if (general.worldTurnsManager.worldPhase == WorldPhase.action)
        {
            var diffV3 = targetPos - startPos;

            // Progress runs from 0 when the action phase starts to 1 when its timer runs out. With
            // actionPhaseDurationMax 0.25 and nextPhaseTimer 0.1, progress is (0.25 - 0.1) / 0.25
            // = 0.6, so the thing sits 60% of the way to targetPos.
            float progress = (general.worldTurnsManager.actionPhaseDurationMax - general.worldTurnsManager.nextPhaseTimer) / general.worldTurnsManager.actionPhaseDurationMax;
            var ownDiff = diffV3 * progress;


            // The position is recomputed from startPos each frame rather than stepped, so the
            // frame rate does not change the path.
            var newPos = startPos + ownDiff;
            transform.SetPositionAndRotation(newPos, Quaternion.identity);

        }
        else
        {
            //pos changed but not in action phase - in give orders for example - must snap to final pos
            if(transform.position.x != targetPos.x || transform.position.y != targetPos.y)
            {
                // Only x and y are compared. When they differ, the thing jumps to the target and
                // start and target collapse onto it, which ends the slide below.
                transform.SetPositionAndRotation(targetPos, Quaternion.identity);

                startPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                targetPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }

        }

        // Vector2.Distance ignores z. During the action phase start and target are never changed,
        // so a slide with different ends is only marked done after the phase changes and the snap
        // above runs.
        if (Vector2.Distance(startPos, targetPos) <= 0.01f)
        {
            tweenDone = 1;
        }
    }

    public void FinishTween()
    {
        // Jumps straight to targetPos and makes start equal to target, so the next UpdateTween
        // returns at once.
        transform.SetPositionAndRotation(targetPos, Quaternion.identity);

        //just to be safe
        startPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        targetPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);

        tweenDone = 1;
    }


}
