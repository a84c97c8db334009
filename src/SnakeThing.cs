/*
 * Links battle pieces into snakes, where each part follows the one ahead of it through a snake
 * ability effect that the lead gains. Outside save loading, a new head first tries to take over a
 * nearby headless body of its player, and otherwise spawns its own chain of bodies. A new body
 * piece attaches itself behind an adjacent snake end. The query methods classify a piece as a tail
 * or as a headless body, and the head's search for a body relies on them.
 */
using UnityEngine;

public class SnakeThing : MonoBehaviour
{
    private Thing thing;
    private Movement movement;
    private ThingType thingType;
    public int snakeHeadID;
    private int initForBattleDone;
    private General general;
    private GenerateMap generateMap;
    private ManageMatch manageMatch;
    private ManageContent manageContent;
    private ManageMovement manageMovement;

    /// <summary>
    /// Must run before the other methods, because it caches the components and manager references
    /// they use. snakeHeadPermaID is stored as snakeHeadID, and no linking happens while a save is
    /// loading.
    /// </summary>
    public void InitForBattle(int snakeHeadPermaID)
    {
        snakeHeadID = snakeHeadPermaID;
        thing = GetComponent<Thing>();
        movement = GetComponent<Movement>();
        thingType = thing.thingType;
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        generateMap = manager.GetComponent<GenerateMap>();
        manageMatch = manager.GetComponent<ManageMatch>();
        manageContent = manager.GetComponent<ManageContent>();
        manageMovement = manager.GetComponent<ManageMovement>();
        if (general.saving.loadingIsInProgress <= 0)
        {
            if (thingType.isSnakeHead > 0)
            {
                // A head spawns its own bodies only when it could not attach to an existing
                // headless body.
                if (TryBecomeNewHeadForExistingSnake() <= 0)
                {
                    SpawnBodyForHead();
                }
            }
            else
            {
                if (thingType.isSnakeBody > 0)
                {
                    ConnectTailToLastSnakePart();
                }
            }
        }
        initForBattleDone = 1;
    }
    public void UnInitForBattle()
    {
        initForBattleDone = 0;
    }

    private void ConnectTailToLastSnakePart()
    {
        if (thing.circle == null)
        {
            Debug.LogError("ConnectTailToLastSnakePart: thing.circle null");
            return;
        }
        // A piece that already follows something is already linked, so it is not joined a second
        // time.
        if (movement.IsFollowing() > 0)
        {
            if (Application.isEditor)
            {
                Debug.Log("Already following, can't connect as tail");
            }
            return;
        }
        // Looks on the piece's circle for an adjacent snake end of the same player. If one is
        // found, this piece becomes its follower.
        Thing otherThing = thing.circle.GetFirstAdjecentSnakeEnd(thing.player, thing.currentPos, snakeHeadID, thing.thingType.snakeAbility);
        if (manageMatch.ThingNotNull(otherThing) > 0)
        {
            TryConnectAsSnake(thing, otherThing);
        }
        else
        {
            if (Application.isEditor)
            {
                Debug.Log("ConnectTailToLastSnakePart: Can't find connect point t.permaid = " + thing.permaId);
            }
        }
    }

    /// <summary>
    /// Builds the body chain one part at a time and places each new part beside the one created
    /// before it, so the chain grows outward from the head.
    /// </summary>
    private void SpawnBodyForHead()
    {
        Thing currentThing = thing;
        // An ID of 0, or one at or past the end of the content list, is rejected and logged. A
        // valid ID is mapped to this player's own variant of that base type.
        if (thingType.snakeBodyThingID > 0 && (int)thingType.snakeBodyThingID < manageContent.thingTypes.Count)
        {
            ThingType baseBodyThingType = manageContent.thingTypes[(int)thingType.snakeBodyThingID];
            if (baseBodyThingType != null)
            {
                ThingType bodyThingType = thing.player.FindThingTypeByBaseThingType(baseBodyThingType);
                if (bodyThingType != null)
                {
                    for (int i = 0; i < thingType.snakeBodiesSpawnMax; i++)
                    {
                        Thing lastBody = currentThing;
                        V2Int groundPos = manageMovement.FindFreeGridPosLowerLeft(lastBody.movement.gridPos, lastBody.movement.gridPos, lastBody.movement, 1);
                        // A free cell is accepted only if it lies less than 2 grid units from the
                        // previous part. Otherwise spawning stops, and any parts already created
                        // stay.
                        if (groundPos != null && V2Int.Distance(groundPos, lastBody.movement.gridPos) < 2)
                        {
                            // Grid cells become world coordinates by multiplying by 1000, so grid
                            // (3, 5) becomes (3000, 5000). The head's permaId is passed to each
                            // new part.
                            currentThing = generateMap.CreateThing(groundPos.x * 1000, groundPos.y * 1000, bodyThingType,
                            thing.player, thing.GetWorldCircle(), 0, 0, 0, 0, 0, 0, thing.permaId, 0);
                            if (currentThing != null)
                            {
                                groundPos = currentThing.movement.gridPos;
                            }
                        }
                        else
                        {
                            if (Application.isEditor)
                            {
                                Debug.Log("No space for snake body part " + i);
                            }
                            return;
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Snakebody thingtype null");
            }
        }
        else
        {
            Debug.LogError("Snakebody thingtype out of range: " + thingType.snakeBodyThingID);
        }
    }

    /// <summary>
    /// The lead gains the snake ability with the follower as its target, and a non-null effect
    /// counts as success. Returns 0 without trying when this component's own piece is already
    /// following.
    /// </summary>
    public int TryConnectAsSnake(Thing follower, Thing lead)
    {
        if (movement.IsFollowing() <= 0)
        {
            if (lead.GainAbilityEffect(thingType.snakeAbility, follower.thing, V2Int.Zero()) != null)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 for a chain's tail, which follows something but has no follower. Also returns 1
    /// for a head without a follower, so a lone head counts as the last part.
    /// </summary>
    public int IsLastPartOfSnake()
    {
        if (movement.IsFollowing() > 0 && movement.HasFollower() <= 0)
        {
            return 1;
        }
        if (thing.thingType.isSnakeHead > 0 && movement.HasFollower() <= 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A body piece that follows nothing and is not a head has lost its head, and a new head can
    /// attach to it.
    /// </summary>
    public int IsHeadlessPartOfSnake()
    {
        if (thing.thingType.isSnakeBody > 0 && movement.IsFollowing() <= 0 && thing.thingType.isSnakeHead <= 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Links the first headless part of this player that is closer than 1.6 cells, computed with
    /// integer arithmetic: a cellSize of 1000 gives a limit of 1600. The found part becomes the
    /// follower and this head becomes the lead.
    /// </summary>
    private int TryBecomeNewHeadForExistingSnake()
    {
        if (thingType.snakeHeadCanAttachToHeadlessBody <= 0)
        {
            return 0;
        }
        foreach (var otherThing in thing.player.thingsBattle)
        {
            if (manageMatch.ThingNotNull(otherThing) > 0)
            {
                if (otherThing.snakeThing.IsHeadlessPartOfSnake() > 0)
                {
                    if (V2Int.Distance(thing.currentPos, otherThing.currentPos) < general.cellSize * 16 / 10)
                    {
                        if (otherThing.snakeThing.TryConnectAsSnake(otherThing, thing) > 0)
                        {
                            return 1;
                        }
                    }
                }
            }
        }
        return 0;
    }
}
