/*
 * Builds the full catalogue of token types in ManageContent.tokenTypes, then derives lookup lists
 * and default values from it. Define first adds 115 placeholder entries. It then fills the
 * hand-tuned ability tokens by TokenID index and writes thing and world tokens into the slots
 * after the last ability ID. Next it generates more thing tokens and recruit tokens by walking
 * mg.abilities and mg.races, so those lists must already be loaded. It ends with PostProcess,
 * which names, sorts, levels, prices and shop-categorises every used token and logs data errors.
 * ApplyTokenTypeSprites is called separately and needs the mg reference that Define stores, so it
 * must run after Define.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Unity component that must sit on the same GameObject as General and ManageContent, because
/// Define fetches both with GetComponent instead of taking references from the inspector.
/// </summary>
public class DefineTokenTypes : MonoBehaviour
{
    /// <summary>
    /// Assigned only inside Define; until then it is null, and nothing else in this class sets it.
    /// </summary>
    General general;
    /// <summary>
    /// Shared content store that Define writes every token into and PostProcess indexes.
    /// ApplyTokenTypeSprites reads it too, so calling that method before Define dereferences null.
    /// </summary>
    ManageContent mg;
    /// <summary>
    /// Per-token sprite overrides, indexed by the token's numeric id. A non-null entry replaces
    /// whatever category sprite ApplyTokenTypeSprites picked, and a null entry leaves that choice
    /// in place.
    /// </summary>
    public List<Sprite> tokenSprites = new List<Sprite>();
    /// <summary>
    /// Category fallback for ability tokens. ApplyTokenTypeSprites gives it to every ability token
    /// before the per-id override in tokenSprites is checked.
    /// </summary>
    public Sprite abilityTokenSprite;
    /// <summary>
    /// Fallback only for thing tokens that link to no ability. Thing tokens tied to an ability take
    /// that ability's icon instead.
    /// </summary>
    public Sprite thingTokenSprite;
    /// <summary>
    /// Fallback for every world-category token, again subject to the per-id override.
    /// </summary>
    public Sprite worldTokenSprite;
    /// <summary>
    /// Entry point that fills the token table. Entries are appended to mg.tokenTypes and never
    /// cleared here. The list must therefore be empty on entry, so that each TokenID value and each
    /// counter value below equals the index of the slot it writes.
    /// </summary>
    public void Define()             /////// abilities ////////
    {
        int priceMultiplier;
        TokenType token;
        // Unity's GetComponent returns null when the component is absent, and the first member
        // access on general or mg would then throw.
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();

        // Every slot written later, by TokenID cast or by tokenTypeCounter, must be below 115.
        // Indexing a List at or past its Count throws ArgumentOutOfRangeException. Slots that are
        // never overwritten stay as ability placeholders named "token" with no ability data, and
        // PostProcess logs each of them.
        for (int tokenCounter = 0; tokenCounter < 115; tokenCounter++)
        {
            // Each placeholder gets its own index as id and starts in the ability category.
            // Non-ability blocks below reassign tokenCategory on the slot they take.
            mg.tokenTypes.Add(new TokenType(tokenCounter, "token", TokenCategory.ability, general));              // fill with tokens first so that you can copy-paste easier
        }

        // Read once, so every price below is a base value times this multiplier. PostProcess
        // divides by the same general.tokenPriceMultiplier when it derives a default
        // thingPriceAdd, which cancels the multiplier out again.
        priceMultiplier = general.tokenPriceMultiplier;

        /////////////////////ABILITIES/////////////////

        token = mg.tokenTypes[(int)TokenID.range];
        // Ability tokens are located by casting TokenID to a list index. The enum order must
        // therefore match these slots, and renumbering the enum moves each block's data into a
        // different slot.
        token.name = "Range";
        token.epicName = "Golden Monocular";
        token.earliestAppearDay = 0;
        // AddAbilityToken returns the ability-specific record, and the following lines configure
        // that returned object. PostProcess logs an error for any used ability-category token
        // whose abilityTokenType is still null.
        AbilityTokenType ability = token.AddAbilityToken();
        // Adds one grid cell of range, using the cell size shared through General.
        ability.range = general.cellSize;
        token.price = 10 * priceMultiplier;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.allyOrSelf, TargetingTag.opponent, TargetingTag.summonThingOrMine });
        // Any explicit shop category other than TokenShopCategoryID.other is left alone by
        // PostProcess, which only fills in categories still set to other.
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;
        token.earliestAppearDay = 2;

        token = mg.tokenTypes[(int)TokenID.duration];
        token.name = "Duration";
        token.epicName = "Enchanted hourglass";
        ability = token.AddAbilityToken();
        // The same duration expression is shared by every timed target effect below. A change to
        // the DurationID ordering therefore shifts all of them together.
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        ability.durationGainIsSquareByLevel = 1;
        // Stays a multiple of the multiplier; with a tokenPriceMultiplier of 3 this token would
        // cost 30.
        token.price = 10 * priceMultiplier;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.allyOrSelf, TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;

        token = mg.tokenTypes[(int)TokenID.meleeAttacksCastThis];
        token.name = "Melee attacks cast this";
        token.technicalName = "melee_attack_casts_this";
        token.epicName = "Magic glove";
        token.price = 150* priceMultiplier;                                          
        // A positive hasLevels sends the token through CalcMaxLevel in PostProcess instead of
        // clamping it to a single level.
        token.hasLevels = 1;
        token.aiCantUse = 1;
        ability = token.AddAbilityToken();
        ability.applyToMeleeAttackTargets = 1;
        ability.arrowsCount = 5;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;           // Can't get because we don't have this ability, no point in getting
        // Tokens kept out of the shop with category NONE are still placed in pools through
        // AddTokenPoolIds. Here the pool is the advanced one only.
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned });

        token = mg.tokenTypes[(int)TokenID.moreCasts];
        token.name = "More casts";
        token.epicName = "Genie Lamp";
        token.earliestAppearDay = 0;
        ability = token.AddAbilityToken();
        ability.arrowsCount = 1;
        token.price = 20* priceMultiplier;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;

        token = mg.tokenTypes[(int)TokenID.cooldown];
        token.name = "Cooldown";
        token.epicName = "Charmed Stopwatch";
        // With hasLevels at 0, PostProcess sets maxLevel to 1 whatever else has been assigned.
        token.hasLevels = 0;
        ability = token.AddAbilityToken();
        ability.coolDown = -1;
        token.price = 15* priceMultiplier;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine });
        // NONE is explicit, so PostProcess will not replace it with a default shop category.
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        token = mg.tokenTypes[(int)TokenID.linePattern];
        token.name = "Line pattern";
        token.epicName = "Power Beam";
        ability = token.AddAbilityToken();
        ability.isLinePattern = 1;
        ability.targetAlwaysSelf = -1;          // always target self, will be ignored since isLinePattern==1
        // One of the highest ability prices in this table, level with Stun at 400 and above Turn
        // Skipper at 350, all times the multiplier.
        token.price = 400 * priceMultiplier;
        token.hasLevels = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine, TargetingTag.onlySelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned });     // large effect on game. Dangerous. Only in advanced mode.

        token = mg.tokenTypes[(int)TokenID.multipleCasts];
        token.name = "Multiple casts";          // more than once a round with difficulty scaling
        token.epicName = "Duplication";
        // maxLevel only matters while hasLevels stays positive, because PostProcess then passes
        // the token to CalcMaxLevel. When hasLevels is 0 or below, PostProcess overwrites maxLevel
        // with 1.
        token.maxLevel = 4;
        ability = token.AddAbilityToken();
        ability.numberOfCastsPerRound = 1;
        ability.arrowsCount = 1;
        token.price = 40 * priceMultiplier;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;           // Counter for opponent
        // A token may sit in more than one pool; this one joins both the basic pool and the
        // late-game pool.
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.basicNotOwned, TokenPoolId.lateGameMayBeOwned });

        token = mg.tokenTypes[(int)TokenID.chooseNumberOfCasts];          // Choose 1-2-3-4 num of casts per round
        token.name = "Choose number of casts";          // more than once a round with difficulty scaling
        token.epicName = "Free will";
        token.maxLevel = 4;
        ability = token.AddAbilityToken();
        // Both the choose flag and a base cast count of 1 are set, matching the cast count the
        // Multiple casts token sets.
        ability.chooseNumberOfCastsPerRound = 1;
        ability.numberOfCastsPerRound = 1;
        token.price = 60 * priceMultiplier;
        ability.arrowsCount = 1;
        // canBeStartToken is cleared here, as on several other tokens whose aiCantUse is also set.
        token.canBeStartToken = 0;
        token.aiCantUse = 1;           // important, starting ability would not be updated and cause AI bug
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;           // Counter for opponent
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.basicNotOwned, TokenPoolId.lateGameMayBeOwned });

        token = mg.tokenTypes[(int)TokenID.autoCast];
        token.name = "Auto-cast";
        token.epicName = "Automaton";
        ability = token.AddAbilityToken();
        ability.autoCastEachRound = 1;
        token.price = 100 * priceMultiplier;                                          // automatic, deserves to be relatively expensive
        token.hasLevels = 0;
        token.canBeStartToken = 0;                                  // not important
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.summonThingOrMine, TargetingTag.allyOrSelf, TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;           // Counter for opponent
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.basicNotOwned, TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });

        token = mg.tokenTypes[(int)TokenID.catapultType];
        token.name = "Catapult-like projectile";
        token.epicName = "Bullseye";
        // A day of 20 takes this token out of PostProcess's early cheap-token count, which only
        // looks at tokens whose earliestAppearDay is 0 or less.
        token.earliestAppearDay = 20;
        ability = token.AddAbilityToken();
        ability.catapultTypeProjectile = 1;
        token.price = 10 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        // Stored exactly as given. PostProcess only computes thingPriceAdd when the value is
        // exactly -1, so any explicit number, negative or positive, survives.
        token.thingPriceAdd = -10;

        token = mg.tokenTypes[(int)TokenID.reduceMinRange];
        // Not used
        token.notUsed = 1;

        token = mg.tokenTypes[(int)TokenID.shootMultipleArrowsAtAngle];
        token.name = "Multiple arrows at angle";    // more than once a round with difficulty scaling
        token.epicName = "Fan of Arrows"; 
        ability = token.AddAbilityToken();
        ability.shootAngledArrows = 2;          // used by all level1 ranged. In 1 token not to make it too expensive
        token.price = 150 * priceMultiplier;                 // just slightly more powerful. But instant cast + no mana.
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;           // Not allowed to get
        // Listed in three pools at once, covering basic, advanced and late-game selection.
        token.AddTokenPoolIds(new TokenPoolId[] {TokenPoolId.basicNotOwned, TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.removeFriendlyFire];
        token.name = "Remove friendly fire"; 
        token.epicName = "Friendship Saver";
        token.earliestAppearDay = 20;
        ability = token.AddAbilityToken();
        ability.targetOurThingsAndAllies = -1;
        token.price = 50 * priceMultiplier;          // hinders your own tokens but equalish for value
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        // abilityHostile shop category, paired with the hostile alignment set next.
        token.tokenShopCategoryID = TokenShopCategoryID.abilityHostile;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.allowTargetingOthersBesideSelf];
        token.name = "Target others";
        token.epicName = "Cheers";
        ability = token.AddAbilityToken();
        ability.targetAlwaysSelf = -1;
        token.price = 25 * priceMultiplier; 
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf});
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.areaOfEffect];
        token.name = "Area of effect";
        token.epicName = "Super Splasher";
        ability = token.AddAbilityToken();
        // Splash radius and extra range are both one cell, and rangeBonusDoesntSquareWithLevel is
        // set on the same ability.
        ability.targetingSplashRadius = general.cellSize;
        ability.range = general.cellSize;
        ability.rangeBonusDoesntSquareWithLevel = 1;
        token.price = 250 * priceMultiplier;                 // gets much more powerful at higher level. However, deserves to be more expensive.
        // Explicit value, so PostProcess keeps 500 instead of deriving half the base price, which
        // here would be 125.
        token.thingPriceAdd = 500;
        // Highest maxLevel among the hand-written tokens; it only takes effect through
        // CalcMaxLevel because hasLevels is not cleared on this token.
        token.maxLevel = 10;
        ability.targetAlwaysSelf = -1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine, TargetingTag.onlySelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned });

        token = mg.tokenTypes[(int)TokenID.allowTargetingWalls];
        token.name = "Allow targeting walls";
        token.epicName = "Wall Whisperer";
        ability = token.AddAbilityToken();
        ability.targetsMayBeWalls = 1;
        token.price = 20 * priceMultiplier;          // really cheap since not that useful but might cover surprise wall issue
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        // Setting 1 instead of leaving -1 stops PostProcess deriving half the base price, which
        // here would be 20 * m / m / 2 = 10.
        token.thingPriceAdd = 1;

        token = mg.tokenTypes[(int)TokenID.ignoreWalls];
        token.name = "Ignore walls";
        token.epicName = "Penetrator";
        ability = token.AddAbilityToken();
        ability.targetsMayBeWalls = -1;
        token.price = 25 * priceMultiplier;          // really cheap since not that useful but might cover surprise wall issue
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;                   // not that useful for player
        // Same reasoning as the wall-targeting token: an explicit 1 blocks the derived value,
        // which would be 25 / 2 = 12 after integer division.
        token.thingPriceAdd = 1;

        token = mg.tokenTypes[(int)TokenID.targetsTakeLessDamage];
        token.name = "Take less damage";         // over time, 
        token.epicName = "Steel Skin";
        ability = token.AddAbilityToken();
        // The friendly token uses 850 and the hostile one below uses 1200, values on opposite
        // sides of 1000.
        ability.targetDamageTakeFactor = 850;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 25 * priceMultiplier;
        token.aiCantUse = 1;           // counter = more damage
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.targetsTakeMoreDamageFromFutureAttacks];            // over time
        token.name = "Take extra damage";         // over time, 
        token.epicName = "Armor Curse";
        ability = token.AddAbilityToken();
        // The hostile counterpart of Steel Skin, with the same duration expression and the same 25
        // base price.
        ability.targetDamageTakeFactor = 1200;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 25 * priceMultiplier;
        token.aiCantUse = 1;           // counter = less damage
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });         
        token.tokenShopCategoryID = TokenShopCategoryID.abilityHostile;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.targetsDealLessMeleeDam];            // over time
        token.name = "Less melee damage";         // over time, 
        token.epicName = "Hand of the Goddess";
        ability = token.AddAbilityToken();
        // The hostile melee-damage token uses 900, while its friendly counterpart below uses 1300.
        ability.targetDamageDealFactor = 900;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 10 * priceMultiplier;
        token.aiCantUse = 1;           // already not that useful for ai so no reason to make this friendly ability
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.targetsDealMoreMeleeDam];            // over time
        token.name = "More melee damage";         // over time, 
        token.epicName = "Bone Slicer";
        ability = token.AddAbilityToken();
        ability.targetDamageDealFactor = 1300;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 25 * priceMultiplier;
        token.aiCantUse = 1;           // already not that useful so there is no reason to make hostile version
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.reduceTargetMovementRangeAndSpeed];             // over time
        token.name = "Slower movement";          // over time,
        token.epicName = "Sticky Footing";
        token.earliestAppearDay = 5;
        ability = token.AddAbilityToken();
        // Movement factor pair: 500 on this hostile token and 1400 on the friendly one below.
        ability.targetMovementSpeedAndRangeFactor = 500;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 75 * priceMultiplier;
        token.aiCantUse = 1;           // counter = faster movement
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });         // too strong to allow targeting self
        token.tokenShopCategoryID = TokenShopCategoryID.abilityHostile;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.increaseMovementRangeAndSpeed];             // over time
        token.name = "Faster movement";          // over time,
        token.epicName = "Lightning boots";
        token.earliestAppearDay = 5;
        ability = token.AddAbilityToken();
        ability.targetMovementSpeedAndRangeFactor = 1400;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 15 * priceMultiplier;
        token.aiCantUse = 1;           // not that useful for ai plus counter = slower movement
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.healTarget];
        token.name = "Heal target";
        token.epicName = "Pendant of Health";
        // Day 0 and a base price of 10 make this token a candidate for the early cheap-token list
        // in PostProcess, if 10 * m is at or under general.minAnyTokenprice.
        token.earliestAppearDay = 0;
        ability = token.AddAbilityToken();
        ability.targetHPGainInstant = 20000;
        token.price = 10 * priceMultiplier;                  // powerful spell for low price
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.damageTarget];
        token.name = "Damage target";
        token.epicName = "Arcane Stab";
        // Also day 0; at base 25 it only counts toward the early cheap-token list if the minimum
        // price setting reaches 25 * m.
        token.earliestAppearDay = 0;
        ability = token.AddAbilityToken();
        ability.targetDamageInstant = 20000;
        token.price = 25 * priceMultiplier;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityHostile;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.damageOverTime];
        token.name = "Damage over time";
        token.epicName = "Burning Ring";
        ability = token.AddAbilityToken();
        ability.targetDamagePerTurn = 20000;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 25 * priceMultiplier;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityHostile;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.healOverTime];
        token.name = "Heal over time";
        token.epicName = "Herbs";
        // Day 2, so it is excluded from the early cheap-token count even though its price is low.
        token.earliestAppearDay = 2;
        ability = token.AddAbilityToken();
        ability.targetHpGainPerTurn = 30000;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 10 * priceMultiplier;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.removeNegatives];
        token.name = "Remove negative spells";
        token.epicName = "Sacred Halo";
        token.earliestAppearDay = 10;
        ability = token.AddAbilityToken();
        ability.removeNegativeBuffsFromTarget = 1;
        // One token clears both negative buffs and poison on the target.
        ability.removePoisonFromTarget = 1;
        token.price = 25 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf});
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.removePositives];
        token.name = "Remove positive spells";       // however the enemy can always get more positive spells
        token.epicName = "Sinister Horns";
        token.earliestAppearDay = 20;
        ability = token.AddAbilityToken();
        ability.removePositiveBuffsFromTarget = 1;
        token.price = 10 * priceMultiplier;          // useful but mostly early
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        // Only friendly targeting tags are set, even though the alignment below is hostile.
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });         // too weak to allow targeting opponent?
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.targetDodgesArrows];
        token.name = "Dodge arrows";
        token.epicName = "Umbrella Shield";
        token.earliestAppearDay = 20;
        ability = token.AddAbilityToken();
        ability.dodgeArrowsChance = 1000;
        ability.durationOnTarget = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 30 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.targetSkipsTurn];
        token.name = "Skips a turn";
        token.epicName = "Turn Skipper";
        ability = token.AddAbilityToken();
        ability.targetSkipTurn = 1;
        // Uses hasLevels 0, so it stays at one level; it is reachable through the late-game pool
        // only, because its shop category is NONE.
        token.price = 350 * priceMultiplier;
        token.hasLevels = 0;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.lateGameMayBeOwned });
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.stunTarget];
        token.name = "Stun";
        token.epicName = "Basher";
        ability = token.AddAbilityToken();
        ability.stunTarget = 1;
        token.price = 400 * priceMultiplier;
        token.hasLevels = 0;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        // Joins both the advanced and late-game pools, with shop category NONE.
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });
        token.tokenAlignmentID = TokenAlignmentID.hostile;                          

        token = mg.tokenTypes[(int)TokenID.casterGainsHealthPerTarget];
        token.name = "Caster gains health";
        token.epicName = "Vial of Blood";
        ability = token.AddAbilityToken();
        // Base price 5, the lowest ability price in the table.
        ability.casterLifeSteals = 10000;
        token.price = 5 * priceMultiplier;      // so risky ai-wise
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent , TargetingTag.onlySelf, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine});
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;

        token = mg.tokenTypes[(int)TokenID.casterLosesLessHealthPerTarget];                 // note not used
        // No ability record is added. The technical name is still derived from this name, giving
        // "caster_loses_less_health", because PostProcess fills technical names before its notUsed
        // check.
        token.name = "Caster loses less health";              // of melee damage
        token.notUsed = 1;

        token = mg.tokenTypes[(int)TokenID.teleportCaster];
        token.name = "Teleport";
        token.epicName = "Dimension Mirror";
        ability = token.AddAbilityToken();
        ability.teleportCasterToTargetPos = 1;
        token.price = 50 * priceMultiplier;
        token.hasLevels = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent , TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;                   // not useful for player
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned });

        token = mg.tokenTypes[(int)TokenID.increaseTargetMaxHealth];
        token.name = "Higher maximum health";          // over time,
        token.epicName = "Fountain of Youth";
        ability = token.AddAbilityToken();
        ability.targetHpMaxFactor = 1200;
        // Lasts until death, unlike the timed effects above; the decrease token below uses the
        // same duration.
        ability.durationOnTarget = (int)Base.DurationID.untilDead;
        token.price = 10 * priceMultiplier;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.friendly;

        token = mg.tokenTypes[(int)TokenID.decreaseTargetMaxHealth];
        token.name = "Lower maximum health";          // over time,
        token.epicName = "Voodoo doll";
        ability = token.AddAbilityToken();
        // 850 here against 1200 on the increase token, mirroring the damage-taken pair.
        ability.targetHpMaxFactor = 850;
        ability.durationOnTarget = (int)Base.DurationID.untilDead;
        token.price = 25 * priceMultiplier;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.opponent });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.tokenAlignmentID = TokenAlignmentID.hostile;

        token = mg.tokenTypes[(int)TokenID.targetGainAmmoForPrimaryAbility];
        token.name = "Gain ammo";
        token.epicName = "Genie Orb";
        ability = token.AddAbilityToken();
        ability.targetAmmoGain = 1;
        token.price = 100 * priceMultiplier;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf , TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        token = mg.tokenTypes[(int)TokenID.makeTargetInvisible];           
        token.name = "Invisibility";
        token.epicName = "Ring of Invisibility";
        ability = token.AddAbilityToken();
        ability.makeTargetInvisible = 1;
        // Uses a different DurationID member from the timed effects above.
        ability.durationOnTarget = (int)Base.DurationID.until2TurnsAfterAttacks;
        token.price = 100 * priceMultiplier;
        token.hasLevels = 0;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.allyOrSelf });
        token.tokenShopCategoryID = TokenShopCategoryID.abilityFriendly;
        token.AddTokenPoolIds(new TokenPoolId[] { default(TokenPoolId) });
        token.tokenAlignmentID = TokenAlignmentID.friendly;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        token = mg.tokenTypes[(int)TokenID.gainAmmoWhenGainingAmmo];
        token.name = "Ammo gaining more effective";
        token.epicName = "Magic Scripture";
        token.earliestAppearDay = 20;
        ability = token.AddAbilityToken();
        ability.ammoGainPerBox = 1;
        token.price = 25 * priceMultiplier;                 // quite weak, punishes not shooting
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.opponent, TargetingTag.allyOrSelf, TargetingTag.summonThingOrMine });
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        token = mg.tokenTypes[(int)TokenID.castIfnearbyAllyDies];
        token.name = "Auto-cast when ally dies";
        token.epicName = "Memorial Flower";
        ability = token.AddAbilityToken();
        // Three cells, computed from the shared cell size.
        ability.castIfNearbyAllyDeathRange = general.cellSize *3;
        token.price = 150 * priceMultiplier;                  // kinda useful sometimes, but it's counter-able since target might move
        ability.targetingTags.AddRange(new TargetingTag[] { TargetingTag.onlySelf, TargetingTag.opponent, TargetingTag.summonThingOrMine, TargetingTag.allyOrSelf });
        // maxLevel 4 with hasLevels left as is, so CalcMaxLevel decides the final cap.
        token.maxLevel = 4;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });

        ///////////////////////////////// NON ABILITY TOKENS //////////////////////////////////

        ///// Thing token /////

        int tokenTypeCounter = (int)TokenID.castIfnearbyAllyDies;          //last ability type
        // Thing and world tokens have no TokenID of their own here. They take consecutive slots
        // after castIfnearbyAllyDies, so that must remain the highest ability ID. Inserting a
        // block shifts every later slot, including the generated tokens, by one.
        tokenTypeCounter++;            // = first thing ID

        token = mg.tokenTypes[tokenTypeCounter];
        // Placeholders start in the ability category. Switching to thingType routes this slot into
        // tokenTypesThings and through the thing-factor checks in PostProcess.
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Movement";
        token.epicName = "Mighty Stallion";
        token.earliestAppearDay = 0;
        // AddThingTokenType returns the thing-specific record that the following lines fill.
        // PostProcess logs an error if a thing token ends up without one.
        ThingTokenType thingTokenType = token.AddThingTokenType();
        thingTokenType.movementRange = general.cellSize;
        thingTokenType.speed = 100;                         // range is increased, but speed too???
        token.price = 15 * priceMultiplier;
        // A cap of 4 levels, subject to CalcMaxLevel since hasLevels is not cleared.
        token.maxLevel = 4;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Cheaper";
        token.epicName = "Mass Production";
        token.earliestAppearDay = 0;
        thingTokenType = token.AddThingTokenType();
        token.thingPriceAdd = -15;                 // buy upgraded weapon wihout baseweapon!?
        // Because thingPriceAdd is explicit at -15, PostProcess keeps it and does not derive 10
        // from this 20 base.
        token.price = 20 * priceMultiplier;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Longer stun immunity";          // over time,
        token.epicName = "Head Padding";
        token.maxLevel = 5;
        thingTokenType = token.AddThingTokenType();
        // Reuses the duration expression of the timed ability effects.
        thingTokenType.stunImmunityDuration = (int)(Base.DurationID.initialTargetID + 1);
        token.price = 15 * priceMultiplier;
        token.canBeStartToken = 0;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Added health";
        token.epicName = "Chicken Leg";
        token.earliestAppearDay = 0;
        thingTokenType = token.AddThingTokenType();
        // Any positive hpAdded makes PostProcess classify this token as healthBoost.
        thingTokenType.hpAdded = 30000;
        token.price = 15 * priceMultiplier;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Health multiplier";
        token.epicName = "Golden Apple";
        thingTokenType = token.AddThingTokenType();
        // 1150 passes PostProcess's check against values under 1000. Being above 1000, it also
        // classifies the token as healthBoost.
        thingTokenType.hpFactor = 1150;
        token.price = 20 * priceMultiplier;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Health regeneration";
        token.epicName = "Apothecary";
        thingTokenType = token.AddThingTokenType();
        thingTokenType.naturalRegen = 10000;
        token.price = 10 * priceMultiplier;
        // int.MaxValue also keeps this token out of the early cheap-token count in PostProcess.
        token.earliestAppearDay = int.MaxValue;     //not used atm since too weak

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Added melee damage";
        token.epicName = "Crusher";
        token.earliestAppearDay = 0;
        thingTokenType = token.AddThingTokenType();
        // A positive damageAdded makes PostProcess classify the token as melee, unless a health
        // field already made it healthBoost.
        thingTokenType.damageAdded = 20000;
        token.price = 20 * priceMultiplier;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Melee damage multiplier";
        token.epicName = "Meat Multiplier";
        thingTokenType = token.AddThingTokenType();
        // Above 1000, so it is classified as melee. A value under 1000 would only log an error;
        // the token would still be kept.
        thingTokenType.damageDealFactor = 1100;
        token.price = 20 * priceMultiplier;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "More attacks";
        token.epicName = "Dual Blade";
        token.earliestAppearDay = 0;
        thingTokenType = token.AddThingTokenType();
        // Any positive nrOfAttacks also lands the token in the melee category.
        thingTokenType.nrOfAttacks = 1;
        token.price = 80 * priceMultiplier;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Damage vs mounted";
        token.epicName = "Thunder Pike";
        token.earliestAppearDay = 20;
        thingTokenType = token.AddThingTokenType();
        // Passes the check on values of 1000 or more; this field plays no part in the healthBoost
        // or melee classification.
        thingTokenType.damageFactorToMounted = 1200;
        token.price = 15 * priceMultiplier;
        token.canBeStartToken = 0;                          // since not an initial ability, about 3-4x powerfull as initial
        token.aiCantUse = 1;
        token.maxLevel = 3;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;               // not effective here

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Build near any unit";
        token.epicName = "Rally Point";
        thingTokenType = token.AddThingTokenType();
        thingTokenType.buildNearAnyOtherUnitType = 1;
        token.price = 80 * priceMultiplier;   
        token.hasLevels = 0;
        token.aiCantUse = 1;
        // Advanced pool only, with the shop category left for PostProcess to fill. As a plain
        // thing token it becomes TokenShopCategoryID.thing if still set to other.
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned });

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Not mounted";
        token.epicName = "Centaur Vaccine";
        token.earliestAppearDay = 20;               // not a good counter. Mostly useful early
        thingTokenType = token.AddThingTokenType();
        thingTokenType.isMounted = -1;
        token.price = 25 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        // Explicit negative thingPriceAdd, kept as is by PostProcess.
        token.thingPriceAdd = -15;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Not wall";
        token.epicName = "Wall Man";
        token.earliestAppearDay = 10;               // not a good counter. Mostly useful early
        thingTokenType = token.AddThingTokenType();
        thingTokenType.isWall = -1;
        token.price = 25 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        token.thingPriceAdd = -5;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Can melee attack";
        token.epicName = "It's alive";
        token.earliestAppearDay = 10;
        thingTokenType = token.AddThingTokenType();                 // tower can't melee attack so unlikely to get this token early (or at all)
        thingTokenType.canAttack = 1;
        // Sets both canAttack and isMobile on the same token.
        thingTokenType.isMobile = 1;                                // immobile unlikely to get this token anyway (or at all)
        token.price = 50 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        token.thingPriceAdd = -5;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Despawn slower";
        token.epicName = "Aging Slower";
        token.earliestAppearDay = 20;               // not a good counter. Mostly useful early
        thingTokenType = token.AddThingTokenType();
        // unSpawnDelay gets a plain count of 4, not a factor.
        thingTokenType.unSpawnDelay = 4;
        token.price = 15 * priceMultiplier;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        token.thingPriceAdd = -5;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.thingType;
        token.name = "Can mine";
        token.epicName = "Miner Helmet";
        token.earliestAppearDay = 10;               // not a good counter. Mostly useful early
        thingTokenType = token.AddThingTokenType();
        // canMine flag, with a negative thingPriceAdd of 15 like the Cheaper and Not mounted
        // tokens.
        thingTokenType.canMine = 1;
        token.price = 25 * priceMultiplier;
        token.hasLevels = 0;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        token.thingPriceAdd = -15;
        token.tokenShopCategoryID = TokenShopCategoryID.NONE;

        //////// World token /////////

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        // The world category sends this slot into tokenTypesWorld. PostProcess then gives it the
        // world shop category if it is still set to other.
        token.tokenCategory = TokenCategory.world;
        token.name = "More market columns";
        token.epicName = "Hypermarket";
        token.earliestAppearDay = 0;               
        // AddWorldTokenType returns the world-specific record; PostProcess logs an error for a
        // world token without one.
        WorldTokenType worldTokenType = token.AddWorldTokenType();
        worldTokenType.marketColumns = 1;
        token.price = 50 * priceMultiplier;
        // Explicit hasLevels 1 with maxLevel 2, both passed on to CalcMaxLevel.
        token.hasLevels = 1;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        token.maxLevel = 2;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "More market rows";
        token.epicName = "Relic Vault";
        token.earliestAppearDay = 0;               
        worldTokenType = token.AddWorldTokenType();
        worldTokenType.marketRows = 1;
        token.price = 100 * priceMultiplier;
        token.hasLevels = 1;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;
        token.maxLevel = 2;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "Longer discounts";
        token.epicName = "Seasonal Sales";
        token.earliestAppearDay = 0;               
        worldTokenType = token.AddWorldTokenType();
        worldTokenType.discountDurationBonus = 1;
        token.price = 100 * priceMultiplier; 
        token.hasLevels = 1;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "Cheaper market re-rolls";
        token.epicName = "Luck Bender";
        token.earliestAppearDay = 0;               
        worldTokenType = token.AddWorldTokenType();
        // A factor of 800 on the re-roll price.
        worldTokenType.reRollPriceFactor = 800;
        token.price = 100 * priceMultiplier; 
        token.hasLevels = 1;
        token.canBeStartToken = 0;
        token.aiCantUse = 1;

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "More gold from rewards";
        token.epicName = "Plundering Bag";
        token.earliestAppearDay = 0;               
        worldTokenType = token.AddWorldTokenType();
        // 1100 on the reward gold factor; the next token uses the same 1100 on the reward token
        // price factor.
        worldTokenType.rewardGoldFactor = 1100;
        token.price = 100 * priceMultiplier; 
        token.hasLevels = 1;
        token.aiCantUse = 1;                                // since might double-count when ai gets this
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "Better reward tokens";
        token.epicName = "Medal of Deserving";
        token.earliestAppearDay = 0;
        worldTokenType = token.AddWorldTokenType();
        worldTokenType.oneRewardTokenPriceFactor = 1100;
        token.price = 150 * priceMultiplier;
        token.hasLevels = 1;
        token.aiCantUse = 1;                                // not interesting for ai

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "More gold from unmined mines";
        token.epicName = "Pick of Prosperity";
        token.earliestAppearDay = 0;
        worldTokenType = token.AddWorldTokenType();
        // A flat bonus of 15 per mine, not a factor.
        worldTokenType.unMinedGoldBonusPerMine = 15;
        token.price = 100 * priceMultiplier;
        token.hasLevels = 1;
        token.aiCantUse = 1;                                // not interesting for ai

        tokenTypeCounter++;
        token = mg.tokenTypes[tokenTypeCounter];
        token.tokenCategory = TokenCategory.world;
        token.name = "Monsters move slower between circles";
        token.epicName = "Lazaretto";
        token.earliestAppearDay = 0;
        worldTokenType = token.AddWorldTokenType();
        worldTokenType.aiWorldMoveCoolDown = 1;
        token.price = 200 * priceMultiplier;
        token.hasLevels = 1;
        // maxLevel 3, held only through CalcMaxLevel.
        token.maxLevel = 3;
        token.aiCantUse = 1;                                // AI will never use since it would lead to infinite game
        // Late-game pool only; shop category is left to PostProcess.
        token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.lateGameMayBeOwned });

        //////// THING EFFECT TOKEN /////////
                                                // For derelict homes et al

        foreach (Ability e in mg.abilities)
        {
            // Only abilities whose effectIsPositive and durationOnTarget are both positive, and
            // which have none of the other listed flags, produce a token. Skipped abilities use no
            // slot, so the number of generated tokens, and the slot of every token after them,
            // depends on the ability data.
            if( e.effectIsPositive <= 0 || e.durationOnTarget <= 0 || e.followTarget > 0 || e.isRooted > 0 || e.moveTowardsTargetPos > 0 || e.notUsed > 0 || e.teleportCasterToTargetPos > 0 || e.dontAutoCreateMeleeAttackersGainToken > 0 || e.stunTarget > 0)
            {
                continue;           // ignore these
            }

            // A slot is taken only after the filter passes, keeping the generated tokens
            // contiguous.
            tokenTypeCounter++;
            token = mg.tokenTypes[tokenTypeCounter];
            token.tokenCategory = TokenCategory.thingType;
            token.hasLevels = 0;
            // Generated tokens turn off hasLocalizedNameAndEpicName and get their name from
            // GetName instead of a hand-written string.
            token.hasLocalizedNameAndEpicName = 0;
            thingTokenType = token.AddThingTokenType();
            // Links the token to the ability by casting its id. A non-zero startAbilityEffect
            // later makes PostProcess file the token under shop category NONE and makes
            // ApplyTokenTypeSprites use that ability's icon.
            thingTokenType.startAbilityEffect = (AbilityID)e.id;
            // Flat base price for every generated effect token; with a multiplier of 2 that is
            // 100, or 400 for the invisibility case below.
            token.price = 50 * priceMultiplier;

            if (e.makeTargetInvisible > 0)
            {
                token.price = 200 * priceMultiplier;            // since effect applies even if it doesnt give invisibility. See code.
            }

            // The name is set last, after category, ability link and price are in place.
            token.name = token.GetName();
            // Generated effect tokens go into the advanced and late-game pools only.
            token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });
        }

        /////// ATTACKER TOKEN ////////       
        // for all negative abilities. Even healthdrain.
        foreach ( Ability e in mg.abilities )          
        {
            // A separate pass over the same abilities. An ability qualifies here when
            // effectIsNegative is positive and neither notUsed nor noTokensWithThis is set,
            // whatever happened in the positive pass.
            if( e.effectIsNegative <= 0 || e.notUsed > 0 || e.noTokensWithThis > 0)
            {
                continue;           // ignore these
            }

            tokenTypeCounter++;
            token = mg.tokenTypes[tokenTypeCounter];
            token.tokenCategory = TokenCategory.thingType;
            token.hasLevels = 0;
            token.hasLocalizedNameAndEpicName = 0;
            thingTokenType = token.AddThingTokenType();
            // The ability link goes into attackersGainAbilityEffectID, the field that
            // ApplyTokenTypeSprites checks first when choosing an icon.
            thingTokenType.attackersGainAbilityEffectID = (AbilityID)e.id;
            token.price = 200 * priceMultiplier;

            // Price choice: skip-turn or stun gives 500 * m, otherwise caster health gain gives
            // 500 * m, otherwise the 200 * m set above stands. With m = 2, a stun ability yields
            // 1000 and an ordinary negative effect 400.
            if ( e.targetSkipTurn > 0 || e.stunTarget > 0)
            {
                token.price = 500 * priceMultiplier;
            }
            else if ( e.casterGainsHealth > 0 )
            { 
                token.price = 500 * priceMultiplier;                    // these are OP.
            }

            token.name = token.GetName();
            // Same pools as the positive effect tokens.
            token.AddTokenPoolIds(new TokenPoolId[] { TokenPoolId.advancedNotOwned, TokenPoolId.lateGameMayBeOwned });
        }

            ///////// RECRUIT TOKEN ///////

            foreach (Race r in mg.races)
        {
            // Each entry in each race's recruit list yields one recruit token unless one of the
            // three checks below drops it. Only kept entries use a slot.
            foreach( ThingType t in r.recruitList)
            {
                if( t.disabledInOverWorldGameModes > 0)
                {
                    continue;       // given by enemy
                }

                if ( t.isSnakeBody > 0)
                {
                    continue;           // skip
                }

                if ( t.cantHaveRecruitToken > 0)
                {
                    continue;
                }

                tokenTypeCounter++;
                token = mg.tokenTypes[tokenTypeCounter];
                token.tokenCategory = TokenCategory.recruit;
                RecruitTokenType rt = token.AddRecruitTokenType();
                rt.raceID = (RaceID)r.id;
                // The recruit count comes from the thing type's own overworld setting.
                rt.count = t.recruitCountInOverworld;
                // The thing type is kept as the base; ApplyTokenTypeSprites later reads its
                // sprites from here.
                rt.baseThingType = t;
                token.earliestAppearDay = 3;
                // With a tokenPriceMultiplier of 2 and a recruitTokenPriceMultiplier of 3, the
                // price is 50 * 2 * 3 = 300. The product of three ints wraps around if the factors
                // are large enough to overflow.
                token.price = 50 * priceMultiplier * t.recruitTokenPriceMultiplier;
                // Recruit tokens are levelled, so CalcMaxLevel decides their cap.
                token.hasLevels = 1;
                token.hasLocalizedNameAndEpicName = 0;
                token.aiCantUse = 1;
                // The name is assigned after the recruit record, race and count are set.
                token.name = token.GetName();
            }
        }

        // Must come last, because PostProcess walks the whole table once and relies on every slot
        // being filled.
        PostProcess();
    }
    /// <summary>
    /// Fills derived fields for every token, rebuilds the per-category lists, and runs a final
    /// check that enough cheap early tokens exist.
    /// </summary>
    void PostProcess()
    {
        // Emptied first, so these two lists hold only the tokens added in the loop below.
        mg.tokenTypesAbilities.Clear();
        mg.tokenTypesThings.Clear();

        foreach( TokenType t in mg.tokenTypes)
        {
            if( t.technicalName == null || t.technicalName == "")
            {
                // Lowercases, trims, then replaces spaces and hyphens with underscores. For
                // example, "Catapult-like projectile" becomes "catapult_like_projectile". An
                // explicit technicalName, as on the Magic glove token, is kept.
                t.technicalName = t.name.ToLower().Trim().Replace(" ", "_").Replace("-","_");
            }

            // Tokens flagged notUsed skip indexing and all the level, price and shop defaults;
            // they only have their appear day pushed out.
            if( t.notUsed <= 0)
            {
                switch (t.tokenCategory)
                {
                    case TokenCategory.ability:
                        mg.tokenTypesAbilities.Add(t);
                        if (t.abilityTokenType == null)
                        {
                            // Fires for leftover placeholders, since these still carry the ability
                            // category from the initial loop but never received ability data.
                            Debug.LogError("" + (int)t.id + " " + t.tokenCategory + " " + t.name + " abilityTokenType null. If it's the last one then total number of tokens is probably wrong.");
                        }
                        break;

                    case TokenCategory.thingType:
                        mg.tokenTypesThings.Add(t);
                        if (t.thingTokenType == null)
                        {
                            Debug.LogError("" + (int)t.id + " " + t.tokenCategory + " " + t.name + " thingTokenType null");
                        }
                        // Thing factors are ints, and these checks only log errors; the token
                        // stays in tokenTypesThings and processing continues.
                        if( t.thingTokenType.hpFactor < 1000)
                        {
                            Debug.LogError("Token hpFactors < 1000 not implemented atm");       // since is int
                        }
                        if (t.thingTokenType.damageDealFactor < 1000)
                        {
                            Debug.LogError("Token damageFactor < 1000 not implemented atm");
                        }
                        if (t.thingTokenType.damageFactorToMounted < 1000)
                        {
                            Debug.LogError("damageFactorToMounted < 1000 not implemented atm");
                        }
                        if (t.thingTokenType.startingHPFactor < 1000)
                        {
                            Debug.LogError("startingHPFactor < 1000 not implemented atm");
                        }

                        ThingTokenType tt = t.thingTokenType;
                        // Health is tested first. A token with both a health field and a damage
                        // field is therefore classed as healthBoost, and one with neither keeps
                        // its existing category.
                        if(tt.hpAdded > 0 || tt.hpFactor > 1000)
                        {
                            tt.thingTokenCategory = ThingTokenCategory.healthBoost;
                        } else if( tt.damageAdded > 0 || tt.damageDealFactor > 1000 || tt.nrOfAttacks > 0)
                        {
                            tt.thingTokenCategory = ThingTokenCategory.melee;
                        }

                        break;

                    case TokenCategory.world:
                        mg.tokenTypesWorld.Add(t);
                        if (t.worldTokenType == null)
                        {
                            Debug.LogError("" + (int)t.id + " " + t.tokenCategory + " " + t.name + " worldTokenType null");
                        }
                        break;

                    case TokenCategory.recruit:
                        mg.tokenTypesRecruit.Add(t);
                        if (t.recruitTokenType == null)
                        {
                            Debug.LogError("" + (int)t.id + " " + t.tokenCategory + " " + t.name + " recruitType null");
                        }
                        break;

                    default:
                        Debug.LogError("Token category validation missing for: " + t.tokenCategory);
                        break;

                }

                // Tokens without levels are forced to a single level; the others have their cap
                // worked out by CalcMaxLevel.
                if( t.hasLevels <= 0)
                {
                    t.maxLevel = 1;
                }
                else
                {
                    t.CalcMaxLevel();
                }

                if(t.thingPriceAdd == - 1)
                {
                    // Only thing and ability tokens receive a derived thingPriceAdd; world and
                    // recruit tokens keep -1.
                    if( t.tokenCategory == TokenCategory.thingType || t.tokenCategory == TokenCategory.ability)
                    {
                        // Half the base price. Movement costs 15 * m, so it gets 15 * m / m / 2 =
                        // 7 with integer division.
                        t.thingPriceAdd = t.price / general.tokenPriceMultiplier / 2;
                    }
                }

                // Only tokens whose shop category is still other get a default. Explicit values
                // such as NONE or abilityFriendly are never touched.
                if (t.tokenShopCategoryID == TokenShopCategoryID.other)
                {
                    switch (t.tokenCategory)
                    {
                        case TokenCategory.thingType:
                            // A plain thing token becomes a shop thing. Tokens generated from
                            // abilities have a non-zero link and are kept out with NONE.
                            if(t.thingTokenType.startAbilityEffect == 0 && t.thingTokenType.attackersGainAbilityEffectID == 0)
                            {
                                t.tokenShopCategoryID = TokenShopCategoryID.thing;
                            } else
                            {
                                t.tokenShopCategoryID = TokenShopCategoryID.NONE;
                            }
                            
                            break;
                        case TokenCategory.recruit:
                            t.tokenShopCategoryID = TokenShopCategoryID.recruit;
                            break;
                        case TokenCategory.world:
                            t.tokenShopCategoryID = TokenShopCategoryID.world;
                            break;
                    }

                    // Ability-category tokens have no default case, so one left at other reaches
                    // this editor-only error. Builds outside the editor skip the check.
                    if (Application.isEditor)
                    {
                        if (t.tokenShopCategoryID == TokenShopCategoryID.other)
                        {
                            Debug.LogError("" + (int)t.id + " " + t.technicalName + " tokenShopCategory not set");
                        }
                    }
                }
            }

            // Not used
            else
            {
                // int.MaxValue keeps unused tokens out of the early cheap-token count below.
                t.earliestAppearDay = int.MaxValue;
            }
        }

        // Collects tokens that can appear from day 0 or earlier and whose multiplied price is at
        // or below general.minAnyTokenprice.
        List<TokenType> tokensWithOnlyCostEffect = new List<TokenType>();
        foreach(TokenType t in mg.tokenTypes)
        {
            if(t.earliestAppearDay <= 0)
            {
                if(t.price <= general.minAnyTokenprice)
                {
                    tokensWithOnlyCostEffect.Add(t);
                }
            }
        }

        // At two or fewer matches this only logs an error; nothing is thrown or changed.
        if( tokensWithOnlyCostEffect.Count <= 2)        // 2 for first free level up token
        {
            Debug.LogError("Need more tokentypes that can appear early and are cheap enough");
        }
    }
    /// <summary>
    /// Assigns each token a sprite in two steps: a category-based choice first, then a per-id
    /// override from tokenSprites. It reads mg, so Define must have run.
    /// </summary>
    public void ApplyTokenTypeSprites()
    {
        foreach (TokenType t in mg.tokenTypes)            // earlier applied on spellprefabs, can't do that for tokentypes
        {
            if (t != null)
            {
                switch( t.tokenCategory)
                {
                    case TokenCategory.ability:
                        t.sprite = abilityTokenSprite;
                        break;
                    case TokenCategory.thingType:
                        // Thing tokens try the attacker link first, then the start-effect link,
                        // and fall back to thingTokenSprite when neither is set.
                        if (t.thingTokenType.attackersGainAbilityEffectID > 0)               // prefer attackersGain, since startfirstouch would have priority. See: gaini throwing dagger
                        {
                            int abilityID = (int)t.thingTokenType.attackersGainAbilityEffectID;
                            // The id must be above 0, below mg.abilities.Count and point at a
                            // non-null ability. Otherwise the sprite is left unchanged rather than
                            // replaced with the generic thing sprite.
                            if (abilityID > 0 && abilityID < mg.abilities.Count && mg.abilities[abilityID] != null)
                            {
                                t.sprite = mg.abilities[abilityID].iconSprite;
                            }
                                
                        } else if(t.thingTokenType.startAbilityEffect > 0)
                        {
                            // The same bounds rule as the attacker case, applied to the
                            // start-effect ability.
                            int abilityID = (int)t.thingTokenType.startAbilityEffect;
                            if (abilityID > 0 && abilityID < mg.abilities.Count && mg.abilities[abilityID] != null)
                            {
                                t.sprite = mg.abilities[abilityID].iconSprite;
                            }
                        } else
                        {
                            t.sprite = thingTokenSprite;
                        }

                        break;
                    case TokenCategory.world:
                        t.sprite = worldTokenSprite;
                        break;
                    case TokenCategory.recruit:
                        // Recruit tokens take their picture from the base thing type, preferring
                        // the UI-sized sprite when one is set.
                        if( t.recruitTokenType != null)
                        {
                            if ( t.recruitTokenType.baseThingType.spriteSizeFixedForUI != null)               // this is the orignal baseweapon token that was supposed to get the sprite from thingtype
                            {
                                t.sprite = t.recruitTokenType.baseThingType.spriteSizeFixedForUI;
                            }
                            else
                            {
                                // Fallback to the thing type's ordinary sprite when no UI-sized
                                // version exists.
                                t.sprite = t.recruitTokenType.baseThingType.sprite;
                            }
                        }
                        break;
                    default:
                        Debug.LogError("Token sprite mapping missing for: " + t.tokenCategory);
                        break;
                }

                    // Runs for every non-null token after the category choice, so a non-null
                    // tokenSprites entry always wins. If tokenSprites has 100 entries, tokens with
                    // ids 100 to 114 each log the error below and keep their category sprite.
                    if ((int)t.id < tokenSprites.Count)
                    {
                        if (tokenSprites[(int)t.id] != null)
                        {
                            t.sprite = tokenSprites[(int)t.id];
                        }
                    }
                    else
                    {
                        // Logged once per token whose id is past the end of tokenSprites; the
                        // category sprite chosen above stays in place.
                        Debug.LogError("Add more tokensprites in editor. More than: " + (int)t.id);
                    }
            }
        }
    }
}
