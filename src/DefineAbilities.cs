/*
 * Builds the game's table of Ability records. Define appends 66 entries to the ability list it
 * shares with ManageContent and fills each slot's fields and token archetypes from the sprites and
 * prefabs assigned to this component. It then calls PostProcess, which fills in derived defaults
 * and targeting tags, forces a few fields to agree, and logs warnings about inconsistent settings.
 * Awake must run first, because it caches the General and ManageContent components and takes the
 * ability list from ManageContent. PostProcessAfterThingTypes is a later pass over the same list:
 * it needs ManageContent's thing types loaded and only ever clears AI casting permission. The
 * other public methods look up entries of that list by index, remove non-base entries, or zero
 * their sort values.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Has to sit on the same GameObject as General and ManageContent, because Awake finds both with
/// GetComponent on this object rather than searching the scene.
/// </summary>
public class DefineAbilities : MonoBehaviour
{
    // constants
    General general;
    ManageContent mg;
    /// <summary>
    /// Refers to the same List object as mg.abilities after Awake runs, so every entry Define
    /// appends here is the one that GetAbilityFromId, RemoveNonBaseAbilities and
    /// ResetTempSortValues later read through mg.abilities.
    /// </summary>
    List<Ability> aList;

    // settings
    public int splashRadius3x3;

    // prefabs
    public List<GameObject> abilityEffectPrefabs;

    // sprites
    public Sprite iconHeal, iconEnsnare, iconHaste, iconIceWall, iconDefend, iconHealthPotion, iconJavelinPotion, iconCharge, iconFreeze, iconFireBall,
        iconMeteor, iconSpiderWebWall, iconFireWall, iconShootArcher, iconShootWizardScholar, iconDestroyMine, iconSummonSilverMine,
        iconSellHealth, iconDodgeArrows, iconJumpOver, iconFly, iconFear, iconLineHeal, iconLineOfCacti, iconMultipleFireBalls,
        iconHiberNate, iconSandBlast, iconChariotFollow, iconCatapultShoot, iconSprint, iconFortify, iconBloodLust, iconLifeSteal, iconNecromancy, iconDarkTeleport,
        iconRoot, iconUnRoot, iconThorns, iconPillage, iconPoisonDart, iconBlind, iconSummonSpikeTrap, iconSummonPoisonTrap, iconInvisibility, iconUpgradeMine,
        iconBiggerBounty, iconGiveAmmo, iconSummonAmmoBag, iconAOEHeal, iconWaterBlast, iconTrollBlood, iconSummonPumpkinMan, iconShootPumpkin, iconBreakThrough,
        iconImmuneToStun, iconImmuneToNegativeAbilities,
        arrowArcher, arrowArcherHalf, arrowWizardScholar, arrowWizardScholarHalf, arrowJavelin, arrowJavelinHalf, arrowCatapult, arrowCatapultHalf, arrowThorn,
        arrowThornHalf, poisonDartArrow, poisonDartArrowHalf, arrowWaterBlast, arrowFreeze, arrowEnsnare, arrowFireball, arrowPumpkin;

    // scriptable objects
    public List<ArcheType> archeTypes = new List<ArcheType>();

    // tilemap stuff
    public GameObject snakeFollowerConnectionPrefab;
    /// <summary>
    /// Handed to the Chariot Follow entry as its followerConnectionPrefab, just as the snake prefab
    /// above is handed to Snake Follow.
    /// </summary>
    public GameObject chariotFollowerConnectionPrefab;

    // --- INITIALIZATION METHODS ---
    void Awake()
    {
        // Define reads general.cellSize for almost every range and radius, so this component must
        // be found here before Define is ever called.
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();
        // Copies the list reference, not its contents, so additions made through aList are visible
        // through mg.abilities and the reverse.
        aList = mg.abilities;
    }

    /// <summary>
    /// Must run after Awake and expects the list to start empty. It appends 66 new entries and then
    /// addresses them as aList[0] through aList[65], so any entries already in the list would push
    /// those indices onto older objects and leave the new ones unconfigured. Within each block,
    /// later lines override earlier ones. PostProcess runs at the end and reads the finished
    /// values.
    /// </summary>
    public void Define()
    {
        // Integer arithmetic with the multiplication first keeps precision: a cell size of 1000
        // gives 1000 * 1700 / 1000 = 1700. This runs before the blocks below because Meteor,
        // Cactus, Summon Zombie, Healing Circle, Water blast and Summon Pumpkin Man read it. It
        // also replaces any value typed into this public field in the Inspector.
        splashRadius3x3 = general.cellSize * 1700 / 1000;

        // The blocks below address slots 0 to 65 directly, so this count has to stay at least one
        // past the highest index used. Any slot appended beyond them would keep only the Ability
        // constructor's values.
        int abilityCount = 66;
        for (int i = 0; i < abilityCount; i++)
        {
            // Each Ability is built with its slot number, so this number equals the entry's
            // position in the list only while nothing has been removed ahead of it.
            aList.Add(new Ability(i));
        }

        // ---------------- A B I L I T I E S ------------------

        Ability a = aList[0];
        // Heal. The literal range of 1450 is at least the 1400 that PostProcess requires, and it
        // also avoids the separate warning PostProcess logs for exactly 1500.
        a.name = "Heal";
        a.technicalName = "heal";
        a.iconSprite = iconHeal;
        a.effectIsPositive = 1;
        // Already 0 here, and PostProcess keeps any value of 0 or below at 0.
        a.isTargetedAbility = 0;
        a.autoCastEachRound = 1;
        a.showRangeVisualWhenSelected = 1;
        a.targetOurThingsAndAllies = 1;
        a.range = 1450;
        // Reads a.range, so it must stay below the range assignment. If the two lines were
        // swapped, the splash radius would copy whatever range the Ability constructor set.
        a.targetingSplashRadius = a.range;
        a.targetMustHaveNotFullHp = 1;
        a.targetsMayBeUnhealable = 0;
        a.durationOnTarget = 0;
        a.targetHPGainInstant = 25000;
        a.arrowsCount = -1;
        a.unlockCost = 30;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.healTarget);

        // Ensnare sets no arrowSpeed, so the value from the Ability constructor is the one that
        // PostProcess's splash default and speed checks see.
        a = aList[1];
        a.name = "Ensnare";
        a.iconSprite = iconEnsnare;
        a.arrowSprite = arrowEnsnare;
        a.technicalName = "ensnare";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        // Ranges written in cells scale with general.cellSize: five cells at a cell size of 1000
        // is 5000, well above the 1400 minimum.
        a.range = general.cellSize * 5;
        a.durationOnTarget = 3;
        a.targetMovementSpeedAndRangeFactor = 100;
        a.targetDamageDealFactor = 500;
        a.arrowsCount = 5;
        a.unlockCost = 10;
        a.ammoGainPerBox = 1;
        a.arrowWillDisappearAfterFlight = 1;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.range);

        a = aList[2];
        // The slot stays in the list and is flagged unused, so every later ability keeps its
        // index. No other field is set, so PostProcess still runs its checks and tag rules on it
        // using the Ability defaults.
        a.notUsed = 1;

        a = aList[3];
        a.name = "Ice wall";
        a.technicalName = "ice_wall";
        a.iconSprite = iconIceWall;
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 6;
        a.durationOnTarget = 0;
        // Because this summons a thing and its effect is positive, PostProcess gives it the
        // summonThingOrMine tag instead of allyOrSelf. PostProcessAfterThingTypes may also
        // withdraw AI casting, depending on the summoned thing type.
        a.summonBaseThingTypeID = ThingID.iceWall;
        a.arrowsCount = 5;
        a.unlockCost = 20;
        // -1 is the value PostProcess treats as instant cast. It lets the splash default apply and
        // avoids the line-pattern warning for abilities that use linePattern.
        a.arrowSpeed = -1;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.multipleCasts, TokenID.linePattern);

        a = aList[4];
        a.name = "Defend";
        a.technicalName = "defend";
        a.iconSprite = iconDefend;
        a.effectIsPositive = 1;
        // For any always-self ability, PostProcess forces arrowSpeed to -1 and
        // targetOurThingsAndAllies to 1 and adds the onlySelf tag, unless the effect is marked
        // negative.
        a.targetAlwaysSelf = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 1;
        a.targetDamageTakeFactor = 500;
        a.arrowsCount = 5;
        a.unlockCost = 10;
        a.autoClearTargeting = 0;
        a.AddAbilityArchetype(TokenID.targetsTakeLessDamage, TokenID.duration, TokenID.castIfnearbyAllyDies);

        a = aList[5];
        a.name = "Health potion";
        a.technicalName = "health_potion";
        a.iconSprite = iconHealthPotion;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 0;
        a.targetHPGainInstant = 75000;
        a.arrowsCount = 1;
        a.arrowSpeed = -1;
        a.unlockCost = 10;
        // A quarter cell is 250 at a cell size of 1000. This is the same value PostProcess would
        // pick if the radius were still -1 for an always-self ability.
        a.targetingSplashRadius = general.cellSize / 4;
        a.AddAbilityArchetype(TokenID.healTarget, TokenID.moreCasts);

        a = aList[6];
        a.name = "Javelin";
        a.iconSprite = iconJavelinPotion;
        a.technicalName = "javelin";
        a.arrowSprite = arrowJavelin;
        // Setting a separate half sprite stops PostProcess from copying arrowJavelin into
        // spriteArrowHalf.
        a.spriteArrowHalf = arrowJavelinHalf;
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 5;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 80000;
        a.arrowsCount = 1;
        a.unlockCost = 10;
        a.ammoGainPerBox = 1;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.shootMultipleArrowsAtAngle, TokenID.damageTarget, TokenID.multipleCasts);

        a = aList[7];
        a.name = "Charge";
        a.technicalName = "charge";
        a.iconSprite = iconCharge;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        // Always-self targeting combined with targetPositionBesidesSelf and moveTowardsTargetPos
        // below. The same trio appears on Jump over, Fly, Sprint and Break through.
        a.targetPositionBesidesSelf = 1;
        a.range = general.cellSize * 10;
        a.durationOnTarget = 1;
        a.targetMovementSpeedAndRangeFactor = 4000;
        a.targetDamageDealFactor = 1340;
        a.arrowsCount = 2;
        a.unlockCost = 20;
        a.moveTowardsTargetPos = 1;
        a.ammoGainPerBox = 1;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.range, TokenID.castIfnearbyAllyDies);

        a = aList[8];
        a.name = "Freeze";
        a.iconSprite = iconFreeze;
        // No half sprite is set here, so PostProcess copies arrowFreeze into spriteArrowHalf.
        a.arrowSprite = arrowFreeze;        
        a.technicalName = "freeze";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 7 * general.cellSize;
        a.durationOnTarget = 3;
        a.targetMovementSpeedAndRangeFactor = 50;
        a.arrowWillDisappearAfterFlight = 1;
        a.targetDamageDealFactor = 250;
        a.arrowsCount = 6;
        a.unlockCost = 20;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.range);

        a = aList[9];
        a.name = "Fireball";
        a.iconSprite = iconFireBall;
        a.arrowSprite = arrowFireball;
        a.technicalName = "fire_ball";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 7 * general.cellSize;
        a.durationOnTarget = 3;
        a.targetDamageInstant = 10000;
        a.targetDamagePerTurn = 20000;
        a.arrowsCount = 8;
        a.unlockCost = 20;
        a.arrowWillDisappearAfterFlight = 1;
        a.autoClearTargeting = 0;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.areaOfEffect, TokenID.damageTarget, TokenID.multipleCasts, TokenID.damageOverTime);

        a = aList[10];
        a.name = "Meteor";
        a.iconSprite = iconMeteor;
        a.technicalName = "meteor";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        // Both hostile and own-side targeting flags are on, but effectIsNegative means PostProcess
        // tags this ability opponent only.
        a.targetOurThingsAndAllies = 1;
        a.range = 6 * general.cellSize;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 60000;
        a.arrowsCount = 1;
        // Reads the 3x3 radius worked out at the top of Define, which is 1700 at a cell size of
        // 1000.
        a.targetingSplashRadius = splashRadius3x3;
        a.unlockCost = 30;
        a.arrowSpeed = -1;
        a.coolDown = 1;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.areaOfEffect, TokenID.damageTarget);

        a = aList[11];
        a.name = "Web wall";
        a.iconSprite = iconSpiderWebWall;
        a.technicalName = "spider_web_wall";
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = 4 * general.cellSize;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.spiderWebWall;
        a.arrowsCount = 4;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.multipleCasts, TokenID.linePattern);

        a = aList[12];
        a.name = "Fire wall";
        a.iconSprite = iconFireWall;
        a.technicalName = "fire_wall";
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = 5 * general.cellSize;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.fireWall;
        a.arrowsCount = 3;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.multipleCasts, TokenID.linePattern);

        a = aList[13];
        a.name = "Shoot (Archer)";
        a.iconSprite = iconShootArcher;
        // No half-sprite copy happens for this entry, because a half sprite is assigned right
        // below.
        a.arrowSprite = arrowArcher;        
        a.spriteArrowHalf = arrowArcherHalf;
        a.technicalName = "shoot_archer";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 9 * general.cellSize;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 50000;
        a.arrowsCount = 8;
        a.unlockCost = -1;
        a.autoClearTargeting = 0;
        a.ammoGainPerBox = 4;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.areaOfEffect, TokenID.damageTarget, TokenID.multipleCasts);

        a = aList[14];
        a.name = "Ice Shard";
        a.iconSprite = iconShootWizardScholar;
        a.arrowSprite = arrowWizardScholar;        
        a.spriteArrowHalf = arrowWizardScholarHalf;
        a.technicalName = "shoot_wizard_scholar";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 5 * general.cellSize;
        a.targetDamageInstant = 15000;
        a.durationOnTarget = 0;
        a.arrowsCount = 8;
        // The chosen count of casts per round and the delay between them are set together. Summon
        // Zombie and Multiple Fireballs set the same group.
        a.chooseNumberOfCastsPerRound = 1;
        a.numberOfCastsPerRound = 4;
        a.multipleCastsDelay = 250;
        a.unlockCost = 20;
        a.autoClearTargeting = 0;
        // PostProcess compares arrowSpeed with general.cellSize / 4 and / 2. At a cell size of
        // 1000, 200 is below 250 and logs nothing, while 250 or more would log.
        a.arrowSpeed = 200;
        a.ammoGainPerBox = 4;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.shootMultipleArrowsAtAngle, TokenID.areaOfEffect, TokenID.damageTarget, TokenID.multipleCasts);

        a = aList[15];
        a.name = "Summon Silver Mine";
        a.technicalName = "summon_silver_mine";
        a.iconSprite = iconSummonSilverMine;
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 0;
        // A mine summon has no allyOrSelf tag in PostProcess and gets summonThingOrMine instead.
        // PostProcessAfterThingTypes always withdraws AI casting from it.
        a.summonMineTypeID = MineID.silver;
        a.arrowsCount = 1;
        a.arrowsCountMaxWithTokens = 5;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        // This is the only archetype added, so the default tokens that PostProcess adds to entries
        // with an empty archetype list do not apply here.
        a.AddAbilityArchetype(TokenID.moreCasts);
        a.hideInOverWorld = 1;

        a = aList[16];
        a.name = "Destroy Mine";
        a.technicalName = "destroy_mine";
        a.iconSprite = iconDestroyMine;
        a.effectIsPositive = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetMayBeSelf = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 0;
        a.arrowsCount = 1;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        // This flag keeps the positive, non-self ability out of PostProcess's allyOrSelf branch.
        // It is also one of the flags that make PostProcessAfterThingTypes withdraw AI casting.
        a.destroyMineAtTargetLocation = 1;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        // No AddAbilityArchetype call appears in this block, so if the archetype list is still
        // empty when PostProcess runs, this entry receives the default casterGainsHealthPerTarget
        // and moreCasts tokens.
        a.hideInOverWorld = 1;

        a = aList[17];
        a.name = "Sell health";
        a.technicalName = "sell_health";
        a.iconSprite = iconSellHealth;
        a.effectIsPositive = 1;
        a.targetMayBeSelf = 1;
        a.targetOurThingsAndAllies = 1;
        a.range = general.cellSize * 4;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 70000;
        a.arrowsCount = 4;
        a.arrowsCountMaxWithTokens = 10;
        a.arrowSpeed = -1;
        a.unlockCost = 20;
        // Paired with targetDamageInstant above. Both are set on an ability aimed at own things
        // and allies, with targetMayBeSelf on.
        a.casterGainsGold = 20;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 0;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.ammoGainPerBox = 2;        
        // PostProcessAfterThingTypes checks this first and sets aiIsAbledToCastThis to 0, whatever
        // the other flags say.
        a.aiNotAllowedToUse = 1;
        a.hideInOverWorld = 1;

        a = aList[18];
        a.name = "Dodge Arrows";
        a.technicalName = "dodge_arrows";
        a.iconSprite = iconDodgeArrows;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 1;
        a.arrowsCount = 3;
        a.unlockCost = 10;
        a.dodgeArrowsChance = 1000;
        a.autoClearTargeting = 0;
        a.AddAbilityArchetype(TokenID.healTarget, TokenID.targetsTakeLessDamage);

        a = aList[19];
        a.name = "Jump over";
        a.technicalName = "jump_over";
        a.iconSprite = iconJumpOver;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.targetPositionBesidesSelf = 1;
        a.range = general.cellSize * 7;
        a.durationOnTarget = 1;
        a.targetMovementSpeedAndRangeFactor = 1200;
        a.arrowsCount = 4;
        a.unlockCost = 20;
        a.moveTowardsTargetPos = 1;
        a.jumpOver = 1;
        a.AddAbilityArchetype(TokenID.targetsTakeLessDamage, TokenID.range);

        a = aList[20];
        a.name = "Fly";
        a.technicalName = "fly_ghost";
        a.iconSprite = iconFly;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.targetPositionBesidesSelf = 1;
        a.range = general.cellSize * 7;
        a.durationOnTarget = 1;
        a.targetMovementSpeedAndRangeFactor = 1500;
        a.arrowsCount = 6;
        a.unlockCost = 40;
        a.moveTowardsTargetPos = 1;
        a.fly = 1;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.range);

        a = aList[21];
        a.name = "Fear";
        a.iconSprite = iconFear;
        a.technicalName = "fear";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        // A literal range like Heal's. It passes the 1400 minimum and avoids the 1500 warning
        // without depending on general.cellSize.
        a.range = 1450;
        a.durationOnTarget = 1;
        a.arrowSpeed = -1;
        a.targetSkipTurn = 1;
        a.arrowsCount = 5;
        a.unlockCost = 20;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        // Requires createEffectPrefabSeparatelyFromTarget, which is set on the line above. Without
        // it, PostProcess would log an error and set that flag itself.
        a.createSeparateEffectPerTarget = 1;        
        a.rotateArrowToMovement = 0;
        // Set explicitly, so PostProcess's -1 default for the splash radius does not apply to this
        // entry.
        a.targetingSplashRadius = general.cellSize / 4;
        a.ammoGainPerBox = 1;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.range, TokenID.areaOfEffect);

        a = aList[22];
        a.notUsed = 1;

        a = aList[23];
        a.name = "Line Heal";
        a.technicalName = "line_heal";
        a.iconSprite = iconLineHeal;
        a.effectIsPositive = 1;
        a.targetOurThingsAndAllies = 1;
        a.range = 7 * general.cellSize;
        a.durationOnTarget = 0;
        a.targetHPGainInstant = 50000;
        a.arrowsCount = 6;
        a.unlockCost = 25;
        // PostProcess logs an error for a line pattern unless arrowSpeed is exactly -1, which this
        // block sets a few lines down.
        a.isLinePattern = 1;
        a.arrowSpeed = -1;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.targetingSplashRadius = general.cellSize / 4;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.range, TokenID.healTarget);

        a = aList[24];
        a.name = "Line of Cacti";
        a.technicalName = "line_of_cacti";
        a.iconSprite = iconLineOfCacti;
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 6;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.cactus;
        // No archetype is added here, so this entry falls to PostProcess's default tokens if its
        // archetype list is still empty.
        a.arrowsCount = 1;
        a.unlockCost = 30;
        a.arrowSpeed = -1;
        a.isLinePattern = 1;

        a = aList[25];
        a.name = "Multiple Fireballs";
        a.iconSprite = iconMultipleFireBalls;
        a.arrowSprite = arrowFireball;
        a.technicalName = "multiple_fire_balls";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 6 * general.cellSize;
        // Cleared on purpose, but PostProcess copies arrowSprite back into it, so this entry ends
        // up using arrowFireball for both sprites.
        a.spriteArrowHalf = null;
        a.durationOnTarget = 2;
        a.targetDamageInstant = 40000;
        a.targetDamagePerTurn = 20000;
        a.arrowsCount = 20;
        a.unlockCost = 50;
        a.numberOfCastsPerRound = 2;
        a.multipleCastsDelay = 150;
        a.chooseNumberOfCastsPerRound = 1;
        a.numberOfCastsPerRound = 4;
        a.arrowWillDisappearAfterFlight = 1;
        a.ammoGainPerBox = 4;
        a.dontAutoCreateMeleeAttackersGainToken = 0;
        a.AddAbilityArchetype(TokenID.damageTarget, TokenID.shootMultipleArrowsAtAngle, TokenID.areaOfEffect);

        a = aList[26];
        a.name = "Hibernate";
        a.iconSprite = iconHiberNate;
        a.technicalName = "hibernate";
        a.effectIsPositive = 1;
        // Targets own side and hostile things with a positive, non-self effect and no summon, so
        // PostProcess tags it allyOrSelf only, even though targetHostileThings is on.
        a.targetMayBeSelf = 0;
        a.targetOurThingsAndAllies = 1;
        a.targetHostileThings = 1;
        a.range = 3 * general.cellSize;
        a.durationOnTarget = 3;
        a.targetHpGainPerTurn = 40000;
        a.stunTarget = 1;
        a.arrowsCount = 3;
        a.unlockCost = 10;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 0;
        a.removeWhenTargetTakesDamage = 1;
        // Passes the enum's zero value, default(TokenID), instead of a named token. Whether that
        // adds to abilityArchetypes decides whether PostProcess's default tokens are added later.
        a.AddAbilityArchetype(default(TokenID));

        a = aList[27];
        a.name = "Sand Blast";
        a.technicalName = "sand_blast";
        a.iconSprite = iconSandBlast;
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.targetOurThingsAndAllies = 1;
        a.range = 5 * general.cellSize;
        a.targetDamageInstant = 20000;
        a.durationOnTarget = 0;
        a.arrowsCount = 8;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.targetingSplashRadius = general.cellSize / 4;
        // Two casts per round, 500 apart, set without chooseNumberOfCastsPerRound, which Ice Shard
        // and Summon Zombie both turn on.
        a.numberOfCastsPerRound = 2;
        a.multipleCastsDelay = 500;
        // Line pattern combined with the -1 arrowSpeed above, which is the pairing PostProcess
        // checks for.
        a.isLinePattern = 1;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.range, TokenID.damageTarget);

        a = aList[28];
        a.name = "Snake Follow";
        a.technicalName = "snake_follow";
        a.iconSprite = iconChariotFollow;
        a.effectIsPositive = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetMayBeSelf = 0;
        a.targetsMayBeWalls = 0;
        a.targetingSplashRadius = general.cellSize / 4;
        // Integer math with the multiplication first: a cell size of 1000 gives 1000 * 145 / 100 =
        // 1450, the value PostProcess's 1500 warning points to.
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 0;
        a.arrowsCount = 99;
        a.arrowSpeed = -1;
        a.unlockCost = -1;
        // Following is one of the flags that make PostProcessAfterThingTypes withdraw AI casting,
        // so this ability and Chariot Follow are left to non-AI casters.
        a.followTarget = 1;
        a.followerConnectionPrefab = snakeFollowerConnectionPrefab;
        a.noCastSound = 1;

        a = aList[29];
        a.name = "Chariot Follow";
        a.technicalName = "chariot_follow";
        a.iconSprite = iconChariotFollow;
        a.effectIsPositive = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetMayBeSelf = 0;
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 0;
        a.arrowsCount = 99;
        a.arrowSpeed = -1;
        a.unlockCost = -1;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 0;
        a.followTarget = 1;
        a.followerConnectionPrefab = chariotFollowerConnectionPrefab;
        // Only the chariot block sets a connection visual count. Snake Follow keeps the Ability
        // default for it.
        a.followerConnectionVisualCount = 10;

        a = aList[30];
        a.name = "Shoot (Chariot)";
        a.iconSprite = iconShootArcher;
        a.arrowSprite = arrowArcher;
        a.spriteArrowHalf = arrowArcherHalf;
        a.technicalName = "shoot_chariot";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 5 * general.cellSize;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 50000;
        a.arrowsCount = 14;
        a.unlockCost = -1;
        a.ammoGainPerBox = 4;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.areaOfEffect, TokenID.damageTarget, TokenID.multipleCasts);
        
        a = aList[31];
        a.name = "Throw Rock (Catapult)";
        a.iconSprite = iconCatapultShoot;
        a.arrowSprite = arrowCatapult;
        a.spriteArrowHalf = arrowCatapultHalf;
        a.technicalName = "shoot_catapult";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetMayBeSelf = 0;        
        a.range = 9 * general.cellSize;
        // PostProcess requires minRange plus one cell to stay below range. Here 4 + 1 = 5 cells
        // against 9 cells passes, but a range of 5 cells would log an error.
        a.minRange = 4 * general.cellSize;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 70000;
        a.arrowsCount = 9;
        a.unlockCost = -1;
        a.arrowWillDisappearAfterFlight = 1;
        a.autoClearTargeting = 0;
        a.catapultTypeProjectile = 1;
        a.arrowRotateSpeed = 15f;
        a.targetingSplashRadius = general.cellSize / 4;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        // 100 is a tenth of a 1000 cell, below both speed limits that PostProcess checks.
        a.arrowSpeed = 100;
        a.ammoGainPerBox = 2;
        // Unlike the other shooting entries, this one carries the meleeAttacksCastThis token.
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.meleeAttacksCastThis, TokenID.damageTarget, TokenID.multipleCasts);

        a = aList[32];
        a.name = "Sprint";
        a.technicalName = "sprint";
        a.iconSprite = iconSprint;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.targetPositionBesidesSelf = 1;
        a.range = 7 * general.cellSize;
        a.durationOnTarget = 1;
        a.targetMovementSpeedAndRangeFactor = 1500;
        a.arrowsCount = 2;
        a.unlockCost = 10;
        a.moveTowardsTargetPos = 1;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.range, TokenID.targetsTakeLessDamage);

        a = aList[33];
        a.name = "Cactus";
        a.technicalName = "fortify";
        a.iconSprite = iconFortify;
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        // The range equals the 3x3 radius, 1700 at a cell size of 1000, which passes the 1400
        // minimum.
        a.range = splashRadius3x3;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.cactus;
        a.arrowsCount = 1;
        a.unlockCost = 10;
        a.arrowSpeed = -1;

        a = aList[34];
        a.name = "Fury";
        a.technicalName = "bloodlust";
        a.iconSprite = iconBloodLust;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.targetPositionBesidesSelf = 1;
        // Already 0, and PostProcess also forces isTargetedAbility to 0 for any ability with a
        // positive castIfNearbyAllyDeathRange, like the one set below.
        a.isTargetedAbility = 0;
        a.durationOnTarget = 3;
        a.targetDamageDealFactor = 2000;
        a.arrowsCount = -1;
        a.unlockCost = 20;
        // A positive value here is one of the three conditions under which PostProcess forces
        // isTargetedAbility to 0.
        a.castIfNearbyAllyDeathRange = general.cellSize * 5;
        a.AddAbilityArchetype(TokenID.duration, TokenID.targetsDealMoreMeleeDam);

        a = aList[35];
        a.name = "Life steal";
        a.technicalName = "life_steal";
        a.iconSprite = iconLifeSteal;
        a.effectIsNegative = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetHostileThings = 1;
        a.targetMayBeSelf = 0;
        a.targetMayBeZombie = 0;
        a.range = general.cellSize * 3;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 40000;
        a.arrowsCount = 12;
        a.arrowSpeed = -1;
        a.unlockCost = 20;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 0;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        // Copies targetDamageInstant, so it must come after that assignment: the caster gains
        // 40000 here. Moving it above would copy the constructor's value instead.
        a.casterGainsHealth = a.targetDamageInstant;
        a.rotateArrowToMovement = 0;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.range, TokenID.areaOfEffect, TokenID.casterGainsHealthPerTarget, TokenID.damageTarget);

        a = aList[36];
        a.name = "Summon Zombie";
        a.technicalName = "necromancy";
        a.iconSprite = iconNecromancy;
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;        
        a.range = splashRadius3x3;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.zombie;
        a.arrowsCount = 10;
        a.unlockCost = 25;
        a.arrowSpeed = -1;
        // The health cost to the caster is set together with the delay and cast count below. The
        // casts-per-round group matches Ice Shard's.
        a.casterLosesHealth = 75000;
        a.multipleCastsDelay = 150;
        a.chooseNumberOfCastsPerRound = 1;
        a.numberOfCastsPerRound = 3;
        a.AddAbilityArchetype(TokenID.casterGainsHealthPerTarget, TokenID.multipleCasts);

        a = aList[37];
        a.name = "Dark Teleport";
        a.technicalName = "dark_teleport";
        a.iconSprite = iconDarkTeleport;
        a.effectIsPositive = 1;
        // No hostile or own-side targeting flag is set, and the effect is positive and not
        // self-only, so PostProcess adds the allyOrSelf tag.
        a.targetMayBeSelf = 0;        
        a.range = general.cellSize * 6;
        a.durationOnTarget = 1;
        a.arrowsCount = 5;
        a.unlockCost = 10;
        a.casterLosesHealth = 75000;
        a.arrowSpeed = -1;
        // Teleporting the caster withdraws AI casting in PostProcessAfterThingTypes. The
        // aiNotAllowedToUse flag below already does the same, and it is checked first.
        a.teleportCasterToTargetPos = 1;        
        a.rotateArrowToMovement = 0;
        a.aiNotAllowedToUse = 1;

        a = aList[38];
        a.name = "Root";
        a.technicalName = "root";
        a.iconSprite = iconRoot;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        // This stops PostProcess from giving the always-self default radius: if this entry's
        // splash radius is still -1 it becomes 0 instead of a quarter cell.
        a.cantBeModdedToTargetOthers = 1;
        // At a cell size of 1000 this is 1000 * 14 / 10 = 1400, which exactly meets the lower
        // limit, because PostProcess only logs when range is below 1400.
        a.range = general.cellSize * 14 / 10;
        a.durationOnTarget = 2;
        a.arrowsCount = 2;
        a.unlockCost = -1;
        a.arrowSpeed = -1;
        a.rotateArrowToMovement = 0;
        a.isRooted = 1;
        a.targetHPGainInstant = 100000;
        a.targetHpGainPerTurn = 50000;
        a.ammoGainPerBox = 3;
        a.AddAbilityArchetype(TokenID.healOverTime, TokenID.healTarget);
        a.useThingtypeSpecialStandingSprite = 1;

        a = aList[39];
        a.name = "Unroot";
        a.technicalName = "unroot";
        a.iconSprite = iconUnRoot;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.range = general.cellSize * 14 / 10;
        a.durationOnTarget = 0;
        // Reads Root's arrowsCount (2), so this block must stay after Root's. Changing Root's
        // count changes Unroot's too.
        a.arrowsCount = aList[38].arrowsCount;
        a.unlockCost = -1;
        a.arrowSpeed = -1;
        a.rotateArrowToMovement = 0;
        // Points at the effect that this entry removes, rather than applying an effect of its own.
        a.removeAbilityEffectID = AbilityID.root;
        a.AddAbilityArchetype(TokenID.casterGainsHealthPerTarget);

        a = aList[40];
        a.name = "Thorns";
        a.iconSprite = iconThorns;
        a.arrowSprite = arrowThorn;
        a.spriteArrowHalf = arrowThornHalf;
        a.technicalName = "thorns";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 5 * general.cellSize;
        a.targetDamageInstant = 10000;
        a.shootAngledArrows = 3;
        a.durationOnTarget = 0;
        a.arrowsCount = 6;
        a.unlockCost = 10;
        a.autoClearTargeting = 0;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.damageTarget, TokenID.multipleCasts);


        a = aList[41];
        a.name = "Pillage";
        a.technicalName = "pillage";
        a.iconSprite = iconPillage;
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;        
        // PostProcess keeps isTargetedAbility at 0 for this entry, for two reasons: it is already
        // 0, and applyToMeleeAttackTargets is on.
        a.isTargetedAbility = 0;
        a.targetsMayBeWalls = 0;
        a.targetsMayBeSnakeBody = 0;
        a.applyToMeleeAttackTargets = 1;    // moving towards opponent with gold will pillage
        a.range = 1450;
        a.durationOnTarget = 0;
        a.arrowsCount = -1;
        a.unlockCost = 10;
        a.casterGainsGold = 4;
        a.arrowSpeed = -1;
        // Like Spider poison, this entry gives a separate overworld count and keeps arrowsCount at
        // -1.
        a.separateArrowsCountForOverworld = 6;
        a.ammoGainPerBox = 4;
        a.targetingSplashRadius = general.cellSize / 4;
        // No archetype is added here, so this entry falls to PostProcess's default tokens if its
        // archetype list is still empty.
        a.noCastSound = 1;        

        a = aList[42];
        a.name = "Poison dart";
        a.iconSprite = iconPoisonDart;        
        a.technicalName = "poison_dart";
        a.arrowSprite = poisonDartArrow;        
        a.spriteArrowHalf = poisonDartArrowHalf;
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 5 * general.cellSize;
        a.durationOnTarget = 4;
        a.targetDamageInstant = 20000;
        a.targetDamagePerTurn = 15000;
        a.arrowsCount = 3;
        a.unlockCost = 10;
        a.autoClearTargeting = 1;
        a.ammoGainPerBox = 3;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.damageTarget, TokenID.multipleCasts, TokenID.damageOverTime);

        a = aList[43];
        a.name = "Blinding light";
        a.iconSprite = iconBlind;
        a.technicalName = "blind";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 3;
        a.durationOnTarget = 1;
        a.targetMovementSpeedAndRangeFactor = 50;
        a.arrowsCount = 2;
        a.arrowSpeed = -1;
        a.unlockCost = 10;
        a.targetingSplashRadius = general.cellSize / 4;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.range, TokenID.areaOfEffect);

        a = aList[44];
        a.notUsed = 1;

        a = aList[45];
        a.name = "Break through";
        a.technicalName = "break_through";
        a.iconSprite = iconBreakThrough;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.targetPositionBesidesSelf = 1;
        a.range = general.cellSize * 3;
        a.durationOnTarget = 1;
        a.targetMovementSpeedAndRangeFactor = 1500;
        a.targetDamageDealFactor = 2000;
        a.arrowsCount = 2;
        a.unlockCost = -1;
        a.moveTowardsTargetPos = 1;
        a.ammoGainPerBox = 1;
        a.AddAbilityArchetype(TokenID.moreCasts, TokenID.range);

        a = aList[46];
        a.name = "Summon Spike traps";
        a.iconSprite = iconSummonSpikeTrap;
        a.technicalName = "summon_spike_trap";
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        // At a cell size of 1000 this is 1000 * 25 / 10 = 2500. Multiplying first avoids losing
        // the half cell to integer division.
        a.range = general.cellSize * 25 / 10;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.spikeTrap;
        a.arrowsCount = 5;
        a.unlockCost = 15;
        a.arrowSpeed = -1;
        a.ammoGainPerBox = 2;
        a.rotateArrowToMovement = 0;
        // Line pattern with the instant arrowSpeed of -1 set above, as PostProcess requires.
        a.isLinePattern = 1;
        a.targetingSplashRadius = general.cellSize / 4;

        a = aList[47];
        a.name = "Summon Poison trap";
        a.iconSprite = iconSummonPoisonTrap;
        a.technicalName = "summon_poison_trap";
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 25 / 10;
        a.durationOnTarget = 0;
        a.summonBaseThingTypeID = ThingID.poisonTrap;
        a.arrowsCount = 2;
        a.unlockCost = 15;
        a.arrowSpeed = -1;
        a.rotateArrowToMovement = 0;
        a.isLinePattern = 1;
        a.targetingSplashRadius = general.cellSize / 4;

        a = aList[48];
        a.name = "Poison";
        a.iconSprite = iconPoisonDart;
        a.technicalName = "poison_trap_poison";
        a.arrowSprite = poisonDartArrow;
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 4;        
        a.targetDamagePerTurn = 15000;
        a.arrowsCount = 1;
        a.unlockCost = -1;
        a.targetingSplashRadius = general.cellSize / 4;
        // Applying to melee attack targets makes PostProcess add the opponent tag and force
        // isTargetedAbility to 0.
        a.applyToMeleeAttackTargets = 1;
        a.targetingSplashRadius = general.cellSize / 4;
        a.noTokensWithThis = 1;

        a = aList[49];
        a.name = "Summon Ammo Bag";
        a.iconSprite = iconSummonAmmoBag;
        a.technicalName = "summon_ammo_bag";
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 0;
        // As a summon, this entry's AI permission depends on the ammo box's thing type in
        // PostProcessAfterThingTypes: if the type is not mobile and its unSpawnDelay exceeds
        // general.aiWallSummonMaxDuration, AI casting is withdrawn.
        a.summonBaseThingTypeID = ThingID.ammoBox;
        a.arrowsCount = 2;
        a.unlockCost = 20;
        a.arrowSpeed = -1;

        a = aList[50];
        a.name = "Give ammo";
        a.technicalName = "give_ammo";
        a.iconSprite = iconGiveAmmo;
        a.effectIsPositive = 1;
        // Already 0, so PostProcess keeps it at 0. The positive effect still earns the allyOrSelf
        // tag even though hostile things are also targeted.
        a.isTargetedAbility = 0;
        a.targetOurThingsAndAllies = 1;
        a.targetHostileThings = 1;
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 0;
        a.targetAmmoGain = 1;
        a.arrowsCount = 1;
        a.unlockCost = -1;
        a.rotateArrowToMovement = 0;

        a = aList[51];
        a.name = "Invisibility";
        a.technicalName = "invisibility";
        a.iconSprite = iconInvisibility;
        a.effectIsPositive = 1;
        a.targetMayBeSelf = 1;
        a.targetOurThingsAndAllies = 1;
        a.range = general.cellSize * 3;
        a.durationOnTarget = 5;
        a.arrowsCount = 4;
        a.arrowSpeed = -1;
        a.unlockCost = 20;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 1;
        // Same invisibility flag as Starts invisible below, but this entry can be aimed at own
        // things and allies instead of always the caster.
        a.makeTargetInvisible = 1;
        a.ammoGainPerBox = 2;
        a.rotateArrowToMovement = 0;

        a = aList[52];
        a.name = "Starts invisible"; // can also be an area of effect ability, but let's not deactive the area of effect token for this ability
        a.technicalName = "invisible_until";
        a.iconSprite = iconInvisibility;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.isTargetedAbility = 0;
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 5;
        a.arrowsCount = 1;
        a.arrowSpeed = -1;
        a.unlockCost = -1;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 1;
        a.makeTargetInvisible = 1;
        // Set to 1 here, while Multiple Fireballs sets the same field to 0.
        a.dontAutoCreateMeleeAttackersGainToken = 1;
        a.noCastSound = 1;

        a = aList[53];
        a.name = "Upgrade Silver Mine";
        a.iconSprite = iconUpgradeMine;
        a.technicalName = "upgrade_mine";
        a.effectIsPositive = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetMayBeSelf = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 0;        
        a.arrowsCount = 1;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        // Like the destroy and summon mine flags, this keeps the positive ability out of
        // PostProcess's allyOrSelf branch. PostProcessAfterThingTypes does not look at this flag.
        a.upgradeMineAtTargetLocation = 1;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.rotateArrowToMovement = 0;
        a.AddAbilityArchetype(TokenID.moreCasts);

        a = aList[54];
        a.name = "Headhunt";
        a.iconSprite = iconBiggerBounty;
        a.technicalName = "bigger_bounty";
        a.effectIsNegative = 1;
        // A negative effect that may also target self. PostProcess still tags it opponent only,
        // because the effectIsNegative check comes first in its chain.
        a.targetMayBeSelf = 1;
        a.targetHostileThings = 1;        
        a.range = general.cellSize * 6;
        a.durationOnTarget = 12;                
        a.arrowsCount = 4;
        a.arrowSpeed = -1;
        a.unlockCost = 20;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 1;
        a.targetLootFactor = 2000;        
        a.rotateArrowToMovement = 0;
        a.AddAbilityArchetype(TokenID.areaOfEffect);

        a = aList[55];
        a.name = "Healing Circle";
        a.iconSprite = iconAOEHeal;
        a.technicalName = "aoe_heal";
        a.effectIsPositive = 1;
        a.targetOurThingsAndAllies = 1;
        // Paired with targetsMayBeUnhealable = 0, as in the Heal block at the top.
        a.targetMustHaveNotFullHp = 1;
        a.targetsMayBeUnhealable = 0;
        a.targetMayBeSelf = 1;
        a.range = 4 * general.cellSize;
        a.durationOnTarget = 0;
        a.targetHPGainInstant = 25000;
        a.arrowsCount = 6;        
        a.targetingSplashRadius = splashRadius3x3;
        a.unlockCost = 20;
        a.arrowSpeed = -1;
        a.ammoGainPerBox = 2;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.healTarget);

        a = aList[56];
        a.name = "Water blast";
        a.iconSprite = iconWaterBlast;
        a.arrowSprite = arrowWaterBlast;
        a.technicalName = "water_blast";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.targetMayBeSelf = 0;
        a.range = general.cellSize * 7;
        // PostProcess's gap check: 3 cells plus one cell is 4, which stays below the 7-cell range.
        a.minRange = general.cellSize * 3;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 20000;
        a.arrowsCount = 5;
        a.unlockCost = -1;
        a.catapultTypeProjectile = 1;
        a.autoClearTargeting = 0;
        // Reads the 3x3 radius computed at the top of Define.
        a.targetingSplashRadius = splashRadius3x3;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.arrowSpeed = 100;
        a.arrowWillDisappearAfterFlight = 1;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.damageTarget, TokenID.multipleCasts);

        a = aList[57];
        a.name = "Throw Rock (Troll)";
        a.iconSprite = iconCatapultShoot;
        a.arrowSprite = arrowCatapult;
        a.spriteArrowHalf = arrowCatapultHalf;
        a.technicalName = "shoot_troll";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.targetOurThingsAndAllies = 1;
        a.targetMayBeSelf = 0;
        // No minRange is set here, so PostProcess's gap check uses the Ability default.
        a.range = general.cellSize * 4;
        a.durationOnTarget = 0;
        a.targetDamageInstant = 60000;
        a.arrowsCount = 4;
        a.unlockCost = -1;
        a.catapultTypeProjectile = 1;
        a.arrowRotateSpeed = 15f;
        a.targetingSplashRadius = general.cellSize / 4;
        a.createEffectPrefabSeparatelyFromTarget = 1;
        a.arrowSpeed = 100;
        a.ammoGainPerBox = 1;
        a.AddAbilityArchetype(TokenID.areaOfEffect, TokenID.damageTarget);

        a = aList[58];
        // Unused slot kept so that Give health and later entries keep their indices.
        a.notUsed = 1;

        a = aList[59];
        a.name = "Give health";
        a.iconSprite = iconTrollBlood;
        a.technicalName = "give_health";
        a.effectIsPositive = 1;
        a.targetMayBeSelf = 0;
        a.targetOurThingsAndAllies = 1;
        a.range = general.cellSize * 2;
        a.durationOnTarget = 0;
        a.targetHPGainInstant = 40000;
        // Copies the heal amount, so the caster loses exactly the 40000 the target gains. It must
        // stay after targetHPGainInstant.
        a.casterLosesHealth = a.targetHPGainInstant;
        a.arrowsCount = 8;
        a.unlockCost = 10;
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 0;
        a.AddAbilityArchetype(TokenID.healTarget);         
        a.aiIsAbledToCastThis = 0;       //  may use it only when already cast by human

        a = aList[60];
        a.notUsed = 1;

        a = aList[61];
        a.name = "Summon Pumpkin Man";
        a.iconSprite = iconSummonPumpkinMan;
        a.technicalName = "summon_pumpkin_man";
        a.effectIsPositive = 1;
        a.targetHostileThings = 1;
        a.range = splashRadius3x3;
        a.durationOnTarget = 0;
        // A summon combined with coolDown, as on Meteor. PostProcessAfterThingTypes decides AI
        // permission from the pumpkin man's thing type.
        a.summonBaseThingTypeID = ThingID.pumpkinMan;
        a.coolDown = 1;
        a.arrowsCount = 3;
        a.unlockCost = 40;
        a.arrowSpeed = -1;
        a.ammoGainPerBox = 1;
        a.AddAbilityArchetype(TokenID.multipleCasts);

        a = aList[62];
        a.name = "Shoot Pumpkin";
        a.iconSprite = iconShootPumpkin;
        a.arrowSprite = arrowPumpkin;
        a.arrowWillDisappearAfterFlight = 1;
        a.technicalName = "shoot_pumpkin";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.range = 4 * general.cellSize;
        a.targetDamageInstant = 40000;
        a.durationOnTarget = 0;
        a.arrowsCount = 8;
        a.unlockCost = 20;
        a.autoClearTargeting = 0;
        // Matches Ice Shard's speed, below the quarter-cell warning at a cell size of 1000.
        a.arrowSpeed = 200;
        a.AddAbilityArchetype(TokenID.shootMultipleArrowsAtAngle, TokenID.areaOfEffect, TokenID.damageTarget);

        a = aList[63];
        a.name = "Immune to stun";
        a.technicalName = "immune_to_stun";
        a.iconSprite = iconImmuneToStun;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.range = general.cellSize * 2;
        // Always-self, with arrowsCount -1 like Heal and Fury.
        a.targetImmuneToStunAndFear = 1;
        a.durationOnTarget = 1;        
        a.arrowsCount = -1;
        a.autoClearTargeting = 1;
        a.AddAbilityArchetype(TokenID.duration);
        a.noCastSound = 1;

        a = aList[64];
        a.name = "Spider poison";
        a.iconSprite = iconPoisonDart;
        a.technicalName = "poison_spider";
        a.effectIsNegative = 1;
        a.targetHostileThings = 1;
        a.targetsMayBeWalls = 0;
        a.range = general.cellSize * 145 / 100;
        a.durationOnTarget = 4;
        // Set to 0 explicitly, so this ability deals only per-turn damage over its four-turn
        // duration.
        a.targetDamageInstant = 0;
        a.targetDamagePerTurn = 15000;
        a.arrowsCount = -1;
        a.unlockCost = -1;                
        // Applied to melee attack targets, so PostProcess adds the opponent tag and forces
        // isTargetedAbility to 0. noTokensWithThis is set below, as on Poison.
        a.applyToMeleeAttackTargets = 1;
        a.separateArrowsCountForOverworld = 4;
        a.targetingSplashRadius = general.cellSize / 4;
        a.noTokensWithThis = 1;

        a = aList[65];
        a.name = "Immune to negative abilities";
        a.technicalName = "immune_to_negative_abilities";
        a.iconSprite = iconImmuneToNegativeAbilities;
        a.effectIsPositive = 1;
        a.targetAlwaysSelf = 1;
        a.isTargetedAbility = 0;
        a.range = general.cellSize * 145 / 100;
        // Always-self with a duration of 500, and not targeted, like Starts invisible.
        a.durationOnTarget = 500;
        a.arrowsCount = 1;        
        a.arrowSpeed = -1;        
        a.targetingSplashRadius = general.cellSize / 4;
        a.targetsMayBeWalls = 1;
        a.dontAutoCreateMeleeAttackersGainToken = 1;
        a.noCastSound = 1;
        a.immuneToNegativeAbilities = 1;

        // Must stay after every block, because PostProcess reads the final field values and fills
        // in what the blocks left undefined.
        PostProcess();
    }

    /// <summary>
    /// Makes one pass over every entry in the list, including those flagged notUsed, and applies
    /// the steps in order. Some steps only log through Debug.LogError and leave the value as it is,
    /// while others overwrite fields. Later steps depend on earlier ones: the targeting tags and
    /// the isTargetedAbility rule read fields that the preceding steps may have changed.
    /// </summary>
    private void PostProcess()
    {
        foreach (Ability a in aList)
        {
            // The comparison is exact and case-sensitive, so any other spelling leaves notUsed
            // untouched.
            if (a.name == "Nameless Ability") a.notUsed = 1;    // in case I forgot to name an ability

            if (a.targetingSplashRadius == -1)  // if undefined
            {
                // Gives a quarter cell (250 at a cell size of 1000) when the ability is instant,
                // always-self or not targeted, as long as cantBeModdedToTargetOthers is not set.
                // Otherwise the radius is 0. Root, for example, is always-self but also has that
                // flag, so an undefined radius becomes 0.
                if ((a.arrowSpeed == -1 || a.targetAlwaysSelf == 1 || a.isTargetedAbility <= 0) && a.cantBeModdedToTargetOthers <= 0) 
                    a.targetingSplashRadius = general.cellSize / 4;
                else
                    a.targetingSplashRadius = 0;
            }                

            // Runs after the splash default, so that step saw the arrowSpeed set in Define. The
            // targetAlwaysSelf clause there already covers these entries, so forcing the speed to
            // -1 here does not change its result.
            if (a.targetAlwaysSelf > 0)
            {
                a.arrowSpeed = -1;
                a.targetOurThingsAndAllies = 1;     // to ensure bear in forest can cast
            }

            // Only logs: an entry with a range below 1400 keeps that range. A value of exactly
            // 1400, as on Root and Unroot at a cell size of 1000, does not trigger it.
            if (a.range < 1400)
            {
                Debug.LogError(a.technicalName + " Range smaller than 1 square");
            }
            if (a.range == 1500)
            {
                Debug.LogError(a.technicalName + " range 1500, 1450 is recommended for proper tilemap display");
            }

            // Fills an empty half sprite from the full one, so each entry that has a full arrow
            // sprite ends with a half sprite as well.
            if (a.arrowSprite != null && a.spriteArrowHalf == null) a.spriteArrowHalf = a.arrowSprite;

            // Instant cast means exactly -1, so any other value, including 0, triggers this log.
            if (a.isLinePattern > 0 && a.arrowSpeed != -1)
            {
                Debug.LogError(a.technicalName + " is line pattern but not arrowspeed=-1. Please make it instant cast with arrowspeed -1");
            }
            // Entries whose range is 0 or less skip this check. For example, a range of 5000 with
            // a minRange of 4000 at a cell size of 1000 gives 4000 + 1000 = 5000 >= 5000 and logs.
            if (a.range > 0 && a.minRange + general.cellSize >= a.range)
            {
                Debug.LogError(a.technicalName + " range: " + a.range + " minRange: " + a.minRange + " please make range bigger");
            }
            // The larger limit is tested first, so a speed of 600 at a cell size of 1000 logs only
            // the 50% message, while 300 falls to the 25% message.
            if (a.arrowSpeed >= general.cellSize / 2)
            {
                Debug.LogError(a.technicalName + " arrow speed should less than 50% of cell size. Massive miss-shoot glitches may appear ( cell size = " + general.cellSize + ")");
            }
            else if (a.arrowSpeed >= general.cellSize / 4)
            {
                Debug.LogError(a.technicalName + " arrow speeds reaching 25% of cell size not recommended. Massive miss-shoot glitches may appear ( cell size = " + general.cellSize + ")");
            }
            // One of the few checks that also changes the entry: it logs and then sets the
            // required flag.
            if(a.createSeparateEffectPerTarget > 0 && a.createEffectPrefabSeparatelyFromTarget <= 0) {
                Debug.LogError(a.technicalName + " a.createSeparateEffectPerTarget requires also a.createEffectPrefabSeparatelyFromTarget, was auto-fixed");
                a.createEffectPrefabSeparatelyFromTarget = 1;
            }

            // Only one of these three tags is added. A negative effect wins over always-self, and
            // the allyOrSelf tag is withheld from any entry that summons, upgrades or destroys a
            // mine, or summons a thing.
            if (a.effectIsNegative > 0)
            {
                a.AddTargetingTag(TargetingTag.opponent);
            }
            else if (a.targetAlwaysSelf > 0)
            {
                a.AddTargetingTag(TargetingTag.onlySelf);
            }
            else if (a.destroyMineAtTargetLocation <= 0 && a.summonMineTypeID <= 0 && a.upgradeMineAtTargetLocation <= 0 && a.summonBaseThingTypeID <= 0) // excepted mine-destroying and mine-casting abilities
            {
                a.AddTargetingTag(TargetingTag.allyOrSelf);
            }
            // Independent of the chain above, so a negative summon would carry both opponent and
            // summonThingOrMine.
            if (a.summonMineTypeID != 0 || a.summonBaseThingTypeID != 0)
            {
                a.AddTargetingTag(TargetingTag.summonThingOrMine);
            }

            // Applies even when the effect is positive, so it can add opponent to an entry that
            // the chain above tagged allyOrSelf or onlySelf.
            if (a.applyToMeleeAttackTargets > 0) a.AddTargetingTag(TargetingTag.opponent); // required for correct melee creation stuff

            // Forces 0 for melee-applied abilities and for those cast on a nearby ally's death. It
            // also turns any negative isTargetedAbility into 0, so later code sees only 0 or a
            // positive value.
            if(a.applyToMeleeAttackTargets > 0 || a.isTargetedAbility <= 0 || a.castIfNearbyAllyDeathRange > 0)
            {
                a.isTargetedAbility = 0;
            }

            // Default tokens for abilities that don't have tokens exclusive to their use-case
            if (a.abilityArchetypes.Count <= 0)
            {
                // Runs last, so it reflects only archetypes added in Define. An entry that got any
                // token there is left alone.
                a.AddAbilityArchetype(TokenID.casterGainsHealthPerTarget, TokenID.moreCasts);
            }
        }
    }

    /// <summary>
    /// A second pass that must run after ManageContent has loaded its thing types, because it
    /// indexes mg.thingTypes with the summoned thing's ID. It only sets aiIsAbledToCastThis to 0
    /// and never back to 1, so entries that pass every check keep the value that Define or the
    /// Ability constructor left.
    /// </summary>
    public void PostProcessAfterThingTypes()
    {
        foreach (Ability a in aList)
        {
            // Checked first, so Sell health, Dark Teleport and any other entry with this flag are
            // cleared without looking at thing types.
            if(a.aiNotAllowedToUse > 0)
            {
                a.aiIsAbledToCastThis = 0;
            }
            else if((int)a.summonBaseThingTypeID != 0 && mg.thingTypes[(int)a.summonBaseThingTypeID].isMobile <= 0 && 
                mg.thingTypes[(int)a.summonBaseThingTypeID].unSpawnDelay > general.aiWallSummonMaxDuration)
            {
                a.aiIsAbledToCastThis = 0;
            }            
            else if((int)a.summonMineTypeID != 0 || a.destroyMineAtTargetLocation > 0 || a.followTarget > 0 || a.teleportCasterToTargetPos > 0)
            {
                a.aiIsAbledToCastThis = 0;
            }
        }
    }

    /// <summary>
    /// Returns null for negative ids and for ids at or past the list's count, so callers must
    /// handle null. The id is a list position, so after RemoveNonBaseAbilities has removed earlier
    /// entries, it can point at a different ability than the one built with that number.
    /// </summary>
    public Ability GetAbilityFromId(int id)
    {
        if (id < 0 || id >= mg.abilities.Count)
        {
            return null;
        }
        return mg.abilities[id];
    }

    /// <summary>
    /// Walks from the end toward the start, so RemoveAt only shifts entries that have already been
    /// checked. A forward loop would skip the entry that moves into a removed slot. Entries whose
    /// isBaseAbility is 0 or below are removed, and positions shift down for everything after them.
    /// </summary>
    public void RemoveNonBaseAbilities()
    {
        for (int i = mg.abilities.Count - 1; i >= 0; i--)
        {
            if (mg.abilities[i].isBaseAbility <= 0)
            {
                mg.abilities.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Sets tempSortValue back to 0 on every entry currently in mg.abilities, including any left
    /// after RemoveNonBaseAbilities.
    /// </summary>
    public void ResetTempSortValues()
    {
        foreach(Ability a in mg.abilities)
        {
            a.tempSortValue = 0;
        }
    }
}
