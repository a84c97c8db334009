/*
 * Represents one circle on the world map as a Unity component that tracks its owner, terrain,
 * discovery state, the world things standing on it, and per-player strength values. Init fetches
 * the shared managers from the "Manager" object. After that, discovery drives content: Discover
 * picks a battle type and map, then GenerateContent computes a strength budget in
 * CalcBudgetFromDist. GenerateContent then spawns guard things and grows AI tokens until
 * CalcPlayerStrength reaches that budget. AddThing and RemoveThing queue players whose strength
 * must be recomputed, and RefreshOwner transfers ownership to a sole occupying player. Update
 * drives highlights, the staggered spawn-in animation and click selection of the local player's
 * things.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldCircle : MonoBehaviour
{
    /// <summary>
    /// Numeric identity of the circle. It names the per-player token maps, picks extra-strength
    /// circles by modulo, shifts the better-reward pattern, and is what ShowSelected compares to
    /// find the goal circle.
    /// </summary>
    public int permaID;
    public TerrainType terrainType;
    public Player player;
    public SpriteRenderer ownerSpriteRenderer;
    /// <summary>
    /// Neighbouring circles. They define where a selected thing may move (see
    /// UpdateHighlightVisual) and which circles AddThing reveals around a local player's thing.
    /// </summary>
    public List<WorldCircle> adjecentCircles = new List<WorldCircle>();
    public List<WorldCircle> adjecentCirclesAndSelfForAI = new List<WorldCircle>();
    public GameObject visualGroup;
    public Transform worldThingsParent;
    public MouseOverChecker mouseOverChecker;
    public Transform badgeLocation;
    /// <summary>
    /// Order matters here: a thing's index decides its layout slot in
    /// RefreshThingVisualPositionsTween, and GetFirstWorldThing returns the earliest match.
    /// </summary>
    public List<WorldThing> worldThings = new List<WorldThing>();
    /// <summary>
    /// Integer flag used as a boolean, like most int fields here: greater than zero means true.
    /// </summary>
    public int discovered;
    /// <summary>
    /// Position in fixed-point units where 1000 is one grid step; distances in CalcBudgetFromDist
    /// are divided by 1000 for the same reason.
    /// </summary>
    public V2Int currentPos;
    public V2Int gridPos;
    GameObject terrainVisualObject;
    public GameObject notDiscoveredObject;
    public SpriteRenderer notDiscoveredSpriteRenderer;
    /// <summary>
    /// Set to 1 by GenerateContent so it runs once; passing alwaysCreate &gt; 0 clears it to force
    /// regeneration.
    /// </summary>
    public int contentCreated;
    /// <summary>
    /// Strength budget for the owner's guards. Things and tokens are added until CalcPlayerStrength
    /// reaches it, so it bounds how strong the circle's defenders get.
    /// </summary>
    public long circleStrength;
    public WorldCircleLoading worldCircleLoading;
    CircleBadge circleBadge;
    public QuestGiverLocationBadge questGiverLocationBadge;
    /// <summary>
    /// Player-specific guard thing types. GenerateContent fills it and prunes types that produced
    /// no thing. CreateRegularCircleAITokens can then append summon and snake-body types, because
    /// it receives this same list.
    /// </summary>
    public List<ThingType> guardTypes = new List<ThingType>();

    public GameObject selectionRegular;
    public SpriteRenderer selectionRegularFrontSpriteRenderer;
    public GameObject selectionAreaGuard;
    public SpriteRenderer selectionAreaGuardFrontSpriteRenderer;
    public GameObject areaGuardHighLight;
    public SpriteRenderer areaGuardHighLightFrontSpriteRenderer;
    public GameObject undiscoveredAreaGuardObject;
    public GameObject goalHighlight;
    public SpriteRenderer goalHighlightFrontSpriteRenderer;

    public GameObject shadowDiscovered;
    public GameObject toolTipLocation;
    public GameObject worldCircleTokensParent;
    public GameObject worldCircleTokenPrefab;
    /// <summary>
    /// Captured from visualGroup in Init; hover scaling multiplies it by floatScaleFactor (1.05)
    /// and restores it when the mouse leaves.
    /// </summary>
    Vector3 initialScale;
    float floatScaleFactor;
    public GuardGroupType guardGroupType;

    public int surrenderOfferedTimes;

    public float animationSpeed;
    public float animationSpeedFaster;
    bool previousFlipWorldThingsHor;
    float lastResponseSoundMoment;
    /// <summary>
    /// Accumulates only while CheckToPlayResponseSound is called; a response plays once it exceeds
    /// 0.2 seconds.
    /// </summary>
    public float hoverDuration;
    /// <summary>
    /// Seconds left before a fresh circle becomes visible; Init staggers it by 0.25 seconds per
    /// index in the area.
    /// </summary>
    float timeUntilShow;
    public int hasBeenShown;

    /// <summary>
    /// Current animated scale while the circle spawns in. Many checks treat visualScale &gt;=
    /// visualScaleTarget as "spawn animation finished" before showing messages or sounds.
    /// </summary>
    public float visualScale;
    public float visualScaleTarget;

    public List<AICircleAction> aiCircleActions = new List<AICircleAction>();
    public string mapName;
    public BattleType battleType;
    public int needsToRefreshBattleType;
    public int stayHereThisTurn;

    public int explorationBonus;

    /// <summary>
    /// Attack cooldown in world turns. -1 means none: Discover and RemoveAttackCoolDown set -1, and
    /// EndOfWorldActionphase counts down only while the value is 0 or more.
    /// </summary>
    public int attackDoolDown;

    public int bookedByAnotherAICircle;

    public GameObject circleSurrenderedObject;

    public QuestGiver spawnQuestGiver;

    public int randomValue;

    public TokenList rewardTokenList;

    /// <summary>
    /// Help-in-battle booking. It is set with a quest giver and reputation price in
    /// MarkToHelpInNextBattle, and refunded and cleared in CancelHelpInBattle.
    /// </summary>
    public int markedToHelpInBattle;
    public QuestGiver questGiverWhoHelpsInBattle;
    public int repCostOfHelpInBattle;

    public Village village;
    public CircleInArea circleInArea;
    public int hasBeenOwnedByHuman;
    /// <summary>
    /// One token map and one strength slot per player, created in Init in general.players order.
    /// Lookups index them by player id, so ids must match list positions.
    /// </summary>
    public List<TokenMap> aiTokenMaps = new List<TokenMap>();
    public List<long> playerStrengths = new List<long>();
    public GameObject secondaryLayerOverlay;
    public int halfDiscovered;
    /// <summary>
    /// Players whose cached strength is stale. AddThing and RemoveThing add each player at most
    /// once, and RefreshStrengthOfQuedPlayers recomputes them and empties the list.
    /// </summary>
    public List<Player> needsTorefreshStrengthOfPlayers = new List<Player>();
    public GameObject circleMessagePref;
    public GameObject circleMessagesContent;
    public string lastShowCircleMessage;
    public GameObject minesGroup;
    public GameObject bottomPillar;

    public List<QuestObjective> questObjectives = new List<QuestObjective>();
    /// <summary>
    /// CreateThingArcheTypeToken and CreateAbilityArcheTypeToken add tokens that have levels to
    /// this list, so the upgrade phase of CreateRegularCircleAITokens can level them up.
    /// </summary>
    List<TokenWithParent> tokensToUpgrade = new List<TokenWithParent>(); //filled when generating circle content,  clear after using

    public List<RewardTokenVisual> rewardTokenVisuals = new List<RewardTokenVisual>();

    /// <summary>
    /// Manager references cached in Init; Update returns early while general is still null. mg and
    /// manageContent hold the same component type.
    /// </summary>
    General general;
    ManageContent mg;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    WorldManager worldManager;
    WorldUI worldUI;
    ManageTokens manageTokens;
    RewardsManager rewardsManager;
    ManageContent manageContent;
    /// <summary>
    /// Sets up a newly placed circle. The managers and the Village component must be initialised
    /// before RefreshWithTerrainType and ChangeOwnerTo, because both call into village and the
    /// managers. indexInArea only affects how long the circle waits before appearing.
    /// </summary>
    public void Init(int id, Player player, V2Int currentPos, TerrainType terrainType, Area area, AreaGenerator areaGenerator, int indexInArea)
    {
        permaID = id;
        this.currentPos = currentPos;
        // Integer division turns fixed-point position into grid cells, e.g. (3500, 2000) becomes
        // (3, 2).
        gridPos = new V2Int(currentPos.x / 1000, currentPos.y / 1000);

        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
        mg = managerObject.GetComponent<ManageContent>();
        manageUI = managerObject.GetComponent<ManageUI>();
        localizationManager = managerObject.GetComponent<LocalizationManager>();
        worldManager = managerObject.GetComponent<WorldManager>();
        manageTokens = managerObject.GetComponent<ManageTokens>();
        worldUI = managerObject.GetComponent<WorldUI>();
        rewardsManager = managerObject.GetComponent<RewardsManager>();
        manageContent = managerObject.GetComponent<ManageContent>();
        circleInArea = this.GetComponent<CircleInArea>();
        village = this.GetComponent<Village>();
        mouseOverChecker.Init(general);
        circleInArea.Init(area, general);
        village.Init(this, general);
        // Default battle type until ChooseBattleTypeAndMap runs on discovery.
        battleType = manageContent.battleTypes[0];

        // Terrain comes before ownership so that the visuals refreshed by
        // RefreshVisualWithDiscovered already exist when ChangeOwnerTo toggles mines.
        RefreshWithTerrainType(terrainType);
        ChangeOwnerTo(player);

        worldCircleLoading = this.GetComponent<WorldCircleLoading>();
        worldCircleLoading.Init();

        // Writes sprite sorting orders while the highlight objects are active, then leaves every
        // highlight hidden.
        RefreshSortingOrdersAndHideHighlights();
        HideSelected();

        // One entry per player in general.players; playerStrengths starts at 0 until
        // CalcPlayerStrength fills it.
        playerStrengths.Clear();
        foreach (Player p in general.players)
        {
            aiTokenMaps.Add(new TokenMap("c" + permaID.ToString() + "_p" + p.id.ToString()));
            playerStrengths.Add(0);
        }
        initialScale = visualGroup.transform.localScale;
        floatScaleFactor = 1.05f;
        circleSurrenderedObject.SetActive(false);
        // Every circle starts hidden; ActivateStartCircle or AddThing later reveals it.
        UnDiscover();

        animationSpeed = 1;
        animationSpeedFaster = 3;
        previousFlipWorldThingsHor = false;

        // During a fresh game, the circle is hidden and UpdateSpawnSlowly reveals it after the
        // stagger, e.g. indexInArea 4 gives one second. The original scale becomes the growth
        // target, and visualScale grows toward it from its current value. While loading, this
        // block is skipped and the circle keeps whatever visibility it already has.
        if(general.saving.loadingIsInProgress <= 0)
        {
            timeUntilShow = 0.25f * indexInArea;
            visualScaleTarget = visualGroup.transform.localScale.x;
            visualGroup.SetActive(false);
        }

        // A one-slot placeholder reward list; GenerateContent replaces it for AI-owned circles.
        rewardTokenList = new TokenList(permaID.ToString() + "reward_placeholder", 1, general, TokenCategory.any, player);
    }
    /// <summary>
    /// Per-frame handling, active only in the world view. It updates highlights and the spawn
    /// animation, and treats a left click on this circle as selecting a thing.
    /// </summary>
    void Update()
    {
        if (general == null)
        {
            return;
        }
        if (general.viewID != ViewID.world)
        {
            return;
        }
        UpdateHighlightVisual();
        UpdateSpawnSlowly();
        if (Input.GetMouseButtonDown(0))
        {
            // A click counts only when no menu is open, the click is not on UI, and the local
            // player has nothing selected yet.
            if(manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0 && manageUI.ClickedOnUI() <= 0)
            {
                if (general.worldSelectionManager.AnyWorldThingIsSelectedForLocalPlayer() <= 0)
                {
                    if (mouseOverChecker.GetMouseOverStatus() > 0)
                    {
                        // Prefers the local player's own thing on the circle; falls back to the
                        // owner's first thing.
                        WorldThing w = GetFirstWorldThing(general.locallyControlledPlayer);
                        if(w == null)
                        {
                            w = GetFirstWorldThing(player);
                        }
                        if (w != null && w.thing != null && w.selectedStatus <= 0)
                        {
                            // Only the local player's things can be selected; clicking a foreign
                            // thing does nothing here.
                            if (w.player.id == general.locallyControlledPlayer.id)
                            {
                                general.worldSelectionManager.DeselectAll();
                                w.SelectThis();
                                if(w.thing != null)
                                {
                                    if (general.loadSounds > 0)
                                    {
                                        general.manageSound.PlayCreatureResponse(w.thing.thingType, w.thing.thingType.thingSoundSet.selected);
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
    /// Chooses which selection ring to show and which tutorial message to display. There are three
    /// cases: the local player has a thing selected; this circle is the local player's and has
    /// things; or neither.
    /// </summary>
    void UpdateHighlightVisual()
    {
        if(discovered <= 0 || general.worldUI.AnyWorldMenuIsOpen() > 0)
        {
            HideSelected();
            return;
        }
        // With a thing selected, only circles adjacent to that thing's circle light up as move
        // targets, and the one under the mouse is enlarged by 5%.
        if(worldManager.GetFirstLocalPlayerSelectedThing() != null)
        {
            if(worldManager.myThingCircle != null && worldManager.myThingCircle.adjecentCircles.Contains(this))
            {
                ShowSelected();
                if(general.worldUI.GetWorldCircleUnderMouse() == this)
                {
                    visualGroup.transform.localScale = initialScale * floatScaleFactor;
                }
                else
                {
                    visualGroup.transform.localScale = initialScale;
                }

                // Once the spawn animation is done, circles owned by a non-human player show a
                // warning whose tier depends on how their cached strength compares to the strength
                // floor.
                if(visualScale >= visualScaleTarget && player.isHumanPlayer <= 0)
                {

                    long playerStrength = GetPlayerStrength(player);
                    // Integer division, so the ratio is whole. For example, strength 7000 over a
                    // floor of 1000 gives 7.
                    long ratio = playerStrength / (long)Mathf.Max(1, worldManager.circleStrengthFloor);

                    // Battle types scale strength in thousandths. With a factor of 2000, a ratio
                    // of 7 becomes 7 * 1000 / 2000 = 3.
                    if(battleType.circleStrengthFactor != 1000)
                    {
                        ratio = (ratio * 1000) / battleType.circleStrengthFactor;
                    }
                    // A ratio of 7 with strength above three strengthDividers gets the hardest
                    // warning. A ratio of 2 to 6 (the 1.5 test on a whole number) needs two
                    // strengthDividers for the middle one. Anything else gets the plain golden
                    // message.
                    if(ratio > 6 && playerStrength > general.strengthDivider * 3)
                    {
                        worldUI.ShowCircleMessage(this, localizationManager.dictionary["world_tutorial_move_to_me_on_hostile_difficulty_2"], manageUI.colorRedUI);
                    }
                    else if (ratio > 1.5f && playerStrength > general.strengthDivider * 2)
                    {
                        worldUI.ShowCircleMessage(this, localizationManager.dictionary["world_tutorial_move_to_me_on_hostile_difficulty"], manageUI.colorRedUI);
                    }
                    else
                    {
                        worldUI.ShowCircleMessage(this, localizationManager.dictionary["world_tutorial_move_to_me_on_hostile"], manageUI.colorYellowGoldenUI);
                    }
                }

            }
            else
            {
                HideSelected();
                // Tutorial messages are only managed during the first three world turns.
                if(general.worldTurnsManager.worldTurn < 3)
                {
                    if(visualScale >= visualScaleTarget)
                    {
                        worldUI.ClearCircleMessagesForCircle(this);
                    }
                }
            }
        }
        else if(this.player == general.locallyControlledPlayer && worldThings.Count > 0)
        {
            ShowSelected();

            if(general.worldTurnsManager.worldTurn < 3)
            {
                if (visualScale >= visualScaleTarget)
                {
                    worldUI.ShowCircleMessage(this, localizationManager.dictionary["world_tutorial_select_me"], manageUI.colorYellowGoldenUI);
                }
            }

        }
        else
        {
            HideSelected();
            if (general.worldTurnsManager.worldTurn < 3)
            {
                if (visualScale >= visualScaleTarget)
                {
                    worldUI.ClearCircleMessagesForCircle(this);
                }
            }
        }
    }
    /// <summary>
    /// Returns the first thing in worldThings whose player id matches p, or null when p has none
    /// here.
    /// </summary>
    WorldThing GetFirstWorldThing(Player p)
    {
        foreach (WorldThing wt in worldThings)
        {
            if(wt.player.id == p.id)
            {
                return wt;
            }
        }
        return null;
    }
    /// <summary>
    /// Replaces the badge: the old badge object is destroyed, a new one is created through worldUI
    /// and filled at once.
    /// </summary>
    public void ReCreateCircleBadge()
    {
        if(circleBadge != null)
        {
            Destroy(circleBadge.gameObject);
        }
        circleBadge = general.worldUI.CreateCircleBadge(this);
        circleBadge.RefreshContentAndVisibility();
    }
    /// <summary>
    /// Updates the existing badge in place; does nothing if no badge has been created yet.
    /// </summary>
    public void RefreshCircleBadgeContentDontCreateNew()
    {
        if(circleBadge != null)
        {
            circleBadge.RefreshContentAndVisibility();
        }
    }
    /// <summary>
    /// Any existing quest giver badge is destroyed first. A new badge appears only while a quest
    /// giver is assigned and the circle is still undiscovered, so calling this from Discover
    /// removes it.
    /// </summary>
    public void CreateOrDestroyQuestGiverLocationBadge()
    {
        if (questGiverLocationBadge != null)
        {
            Destroy(questGiverLocationBadge.gameObject);
        }
        if (spawnQuestGiver != null)
        {
            if (discovered <= 0)
            {
                questGiverLocationBadge = general.worldUI.CreateQuestGiverLocationBadge(this);
            }
        }
    }
    /// <summary>
    /// Swaps the terrain visual: the old instance is destroyed and the prefab is instantiated under
    /// visualGroup. It then reapplies the discovered state so the new object starts with the
    /// correct visibility. A terrain without a prefab only logs an error.
    /// </summary>
    public void RefreshWithTerrainType (TerrainType terrainType)
    {
        this.terrainType = terrainType;
        if (terrainVisualObject != null)
        {
            Destroy(terrainVisualObject);
        }
        if (terrainType.worldPrefab != null)
        {
            terrainVisualObject = Instantiate(terrainType.worldPrefab, visualGroup.transform);
            terrainVisualObject.GetComponent<WorldCircleTerrainVisualObject>().RefreshSortingOrders();
        }
        else
        {
            Debug.LogError(terrainType.technicalName + " world prefab null");
        }
        RefreshVisualWithDiscovered();
    }
    /// <summary>
    /// Recomputes every queued player's strength with token assignment enabled. The badge is
    /// refreshed only if at least one player was queued, and the queue is emptied afterwards.
    /// </summary>
    public void RefreshStrengthOfQuedPlayers()
    {
        int createdCount = 0;
        foreach (Player p in needsTorefreshStrengthOfPlayers)
        {
            CalcPlayerStrength(p, 1);
            createdCount++;
        }
        if(createdCount > 0)
        {
            RefreshCircleBadgeContentDontCreateNew();
        }
        needsTorefreshStrengthOfPlayers.Clear();
    }
    public void ActivateStartCircle()
    {
        //only called for the player who owns the circle
        if(player != general.locallyControlledPlayer)
        {
            return;
        }
        // Reveals the start circle, generating its content, and starts the ambient sound for its
        // terrain.
        Discover();
        general.manageSound.PlayAmbientWithTerrainType(terrainType);
    }
    /// <summary>
    /// Derives circleStrength from distance to the start circle and a series of multipliers. For
    /// example, 5000 units away gives dist 5 and 5^1.1 ≈ 5.87. With aiWorldProfitFactor 1000 that
    /// is about 2934, and a battle type factor of 1500 raises it to about 4401.
    /// </summary>
    void CalcBudgetFromDist()
    {        
        float dist;
        long contentMaxBudget = 1073741823;
        // Distance is converted to grid steps and held at 1 or more, so circles next to the start
        // still get a positive base.
        dist = Mathf.Max(1, V2Int.Distance(worldManager.startWorldCircle.currentPos, currentPos) / 1000f);
        circleStrength = Mathf.RoundToInt((Mathf.Pow(dist, 1.1f)	) * general.selectedAIDifficulty.aiWorldProfitFactor / 2);

        if(battleType != null)
        {
            // Battle type factor is in thousandths: 1000 leaves the value unchanged and 2000
            // doubles it.
            circleStrength = circleStrength * battleType.circleStrengthFactor / 1000;
        }
        else
        {
            Debug.LogError("cid " + permaID + " battletype null");
        }
        
        if(circleInArea.isAreaGuard > 0)
        {
            circleStrength = circleStrength * 2;
        }

        // Quest giver circles get eight times the strength, doubled again inside the start area.
        if (spawnQuestGiver != null)
        {
            circleStrength = circleStrength * 8;
            if (circleInArea.area == general.areaGenerator.startArea)
            {
                circleStrength = circleStrength * 2;
            }
        }

        if(worldManager.goalCircle == this)
        {
            circleStrength = circleStrength * 2;
        }
        // Lifts the value to at least the floor plus floor / strengthFloorDivider, e.g. floor 1000
        // and divider 4 give a minimum of 1250.
        circleStrength = System.Math.Max(circleStrength, worldManager.circleStrengthFloor + (worldManager.circleStrengthFloor / general.selectedAIDifficulty.strengthFloorDivider));
        if(halfDiscovered > 0)
        {
            circleStrength = System.Math.Max(circleStrength, worldManager.circleStrengthFloor + (worldManager.circleStrengthFloor / general.selectedAIDifficulty.strengthFloorDivider));
        }

        // Extra-strength multipliers apply to ordinary circles and to area guards, but not to
        // quest giver circles that are not guards. The start area uses its own multiplier.
        if(IsSpecialCircle() <= 0 || circleInArea.isAreaGuard > 0)
        {
            if (IsExtraStrengthCircle() > 0)
            {
                if (circleInArea.area.isStartArea > 0)
                {
                    circleStrength = circleStrength * worldManager.extraStengthCircleMultiplierStartArea;
                }
                else
                {
                    circleStrength = circleStrength * worldManager.extraStengthCircleMultiplierSecondAreas;
                }
            }
        }
        
        // Non-guard circles in treasure areas are multiplied by a random factor drawn with
        // Range(2, 4).
        if(circleInArea.area.isTreasureArea > 0 && circleInArea.isAreaGuard <= 0)
        {
            circleStrength = circleStrength * general.rnd.Range("CalcBudgetFromDist", 2, 4);
            if(circleInArea.area.isLegendaryTreasureArea > 0)
            {
                // Legendary treasure areas triple the value only while the result stays below
                // contentMaxBudget; otherwise the value becomes the cap.
                if(circleStrength * 3 < contentMaxBudget)
                {
                    circleStrength = circleStrength * 3;
                }
                else
                {
                    circleStrength = contentMaxBudget;
                }
            }
        }

        // Final upper bound at contentMaxBudget.
        circleStrength = LongMath.Clamp(circleStrength, circleStrength, contentMaxBudget);
    }
    /// <summary>
    /// Marks every extraStengthCircleFrequency-th permaID, e.g. frequency 7 selects ids 0, 7, 14.
    /// The frequency must not be zero, since it is used as a modulo divisor.
    /// </summary>
    public int IsExtraStrengthCircle()
    {
        if (permaID % worldManager.extraStengthCircleFrequency == 0)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Moves the circle into newPlayer's worldCircles and out of the previous owner's. Calling it
    /// with the current owner removes and re-adds the circle, so it is still listed once. Village
    /// upgrades and the attack cooldown are touched only on a real change of owner.
    /// </summary>
    public void ChangeOwnerTo(Player newPlayer)
    {
        if (newPlayer == null)
        {
            Debug.LogError("ChangeOwnerTo: newPlayer null");
            return;
        }
        if(player != null)
        {
            player.worldCircles.Remove(this);
        }
        if (newPlayer.isHumanPlayer > 0)
        {
            hasBeenOwnedByHuman = 1;
        }
        if (this.player != newPlayer)
        {
            village.AdjustUpgradesOnOwnerChange(newPlayer, player);
            // An active cooldown (0 or more) is reset to the maximum once circles have started
            // attacking players.
            if(attackDoolDown > -1)
            {
                if (worldManager.CirclesHaveStartedAttackingPlayer() > 0)
                {
                    SetAttackCooldownToMax();
                }
            }
        }
        this.player = newPlayer;
        newPlayer.worldCircles.Add(this);
        
        village.RefreshWithOwner();
        // Mines are hidden for human owners and shown for other owners only after discovery.
        if(minesGroup)
        {
            if(player.isHumanPlayer > 0)
            {
                minesGroup.SetActive(false);
            }
            else
            {
                if(discovered > 0)
                {
                    minesGroup.SetActive(true);
                }
            }
        }

        // Outside loading, a help-in-battle booking whose quest giver belongs to another player is
        // cancelled, with the reputation refunded.
        if(general.saving.loadingIsInProgress <= 0)
        {
            if(markedToHelpInBattle > 0 && questGiverWhoHelpsInBattle != null)
            {
                if(questGiverWhoHelpsInBattle.player != player)
                {
                    CancelHelpInBattle();
                }
            }
        }
    }
    /// <summary>
    /// Reveals the circle as an outer ring. For an undiscovered circle it fully generates content
    /// but keeps halfDiscovered set and the overlay visible. A later plain Discover clears the
    /// overlay and the flag.
    /// </summary>
    public void DiscoverAsSecondaryLayer(int canCreateThings = 1)
    {
        halfDiscovered = 1;
        Discover(canCreateThings);
        secondaryLayerOverlay.SetActive(true);
    }
    /// <summary>
    /// Full discovery. When called on an already discovered circle it only promotes a
    /// half-discovered circle to fully discovered. Otherwise it generates content and expands the
    /// map.
    /// </summary>
    public void Discover(int canCreateThings = 1)
    {
        if (discovered > 0)
        {
            secondaryLayerOverlay.SetActive(false);
            // On the promotion path, an area other than the start area gets a discovered message
            // queued if none of its circles count as fully discovered yet.
            if(circleInArea.area != general.areaGenerator.startArea && circleInArea.area.AnyCirclesFullyDiscovered() <= 0)
            {
                worldUI.discoveredMessagesForAreas.Add(circleInArea.area);
            }
            halfDiscovered = 0;
            return;
        }
        // Set before content generation, so re-entrant calls take the early path above.
        discovered = 1;
        // The battle type must be chosen first, because GenerateContent reads it for strength and
        // guard group choices.
        ChooseBattleTypeAndMap();
        if(canCreateThings > 0)
        {
            GenerateContent(0);
        }
        RefreshVisualWithDiscovered();
        // A newly discovered circle starts without an attack cooldown.
        attackDoolDown = -1;
        general.manageTokenMarket.CircleWasDiscovered();
        CreateOrDestroyQuestGiverLocationBadge();
        
        // Neighbouring areas generate their circles the first time any circle of this area is
        // discovered, so the map grows as it is explored.
        foreach(Area ar in circleInArea.area.adjecentAreas)
        {
            if(ar.generated <= 0)
            {
                ar.GenerateAreaCircles();
            }
        }
        undiscoveredAreaGuardObject.SetActive(false);
        shadowDiscovered.SetActive(true);
        this.ReCreateCircleBadge();
    }
    /// <summary>
    /// Marks the circle undiscovered and hides its terrain; content is left in place.
    /// </summary>
    public void UnDiscover()
    {
        discovered = 0;
        RefreshVisualWithDiscovered();
    }
    /// <summary>
    /// Applies the discovered flag to the visuals. The discovered branch stops early, with an
    /// error, if there is no terrain object. The undiscovered branch sets the fog sprite's sorting
    /// order from the y position, so lower circles draw in front, e.g. y 3.7 gives FloorToInt(-3.7)
    /// = -4.
    /// </summary>
    void RefreshVisualWithDiscovered()
    {
        if (discovered > 0)
        {
            if(bottomPillar)
            {
                bottomPillar.SetActive(true);
            }
            if (terrainVisualObject != null)
            {
                terrainVisualObject.SetActive(true);
            }
            else
            {
                Debug.LogError("TerrainVisualobject null, terrain is probably missing prefab: " + terrainType.technicalName);
                return;
            }
            notDiscoveredObject.SetActive(false);
            shadowDiscovered.SetActive(true);
            village.RefreshWithOwner();
            if(minesGroup)
            {
                if(player.isHumanPlayer > 0)
                {
                    minesGroup.SetActive(false);
                }
                else
                {
                    minesGroup.SetActive(true);
                }
            }
        }
        else
        {
            if (bottomPillar)
            {
                bottomPillar.SetActive(false);
            }
            terrainVisualObject.SetActive(false);
            notDiscoveredSpriteRenderer.sortingOrder = Mathf.FloorToInt(-transform.position.y);
            shadowDiscovered.SetActive(false);
            if (minesGroup)
            {
                minesGroup.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Places a thing on this circle. Duplicates and null things are rejected with a log. A local
    /// player's thing reveals this circle and every neighbour fully, and reveals every
    /// still-undiscovered neighbour of those neighbours as a secondary layer. RefreshOwner then
    /// lets a sole occupier take the circle.
    /// </summary>
    public void AddThing(WorldThing t)
    {
        if(worldManager.ThingNotNull(t) > 0)
        {
            if (worldThings.Contains(t) == false)
            {
                worldThings.Add(t);
                // In battle view the layout is not refreshed, so positions stay as they are until
                // a later refresh.
                if (general.viewID != ViewID.battle)
                {
                    RefreshThingVisualPositionsTween();
                }
                t.worldCircle = this;
                circleSurrenderedObject.SetActive(false);
                if (t.thing != null)
                {
                    // Queues the thing's player for a strength recompute; the list keeps each
                    // player once.
                    if (needsTorefreshStrengthOfPlayers.Contains(t.thing.player) == false)
                    {
                        needsTorefreshStrengthOfPlayers.Add(t.thing.player);
                    }
                    if (t.thing.player == general.locallyControlledPlayer)
                    {
                        Discover();
                        for (int i = 0; i < adjecentCircles.Count; i++)
                        {
                            WorldCircle wc = adjecentCircles[i];
                            wc.Discover();
                            foreach (WorldCircle wc2 in wc.adjecentCircles)
                            {
                                if(wc2.discovered <= 0)
                                {
                                    wc2.DiscoverAsSecondaryLayer();
                                }
                            }
                        }

                    }
                }
                RefreshOwner();
            }
            else
            {
                Debug.LogError("Thing already added");
            }
        }
        else
        {
            Debug.LogError("AddThing: t null");
        }
    }

    /// <summary>
    /// Takes a thing off the circle. A thing missing from the list is logged but still queues its
    /// player's strength and relayouts the rest. RefreshOwner runs here only when refreshOwner is 0
    /// or less, so the default value of 1 skips it.
    /// </summary>
    public void RemoveThing(WorldThing t, int refreshOwner = 1)
    {
        if(t == null)
        {
            Debug.LogError("Worldcircle: RemoveThing: t null");
            return;
        }
        if (worldThings.Contains(t))
        {
            worldThings.Remove(t);
        }
        else
        {
            Debug.LogError("WorldCircle.RemoveThing: not in list");
        }
        if (needsTorefreshStrengthOfPlayers.Contains(t.thing.player) == false)
        {
            needsTorefreshStrengthOfPlayers.Add(t.thing.player);
        }
        RefreshThingVisualPositionsTween();
        if (refreshOwner <= 0)
        {
            RefreshOwner();
        }
    }
    /// <summary>
    /// Walks backwards because each RemoveThing shrinks worldThings. Passing 0 runs RefreshOwner
    /// per removal, and once more at the end.
    /// </summary>
    public void RemoveAllThings()
    {
        for (int i = worldThings.Count - 1; i >= 0; i--)
        {
            WorldThing w = worldThings[i];
            if(w != null)
            {
                RemoveThing(w, 0);
            }
        }
        RefreshOwner();
    }
    /// <summary>
    /// Destroys every thing of p on this circle. The loop runs backwards so indices stay valid even
    /// if destroying a thing removes it from worldThings.
    /// </summary>
    public void DestroyAllThingsOf(Player p)
    {
        if(p == null)
        {
            Debug.LogError("RemoveAllThingsOfPlayer: p null");
            return;
        }
        for (int i = worldThings.Count - 1; i >= 0; i--)
        {
            WorldThing w = worldThings[i];
            if (w != null && w.thing.player.id == p.id)
            {
                w.thing.MarkForBeingDestroyed(null, null);
                w.thing.ActualDestroy();
            }
        }
    }
    /// <summary>
    /// Lays things out around the circle centre and tweens those that moved. Fewer than five things
    /// fill the slots centre, left, right, far left, far right. Five or more use a five-column grid
    /// with offsets from -2 to +2 widths, each row raised by half a width. For example, with 8
    /// things, index 7 sits in row 1, column 2: x equals the centre and y is half a width up.
    /// </summary>
    public void RefreshThingVisualPositionsTween()
    {
        int thingsPerRow = 5;
        int maxRows = 5;
        Vector2 reachOutVector = new Vector2(worldManager.thingWidth / 2, worldManager.thingWidth / 4);

        for (int i = 0; i < worldThings.Count; i++)
        {
            WorldThing w = worldThings[i];
            if (w != null)
            {
                Vector3 pos1 = w.transform.position;
                int currentrow = i / thingsPerRow;
                float offsetForHighRow = 0;
                // Rows past the fifth wrap around and shift half a width right; e.g. index 32 is
                // row 6, which becomes row 1 offset by 0.5 widths. Rows exactly at maxRows
                // (indices 25 to 29) are pushed out by reachOutVector instead.
                if (currentrow > maxRows)
                {
                    currentrow = currentrow % maxRows;
                    offsetForHighRow = worldManager.thingWidth * 0.5f;
                }
                float y = transform.position.y + (currentrow * 0.5f * worldManager.thingWidth);
                float x = transform.position.x;

                if (worldThings.Count >= thingsPerRow)
                {
                    x = x + ((i % thingsPerRow - (2)) * worldManager.thingWidth + offsetForHighRow);
                    if (currentrow >= maxRows)
                    {
                        x += reachOutVector.x;
                        y += reachOutVector.y;
                    }
                }
                else
                {
                    switch (i)
                    {
                        case 0:
                            break;
                        case 1:
                            x -= general.worldManager.thingWidth;
                            break;
                        case 2:
                            x += general.worldManager.thingWidth;
                            break;
                        case 3:
                            x -= general.worldManager.thingWidth * 2;
                            break;
                        case 4:
                            x += general.worldManager.thingWidth * 2;
                            break;
                        default:
                            if (Application.isEditor)
                            {
                                Debug.LogError("Expecting thingspeerrow = 5");
                            }
                            break;
                    }
                }
                Vector2 posnew = new Vector2(x, y);
                w.transform.position = posnew;
                // The column index feeds the thing's sort order, so things in the same row overlap
                // consistently.
                w.indexInRowForSort = i % thingsPerRow;
                w.RefreshSortWithFlip();
                Vector3 pos2 = w.transform.position;
                // A tween from the old to the new position starts only when the position actually
                // changed.
                if(pos1.x != pos2.x || pos1.y != pos2.y)
                {
                    w.worldThingMovement.StartTween(pos1, pos2);
                }
                
            }
        }
    }
    /// <summary>
    /// Same layout, but every tween is finished immediately so things snap into place.
    /// </summary>
    public void RefreshThingVisualPositionsInstantly()
    {
        RefreshThingVisualPositionsTween();
        for (int i = 0; i < worldThings.Count; i++)
        {
            WorldThing w = worldThings[i];
            if (w != null)
            {
                w.worldThingMovement.FinishTween();
            }
        }
    }

    /// <summary>
    /// Keeps the owner while any of its things remain. Otherwise, if exactly one other player has
    /// things here, that player becomes the owner. An empty circle or one shared by several players
    /// keeps its owner.
    /// </summary>
    public void RefreshOwner()
    {
        bool foundFriendlyThing = false;
        foreach (WorldThing w in worldThings)
        {
            if(worldManager.ThingNotNull(w) > 0)
            {
                if(w.player.id == player.id)
                {
                    foundFriendlyThing = true;
                    break;
                }
            }
        }

        if(foundFriendlyThing == false)
        {
            List<Player> encounteredPlayers = new List<Player>();
            foreach (WorldThing w in worldThings)
            {
                if (worldManager.ThingNotNull(w) > 0)
                {
                    if (encounteredPlayers.Contains(w.player) == false)
                    {
                        encounteredPlayers.Add(w.player);
                    }
                }
            }
            if(encounteredPlayers.Count == 1)
            {
                if (encounteredPlayers[0] != null)
                {
                    ChangeOwnerTo(encounteredPlayers[0]);
                }
            }
        }


    }
    /// <summary>
    /// In the editor, draws lines from the circle under the mouse to each of its neighbours.
    /// </summary>
    void OnDrawGizmos()
    {
        if (general != null)
        {
            if (general.worldUI.mouseWorldCircle == this)
            {
                Gizmos.color = Color.yellow;
                foreach (WorldCircle wc in adjecentCircles)
                {
                    Gizmos.DrawLine(transform.position, wc.transform.position);
                }
            }
        }
    }
    /// <summary>
    /// Turn-end bookkeeping: the animation speed returns to normal, the cooldown ticks down (e.g.
    /// 2, 1, 0, then -1, which means no cooldown), and each thing runs its own turn end. Ownership
    /// passes to the only player present, if that player differs from the owner, looking the player
    /// up in general.players by id.
    /// </summary>
    public void EndOfWorldActionphase()
    {
        animationSpeed = 1;

        if (attackDoolDown >= 0)
        {
            attackDoolDown--;
        }
        foreach (WorldThing wt in worldThings)
        {
            wt.EndOfWorldActionPhase();
        }
        List<int> encounteredPlayerIDs = new List<int>();
        foreach (WorldThing wt in worldThings)
        {
            if (encounteredPlayerIDs.Contains(wt.player.id) == false)
            {
                encounteredPlayerIDs.Add(wt.player.id);
            }
        }
        if (encounteredPlayerIDs.Count == 1)
        {
            if (encounteredPlayerIDs[0] != player.id)
            {
                ChangeOwnerTo(general.players[encounteredPlayerIDs[0]]);
            }
        }

        worldUI.ClearCircleMessagesForCircle(this);
    }
    /// <summary>
    /// Builds the circle's content. It computes the budget, clears old things, creates AI rewards,
    /// then either the local player's start thing or AI guards with tokens. It does nothing during
    /// loading, once content exists (unless alwaysCreate &gt; 0), or without an owner.
    /// </summary>
    public void GenerateContent(int alwaysCreate)
    {
        if (alwaysCreate > 0)
        {
            contentCreated = 0;
        }
        if (contentCreated > 0 || general.saving.loadingIsInProgress > 0)
        {
            return;
        }
        if (player == null)
        {
            return;
        }

        CalcBudgetFromDist();

        Clearcontent();

        if (player.isHumanPlayer <= 0)
        {
            //create rewards
            int purchasePlusToken = 0;
            // Outside treasure areas a recruit token may be added to the reward. With one recruit
            // token available, the counter must be a non-zero multiple of 3; when that happens the
            // counter resets to 0.
            if (circleInArea.area.isTreasureArea <= 0)
            {
                int availablePurchaseTokens = player.availableTokens.CountTokensOfCategory(TokenCategory.recruit) + player.recruitTokens.CountNonNulls();
                if (rewardsManager.recruitTokenFrequencyCounter > 0)
                {
                    if (rewardsManager.recruitTokenFrequencyCounter % (2 + availablePurchaseTokens) == 0)
                    {
                        purchasePlusToken = 1;
                        rewardsManager.recruitTokenFrequencyCounter = 0;
                    }
                }
            }
            // Reward rarity bonus: 1 normally, 2 in treasure areas, 3 in legendary treasure areas.
            int rarityPlusCount = 1;
            if (circleInArea.area.isTreasureArea > 0)
            {
                rarityPlusCount++;
                if (circleInArea.area.isLegendaryTreasureArea > 0)
                {
                    rarityPlusCount++;
                }
            }
            long rewardStrength = circleStrength;
            // One in four ordinary circles, chosen by (permaID + betterRewardCircleOffset) % 4 ==
            // 1, gets rewards valued at triple strength.
            if (IsSpecialCircle() <= 0 && ((permaID + worldManager.betterRewardCircleOffset) % 4) == 1)
            {
                rewardStrength = rewardStrength * 3;
            }
            rewardTokenList = rewardsManager.CreateBattleRewardTokenList(rewardsManager.CalcTokenValueFromBattleValue(rewardStrength), purchasePlusToken, rarityPlusCount, this);
            ReCreateRewardTokenVisuals();
        }
        // The AI owner's tokens are cleared and stats recomputed, so guard strength is measured
        // from a clean state.
        if (player.isHumanPlayer <= 0)
        {
            //Calculate AI Strength, 
            player.ClearAllTokensNoCalcStats();
            player.CalcStatsForThingTypesAndAbilities();
        }
        // Set before spawning, so calls made during creation see content as already created.
        contentCreated = 1;
        if (player == general.locallyControlledPlayer)
        {
            CreatePlayerCircleContent();
        }
        else
        {
            // When this setting is on, non-local circles stop after their rewards and get no
            // guards.
            if (general.dontCreateWorldCircleContent > 0)
            {
                return;
            }
            bool isRightNextToStartCircle = false;

            if (general.worldManager.startWorldCircle.adjecentCircles.Contains(this))
            {
                isRightNextToStartCircle = true;
            }
            // Starts at the world maximum; the quest giver and guard group cases below lower it.
            long maxThingsPerType = worldManager.maxCreaturesToSpawnInCircle;

            List<ThingType> guardTTs = new List<ThingType>();
            // A quest giver circle is guarded only by the quest giver's own type, one copy, and
            // its budget is raised to at least that type's base AI value.
            if(spawnQuestGiver != null)
            {
                guardTTs.Add(spawnQuestGiver.questGiverType.thingType);
                maxThingsPerType = 1;
                circleStrength = System.Math.Max(spawnQuestGiver.questGiverType.thingType.baseAIValue, circleStrength);
            }
            else
            {
                // One or more guard types are drawn at random, and exactly one next to the start
                // circle.
                int guardTypeCount = general.rnd.Range("GenerateContent", 1, 3);
                if(isRightNextToStartCircle)
                {
                    guardTypeCount = 1;
                }
                int guardTypeCountLeft = guardTypeCount;
                // Up to ten draws per wanted type; repeated types use up draws, so fewer distinct
                // types than requested can result.
                for (int i = 0; i < guardTypeCount * 10; i++)
                {
                    // Next to the start circle, the first game uses basic melee guards and later
                    // games use the non-basic start list. Elsewhere, battle types that want ranged
                    // guards use the ranged list.
                    List<ThingType> guardList = general.manageContent.circleGuards;

                    if (isRightNextToStartCircle && general.overWorldGamesStarted <= 1)
                    {
                        //bunch of basicMelee guards at the start
                        guardList = general.manageContent.circleGuardsBasicMelee;
                    }
                    else if (isRightNextToStartCircle && general.overWorldGamesStarted > 1)
                    {
                        //AI 2.O: Special non-basicmelee creatures for the world start position
                        guardList = general.manageContent.circleGuardsAdjecentToStartNonBasic;
                    }
                    else if(battleType.haveSomeRangedGuards > 0)
                    {
                        guardList = general.manageContent.circleGuardsRanged;
                        
                    }

                    ThingType tt = guardList[general.rnd.Range("GenerateContent", 0, guardList.Count)];
                    if (guardTTs.Contains(tt) == false)
                    {
                        guardTTs.Add(tt);
                        guardTypeCountLeft--;
                        if (guardTypeCountLeft <= 0)
                        {
                            break;
                        }
                    }
                }
                //ranged units should have a melee unit with them, usually
                if (guardTTs.Count == 1 && guardTTs[0].worldGuardNeedsMeleeCompanion > 0)
                {
                    // The melee companion is skipped next to the start circle, so a lone ranged
                    // guard stays alone there.
                    if (isRightNextToStartCircle == false)
                    {
                        ThingType meleeCompanion = general.defineThingTypes.GetMeleeCompanionForRangedUnit(guardTTs[0]);
                        if(meleeCompanion != null)
                        {
                            guardTTs.Add(meleeCompanion);
                        }
                        else
                        {
                            Debug.LogError("Get melee companion for " + guardTTs[0].technicalName + ": meleeCompanion null");
                        }
                    }
                }

                // Default group size follows the battle type's options with priority mass, then
                // small group, then boss.
                if(battleType.guardGroupTypes.Contains(GuardGroupType.mass))
                {
                    guardGroupType = GuardGroupType.mass;
                }
                else if (battleType.guardGroupTypes.Contains(GuardGroupType.smallGroup))
                {
                    guardGroupType = GuardGroupType.smallGroup;
                }
                else
                {
                    guardGroupType = GuardGroupType.boss;
                }

                // Away from the start, once the player has gained tokens, circles on even grid
                // rows (currentPos.y / 1000) roll 0 to 31. Below 10 they become bosses and below
                // 20 small groups, if the battle type allows it; other rolls keep the default.
                if(isRightNextToStartCircle == false && worldManager.playerHasGainedTokens > 0 && (currentPos.y / 1000) % 2 == 0)
                {
                    //throw die
                    int guardTypeRng = general.rnd.Range("GenerateContent", 0, 32);
                    if (guardTypeRng < 10 && battleType.guardGroupTypes.Contains(GuardGroupType.boss))
                    {
                        guardGroupType = GuardGroupType.boss;
                    }
                    else if (guardTypeRng < 20 && battleType.guardGroupTypes.Contains(GuardGroupType.smallGroup))
                    {
                        guardGroupType = GuardGroupType.smallGroup;
                    }
                    // Budgets above 20000 are forced back to small group, or else mass, when the
                    // battle type allows them.
                    if(circleStrength > 20000)
                    {
                        //9 units could exceed AI max strength
                        if(battleType.guardGroupTypes.Contains(GuardGroupType.smallGroup))
                        {
                            guardGroupType = GuardGroupType.smallGroup;
                        }
                        else if(battleType.guardGroupTypes.Contains(GuardGroupType.mass))
                        {
                            guardGroupType = GuardGroupType.mass;
                        }
                    }                    
                }
                // Turns the group type into a per-type count. Boss gives 1. Small group divides a
                // random roll among the types, e.g. 4 with 2 types gives 2 each. Mass spreads the
                // budget over the average type strength, e.g. 6000 / 1000 / 2 types + 1 = 4 each.
                switch(guardGroupType)
                {
                    case GuardGroupType.boss:
                        maxThingsPerType = 1;
                        break;
                    case GuardGroupType.smallGroup:
                        maxThingsPerType = general.rnd.Range("GenerateContent", 3, 5);
                        maxThingsPerType = LongMath.Clamp(maxThingsPerType / Mathf.Max(1, guardTTs.Count), 1, worldManager.maxCreaturesToSpawnInCircle);
                        break;
                    case GuardGroupType.mass:
                        long strengthTotalOnAverageLevel = 0;
                        foreach(ThingType tt in guardTTs)
                        {
                            strengthTotalOnAverageLevel += worldManager.CalcThingTypeStrengthWithTokens(tt, null);
                        }
                        strengthTotalOnAverageLevel = strengthTotalOnAverageLevel / Mathf.Max(1, guardTTs.Count);
                        maxThingsPerType = 1 + (int)(circleStrength / Mathf.Max(1, strengthTotalOnAverageLevel) / Mathf.Max(1, guardTTs.Count));
                        break;
                }
            }
            // Whatever path was taken, the count stays between 1 and the world maximum.
            maxThingsPerType = LongMath.Clamp(maxThingsPerType, 1, worldManager.maxCreaturesToSpawnInCircle);

            guardTypes.Clear();
            // Base types are replaced by the owner's own versions, which carry that player's
            // tokens and stats.
            foreach (ThingType tt in guardTTs)
            {
                guardTypes.Add(player.FindThingTypeByBaseThingType(tt));
            }
            CreateAIContentThings(maxThingsPerType, guardTypes);
            // Types that produced no thing, because the budget ran out first, are dropped so that
            // only present guards get tokens.
            for (int i = guardTypes.Count -1; i >= 0; i--)
            {
                ThingType guardT = guardTypes[i];
                bool hasThing = false;
                foreach(WorldThing w in worldThings)
                {
                    if(w.thing.thingType.id == guardT.id)
                    {
                        hasThing = true;
                        break;
                    }
                }
                if(hasThing == false)
                {
                    guardTypes.RemoveAt(i);
                }
            }
            //AI and guard TT tokens are here
            if (isRightNextToStartCircle == false || general.selectedAIDifficulty.id > 2 || IsSpecialCircle() > 0)
            {
                CreateRegularCircleAITokens(guardTypes);
            }
        }
    }

    /// <summary>
    /// Rebuilds guardTypes from the live non-human things, one entry per distinct type id.
    /// </summary>
    public void RefreshGuardTypesWithCurrentThings()
    {
        guardTypes.Clear();
        foreach (WorldThing w in worldThings)
        {
            if (general.manageMatch.ThingNotNull(w.thing) > 0)
            {
                if (w.thing.player.isHumanPlayer <= 0)
                {
                    int hasAlready = 0;
                    foreach(ThingType tt in guardTypes)
                    {
                        if(tt.id == w.thing.thingType.id)
                        {
                            hasAlready = 1;
                            break;
                        }
                    }
                    if(hasAlready <= 0)
                    {
                        guardTypes.Add(w.thing.thingType);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Chooses the battle type and then always the map. Start area circles adjacent to the start
    /// circle keep the default at index 0, and the goal circle gets the type at index 8. Ordinary
    /// circles and area guards draw a new type, while quest giver circles keep the default.
    /// </summary>
    public void ChooseBattleTypeAndMap()
    {
        battleType = manageContent.battleTypes[0];
        if (circleInArea.area == general.areaGenerator.startArea && adjecentCircles.Contains(general.worldManager.startWorldCircle))
        {
            //start circle
        }
        else
        {
            if (general.worldManager.goalCircle == this)
            {
                battleType = manageContent.battleTypes[8];
            }
            else
            {
                if (IsSpecialCircle() <= 0 || circleInArea.isAreaGuard > 0)
                {
                    BattleType newBT = general.defineBattleTypes.GetNextBattleType(this);
                    if (newBT != null)
                    {
                        battleType = newBT;
                    }

                    //reroll stronger battletypes for area guards on lower difficulties to make them a little easier to beat.

                    int rerolls = 100;
                    // On difficulty ids 0 and 1, area guards redraw up to 100 times while the
                    // type's strength factor is above 1000; any other circle leaves the loop at
                    // once.
                    while (rerolls > 0)
                    {
                        if(battleType.circleStrengthFactor > 1000 && circleInArea.isAreaGuard > 0 && general.selectedAIDifficulty.id <= 1)
                        {
                            rerolls--;
                            newBT = general.defineBattleTypes.GetNextBattleType(this);
                            if (newBT != null)
                            {
                                battleType = newBT;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (battleType == null)
                    {
                        Debug.LogError("cid " + permaID + " RefreshBattleTypeAndMap: battletype null");
                    }
                }
                else
                {
                    //special circle does not reroll battletype, so it does not have to look for it either.
                }
            }
        }
        mapName = general.mapImporter.SelectMapForWorldCircle(this);
    }
    /// <summary>
    /// Spawns up to countPerThingType things of each guard type. Strength is checked before every
    /// spawn, and it returns 1 as soon as strength reaches the budget. For example, with a 3000
    /// budget and things worth 1000, three are created and the fourth check stops. A full pass
    /// returns 0.
    /// </summary>
    int CreateAIContentThings(long countPerThingType, List<ThingType> guardTypes)
    {
        int hasQuestGiverToAdd = 0;
        if (spawnQuestGiver != null)
        {
            hasQuestGiverToAdd = 1;
        }
        int count = 0;
        foreach (ThingType tt in guardTypes)
        {
            
            for (int i = 0; i < countPerThingType; i++)
            {
                if (CalcPlayerStrength(player, 0) < circleStrength)
                {
                    Thing t = general.generateMap.CreateThing(0, 0, tt, player, this, 1, 0, 0, 0, 0, 0, -1, count);
                    count++;
                    // Only the first created thing becomes the quest giver; it is unlocked and
                    // receives its own token market.
                    if (hasQuestGiverToAdd > 0)
                    {
                        hasQuestGiverToAdd = 0;
                        t.worldThing.SetQuestGiver(spawnQuestGiver);
                        spawnQuestGiver.UnLock();
                        spawnQuestGiver.tokenMarket = general.manageTokenMarket.CreateNewTokenMarket(spawnQuestGiver.technicalName, spawnQuestGiver.questGiverType.marketRows, spawnQuestGiver.questGiverType.marketColumns);
                    }
                    // Non-guard things in hostile areas are flagged as hunters, which
                    // HasHunterThingsInit reports.
                    if (circleInArea.area.isHostileArea > 0 && circleInArea.isAreaGuard <= 0)
                    {
                        t.worldThing.isFromHunterCircle = 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
        }
        if (count <= 0 && Application.isEditor)
        {
            Debug.LogError("Didn't create any things for circle. Remainingcontentbudget: " + circleStrength);
        }
        return 0;
    }
    /// <summary>
    /// The local player's circle gets the race's first start thing, converted to the player's
    /// version; a human player without a king makes it the king.
    /// </summary>
    void CreatePlayerCircleContent()
    {
        ThingType tt = player.race.startThings[0].thingType; //only 1 startthing allowed for player
        tt = player.FindThingTypeByBaseThingType(tt);
        Thing t = general.generateMap.CreateThing(0, 0, tt, player, this, 1, 0, 0, 0, 0, 0, -1, 0);
        if(t != null)
        {
            if (player.isHumanPlayer > 0)
            {
                if (player.kings.Count <= 0)
                {
                    t.MakeKing();
                }
            }
        }
        else
        {
            Debug.LogError("CreatePlayerCircleContent: creating thing failed");
        }
    }
    /// <summary>
    /// Grows AI tokens on the guard types until their strength meets the budget. The list is first
    /// expanded with summonable and snake-body types; in the for loops, appended entries are
    /// scanned as well. Every type and ability is then reset to a random archetype with a shuffled
    /// token order, and a bounded loop adds or upgrades one token per iteration.
    /// </summary>
    void CreateRegularCircleAITokens(List<ThingType> tguards)
    {
        for (int i = 0; i < tguards.Count; i++)
        {
            ThingType tt = tguards[i];
            foreach (Ability a in tt.abilities)
            {
                if(a.summonBaseThingTypeID > 0 && a.aiIsAbledToCastThis > 0)
                {
                    ThingType summoned = player.FindThingTypeByBaseThingType(mg.thingTypes[(int)a.summonBaseThingTypeID]);
                    if (summoned != null)
                    {
                        tguards.Add(summoned);
                    }
                }
            }
        }

        for (int i = 0; i < tguards.Count; i++)
        {
            ThingType tt = tguards[i];
            if(tt.isSnakeHead > 0 && tt.snakeBodiesSpawnMax > 0)
            {
                ThingType summoned = player.FindThingTypeByBaseThingType(mg.thingTypes[(int)tt.snakeBodyThingID]);
                if (summoned != null)
                {
                    tguards.Add(summoned);
                }
                else
                {
                    Debug.LogError("CreateRegularCircleAITokens: " + tt.technicalName + " " + tt.id + "  issnakehead but can't find snakebody TT for player " + player.id);
                }
            }
        }

        foreach (ThingType tt in tguards)
        {
            if(Application.isEditor && tt.isBaseThingType > 0)
            {
                Debug.LogError("Guardtype is basethingtype");
            }
            // Old tokens are removed and a new archetype is drawn. The token ids are reordered
            // with a comparer that returns random results from UnityEngine.Random rather than
            // general.rnd.
            tt.tokenList.DeleteAllTokens(0);
            tt.currentArcheType = tt.thingTypeArchetypes[general.rnd.Range("CreateRegularCircleAITokens", 0, tt.thingTypeArchetypes.Count)];
            tt.doneCreatingArcheTypeTokens = 0;
            tt.shuffledTokenIDs = new List<TokenID>(tt.currentArcheType.tokenIDs);
            
            tt.shuffledTokenIDs.Sort(delegate (TokenID s1, TokenID s2)
            {
                return UnityEngine.Random.value.CompareTo(UnityEngine.Random.value);
            });
            foreach (Ability a in tt.abilities)
            {
                if (Application.isEditor && a.isBaseAbility > 0)
                {
                    Debug.LogError(tt.technicalName + " " + tt.id + "ability " + a.technicalName + " " + a.id + " is baseability");
                }
                a.tokenList.DeleteAllTokens(0);
                a.currentArcheType = a.abilityArchetypes[general.rnd.Range("CreateRegularCircleAITokens", 0, a.abilityArchetypes.Count)];
                a.doneCreatingArcheTypeTokens = 0;
                a.shuffledTokenIDs = new List<TokenID>(a.currentArcheType.tokenIDs);
                if(a.shuffledTokenIDs.Count > 1)
                {
                    a.shuffledTokenIDs.Sort(delegate (TokenID s1, TokenID s2)
                    {
                        return UnityEngine.Random.value.CompareTo(UnityEngine.Random.value);
                    });
                }
            }
        }
        // errorTimer caps the loop at 500 iterations. minTokenLevel is the level that tokens are
        // upgraded toward. levelUpsStaleCount counts fallback rounds since the last upgrade.
        int errorTimer = 500;
        int minTokenLevel = 0;
        int levelUpsStaleCount = 0;
        tokensToUpgrade.Clear();
        while (true)
        {
            errorTimer--;
            if (errorTimer < 0)
            {
                break;
            }
            if (CalcPlayerStrength(player, 0) >= circleStrength)
            {
                break;
            }
            int tokenPicked = 0;
            // First priority: one archetype token for the first type not yet done. A type is done
            // when it reaches maxNumberOfThingTokens or runs out of ids.
            foreach (ThingType tt in tguards)
            {
                if (tt.doneCreatingArcheTypeTokens <= 0)
                {
                    CreateThingArcheTypeToken(tt);
                    tokenPicked = 1;
                    if (tt.tokenList.CountNonNulls() >= tt.maxNumberOfThingTokens || tt.shuffledTokenIDs.Count < 1)
                    {
                        tt.doneCreatingArcheTypeTokens = 1;
                    }
                    break;
                }
            }

            if(tokenPicked <= 0)
            {
                // Second priority: one token for the first castable ability not done; abilities
                // stop at two tokens or when their ids run out.
                foreach (ThingType tt in tguards)
                {
                    foreach (Ability a in tt.abilities)
                    {
                        if (a.doneCreatingArcheTypeTokens <= 0 && a.aiIsAbledToCastThis > 0)
                        {
                            CreateAbilityArcheTypeToken(a);
                            tokenPicked = 1;
                            if (a.tokenList.CountNonNulls() >= 2 || a.shuffledTokenIDs.Count < 1)
                            {
                                a.doneCreatingArcheTypeTokens = 1;
                            }
                            break;
                        }
                    }
                    if (tokenPicked > 0)
                    {
                        break;
                    }
                }
            }
            if(tokenPicked <= 0)
            {
                // Third priority: upgrade the first levelled token that is below minTokenLevel and
                // not at its maximum level.
                foreach (TokenWithParent t in tokensToUpgrade)
                {
                    Token t2 = t.token;
                    if(t2.level < minTokenLevel)
                    {
                        if(t2.level < t2.tokenType.maxLevel)
                        {
                            t2.UpgradeNoCalcStats();
                            t.TriggerCalcStatsInParent(player);
                            levelUpsStaleCount = 0;
                            tokenPicked = 1;
                            break;
                        }
                    }
                }
            }
            // When nothing could be added or upgraded, the target level rises; more than three
            // such rounds since the last upgrade end the loop.
            if(tokenPicked <= 0)
            {
                minTokenLevel++;
                levelUpsStaleCount++;
                if(levelUpsStaleCount > 3)
                {
                    break;
                }
            }
        }
        if(Application.isEditor)
        {
            if(errorTimer <= 0)
            {
                Debug.LogError("Circle content generation ran out of errortimer. cid:  " + permaID + " strength: " + circleStrength);
            }
        }
        // Records the finished token state in this circle's map for the owner.
        aiTokenMaps[player.id].ReplaceMapWithPlayerTokens(player);
    }
    /// <summary>
    /// Pops the last shuffled id, creates its token and adds it to the type. Tokens with levels are
    /// queued for upgrades and the type's stats are recomputed for the owner. The id stays consumed
    /// even if adding fails; the return value is 1 only on success.
    /// </summary>
    int CreateThingArcheTypeToken(ThingType tt)
    {
        if (tt.shuffledTokenIDs.Count < 1)
        {
            Debug.LogError("Out of archetype id-s, shouldn't be reached");
            return 0;
        }
        TokenID tokenPicked = tt.shuffledTokenIDs[tt.shuffledTokenIDs.Count - 1];
        tt.shuffledTokenIDs.RemoveAt(tt.shuffledTokenIDs.Count - 1);
        TokenType t1 = mg.tokenTypes[(int)tokenPicked];
        Token t2 = manageTokens.CreateToken(t1);
        if (tt.tokenList.AddToken(t2) > 0)
        {            
            if (t2.tokenType.hasLevels > 0)
            {
                tokensToUpgrade.Add(new TokenWithParent(t2, TokenCategory.thingType, tt));
            }
            tt.CalcStatsWithTokens(player);
            return 1;
        }
        else
        {
            Debug.LogError("c " + permaID + " " + tt.technicalName + " " + tt.id + " can't get token, probably full! + " + t2.ToStringCustom());
        }
        return 0;
    }
    /// <summary>
    /// Same as CreateThingArcheTypeToken, but for an ability's token list; the stats are recomputed
    /// without a player.
    /// </summary>
    int CreateAbilityArcheTypeToken(Ability a)
    {
        if (a.shuffledTokenIDs.Count < 1)
        {
            Debug.LogError(a.technicalName + " ability is out of archetype id-s, shouldn't be reached");
            return 0;
        }
        TokenID tokenPicked = a.shuffledTokenIDs[a.shuffledTokenIDs.Count - 1];
        a.shuffledTokenIDs.RemoveAt(a.shuffledTokenIDs.Count - 1);
        TokenType t1 = mg.tokenTypes[(int)tokenPicked];
        Token t2 = manageTokens.CreateToken(t1);
        if (a.tokenList.AddToken(t2) > 0)
        {            
            if(t2.tokenType.hasLevels > 0)
            {
                tokensToUpgrade.Add(new TokenWithParent(t2, TokenCategory.ability, a));
            }
            a.CalcStatsWithTokens();
            return 1;
        }
        else
        {
            Debug.LogError("c " + permaID + " " + a.technicalName + " " + a.id + " can't get token, probably full! + " + t2.ToStringCustom());
        }
        return 0;
    }

    /// <summary>
    /// Sums p's strength here as count times per-type strength with tokens. For example, three
    /// things of a 400-strength type and one of 900 give 2100. The result is cached in
    /// playerStrengths, and is 0 when p has no things. AI tokens are applied first when
    /// assignTokens &gt; 0 and p is not human.
    /// </summary>
    public long CalcPlayerStrength(Player p, int assignTokens)
    {
        long pStrength = 0;

        //to avoid counting twins twice, we'll store what we've counted
        Dictionary<ThingType, int> existingThingTypesForP = new Dictionary<ThingType, int>();
        foreach (WorldThing w in worldThings)
        {
            if (w != null && w.player.id == p.id)
            {
                if (existingThingTypesForP.ContainsKey(w.thing.thingType))
                {
                    existingThingTypesForP[w.thing.thingType]++;
                }
                else
                {
                    existingThingTypesForP.Add(w.thing.thingType, 1);
                }
            }
        }
        if (existingThingTypesForP.Count > 0)
        {
            if (assignTokens > 0 && p.isHumanPlayer <= 0)
            {
                manageTokens.ApplyAITokensFromWorldCircleToPlayer(this, p);
            }
            foreach (KeyValuePair<ThingType, int> entry in existingThingTypesForP)
            {
                pStrength += entry.Value * general.worldManager.CalcThingTypeStrengthWithTokens(entry.Key, p);
            }
        }
        playerStrengths[p.id] = pStrength;
        return pStrength;
    }

    /// <summary>
    /// Returns the cached value from the last CalcPlayerStrength without recomputing; an invalid
    /// player logs and gives 0.
    /// </summary>
    public long GetPlayerStrength(Player p)
    {
        if(p == null || p.id < 0 || p.id >= playerStrengths.Count)
        {
            Debug.LogError("GetPlayerStrength: p invalid");
            return 0;
        }
        return playerStrengths[p.id];
    }

    /// <summary>
    /// Counts p's things on this circle by player id, skipping null entries.
    /// </summary>
    public int NumberOfPlayersUnits(Player p)
    {
        int count = 0;
        foreach (WorldThing w in worldThings)
        {
            if (w != null && w.player.id == p.id)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Collects the distinct types of p's things, then adds summonable and snake-body types as
    /// CreateRegularCircleAITokens does, but into a fresh list. Those lookups go through the
    /// circle's owner rather than p.
    /// </summary>
    public List<ThingType> GetAIUsefulThingTypesForTokens(Player p)
    {
        if(p == null)
        {
            Debug.LogError("GetAIUsefulThingTypesForTokens: p null");
            return new List<ThingType>();
        }
        if(p.isHumanPlayer > 0)
        {
            Debug.LogError("GetAIUsefulThingTypesForTokens: p.isHumanPlayer!");
            return new List<ThingType>();
        }

        List<ThingType> ttsList = new List<ThingType>();
        foreach (WorldThing w in worldThings)
        {
            if (w != null)
            {
                if (w.thing.player == p)
                {
                    if (!ttsList.Contains(w.thing.thingType))
                    {
                        ttsList.Add(w.thing.thingType);
                    }
                }
            }
        }
        for (int i = 0; i < ttsList.Count; i++)
        {
            ThingType tt = ttsList[i];
            foreach (Ability a in tt.abilities)
            {
                if (a.summonBaseThingTypeID > 0 && a.aiIsAbledToCastThis > 0)
                {
                    ThingType summoned = player.FindThingTypeByBaseThingType(mg.thingTypes[(int)a.summonBaseThingTypeID]);
                    if (summoned != null)
                    {
                        ttsList.Add(summoned);
                    }
                }
            }
        }
        for (int i = 0; i < ttsList.Count; i++)
        {
            ThingType tt = ttsList[i];
            if (tt.isSnakeHead > 0 && tt.snakeBodiesSpawnMax > 0)
            {
                ThingType summoned = player.FindThingTypeByBaseThingType(mg.thingTypes[(int)tt.snakeBodyThingID]);
                if (summoned != null)
                {
                    ttsList.Add(summoned);
                }
                else
                {
                    Debug.LogError("CreateRegularCircleAITokens: " + tt.technicalName + " " + tt.id + "  issnakehead but can't find snakebody TT for player " + player.id);
                }
            }
        }

        return ttsList;
    }
    /// <summary>
    /// Removes every thing with the default refreshOwner value, then destroys all child objects
    /// under worldThingsParent.
    /// </summary>
    public void Clearcontent()
    {
        for (int i = worldThings.Count - 1; i >= 0; i--)
        {
            WorldThing wt = worldThings[i];
            RemoveThing(wt);
        }
        worldThings.Clear();

        foreach (Transform child in worldThingsParent)
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Cooldown equals the difficulty's starting maximum plus each world token's modifier on the
    /// local player. It is clamped to at least 1 after every token, e.g. 4, then -2 gives 2, then
    /// -3 gives 1.
    /// </summary>
    public void SetAttackCooldownToMax()
    {
        attackDoolDown = general.selectedAIDifficulty.attackCooldownMaxStart;
        foreach(Token t in general.locallyControlledPlayer.worldTokens.tokens)
        {
            if(t != null)
            {
                if(t.tokenType.tokenCategory == TokenCategory.world)
                {
                    attackDoolDown = Mathf.Clamp(attackDoolDown + t.CalcAiWorldMoveCooldown(), 1, 1073741823);
                }
            }
        }
    }
    public void SetAttackCooldownToHunterValue()
    {
        // Hunter cooldown is half the maximum with a minimum of 2, e.g. 9 gives 4 and 3 gives 2,
        // before token modifiers.
        attackDoolDown = Mathf.Max(2, general.selectedAIDifficulty.attackCooldownMaxStart / 2);
        foreach (Token t in general.locallyControlledPlayer.worldTokens.tokens)
        {
            if (t != null)
            {
                if (t.tokenType.tokenCategory == TokenCategory.world)
                {
                    attackDoolDown = Mathf.Clamp(attackDoolDown + t.CalcAiWorldMoveCooldown(), 1, 1073741823);
                }
            }
        }
    }
    public int HasHunterThingsInit()
    {
        foreach (WorldThing wt in worldThings)
        {
            if (wt != null)
            {
                if (wt.isFromHunterCircle > 0)
                {
                    return 1;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// Starts from zero; token modifiers can only raise it, as the clamp keeps it at 0 or more.
    /// </summary>
    public void SetAttackCooldownToImmediate()
    {
        attackDoolDown = 0;
        foreach (Token t in general.locallyControlledPlayer.worldTokens.tokens)
        {
            if (t != null)
            {
                if (t.tokenType.tokenCategory == TokenCategory.world)
                {
                    attackDoolDown = Mathf.Clamp(attackDoolDown + t.CalcAiWorldMoveCooldown(), 0, 1073741823);
                }
            }
        }
    }
    public void RemoveAttackCoolDown()
    {
        // -1 means no cooldown; the badge shows the change at once.
        attackDoolDown = -1;
        RefreshCircleBadgeContentDontCreateNew();
    }
    public void NewRandomValue()
    {
        randomValue = general.rnd.Range("NewRandomValue", 0, 10000);
    }

    /// <summary>
    /// Assigning a quest giver updates the location badge and switches the terrain to the quest
    /// giver's terrain type; null only clears the giver and its badge.
    /// </summary>
    public void SetQuestGiver(QuestGiver questGiver)
    {
        spawnQuestGiver = questGiver;
        CreateOrDestroyQuestGiverLocationBadge();
        if (questGiver != null)
        {
            RefreshWithTerrainType(general.manageContent.terrainTypes[(int)spawnQuestGiver.questGiverType.terrainID]);
        }
    }

    /// <summary>
    /// Returns 0 once the circle's original guard has been defeated. Otherwise area guard circles
    /// and quest giver circles count as special.
    /// </summary>
    public int IsSpecialCircle()
    {
        if(circleInArea.originalGuardDefeated > 0)
        {
            return 0;
        }
        else
        {
            if(circleInArea.isAreaGuard > 0 || spawnQuestGiver != null)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Shows the tooltip only in world view, for discovered circles not owned by the local player,
    /// when no menu or UI element is in the way. The anchor is converted to screen coordinates with
    /// the main camera.
    /// </summary>
    public void ShowHoverTooltip()
    {
        if (general.viewID != ViewID.world)
        {
            return;
        }
        if(discovered <= 0 || manageUI.AnyInGameMenuOrWorldMenuIsOpen() > 0 || toolTipLocation == null
            || general.graphicRaycastManager.AnythingIsUnderRayForBattleView() > 0)
        {
            return;
        }
        if(player == general.locallyControlledPlayer)
        {
            return;
        }
        Vector3 toolTipScreenPos = Camera.main.WorldToScreenPoint(this.toolTipLocation.transform.position);
        worldUI.ShowCircleToolTip(toolTipScreenPos.x, toolTipScreenPos.y, this);
    }

    /// <summary>
    /// Every thing faces the mouse. Things whose player's diplomacy value toward the local player
    /// is 0 or less play attacking within one world unit of the mouse, and moving otherwise.
    /// </summary>
    public void UpdateWorldThingAnimationsAndFlip()
    {
        foreach (WorldThing wt in worldThings)
        {
            if (worldManager.ThingNotNull(wt) > 0)
            {
                wt.FlipTowards(general.worldUI.mouseWorldPosVector2);
                if (wt.thing.player.diplomacy[general.locallyControlledPlayer.id] <= 0)
                {
                    if (Vector2.Distance(wt.transform.position, general.worldUI.mouseWorldPosVector2) < 1)
                    {
                        wt.worldThingAnimation.SetManualAnimation("attacking");
                    }
                    else
                    {
                        wt.worldThingAnimation.SetManualAnimation("moving");
                    }
                }
            }
            
        }
    }
    /// <summary>
    /// The countdown pauses while a world menu is open; when it expires the circle appears with a
    /// sound. Each frame then closes 5% of the gap to the target scale, and it snaps to the target,
    /// refreshing the badge, once within 0.05.
    /// </summary>
    void UpdateSpawnSlowly()
    {
        if(general.worldUI.AnyWorldMenuIsOpen() <= 0)
        {
            if (hasBeenShown <= 0)
            {

                timeUntilShow -= Time.deltaTime;
                if (timeUntilShow <= 0)
                {
                    visualGroup.SetActive(true);
                    hasBeenShown = 1;
                    general.manageSound.PlaySoundInWorldRandom(general.manageSound.spawnTerrain, currentPos, 0);
                }
            }
        }
        if (hasBeenShown > 0)
        {
            if (visualScale < visualScaleTarget)
            {
                visualScale += (visualScaleTarget - visualScale) * 0.05f;
                if (Mathf.Abs(visualScale - visualScaleTarget) < 0.05f)
                {
                    visualScale = visualScaleTarget;
                    RefreshCircleBadgeContentDontCreateNew();
                }
                visualGroup.transform.localScale = new Vector3(visualScale, visualScale, 1);
            }
        }
    }
    /// <summary>
    /// Destroys old reward visuals and builds one per non-null reward token, placed in five columns
    /// by CreateRewardTokenVisual.
    /// </summary>
    public void ReCreateRewardTokenVisuals()
    {
        foreach(RewardTokenVisual r in rewardTokenVisuals)
        {
            Destroy(r.gameObject);
        }
        rewardTokenVisuals.Clear();

        if(rewardTokenList.CountNonNulls() <= 0)
        {
            return;
        }

        int count = 0;
        int thingsPerRow = 5;
        foreach (Token t in rewardTokenList.tokens)
        {
            if (t != null)
            {
                count = CreateRewardTokenVisual(count, thingsPerRow, t);
            }
        }
    }
    /// <summary>
    /// Places the count-th token and returns count + 1. For example, count 6 lands in column 1, row
    /// 1: one width left of the parent and half a width up.
    /// </summary>
    int CreateRewardTokenVisual(int count, int thingsPerRow, Token t)
    {
        float x = worldCircleTokensParent.transform.position.x + ((count % thingsPerRow - (2)) * worldManager.thingWidth);
        float y = worldCircleTokensParent.transform.position.y + (count / thingsPerRow * 0.5f * worldManager.thingWidth);
        Vector3 pos = new Vector3(x, y);
        GameObject g = Instantiate(worldCircleTokenPrefab, pos, Quaternion.identity, worldCircleTokensParent.transform);
        RewardTokenVisual r = g.GetComponent<RewardTokenVisual>();
        r.Init(t, this, count);
        rewardTokenVisuals.Add(r);
        r.worldCircle = this;
        count++;
        return count;
    }

    /// <summary>
    /// Re-points every objective that references this circle to c. Mismatches and nulls are only
    /// logged, and this circle's list is emptied either way.
    /// </summary>
    public void MoveAllQuestObjectivesTo(WorldCircle c)
    {
        foreach (QuestObjective qo in questObjectives)
        {
            if (qo != null)
            {
                if(qo.worldCircle == this)
                {
                    qo.MarkWorldCircle(c);
                }
                else
                {
                    Debug.LogError("MoveAllQuestObjectivesTo: qo.worldcircle is not this!. cid: " + permaID + " qo: " + qo.name + " " + qo.description + " " + qo.quest.questGiver.qGNames.name);
                }
            }
            else
            {
                Debug.LogError("MoveAllQuestObjectivesTo: qo null. cid: " + permaID);
            }
        }
        questObjectives.Clear();
        RefreshCircleBadgeContentDontCreateNew();
    }

    /// <summary>
    /// Returns 1 if any thing here belongs to a human player.
    /// </summary>
    public int HasHumanPlayerThingsInIt()
    {
        foreach (WorldThing wt in worldThings)
        {
            if (wt.thing.player.isHumanPlayer > 0)
            {
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Hides only the ring that matches the circle's current guard status: the area guard ring
    /// until the original guard is defeated, the regular ring after.
    /// </summary>
    void HideSelected()
    {
        if(circleInArea.isAreaGuard > 0 && circleInArea.originalGuardDefeated <= 0)
        {
            selectionAreaGuard.SetActive(false);
        }
        else
        {
            selectionRegular.SetActive(false);
        }
    }
    /// <summary>
    /// The goal circle always shows the goal highlight instead of a selection ring. Other circles
    /// show the area guard ring until the original guard is defeated, then the regular ring.
    /// </summary>
    void ShowSelected()
    {
        if(worldManager != null)
        {
            if (worldManager.goalCircle != null)
            {
                if (worldManager.goalCircle.permaID == this.permaID)
                {
                    selectionAreaGuard.SetActive(false);
                    goalHighlight.SetActive(true);
                    return;
                }
            }
        }
        goalHighlight.SetActive(false);
        if (circleInArea.isAreaGuard > 0 && circleInArea.originalGuardDefeated <= 0)
        {
            selectionAreaGuard.SetActive(true);
        }
        else
        {
            selectionRegular.SetActive(true);
        }
    }
    public void ShowAreaGuardVisual()
    {
        areaGuardHighLight.SetActive(true);
        if(discovered <= 0)
        {
            undiscoveredAreaGuardObject.SetActive(true);
        }
    }
    public void HideAreaGuardVisual()
    {
        if (areaGuardHighLight)
        {
            areaGuardHighLight.SetActive(false);
        }
        if (undiscoveredAreaGuardObject)
        {
            undiscoveredAreaGuardObject.SetActive(false);
        }
    }
    /// <summary>
    /// Highlights are briefly switched on while their sorting orders are written, and all four end
    /// up inactive. The order is -y * 10 rounded down plus 2, e.g. y 2.35 gives -24 + 2 = -22.
    /// </summary>
    void RefreshSortingOrdersAndHideHighlights()
    {
        selectionRegular.SetActive(true);
        areaGuardHighLight.SetActive(true);
        selectionAreaGuard.SetActive(true);
        goalHighlight.SetActive(true);

        int baseOrder = Mathf.FloorToInt(-transform.position.y * 10);

        int offset = 2;
        selectionRegularFrontSpriteRenderer.sortingOrder = baseOrder + offset;
        selectionAreaGuardFrontSpriteRenderer.sortingOrder = baseOrder + offset;
        areaGuardHighLightFrontSpriteRenderer.sortingOrder = baseOrder + offset;
        goalHighlightFrontSpriteRenderer.sortingOrder = baseOrder + offset;

        selectionRegular.SetActive(false);
        areaGuardHighLight.SetActive(false);
        selectionAreaGuard.SetActive(false);
        goalHighlight.SetActive(false);
    }

    public void ShowGoalHighLight()
    {
        goalHighlight.SetActive(true);
    }
    /// <summary>
    /// Undoes a booking. With refundRep &gt; 0 the reputation price is given back through the quest
    /// giver, and the booking fields are reset. It does nothing if no help is booked.
    /// </summary>
    public void CancelHelpInBattle(int refundRep = 1)
    {
        if(markedToHelpInBattle > 0)
        {
            if(refundRep > 0)
            {
                if(questGiverWhoHelpsInBattle != null)
                {
                    questGiverWhoHelpsInBattle.ChangePlayerRep(repCostOfHelpInBattle);
                }
            }
            markedToHelpInBattle = 0;
            questGiverWhoHelpsInBattle = null;
            repCostOfHelpInBattle = 0;
            RefreshCircleBadgeContentDontCreateNew();
        }
    }
    /// <summary>
    /// Books help for the next battle at the given reputation price; a null quest giver is
    /// rejected.
    /// </summary>
    public void MarkToHelpInNextBattle(QuestGiver qg, int price)
    {
        if(qg == null)
        {
            Debug.LogError("MarkToHelpInNextBattle: qg null");
            return;
        }
        markedToHelpInBattle = 1;
        questGiverWhoHelpsInBattle = qg;
        repCostOfHelpInBattle = price;
        RefreshCircleBadgeContentDontCreateNew();
    }
    /// <summary>
    /// Returns the quest giver of the first thing that has one and is not dead, or null.
    /// </summary>
    public QuestGiver FindFirstAliveQuestGiver()
    {
        foreach (WorldThing w in worldThings)
        {
            if (w.questGiver != null)
            {
                if (w.questGiver.dead <= 0)
                {
                    return w.questGiver;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// While hovering over a fully spawned non-human circle with sound enabled, this plays the
    /// first thing's "selected" sound. It plays after 0.2 seconds of hover and at most once every 5
    /// seconds of app time.
    /// </summary>
    public void CheckToPlayResponseSound()
    {
        if (general.loadSounds <= 0 || general.soundSetting <= 0 || player.isHumanPlayer > 0 || visualScale < visualScaleTarget)
        {
            return;
        }
        hoverDuration += Time.deltaTime;
        if (general.appRunTime >= (lastResponseSoundMoment + 5) && hoverDuration > 0.2f)
        {
            foreach (WorldThing wt in worldThings)
            {
                if (wt != null)
                {

                    lastResponseSoundMoment = general.appRunTime;
                    general.manageSound.PlaySoundOnScreenRandom(wt.thing.thingType.thingSoundSet.selected, 0, 0);
                    return;
                }
            }
        }
    }
}
