using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Many int fields here act as flags that count as set when greater than 0 and unset at 0 or below,
/// and most gameplay amounts (hp, damage, positions, factors) are integers scaled by 1000 so the
/// simulation avoids floating point.
/// </summary>
public class Thing : MonoBehaviour
{
    /// <summary>
    /// Manager references, all filled in Awake from the object tagged "Manager"; several are read
    /// from General's fields and the rest through GetComponent on that same object.
    /// </summary>
    private General general;
    private ManageContent manageContent;
    private ManageMatch manageMatch;
    private Net net;
    private ManageOrders manageOrders;
    private GenerateMap generateMap;
    private ManageUI manageUI;
    private ManageSound manageSound;
    private LocalizationManager localizationManager;
    private ManageCursors manageCursors;
    private ManageSelection manageSelection;
    private ManagePhases managePhases;
    private ManagePopups managePopups;
    private ManageHotkeys manageHotkeys;

    public GameObject bossIconPrefab;

    private TransformMover transformMover;
    /// <summary>
    /// Simulation position in integer thousandths; dividing by 1000 gives Unity units, and drawing
    /// code also scales y by general.angleY / 1000.
    /// </summary>
    public V2Int currentPos = new V2Int(0, 0);

    private List<Orb> orbs = new List<Orb>();
    
    public Movement movement;
    /// <summary>
    /// Waypoints of the current path; IsCertainlyMovingToAnotherCircleOrCircleAreaForAI treats more
    /// than one entry as a long move, and OnDrawGizmos draws the path.
    /// </summary>
    public List<V2Int> movementList = new List<V2Int>();
    public ThingAnimations thingAnimations;
    public Shooting shooting;
    public MouseOverChecker mouseOverChecker;
    public ThingOrders thingOrders;
    public SnakeThing snakeThing;
    public ThingQuests thingQuests;
    public WallSpriteChooser wallSpriteChooser;
    private ThingMaterialID thingMaterialID;

    public GameObject visualGroup;
    public GameObject visual;
    public GameObject shadow;
    private GameObject ownerSprite;
    public GameObject kingPointerObject;

    private GameObject selectionObject;

    public SpriteRenderer abilityStickSpellRenderer;

    public PolygonCollider2D polygonCollider2D;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer shadowRenderer;
    public Vector3 shadowInitialPosition;
    private SpriteRenderer ownerSpriteRenderer;
    public SpriteRenderer bossAuraSpriteRenderer;

    /// <summary>
    /// Only the flame and freeze particles are dropped here, in DestroyDetailed when a corpse is
    /// created.
    /// </summary>
    public DroppableParticles droppableFlameParticles;
    public DroppableParticles droppableFreezeParticles;
    public DroppableParticles droppableStunParticles;

    public V2Int knockBackTargetPos = new V2Int(0, 0);
    public List<Thing> noTargetSpawnedThings = new List<Thing>();

    private GameObject unspawnIcon;

    public GameObject selectFlashPrefab;
    public Material flashMaterial;
    public Material flashHealMaterial;

    public AudioSource audioSource;

    public GameObject abilityEffectsGroup;
    public GameObject burningParticlesPrefab;
    public GameObject frozenParticlesPrefab;
    public GameObject stunParticlesPrefab;

    public Sprite selectionCircleGround;
    public Sprite selectionCircleGround192;
    private Sprite selectionCircleGroundInUse;
    private GameObject abilityRangeVisual;

    /// <summary>
    /// Recomputed by CalcRealSpeed; 0 for immobile or rooted things.
    /// </summary>
    public int realSpeed = 0;
    public int realMovementRange = 0;
    /// <summary>
    /// Set in RegenerateHealth as naturalRegen scaled by regenFactor.
    /// </summary>
    public int realRegen = 0;
    /// <summary>
    /// Multiplier on incoming damage out of 1000, rebuilt from ability effects by
    /// CalcArmorAndDamageReduction and applied in GetDamageAmount.
    /// </summary>
    public int damageTakeFactor = 0;
    /// <summary>
    /// Visual-only offset in Unity units set by GetVisuallyKnockedBack and shrunk every frame by
    /// UpdateVisualKnockBack; the simulation position is not touched.
    /// </summary>
    public Vector2 visualKnockBack = new Vector2(0f, 0f);
    /// <summary>
    /// Every effect that sits in positiveAbilityEffects or negativeAbilityEffects is also in this
    /// list; GainAbilityEffect and RemoveAbilityEffect keep the three lists in step.
    /// </summary>
    public List<AbilityEffect> abilityEffects = new List<AbilityEffect>();
    public List<AbilityEffect> negativeAbilityEffects = new List<AbilityEffect>();
    public List<AbilityEffect> positiveAbilityEffects = new List<AbilityEffect>();
    public List<Thing> transportingThings = new List<Thing>();

    private TextBubble countDownTextBubble;

    /// <summary>
    /// Set in Awake to GetComponent&lt;Thing&gt;(), which returns the first Thing on this
    /// GameObject, and many methods use it interchangeably with this.
    /// </summary>
    public Thing thing;
    /// <summary>
    /// Counts down by net.dTime while a damage or heal flash is showing; when it equals
    /// removeFlashTimerOffValue (-9999 after Awake) no flash is pending.
    /// </summary>
    public int removeFlashTimer = 0;
    public int removeFlashTimerOffValue = 0;
    public int selectedStatus = 0;
    public int checkForFreePlaceTimer = 0;
    public Color defaultSpriteColor = Color.white;
    public int delayBeforeKnockback = 0;
    public int unSpawnDelay = 0;
    public int rallyToMeCoolDown = 0;
    /// <summary>
    /// Set by SilenceAlliesTextsInCircle, reduced by net.dTime in CustomUpdate and reset to -1000.
    /// </summary>
    private int noTextBubblesDelay = 0;

    public Thing transportedBy;
    public GameObject prefSleepingZ;

    /// <summary>
    /// Set to 1 only by MarkForBeingDestroyed; ThingIsNull and ThingNotNull treat a thing with this
    /// set as absent even before its GameObject is gone.
    /// </summary>
    public int hasBeenDestroyed = 0;
    private int castingFramesToPlay = 0;
    public ThingType thingType;
    
    private int greetingDone = 0;

    /// <summary>
    /// Becomes 1 at the end of InitForBattle and 0 in UnInitForBattle; Update does nothing while it
    /// is 0.
    /// </summary>
    public int initForBattleDone = 0;

    /// <summary>
    /// Set to 10 by InitForBattle and spent by RegenerateHealth only in overworld mode.
    /// </summary>
    public int overworldRegensRemaining = 0;

    public int hoverStatus = 0;

    public int moveFactor = 0;
    public int regenMultiplier = 0;
    public int harvestableGrowthFactor = 0;
    
    /// <summary>
    /// Set to 1 in InitForBattle and 0 in Reset.
    /// </summary>
    public int facingDirection;
    private int horisontalDif;

    /// <summary>
    /// Degrees of sprite tilt that TweenVisuals eases back to 0 each frame.
    /// </summary>
    public float visualRotation = 0f;
    public float visualScale = 0;
    public float targetVisualScale = 0;

    /// <summary>
    /// Current and maximum health in thousandths; the health bar and details text divide by 1000.
    /// </summary>
    public long hp = 0;
    public long hpMax = 0;
    /// <summary>
    /// Damage per attack-retry period, filled by CalcDps from damage and
    /// thingType.attackRetryTimer.
    /// </summary>
    public long dps = 0;

    private int isIdle = 0;
    /// <summary>
    /// Sum of net.dTime over all CustomUpdate calls since creation.
    /// </summary>
    public int totalTimeExisted = 0;
    public Circle circle;
    public Player player;
    public int aiTempValueSort = 0;

    /// <summary>
    /// Starts at a random value from general.rnd in Reset and drops by at least 1 each CustomUpdate
    /// that is not in knockback.
    /// </summary>
    public int coolDown = 0;

    private int moveDistance = 0;
    private int timeAdjustedRealSpeed = 0;
    public int moveAgainToTargetTimer = 0;

    public Thing lastThingThatAppliedPoison = null;
    public Thing lastThingThatAppliedBurn = null;

    /// <summary>
    /// Kept in step with player.kings by MakeKing and RemoveKingStatus.
    /// </summary>
    public int isKing = 0;
    public int beingKnockedBack = 0;
    public int timer60Step = 0;
    public int quickTimer = 0;
    /// <summary>
    /// Damage per attack after ability-effect multipliers, rebuilt by CalcDamage.
    /// </summary>
    public long damage = 0;
    /// <summary>
    /// These factors are out of 1000, where 1000 means unchanged; Reset sets each to 1000.
    /// </summary>
    public int regenFactor = 0;
    public int lifeInsuranceFactor = 0;
    public int fireDamageFactor = 0;
    public int freezeFactorFactor = 0;
    public int poisonDamageFactor = 0;
    public int terrainPenaltyFactor = 0;
    public int speedingUpMultiplier = 0;

    /// <summary>
    /// Spawn and pop scale out of 1000; TweenVisuals moves it towards effectScaleTarget and scales
    /// visualGroup by effectScale / 1000.
    /// </summary>
    public int effectScale = 0;
    public int effectScaleTarget = 0;
    /// <summary>
    /// Scale of visualGroup captured in Awake; the MostDefault copy is never changed so Reset can
    /// restore the per-thing copy from it.
    /// </summary>
    public Vector3 visualLocalScaleOriginalForThisThing;
    public Vector3 visualLocalScaleOriginalMostDefault;

    public int certainPosIsSet = 0;
    /// <summary>
    /// Each Thing takes the next number after manageMatch.lastAssignedThingPermaId in Awake.
    /// </summary>
    public int permaId;

    public Player playerThatAppliedBurnOrPoison;
    public int lastLevelDurationWhereWeWereNotIdle = 0;
    public Thing focusFireTarget;
    public V2Int attackMoveDestination = new V2Int(0, 0);
    public int holdPosition = 0;

    public int terraformCountDown = -1;
    private int terraFormParticlesCreated = 0;
    /// <summary>
    /// Filled only on the first lethal hit in TakeDamage, so later hits on an already dead thing do
    /// not replace who got the kill.
    /// </summary>
    public DestroyDetailedData firstCaseOfBeingDestroyedDetailed = null;

    public float arriveMomentVisual = 0;
    private float highLightHideTimer;
    public GameObject tutorialHighLightObject;

    public int needsOrdersLocal = 0;
    public V2Int certainPos = new V2Int(0, 0);

    public int aiOrdersGiven = 0;
    /// <summary>
    /// Set by TakeDamage and cleared in NewRound after the regeneration check reads it.
    /// </summary>
    public int tookDamageLastRound = 0;
    /// <summary>
    /// Recomputed by UpdateVisibility each CustomUpdate from effects with makeTargetInvisible.
    /// </summary>
    public int isInvisible = 0;

    /// <summary>
    /// Lock step id at the moment InitForBattle ran.
    /// </summary>
    public int spawnLockStep = 0;
    public int lastTurnMining = 0;
    public StatRecorder statRecorder;
    /// <summary>
    /// Attacks left this round, refilled from thingType.nrOfAttacks by RestoreNumberOfAttacks;
    /// attackRetryTimer must be 0 or below before the next one.
    /// </summary>
    public int nrOfAttacks = 0;
    private int attackRetryTimer = 0;
    private int attackRetryTimerMax = 0;
    public WorldThing worldThing;
    /// <summary>
    /// -1 after Reset means no snake head; a snake head stores its own permaId here.
    /// </summary>
    public int snakeHeadPermaID = 0;
    /// <summary>
    /// Holds the wasBought flag when InitForWorld postpones InitForBattle, and Reset clears it.
    /// </summary>
    private int wasBought = 0;

    public int neutralWillNotJoinOtherCircles = 0;
    
    // used for optimization
    public int longestShootRangeForAI = 0;
    /// <summary>
    /// Filled by CalcStatsForAI each NewRound from health and the strongest damage option.
    /// </summary>
    public long attackPotentialForAI = 0;

    /// <summary>
    /// The health bar objects are created on first need in UpdateHealthBar and afterwards only
    /// shown or hidden.
    /// </summary>
    private GameObject healthBarGroup;
    public GameObject healthBarPrefab;
    private HealthBarSegmented healthBarSegmented;

    public List<Ability> abilities = new List<Ability>();
    /// <summary>
    /// The ability the local player is about to aim; set through SetLocalOrderingAbility so the
    /// shooting icon stays in step.
    /// </summary>
    public Ability localOrderingAbility;
    public Mine currentMine;

    public int prePlacedOnMap;
    public int mapFilePlayerID;
    public int prePlacedThingHasBeenGivenToPlayer;
    /// <summary>
    /// -1 means no allied death was recorded this round; RecordClosestDeathToOtherThings keeps the
    /// smallest distance.
    /// </summary>
    public int lastRoundClosestAllyDeathDist = -1;

    public Transform createParticlesParent;
    public GameObject createParticlesPref;
    public GameObject ownerSpritePref;
    public GameObject selectionObjectPref;
    public GameObject selectionHostileObjectPref;
    public GameObject selectionAlliedObjectPref;
    public GameObject healthBarObjectPref;
    public GameObject abilitRangeVisualPref;
    public GameObject idleIconPref;
    public GameObject unspawnIconPref;
    public GameObject tutorialHighlightObjectPref;
    public GameObject fireWallSpriteReplacementPref;
    public GameObject bossMarkerPrefab;
    public GameObject bossMarkerObject;
    private GameObject fireWallSpriteReplacement;
    public GameObject rangeTargetObject;

    /// <summary>
    /// Seconds the thing has stayed selected; MouseMovementInput ignores the target key until it
    /// reaches 0.1 so the selecting click is not also taken as an order.
    /// </summary>
    private float haveBeenSelectedTime = new float();
    public OrderingMode orderingMode;

    /// <summary>
    /// Set once a shift-queued move has been added, so a later plain click only ends the queue.
    /// </summary>
    public int newShiftMovesHaveBeenAddedSinceGotSelected;

    /// <summary>
    /// Seconds left before another "immune" label may be shown; the maximum, set to 3 in Awake,
    /// throttles GainAbilityEffect feedback.
    /// </summary>
    private float lastImmuneMessageTimer = 0;
    private float lastImmuneMessageTimerMax;

    /// <summary>
    /// Product of all movement speed factors of current effects, out of 1000, used by
    /// CalcRealSpeed.
    /// </summary>
    private int abilityEffectSpeedFactor;
     
    /// <summary>
    /// Runs once per instance before any init call, so it must leave the thing in the reset state
    /// that InitForWorld expects.
    /// </summary>
    void Awake()
    {
        // Needs exactly one GameObject tagged "Manager" carrying General, ManageSelection,
        // ManagePhases, ManagePopups and ManageHotkeys; a missing one fails here or later.
        GameObject managerObject = GameObject.FindGameObjectWithTag("Manager");
        general = managerObject.GetComponent<General>();
        manageContent = general.manageContent;
        manageMatch = general.manageMatch;
        net = general.net;
        manageOrders = general.manageOrders;
        localizationManager = general.localizationManager;
        generateMap = manageMatch.generateMap;
        manageUI = general.manageUI;
        manageSound = general.manageSound;
        manageCursors = general.manageCursors;
        manageSelection = managerObject.GetComponent<ManageSelection>();
        managePhases = managerObject.GetComponent<ManagePhases>();
        managePopups = managerObject.GetComponent<ManagePopups>();
        manageHotkeys = managerObject.GetComponent<ManageHotkeys>();

        thing = GetComponent<Thing>();

        audioSource = GetComponent<AudioSource>();

        // The prefab must contain children named VisualGroup, Visual, Shadow and
        // AbilityEffectsGroup; Transform.Find returns null for a missing one and the .gameObject
        // access then throws.
        visualGroup = transform.Find("VisualGroup").gameObject;
        visual = visualGroup.transform.Find("Visual").gameObject;
        shadow = visualGroup.transform.Find("Shadow").gameObject;

        spriteRenderer = visual.GetComponent<SpriteRenderer>();
        shadowRenderer = shadow.GetComponent<SpriteRenderer>();
        shadowInitialPosition = shadow.transform.localPosition;
        abilityEffectsGroup = visualGroup.transform.Find("AbilityEffectsGroup").gameObject;
        
        movement = GetComponent<Movement>();
        shooting = GetComponent<Shooting>();
        thingOrders = GetComponent<ThingOrders>();
        snakeThing = GetComponent<SnakeThing>();
        thingQuests = GetComponent<ThingQuests>();
        thingAnimations = GetComponent<ThingAnimations>();
        mouseOverChecker = GetComponent<MouseOverChecker>();
        // Both Init calls must come before Reset, which calls thingOrders.Reset.
        mouseOverChecker.Init(general);
        thingOrders.Init(general);

        defaultSpriteColor = Color.white;

        // Copies the prefab's scale into a new Vector3, and the MostDefault copy keeps it for
        // every later Reset.
        visualLocalScaleOriginalForThisThing = new Vector3(this.visualGroup.transform.localScale.x, 
            visualGroup.transform.localScale.y, visualGroup.transform.localScale.z);
        visualLocalScaleOriginalMostDefault = visualLocalScaleOriginalForThisThing;
        
        // Reads then writes the match counter, so ids rise by one per created Thing.
        this.permaId = manageMatch.lastAssignedThingPermaId + 1;
        manageMatch.lastAssignedThingPermaId = this.permaId;
        // Must be set before Reset, which copies this sentinel into removeFlashTimer.
        removeFlashTimerOffValue = -9999;
        lastImmuneMessageTimerMax = 3f;
        Reset();
    }
    
