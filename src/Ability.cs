/*
 * Holds one ability's full stat sheet, either as a base template built by the int constructor with
 * defaults, or as a per-player copy built from a base. A copy keeps a link to its base and owns a
 * token list. CalcStatsWithTokens resets the copy to its base's stats through
 * CopyStatsFromAbility, folds in every token, and then has the price of each listed thing type
 * recalculated. ToStringCustom and GetMaxArrowsCount read the resulting stats for display and
 * firing. Both constructors need a General instance: the base constructor looks it up on the scene
 * object named Manager, and a copy takes it from its base.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ability
{
    /// <summary>
    /// Set by the creator; for a per-player copy it is the id passed to the copy constructor, which
    /// also uses it to name the copy's token list.
    /// </summary>
    public int id;
    public string name;
    public string technicalName;
    public int notUsed;
    public int noTokensWithThis;      // Archetypes for this ability are not allowed to have tokens with this token ID
    public string effectDescription;
    public Sprite iconSprite;
    public Sprite arrowSprite;
    public Sprite spriteArrowHalf;
    public GameObject effectPrefab;
    public int range;
    public int durationOnTarget;
    /// <summary>
    /// Many int fields here act as flags: the shown code tests them with &gt; 0, and
    /// CalcStatsWithTokens clamps most token-modified flags to 0 or 1.
    /// </summary>
    public int isTargetedAbility;
    public int autoCastEachRound;
    public int applyToMeleeAttackTargets;
    public int arrowsCount;
    public int separateArrowsCountForOverworld;           // 0 = use arrowscount. -1 = no arrows. >0 = alternative count for overworld
    public int arrowsCountMaxWithTokens;                  // Limit arrowscount on casters after adding all the tokens.
    public int lineAttackRadius;
    public int arrowSpeed;
    public int autoClearTargeting;                        
    public MovingMode movingMode;      
    public int coolDown;
    public int isLinePattern;             // Is independant of melee attackers
    public int numberOfCastsPerRound;
    public int chooseNumberOfCastsPerRound;
    public int multipleCastsDelay;
    public int catapultTypeProjectile;
    public int minRange;                   // Can't target itself and nodes withon this range
    public int castIfNearbyAllyDeathRange;
    public int shootAngledArrows;    // +2 = *2 of arrows each sets another amount of angles. Combinations may be mixed. 1*47°, 2*23.5°, 4*11.25°, 8*5.625°, 16*2.8125°, 32*1.40625°, 64*0.703125°, 128*0.3515625°
    public int removeWhenTargetTakesDamage;
    public int tempSortValue;
    public int useThingtypeSpecialStandingSprite;      // Showing this ability will change the thingtypes standing sprite to its specialstandingsprite
    public int targetOurThingsAndAllies;
    public int targetHostileThings;
    public int targetAlwaysSelf;
    public int cantBeModdedToTargetOthers;
    public int targetPositionBesidesSelf;
    public int targetMustHaveNotFullHp;
    public int targetsMustHaveNegativeBuffs;
    public int targetsMustHavePositiveBuffs;
    public int targetingSplashRadius;
    public int targetMayBeSelf;
    public int targetsMayBeUnhealable;
    public int targetsMayBeWalls;
    public int targetsMayBeSnakeBody;
    public int targetMayBeKing;
    public int targetMayBeZombie;
    public int effectIsNegative;
    public int effectIsPositive;
    public int targetDamageTakeFactor;                    // Increases or decreases amount of damage target takes. 1000 = normal. 500 = x2 dmg. 2000 = half dmg     
    public int targetDamageDealFactor;                              // 1000 = 100%
    public int targetMovementSpeedAndRangeFactor;              // 1000 = 100%   
    /// <summary>
    /// HP and damage amounts are longs; CalcStatsWithTokens keeps them non-negative after adding
    /// token bonuses.
    /// </summary>
    public long targetHPGainInstant;
    public long targetDamageInstant;
    public long targetDamagePerTurn;
    public long targetHpGainPerTurn;
    public int removeNegativeBuffsFromTarget;
    public int removePositiveBuffsFromTarget;
    public ThingID summonBaseThingTypeID;   // -1 = don't summon
    public int moveTowardsTargetPos;
    public MineID summonMineTypeID;	      // -1 = don't summon
    public int destroyMineAtTargetLocation;
    public int casterGainsGold;
    /// <summary>
    /// CalcStatsWithTokens keeps this between 0 and 1000 after token bonuses are added.
    /// </summary>
    public int dodgeArrowsChance;    // in 1000
    public int jumpOver;
    public int fly;
    public int targetSkipTurn;
    public int stunTarget;
    public int followTarget;
    public long casterGainsHealth;
    public long casterLosesHealth;
    public int teleportCasterToTargetPos;
    public int isRooted;
    public AbilityID removeAbilityEffectID;
    public int targetHpMaxFactor;
    public int targetAmmoGain;
    public int makeTargetInvisible;
    public int upgradeMineAtTargetLocation;
    public int targetLootFactor;
    public int targetExtraLootCap;
    public int ammoGainPerBox;
    public int targetImmuneToStunAndFear;      // Doesn't refresh stun timers
    public int immuneToNegativeAbilities;
    public int aiValueBonusPerTarget;
    public int aiNotAllowedToUse;
    public int aiIsAbledToCastThis;
    /// <summary>
    /// AddTargetingTag keeps this free of duplicates; a copy gets its own list holding the base's
    /// entries, so tags added to a copy do not reach the base.
    /// </summary>
    public List<TargetingTag> targetingTags = new List<TargetingTag>();

    #region AbilityArt
        public float arrowRotateSpeed;
        public int rotateArrowToMovement;
        public float arrowScaleSpeed;
        public int arrowParticles;
        public int createEffectPrefabSeparatelyFromTarget;
        public int createSeparateEffectPerTarget;
        public GameObject followerConnectionPrefab;
        public int followerConnectionVisualCount;
        public int arrowWillDisappearAfterFlight;
        public int showRangeVisualWhenSelected;
    #endregion

    /// <summary>
    /// Supplies grid sizes, the game mode's overworld setting, the global archetype list and the
    /// thing types whose prices depend on this ability.
    /// </summary>
    private General general;
    public int unlockCost;
    public int isBaseAbility;
    public Ability baseAbility;     // Set to null if this is the base ability
    /// <summary>
    /// A per-player copy points at the same list object as its base, so an archetype added through
    /// either appears in both.
    /// </summary>
    public List<ArcheType> abilityArchetypes = new List<ArcheType>();
    /// <summary>
    /// Only the copy constructor creates this; a base ability leaves it null, and
    /// CalcStatsWithTokens iterates it.
    /// </summary>
    public TokenList tokenList;
    /// <summary>
    /// Indexes into manageContent.thingTypes; each listed thing type has its price recalculated at
    /// the end of CalcStatsWithTokens.
    /// </summary>
    public List<int> thingTypeThatUseThisIDs = new List<int>();

    public int dontAutoCreateMeleeAttackersGainToken;

    /// <summary>
    /// Owner of a per-player copy; a base ability leaves it null.
    /// </summary>
    public Player player;
    public int hideInOverWorld;
    public ArcheType currentArcheType;
    public int doneCreatingArcheTypeTokens;
    public List<TokenID> shuffledTokenIDs = new List<TokenID>();
    public Sound hitSound;
    public Sound optionalCastSound;
    public int noCastSound;                       // Will use first found in targetingtag

    //---------------------------------------------------------
    //-------------------------- Init -------------------------
    //---------------------------------------------------------
    public Ability(int id)
    {
        // The General component on the object named Manager must exist before any base ability is
        // built, because the default range and line radius below read from it.
        general = GameObject.Find("Manager").GetComponent<General>();

        this.id = id;

        name = "Nameless Ability";
        // Marks this instance as a template; the copy constructor sets it to 0.
        isBaseAbility = 1;
        durationOnTarget = 3;
        // Default range and line width come from the grid settings; for example, a cellSize of 100
        // gives a lineAttackRadius of 50.
        range = general.circleSizeInNodes;
        isTargetedAbility = 1;
        arrowsCount = 3;
        separateArrowsCountForOverworld = 0;
        arrowsCountMaxWithTokens = -1;
        lineAttackRadius = general.cellSize / 2;
        arrowSpeed = 150;
        numberOfCastsPerRound = 1;
        multipleCastsDelay = 500;
        catapultTypeProjectile = 0;
        autoClearTargeting = 1;
        movingMode = MovingMode.straight;
        rotateArrowToMovement = 1;
        isRooted = -1;
        // Factors use 1000 as the neutral value, so these defaults leave max HP, loot, damage
        // taken and dealt, and movement unchanged.
        targetHpMaxFactor = 1000;
        targetLootFactor = 1000;
        ammoGainPerBox = 0;
        targetMayBeSelf = 1;
        targetDamageTakeFactor = 1000;
        targetDamageDealFactor = 1000;
        targetMovementSpeedAndRangeFactor = 1000;
        targetsMayBeUnhealable = 1;
        targetsMayBeWalls = 1;
        targetsMayBeSnakeBody = 1;
        followerConnectionVisualCount = 5;
        targetMayBeKing = 1;
        targetMayBeZombie = 1;
        // Starts at -1; CalcStatsWithTokens clamps it to at least 0 as soon as any token is
        // applied.
        targetingSplashRadius = -1;
        aiValueBonusPerTarget = 1000;
        aiIsAbledToCastThis = 1;
        unlockCost = 20;
    }

    /// <summary>
    /// Builds a rich-text label: the effect description plus green notes, wrapped in parentheses
    /// after the name. Example: name Heal, description Restores HP, numberOfCastsPerRound 3 and
    /// chooseNumberOfCastsPerRound 0 give Heal (Restores HP&lt;color=#…&gt; (cast-count text with
    /// 3)&lt;/color&gt;). Returns a fixed placeholder text when thingType is null.
    /// </summary>
    public string ToStringCustom(ThingType thingType, LocalizationManager localizationManager, ManageUI manageUI)
    {
        if (thingType == null)
        {
            return "thingType null";
        }

        string output = effectDescription;

        // An arrowSpeed of -1 or a self-only target is labelled as an instant projectile.
        if (arrowSpeed == -1 || targetAlwaysSelf > 0)
        {
            output += "<color=#" + manageUI.colorHappyGreenHex + "> (" + localizationManager.dictionary["stats_instant_projectile"] + ")</color>";
        }
        // A player-chosen cast count shows a range from 1 to numberOfCastsPerRound. Otherwise a
        // fixed count is shown only when it is above 1, so the usual single cast adds no note.
        if (chooseNumberOfCastsPerRound > 0)
        {
            output += "<color=#" + manageUI.colorHappyGreenHex + "> (" + localizationManager.RTags2(localizationManager.dictionary["stats_number_of_casts_choose_min_max"], 1.ToString(), this.numberOfCastsPerRound.ToString()) + ")</color>";
        }
        else if (numberOfCastsPerRound > 1)
        {
            output += "<color=#" + manageUI.colorHappyGreenHex + "> (" + localizationManager.RTags1(localizationManager.dictionary["stats_number_of_casts_not_chosen"], this.numberOfCastsPerRound.ToString()) + ")</color>";
        }

        // With an empty description and no notes, the label is just the name, with no empty
        // parentheses.
        if (output != "")
        {
            output = name + " (" + output + ")";
        }
        else
        {
            output = name;
        }

        return output;
    }

    /// <summary>
    /// The new archetype's id is the current size of the global archetype list, so ids equal list
    /// positions as long as entries are only appended. The archetype is registered both globally
    /// and on this ability, whose list its per-player copies share.
    /// </summary>
    public ArcheType AddAbilityArchetype(params TokenID[] ids)
    {
        ArcheType archeType = new ArcheType(general.manageContent.defineAbilities.archeTypes.Count, this, ids);
        general.manageContent.defineAbilities.archeTypes.Add(archeType);
        this.abilityArchetypes.Add(archeType);

        return archeType;
    }

    // separateArrowsCountForOverworld: 0 = use arrowscount. -1 = no arrows. >0 = alternative count for overworld
    public int GetMaxArrowsCount(int alwaysOverworld = 0)
    {
        // The overworld count is used only when it is positive and either alwaysOverworld is above
        // 0 or the game mode has an overworld; otherwise this returns arrowsCount, including when
        // the overworld count is 0 or -1. Example: arrowsCount 3 and overworld count 2 give 2 in
        // an overworld mode and 3 otherwise.
        if (separateArrowsCountForOverworld > 0)
        {
            if(alwaysOverworld > 0 || general.gameMode.hasOverWorld > 0)
            {
                return separateArrowsCountForOverworld;
            }
        }

        return arrowsCount;
    }

    /// <summary>
    /// Builds a per-player instance linked to base a. Stats are copied, general and the archetype
    /// list come from a, and a new token list, named after the technical name and id, gets a
    /// back-reference to this ability.
    /// </summary>
    public Ability(Ability a, int id, Player forPlayer)
    {
        this.id = id;
        player = forPlayer;
        baseAbility = a;
        general = a.general;

        isBaseAbility = 0;

        // Must run before the token list is created below, because the list's name uses the copied
        // technicalName.
        CopyStatsFromAbility(a);

        tokenList = new TokenList(this.technicalName + "_" + id.ToString(), 2, general, TokenCategory.ability, forPlayer);
        tokenList.ability = this;
    }

    /// <summary>
    /// Overwrites this instance's stats with a's values. CalcStatsWithTokens relies on it to reset
    /// a copy to its base before adding tokens again, so any stat that tokens change must be copied
    /// here; otherwise bonuses would pile up with each recalculation.
    /// </summary>
    private void CopyStatsFromAbility(Ability a)
    {
        name = a.name;
        technicalName = a.technicalName;
        effectDescription = a.effectDescription;
        iconSprite = a.iconSprite;
        notUsed = a.notUsed;
        arrowSprite = a.arrowSprite;
        spriteArrowHalf = a.spriteArrowHalf;
        effectPrefab = a.effectPrefab;
        range = a.range;
        durationOnTarget = a.durationOnTarget;
        isTargetedAbility = a.isTargetedAbility;
        applyToMeleeAttackTargets = a.applyToMeleeAttackTargets;
        arrowsCount = a.arrowsCount;
        separateArrowsCountForOverworld = a.separateArrowsCountForOverworld;
        arrowsCountMaxWithTokens = a.arrowsCountMaxWithTokens;
        lineAttackRadius = a.lineAttackRadius;
        arrowSpeed = a.arrowSpeed;
        autoClearTargeting = a.autoClearTargeting;
        movingMode = a.movingMode;
        coolDown = a.coolDown;
        isLinePattern = a.isLinePattern;
        numberOfCastsPerRound = a.numberOfCastsPerRound;
        chooseNumberOfCastsPerRound = a.chooseNumberOfCastsPerRound;
        multipleCastsDelay = a.multipleCastsDelay;
        catapultTypeProjectile = a.catapultTypeProjectile;
        minRange = a.minRange;
        castIfNearbyAllyDeathRange = a.castIfNearbyAllyDeathRange;
        shootAngledArrows = a.shootAngledArrows;
        removeWhenTargetTakesDamage = a.removeWhenTargetTakesDamage;
        autoCastEachRound = a.autoCastEachRound;
        useThingtypeSpecialStandingSprite = a.useThingtypeSpecialStandingSprite;
        targetOurThingsAndAllies = a.targetOurThingsAndAllies;
        targetHostileThings = a.targetHostileThings;
        targetAlwaysSelf = a.targetAlwaysSelf;
        targetPositionBesidesSelf = a.targetPositionBesidesSelf;
        targetMustHaveNotFullHp = a.targetMustHaveNotFullHp;
        targetsMustHaveNegativeBuffs = a.targetsMustHaveNegativeBuffs;
        targetsMustHavePositiveBuffs = a.targetsMustHavePositiveBuffs;
        targetingSplashRadius = a.targetingSplashRadius;
        targetMayBeSelf = a.targetMayBeSelf;
        targetsMayBeUnhealable = a.targetsMayBeUnhealable;
        targetsMayBeWalls = a.targetsMayBeWalls;
        targetsMayBeSnakeBody = a.targetsMayBeSnakeBody;
        targetMayBeKing = a.targetMayBeKing;
        targetMayBeZombie = a.targetMayBeZombie;
        effectIsNegative = a.effectIsNegative;
        effectIsPositive = a.effectIsPositive;
        targetDamageTakeFactor = a.targetDamageTakeFactor;
        targetDamageDealFactor = a.targetDamageDealFactor;
        targetMovementSpeedAndRangeFactor = a.targetMovementSpeedAndRangeFactor;
        targetHPGainInstant = a.targetHPGainInstant;
        targetDamageInstant = a.targetDamageInstant;
        targetDamagePerTurn = a.targetDamagePerTurn;
        targetHpGainPerTurn = a.targetHpGainPerTurn;
        removeNegativeBuffsFromTarget = a.removeNegativeBuffsFromTarget;
        removePositiveBuffsFromTarget = a.removePositiveBuffsFromTarget;
        summonBaseThingTypeID = a.summonBaseThingTypeID;
        moveTowardsTargetPos = a.moveTowardsTargetPos;
        summonMineTypeID = a.summonMineTypeID;
        destroyMineAtTargetLocation = a.destroyMineAtTargetLocation;
        casterGainsGold = a.casterGainsGold;
        dodgeArrowsChance = a.dodgeArrowsChance;
        jumpOver = a.jumpOver;
        fly = a.fly;
        targetSkipTurn = a.targetSkipTurn;
        stunTarget = a.stunTarget;
        followTarget = a.followTarget;
        casterGainsHealth = a.casterGainsHealth;
        casterLosesHealth = a.casterLosesHealth;
        teleportCasterToTargetPos = a.teleportCasterToTargetPos;
        isRooted = a.isRooted;
        removeAbilityEffectID = a.removeAbilityEffectID;
        targetHpMaxFactor = a.targetHpMaxFactor;
        targetAmmoGain = a.targetAmmoGain;
        makeTargetInvisible = a.makeTargetInvisible;
        upgradeMineAtTargetLocation = a.upgradeMineAtTargetLocation;
        targetLootFactor = a.targetLootFactor;
        targetExtraLootCap = a.targetExtraLootCap;
        ammoGainPerBox = a.ammoGainPerBox;
        targetImmuneToStunAndFear = a.targetImmuneToStunAndFear;
        immuneToNegativeAbilities = a.immuneToNegativeAbilities;
        hideInOverWorld = a.hideInOverWorld;
        aiValueBonusPerTarget = a.aiValueBonusPerTarget;
        aiNotAllowedToUse = a.aiNotAllowedToUse;
        // A new list holding a's entries, so later tag changes on one instance do not reach the
        // other.
        this.targetingTags = new List<TargetingTag>(a.targetingTags);
        aiIsAbledToCastThis = a.aiIsAbledToCastThis;

        // ART
        arrowRotateSpeed = a.arrowRotateSpeed;
        rotateArrowToMovement = a.rotateArrowToMovement;
        arrowScaleSpeed = a.arrowScaleSpeed;
        arrowParticles = a.arrowParticles;
        createEffectPrefabSeparatelyFromTarget = a.createEffectPrefabSeparatelyFromTarget;
        createSeparateEffectPerTarget = a.createSeparateEffectPerTarget;
        followerConnectionPrefab = a.followerConnectionPrefab;
        followerConnectionVisualCount = a.followerConnectionVisualCount;
        arrowWillDisappearAfterFlight = a.arrowWillDisappearAfterFlight;
        showRangeVisualWhenSelected = a.showRangeVisualWhenSelected;

        // Assigned by reference: the base and all its copies share one archetype list.
        abilityArchetypes = a.abilityArchetypes;

        // Sound
        hitSound = a.hitSound;
        optionalCastSound = a.optionalCastSound;
        noCastSound = a.noCastSound;
    }

    // Calc stats with the tokens currently added to player. Include user statmodifier calculations
    public void CalcStatsWithTokens()
    {
        // Only per-player copies have a base; on a base ability this logs an error and changes
        // nothing.
        if (baseAbility == null)
        {
            Debug.LogError(this.technicalName + " can't calc stats because baseability null");
            return;
        }

        // Starts from the base's values on every call, so repeated calls with the same tokens give
        // the same stats instead of adding bonuses twice.
        CopyStatsFromAbility(baseAbility);

        foreach (Token t in tokenList.tokens)
        {
            // Empty slots in the token list are skipped.
            if (t == null)
                continue;

            AbilityTokenType atType = t.tokenType.abilityTokenType;

            if (atType == null)
            {
                Debug.LogError("Ability.CalcStatsWithTokens: token.tokenType.AbilityTokenType null! Shouldn't add tokens to abilities that don't have tokentype.abilitytoken");
                continue;
            }

            // Flag stats add the token's value and clamp to 0..1, so two tokens granting the same
            // flag still give 1, and a token with -1 can turn a base flag off: base 1 plus -1
            // gives 0.
            this.applyToMeleeAttackTargets = Mathf.Clamp(this.applyToMeleeAttackTargets + atType.applyToMeleeAttackTargets, 0, 1);
            this.isLinePattern = Mathf.Clamp(this.isLinePattern + atType.isLinePattern, 0, 1);
            this.chooseNumberOfCastsPerRound = Mathf.Clamp(this.chooseNumberOfCastsPerRound + t.tokenType.abilityTokenType.chooseNumberOfCastsPerRound, 0, 1);
            this.catapultTypeProjectile = Mathf.Clamp(this.catapultTypeProjectile + atType.catapultTypeProjectile, 0, 1);
            // While the catapult flag is on, the splash radius is raised to at least a quarter of
            // a cell (cellSize 100 gives 25); the token's splash bonus added further down builds
            // on that.
            if (this.catapultTypeProjectile > 0) // Catapultypegives splash damage radius
            {
                this.targetingSplashRadius = Mathf.Max(this.targetingSplashRadius, general.cellSize / 4);
            }
            this.targetOurThingsAndAllies = Mathf.Clamp(this.targetOurThingsAndAllies + atType.targetOurThingsAndAllies, 0, 1);
            this.targetAlwaysSelf = Mathf.Clamp(this.targetAlwaysSelf + atType.targetAlwaysSelf, 0, 1);
            this.targetsMayBeWalls = Mathf.Clamp(this.targetsMayBeWalls + atType.targetsMayBeWalls, 0, 1);
            this.autoCastEachRound = Mathf.Clamp(this.autoCastEachRound + atType.autoCastEachRound, 0, 1);
            this.removeNegativeBuffsFromTarget = Mathf.Clamp(this.removeNegativeBuffsFromTarget + atType.removeNegativeBuffsFromTarget, 0, 1);
            this.removePositiveBuffsFromTarget = Mathf.Clamp(this.removePositiveBuffsFromTarget + atType.removePositiveBuffsFromTarget, 0, 1);
            this.dodgeArrowsChance = Mathf.Clamp(this.dodgeArrowsChance + atType.dodgeArrowsChance, 0, 1000);
            this.targetSkipTurn = Mathf.Clamp(this.targetSkipTurn + atType.targetSkipTurn, 0, 1);
            this.stunTarget = Mathf.Clamp(this.stunTarget + atType.stunTarget, 0, 1);
            this.teleportCasterToTargetPos = Mathf.Clamp(this.teleportCasterToTargetPos + atType.teleportCasterToTargetPos, 0, 1);
            this.makeTargetInvisible = Mathf.Clamp(this.makeTargetInvisible + atType.makeTargetInvisible, 0, 1);

            // Numeric stats add each token's computed bonus and clamp to their bounds; range is
            // capped at a thousand cells, and a starting splash radius of -1 becomes 0 or more
            // after the first token.
            this.targetingSplashRadius = Mathf.Clamp(this.targetingSplashRadius + t.CalcAbilitySplashRadius(), 0, 1000000);
            this.range = Mathf.Clamp(this.range + t.CalcRange(), 0, general.cellSize * 1000);
            this.durationOnTarget = Mathf.Clamp(this.durationOnTarget + t.CalcDurationOnTarget(), 0, 1073741823);
            // An arrowsCount of -1 is left untouched by tokens.
            if(this.arrowsCount != -1) // -1 = no arrows at all
            {
                this.arrowsCount = Mathf.Clamp(this.arrowsCount + t.CalcArrowsCount(this), 0, 1073741823);
            }
            // The overworld count gets the same arrow bonus only when it holds its own positive
            // value; 0 and -1 are kept as they are.
            if (this.separateArrowsCountForOverworld != 0 && this.separateArrowsCountForOverworld != -1)
            {
                this.separateArrowsCountForOverworld = Mathf.Clamp(this.separateArrowsCountForOverworld + t.CalcArrowsCount(this), 0, 1073741823);
            }
            this.coolDown = Mathf.Clamp(this.coolDown + t.CalcCoolDown(), 0, 1073741823);
            // The cast count and the delay between casts never drop below 1.
            this.numberOfCastsPerRound = Mathf.Clamp(this.numberOfCastsPerRound + t.CalcNumberOfCastsPerRound(), 1, 1073741823);
            this.multipleCastsDelay = Mathf.Clamp(this.multipleCastsDelay + t.CalcMultipleCastsDelay(), 1, 1073741823);
            this.minRange = Mathf.Clamp(this.minRange + t.CalcMinRange(), 0, 1073741823);
            this.shootAngledArrows = Mathf.Clamp(this.shootAngledArrows + t.CalcShootAngledArrows(), 0, 1073741823);
            this.targetHPGainInstant = LongMath.Clamp(this.targetHPGainInstant + t.CalcTargetHpGainInstant(), 0, 4611686018427387903);
            this.targetDamageInstant = LongMath.Clamp(this.targetDamageInstant + t.CalcTargetDamageInstant(), 0, 1073741823);
            this.targetHpGainPerTurn = LongMath.Clamp(this.targetHpGainPerTurn + t.CalcTargetHpGainPerTurn(), 0, 4611686018427387903);
            this.targetDamagePerTurn = LongMath.Clamp(this.targetDamagePerTurn + t.CalcTargetDamagePerTurn(), 0, 4611686018427387903);
            this.casterGainsHealth = LongMath.Clamp(this.casterGainsHealth + t.CalcCasterLifeSteals(), 0, 4611686018427387903);
            this.casterLosesHealth = LongMath.Clamp(this.casterLosesHealth + t.CalcCasterLosesHealth(), 0, 4611686018427387903);
            this.targetAmmoGain = Mathf.Clamp(this.targetAmmoGain + t.CalcTargetAmmoGain(), 0, 1073741823);
            this.ammoGainPerBox = Mathf.Clamp(this.ammoGainPerBox + t.CalcAmmoGainPerBox(), 0, 1073741823);
            this.castIfNearbyAllyDeathRange = Mathf.Clamp(this.castIfNearbyAllyDeathRange + t.CalcCastIfNearbyAllyDeathRange(), 0, int.MaxValue);

            // Factor stats multiply instead of adding, and only for tokens whose type sets a
            // factor other than the neutral 1000. Example: 1000 * 1500 / 1000 = 1500, and a second
            // such token gives 1500 * 1500 / 1000 = 2250; integer division drops fractions. The
            // lower bounds keep each factor from reaching 0.
            if (atType.targetDamageTakeFactor != 1000)
            {
                this.targetDamageTakeFactor = Mathf.Clamp(this.targetDamageTakeFactor * t.CalcTargetDamageTakeFactor() / 1000, 10, 1000000);
            }
            if (atType.targetDamageDealFactor != 1000)
            {
                this.targetDamageDealFactor = Mathf.Clamp(this.targetDamageDealFactor * t.CalcTargetDamageDealFactor() / 1000, 10, 1000000);
            }
            if (atType.targetMovementSpeedAndRangeFactor != 1000)
            {
                this.targetMovementSpeedAndRangeFactor = Mathf.Clamp(this.targetMovementSpeedAndRangeFactor * t.CalcTargetMovementSpeedAndRangeFactor() / 1000, 10, 100000);
            }
            if (atType.targetHpMaxFactor != 1000)
            {
                // Max HP factor has a floor of 50, unlike the floor of 10 on the other factors.
                this.targetHpMaxFactor = Mathf.Clamp(this.targetHpMaxFactor * t.CalcTargetHPMaxFactor() / 1000, 50, 1000000);
            }
        }

        // Update each thingType's price
        foreach (int thingID in this.thingTypeThatUseThisIDs)
        {
            // Runs once after all tokens are applied, so prices use the final stats; thingID
            // indexes manageContent.thingTypes directly.
            this.general.manageContent.thingTypes[thingID].CalcPriceWithAllTokens();
        }
    }

    public void AddTargetingTag(TargetingTag t)
    {
        // Adds the tag only if it is not already present.
        if (!targetingTags.Contains(t))
        {
            targetingTags.Add(t);
        }
    }
}
