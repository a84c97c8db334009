/*
 * Describes a kind of thing that can be recruited or spawned: its sprites and animation timings,
 * combat and movement stats, price and recruit rules, AI hints and the abilities it carries. The
 * first constructor builds a base type filled with defaults, some read from the shared content
 * manager. The second builds a player-specific type that points at a base type, gets its own token
 * list and copies the base's values. CalcStatsWithTokens then rebuilds that copy from its base,
 * adds each token's deltas and factors, recomputes the price, and remaps abilities, unlock
 * requirements and ability effect IDs to the player's own objects. Sprite lists, animation
 * durations and archetypes stay shared by reference with the base, while prices, loots, loot
 * chances, DLCs and passive incomes are copied per type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most flags are ints used as 0/1 switches: CalcStatsWithTokens clamps isMobile, isMounted,
/// isWall, canAttack, canMine and buildNearAnyOtherUnitType to 0..1 after adding token deltas. The
/// factor fields handled here use 1000 as 100%.
/// </summary>
public class ThingType
{
    public int id; //int id
    public string name;
    public string technicalName; //internal personal id = ToString(ThingTypeID.Catapult)
    /// <summary>
    /// Null on base types from the first constructor and set by the second. CalcStatsWithTokens and
    /// CalcPriceWithAllTokens read stats and price from it, so a type without it cannot be
    /// recalculated.
    /// </summary>
    public ThingType baseThingType;
    /// <summary>
    /// 1 on types from the first constructor; the copying constructor leaves it at 0. A value of 0
    /// or less makes ConvertSpecialPropertiesToPlayerThingsAndAbilities rebuild abilities and
    /// unlock requirements from the base, and lets the overworld king HP factor apply.
    /// </summary>
    public int isBaseThingType;
    public int randomValue;
    public RaceID raceID;

    //Used by Webservice to check what the local player already has unlocked. So that base upgradeable version can be used instead when not unlocked.
    public int localPlayerHasUnlockedThis;

    //Used by Webservice to sort
    public int tempSortValue;

    public Sprite sprite;
    public Sprite shadowSprite;
    public Sprite spriteDead;
    public List<Sprite> droppedWeaponSprites;
    public GameObject deathEffectPrefab;

    //Override sprite when showing in buildButton etc, so a wizard is shown the same regardless of token
    public Sprite spriteSizeFixedForUI;

    //Attack
    public List<Sprite> spritesAttacking;
    public List<Sprite> spritesAttackingShadow;
    /// <summary>
    /// Filled by the base constructor with ten entries of 16, 32, ... 160. A player copy holds the
    /// same list object as its base, so an edit to one shows in the other.
    /// </summary>
    public List<int> attackAnimationFrameDurations = new List<int>();

    //Moving
    public List<Sprite> spritesMoving;
    public List<Sprite> spritesMovingShadow;
    /// <summary>
    /// Filled by SetMovingAnimationFrameDurations with twenty equal entries, and shared by
    /// reference with player copies like the attack list.
    /// </summary>
    public List<int> movingAnimationFrameDurations = new List<int>();
    public int actualAttackFrame; //When effects like arrows are spawned. Not 100% accurate for melee dmg tracking in network since not all frames are synced

    //Stuff that uses tex animations
    public string nonMobileAnimation;

    public string mobileAnimation;

    public int noSpriteHorisontalFlip;

    //UI stuff
    public float uiOrder;     //UI
    public int ownsButtonGroup;             //ax, when this thingtype was unlocked, this group is made available
    /// <summary>
    /// Starts as [0]. Player copies share this list object with their base.
    /// </summary>
    public List<int> inButtonGroups = new List<int>();        //ax, Show button for this unit in the UI for these button groups

    public Vector2 pivot;
    public Vector2 shadowPivot;

    //HotWeapon ThingTypes. Fixed since they will all use the same weapon.
    public int arrowFadeoutDuration; //HotArrow
    public int arrowAngleMultiplier; //HotArrow
    public int effectScaleSlowDown;
    public int arrowOffY; //HotWeaponThing
    public float abilityEFfectOffY; //HotWeaponThing
    public int arrowHasShadow; //Hot Thingtypes use this
    public int largerSelectionCircle; //Larger for really high units

    /// <summary>
    /// Player copies share this list object with their base.
    /// </summary>
    public List<ThingType> summonedByBaseThingTypes = new List<ThingType>(); //Used by recruit menu
    public Sprite spriteSpecialStanding;
    public Sprite shadowSpecialStanding;

    public WallSpriteStyle wallSpriteStyle;
    public float screenShakeMultiplierOnMelee;
    public int noFrameAnimation;

    public int orderInIdleList;

    public ArmorMaterial armorMaterial;
    public WeaponMaterial weaponMaterial;
    public SoundSet oldSoundSet;
    public ThingSoundSet thingSoundSet;

    public string description;
    public string toolTip;
    //Override generic greeting messages (not tokens, because they should be overridable on an enemy basis, not in the action chain)
    public GreetingMessage greetingMessage; //Most createables have own tooltip and greetingmessage. Only needed for the hard coded spawns

    public long baseAIValue;

    public int isMobile;

    public int speed;
    public int movementRange;

    public int multiBuild;

    //NOTE: these shouldn't go beyond ~2-4 million because they include calculations during hit wounding that can be too high.
    public long hp;
    public int naturalRegen;
    public int immuneToLifeSteal;

    public long damage;
    public int nrOfAttacks; //If they keep runnin att n time during 1000ms they will do this number of attacks

    public int attackRetryTimer;

    /// <summary>
    /// Player copies get their own list, so CalcPriceWithAllTokens can rewrite prices[0] without
    /// touching the base. The list starts empty here, so an entry must be added before the price is
    /// calculated, or the index fails.
    /// </summary>
    public List<int> prices = new List<int>(); //NOTE: Only [0] is currently working.

    /// <summary>
    /// CalcStatsWithTokens writes loots[0] and keeps it at least 1, so a type whose tokens get
    /// applied needs at least one entry. Copied per type, like prices.
    /// </summary>
    public List<int> loots = new List<int>();
    public List<int> lootChances = new List<int>();
    public List<ThingType> unlockRequirements = new List<ThingType>();

    public int canCreateDeadThing;

    public List<DLCType> inDLCs = new List<DLCType>();

    public List<Ability> abilities = new List<Ability>();

    public List<int> passiveIncomes = new List<int>();

    //"Active" AI can choose to build less of these even if it has gold. Better gold saving and healthier looking armies.
    public int activeAIRecommendedMaxNrOfThis;

    public int aiMinDifficultyIDToUseThisOutsideCampaign;

    public int aiStartRecruitAllowed; //AI
    public int aiConsidersItIndestructible; //AI

    public int alwaysForOwner;

    public int countsAsSkillsInStatistics;
    public int countsAsThingCreatedInStatistics; //Possibility to skip counting for thing types that unlock others.

    public int damageFactorToMounted; //thousand is 100%. 2000 = 2x the dmg.
    public int damageFactorToBuilding; //Empire cata dmg

    /// <summary>
    /// All four seasonal fields default to -1.
    /// </summary>
    public int seasonalReqruitStartMonth;
    public int seasonalReqruitStartDay;
    public int seasonalReqruitEndMonth;
    public int seasonalReqruitEndDay;

    /// <summary>
    /// Token factors can only keep or lower it, because CalcStatsWithTokens clamps it to 50..1000.
    /// </summary>
    public int startingHPFactor; //Removes partly or fully from HP at battle start

    public int stunImmunityDuration;

    public int canBeAttacked;
    public int canAttack;

    public ThingID snakeBodyThingID;
    public int snakeBodiesSpawnMax;
    public Ability snakeAbility;
    public int isSnakeBody;
    public int isSnakeHead;
    public int snakeHeadIsUnableToMoveWithoutFollowers;
    public int snakeHeadCanAttachToHeadlessBody;

    public int isBuildableInMP;
    public int buildNearAnyOtherUnitType;
    public int isMounted;

    public int isAdvancedOWRecruit;

    public int disabledInCoop; //ai can't build or see this anywhere. This is used to stop specific spawns in coop without changing a lot of differnet things.

    public int isWall;

    public int ignoreProjectiles;

    public int isSimpleMeleeUnit;

    public int canBeAdjecentToStartCircle; //aicore castle

    public int isUsedAsKingThingType;

    public int splashDealsDamagesAllies;

    // -1 donot skip (use the amount specified in individual unit token) otherwise, apply this amount
    public int unSpawnDelay;
    public int aiUnspawnDelayFactor;

    public int startAbilityEffectID; //This is what is casted at spawn.

    public int canMine;

    public int attackersGainAbilityEffectID;
    public int usesSpriteReplacementParticles;
    public int attackersGainCastableAbility;

    //Old stuff that might not ever be used again or exists somewhere else
    public int disabledInOverWorldGameModes;
    public int cantBeWorldGuard;
    public int recruitCountInOverworld;
    public int despawnAfterBattleInWorld;
    public int worldGuardNeedsMeleeCompanion;
    public int canBeMeleeCompanionToRangedGuard;

    public int canBeWorldStartRecruit;
    public UnLockable startRecruitUnlockable;

    public int canBeRangedFortGuardOverworld;

    public ThingTypeArchetype currentArcheType; //Used by creatething

    public int cantHaveRecruitToken;
    public int maxNumberOfThingTokens;
    public TokenList tokenList;

    public int doneCreatingArcheTypeTokens; //Just a flag to let UI know that its okay to display it

    public int recruitTokenPriceMultiplier;

    /// <summary>
    /// Player copies take both references from their base in CopyStatsFromThingType.
    /// </summary>
    private General general; //All general variables can be found here
    private ManageContent manageContent; //Owns limits and resources

    /// <summary>
    /// CopyStatsFromThingType assigns the base's list to player copies, so calling AddArcheType on
    /// a copy also grows the base's list.
    /// </summary>
    public List<ThingTypeArchetype> thingTypeArchetypes = new List<ThingTypeArchetype>();

    //Used by token list scaler
    public List<TokenID> shuffledTokenIDs = new List<TokenID>();

    /// <summary>
    /// Base-type constructor. It needs general.manageContent with defineThingTypes and shadowUnit
    /// set, because defaults are read from them. abilities and unlockRequirements start empty and
    /// tokenList stays null.
    /// </summary>
    public ThingType(int tid, General general) //Constructor sets default values
    {
        this.general = general;
        manageContent = general.manageContent;

        //Optional id, only generateinmanagecontect uses it
        id = tid;
        isBaseThingType = 1;
        name = "A thing";
        technicalName = "a_thing";
        sprite = null;
        armorMaterial = ArmorMaterial.metal;
        weaponMaterial = WeaponMaterial.metal;

        // Attack durations grow by 16 per frame: entry i is (i + 1) * 16, which gives 16, 32, ...
        // 160 for the ten entries.
        int attackFrameDuration = 16;
        for (int i=0;i<10;i++)
        {
            attackAnimationFrameDurations.Add((i + 1) * attackFrameDuration);
        }

        // Twenty moving frames of 45 each.
        SetMovingAnimationFrameDurations(45);

        actualAttackFrame = 2;

        description = "";
        toolTip = "";

        baseAIValue = -1;

        isMobile = 1;

        speed = 1000;
        movementRange = 5000;

        hp = 1000;
        // Taken from the content definitions, so base types built here start with the same regen
        // until it is set elsewhere.
        naturalRegen = manageContent.defineThingTypes.baselineHealthRegen;

        damage = 25000;
        nrOfAttacks = 3;
        attackRetryTimer = 500;

        splashDealsDamagesAllies = 0;

        canBeAttacked = 1;
        canAttack = 1;
        isBuildableInMP = 1;
        multiBuild = 1;

        unSpawnDelay = -1;
        aiUnspawnDelayFactor = 1;

        mobileAnimation = "Static";
        nonMobileAnimation = "plant_waving";

        noSpriteHorisontalFlip = 0;
        uiOrder = 0;

        ownsButtonGroup = -1;
        inButtonGroups.Add(0); //Nothing
        canCreateDeadThing = 1;

        alwaysForOwner = -1;

        shadowSprite = manageContent.shadowUnit;

        activeAIRecommendedMaxNrOfThis = 99999;

        aiStartRecruitAllowed = 1;

        pivot = new Vector2(0.5f, 0.25f);
        shadowPivot = new Vector2(0.5f, 0.25f);

        oldSoundSet = SoundSet.human;
        arrowFadeoutDuration = 100;
        arrowAngleMultiplier = 500000;

        countsAsSkillsInStatistics = 0;
        countsAsThingCreatedInStatistics = 1;
        effectScaleSlowDown = 5;

        damageFactorToMounted = 1000;
        damageFactorToBuilding = 1000;

        seasonalReqruitStartMonth = -1;
        seasonalReqruitStartDay = -1;
        seasonalReqruitEndMonth = -1;
        seasonalReqruitEndDay = -1;

        arrowOffY = 0;

        greetingMessage = GreetingMessage.other;

        canMine = 1;

        startingHPFactor = 1000;

        stunImmunityDuration = 1;

        recruitCountInOverworld = 4;
        despawnAfterBattleInWorld = -1;

        recruitTokenPriceMultiplier = 2;
        canBeWorldStartRecruit = 1;
        // Receives the default technical name set above. Assigning technicalName later does not
        // change the string already passed here.
        startRecruitUnlockable = new UnLockable(technicalName, 1);

        maxNumberOfThingTokens = 2;

        canBeAdjecentToStartCircle = 1;

        orderInIdleList = 500;
    }

    /// <summary>
    /// Clears and refills the moving durations with twenty copies of frameBaseDuration; for
    /// example, 45 gives twenty 45s. Player copies share this list with their base, so calling this
    /// on either one changes both.
    /// </summary>
    public void SetMovingAnimationFrameDurations(int frameBaseDuration)
    {
        movingAnimationFrameDurations.Clear();
        int movingFrames = 20;
        for (int i = 0; i < movingFrames; i++)
        {
            movingAnimationFrameDurations.Add(frameBaseDuration);
        }
    }

    /// <summary>
    /// Looks up the shared content ability whose list index equals the enum value, so the enum must
    /// fit within manageContent.abilities. No duplicate check is made here.
    /// </summary>
    public void AddAbility(AbilityID abilityID)
    {
        abilities.Add(manageContent.abilities[(int)abilityID]);
    }

    /// <summary>
    /// Used by DefineThingTypes.cs
    /// </summary>
    public ThingType(ThingType t, int id, Player p, General general)
    {
        // Builds a player-specific copy of t. The token list is named technicalName plus "_" plus
        // id, such as "a_thing_7", and points back to this copy. isBaseThingType stays 0, so the
        // copy step also converts abilities for p. With a null p it logs an error and abilities
        // stay empty.
        this.id = id;
        baseThingType = t;
        technicalName = t.technicalName;
        tokenList = new TokenList(technicalName + "_" + id.ToString(), 3, general, TokenCategory.thingType, p);
        tokenList.thingType = this;
        CopyStatsFromThingType(t, p);
    }

    /// <summary>
    /// Resets this copy to t's values. It runs again at the start of each CalcStatsWithTokens, so
    /// copied fields carry no token effects from an earlier call. Fields not assigned here keep
    /// their current values, among them abilities, unlockRequirements, tokenList, technicalName and
    /// isSimpleMeleeUnit. Abilities and unlock requirements are rebuilt by the conversion call at
    /// the end.
    /// </summary>
    private void CopyStatsFromThingType(ThingType t, Player p)
    {
        name = t.name;
        general = t.general;
        manageContent = t.manageContent;

        raceID = t.raceID;
        localPlayerHasUnlockedThis = t.localPlayerHasUnlockedThis;

        //Sprites
        sprite = t.sprite;
        shadowSprite = t.shadowSprite;
        spriteDead = t.spriteDead;
        // Sprite lists, animation durations, button groups, summoners and archetypes are assigned
        // by reference and stay shared with t.
        droppedWeaponSprites = t.droppedWeaponSprites;
        deathEffectPrefab = t.deathEffectPrefab;

        spriteSizeFixedForUI = t.spriteSizeFixedForUI;
        spritesAttacking = t.spritesAttacking;
        spritesAttackingShadow = t.spritesAttackingShadow;
        attackAnimationFrameDurations = t.attackAnimationFrameDurations;

        spritesMoving = t.spritesMoving;
        spritesMovingShadow = t.spritesMovingShadow;
        movingAnimationFrameDurations = t.movingAnimationFrameDurations;
        actualAttackFrame = t.actualAttackFrame;

        nonMobileAnimation = t.nonMobileAnimation;
        mobileAnimation = t.mobileAnimation;

        noSpriteHorisontalFlip = t.noSpriteHorisontalFlip;
        uiOrder = t.uiOrder;
        ownsButtonGroup = t.ownsButtonGroup;
        inButtonGroups = t.inButtonGroups;

        shadowSprite = t.shadowSprite;

        pivot = t.pivot;
        shadowPivot = t.shadowPivot;

        arrowFadeoutDuration = t.arrowFadeoutDuration;
        arrowAngleMultiplier = t.arrowAngleMultiplier;

        effectScaleSlowDown = t.effectScaleSlowDown;

        arrowOffY = t.arrowOffY;
        abilityEFfectOffY = t.abilityEFfectOffY;
        largerSelectionCircle = t.largerSelectionCircle;

        summonedByBaseThingTypes = t.summonedByBaseThingTypes;
        spriteSpecialStanding = t.spriteSpecialStanding;
        shadowSpecialStanding = t.shadowSpecialStanding;

        wallSpriteStyle = t.wallSpriteStyle;
        screenShakeMultiplierOnMelee = t.screenShakeMultiplierOnMelee;
        noFrameAnimation = t.noFrameAnimation;
        orderInIdleList = t.orderInIdleList;

        armorMaterial = t.armorMaterial;
        weaponMaterial = t.weaponMaterial;
        oldSoundSet = t.oldSoundSet;
        thingSoundSet = t.thingSoundSet;

        //Text
        description = t.description;
        toolTip = t.toolTip;
        greetingMessage = t.greetingMessage;

        baseAIValue = t.baseAIValue;

        isMobile = t.isMobile;
        speed = t.speed;
        movementRange = t.movementRange;
        multiBuild = t.multiBuild;

        // Value lists are cloned instead, so per-type edits such as prices[0] and loots[0] stay
        // off the base.
        prices = new List<int>(t.prices);

        loots = new List<int>(t.loots);
        lootChances = new List<int>(t.lootChances);

        hp = t.hp;
        naturalRegen = t.naturalRegen;
        immuneToLifeSteal = t.immuneToLifeSteal;
        despawnAfterBattleInWorld = t.despawnAfterBattleInWorld;

        damage = t.damage;

        nrOfAttacks = t.nrOfAttacks;
        attackRetryTimer = t.attackRetryTimer;
        canCreateDeadThing = t.canCreateDeadThing;

        alwaysForOwner = t.alwaysForOwner;

        countsAsSkillsInStatistics = t.countsAsSkillsInStatistics;
        countsAsThingCreatedInStatistics = t.countsAsThingCreatedInStatistics;

        damageFactorToMounted = t.damageFactorToMounted;
        damageFactorToBuilding = t.damageFactorToBuilding;
        inDLCs = new List<DLCType>(t.inDLCs);

        seasonalReqruitStartMonth = t.seasonalReqruitStartMonth;
        seasonalReqruitStartDay = t.seasonalReqruitStartDay;
        seasonalReqruitEndMonth = t.seasonalReqruitEndMonth;
        seasonalReqruitEndDay = t.seasonalReqruitEndDay;

        buildNearAnyOtherUnitType = t.buildNearAnyOtherUnitType;

        startingHPFactor = t.startingHPFactor;
        stunImmunityDuration = t.stunImmunityDuration;

        canBeAttacked = t.canBeAttacked;
        canAttack = t.canAttack;
        isBuildableInMP = t.isBuildableInMP;

        isMounted = t.isMounted;

        disabledInCoop = t.disabledInCoop;

        isWall = t.isWall;

        ignoreProjectiles = t.ignoreProjectiles;

        isUsedAsKingThingType = t.isUsedAsKingThingType;

        splashDealsDamagesAllies = t.splashDealsDamagesAllies;

        unSpawnDelay = t.unSpawnDelay;
        aiUnspawnDelayFactor = t.aiUnspawnDelayFactor;

        passiveIncomes = new List<int>(t.passiveIncomes);

        startAbilityEffectID = t.startAbilityEffectID;
        canMine = t.canMine;

        attackersGainAbilityEffectID = t.attackersGainAbilityEffectID;
        usesSpriteReplacementParticles = t.usesSpriteReplacementParticles;
        attackersGainCastableAbility = t.attackersGainCastableAbility;

        activeAIRecommendedMaxNrOfThis = t.activeAIRecommendedMaxNrOfThis;
        aiMinDifficultyIDToUseThisOutsideCampaign = t.aiMinDifficultyIDToUseThisOutsideCampaign;
        aiStartRecruitAllowed = t.aiStartRecruitAllowed;
        aiConsidersItIndestructible = t.aiConsidersItIndestructible;

        snakeBodiesSpawnMax = t.snakeBodiesSpawnMax;
        snakeBodyThingID = t.snakeBodyThingID;
        snakeAbility = t.snakeAbility;
        isSnakeBody = t.isSnakeBody;
        isSnakeHead = t.isSnakeHead;
        snakeHeadIsUnableToMoveWithoutFollowers = t.snakeHeadIsUnableToMoveWithoutFollowers;
        snakeHeadCanAttachToHeadlessBody = t.snakeHeadCanAttachToHeadlessBody;

        disabledInOverWorldGameModes = t.disabledInOverWorldGameModes;
        cantBeWorldGuard = t.cantBeWorldGuard;
        recruitCountInOverworld = t.recruitCountInOverworld;

        recruitTokenPriceMultiplier = t.recruitTokenPriceMultiplier;
        canBeWorldStartRecruit = t.canBeWorldStartRecruit;

        thingTypeArchetypes = t.thingTypeArchetypes;

        cantHaveRecruitToken = t.cantHaveRecruitToken;
        maxNumberOfThingTokens = t.maxNumberOfThingTokens;
        canBeAdjecentToStartCircle = t.canBeAdjecentToStartCircle;

        isAdvancedOWRecruit = t.isAdvancedOWRecruit;

        // Must run after the fields above, because it reads attackersGainAbilityEffectID,
        // snakeAbility and startAbilityEffectID as just copied from t.
        ConvertSpecialPropertiesToPlayerThingsAndAbilities(p);
    }

    /// <summary>
    /// Recomputes this player copy's stats in order: reset from the base, apply each token in list
    /// order, apply the overworld king HP factor, recompute the price, then remap abilities to p's
    /// versions. Null tokens are skipped. Tokens without a thingTokenType are logged and skipped.
    /// </summary>
    public void CalcStatsWithTokens(Player p)
    {
        if (baseThingType == null)
        {
            Debug.LogError(technicalName + " can't calc stats because baseThingType null");
            return;
        }
        CopyStatsFromThingType(baseThingType, p);

        foreach (Token t in tokenList.tokens)
        {
            if (t != null)
            {
                ThingTokenType ttt = t.tokenType.thingTokenType;
                if (ttt == null)
                {
                    Debug.LogError("Ability.CalcStatsWithTokens: token.tokenType.ThingTokenType null! Shouldn't add tokens to thingTypes that don't have tokentype.thingTokenType");
                    continue; //Skip this round
                }
                else
                {
                    // The 0/1 flags take token deltas. isMobile 1 with a -1 token becomes 0; 1
                    // with a +1 token stays 1 after the clamp.
                    isMobile = Mathf.Clamp(isMobile + ttt.isMobile, 0, 1);

                    buildNearAnyOtherUnitType = Mathf.Clamp(buildNearAnyOtherUnitType + ttt.buildNearAnyOtherUnitType, 0, 1);

                    isMounted = Mathf.Clamp(isMounted + ttt.isMounted, 0, 1);

                    isWall = Mathf.Clamp(isWall + ttt.isWall, 0, 1);

                    canAttack = Mathf.Clamp(canAttack + ttt.canAttack, 0, 1);

                    canMine = Mathf.Clamp(canMine + ttt.canMine, 0, 1);

                    // Speed stays within the game-wide bounds held in general. Movement range and
                    // the counts below are capped at 1073741823.
                    speed = Mathf.Clamp(speed + t.CalcThingSpeed(), general.speedMin, general.speedMax);

                    movementRange = Mathf.Clamp(movementRange + t.CalcThingMovementRange(), 0, 1073741823);

                    // The loot at index 0 is lowered by the token's reduction but kept at least 1.
                    loots[0] = Mathf.Clamp(loots[0] + t.CalcThingLootReduction(), 1, 1073741823);

                    // HP keeps a floor of 1000 after each additive step.
                    hp = LongMath.Clamp(hp + t.CalcHPAdded(), 1000, 4611686018427387903L);
                    naturalRegen = Mathf.Clamp(naturalRegen + t.CalcNaturalRegen(), 0, 1073741823);

                    // Damage also keeps a floor of 1000. Its additive step is capped at
                    // 1073741823, while the damage factor step below allows values up to
                    // 4611686018427387903.
                    damage = LongMath.Clamp(damage + t.CalcDamageAdded(), 1000, 1073741823);
                    nrOfAttacks = Mathf.Clamp(nrOfAttacks + t.CalcNoOfAttacks(), 1, 1073741823);

                    // A value of -1 is left as it is. A non-negative delay takes token deltas and
                    // can fall no lower than -1.
                    if (unSpawnDelay > -1)
                    {
                        unSpawnDelay = Mathf.Clamp(unSpawnDelay + t.CalcUnSpawnDelay(), -1, System.Int32.MaxValue);
                    }

                    snakeBodiesSpawnMax = Mathf.Clamp(snakeBodiesSpawnMax + t.CalcSnakeBodiesSpawnMax(), 0, System.Int32.MaxValue);
                    stunImmunityDuration = Mathf.Clamp(stunImmunityDuration + t.CalcStunImmunity(), 0, System.Int32.MaxValue);
                    //Factors
                    if (ttt.hpFactor != 1000)
                    {
                        // Factors run inside the loop, right after that token's additions, so
                        // token order matters. HP is divided by 1000 before the multiply: 5000
                        // with a 1500 factor gives 5 * 1500 = 7500, and 1999 gives 1 * 1500 =
                        // 1500. The check reads ttt.hpFactor, but the multiply uses
                        // t.CalcThingHPFactor().
                        hp = LongMath.Clamp((hp / 1000) * t.CalcThingHPFactor(), 1000, 4611686018427387903L);
                        // With a raising factor, hp can only land on exactly 1000 (base not 1000)
                        // through overflow; that case is replaced with 1073741823, so a huge
                        // multiplied value does not end up as minimum hp.
                        if (hp == 1000 && baseThingType.hp != 1000 && t.CalcThingHPFactor() > 1000)
                        {
                            hp = 1073741823;
                        }
                    }
                    if (ttt.damageDealFactor != 1000)
                    {
                        // Damage uses the same whole-thousand step and the same guard as HP: 25000
                        // with a 1200 factor gives 25 * 1200 = 30000.
                        damage = LongMath.Clamp((damage / 1000) * t.CalcThingDamageDealFactor(), 1000, 4611686018427387903L);
                        if (damage == 1000 && baseThingType.damage != 1000 && t.CalcThingDamageDealFactor() > 1000)
                        {
                            damage = 1073741823;
                        }
                    }
                    if (ttt.damageFactorToMounted != 1000)
                    {
                        // Multiplies before dividing, so no thousands are lost: 1000 with a 1500
                        // factor gives 1500. The result stays at least 50.
                        damageFactorToMounted = Mathf.Clamp((damageFactorToMounted * t.CalcThingDamageFactorToMounted()) / 1000, 50, System.Int32.MaxValue);
                    }
                    if (ttt.startingHPFactor != 1000)
                    {
                        // Capped at 1000, so tokens can only lower it: two tokens of 800 take 1000
                        // to 800, then to 640.
                        startingHPFactor = Mathf.Clamp((startingHPFactor * t.CalcStartingHpFactor()) / 1000, 50, 1000);
                    }

                    //Abilities
                    foreach (Ability a in ttt.abilities)
                    {
                        // Token abilities are added as the token type holds them, skipping ones
                        // already present. The remapping at the end of the method keeps them.
                        if (!abilities.Contains(a))
                        {
                            abilities.Add(a);
                        }
                    }

                    // Only fills an empty slot, so the base's value, or the first token with a
                    // non-zero effect, wins over later tokens. The ID set here is looked up as a
                    // base ID and mapped to p's ability in the conversion at the end.
                    if (startAbilityEffectID == 0 && (int)ttt.startAbilityEffect != 0)
                    {
                        startAbilityEffectID = (int)ttt.startAbilityEffect;
                    }
                    if (attackersGainAbilityEffectID == 0 && (int)ttt.attackersGainAbilityEffectID != 0)
                    {
                        attackersGainAbilityEffectID = (int)ttt.attackersGainAbilityEffectID;
                    }
                }
            }
        }

        // Overworld kings in player copies get their HP scaled after all tokens. This uses the
        // same whole-thousand step but no clamp: 7500 HP with a 2000 factor gives 7 * 2000 =
        // 14000.
        if (isBaseThingType <= 0 && general.gameMode.hasOverWorld > 0 && isUsedAsKingThingType == 1 && general.overworldKingMaxHPFactor != 1000)
        {
            hp = (hp / 1000) * general.overworldKingMaxHPFactor;
        }

        // The price is taken now, while abilities still include the token-added ones, so their
        // token price changes count.
        CalcPriceWithAllTokens();
        // The conversion clears abilities and refills them from the base, so token-added abilities
        // are saved first and re-added afterward without duplicates. The conversion also maps
        // token-set ability effect IDs to p's abilities.
        List<Ability> abilitiesWithTokens = new List<Ability>(abilities);
        ConvertSpecialPropertiesToPlayerThingsAndAbilities(p);
        foreach (Ability a in abilitiesWithTokens)
        {
            if (!abilities.Contains(a))
            {
                abilities.Add(a);
            }
        }
    }

    //Separate for "mount" changin in startRecruitDialog
    public void CalcPriceWithAllTokens()
    {
        // Starts from the base price on each call, so repeated calls don't pile up. Each thing
        // token and each token on every current ability adds its price change: a base of 100, a
        // thing token of +20 and an ability token of -5 give 115. The total is clamped between
        // general.minCreaturePrice and 1073741823. It needs baseThingType, a non-empty prices list
        // and a tokenList on each ability.
        prices[0] = baseThingType.prices[0];
        foreach (Token t in tokenList.tokens)
        {
            if (t != null)
            {
                prices[0] += t.CalcThingPriceChange();
            }
        }
        foreach (Ability ab in abilities)
        {
            foreach (Token t in ab.tokenList.tokens)
            {
                if (t != null)
                {
                    prices[0] += t.CalcThingPriceChange();
                }
            }
        }
        prices[0] = Mathf.Clamp(prices[0], general.minCreaturePrice, 1073741823);
    }

    //Lots of thingtype variables are not copied since they are the base properties of that thingtype indeed. They will always be the same.
    private void ConvertSpecialPropertiesToPlayerThingsAndAbilities(Player p)
    {//Player things are copies, Abilities become player specific
        // Replaces base-owned references with player p's. Player copies (isBaseThingType 0 or
        // less) get p's version of each base ability and each unlock requirement. For any type,
        // the two ability effect IDs and snakeAbility are mapped to p's abilities when a match
        // exists, and are left unchanged otherwise.
        if (p != null)
        {
            if (isBaseThingType <= 0)
            {
                // Rebuilt from the base, not from the current list, so earlier additions are
                // dropped here.
                abilities.Clear();
                foreach (Ability a in baseThingType.abilities)
                {
                    if (Application.isEditor && a == null)
                    {
                        Debug.LogError("abase null");
                    }
                    // Matched by base ability id. The matched ability records this type's id in
                    // thingTypeThatUseThisIDs only once, so repeated calls add no duplicates.
                    Ability ab = p.FindAbilityByBaseAbilityID(a.id);
                    if (ab != null)
                    {
                        abilities.Add(ab);
                        if (!ab.thingTypeThatUseThisIDs.Contains(id))
                        {
                            ab.thingTypeThatUseThisIDs.Add(id);
                        }
                    }
                    else if (Application.isEditor && ab == null)
                    {
                        Debug.LogError("pability null");
                    }
                }

                // Each base requirement is swapped for p's type built from it. Requirements p
                // lacks are logged and left out, so the list can end up shorter than the base's.
                unlockRequirements.Clear();
                List<ThingType> unlockers = new List<ThingType>();
                foreach (ThingType tt in baseThingType.unlockRequirements)
                {
                    ThingType foundUnlocker = p.FindThingTypeByBaseThingType(tt);
                    if (foundUnlocker != null)
                    {
                        unlockers.Add(foundUnlocker);
                    }
                    else
                    {
                        Debug.LogError(technicalName + " " + id + " unlock requirement not found, basethingtype: " + tt.technicalName + " " + tt.id);
                    }
                }
                foreach (ThingType tt in unlockers)
                {
                    unlockRequirements.Add(tt);
                }
            }
            // Holds an ability ID. After mapping it holds the ID of p's ability instead of the
            // base one.
            if (attackersGainAbilityEffectID != 0)
            {
                Ability convertedAbility = p.FindAbilityByBaseAbilityID(attackersGainAbilityEffectID);
                if (convertedAbility != null)
                {
                    attackersGainAbilityEffectID = convertedAbility.id;
                }
            }
            if (snakeAbility != null)
            {
                Ability convertedAbility = p.FindAbilityByBaseAbilityID(snakeAbility.id);
                if (convertedAbility != null)
                {
                    snakeAbility = convertedAbility;
                }
            }
            if (startAbilityEffectID != 0)
            {
                Ability convertedAbility = p.FindAbilityByBaseAbilityID(startAbilityEffectID);
                if (convertedAbility != null)
                {
                    startAbilityEffectID = convertedAbility.id;
                    return;
                }
            }
        }
        else
        {
            Debug.LogError(technicalName + " Thingtype.CalcStatsWithTokens: player null, can't do: attackersGainAbilityEffectID (" + attackersGainAbilityEffectID + ")");
        }
    }

    public ThingTypeArchetype AddArcheType(TokenID[] ids)
    {
        // The archetype's number is the global list's count before adding, so it equals its index
        // there: with 12 archetypes, the new one gets 12. It is registered both globally and on
        // this type.
        ThingTypeArchetype ttat = new ThingTypeArchetype(general.manageContent.defineThingTypes.thingTypeArchetypes.Count, this, ids);
        general.manageContent.defineThingTypes.thingTypeArchetypes.Add(ttat);
        thingTypeArchetypes.Add(ttat);
        return ttat;
    }
}