    /// <summary>
    /// Returns every per-battle field to its default; runs from Awake and from ActualDestroy just
    /// before the GameObject is destroyed. Several fields are first zeroed and then given their
    /// real defaults further down, so the later assignments are the ones that hold.
    /// </summary>
    private void Reset()
    {
        // Takes the thing out of player.kings when a player is already set, then clears the flag.
        RemoveKingStatus();
        ShowVisual();
        // Restores both the stored per-thing scale and the live scale from the untouched default
        // captured in Awake.
        this.visualLocalScaleOriginalForThisThing = new Vector3(visualLocalScaleOriginalMostDefault.x, visualLocalScaleOriginalMostDefault.y, visualLocalScaleOriginalMostDefault.z);
        visualGroup.transform.localScale = visualLocalScaleOriginalForThisThing;
        
        Destroy(kingPointerObject);
        
        ResetVisualKnockBack();
        RemoveDeadProjectiles();

        thingOrders.Reset();

        localOrderingAbility = null;

        haveBeenSelectedTime = 0;
        newShiftMovesHaveBeenAddedSinceGotSelected = 0;
        
        if (spriteRenderer != null)
        {
            UpdateVisualWithHorisontal(0);
        }

        // Walks backwards because RemoveAbilityEffect removes the entry from abilityEffects, which
        // would shift any later index; each removal also recomputes factors and undoes HP changes.
        for (int i = abilityEffects.Count - 1; i >= 0; i--)
        {
            RemoveAbilityEffect(abilityEffects[i]);
        }
        realSpeed = 0;
        realRegen = 0;
        damageTakeFactor = 0;
        removeFlashTimer = removeFlashTimerOffValue;
        selectedStatus = 0;
        checkForFreePlaceTimer = 0;
        delayBeforeKnockback = 0;
        unSpawnDelay = 0;
        rallyToMeCoolDown = 0;
        noTextBubblesDelay = 0;
        if (orbs != null) { orbs.Clear();}
        
        
        transportedBy = null;
        
        aiOrdersGiven = 0;

        hoverStatus = 0;
        horisontalDif = 0;
        dps = 0;
        isIdle = 0;
        lastRoundClosestAllyDeathDist = -1;

        abilityEffectSpeedFactor = 0;
        moveFactor = 0;
        regenMultiplier = 0;
        harvestableGrowthFactor = 0;
        facingDirection = 0;
        visualRotation = 0;
        visualScale = 0;
        targetVisualScale = 0;
        // 1000 is one displayed health point; RefillHPAtStartOfBattleWithTokens sets the real
        // value later.
        hp = 1000;
        coolDown = 0;
        movementList.Clear();
        moveDistance = 0;
        timeAdjustedRealSpeed = 0;
        moveAgainToTargetTimer = 0;
        lastThingThatAppliedPoison = null;
        lastThingThatAppliedBurn = null;
        beingKnockedBack = 0;
        // V2Int is a reference type here, so this makes knockBackTargetPos refer to the same
        // object as currentPos until one is reassigned.
        knockBackTargetPos = this.currentPos;
        noTargetSpawnedThings.Clear();
        timer60Step = 0;
        quickTimer = 0;
        damage = 0;
        regenFactor = 0;
        lifeInsuranceFactor = 0;
        fireDamageFactor = 0;
        freezeFactorFactor = 0;
        poisonDamageFactor = 0;
        terrainPenaltyFactor = 0;
        speedingUpMultiplier = 0;
        // certainPos and attackMoveDestination become null, so readers must check for null before
        // use.
        certainPos = null;
        certainPosIsSet = 0;
        playerThatAppliedBurnOrPoison = null;
        lastLevelDurationWhereWeWereNotIdle = 0;
        focusFireTarget = null;
        attackMoveDestination = null;
        holdPosition = 0;
        terraformCountDown = -1;
        terraFormParticlesCreated = 0;
        nrOfAttacks = 0;
        attackRetryTimer = 0;
        attackRetryTimerMax = 0;
        
        abilityEffects.Clear();
        negativeAbilityEffects.Clear();
        positiveAbilityEffects.Clear();
        statRecorder = null;
        
        transportingThings.Clear();

        // From here on are the effective defaults, overriding the zeroes set above.
        visualScale = 1f;
        targetVisualScale = visualScale;
        // Drawn from general.rnd with the object's name as first argument rather than
        // UnityEngine.Random, giving each thing a different start between 0 and 1000.
        coolDown = general.rnd.Range(this.name, 0, 1000);
        rallyToMeCoolDown = 1000;
        removeFlashTimer = removeFlashTimerOffValue;
        noTextBubblesDelay = -1000;

        // The 60-step timer starts between 10 and 60, so things do not all reach their first tick
        // on the same step.
        timer60Step = general.rnd.Range(this.name, 10, 60);
        quickTimer = general.rnd.Range(this.name, 0, 1000);
        regenFactor = 1000;
        lifeInsuranceFactor = 1000;
        fireDamageFactor = 1000;
        freezeFactorFactor = 1000;
        poisonDamageFactor = 1000;
        terrainPenaltyFactor = 1000;
        abilityEffectSpeedFactor = 1000;
        
        this.thingAnimations.SetManualAnimation("static");
        this.playerThatAppliedBurnOrPoison = null;

        // A new thing starts at 1% of its size and TweenVisuals grows it to full size (1000).
        effectScale = 10;
        effectScaleTarget = 1000;
        highLightHideTimer = 0f;
        tookDamageLastRound = 0;
        
        this.abilities.Clear();

        neutralWillNotJoinOtherCircles = 0;

        longestShootRangeForAI = 0;
        attackPotentialForAI = 0;

        // Clears any damage-flash material and stops shooting and movement, so a reused Thing
        // starts idle.
        RemoveDamageFlash();
        shooting.ClearTarget();
        movement.ClearTargetAndStopMovement();
        this.currentMine = null;

        this.worldThing = null;
        this.snakeHeadPermaID = -1;
        this.wasBought = 0;
        
        mapFilePlayerID = -1;
    }

    /// <summary>
    /// Sets type, owner, statistics and abilities for a newly created thing, then either enters the
    /// battle at once or, on an overworld map without an active battle, stores the snake head id
    /// and wasBought for a later InitForBattle.
    /// </summary>
    public void InitForWorld(int xx, int yy, ThingType thingType, Player tplayer, int ignoreFreePlaceFinding, int wasBought, int dontAddToStatistics, int snakeHeadPermaID, WorldCircle worldCircle)
    {
        this.thingType = thingType;
        hasBeenDestroyed = 0;
        player = tplayer;
        this.statRecorder = new StatRecorder(this.player, thingType);
        // hpMax must be known before abilities and ability effects rescale it.
        RefillHPAtStartOfBattleWithTokens();

        // notSet differs from every real material id, so the first SetMaterial call always
        // applies.
        thingMaterialID = ThingMaterialID.notSet;
        if (general.gameMode.hasOverWorld > 0)
        {
            // Only a thing created inside the world circle of the last battle gets a battle-log
            // entry.
            if (general.worldManager.lastBattle != null && general.worldManager.lastBattle.worldCircle.permaID == worldCircle.permaID)
            {
                general.battleLogManager.AddCreateThingEntry(this);
            }
        }
        
        if (thingType.isBaseThingType > 0)
        {
            Debug.LogError("InitForWorld: basethingtype not allowed");
        }

        // Each type ability starts with full ammo from GetMaxArrowsCount(0) and cooldown + 1;
        // GainAbility logs and skips duplicates.
        foreach (Ability item in thingType.abilities)
        {
            GainAbility(item, item.GetMaxArrowsCount(0), item.coolDown + 1);
        }

        // A type with alwaysForOwner of 0 or above ignores tplayer and always belongs to that
        // player index.
        if (thingType.alwaysForOwner >= 0)
        {
            player = general.players[thingType.alwaysForOwner];
            RefreshOwnerSprite();
        }
        else
        {
            RefreshOwnerSprite();
        }

        // thingsOfType is only counted for base types here, matching the decrement in
        // DestroyDetailed.
        if (thingType.isBaseThingType > 0)
        {
            player.thingsOfType[thingType.id]++;
        }
        
        player.UpdatePopulationPeak();

        // Keeps a positive delay that was set before this call; otherwise takes the type's delay.
        if (unSpawnDelay <= 0)
        {
            unSpawnDelay = thingType.unSpawnDelay;
        }
        general.challengeManager.CheckChallengesWithCreateThing(this);
        
        manageMatch.UnLockThingsFromNewThing(player, thingType);

        // The visuals stay hidden until InitForBattle turns them on.
        visualGroup.SetActive(false);

        // With no overworld, or while a world battle runs, the thing enters the battle right away.
        if (general.gameMode.hasOverWorld <= 0 || manageMatch.worldBattle != null)
        {
            InitForBattle(xx, yy, wasBought, snakeHeadPermaID);
        }
        else
        {
            this.snakeHeadPermaID = snakeHeadPermaID;
            this.wasBought = wasBought;
        }

        thingQuests.InitForWorld(general);
        thingQuests.CheckOnSpawn();
    }

    /// <summary>
    /// Places the thing into the running battle. The order matters: it registers with the match,
    /// player and circle 0, starts the Movement, Shooting, animation and order components at (xx,
    /// yy), recomputes stats and then sets up sprites, collider, layer, scale, start effect, spawn
    /// particles, sorting and sound. A second call logs an error but still runs.
    /// </summary>
    public void InitForBattle(int xx, int yy, int wasBought, int snakeHeadPermaID, int placementSpreadValue = 1)
    {
        if (initForBattleDone > 0)
        {
            Debug.LogError(this.thingType.technicalName + " " + this.permaId + " p " +  this.player.id + "INIT FOR BATTLE DONE");
        }
        this.snakeHeadPermaID = snakeHeadPermaID;
        // alwaysOverwrite 1 forces the player's colour material even if the stored material id
        // already matches.
        SetMaterial(this.player.colorScheme.material, ThingMaterialID.playerDefault, 1);
        RefillHPAtStartOfBattleWithTokens();

        // Every thing starts in circle 0.
        manageMatch.AddToBattleThings(this);
        this.player.thingsBattle.Add(this);
        visualGroup.SetActive(true);
        this.circle = manageMatch.circles[0];
        
        if (this.circle == null)
        {
            Debug2.LogError(this.thingType.technicalName + " init: circle null!!!");
        }

        this.UpdateHealthBar();

        attackRetryTimerMax = thingType.attackRetryTimer;
        this.spawnLockStep = net.currentLockStepId;
        this.movement.InitForBattle(new V2Int(xx, yy), 500, 5, wasBought, placementSpreadValue);
        this.shooting.InitForBattle();
        this.thingAnimations.InitForBattle();
        this.thingOrders.InitForBattle();

        // Refills ammo and cooldown of each ability, including ones gained before the battle, at
        // battle start.
        foreach (Ability item in abilities)
        {
            this.SetAbilityArrowsAndCooldown(item, item.GetMaxArrowsCount(0), item.coolDown + 1);
        }

        // Guards against adding the thing twice when it was already in the circle.
        if (!this.circle.things.Contains(this))
        {
            this.circle.AddThing(this);
        }

        // A snake head uses its own permaId as the head id that the SnakeThing component receives.
        if (thingType.isSnakeHead > 0)
        {
            this.snakeHeadPermaID = this.permaId;
        }
        this.snakeThing.InitForBattle(this.snakeHeadPermaID);
        CalcArmorAndDamageReduction();
        CalcDamage();

        if (this.circle == null) { Debug2.LogError("Thing init circle null"); }

        visual.SetActive(true);

        spriteRenderer.sprite = thingType.sprite;

        shadowRenderer.sprite = thingType.shadowSprite;

        facingDirection = 1;

        // Rebuilds the click polygon from the type's sprite so clicks match the new shape.
        mouseOverChecker.RefreshPolygonColliderWithSprite(this.thingType.sprite);

        // In multiplayer, a bought thing of the local player has its spawn scale advanced by
        // manageUI.GetEffectScaleValuesPerUpdate using the recorded update time between two lock
        // steps minus 1.
        if (wasBought > 0 && general.humanPlayersNr > 1)
        {
            if (this.player == general.locallyControlledPlayer)
            {
                const int updateTimeSince2LockStepsOffset = 1;
                int updateTimeSince2LockSteps = manageUI.recordedUpdateTimeSince2Locksteps - updateTimeSince2LockStepsOffset;
                effectScale = manageUI.GetEffectScaleValuesPerUpdate(effectScale, effectScaleTarget, thingType, updateTimeSince2LockSteps);                
            }
        }

        // With at most one human player, clicks are ignored while the spawn scale grows;
        // TweenVisuals enables the collider again once the scale reaches its target.
        if (effectScale < effectScaleTarget && general.humanPlayersNr <= 1)
        {
            polygonCollider2D.enabled = false;
        }

        RefreshShadowAndSprite();
        
        // Mobile things move to the mobiles layer; a non-mobile thing that may be flipped gets
        // flipX false when its owner's battle count, which already includes this thing, is even,
        // and keeps its flip otherwise.
        if (thingType.isMobile == 1)
        {
            SetLayer(general.layerNrMobiles);
        }
        else if (thingType.noSpriteHorisontalFlip == 0)
        {
            if (player.thingsBattle.Count % 2 == 0)
            {
                UpdateVisualWithHorisontal(1);
            }
        }

        // Applies the starting scale at once; with a slow-down of 1 TweenVisuals reaches full size
        // in the first frame anyway.
        if (thingType.effectScaleSlowDown > 1)
        {
            if (visualGroup != null)
            {
                visualGroup.transform.localScale = visualLocalScaleOriginalForThisThing * (float)effectScale / 1000;
            }
        }

        if (thingType.largerSelectionCircle <= 0)
        {
            this.selectionCircleGroundInUse = selectionCircleGround;
        }
        else
        {
            this.selectionCircleGroundInUse = selectionCircleGround192;
        }
        
        // cameraPan ends at 1 only for a wall created in lock step 0 or 1 whose start effect does
        // not hide it from the local viewer; only then are creation particles spawned.
        int cameraPan = 1;
        if (thingType.startAbilityEffectID != 0)
        {
            // The id must be above 0 and inside the ability table; the start effect then lasts 3
            // rounds longer than its normal duration.
            if (thingType.startAbilityEffectID > 0 && thingType.startAbilityEffectID < this.manageContent.abilities.Count)
            {
                Ability a = this.manageContent.abilities[thingType.startAbilityEffectID];
                if (a != null)
                {
                    AbilityEffect ae = GainAbilityEffect(a, this, this.currentPos);
                    if (ae != null)
                    {
                        const int extraDuration = 3;
                        ae.duration += extraDuration;
                    }
                    // An invisibility start effect blocks the particles when there is no local
                    // player or the owner is not allied (diplomacy 0 or below) with the local
                    // player.
                    if (a.makeTargetInvisible > 0)
                    {
                        if (general.locallyControlledPlayer == null)
                        {
                            cameraPan = 0;
                        }
                        else
                        {
                            if (this.player.diplomacy[general.locallyControlledPlayer.id] <= 0)
                            {
                                cameraPan = 0;
                            }
                        }
                    }
                }
            }

        }

        if (net.currentLockStepId > 1 || thingType.isWall <= 0)
        {
            cameraPan = 0;
        }

        if (cameraPan > 0)
        {
            Instantiate(createParticlesPref, createParticlesParent);
        }

        // Needs the Movement component's airY from its InitForBattle above.
        RefreshSortingOrder(movement.airY);
        CalcRealSpeed();

        if (thingType.usesSpriteReplacementParticles == 1)
        {
            this.fireWallSpriteReplacement = Instantiate(fireWallSpriteReplacementPref, visualGroup.transform);
        }

        FlipTowardsFirstHostile();
   
        // In overworld mode this allows 9 regeneration ticks per battle, as RegenerateHealth
        // returns without healing when the counter reaches 0.
        overworldRegensRemaining = 10;
        initForBattleDone = 1;

        // Ready sounds are capped per round by manageSound and only play from lock step 2 onward,
        // so things placed at the start stay quiet.
        if (manageSound.spawnSoundsPlayedThisRound < manageSound.spawnSoundsPlayedThisRoundMax)
        {
            if (thingType.thingSoundSet != null)
            {
                if (thingType.thingSoundSet.ready != null)
                {
                    if (net.currentLockStepId >= 2)
                    {
                        manageSound.PlaySoundOnScreenRandom(thingType.thingSoundSet.ready, 0, 0);
                        manageSound.spawnSoundsPlayedThisRound++;
                    }
                }
            }
        }

        RestoreNumberOfAttacks();
        HideRangeTargetHighlight();
        
        if (this.isKing > 0)
        {
            ShowBossMarkerIfAppropriate();
        }
    }

    /// <summary>
    /// Leaves the battle without destroying the thing: hides visuals, stops the components, removes
    /// every ability effect and clears initForBattleDone so Update stops.
    /// </summary>
    public void UnInitForBattle()
    {
        visualGroup.SetActive(false);
        movement.UnInitForBattle();
        shooting.UnInitForBattle();
        thingAnimations.UnInitForBattle();
        snakeThing.UnInitForBattle();
        
        if (selectionObject)
        {
            Destroy(selectionObject);
        }
        
        RemoveAllAbilityEffects();
        initForBattleDone = 0;
        HideBossMarker();
    }

    /// <summary>
    /// Example: type hp 50000 and startingHPFactor 600 give hp 50 * 600 = 30000, clamped between
    /// 1000 and hpMax; the division comes first, so remainders below 1000 are dropped.
    /// </summary>
    private void RefillHPAtStartOfBattleWithTokens()
    {
        hpMax = thingType.hp;
        hp = LongMath.Clamp(hpMax / 1000 * thingType.startingHPFactor, 1000, hpMax);
    }

    /// <summary>
    /// Per-frame work for visuals and local input only; it does nothing while paused, before map
    /// generation finishes or before InitForBattle.
    /// </summary>
    void Update()
    {
        if (manageMatch.isPaused > 0)
        {
            return;
        }

        if (general.mapGenerationDone <= 0)
        {
            return;
        }

        if (initForBattleDone <= 0)
        {
            return;
        }

        MouseOverActionsAndHotkeys();
        MouseMovementInput();
        TweenVisuals();
        
        UpdateAbilityRange();
        UpdateHighLight();
        UpdateVisualKnockBack();
        UpdateCanBeTargeted();
        UpdateHideHotkey();
        CheckToGreet();
        UpdateHoverStatus();

        lastImmuneMessageTimer -= Time.deltaTime;

        // Holding shift or control while scrolling cycles the selected thing's ordering mode, the
        // same as the next_ability hotkey.
        if (selectedStatus > 0 && player == general.locallyControlledPlayer)
        {
            if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
                if (Input.GetAxis("Mouse ScrollWheel") != 0f)
                {
                    SelectNextActivity(1);
                }
            }
        }

        // During order giving, a thing still showing the damage or heal flash material is switched
        // back to its normal or invisible material.
        if (managePhases.phase == Phase.giveOrders)
        {
            if (spriteRenderer != null)
            {
                if (spriteRenderer.material == flashMaterial || spriteRenderer.material == flashHealMaterial)
                {
                    RemoveDamageFlash();
                    SetDefaultOrInvisibleMaterial();
                }
            }
        }
    }

    /// <summary>
    /// Simulation step driven by net.dTime rather than frame time: orders first, then position,
    /// then shooting, then timers and visibility. Destroyed or paused things are skipped.
    /// </summary>
    public void CustomUpdate()
    {
        if (hasBeenDestroyed > 0)
        {
            return;
        }
        if (manageMatch.isPaused != 0)
        {
            return;
        }

        if (attackRetryTimer > 0) { attackRetryTimer -= net.dTime; }
        thingOrders.CustomUpdate();

        movement.UpdateTransformPosition();

        shooting.CustomUpdate();
        totalTimeExisted += net.dTime;
        noTextBubblesDelay -= net.dTime;
        DamageFlashRemoving();
        IncreaseAbilityEffectFramesOnTarget();
        UpdateVisibility();

        if (delayBeforeKnockback > 0)
        {
            delayBeforeKnockback -= net.dTime;
        }

        // While the thing is being knocked back and no knockback delay remains, its move and
        // attack cooldown timers are held.
        if (beingKnockedBack == 0 ||
            this.delayBeforeKnockback > 0)
        {
            this.moveAgainToTargetTimer -= net.dTime;
            // The cooldown drops by at least 1 per call even when net.dTime is 0.
            this.coolDown -= Mathf.Max(1, net.dTime);
        }
    }

    /// <summary>
    /// Checks whether this thing is a valid target for ability a cast by castingThing, without
    /// looking at sides; returns 1 only when every rule in the nested chain allows it. Self-only
    /// abilities accept just the caster, and stun or skip-turn abilities reject things with stun
    /// immunity.
    /// </summary>
    public int CanBeTargetedByAbilityIgnoringHostility(Ability a, Thing castingThing)
    {
        if (a.targetAlwaysSelf > 0)
        {
            if (castingThing == this)
            {
                return 1;
            }

            return 0;
        }

        if (a.stunTarget > 0 || a.targetSkipTurn > 0)
        {
            if (this.IsImmuneToStunAndFear() > 0)
            {
                return 0;
            }
        }

        ThingType tt = this.thingType;

        // In order: walls only if allowed, required negative or positive buffs, self only if
        // allowed, not while transported, immuneToLifeSteal types only with targetMayBeZombie,
        // snake bodies only if allowed, kings only if allowed (overworld AI kings always), and
        // ignoreProjectiles types only for abilities with arrowSpeed -1.
        if (a.targetsMayBeWalls > 0 || thingType.isWall <= 0)
        {
            if (a.targetsMustHaveNegativeBuffs <= 0 ||
                this.HasNegativeAbilityOrOtherEffects() > 0)
            {
                if (a.targetsMustHavePositiveBuffs <= 0 ||
                    this.HasPositiveAbilityOrOtherEffects() > 0)
                {
                    if (a.targetMayBeSelf > 0 || castingThing != this)
                    {
                        if (this.ThingIsNull(transportedBy) > 0)
                        {
                            if (a.targetMayBeZombie > 0 || thingType.immuneToLifeSteal <= 0)
                            {
                                if (a.targetsMayBeSnakeBody > 0 || thingType.isSnakeBody <= 0)
                                {
                                    if (a.targetMayBeKing > 0 || this.isKing <= 0 ||
                                        ((general.gameMode.hasOverWorld > 0) && this.player.isHumanPlayer <= 0))
                                    {
                                        if (tt.ignoreProjectiles <= 0 || a.arrowSpeed == -1)
                                        {
                                            return 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Called on the caster: returns 1 when a may target t as a hostile of abilityPlayer or as one
    /// of abilityPlayer's own or allied things, each also passing
    /// CanBeTargetedByAbilityIgnoringHostility.
    /// </summary>
    public int CanTargetAbilityAtThing(Ability a, Thing t, Player abilityPlayer)
    {
        if (a == null)
        {
            return 0;
        }

        if (a.targetAlwaysSelf > 0)
        {
            return t.CanBeTargetedByAbilityIgnoringHostility(a, this);
        }

        if (a.targetHostileThings > 0 && t.IsHostileForPlayer(abilityPlayer) > 0 &&
            t.CanBeTargetedByAbilityIgnoringHostility(a, this) > 0)
        {
            return 1;
        }

        if (a.targetOurThingsAndAllies > 0 && abilityPlayer.diplomacy[t.player.id] > 0 &&
            t.CanBeTargetedByAbilityIgnoringHostility(a, this) > 0)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Outside the action phase, a wall turns transparent when the locally first-selected other
    /// thing has a projectile ability in ability mode that cannot target this wall; walls that are
    /// valid targets, and all other cases, keep the default or invisible material.
    /// </summary>
    void UpdateCanBeTargeted()
    {
        if (this.managePhases.IsActionPhaseOrSubSet() > 0)
        {
            return;
        }

        Thing firstSelectedThing = this.manageSelection.GetFirstLocallySelectedThing();
        int pleaseMakeTransparent = 0;
        int weAreAWallSelected = 0;
        if (thingType.isWall > 0)            
        {
            if (firstSelectedThing != null)
            {
                if (firstSelectedThing != this)
                {
                    Ability abilityOfFirstSelected = firstSelectedThing.localOrderingAbility;
                    if (abilityOfFirstSelected != null)
                    {
                        // Only abilities that fly (arrowSpeed not -1) and are not self-only can be
                        // blocked by walls, so only they take part in the check.
                        if (firstSelectedThing.orderingMode != OrderingMode.movement)
                        {
                            if (abilityOfFirstSelected.arrowSpeed != -1)
                            {
                                if (abilityOfFirstSelected.targetAlwaysSelf <= 0)
                                {
                                    weAreAWallSelected = 1;
                                    if (firstSelectedThing.CanTargetAbilityAtThing(abilityOfFirstSelected, this, firstSelectedThing.player) > 0)
                                    {
                                        pleaseMakeTransparent = 1;
                                    }                                    
                                }
                            }
                        }
                    }
                }
            }
        }

        if (weAreAWallSelected > 0 && pleaseMakeTransparent <= 0)
        {
            SetMaterial(player.colorScheme.transparentMaterial, ThingMaterialID.transparent);
        }
        else
        {
            SetDefaultOrInvisibleMaterial();
        }
    }

    public void GainHealthFromHealRequest(HealRequest hr)
    {
        GainHealth(hr.amount, hr.ignoreVisuals);
    }
    
    /// <summary>
    /// Called once per round from EndOfActionPhase. Example: 3 becomes 2, then 1 (the icon
    /// appears), and the third round end marks the thing destroyed without a killer.
    /// </summary>
    private void UnSpawnDecayingThingIfApplicable()
    {
        if (unSpawnDelay >= 0) //-1 = odödlig
        {
            unSpawnDelay--;
            if (unSpawnDelay <= 0)
            {
                this.MarkForBeingDestroyed(null, null, 1);
            }
            else
            {
                UpdateUnSpawnIcon();
            }
        }
    }

    /// <summary>
    /// Performs one melee hit on target if the attacker is not stunned, has attacks left, its retry
    /// timer has run out and its type can attack. Attacking ends invisibility, may give the
    /// attacker an ability or effect from the target type, deals damage, spends one attack and runs
    /// on-attack abilities.
    /// </summary>
    public void AttackIfAttacksRemaining(Thing target)
    {
        if (IsStunned() > 0)
        {
            return;
        }
        if (nrOfAttacks > 0 && attackRetryTimer <= 0 && thingType.canAttack > 0)
        {
            RemoveVisibilityAbilityEffects();
            // The target type may grant its attacker a castable ability: new abilities come with
            // current ammo + 1, known ones get one more ammo.
            if (target.thingType.attackersGainCastableAbility > 0 &&
                target.thingType.attackersGainCastableAbility < manageContent.abilities.Count)
            {
                Ability ta = this.manageContent.abilities[target.thingType.attackersGainCastableAbility];
                if (ta != null)
                {
                    if (!this.abilities.Contains(ta))
                    {
                        this.GainAbility(ta, shooting.GetAbilityArrowsCount(ta) + 1, shooting.GetAbilityCoolDown(ta) + 1);
                    }
                    else
                    {
                        shooting.SetOrAddAbilityArrows(ta, shooting.GetAbilityArrowsCount(ta) + 1);
                    }
                    ScreamGainedCastableAbility(ta);
                }
            }

            // The target fires its attackersGainAbilityEffect ability from its own position at the
            // attacker; the cast is counted in the attacker owner's battle stats.
            if (target.thingType.attackersGainAbilityEffectID > 0)
            {
                Ability abilityEffect = manageContent.abilities[target.thingType.attackersGainAbilityEffectID];
                if (abilityEffect != null)
                {
                    manageMatch.CreateArrowRequest(target, target.currentPos, target.thingType, manageMatch.circles[0],
                        target.player, null, 0, 0, target, null, target.thingType.damage,
                        this.currentPos, abilityEffect, null);
                    player.battleStats.castsPerAbility[abilityEffect.id]++;
                }
            }

            UpdateHorisontalDirToTarget(target.currentPos);
            // The owner of this attack is this.player; the return value is the HP actually removed
            // after GetDamageAmount.
            long damageTaken = target.TakeDamage(damage, thing, 0, 0, currentPos, 0, 0,
                thingType.damageFactorToMounted, thingType.damageFactorToBuilding, null, this.player);
            general.cameraMoves.ScreenShake(thingType.screenShakeMultiplierOnMelee);
            general.battleLogManager.AddMeleeAttackEntry(this, target, damageTaken);
            nrOfAttacks--;
            // The retry timer is armed only while more attacks remain, so the last attack of a
            // round leaves it at 0.
            if (nrOfAttacks > 0)
            {
                attackRetryTimer = attackRetryTimerMax;
            }

            this.thingAnimations.SetManualAnimation("attacking");
            this.DoOnAttackAbilities(target);
        }
    }

    /// <summary>
    /// Only turns the sprite when the target is more than 200 (0.2 Unity units) to the side, so
    /// nearly vertical targets do not flip it back and forth.
    /// </summary>
    public void UpdateHorisontalDirToTarget(V2Int tpos)
    {
        horisontalDif = tpos.x - currentPos.x;
        if (Mathf.Abs(horisontalDif) > 200)
        {
            UpdateVisualWithHorisontal(horisontalDif);
        }
    }

    /// <summary>
    /// Collects every fightable thing of this player's circle list within tsplashRadius that does
    /// not dodge, then damages each in a second pass so TakeDamageAOE receives the final target
    /// count.
    /// </summary>
    private void DealSplashDamage(int amount, int tsplashRadius, int knockBackDistance)
    {
        List<Target> circleSplashTargets = new List<Target>();
        int dist = 0;

        foreach (Thing t in circle.circlePlayerLists[player.id].fightableThings)
        {
            if (ThingNotNull(t) > 0)
            {
                if (t.ValidForSplashDamage() == 1)
                {
                    dist = V2Int.Distance(currentPos, t.currentPos);
                    if (dist <= tsplashRadius)
                    {
                        circleSplashTargets.Add(new Target(t, dist));
                    }
                }
            }
        }

        foreach (Target t in circleSplashTargets)
        {
            t.thing.TakeDamageAOE(amount, thing, 0, 0, currentPos, 0, 0,
                1000, thingType, t.dist, circleSplashTargets.Count, tsplashRadius);
        }
    }

    /// <summary>
    /// Pays each resource the type produces passively, except in overworld mode. Example: income 5,
    /// race factor 1200 and handicap 900 give 5 * 1200 / 1000 = 6, then 6 * 900 / 1000 = 5; the
    /// result is at least 1.
    /// </summary>
    public void GeneratePassiveIncome()
    {
        if (general.gameMode.hasOverWorld > 0)
        {
            return;
        }

        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            if (thingType.passiveIncomes[i] > 0)
            {
                int amu = thingType.passiveIncomes[i] * player.race.passiveIncomeProfitFactor / 1000 * player.handicapFactor / 1000;
                amu = Mathf.Max(amu, 1);
                this.player.GainResource(i, amu);
                this.statRecorder.resourcesEarnedEver += amu;
                this.player.battleStats.goldFromAbilities += amu;
                if (player == general.locallyControlledPlayer)
                {
                    manageUI.CreateFlyingLabel(this.currentPos.x, this.currentPos.y,
                        "+" + amu, manageContent.resourceTypes[i].color, FlyingLabelType.resourceBattle,
                        manageUI.resourceLabelDuration, 1);
                }
                player.nextTurnIncome += amu;
            }
        }
    }

    /// <summary>
    /// A negative naturalRegen disables regeneration; otherwise the scaled amount is capped at the
    /// missing HP and applied without the heal flash.
    /// </summary>
    void RegenerateHealth()
    {
        if (thingType.naturalRegen >= 0)
        {
            realRegen = thingType.naturalRegen * regenFactor / 1000;
            if (realRegen != 0)
            {
                // In overworld mode each regenerating call spends one of overworldRegensRemaining
                // and the call that brings it to 0 heals nothing.
                if (general.gameMode.hasOverWorld > 0)
                {
                    overworldRegensRemaining--;
                    if (overworldRegensRemaining <= 0)
                    {
                        return;
                    }
                }

                this.GainHealth(Math.Min(realRegen, hpMax - hp), 1);
            }
        }
    }

    /// <summary>
    /// Reads tplayer's diplomacy towards this owner; any value above 0 means allied and never
    /// fightable.
    /// </summary>
    public int CanBeFoughtByPlayer(Player tplayer)
    {
        if (tplayer.diplomacy[player.id] > 0)
        {
            return 0;
        }

        if (thingType.canBeAttacked == 1)
        {
            return 1;
        }

        return 0;
    }
    
    /// <summary>
    /// Reads this owner's diplomacy towards tplayer; only non-allied things that can attack or be
    /// attacked count as hostile.
    /// </summary>
    public int IsHostileForPlayer(Player tplayer)
    {
        if (this.player.diplomacy[tplayer.id] <= 0)
        {
            if (thingType.canAttack == 1)
            {
                return 1;
            }

            if (thingType.canBeAttacked == 1)
            {
                //Some buildings like towers can only be attacked (and not attack)
                return 1;
            }
        }

        return 0;
    }
    
    /// <summary>
    /// Applies one hit: plays the hit sound, starts the visual knockback, spawns particles,
    /// subtracts the scaled amount, flashes, and on the first drop to zero or below records the
    /// killer and triggers allies' nearby-death abilities. The thing is not removed here;
    /// CheckIfShouldDieAndFixHPOvermax does that. Returns the HP removed.
    /// </summary>
    public long TakeDamage(long toriginalAmount, Thing dealingThing, int ignoreVisualAndXpGain, int dontTargetDealingThing,
        V2Int knockingPos, int knockBackDistance, int dontGetXp, int damageFactorToMounted,
        int damageFactorToBuilding, Ability ability, Player dealingPlayer)
    {
        // Kept so the death handling runs only on the hit that takes HP from above 0 to 0 or
        // below.
        long originalHp = hp;

        if (dealingThing != null)
        {
            this.PlayHitSound(dealingThing.thingType, this);
        }

        if (knockingPos != null)
        {
            // A zero position means no knockback source; knockingPos is in thousandths and is
            // converted to Unity units.
            if (knockingPos.GetMagnitudeAssumingNoCoordinateChanges() > 0)
            {
                GetVisuallyKnockedBack(new Vector3(knockingPos.x / 1000f, knockingPos.y / 1000f), 0.3f);
            }
        }

        generateMap.CreateDamageParticles(transform.position);
        
        if (dealingThing != null)
        {
            // A destroyed attacker is treated as absent for damage scaling and kill credit.
            if (dealingThing.hasBeenDestroyed > 0)
            {
                dealingThing = null;
            }
        }
        long amount = GetDamageAmount(toriginalAmount, dealingThing, damageFactorToMounted, damageFactorToBuilding);
        this.hp -= amount;
        this.tookDamageLastRound = 1;
        if (ignoreVisualAndXpGain == 0)
        {
            FlashVisualsForDamage();
        }

        // Kill credit goes to the attacker's owner when the attacker is still present, and
        // otherwise to dealingPlayer.
        Player dealingPlayerLocal = null;
        if (this.ThingNotNull(dealingThing) > 0)
        {
            dealingPlayerLocal = dealingThing.player;
        }
        else
        {
            dealingPlayerLocal = dealingPlayer;
        }

        
        if (this.hp <= 0)
        {
            if (this.firstCaseOfBeingDestroyedDetailed == null)
            {
                firstCaseOfBeingDestroyedDetailed = new DestroyDetailedData(dealingPlayerLocal, dealingThing, 1);
            }

            general.battleLogManager.AddThingWasKilledEntry(dealingThing, dealingPlayerLocal, this);
            
            if (this.ThingNotNull(dealingThing) > 0)
            {
                dealingThing.statRecorder.kills++;
            }

            if (originalHp > 0)
            { 
                if (manageMatch.matchIsFinished <= 0)
                {
                    // Walls, and deaths after the match has finished, trigger no nearby-death
                    // abilities on the owner's other things.
                    if (thingType.isWall <= 0)
                    {
                        foreach (Thing t in player.thingsBattle)
                        {
                            if (manageMatch.ThingNotNull(t) > 0)
                            {
                                if (t.permaId != this.permaId)
                                {
                                    t.TryTriggerOnNearbyDeathAbilities(dealingThing, this.currentPos);
                                }
                            }
                        }
                    }
                }
            }   
        }

        // Walks backwards because RemoveAbilityEffect shrinks the list; effects that have been on
        // the target for 2 CustomUpdate frames or fewer survive the hit.
        for (int i = abilityEffects.Count - 1; i >= 0; i--)
        {
            AbilityEffect item = abilityEffects[i];
            if (item != null)
            {
                if (item.ability.removeWhenTargetTakesDamage > 0)
                {
                    if (item.framesOnTarget > 2)
                    {
                        RemoveAbilityEffect(item);
                    }
                }
            }
        }

        UpdateHealthBar();

        return amount;
    }

    /// <summary>
    /// The factor expression reduces to damageTakeFactor. Example: 12000 damage, damageTakeFactor
    /// 800 and a mounted target hit with damageFactorToMounted 1500 give 12000 * 800 / 1000 = 9600,
    /// then 9600 * 1500 / 1000 = 14400; the clamp makes every hit remove at least 1000.
    /// </summary>
    public long GetDamageAmount(long toriginalAmount, Thing dealingThing, int damageFactorToMounted, int damageFactorToBuilding)
    {
        int multiplier = 1000;
        if (damageFactorToMounted != 1000)
        {
            if (thingType.isMounted > 0)
            {
                multiplier = damageFactorToMounted;
            }
        }
        return LongMath.Clamp(toriginalAmount * (1000 - (1000 - this.damageTakeFactor)) / 1000 * multiplier / 1000,
            1000, long.MaxValue / 2);
    }

    /// <summary>
    /// Finishes a thing whose HP is 0 or below: death sound only if it was not yet marked
    /// destroyed, loss statistics, king handling and queueing for destruction. A living thing just
    /// has HP capped at hpMax.
    /// </summary>
    public void CheckIfShouldDieAndFixHPOvermax()
    {
        if (this.hp <= 0)
        {
            if (hasBeenDestroyed <= 0)
            {
                if (thingType.thingSoundSet != null)
                {
                    if (thingType.thingSoundSet.death != null)
                    {
                        manageSound.PlaySoundOnScreenRandom(thingType.thingSoundSet.death, 0, 0);
                    }
                }
            }
            RecordClosestDeathToOtherThings();
            player.battleStats.lossesPerThingType[thingType.id]++;
            // A death counts as HP ratio 0 for the overworld lowest-HP record.
            CheckToUpdateLowestHPRatio(0);

            if (this.isKing > 0)
            {
                RemoveKingStatus();

                // An overworld AI player picks a new king from its battle things unless the match
                // is won by killing hostile leaders.
                if (general.gameMode.hasOverWorld > 0)
                {
                    if (this.player.isHumanPlayer <= 0)
                    {
                        if (manageMatch.winIfKillHostileLeaders <= 0)
                        {
                            player.AssignNewKingFromThingsBattleInOverworld(this);
                        }
                    }
                }

                // In multiplayer, when the local non-observer player loses a king, the toast
                // appears if at least one allied, undefeated, non-observer, non-host player still
                // has a living king; one toast at most.
                if (general.humanPlayersNr > 1)
                {
                    if (this.player == general.locallyControlledPlayer && this.general.locallyControlledPlayer.isObserver <= 0)
                    {
                        foreach (Player p in general.players)
                        {
                            if (p.defeatedThisBattle <= 0 && p.isObserver <= 0)
                            {
                                if (p != general.locallyControlledPlayer && p.diplomacy[this.player.id] > 0)
                                {
                                    if (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0)
                                    {
                                        if (p.GetFirstAliveKing() != null)
                                        {
                                            manageUI.ShowToast(localizationManager.dictionary["menus_allies_live_you_live"], Vector3.zero, 30);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            this.MarkForBeingDestroyed(null, null);
        }
        else
        {
            if (hp > hpMax)
            {
                hp = hpMax;
                UpdateHealthBar();
            }
        }
    }

    /// <summary>
    /// Marks the thing destroyed once and hands it to the match's destroy queue; repeated calls do
    /// nothing. Movement and shooting are removed only if the thing entered the battle.
    /// </summary>
    public void MarkForBeingDestroyed(Player tplayer, Thing dealingThing, int createDeadThing = 1)
    {
        if (hasBeenDestroyed <= 0)
        {
            if (initForBattleDone > 0)
            {
                movement.Remove();
                shooting.Remove();
            }

            hasBeenDestroyed = 1;
            manageMatch.AddToDestroyThingsOrBacklog(this);
        }
    }

    /// <summary>
    /// Splash damage entry: a thing carried by another takes no damage and returns 0; otherwise it
    /// returns 1 and passes any non-zero amount to TakeDamage using the dealing type's mounted and
    /// building factors, or 1000 without a type.
    /// </summary>
    public int TakeDamageAOE(long toriginalAmount, Thing dealingThing, int ignoreVisualAndXpGain, int dontTargetDealingThing, V2Int knockingPos, int knockBackDistance,
        int dontGetXp, int tarmorMultiplier, ThingType dealingThingType, int dist, int targetsCount, int tsplashRadius)
    {
        if (this.ThingNotNull(transportedBy) > 0)
        {
            return 0;
        }

        if (dist <= Mathf.Max(tsplashRadius / 2, 500))
        {
            dist = 0;
        }

        if (tsplashRadius <= 0)
        {
            tsplashRadius = 500;
        }

        long amount = toriginalAmount;
        int targettingMultiplier = 0;

        int damageFactorToMounted = 1000;
        int damageFactorToBuilding = 1000;

        if (dealingThingType != null)
        {
            targettingMultiplier = 0;
            damageFactorToMounted = dealingThingType.damageFactorToMounted;
            damageFactorToBuilding = dealingThingType.damageFactorToBuilding;
        }

        if (amount != 0)
        {
            TakeDamage(amount, dealingThing, 0, 0, knockingPos, targettingMultiplier, dontGetXp, damageFactorToMounted, damageFactorToBuilding, null, this.player);
            
        }

        return 1;
    }

    /// <summary>
    /// Adds HP without capping it, so callers limit the amount or rely on
    /// CheckIfShouldDieAndFixHPOvermax; unless ignoreVisuals is set, the heal flash shows six times
    /// as long as the damage flash.
    /// </summary>
    public void GainHealth(long tamount, int ignoreVisuals)
    {
        if (ignoreVisuals == 0)
        {
            SetMaterial(flashHealMaterial, ThingMaterialID.heal);
            removeFlashTimer = manageUI.flashDuration * 6;
        }
        this.hp += tamount;

        UpdateHealthBar();
    }

    public void RemoveKingStatus()
    {
        if (player != null)
        {
            player.kings.Remove(this);
        }
        isKing = 0;
    }

    /// <summary>
    /// Each effect with a dodge chance rolls once from general.rnd; 1000 or more always dodges, and
    /// 250 dodges when the roll is below 250, about one in four.
    /// </summary>
    public int ValidForSplashDamage()
    {
        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae.ability.dodgeArrowsChance > 0)
            {
                if (ae.ability.dodgeArrowsChance >= 1000 || general.rnd.Range(this.name, 0, 1000) < ae.ability.dodgeArrowsChance)
                {
                    return 0;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Applies ability a from castingThing, or refreshes it if already present. Steps run in a
    /// fixed order: immunity check, duration, caster rewards, instant damage, flying, order
    /// clearing, stun, ammo, buff removal, new effect registration, instant heal, removal of a
    /// named effect and logging. Returns the new or refreshed effect, null when immune, or the
    /// follower's result when ammo is forwarded.
    /// </summary>
    public AbilityEffect GainAbilityEffect(Ability a, Thing castingThing, V2Int knockingPos, int overWriteDuration = -1)
    {
        if (a.effectIsNegative > 0)
        {
            if (this.IsImmuneToNegativeAbilities() > 0)
            {
                general.battleLogManager.AddGainedAbilityEffectEntry(castingThing, this, a);
                // The label and sound are throttled to once per lastImmuneMessageTimerMax seconds,
                // while the log entry is written every time.
                if (lastImmuneMessageTimer <= 0)
                {
                    lastImmuneMessageTimer = lastImmuneMessageTimerMax;
                    manageUI.CreateFlyingLabel(currentPos.x, currentPos.y,
                        localizationManager.dictionary["other_immune"],
                        manageUI.colorRedUI, FlyingLabelType.battleCreatureTip, 4, 0.5f);
                    manageSound.PlaySoundOnScreenRandom(manageSound.blockAbility, 0, 0);
                }
                return null;
            }
        }

        AbilityEffect abilityEffect = null;

        if (a.isBaseAbility > 0)
        {
            if (Application.isEditor)
            {
                Debug.LogError("Can't gain base ability effect: " + a.technicalName);
            }
        }


        int duration = 0;
        // -1 means the ability's own durationOnTarget; any other value overrides it.
        if (overWriteDuration == -1)
        {
            duration = a.durationOnTarget;
        }
        else
        {
            duration = overWriteDuration;
        }

        int alreadyAbilityEffectFound = 0;
        int somethingHappened = 0;

        // An ability already applied is not stacked: its duration is reset and the same effect
        // object is reused.
        foreach (AbilityEffect item in abilityEffects)
        {
            if (item.ability == a)
            {
                item.duration = duration;
                alreadyAbilityEffectFound = 1;
                abilityEffect = item;
                break;
            }
        }

        Player finalCastingPlayer = null;

        if (manageMatch.ThingNotNull(castingThing) > 0)
        {
            finalCastingPlayer = castingThing.player;
            if (a.casterGainsHealth > 0)
            {
                castingThing.GainHealth(a.casterGainsHealth, 0);
            }
            // The gold is scaled by the target owner's handicap. Example: 20 gold and handicap 500
            // give 10.
            int gainedGold = a.casterGainsGold * player.handicapFactor / 1000;
            if (gainedGold != 0)
            {
                castingThing.player.GainResource(0, gainedGold);
                somethingHappened = 1;
                if (castingThing.player == general.locallyControlledPlayer)
                {
                    manageUI.CreateFlyingLabel(currentPos.x, currentPos.y,
                        "+" + gainedGold, general.manageContent.resourceTypes[0].color,
                        FlyingLabelType.resourceBattle,
                        manageUI.resourceLabelDuration, 1f);
                }

                castingThing.player.battleStats.goldFromAbilities += gainedGold;
            }
        }
        
        if (a.targetDamageInstant != 0)
        {
            TakeDamage(a.targetDamageInstant, castingThing, 0, 0, knockingPos, 0, 0, 1000, 1000,
                a, finalCastingPlayer);
            somethingHappened = 1;
        }

        if (a.fly > 0)
        {
            movement.StartFlying();
            somethingHappened = 1;
        }

        // Slowing and stunning abilities cancel the target's queued move orders.
        if (a.targetMovementSpeedAndRangeFactor < 1000 || a.stunTarget > 0)
        {
            somethingHappened = 1;
            
            thingOrders.ClearMoveOrdersAndMovementAbilityOrdersToApply();
        }

        // After a stun or skip-turn lands, BecomeImmuneToStunAndFearForWhile gives a short
        // immunity, which the next stun checks.
        if (a.stunTarget > 0 || a.targetSkipTurn > 0)
        {
            if (this.IsImmuneToStunAndFear() <= 0)
            {
                somethingHappened = 1;
                if (a.stunTarget > 0)
                {
                    this.ApplyStun(a.stunTarget);
                }
                this.BecomeImmuneToStunAndFearForWhile();
            }
        }

        if (a.targetAmmoGain > 0)
        {
            int foundAbilities = 0;
            foreach (Ability ability in abilities)
            {
                if (ability.ammoGainPerBox > 0)
                {
                    if (general.gameMode.hasOverWorld <= 0 || ability.hideInOverWorld <= 0)
                    {
                        foundAbilities = 1;
                        this.shooting.SetOrAddAbilityArrows(ability,
                            this.shooting.GetAbilityArrowsCount(ability) + ability.ammoGainPerBox);
                        ScreamGainedAmmoForAbility(ability, ability.ammoGainPerBox);
                    }
                }
            }

            // When this thing has no ammo abilities the whole call goes to its follower and
            // returns that result, so nothing after this runs for this thing.
            if (foundAbilities <= 0)
            {
                //Gain from my follower if applicable
                if (movement.follower != null)
                {
                    if (manageMatch.ThingNotNull(movement.follower.thing) > 0)
                    {
                        return movement.follower.thing.GainAbilityEffect(a, castingThing, knockingPos, overWriteDuration);
                    }
                }
            }
        }

        if (a.removeNegativeBuffsFromTarget > 0)
        {
            int myAbilityEffectLocal = 0;
            // The index only advances when nothing is removed, because removal shifts the next
            // effect into the same slot; the refreshed effect itself is skipped.
            while (myAbilityEffectLocal < negativeAbilityEffects.Count)
            {
                if (negativeAbilityEffects[myAbilityEffectLocal] != null &&
                    negativeAbilityEffects[myAbilityEffectLocal] != abilityEffect)
                {
                    RemoveAbilityEffect(negativeAbilityEffects[myAbilityEffectLocal]);
                }
                else
                {
                    myAbilityEffectLocal++;
                }
            }

            somethingHappened = 1;
        }

        if (a.removePositiveBuffsFromTarget > 0)
        {
            for (int myAbilityEffectLocal = 0; myAbilityEffectLocal < positiveAbilityEffects.Count;)
            {
                if (positiveAbilityEffects[myAbilityEffectLocal] != null &&
                    positiveAbilityEffects[myAbilityEffectLocal] != abilityEffect)
                {
                    RemoveAbilityEffect(positiveAbilityEffects[myAbilityEffectLocal]);
                    somethingHappened = 1;
                }
                else
                {
                    myAbilityEffectLocal++;
                }
            }
        }

        // Only a new effect is added to the lists, triggers factor and HP recomputation, may start
        // following and gets its visual.
        if (alreadyAbilityEffectFound <= 0)
        {
            abilityEffect = new AbilityEffect(a, duration, castingThing, finalCastingPlayer);
            abilityEffects.Add(abilityEffect);

            if (abilityEffect.ability.effectIsPositive > 0)
            {
                positiveAbilityEffects.Add(abilityEffect);
            }

            if (abilityEffect.ability.effectIsNegative > 0)
            {
                negativeAbilityEffects.Add(abilityEffect);
            }

            UpdateFactorsWithCurrentAbilityList();
            TryIncreaseHPWithNewAbilityEffect(abilityEffect);

            if (abilityEffect.ability.followTarget > 0)
            {
                if (manageMatch.ThingNotNull(castingThing) > 0)
                {
                    // The caster starts following this thing only if its movement allows it; this
                    // thing's current follower and the caster's current lead are dropped first.
                    if (castingThing.movement.CanFollow(this.movement) > 0)
                    {
                        if (movement.follower != null)
                        {
                            movement.follower.StopFollowing();
                        }
                        castingThing.movement.StopFollowing();
                        castingThing.movement.StartFollowing(this.movement, abilityEffect.ability);
                        somethingHappened = 1;
                    }
                }
            }

            CreateAbilityEffectVisualForMe(a, abilityEffect);
        }

        // A refresh heals again only for self-only abilities; the healer's statistic never counts
        // a negative amount.
        if (alreadyAbilityEffectFound <= 0 || a.targetAlwaysSelf > 0)
        {
            if (a.targetHPGainInstant != 0)
            {
                long gained = Math.Max(0, a.targetHPGainInstant);
                if (this.ThingNotNull(castingThing)>0)
                {
                    castingThing.statRecorder.healedAmount += gained;
                }
                GainHealth(a.targetHPGainInstant, 0);
                somethingHappened = 1;
            }
        }

        if (a.removeAbilityEffectID != 0)
        {
            int removed = 0;

            // The id is clamped into the ability table, so any value maps to an existing entry.
            Ability aeToRemoveAbility = this.manageContent.abilities[
                Mathf.Clamp((int)a.removeAbilityEffectID, 0, manageContent.abilities.Count - 1)];

            for (int indexAbilityEffectsAlreadyOnThis = abilityEffects.Count - 1; indexAbilityEffectsAlreadyOnThis >= 0; indexAbilityEffectsAlreadyOnThis--)
            {
                AbilityEffect ae = abilityEffects[indexAbilityEffectsAlreadyOnThis];
                if (ae != null && ae.ability == aeToRemoveAbility)
                {
                    RemoveAbilityEffect(ae);
                    removed++;
                }
            }
        }

        if (somethingHappened > 0)
        {
            general.battleLogManager.AddGainedAbilityEffectEntry(castingThing, this, a);
        }

        return abilityEffect;
    }

    public int IsImmuneToStunAndFear()
    {
        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae.ability.targetImmuneToStunAndFear > 0)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Looks up the player's ability with base ability ID 63 and applies it to self, then sets its
    /// duration to 1 + the larger of its current duration and the type's stunImmunityDuration.
    /// </summary>
    public void BecomeImmuneToStunAndFearForWhile()
    {
        Ability a = player.FindAbilityByBaseAbilityID(63);
        if (a != null)
        {
            AbilityEffect res = this.GainAbilityEffect(a, this, null);
            res.duration = 1 + Mathf.Max(res.duration, thingType.stunImmunityDuration);
        }
        else
        {
            Debug.LogError("BecomeImmuneToStunAndFearForWhile: a = null");
        }
    }

    /// <summary>
    /// Removes each effect backwards through RemoveAbilityEffect so factors and HP are restored,
    /// then clears all three lists.
    /// </summary>
    void RemoveAllAbilityEffects()
    {
        for (int indexAbilityEffectsAlreadyOnThis = abilityEffects.Count - 1; indexAbilityEffectsAlreadyOnThis >= 0; indexAbilityEffectsAlreadyOnThis--)
        {
            AbilityEffect ae = abilityEffects[indexAbilityEffectsAlreadyOnThis];
            if (ae != null)
            {
                RemoveAbilityEffect(ae);
            }
        }
        positiveAbilityEffects.Clear();
        negativeAbilityEffects.Clear();
        abilityEffects.Clear();
    }

    /// <summary>
    /// The visual is instantiated at the converted position, moved under AbilityEffectsGroup at
    /// this transform's position with the prefab's own z, and stored on the effect so
    /// RemoveAbilityEffect can destroy it.
    /// </summary>
    private void CreateAbilityEffectVisualForMe(Ability a, AbilityEffect ae)
    {
        if (a.effectPrefab != null)
        {
            if (visualGroup != null)
            {
                if (a.createEffectPrefabSeparatelyFromTarget <= 0)
                {
                    float realZ = a.effectPrefab.transform.position.z;

                    Vector3 realPos = new Vector3(currentPos.x / 1000f, currentPos.y / 1000f * general.angleY / 1000f, realZ);
                    GameObject vv = Instantiate(a.effectPrefab, realPos,
                        Quaternion.identity);
                    vv.transform.SetParent(abilityEffectsGroup.transform);
                    vv.transform.localScale = Vector3.one;
                    float wFix = 0;
                    vv.transform.position = new Vector3(transform.position.x, transform.position.y + wFix, realZ);

                    ae.effectObject = vv;
                }
            }
        }
    }

    /// <summary>
    /// Takes the effect out of every list, recomputes speed, damage and damage-taken factors,
    /// undoes its HP scaling and destroys its visual.
    /// </summary>
    public void RemoveAbilityEffect(AbilityEffect ae)
    {
        if (ae != null)
        {
            abilityEffects.Remove(ae);
            if (ae.ability.effectIsPositive > 0)
            {
                positiveAbilityEffects.Remove(ae);
            }

            if (ae.ability.effectIsNegative > 0)
            {
                negativeAbilityEffects.Remove(ae);
            }

            UpdateFactorsWithCurrentAbilityList();
            TryDecreaseHPWithRemovedAbilityEffect(ae);

            Destroy(ae.effectObject);
        }
    }

    /// <summary>
    /// Recentres each effect visual on its parent; ShowVisual calls this after the group is shown
    /// again.
    /// </summary>
    private void UpdateVisualWithAbilityEffects()
    {
        foreach(AbilityEffect ae in abilityEffects)
        {
            if (ae != null)
            {
                if (ae.effectObject)
                {
                    ae.effectObject.transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds abilityEffectSpeedFactor as the product of all effects' factors. Example: 500 and
    /// 800 give 1000 * 500 / 1000 = 500, then 500 * 800 / 1000 = 400. Speed, damage and damage
    /// taken are then recomputed.
    /// </summary>
    private void UpdateFactorsWithCurrentAbilityList()
    {
        this.abilityEffectSpeedFactor = 1000;
        foreach (AbilityEffect ae in this.abilityEffects)
        {
            Ability a = ae.ability;
            if (ae != null)
            {
                if (a.targetMovementSpeedAndRangeFactor != 1000)
                {
                    abilityEffectSpeedFactor =
                        abilityEffectSpeedFactor * a.targetMovementSpeedAndRangeFactor / 1000;
                }
            }
        }
        
        foreach (AbilityEffect ae in this.abilityEffects)
        {
            Ability a = ae.ability;
            if (a.targetMovementSpeedAndRangeFactor != 1000 || a.stunTarget > 0)
            {
                CalcRealSpeed();

                // We need to recalculate in transit movement if it is speed that has been changed
                if (movement.inAir <= 0)
                {
                    // A grounded thing that is moving when slowed or stunned is retargeted to the
                    // centre of its next grid cell (cell coordinates times 1000).
                    if (a.targetMovementSpeedAndRangeFactor < 1000 || a.stunTarget > 0)
                    {
                        if (movement.nextGrid != null)
                        {
                            if (movement.hspeed != 0 || movement.vspeed != 0)
                            {
                                movement.SetTargetPos(new V2Int(movement.nextGrid.x * 1000,
                                    movement.nextGrid.y * 1000), 1, 0, 1);
                            }
                        }
                    }
                }
            }
        }

        CalcArmorAndDamageReduction();
        CalcDamage();
    }

    /// <summary>
    /// Keeps the same health share when the maximum changes. Example: hp 30000 of 60000 gives 30000
    /// / 60 = 500 per thousand; factor 1500 on type hp 60000 gives hpMax 90000 and hp 90 * 500 =
    /// 45000. The new maximum comes from thingType.hp, not the current hpMax.
    /// </summary>
    private void TryIncreaseHPWithNewAbilityEffect(AbilityEffect ae)
    {
        if (ae != null)
        {
            if (ae.ability.targetHpMaxFactor != 1000)
            {
                // Needs hpMax of at least 1000, since hpMax / 1000 is the divisor.
                long percentDamaged = hp / (hpMax / 1000);

                hpMax = LongMath.Clamp(thingType.hp / 1000 * ae.ability.targetHpMaxFactor, 1000,
                    long.MaxValue / 2);
                hp = Math.Max(hpMax / 1000 * percentDamaged, 1000);
            }
        }
    }

    /// <summary>
    /// Reverses the factor on the current hpMax. Example: hpMax 90000 and factor 1500 give 90000 /
    /// 1500 * 1000 = 60000; health keeps its share and never drops below 1000.
    /// </summary>
    private void TryDecreaseHPWithRemovedAbilityEffect(AbilityEffect ae)
    {
        if (ae != null)
        {
            if (ae.ability.targetHpMaxFactor != 1000)
            {
                long percentDamaged = hp / (hpMax / 1000);

                hpMax = LongMath.Clamp(hpMax / ae.ability.targetHpMaxFactor * 1000, 1000, 1073741823L);
                hp = Math.Max(hpMax / 1000 * percentDamaged, 1000);
            }
        }
    }

    public int HasAbilityEffectApplied(Ability a)
    {
        foreach (AbilityEffect item in abilityEffects)
        {
            if (item != null)
            {
                if (item.ability == a)
                {
                    return 1;
                }
            }
        }

        return 0;
    }
    /// <summary>
    /// Called once per round; an effect reaching 0 is removed, and the index only advances past
    /// effects that stay. Example: duration 1 becomes 0 and is removed in the same call.
    /// </summary>
    public void CountDownAbilityEffects()
    {
        for (int i = 0; i < abilityEffects.Count;)
        {
            abilityEffects[i].duration-= 1;
            if (abilityEffects[i].duration <= 0)
            {
                RemoveAbilityEffect(abilityEffects[i]);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Counts CustomUpdate frames per effect; TakeDamage reads this to spare just-applied effects.
    /// </summary>
    private void IncreaseAbilityEffectFramesOnTarget()
    {
        foreach (AbilityEffect item in abilityEffects)
        {
            if (item != null)
            {
                item.framesOnTarget++;
            }
        }
    }

    public int GetAbilityEffectFlying()
    {
        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae.ability.fly > 0)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the longest remaining stun duration, so callers use it both as a flag and as the
    /// number of turns left.
    /// </summary>
    public int IsStunned()
    {
        int highestStunValue = 0;
        foreach (AbilityEffect ae in this.abilityEffects)
        {
            if (ae.ability.stunTarget > 0 && ae.duration > highestStunValue)
            {
                highestStunValue = ae.duration;
            }
        }

        return highestStunValue;
    }

    /// <summary>
    /// Runs at the end of each action phase before CountDownAbilityEffects, so an effect with
    /// duration 3 ticks 3 times. Heals are capped at the missing HP; damage goes through TakeDamage
    /// with no knockback.
    /// </summary>
    public void UpdateOverTimeAbilityEffects()
    {
        for (int indexAbilityEffectsAlreadyOnThis = abilityEffects.Count - 1; indexAbilityEffectsAlreadyOnThis >= 0; indexAbilityEffectsAlreadyOnThis--)
        {
            AbilityEffect ae = abilityEffects[indexAbilityEffectsAlreadyOnThis];
            if (ae != null)
            {
                if (ae.ability.targetHpGainPerTurn > 0)
                {
                    GainHealth(Math.Min(ae.ability.targetHpGainPerTurn, hpMax - hp), 1);
                }

                if (ae.ability.targetDamagePerTurn > 0)
                {
                    long amount = TakeDamage(ae.ability.targetDamagePerTurn, ae.castingThing, 0, 1, null, 0, 0,
                        1000, 1000, null, ae.castingPlayer);
                    general.battleLogManager.AddDealDamageOverTimeEntry(ae.castingThing, this, amount, ae.ability);
                }
            }
        }
    }

    /// <summary>
    /// Skips the change when the material id already matches unless alwaysOverwrite is set, and
    /// destroys the previous material after assigning the new one.
    /// </summary>
    private void SetMaterial(Material newMaterial, ThingMaterialID newThingMaterialID, int alwaysOverwrite = 0)
    {
        if (alwaysOverwrite <= 0 && thingMaterialID == newThingMaterialID)
        {
            return;
        }
        
        thingMaterialID = newThingMaterialID;
        Material obsoleteMaterial = spriteRenderer.material;
        spriteRenderer.material = newMaterial;
        Destroy(obsoleteMaterial);
    }

    /// <summary>
    /// Applies the layer to this object and every child transform.
    /// </summary>
    private void SetLayer(int layerNr)
    {
        Transform[] childTransforms = this.GetComponentsInChildren<Transform>();
        foreach (Transform child in childTransforms)
        {
            child.gameObject.layer = layerNr;
        }
        gameObject.layer = layerNr;
    }

    /// <summary>
    /// Lower things on screen draw in front. Example: y 2.5 on the ground gives 100 * -2.5 = -250;
    /// with airOffy 0.5 the extra 0.1 gives round(100 * -1.9) = -190.
    /// </summary>
    public void RefreshSortingOrder(float airOffy)
    {
        float fixOff = 0;
        if (airOffy > 0)
        {
            fixOff += 0.1f;
        }

        spriteRenderer.sortingOrder = Mathf.RoundToInt(100 * (-transform.position.y + airOffy + fixOff));
    }

    public void HideVisual()
    {
        if (visualGroup != null)
        {
            if (visualGroup.activeSelf)
            {
                visualGroup.SetActive(false);
            }
        }
    }

    /// <summary>
    /// removeFlashTimerOffValue is negative, so showing a thing without a running flash also resets
    /// its material.
    /// </summary>
    public void ShowVisual()
    {
        if (visualGroup != null)
        {
            if (visualGroup.activeSelf == false)
            {
                visualGroup.SetActive(true);
            }
        }
        visual.SetActive(true);
        UpdateVisualWithAbilityEffects();

        if (removeFlashTimer < 0)
        {
            RemoveDamageFlash();
        }
    }

    /// <summary>
    /// Hides the bar at full health, while the battle UI is hidden, or for types the AI treats as
    /// indestructible above 70% (example: hpMax 100000 hides above 70000). Otherwise the bar is
    /// created or refreshed with whole health points; a single human player's own things use the
    /// green colour.
    /// </summary>
    public void UpdateHealthBar()
    {
        if (hp >= hpMax)
        {
            HideHealthBar();
            return;
        }
        else if (manageUI.battleUITemporarilyHidden > 0)
        {
            HideHealthBar();
            return;
        }
        else if (thingType.aiConsidersItIndestructible > 0)
        {
            if (hp > hpMax / 10 * 7)
            {
                HideHealthBar();
                return;
            }
        }


        if (hp > 0)
        {
            Color colorFull;
            if (general.humanPlayersNr <= 1 && player.isHumanPlayer == 1)
            {
                colorFull = general.manageUI.colorHappyGreen;
            }
            else
            {
                colorFull = player.colorScheme.healthBarColor;
            }

            if (healthBarGroup == null)
            {
                healthBarGroup = Instantiate(healthBarObjectPref, visualGroup.transform);
            }
            else
            {
                healthBarGroup.SetActive(true);
            }

            if (healthBarSegmented == null)
            {
                GameObject newHealthBarBar = Instantiate(healthBarPrefab, healthBarGroup.transform);
                healthBarSegmented = newHealthBarBar.GetComponent<HealthBarSegmented>();
                healthBarSegmented.Init(colorFull, (int)hp / 1000, (int)hpMax / 1000);
            }
            else
            {
                healthBarSegmented.colorFull = colorFull;
                healthBarSegmented.Refresh((int)hp / 1000, (int)hpMax / 1000);
            }
        }
        else
        {
            HideHealthBar();
        }
    }

    private void HideHealthBar()
    {
        if (healthBarGroup)
        {
            healthBarGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Rotation loses 10% per frame. Scale example with effectScaleSlowDown 4: from 10 towards 1000
    /// the step is (10 - 1000) / 4 = -247, giving 257, then 442, and so on, until the step
    /// truncates to 0 and the scale snaps to the target and the collider is enabled again.
    /// </summary>
    void TweenVisuals()
    {
        if (visualRotation != 0)
        {
            visualRotation += -visualRotation * 0.1f;
            if (Mathf.Abs(visualRotation) < 0.1f) //snappa på vissa toleranser
            {
                visualRotation = 0;
            }
            visual.transform.rotation = Quaternion.Euler(new Vector3(0, 0, visualRotation));
        }

        if (effectScale != effectScaleTarget)
        {
            int difScale = (effectScale - effectScaleTarget) / thingType.effectScaleSlowDown;
            effectScale -= difScale;
            if (Mathf.Abs(difScale) <= 0)
            {
                effectScale = effectScaleTarget;
                polygonCollider2D.enabled = true;
            }
            visualGroup.transform.localScale = visualLocalScaleOriginalForThisThing * (float)effectScale / 1000;
        }
    }

    /// <summary>
    /// Picks the hostile, allied or own selection prefab from the local player's diplomacy, using
    /// the plain one when there is no local player; the object is created once and only re-enabled
    /// later.
    /// </summary>
    public void ShowSelection()
    {
        if (selectionObject == null)
        {
            if (general.locallyControlledPlayer != null)
            {
                if (general.locallyControlledPlayer.diplomacy[player.id] <= 0)
                {
                    selectionObject = Instantiate(selectionHostileObjectPref, visualGroup.transform);
                }
                else if (player.isLocallyControlledPlayer <= 0 && general.locallyControlledPlayer.diplomacy[player.id] > 0)
                {
                    selectionObject = Instantiate(selectionAlliedObjectPref, visualGroup.transform);
                }
                else
                {
                    selectionObject = Instantiate(selectionObjectPref, visualGroup.transform);
                }
            }
            else
            {
                selectionObject = Instantiate(selectionObjectPref, visualGroup.transform);
            }
        }
        else
        {
            selectionObject.SetActive(true);
        }
    }

    public void HideSelection()
    {
        if (selectionObject)
        {
            selectionObject.SetActive(false);
        }
    }

    /// <summary>
    /// A selected thing keeps its selection ring; otherwise hovering alone shows or hides it.
    /// </summary>
    void UpdateHoverStatus()
    {
        if (selectedStatus > 0)
        {
            return;
        }

        if (hoverStatus > 0)
        {
            ShowSelection();
        }
        else
        {
            HideSelection();
        }
    }

    /// <summary>
    /// With owner sprites turned off globally, or for types that cannot be attacked, the marker is
    /// hidden; otherwise it is created once and tinted with the owner's colour.
    /// </summary>
    public void RefreshOwnerSprite()
    {
        if (general.showOwnerSprites <= 0)
        {
            if (ownerSprite != null)
            {
                ownerSprite.SetActive(false);
            }
            return;
        }
        
        if (thingType.canBeAttacked == 0)
        {
            if (ownerSprite != null)
            {
                ownerSprite.SetActive(false);
            }
        }
        else
        {
            if (ownerSprite == null)
            {
                ownerSprite = Instantiate(ownerSpritePref, visualGroup.transform);
            }
            else
            {
                ownerSprite.SetActive(true);
            }

            if (ownerSpriteRenderer == null)
            {
                ownerSpriteRenderer = ownerSprite.GetComponent<SpriteRenderer>();
            }

            if (player != null && player.colorScheme != null)
            {
                ownerSpriteRenderer.color = player.colorScheme.color;
            }
        }
    }

    public void RefreshShadowAndSprite()
    {
        RefreshOwnerSprite();
        shadow.SetActive(true);
        
        // Types with a wall sprite style above 0 keep their current sprite.
        if ((int)thingType.wallSpriteStyle <= 0)
        {
            spriteRenderer.sprite = thingType.sprite;
        }
    }
    
    public void UpdateVisualWithNewSpeeds()
    {
        if ((int)thingType.wallSpriteStyle <= 0)
        {
            UpdateVisualWithHorisontal(movement.hspeed);
        }
    }

    /// <summary>
    /// A value of 0 leaves both flips unchanged.
    /// </summary>
    private void UpdateVisualWithHorisontal(int horisontal)
    {
        if (horisontal > 0)
        {
            spriteRenderer.flipX = false;
            shadowRenderer.flipX = false;
        }

        if (horisontal < 0)
        {
            spriteRenderer.flipX = true; 
            shadowRenderer.flipX = true;
        }
    }

    /// <summary>
    /// Sets the scale to 1250 so TweenVisuals shrinks it back; with a slow-down of 1 it would
    /// return in a single frame, so the pop is skipped.
    /// </summary>
    public void PopBigger()
    {
        if (thingType.effectScaleSlowDown == 1)
        {
            return;
        }
        
        effectScale = 1250;
    }

    private void UpdateKingPointerSize()
    {
        if (this.isKing <= 0)
        {
            return;
        }

        if (kingPointerObject == null)
        {
            return;
        }
        float sizer = 2 * general.cameraDistance / this.manageUI.cameraMoves.cameraDistanceMax;
        sizer = Mathf.Clamp(sizer, 0.15f, 1.2f);
        this.kingPointerObject.transform.localScale = new Vector3(sizer, sizer, sizer);
    }

    /// <summary>
    /// The flash lasts manageUI.flashDuration in net.dTime units, counted down by
    /// DamageFlashRemoving.
    /// </summary>
    void FlashVisualsForDamage()
    {
        if (spriteRenderer != null)
        {
            SetMaterial(flashMaterial, ThingMaterialID.damage);
        }
        removeFlashTimer = manageUI.flashDuration;
    }

    /// <summary>
    /// Example: flashDuration 100 and dTime 16 go below 0 on the 7th call, which restores the
    /// material and sets the timer back to the off value.
    /// </summary>
    void DamageFlashRemoving()
    {
        if (removeFlashTimer != removeFlashTimerOffValue)
        {
            removeFlashTimer -= net.dTime;
            if (removeFlashTimer < 0)
            {
                RemoveDamageFlash();
            }
        }
    }

    private void RemoveDamageFlash()
    {
        removeFlashTimer = removeFlashTimerOffValue;
        if (spriteRenderer != null && player != null)
        {
            SetDefaultOrInvisibleMaterial();                
        }
    }

    /// <summary>
    /// A sound setting of 0 mutes; disableUntil is stored on the Sound object, so replaying that
    /// Sound before disableDuration has passed is skipped for every caller.
    /// </summary>
    public void PlaySound(Sound sound, float volume)
    {
        if (general.soundSetting == 0)
        {
            return;
        }

        if (sound.disableUntil > general.appRunTime)
        {
            return;
        }

        sound.disableUntil = general.appRunTime + sound.disableDuration;

        audioSource.clip = sound.audioClip;
        audioSource.volume = volume * general.soundSetting / 1000;
        if (audioSource.isActiveAndEnabled)
        {
            audioSource.Play();
        }
    }

    public void PlaySoundRandom(List<Sound> soundList)
    {
        if (soundList == null)
        {
            return;
        }
            
        if (soundList.Count <= 0)
        {
            return;
        }
        // Uses UnityEngine.Random, not general.rnd, because the choice only affects audio; the int
        // overload never returns Count.
        int index = Mathf.FloorToInt(UnityEngine.Random.Range(0, soundList.Count));
        PlaySound(soundList[index], soundList[index].volume);
    }

    /// <summary>
    /// Picks the sound set from the attacker's weapon material; metal and large swords sound
    /// different against wooden armour.
    /// </summary>
    public void PlayHitSound(ThingType hitterThingType, Thing ttarget, int forceArrowSound = 0)
    {
        if (forceArrowSound > 0)
        {
            PlaySoundRandom(manageSound.woodHitFlesh);
            return;
        }
        switch (hitterThingType.weaponMaterial)
        {
            case WeaponMaterial.flesh:
                PlaySoundRandom(manageSound.fleshHitFlesh); break;
            case WeaponMaterial.wood:
                PlaySoundRandom(manageSound.woodHitFlesh); break;
            case WeaponMaterial.metal:
                if (ttarget.thingType.armorMaterial == ArmorMaterial.wood)
                {
                    PlaySoundRandom(manageSound.metalHitWood);
                }
                else
                {
                    PlaySoundRandom(manageSound.metalHitFlesh);
                }
                
                break;
            case WeaponMaterial.hammer:
                PlaySoundRandom(manageSound.hammer_hit_flesh); break;
            case WeaponMaterial.spear:
                PlaySoundRandom(manageSound.spearHit); break;
            case WeaponMaterial.largeSword:
                if (ttarget.thingType.armorMaterial == ArmorMaterial.wood)
                {
                    PlaySoundRandom(manageSound.metalHitWood);
                }
                else
                {
                    PlaySoundRandom(manageSound.largeSwordHit);
                }
                break;
            case WeaponMaterial.snake:
                PlaySoundRandom(manageSound.snakeHit); break;
            case WeaponMaterial.necromancer:
                PlaySoundRandom(manageSound.necromancerHit); break;
            case WeaponMaterial.wolfRider:
                PlaySoundRandom(manageSound.wolf_rider_hit); break;
            case WeaponMaterial.sapling:
                PlaySoundRandom(manageSound.sapling_hit); break;
            default: 
                PlaySoundRandom(manageSound.fleshHitFlesh); break;
        }
    }

    /// <summary>
    /// Silences every present thing of this player in the circle, this one included, except those
    /// skipped with probability chanceToMiss.
    /// </summary>
    public void SilenceAlliesTextsInCircle(int duration, float chanceToMiss)
    {
        for (int i = 0; i < this.circle.circlePlayerLists[player.id].ourThings.Count; i++)
        {
            Thing t = circle.circlePlayerLists[player.id].ourThings[i];
            if (ThingNotNull(t) > 0)
            {
                if (UnityEngine.Random.value < chanceToMiss)
                {
                    continue;
                }

                t.noTextBubblesDelay = duration;
            }
        }
    }

    /// <summary>
    /// Each Scream method first removes the text bubbles already attached to this object, so a new
    /// bubble replaces the old one.
    /// </summary>
    private void ScreamImKing()
    {
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string message = this.localizationManager.RTags1(this.localizationManager.dictionary["stats_im_king"], this.player.name);
        this.manageUI.CreateTextBubble(message, base.gameObject, 120, TextBubbleType.general, 0);
    }

    private void ScreamImNeutral()
    {
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string message = this.localizationManager.dictionary["stats_im_neutral"];
        this.manageUI.CreateTextBubble(message, base.gameObject, 5, TextBubbleType.general, 0);
    }

    private void ScreamMovingActivated()
    {
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string message = localizationManager.dictionary["stats_moving_active"];
        manageUI.CreateTextBubble(message, base.gameObject, 3, TextBubbleType.creatureReply, 0);
    }

    private void ScreamOrderingAbilityActivated()
    {
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string prefix = localizationManager.dictionary["other_cast_spell"];
        string message = localizationManager.RTags1(prefix, localOrderingAbility.name);
        manageUI.CreateTextBubble(message, base.gameObject, 3, TextBubbleType.creatureReply, 0);
    }

    public void ScreamGainedCastableAbility(Ability a)
    {
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string message = "+" + a.name;
        manageUI.CreateTextBubble(message, base.gameObject, 4, TextBubbleType.general, 0);
    }

    public void ScreamThingTypeName(ThingType tt)
    {
        if (tt == null)
        {
            return;
        }
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string message = tt.name;
        manageUI.CreateTextBubble(message, base.gameObject, 4, TextBubbleType.general, 0);
    }

    public void ScreamGainedAmmoForAbility(Ability a, int count)
    {
        manageUI.DestroyTextBubblesWithTarget(base.gameObject);
        string message = "+" + count + " " + a.name;
        manageUI.CreateTextBubble(message, base.gameObject, 4, TextBubbleType.general, 0);
    }

    /// <summary>
    /// Immobile or rooted things get 0 and followers copy their leader's speed. Otherwise
    /// moveFactor equals abilityEffectSpeedFactor. Example: speed 3000 at 500 gives 1500 (then
    /// clamped to speedMin to speedMax), and movementRange 6000 becomes 6000 * 1500 / 3000 = 3000,
    /// at least 1500.
    /// </summary>
    public void CalcRealSpeed()
    {
        if (thingType.isMobile <= 0 || IsRooted() > 0)
        {
            realSpeed = 0;
            return;
        }
        if (movement.IsFollowing() > 0)
        {
            realSpeed = movement.following.thing.realSpeed;
            return;
        }
        this.moveFactor = 1000;
        this.moveFactor = Mathf.Clamp(this.moveFactor, 5, 100000);

        int tempMovingFactor = 1000;
        tempMovingFactor = tempMovingFactor * abilityEffectSpeedFactor / 1000;

        this.moveFactor = this.moveFactor * tempMovingFactor / 1000;

        realSpeed = thingType.speed * moveFactor / 1000;
        realSpeed = Mathf.Clamp(realSpeed, general.speedMin, general.speedMax);
        realMovementRange = Mathf.Max(1500, thingType.movementRange * realSpeed / thingType.speed);
    }

    /// <summary>
    /// Multiplies type damage by each effect's deal factor. Example: 10000 with factors 1500 and
    /// 800 gives 1500 * 800 / 1000 = 1200, so damage 12000; dps follows.
    /// </summary>
    private void CalcDamage()
    {
        long damageTemp = thingType.damage;

        int extraDamage = 1000;
        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae != null)
            {
                if (ae.ability.targetDamageDealFactor != 1000)
                {
                    extraDamage = extraDamage * ae.ability.targetDamageDealFactor / 1000;
                }
            }
        }

        if (extraDamage != 1000)
        {
            damageTemp = damageTemp * extraDamage/ 1000;
        }
        
        this.damage = damageTemp;

        CalcDps();
    }

    /// <summary>
    /// Example: damage 12000 and attackRetryTimer 500 give dps 24000; without attacks or a timer
    /// the old dps stays.
    /// </summary>
    private void CalcDps()
    {
        if (thingType.canAttack > 0)
        {
            int attackSpeed = thingType.attackRetryTimer; // nr of steps are inverse to number of attacks
            if (attackSpeed > 0)
            {
                dps = this.damage * 1000 / attackSpeed;
            }
        }
    }

    /// <summary>
    /// Example: two effects at 500 give 250, so hits remove a quarter of their amount before the
    /// mounted factor.
    /// </summary>
    private void CalcArmorAndDamageReduction()
    {
        this.damageTakeFactor = 1000;
        int bufferedFactor = 1000;
        foreach (AbilityEffect ae in this.abilityEffects)
        {
            if (ae != null)
            {
                if (ae.ability.targetDamageTakeFactor != 1000)
                {
                    bufferedFactor = bufferedFactor * ae.ability.targetDamageTakeFactor / 1000;
                }
            }
        }

        if (bufferedFactor != 1000)
        {
            this.damageTakeFactor = this.damageTakeFactor * bufferedFactor / 1000;
        }
    }

    private void CalcLifeInsuranceFactor()
    {
        lifeInsuranceFactor = 1000;
    }

    private void CalcRegenFactor()
    {
        regenFactor = 1000;
    }

    private void CalcTerrainPenaltyFactor()
    {
        terrainPenaltyFactor = 1000;
    }

    /// <summary>
    /// Sorts the given list in place by V2Int.SqrMagnitude from currentPos with a reduction
    /// argument of 100 and returns the same list.
    /// </summary>
    public List<Thing> SortByDistance(List<Thing> tlist)
    {
        if (tlist.Count <= 1)
        {
            return tlist;
        }

        int reduction = 100;
        tlist.Sort((t1, t2) => V2Int.SqrMagnitude(currentPos, t1.currentPos, reduction).CompareTo(V2Int.SqrMagnitude(currentPos, t2.currentPos, reduction)));
        return tlist;
    }

    /// <summary>
    /// A thing marked destroyed counts as null, so code uses these helpers instead of plain null
    /// checks.
    /// </summary>
    public int ThingIsNull(Thing tthing)
    {
        if (tthing == null || tthing.hasBeenDestroyed > 0)
        {
            return 1;
        }

        return 0;
    }

    public int ThingNotNull(Thing tthing)
    {
        if (tthing != null && tthing.hasBeenDestroyed <= 0)
        {
            return 1;
        }

        return 0;
    }

    public int HasNegativeAbilityOrOtherEffects()
    {
        if (this.negativeAbilityEffects.Count > 0)
        {
            return 1;
        }

        return 0;
    }

    public int HasPositiveAbilityOrOtherEffects()
    {
        if (this.positiveAbilityEffects.Count > 0)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Searches only the positive and negative sublists, so an effect that is neither is never
    /// found here, unlike HasAbilityEffectApplied.
    /// </summary>
    public int HasAbilityEffectOfAbility(Ability a)
    {
        if (a.effectIsNegative > 0)
        {
            foreach (AbilityEffect ae in this.negativeAbilityEffects)
            {
                if (ae != null)
                {
                    if (ae.ability == a)
                    {
                        return 1;
                    }
                }
            }
        }

        if (a.effectIsPositive > 0)
        {
            foreach (AbilityEffect ae in this.positiveAbilityEffects)
            {
                if (ae != null)
                {
                    if (ae.ability == a)
                    {
                        return 1;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Only positive effects can grant immunity to negative abilities.
    /// </summary>
    public int IsImmuneToNegativeAbilities()
    {
        foreach (AbilityEffect ae in this.positiveAbilityEffects)
        {
            if (ae != null)
            {
                if (ae.ability.immuneToNegativeAbilities > 0)
                {
                    return 1;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Local input for this thing: tracks selection time, handles the next_ability hotkey and
    /// clicks on this thing while it is not transported, and selects it. A select click needs more
    /// than 0.1 s without a selection of local things, so one click does not select and deselect at
    /// once.
    /// </summary>
    private void MouseOverActionsAndHotkeys()
    {
        if (selectedStatus > 0)
        {
            haveBeenSelectedTime += Time.deltaTime;
        }
        else
        {
            haveBeenSelectedTime = 0;
        }

        if (manageMatch.isPaused != 0 || general.manageChat.IsTypingChat() > 0)
        {
            return;
        }

        if (this.ThingIsNull(transportedBy) <= 0)
        {
            return;
        }

        if (selectedStatus > 0 && player == general.locallyControlledPlayer)
        {
            if (Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.thingCommands, "next_ability")))
            {
                SelectNextActivity(1);
            }
        }

        if (manageUI.ClickedOnUI(0) > 0)
        {
            return;
        }

        if (manageUI.GetThingsUnderMouse().Contains(this))
        {
            if (selectedStatus > 0 && player == general.locallyControlledPlayer)
            {
                if (manageUI.ThingIsClicked(this, manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mouse, "remove_selection"), 1) > 0)
                {
                    SelectNextActivity(1);
                }
            }

            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1) || Input.GetKeyDown(KeyCode.Mouse2))
            {
                if (manageUI.ThingIsClicked(this, manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mouse, "select"), 1) > 0)
                {
                    if (manageSelection.timeWithoutSelectionOnLocalPlayerThings > 0.1f)
                    {
                        manageMatch.lastGameStepWhereThingWasLeftClicked = net.gameStepId;
                        if (selectedStatus <= 0)
                        {
                            // Selecting an own thing starts in movement mode if it can move,
                            // otherwise in the first usable targeted ability; other players'
                            // things are only marked selected for viewing.
                            if (player == general.locallyControlledPlayer)
                            {
                                if (thingType.isMobile > 0)
                                {
                                    orderingMode = OrderingMode.movement;
                                }
                                else if (ChooseNextLocalAbilityNoWrapWithArrowsCooldown() > 0)
                                {
                                    orderingMode = OrderingMode.ability;
                                    ScreamOrderingAbilityActivated();
                                }

                                SelectOnlyMe();
                            }
                            else
                            {
                                manageSelection.MarkOnlyThingSelectedLocally(this);
                            }
                        }
                    }
                }
            }
        }
    }

    public void SelectOnlyMe()
    {
        movement.SetChoosingStartPos(currentPos, 1);
        manageSelection.MarkOnlyThingSelectedLocally(this);
    }

    /// <summary>
    /// Cycles the local ordering mode: movement goes to the first targeted ability with ammo,
    /// cooldown and health, abilities step forward, and after the last one the mode returns to
    /// movement. Example with [A ready, B not targeted, C ready]: movement, A, C, movement. A
    /// stunned thing shows its remaining stun turns instead.
    /// </summary>
    private void SelectNextActivity(int direction)
    {
        if (this.IsStunned() > 0)
        {
            Vector3 messageSpot = Camera.main.WorldToScreenPoint(transform.position);
            manageUI.ShowToast(localizationManager.RTags2(localizationManager.dictionary["stats_selected_thing_is_stunned"],
                    thing.thingType.name, thing.IsStunned() + "")
                , messageSpot, 0);

            return;
        }
        movement.SetChoosingStartPos(currentPos, 1);

        if (direction > 0)
        {
            if (orderingMode == OrderingMode.movement)
            {
                SetLocalOrderingAbility(null);

                foreach (Ability ab in abilities)
                {
                    if (ab != null)
                    {

                        if (ab.isTargetedAbility > 0)
                        {
                            if (shooting.HasArrowsCooldownHealthFor(ab) > 0)
                            {
                                if (general.gameMode.hasOverWorld <=0 || ab.hideInOverWorld <= 0)
                                {
                                    SetLocalOrderingAbility(ab);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (localOrderingAbility != null)
                {
                    orderingMode = OrderingMode.ability;
                    ScreamOrderingAbilityActivated();
                }
            }
            else if (orderingMode == OrderingMode.ability)
            {
                if (ChooseNextLocalAbilityNoWrapWithArrowsCooldown() > 0)
                {
                    orderingMode = OrderingMode.ability;
                    ScreamOrderingAbilityActivated();
                }
                else
                {
                    orderingMode = OrderingMode.movement;
                    SetLocalOrderingAbility(null);
                    ScreamMovingActivated();
                }
            }
        }
    }

    /// <summary>
    /// Searches from the slot after the current ability without wrapping; a current ability not in
    /// the list gives IndexOf -1, so the search starts at 0.
    /// </summary>
    private int ChooseNextLocalAbilityNoWrapWithArrowsCooldown()
    {
        if (abilities.Count <= 0)
        {
            return 0;
        }

        if (this.IsStunned() > 0)
        {
            return 0;
        }

        int indexNow = 0;
        if (localOrderingAbility == null)
        {
            indexNow = 0;
        }
        else
        {
            indexNow = abilities.IndexOf(localOrderingAbility) + 1;
        }

        for (int i = indexNow; i < abilities.Count; i++)
        {
            Ability abilityLocal = abilities[i];
            if (abilityLocal != null)
            {
                if (abilityLocal.isTargetedAbility > 0)
                {
                    if (shooting.HasArrowsCooldownHealthFor(abilityLocal) > 0)
                    {
                        if (general.gameMode.hasOverWorld <=0 || abilityLocal.hideInOverWorld <= 0)
                        {
                            SetLocalOrderingAbility(abilityLocal);
                            return 1;
                        }
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Builds the tooltip text: name, health in whole points with any decay countdown, then attacks
    /// times base damage and the difference from type damage. Example: damage 12000 against 10000
    /// adds " +2"; differences below 1000 show as 0.
    /// </summary>
    public string GetDetailsString()
    {
        string s;
        Dictionary<string, string> ds = this.localizationManager.dictionary;
        if (thingType == null)
        {
            Debug.LogWarning("Getdetailsstring thingtype null");
            return "";
        }
        s = thingType.name;
        if (thingType.canBeAttacked == 1)
        {
            s += "\n" + ds["stats_health"] + ": " + Mathf.RoundToInt(hp / 1000f) + " / " + Mathf.RoundToInt(hpMax / 1000f);
            if (unSpawnDelay > 0)
            {
                s += "<color=#ff6c6c>, " + ds["stats_degrades_in_seconds"] + " " + unSpawnDelay + "</color>";
            }
        }
        if (thingType.canAttack == 1)
        {
            s += "\n" + ds["stats_damage"] + ": " + thingType.nrOfAttacks + " x " + (thingType.damage / 1000f);

            if (damage > thingType.damage)
            {
                s += "<color=#7fcf20> +" + (damage - thingType.damage) / 1000 + "</color>";
            }

            if (damage < thingType.damage)
            {
                s += "<color=#7fcf20> " + (damage - thingType.damage) / 1000 + "</color>";
            }
        }


        return s;
    }

    /// <summary>
    /// Lists effects with a duration. Example: 2000 damage per turn and 3 rounds left give the
    /// name, then " (", the localized short damage label, ": 2 x 3)".
    /// </summary>
    public string GetAbilityEffectsString()
    {
        string s = "";
        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae.ability.durationOnTarget > 0)
            {
                if (s != "")
                {
                    s += ", ";
                }

                s += ae.ability.name;

                if (ae.ability.targetDamagePerTurn > 0)
                {
                    s += " (" + this.localizationManager.dictionary["stats_damage_short"] + ": " + ae.ability.targetDamagePerTurn / 1000 + " x " + Mathf.RoundToInt(ae.duration) + ")";
                }
                else
                {
                    s += " (" + Mathf.RoundToInt(ae.duration) + ")";
                }
            }
        }

        if (s != "")
        {
            s = this.localizationManager.dictionary["stats_ongoing_ability_effects"] + ": " + s;
        }
        return s;
    }

    /// <summary>
    /// Counts as moving when it has velocity, waypoints, or, in the action phase, pending move
    /// orders.
    /// </summary>
    public int AnimationWiseIsMoving()
    {
        if (movement.hspeed != 0 || movement.vspeed != 0)
        {
            return 1;
        }

        if (movementList.Count > 0)
        {
            return 1;
        }

        if (this.thingOrders.GetMoveOrdersDistanceAccurateOnlyLocalplayer(thingOrders.ordersToApply) > 0)
        {
            if (general.managePhases.phase == Phase.action)
            {
                return 1;
            }
        }

        return 0;
    }

    public int IsCertainlyMovingToAnotherCircleOrCircleAreaForAI()
    {
        if (movementList.Count > 1)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Handles the set_target key for the local owner's singly selected thing outside the UI.
    /// Outside the order phase it shows a wait message and deselects; in movement mode it checks
    /// mobility, stun and root and then queues a move; in ability mode it aims the ability.
    /// </summary>
    private void MouseMovementInput()
    {
        if (haveBeenSelectedTime < 0.1f)
        {
            return;
        }
        if (Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mouse, "set_target")) == true && player == general.locallyControlledPlayer)
        {
            if (selectedStatus == 1)
            {
                if (manageUI.ClickedOnUI(0) <= 0)
                {
                    if (managePhases.phase != Phase.giveOrders)
                    {
                        if (manageUI.mouseBattlePos != null)
                        {
                            string message = "";
                            if (managePhases.phase == Phase.waitForOthers)
                            {
                                message = localizationManager.dictionary["other_please_wait_players"];

                            }
                            else
                            {
                                message = localizationManager.dictionary["other_please_wait_for_action_to_end"];
                            }

                            manageUI.CreateFlyingLabel(
                                manageUI.mouseBattlePos.x,
                                manageUI.mouseBattlePos.y,
                                message,
                                Color.white,
                                FlyingLabelType.message
                                , -1, 1);

                        }

                        manageSelection.MarkAllThingsNotSelectedLocally(1);
                    }
                    else
                    {
                        switch (orderingMode)
                        {
                            case OrderingMode.movement:
                                // Without shift, a thing that already has shift-queued moves just
                                // gets deselected, ending the queue.
                                if (!(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
                                {
                                    if (newShiftMovesHaveBeenAddedSinceGotSelected > 0)
                                    {
                                        manageSelection.MarkAllThingsNotSelectedLocally(1);
                                        break;
                                    }
                                }
                                if (thingType.isMobile <= 0)
                                {
                                    manageUI.CreateFlyingLabel(currentPos.x, currentPos.y,
                                        localizationManager.RTags1(localizationManager.dictionary["other_cant_move"], thingType.name),
                                        Color.white, FlyingLabelType.message
                                        , -1, 1);
                                    manageSelection.MarkAllThingsNotSelectedLocally(1);
                                }
                                else
                                {
                                    if (this.IsStunned() > 0)
                                    {
                                        manageUI.CreateFlyingLabel(currentPos.x, currentPos.y,
                                            localizationManager.RTags1(localizationManager.dictionary["other_cant_move_stunned"], thingType.name),
                                            Color.white, FlyingLabelType.message
                                            , -1, 1);
                                        manageSelection.MarkAllThingsNotSelectedLocally(1);
                                        break;
                                    }

                                    if (this.IsRooted() > 0)
                                    {
                                        manageUI.CreateFlyingLabel(currentPos.x, currentPos.y,
                                            localizationManager.RTags1(localizationManager.dictionary["other_cant_move_rooted"], thingType.name),
                                            Color.white, FlyingLabelType.message
                                            , -1, 1);
                                        manageSelection.MarkAllThingsNotSelectedLocally(1);
                                        break;
                                    }
                                    movement.UpdateChoosingPos();

                                    if (movement.choosingPos != null)
                                    {
                                        Order order = manageOrders.CreateMoveOrder(movement.choosingPos.x, movement.choosingPos.y, player, this);
                                        thingOrders.AddNewOrder(order);
                                        movement.SetNextTurnTargetPos(movement.choosingPos);
                                        manageUI.lastGameStepOfMovingSelectedUnits = net.gameStepId;
                                        //sound
                                        if (thingType.thingSoundSet != null && thingType.thingSoundSet.selected != null &&
                                            thingType.thingSoundSet.confirm.Count > 0)
                                        {
                                            if (general.loadSounds > 0)
                                            {
                                                manageSound.PlayCreatureResponse(thingType,
                                                    thingType.thingSoundSet.confirm);
                                            }
                                        }
                                        else
                                        {
                                            manageSound.PlaySoundOnScreen(manageSound.walk, 0, 0, 0, 1);
                                        }

                                        // Without shift the selection ends after one order; with
                                        // shift the next move starts from the chosen point.
                                        if (!(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
                                        {
                                            manageSelection.MarkAllThingsNotSelectedLocally(1);
                                        }
                                        else
                                        {
                                            newShiftMovesHaveBeenAddedSinceGotSelected = 1;
                                            movement.SetChoosingStartPos(movement.choosingPos, 0);
                                        }

                                        manageUI.SelectNextUnitIfApplicable(this);
                                    }
                                }

                                break;

                            case OrderingMode.ability:
                                SetAbilityTargetToChoosingPos();
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Abilities whose number of casts can be chosen open the popup when more than one cast is
    /// possible; otherwise the order is created with 0 casts chosen.
    /// </summary>
    public void SetAbilityTargetToChoosingPos()
    {
        if (localOrderingAbility != null && shooting.choosingPos != null)
        {
            if (localOrderingAbility.chooseNumberOfCastsPerRound > 0 &&
                GetNumberOfMaxChoosableCasts(localOrderingAbility) > 1)
            {
                managePopups.ShowNumberOfCastOptionsPopup(localOrderingAbility, this.thing);
            }
            else
            {
                CreateAbilityOrderLocalPlayer(0);
            }

            manageUI.SelectNextUnitIfApplicable(this);
        }
        else
        {
            Debug.LogError("Input error, nulls. Orderingmode: " + orderingMode + " shooting.choosingpos: " + shooting.choosingPos + " orderingAbility: " + localOrderingAbility);
        }
    }

    /// <summary>
    /// Example: hp 25000 and casterLosesHealth 5000 allow (25000 - 1000) / 5000 = 4 casts, keeping
    /// at least 1000 HP; with 5 casts per round and 10 ammo the result is 4, never above 6.
    /// </summary>
    public int GetNumberOfMaxChoosableCasts(Ability a)
    {
        const int max = 6;
        long maxAmmo = max;
        if (a.casterLosesHealth > 0)
        {
            maxAmmo = (thing.hp - 1000) / a.casterLosesHealth;
        }

        long result = Mathf.Min(a.numberOfCastsPerRound, this.shooting.GetAbilityArrowsCount(a),
            (int)maxAmmo, max);
        if (result >= max)
        {
            return max;
        }

        return (int)result;
    }

    /// <summary>
    /// Queues a shoot order at shooting.choosingPos with no distance limit, shows targeting,
    /// deselects and plays a sound. Teleporting a king while moving the leader to a grid wins only
    /// shows a warning; the order is still created.
    /// </summary>
    public void CreateAbilityOrderLocalPlayer(byte numberOfCastsChosen)
    {
        if (localOrderingAbility != null)
        {
            var maxDist = -1;
            Order order = manageOrders.CreateShootOrder(shooting.choosingPos.x, shooting.choosingPos.y, player, this, 
                localOrderingAbility.id, numberOfCastsChosen, maxDist);
            thingOrders.AddNewOrder(order);
            shooting.ShowTargetingEffects(shooting.choosingPos);
            manageSelection.MarkAllThingsNotSelectedLocally(1);
            if (localOrderingAbility.hitSound != null)
            {
                manageSound.PlaySoundOnScreen(localOrderingAbility.hitSound, 0, 0, 0, 1);
            }
            else
            {
                manageSound.PlaySoundOnScreenRandom(manageSound.magicLaunch, 0, 0);
            }

            if (player == general.locallyControlledPlayer)
            {
                if (localOrderingAbility.teleportCasterToTargetPos > 0)
                {
                    if (isKing > 0)
                    {
                        if (manageMatch.winIfMoveLeaderToGrid > 0)
                        {
                            manageUI.ShowToast(localizationManager.dictionary["victory_cant_teleport_king_if_this_win_condition"], 
                                Input.mousePosition, 10);
                        }                        
                    }
                }
            }
        }
        else
        {
            Debug.Log("Localordering ability null");
        }
    }

    /// <summary>
    /// Copies the coordinates into choosingPos rather than sharing currentPos, so later movement
    /// does not move the target.
    /// </summary>
    public void SetAbilityTargetAtSelf()
    {
        if (shooting.choosingPos == null)
        {
            shooting.choosingPos = new V2Int(0, 0);
        }
        shooting.choosingPos.x = this.currentPos.x;
        shooting.choosingPos.y = this.currentPos.y;
        
        this.SetAbilityTargetToChoosingPos();
    }

    /// <summary>
    /// Stunned, following or rooted things ignore the order without a message; immobile ones log an
    /// error. The order clears hold position and the shooting target.
    /// </summary>
    public void ApplyMovementOrder(int xx, int yy, int attackMove)
    {
        if (this.IsStunned() > 0 || movement.IsFollowing() > 0 || IsRooted() > 0)
        {
            return;
        }

        if (thingType.isMobile <= 0)
        {
            Debug.LogError("p" + this.player.id + " id: " + permaId + " " + this.thingType.technicalName + " can't move because not mobile");
            return;
        }

        orderingMode = OrderingMode.movement;
        holdPosition = 0;
        movement.SetTargetPos(new V2Int(xx, yy), 0, 0, 1);
        shooting.ClearTarget();
    }

    /// <summary>
    /// Runs only when abilityID is in range and one of this thing's abilities has that id; it
    /// switches to ability mode, stops movement and sets the shooting target, and abilities that
    /// move towards the target also start moving and count a cast here.
    /// </summary>
    public void ApplyShootOrder(int xx, int yy, int abilityID, int[] extraThingPermaIDs)
    {
        if (this.IsStunned() > 0)
        {
            return;
        }

        Ability a = null;
        if (abilityID > -1 && abilityID < this.manageContent.abilities.Count)
        {
            a = this.manageContent.abilities[abilityID];
            if (a != null)
            {
                int hasAbility = 0;
                foreach (Ability ab in this.abilities)
                {
                    if (ab.id == a.id)
                    {
                        hasAbility = 1;
                        break;
                    }
                }

                if (hasAbility > 0)
                {
                    orderingMode = OrderingMode.ability;
                    SetLocalOrderingAbility(a);
                    movement.ClearTargetAndStopMovement();
                    shooting.SetTargetPosAndAbility(new V2Int(xx, yy), a);
                    if (a.moveTowardsTargetPos > 0)
                    {
                        movement.SetTargetPos(new V2Int(xx, yy), 1, 0, 1);
                        if (a.id < player.battleStats.castsPerAbility.Count)
                        {
                            // ID kollades ovan
                            player.battleStats.castsPerAbility[a.id]++;
                        }
                        else
                        {
                            Debug.LogError("not met: a.id (" + a.id + ") < player.battleStats.castsPerAbility.Count (" + player.battleStats.castsPerAbility.Count + ")");
                        }
                    }
                }
                else
                {
                    Debug.LogError("ApplyShootOrder: p" + this.player.id + " " + this.thingType.technicalName +
                                   " has no ability: "
                                   + a.technicalName + " " + a.id + " OW=" + general.gameMode.hasOverWorld + " isHu=" + player.isHumanPlayer);
                }
            }
            else
            {
                Debug.LogError("Applyshoot: Ability null");
            }
        }
        else
        {
            Debug.LogError("Applyshoot: Ability id out of range: " + abilityID);
        }
    }

    /// <summary>
    /// Example: thing1 at (0,0) with offset (600,0) and thing2 at (1500,0) are 900 apart, within
    /// 1000, so they collide; things in different circles, the same thing or destroyed things never
    /// do.
    /// </summary>
    public int ThingsCollideAtOffSet(Thing thing1, Thing thing2, int offX, int offY)
    {
        if (thing1.circle != thing2.circle)
        {
            return 0;
        }
        if (thing1 == thing2)
        {
            return 0;
        }

        if (thing1.hasBeenDestroyed > 0 || thing2.hasBeenDestroyed > 0)
        {
            return 0;
        }

        V2Int t1Pos = new V2Int(thing1.currentPos.x + offX, thing1.currentPos.y + offY);
        V2Int t2Pos = new V2Int(thing2.currentPos.x, thing2.currentPos.y);

        if (V2Int.Distance(t1Pos, t2Pos) > 1000)
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Returns the first colliding thing in circle order, skipping things this one carries.
    /// </summary>
    public Thing ThingThatCollidesUsAtOffset(int offX, int offY)
    {
        foreach (Thing t in circle.things)
        {
            if (ThingNotNull(t) > 0)
            {
                if (t.transportedBy != this.thing)
                {
                    if (ThingsCollideAtOffSet(this.thing, t, offX, offY) == 1)
                    {
                        return t;
                    }
                }
            }
        }

        return null;
    }

    public void RefreshCircle(Circle specificCircle)
    {
        circle = specificCircle;
    }

    private int MultiplyTimersIfNonHuman()
    {
        if (player.isHumanPlayer > 0)
        {
            return 1;
        }

        return Mathf.Max(1, manageMatch.battleThings.Count / 500);
    }

    /// <summary>
    /// Final removal work: credits the killer, queues loot unless the owner killed its own thing,
    /// makes a corpse, plays death sounds, and removes the thing from its circle, the selection and
    /// the match and player lists.
    /// </summary>
    public void DestroyDetailed(Player killingPlayer, Thing killingThing, int tcreateDeadThing)
    {
        int lootFactorFactor = 1000;
        if (killingPlayer != null)
        {
            killingPlayer.kills++;
            lootFactorFactor = killingPlayer.handicapFactor;
        }

        if (killingThing != null)
        {
            if (killingThing.hasBeenDestroyed > 0)
            {
                killingThing = null;
            }
        }
        if (killingPlayer == null || killingPlayer != player)
        {
            int bonusLootFactor = 0;
            // Bonus loot adds loots[0] times the factor above 1000 and caps the running total per
            // effect. Example: loot 100 and factor 1500 add 50, a cap of 30 leaves 30, and with
            // killer handicap 1000 the loot is 130.
            foreach (AbilityEffect ae in abilityEffects)
            {
                if (ae.ability.targetLootFactor > 1000)
                {
                    bonusLootFactor += thingType.loots[0] * (ae.ability.targetLootFactor - 1000) / 1000;
                    if (ae.ability.targetExtraLootCap > 0)
                    {
                        bonusLootFactor = Mathf.Min(bonusLootFactor, ae.ability.targetExtraLootCap);
                    }
                }
            }
            int lootAmount = (thingType.loots[0] + bonusLootFactor) * lootFactorFactor / 1000;
            manageMatch.lootThingPackets.Add(new LootThingPacket
                    (thingType, this.player, killingPlayer, killingThing, new V2Int(this.currentPos.x, this.currentPos.y), lootAmount));
        }
        // A corpse needs an attackable type that can leave one and tcreateDeadThing exactly 1;
        // sounds need only tcreateDeadThing above 0.
        if (thingType.canBeAttacked == 1)
        {
            if (thingType.canCreateDeadThing > 0)
            {
                if (tcreateDeadThing == 1)
                {
                    if (killingThing != null)
                    {
                        if (killingThing.hasBeenDestroyed > 0)
                        {
                            killingThing = null;
                        }
                    }

                    generateMap.CreateDeadThing(this.currentPos.x, this.currentPos.y, circle, this.player, thingType, killingThing);

                    if (droppableFlameParticles != null)
                    {
                        droppableFlameParticles.Drop(currentPos, this.circle, 5000);
                    }

                    if (droppableFreezeParticles != null)
                    {
                        droppableFreezeParticles.Drop(currentPos, this.circle, 5000);
                    }
                }
            }
            
            if (tcreateDeadThing > 0)
            {
                manageSound.PlaySoundInWorldRandom(manageSound.deathSplorchSmall, currentPos);
                switch (thingType.oldSoundSet)
                {
                    case SoundSet.human: manageSound.PlaySoundInWorldRandom(manageSound.deathHuman, currentPos); break;
                    case SoundSet.goblin: manageSound.PlaySoundInWorldRandom(manageSound.deathGoblin, currentPos); break;
                    case SoundSet.explosion: manageSound.PlaySoundInWorldRandom(manageSound.explosionSounds, currentPos); break;
                    case SoundSet.kraken: manageSound.PlaySoundInWorldRandom(manageSound.death_kraken, currentPos); break;
                    case SoundSet.woodenBuilding: manageSound.PlaySoundInWorldRandom(manageSound.metalHitWood, currentPos); break;
                    case SoundSet.largeSplorch: manageSound.PlaySoundInWorldRandom(manageSound.deathSplorchLarge, currentPos); break;
                    default:
                        break;
                }
            }
        }

        if (circle != null)
        {
            circle.RemoveThing(thing);
        }

        manageSelection.SelectRemoveOneWithRequest(this.thing, 1, player);

        if (thingType.droppedWeaponSprites != null)
        {
            for (int i = 0; i < thingType.droppedWeaponSprites.Count; i++)
            {
                manageMatch.CreateDroppedWeaponRequest(this, this.currentPos, thingType, i, this.player, 0, 0);
            }
        }
        
        if (thingType.deathEffectPrefab != null)
        {
            Instantiate(thingType.deathEffectPrefab, transform.position, Quaternion.identity,
                generateMap.thingsGroup.transform);
        }
        
        // The stat recorder goes to the owner once, so statistics outlive the thing.
        if (player.statRecorders.Contains(statRecorder) == false)
        {
            player.statRecorders.Add(statRecorder);
        }

        manageMatch.RemoveFromAllThings(this.thing);
        player.thingsBattle.Remove(this.thing);

        if (thingType.isBaseThingType > 0)
        {
            player.thingsOfType[this.thingType.id] -= 1;
        }

    }

    /// <summary>
    /// In overworld mode it checks quests and removes the world thing first; Reset runs before the
    /// GameObject is destroyed, and Unity destroys it after the current frame's update.
    /// </summary>
    public void ActualDestroy()
    {
        if (general.gameMode.hasOverWorld > 0)
        {
            thingQuests.CheckOnDeath();
            if (worldThing != null)
            {
                worldThing.Remove();
            }
            else
            {
                if (Application.isEditor)
                {
                    Debug.LogError("thing.worldthing null when actualdestroy!");
                }
            }
        }
        Reset();
        Destroy(base.gameObject);
    }

    /// <summary>
    /// Damage is recomputed first; the boss marker only appears while the battle view is shown.
    /// </summary>
    public void MakeKing()
    {
        this.CalcDamage();
        this.isKing = 1;
        player.kings.Add(this);
        if (general.viewID == ViewID.battle)
        {
            ShowBossMarkerIfAppropriate();
        }
        if (Application.isEditor)
        {
            Debug.Log("makeking p" + player.id + " " + player.name + " makeking: " + thingType.technicalName + " kings.count: " + player.kings.Count);
        }
    }

    /// <summary>
    /// Moves the thing between the players' battle lists and type counts; in battle it leaves and
    /// rejoins its circle around the owner change so the circle's per-player lists follow, then
    /// forces the new owner's material. The owner sprite is refreshed even when the player is
    /// unchanged.
    /// </summary>
    public void ChangePlayerTo(Player newPlayer)
    {
        if (this.player != newPlayer)
        {
            this.player.thingsBattle.Remove(this);
            this.player.thingsOfType[thingType.id]--;
            newPlayer.thingsBattle.Add(this);
            newPlayer.thingsOfType[thingType.id]++;
            if (general.viewID == ViewID.battle && this.circle != null)
            {
                this.circle.RemoveThing(this);
                this.player = newPlayer;
                this.circle.AddThing(this);
            }
            else
            {
                this.player = newPlayer;
            }
            newPlayer.UpdatePopulationPeak();
            SetDefaultOrInvisibleMaterial(1);
        }

        RefreshOwnerSprite();
    }
    
    /// <summary>
    /// Scene-view debug drawing: current position, path segments, the line from a single waypoint
    /// to the thing, and a line to the current mine.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (manageUI == null)
        {
            return;
        }

        Gizmos.color = manageUI.colorXp;
        Gizmos.DrawWireSphere(new Vector3(currentPos.x / 1000f, currentPos.y / 1000f * general.angleY / 1000), 0.1f);

        Gizmos.color = Color.blue;
        if (movementList.Count > 0)
        {
            Gizmos.color = Color.white;
            for (int i = 0; i < movementList.Count - 1; i++)
            {
                Gizmos.DrawLine(new Vector3(movementList[i].x / 1000f, movementList[i].y / 1000f * general.angleY / 1000),
                    new Vector3(movementList[i + 1].x / 1000f, movementList[i + 1].y / 1000f * general.angleY / 1000));
            }
        }

        if (movementList.Count == 1)
        {
            Gizmos.DrawLine(new Vector3(movementList[0].x / 1000f, movementList[0].y / 1000f * general.angleY / 1000),
                    new Vector3(this.currentPos.x / 1000f, this.currentPos.y / 1000f * general.angleY / 1000));
        }

        if (this.currentMine != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(new Vector3(this.currentMine.transform.position.x, this.currentMine.transform.position.y), this.transform.position);
        }
    }
    
    /// <summary>
    /// Round end: over-time effects run before the countdown so each round of duration ticks once,
    /// then shooting, decay and movement. The lowest-HP record is kept in thousandths only while hp
    /// * 1000 stays below int.MaxValue. Example: hp 20000 of 80000 records 250.
    /// </summary>
    public void EndOfActionPhase()
    {
        UpdateOverTimeAbilityEffects();
        CountDownAbilityEffects();
        shooting.EndOfActionphase();
        UnSpawnDecayingThingIfApplicable();
        movement.EndOfActionPhase();

        lastRoundClosestAllyDeathDist = -1;

        UpdateVisibility();
        this.thingAnimations.SetManualAnimation("static");

        if (hp * 1000 < int.MaxValue)
        {
            CheckToUpdateLowestHPRatio(hp * 1000 / hpMax);
        }
    }

    /// <summary>
    /// Only counts in an unfinished overworld battle, for the local player's mobile non-wall
    /// things, keeping the lowest value in worldManager.
    /// </summary>
    private void CheckToUpdateLowestHPRatio(long hpRatio)
    {
        if (general.gameMode.hasOverWorld > 0)
        {
            if (general.manageMatch.matchIsFinished <= 0 && player.id == general.locallyControlledPlayer.id)
            {
                if (thingType.isMobile > 0 && thingType.isWall <= 0)
                {
                    if (hpRatio < general.worldManager.lastBattleLowestHPRatio1000)
                    {
                        general.worldManager.lastBattleLowestHPRatio1000 = hpRatio;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Start of a round: regeneration when the thing took no damage last round or regenerates
    /// faster than baseline, and restored retries, attacks and auto-casts unless stunned. The
    /// ordering ability stays on the applied one unless it clears targeting automatically.
    /// </summary>
    public void NewRound()
    {
        this.thingOrders.NewRound();
        this.thingAnimations.NewRound();
        
        if (tookDamageLastRound <= 0 || thingType.naturalRegen > manageContent.defineThingTypes.baselineHealthRegen)
        {
            this.RegenerateHealth();
        }

        if (this.IsStunned() <= 0)
        {
            movement.RestoreRetriesIfAvailable();

            shooting.RestoreRetries();

            this.RestoreNumberOfAttacks();

            this.AutoCastAbilities();
        }

        this.attackRetryTimer = 0;
        aiOrdersGiven = 0;
        tookDamageLastRound = 0;

        if (shooting.appliedAbility != null)
        {
            if (shooting.appliedAbility.autoClearTargeting <= 0)
            {
                SetLocalOrderingAbility(shooting.appliedAbility);
            }
            else
            {
                SetLocalOrderingAbility(null);
            }
        }
        else
        {
            SetLocalOrderingAbility(null);
        }

        CalcStatsForAI();
    }

    void RestoreNumberOfAttacks()
    {
        nrOfAttacks = thingType.nrOfAttacks;
    }

    /// <summary>
    /// loseRetaliations above 0 removes the remaining attacks; the thing also loses its ordering
    /// ability and its move and shoot retries.
    /// </summary>
    public void ApplyStun(int loseRetaliations)
    {
        if (loseRetaliations > 0)
        {
            this.nrOfAttacks = 0;
        }
        SetLocalOrderingAbility(null);
        shooting.LoseRetries();
        movement.LoseRetries();
        this.thingAnimations.SetManualAnimation("static");
    }

    /// <summary>
    /// longestShootRangeForAI stays -1 without a hostile ability that has ammo. Example without
    /// such abilities: hp 20000, damage 5000 and 2 attacks give 20 * 10000 / 1000 = 200.
    /// </summary>
    private void CalcStatsForAI()
    {
        longestShootRangeForAI = -1;
        long highestPotentialDamage = 0;
        foreach (Ability a in this.abilities)
        {
            if (a.targetHostileThings > 0)
            {
                if (this.shooting.GetAbilityArrowsCount(a) > 0)
                {
                    if (a.range > longestShootRangeForAI)
                    {
                        longestShootRangeForAI = a.range;
                    }

                    long thisValue = a.targetDamageInstant / 1000 +
                                     a.durationOnTarget * a.targetDamagePerTurn / 1000;

                    highestPotentialDamage = Math.Max(highestPotentialDamage, thisValue);
                }
            }
        }

        attackPotentialForAI = hp / 1000 * Math.Max(highestPotentialDamage,
            damage * thingType.nrOfAttacks) / 1000;
    }

    /// <summary>
    /// From lock step 2, each auto-cast ability fires once per round; negative ones aim at the
    /// closest hostile non-wall thing in range that is targetable and not immune, and a projectile
    /// only counts that thing if it is the first hit along its flight path.
    /// </summary>
    public void AutoCastAbilities()
    {
        if (net.currentLockStepId >= 2)
        {
            foreach (Ability ab in this.abilities)
            {
                if (ab.autoCastEachRound > 0)
                {
                    Thing target = null;
                    if (ab.effectIsNegative > 0)
                    {
                        long closestDist = long.MaxValue;
                        foreach (Thing t in manageMatch.battleThings)
                        {
                            if (manageMatch.ThingNotNull(t) > 0)
                            {
                                if (player.diplomacy[t.player.id] <= 0)
                                {
                                    if (t.thingType.isWall <= 0)
                                    {
                                        if (t.CanBeTargetedByAbilityIgnoringHostility(ab, this) > 0)
                                        {
                                            if (t.IsImmuneToNegativeAbilities() <= 0)
                                            {
                                                Thing firstTargetBeforeAnyWall = null;
                                                if (ab.arrowSpeed != -1)
                                                {
                                                    firstTargetBeforeAnyWall =
                                                        shooting.GetFirstTargetForProjectileFlight(
                                                            t.currentPos, ab);
                                                }

                                                if (ab.arrowSpeed == -1 || t == firstTargetBeforeAnyWall)
                                                {
                                                    int dist = V2Int.Distance(currentPos, t.currentPos);
                                                    if (dist < closestDist)
                                                    {
                                                        if (dist <= ab.range)
                                                        {
                                                            target = t;
                                                            closestDist = dist;
                                                        }
                                                        
                                                    }
                                                    
                                                    
                                                }
                                                
                                            }
                                            
                                        }

                                    }
                                    
                                }
                            }
                        }
                    }

                    TryToDoTriggeredAbilities(target, null, currentPos, ab);
                }
            }
        }
    }

    /// <summary>
    /// Shows the range ring for the first ability that wants it while selected. Example: range 5000
    /// and cellSize 1000 give scale 5000 / 1000 / 10 + 0.15 = 0.65.
    /// </summary>
    private void UpdateAbilityRange()
    {
        if (abilities.Count > 0)
        {
            int somethingHappened = 0;
            if (selectedStatus > 0)
            {
                foreach (Ability a in abilities)
                {
                    if (a.showRangeVisualWhenSelected > 0)
                    {
                        if (abilityRangeVisual == null)
                        {
                            abilityRangeVisual = Instantiate(abilitRangeVisualPref, visualGroup.transform);
                        }
                        else
                        {
                            abilityRangeVisual.SetActive(true);
                        }

                        float scaler = (float)a.range / (float)(general.cellSize) / 10f + 0.15f;
                        this.abilityRangeVisual.transform.localScale = new Vector3(scaler, scaler, 1f);
                        somethingHappened = 1;
                        break;
                    }
                }
            }

            if (somethingHappened <= 0)
            {
                HideAbilityRangeVisual();
            }
        }
    }

    private void HideAbilityRangeVisual()
    {
        if (abilityRangeVisual)
        {
            abilityRangeVisual.SetActive(false);
        }
    }

    public Ability GetLocalOrderingAbility()
    {
        return localOrderingAbility;
    }

    /// <summary>
    /// Only decaying types get the icon, once one round remains; it is created once and not removed
    /// here.
    /// </summary>
    public void UpdateUnSpawnIcon()
    {
        if (thingType.unSpawnDelay > 0)
        {
            if (unSpawnDelay <= 1)
            {
                if (unspawnIcon == null)
                {
                    unspawnIcon = Instantiate(unspawnIconPref, visualGroup.transform);
                }
            }
        }
    }

    /// <summary>
    /// During the melee tutorial tip, hostiles of the local player are highlighted again every
    /// frame for 3 s; otherwise the timer runs down and int.MinValue marks it as stopped.
    /// </summary>
    private void UpdateHighLight()
    {
        if (general.tutorialManager.tutorialEnabled > 0)
        {
            if (general.tutorialManager.activeTip == TutorialTipID.meleeAttacking)
            {
                if (general.locallyControlledPlayer != null)
                {
                    if (this.thing.player.diplomacy[general.locallyControlledPlayer.id] <= 0)
                    {
                        ShowHighLight(3);
                    }
                }
            }

        }
        {
            if (highLightHideTimer != (float)int.MinValue)
            {
                if (highLightHideTimer > 0)
                {
                    highLightHideTimer -= Time.deltaTime;
                }
                else
                {
                    highLightHideTimer = (float)int.MinValue;
                    this.HideHighLight();
                }
            }
        }
    }

    public void HideHighLight()
    {
        if (tutorialHighLightObject)
        {
            tutorialHighLightObject.SetActive(false);
        }
    }

    public void ShowHighLight(float duration = 3)
    {
        if (tutorialHighLightObject == null)
        {
            tutorialHighLightObject = Instantiate(tutorialHighlightObjectPref, visualGroup.transform);
        }
        else
        {
            tutorialHighLightObject.SetActive(true);
        }

        highLightHideTimer = duration;
    }

    public void SetLocalOrderingAbility(Ability a)
    {
        localOrderingAbility = a;
        this.shooting.UpdateAbilityIcon();
    }
    
    /// <summary>
    /// A duplicate ability is rejected with a log, so ammo and cooldown are only set for new
    /// abilities.
    /// </summary>
    public void GainAbility(Ability a, int setAmmo, int setCoolDown)
    {
        if (!abilities.Contains(a))
        {
            abilities.Add(a);
            shooting.SetOrAddAbilityArrows(a, setAmmo);
            shooting.SetOrAddAbilityCooldown(a, setCoolDown);
        }
        else
        {
            Debug.LogError(thingType.technicalName + " adding ability that they already have: " + a.technicalName);
        }
    }

    public void SetAbilityArrowsAndCooldown(Ability a, int setAmmo, int setCoolDown)
    {
        if (abilities.Contains(a))
        {
            shooting.SetOrAddAbilityArrows(a, setAmmo);
            shooting.SetOrAddAbilityCooldown(a, setCoolDown);
        }
        else
        {
            Debug.LogError(thingType.technicalName + " trying to gain arrows for ability that they don't have: " + a.technicalName);
        }
    }

    /// <summary>
    /// Sets an offset of length distance pointing away from sourcePos. Example: this at (2,0),
    /// source (0,0) and distance 0.3 give (0.3,0).
    /// </summary>
    private void GetVisuallyKnockedBack(Vector3 sourcePos, float distance = 0.3f)
    {
        Vector3 dif = (this.transform.position - sourcePos);
        if (dif.magnitude > 0)
        {
            dif = dif * distance / dif.magnitude;
            visualKnockBack.x = dif.x;
            visualKnockBack.y = dif.y;
        }
    }

    /// <summary>
    /// Example at gameSpeed 1000: the offset shrinks to 90% per frame, so 0.3 falls below 0.01
    /// after about 33 frames and is then zeroed.
    /// </summary>
    void UpdateVisualKnockBack()
    {
        if (visualKnockBack.magnitude > 0)
        {
            visualKnockBack = visualKnockBack * (1 - 0.1f * general.gameSpeed / 1000);
            if (visualKnockBack.magnitude < 0.01)
            {
                ResetVisualKnockBack();
            }
        }
    }

    private void ResetVisualKnockBack()
    {
        visualKnockBack.x = 0;
        visualKnockBack.y = 0;
    }

    /// <summary>
    /// Copies the DeadArrow components into a list first, then removes them backwards.
    /// </summary>
    private void RemoveDeadProjectiles()
    {
        List<DeadArrow> DeadArrows = new List<DeadArrow>(visualGroup.GetComponentsInChildren<DeadArrow>());
        if (DeadArrows.Count > 0)
        {
            for (int i = DeadArrows.Count - 1; i >= 0; i--)
            {
                DeadArrows[i].Remove();
            }
        }
    }

    /// <summary>
    /// Sums the damage each attack-capable hostile within 1.5 cells would deal after this thing's
    /// own damage-taken factor and returns 1 as soon as the sum reaches hp.
    /// </summary>
    public int HasAdjecentHostilesCapableOfKillingIt()
    {
        long pot = 0;
        foreach (Player p in general.players)
        {
            if (p.diplomacy[player.id] <= 0)
            {
                foreach (Thing t in p.thingsBattle)
                {
                    if (manageMatch.ThingNotNull(t) > 0)
                    {
                        if (t.thingType.canAttack > 0)
                        {
                            if (V2Int.Distance(t.currentPos, currentPos) <= general.cellSize * 1.5f)
                            {
                                pot += GetDamageAmount(t.damage * t.thingType.nrOfAttacks, t,
                                    t.thingType.damageFactorToMounted, t.thingType.damageFactorToBuilding);
                                if (pot >= hp)
                                {
                                    return 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        return 0;
    }

    public int HasAbilityToJump()
    {
        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae.ability.jumpOver > 0)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Done for the round only when movement, queued orders and shooting are all finished.
    /// </summary>
    public int FinishedForTheRound()
    {
        if (movement.MovementIsFinished() <= 0)
        {
            return 0;
        }

        if (this.thingOrders.ordersToApply.Count > 0)
        {
            return 0;
        }

        if (shooting.ShootingIsFinished() <= 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// While hide_units is held outside chat the sprite object is hidden; releasing it shows the
    /// sprite again.
    /// </summary>
    private void UpdateHideHotkey()
    {
        if (Input.GetKey(general.manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "hide_units")))
        {
            if (this.manageMatch.ThingNotNull(this) > 0)
            {
                if (general.manageChat.IsTypingChat() <= 0)
                {
                    if (visual.activeSelf)
                    {
                        visual.SetActive(false);
                    }
                }
            }
        }
        else
        {
            if (!visual.activeSelf)
            {
                visual.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each present allied thing keeps the smallest distance to an ally death this round; walls
    /// record nothing.
    /// </summary>
    private void RecordClosestDeathToOtherThings()
    {
        if (thingType.isWall > 0)
        {
            return;
        }

        foreach (Thing t in manageMatch.battleThings)
        {
            if (manageMatch.ThingNotNull(t) > 0)
            {
                if (t.player.diplomacy[player.id] > 0)
                {
                    int dist = V2Int.Distance(t.currentPos, currentPos);
                    if (t.lastRoundClosestAllyDeathDist == -1)
                    {
                        t.lastRoundClosestAllyDeathDist = dist;
                    }
                    else
                    {
                        t.lastRoundClosestAllyDeathDist = Mathf.Min(t.lastRoundClosestAllyDeathDist, dist);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Abilities whose trigger range reaches the dead ally fire with the killer as hostile target
    /// and the ally's position as fallback and summon point.
    /// </summary>
    private void TryTriggerOnNearbyDeathAbilities(Thing killingThing, V2Int allyPos)
    {
        if (allyPos == null)
        {
            return;
        }
        foreach(Ability a in this.abilities)
        {
            if (a.castIfNearbyAllyDeathRange > 0)
            {
                if (a.castIfNearbyAllyDeathRange >= V2Int.Distance(this.currentPos, allyPos))
                {
                    TryToDoTriggeredAbilities(killingThing, allyPos, allyPos, a);
                }
            }
        }
    }

    /// <summary>
    /// Spends ammo first. Negative abilities aim at the hostile target or the fallback position;
    /// self and ally abilities hit this thing; summons and mine destruction use summonPos; mine
    /// summons and upgrades use this thing's position.
    /// </summary>
    private void TryToDoTriggeredAbilities(Thing hostileSpellTarget, V2Int fallBackHostilePos, V2Int summonPos, Ability a)
    {
        if (this.CheckAndSubtractArrows(a) > 0)
        {
            if (a.effectIsNegative > 0)
            {
                V2Int abilityTargetPos = fallBackHostilePos;
                if (hostileSpellTarget != null)
                {
                    abilityTargetPos = hostileSpellTarget.currentPos;
                }
                if (abilityTargetPos != null)
                {
                    manageMatch.CreateArrowRequest(this, this.currentPos, thingType, circle, player, hostileSpellTarget, 0, 0, this, null, thingType.damage
                        , abilityTargetPos, a, null);
                    player.battleStats.castsPerAbility[a.id]++;
                }
            }
            else
            {
                if (a.targetAlwaysSelf > 0 || a.targetOurThingsAndAllies > 0)
                {
                    manageMatch.CreateArrowRequest(this, this.currentPos, thingType, circle, player, this, 0, 0, this, null, thingType.damage,
                        currentPos, a, null);
                    player.battleStats.castsPerAbility[a.id]++;
                }
                else if (a.summonBaseThingTypeID > 0 || a.summonMineTypeID > 0
                                                     || a.destroyMineAtTargetLocation > 0 ||
                                                     a.upgradeMineAtTargetLocation > 0)
                {
                    if (a.summonBaseThingTypeID > 0 || a.destroyMineAtTargetLocation > 0)
                    {
                        manageMatch.CreateArrowRequest(this, this.currentPos, thingType, circle, player, this, 0, 0, this, null, thingType.damage,
                            summonPos, a, null);
                    }
                    else
                    {
                        manageMatch.CreateArrowRequest(this, this.currentPos, thingType, circle, player, this, 0, 0, this, null, thingType.damage,
                            currentPos, a, null);
                    }
                    player.battleStats.castsPerAbility[a.id]++;
                }

            }
        }
    }

    public int IsRooted()
    {
        foreach (AbilityEffect ae in this.abilityEffects)
        {
            if (ae.ability.isRooted > 0)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// After a melee hit, each ability applied to melee targets that has ammo is cast at the
    /// target, at this thing for self or ally abilities, or from the target's position for summons
    /// and mine effects.
    /// </summary>
    private void DoOnAttackAbilities(Thing target)
    {
        if (manageMatch.ThingIsNull(target) > 0)
        {
            return;
        }
        foreach (Ability a in abilities)
        {
            if (a != null)
            {
                if (a.applyToMeleeAttackTargets > 0)
                {
                    if (this.CheckAndSubtractArrows(a) > 0)
                    {
                        if (a.effectIsNegative > 0)
                        {
                            manageMatch.CreateArrowRequest(this, this.currentPos, thingType, circle, player, target, 0, 0, this,
                                null, thingType.damage, target.currentPos, a, null);
                            player.battleStats.castsPerAbility[a.id]++;
                        }
                        else if (a.targetAlwaysSelf > 0 || a.targetOurThingsAndAllies > 0)
                        {
                            manageMatch.CreateArrowRequest(this, this.currentPos, thingType, circle, player, this, 0, 0, this,
                                null, thingType.damage, currentPos, a, null);
                            player.battleStats.castsPerAbility[a.id]++;
                        }
                        else if (a.summonBaseThingTypeID > 0 || a.summonMineTypeID > 0
                                                             || a.destroyMineAtTargetLocation > 0 ||
                                                             a.upgradeMineAtTargetLocation > 0)
                        {
                            manageMatch.CreateArrowRequest(this, target.currentPos, thingType, circle, player, target, 0, 0, this,
                                null, thingType.damage, target.currentPos, a, null);
                            player.battleStats.castsPerAbility[a.id]++;
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// A maximum of -1 means unlimited ammo, which is never spent; otherwise one ammo is spent when
    /// any is left, and the call returns 0 when none is.
    /// </summary>
    private int CheckAndSubtractArrows(Ability a)
    {
        if (a.GetMaxArrowsCount(0) == -1)
        {
            return 1;
        }

        int somethingHappened = 0;
        int arrows = shooting.GetAbilityArrowsCount(a);
        if (arrows > 0)
        {
            shooting.SetOrAddAbilityArrows(a, arrows - 1);
            somethingHappened = 1;
        }

        if (somethingHappened > 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Without a local player no viewer exists, so visibility is not updated; any invisibility
    /// effect makes the thing invisible.
    /// </summary>
    private void UpdateVisibility()
    {
        if (general.locallyControlledPlayer == null)
        {
            return;
        }

        int oldInvisibility = isInvisible;
        isInvisible = 0;

        foreach (AbilityEffect ae in abilityEffects)
        {
            if (ae.ability.makeTargetInvisible > 0)
            {
                isInvisible = 1;
                break;
            }
        }

        UpdateVisualsWithVisibilitAndThrow(oldInvisibility);
    }

    /// <summary>
    /// Invisible things are hidden only from players whose owner diplomacy towards them is 0 or
    /// below; allies keep seeing them with the transparent material, and a thing that was invisible
    /// is shown again.
    /// </summary>
    public void UpdateVisualsWithVisibilitAndThrow(int oldInvisibility)
    {
        if (isInvisible > 0 && player.diplomacy[general.locallyControlledPlayer.id] <= 0)
        {
            HideVisual();
        }
        else
        {
            if (visualGroup.activeSelf == false || oldInvisibility > 0)
            {
                ShowVisual();
            }
        }
    }

    public void SetDefaultOrInvisibleMaterial(int alwaysOverwrite = 0)
    {
        if (isInvisible <= 0)
        {
            SetMaterial(player.colorScheme.material, ThingMaterialID.playerDefault, alwaysOverwrite);
        }
        else
        {
            SetMaterial(player.colorScheme.transparentMaterial, ThingMaterialID.transparent, alwaysOverwrite);
        }
    }

    public void RemoveVisibilityAbilityEffects()
    {
        for (int i = abilityEffects.Count - 1; i >= 0; i--)
        {
            AbilityEffect ae = abilityEffects[i];
            if (ae != null)
            {
                if (ae.ability.makeTargetInvisible > 0)
                {
                    RemoveAbilityEffect(ae);
                }
            }
        }
    }

    public int NotInAir()
    {
        if (movement.inAir > 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Without a world thing it returns null; in the editor with an overworld it also logs and,
    /// during an unfinished battle, marks the thing destroyed.
    /// </summary>
    public WorldCircle GetWorldCircle()
    {
        if (worldThing != null)
        {
            return worldThing.worldCircle;
        }
        else
        {
            if (general.gameMode.hasOverWorld > 0 && Application.isEditor)
            {
                if (Application.isEditor)
                {
                    Debug.LogError("HasOverworld > 0 and Thing.GetWorldCircle: WorldThing null");
                }

                if (manageMatch.matchIsFinished <= 0)
                {
                    if (general.viewID == ViewID.battle)
                    {
                        MarkForBeingDestroyed(null, null, 0);
                    }
                }
            }
        }

        return null;
    }

    public void SetWorldThing(WorldThing wt)
    {
        if (wt != null)
        {
            this.worldThing = wt;
        }
        else
        {
            Debug.LogError(thingType.technicalName + " set worldthing: null");
        }
    }
    
    /// <summary>
    /// Runs once per thing on its first frame in the battle view; walls and snake bodies stay
    /// silent, the local player's king announces itself, and things of players with ids below
    /// firstPlayerIdThatsHumanOrAI say they are neutral.
    /// </summary>
    void CheckToGreet()
    {
        if (greetingDone > 0)
        {
            return;
        }

        if (general.viewID != ViewID.battle)
        {
            return;
        }

        greetingDone = 1;

        if (thingType.isWall > 0 || thingType.isSnakeBody > 0) 
        {
            return;
        }
        
        if (thing.player == general.locallyControlledPlayer)
        {
            if (isKing > 0)
            {
                ScreamImKing();
            }
        }
        else
        {
            if (thing.player.id < general.firstPlayerIdThatsHumanOrAI)
            {
                ScreamImNeutral();
            }
        } 
    }
    
    /// <summary>
    /// Faces right when the target is to the right; an equal x also counts as left.
    /// </summary>
    public void FlipTowards(Vector2 worldPosUnity)
    {
        bool flipHorizontal = true;
        if (this.transform.position.x < worldPosUnity.x)
        {
            flipHorizontal = false;
        }

        this.spriteRenderer.flipX = flipHorizontal;
        this.shadowRenderer.flipX = flipHorizontal;
    }

    /// <summary>
    /// Faces the first hostile in battleThings order, not the nearest; walls with a sprite style
    /// keep their sprite.
    /// </summary>
    void FlipTowardsFirstHostile()
    {
        if ((int)thingType.wallSpriteStyle > 0)
        {
            return;
        }
        foreach (Thing t in manageMatch.battleThings)
        {
            if (manageMatch.ThingNotNull(t) > 0)
            {
                if (player.diplomacy[t.player.id] <= 0)
                {
                    FlipTowards(t.transform.position);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only AI kings in an overworld match won by killing leaders get the marker, created once.
    /// </summary>
    public void ShowBossMarkerIfAppropriate()
    {
        if (this.player.isHumanPlayer <= 0)
        {
            if (this.manageMatch.winIfKillHostileLeaders > 0)
            {
                if (this.general.gameMode.hasOverWorld > 0)
                {
                    if (bossMarkerObject == null)
                    {
                        bossMarkerObject = Instantiate(this.bossMarkerPrefab, this.visualGroup.transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unity reports a destroyed object as equal to null, so a later ShowBossMarkerIfAppropriate
    /// can create a new marker.
    /// </summary>
    public void HideBossMarker()
    {
        if (bossMarkerObject != null)
        {
            Destroy(bossMarkerObject);
        }
    }

    public void ShowRangeTargetHighlight()
    {
        if (this.rangeTargetObject)
        {
            if (this.rangeTargetObject.activeSelf == false)
            {
                this.rangeTargetObject.SetActive(true);
            }
        }
    }

    public void HideRangeTargetHighlight()
    {
        if (this.rangeTargetObject)
        {
            if (this.rangeTargetObject.activeSelf == true)
            {
                this.rangeTargetObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Each call creates a new flash object under visualGroup; nothing here removes it.
    /// </summary>
    public void ShowSelectionFlashOnce()
    {
        Instantiate(selectFlashPrefab, this.visualGroup.transform);
    }
}
