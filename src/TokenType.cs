/*
 * Describes one token type: shared price, level and shop settings, plus up to four optional
 * subtype records (ability, thing, world, recruit) that hold category-specific effects. A token
 * type is built by constructing it, calling the matching Add method, and filling the returned
 * subtype's fields. CalcMaxLevel and GetPriceAtLevel then derive level limits and prices from the
 * General instance passed to the constructor. GetName, GetEpicName and GetFullName build display
 * text, falling back to names generated from linked abilities or recruit thing types.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// The primary data type of token: Describes the general token concept and the behaviour of its more specific subtypes.

public class TokenType
{
	public int id;
	public string name;
	public string epicName;
	public Sprite sprite;
	public int price;
	public int thingPriceAdd;
	public int hasLevels;
	public int canBeStartToken;
	public float randomValue; //do not save
	public int aiCantUse;
	/// <summary>
	/// -1 means unset, in which case CalcMaxLevel replaces it.
	/// </summary>
	public int maxLevel;
	public int earliestAppearDay;
	public int notUsed; 
	
	public TokenShopCategoryID tokenShopCategoryID; 
	public int hasLocalizedNameAndEpicName;
	
	public string technicalName; //not used, for potential use of specifying the original name
	
	public TokenAlignmentID tokenAlignmentID = TokenAlignmentID.neutral;
	public List<TokenPoolId> tokenPoolIds = new List<TokenPoolId>();
	public TokenCategory tokenCategory;
	public AbilityTokenType abilityTokenType; //Optional
	public ThingTokenType thingTokenType; //Optional
	public WorldTokenType worldTokenType; //Optional
	public RecruitTokenType recruitTokenType; //Optional

	/// <summary>
	/// Supplies price limits, tokensPerUpgrade, content and localization. Every price and name
	/// method reads it.
	/// </summary>
	private General general;

	public VictoryCounts victoryCounts;

	/// <summary>
	/// Sets defaults: levels on, usable as a start token, earliest day 3, maxLevel and
	/// thingPriceAdd -1, shop category "other", and localized names on. name ends as an empty
	/// string, just like epicName.
	/// </summary>
	public TokenType(int id, string techName, TokenCategory tokenCategory, General general)
	{
		this.id = id;
		this.name = techName;
		this.tokenCategory = tokenCategory;
		this.general = general;//typically the lastInst.

		this.name = "";
		this.epicName = "";
		this.hasLevels = 1;
		this.canBeStartToken = 1;
		this.earliestAppearDay = 3;
		this.maxLevel = -1;
		this.thingPriceAdd = -1;
		this.victoryCounts =  new VictoryCounts(0,0);
		this.tokenShopCategoryID = TokenShopCategoryID.other;
		this.hasLocalizedNameAndEpicName = 1;
	}

	public AbilityTokenType AddAbilityToken()
	{
		// Each Add method creates a fresh subtype and returns it for the caller to fill. If one
		// already exists, it logs an error and discards the old one.
		if (abilityTokenType != null) { Debug.LogError("tokentype " + id + " " + name + ": already has abilityTokenType, previous is overwritten"); }
		abilityTokenType = new AbilityTokenType();
		return abilityTokenType;
	}
	public ThingTokenType AddThingTokenType()
	{
		if (thingTokenType != null) { Debug.LogError("tokentype " + id + " " + name + ": already has thingTokenType, previous is overwritten"); }
		thingTokenType = new ThingTokenType();
		return thingTokenType;
	}
	public WorldTokenType AddWorldTokenType()
	{
		if (worldTokenType != null) { Debug.LogError("tokentype " + id + " " + name + ": already has worldTokenType, previous is overwritten"); }
		worldTokenType = new WorldTokenType();
		return worldTokenType;
	}
	public RecruitTokenType AddRecruitTokenType()
	{
		if (recruitTokenType != null) { Debug.LogError("tokentype " + id + " " + name + ": already has recruittokentype, previous is overwritten"); }
		recruitTokenType = new RecruitTokenType();
		return recruitTokenType;
	}

	//if not set manually continue until we find a price which is too high
	public void CalcMaxLevel()
	{
		// Computed only while unset, so a maxLevel set by hand is kept.
		if (maxLevel == -1)
		{
			maxLevel = general.tokenMaxLevelEver;

			// Example: price 10, tokensPerUpgrade 3, tokenMaxPrice 1000 gives level prices 10, 30,
			// 90, 270, 810, then 2430 clamped to 1000. The loop stops at i = 5, so maxLevel is 5.
			// If even level 1 reaches the cap, maxLevel is 0.
			for (int i = 0; i < general.tokenMaxLevelEver; i++)
			{
				if (GetPriceAtLevel(i+1,1000) >= general.tokenMaxPrice)
				{
					maxLevel = i;
					
					break;
				}
			}
		}
	}

	//price factor 1000 is 100%
	public int GetPriceAtLevel(int level, int priceMultiplier=1000)
	{
		int priceTemp;

		// Scales the base price by the multiplier in thousandths, then clamps it. Example: price
		// 40 with multiplier 1500 gives 60.
		priceTemp = Mathf.Clamp(price * priceMultiplier / 1000, 1, general.tokenMaxPrice); 

		// The price grows by tokensPerUpgrade per level above 1. Example: 60 at level 3 with
		// tokensPerUpgrade 2 gives a factor of 4, so 240. At level 0 the fractional power
		// truncates to 0, and the result ends at the minimum of 1.
		int currentLevelMultiplier = (int)Mathf.Pow(general.tokensPerUpgrade, level-1); 
		long priceTemp2 = (long)priceTemp * currentLevelMultiplier;
		priceTemp = priceTemp * currentLevelMultiplier;
		// The long product detects overflow of the int product; overflow or a negative value falls
		// back to the maximum price.
		if (priceTemp2 > Int32.MaxValue || priceTemp2 < 0) { priceTemp = general.tokenMaxPrice; }
		priceTemp = Mathf.Clamp(priceTemp, 1, general.tokenMaxPrice);

		return priceTemp;
	}

	public string GetName()
	{
		// With localized names on, name is returned as it is, even when empty.
		if (hasLocalizedNameAndEpicName > 0) { 
			return name; 
		}

		if (tokenCategory == TokenCategory.thingType) {
			// The start ability is checked before the attackers-gain ability, so a thing token
			// with both is named after its start ability.
			if (thingTokenType.startAbilityEffect > 0)
			{
				int abilityID = Mathf.Clamp((int)thingTokenType.startAbilityEffect, 0, general.manageContent.abilities.Count);
				// RTags1 fills the localized template with the ability's name. The ID is clamped
				// by Mathf.Clamp before indexing.
				return general.localizationManager.RTags1(general.localizationManager.dictionary["token_auto_texts_starts_with"], general.manageContent.abilities[abilityID].name);
			}

			if (thingTokenType.attackersGainAbilityEffectID > 0)
			{
				int abilityID = (int)Mathf.Clamp((int)thingTokenType.attackersGainAbilityEffectID, 0, general.manageContent.abilities.Count);
				return general.localizationManager.RTags1(general.localizationManager.dictionary["token_auto_texts_melee_attacks_cast"], general.manageContent.abilities[abilityID].name);
			}
		}
		else if (tokenCategory == TokenCategory.recruit)
		{
			// Recruit tokens reuse the base thing type's name.
			return recruitTokenType.baseThingType.name;
		}

		if (Application.isEditor)
		{
			Debug.LogError("tokenType hasLocalizedNameAndEpicName = " + hasLocalizedNameAndEpicName + " but isn't covered by possible auto-names");
		}

		// Any other case yields an empty string.
		return "";
	}

	public string GetEpicName()
	{
		if (hasLocalizedNameAndEpicName > 0)
		{
			return epicName;
		}

		return "";
	}

	public string GetFullName()
	{
		string localizedRegular = GetName();

		// Example: epic name "Stormcaller" with regular name "Lightning Bolt" gives "Stormcaller
		// (Lightning Bolt)". Without a regular name, only "Stormcaller" is returned.
		if (GetEpicName() != "")
		{
			if (localizedRegular != "")
			{
				return epicName + " (" + localizedRegular + ")";
			}
			else
			{
				return epicName;
			}
		}
		else
		{
			return localizedRegular;
		}
	}

	public void AddTokenPoolIds(TokenPoolId[] tids)
	{
		// Appends without checking for duplicates.
		tokenPoolIds.AddRange(tids);
	}
}

/// <summary>
/// Ability-specific settings of a token. Factor fields start at 1000; every other field starts at
/// zero or null until set.
/// </summary>
public class AbilityTokenType
{
	public List<TargetingTag> targetingTags = new List<TargetingTag>();
	public int range;
	public int rangeBonusDoesntSquareWithLevel;
	public int durationOnTarget;
	public int durationGainIsSquareByLevel;
	public int castOnlyIfHaveTransportCapacityRemaining;
	public int isTargetedAbility;
	public int applyToMeleeAttackTargets;
	public int arrowsCount; //replaces maxProjectileId
	public int lineAttackRadius;
	public int arrowSpeed;
	public int autoClearTargeting;
	public MovingMode movingMode;
	public int coolDown;
	public int isLinePattern;
	public int numberOfCastsPerRound;
	public int chooseNumberOfCastsPerRound;
	public int multipleCastsDelay;
	public int catapultTypeProjectile;
	public int minRange;
	public int castIfNearbyAllyDeathRange;
	public int shootAngledArrows;
	public int removeWhenTargetTakesDamage;
	public int targetOurThingsAndAllies;
	public int targetHostileThings;
	public int targetAlwaysSelf;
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
	public int autoCastEachRound;

	//targetEffects
	public int effectIsNegative;
	public int effectIsPositive;

	public int targetDamageTakeFactor=1000;
	public int targetDamageDealFactor=1000;
	public int targetMovementSpeedAndRangeFactor=1000;
	public long targetHPGainInstant;
	public long targetDamageInstant;
	public long targetDamagePerTurn;
	public long targetHpGainPerTurn;
	
	public int removeNegativeBuffsFromTarget;
	public int removePositiveBuffsFromTarget;
	public int removePoisonFromTarget;
	public ThingID summonThingTypeID;
	public int moveTowardsTargetPos;
	public MineID summonMineTypeID;
	public int destroyMineAtTargetLocation;

	public int targetPlayerGainsGold;
	public int casterGainsGold;
	public int dodgeArrowsChance;
	public int jumpOver;
	public int fly;
	public int targetSkipTurn;
	public int stunTarget;
	public int followTarget;
	public long casterLifeSteals;
	public long casterLosesHealth;
	public int teleportCasterToTargetPos;
	public int isRooted;
	public AbilityID removeAbilityEffectID;
	public int targetHpMaxFactor = 1000;
	public int targetAmmoGain;
	public int makeTargetInvisible;
	public int upgradeMineAtTargetLocation;
	public int targetLootMultiplier;
	public int targetExtraLootCap;
	public int ammoGainPerBox;
	public int startingArrowsCount;

	public AbilityTokenType()
	{
	}

	public int IsApplicableToAbility(Ability a)
	{
		// Returns 1 as soon as any tag of this token equals any tag of the ability. An empty list
		// on either side gives 0.
		foreach (var targetingTag in targetingTags)
		{
			foreach (var abilityTag in a.targetingTags)
			{
				if (targetingTag == abilityTag)
				{
					return 1;
				}
			}
		}

		return 0;
	}
}

public class ThingTokenType
{
	public ThingTokenCategory thingTokenCategory; 

	public int isMobile;
	public int speed;
	public int movementRange;
	public List<int> loots = new List<int>();
	public long hpAdded;
	public int hpFactor = 1000;
	public int naturalRegen;
	public long damageAdded;
	public int damageDealFactor = 1000;
	public int nrOfAttacks;
	public int damageFactorToMounted = 1000;
	public int startingHPFactor = 1000;
	public int stunImmunityDuration;
	public int canAttack;
	public int buildNearAnyOtherUnitType;
	public int isMounted; //the thing is mounted on some thing when built
	public int isWall;
	public int unSpawnDelay;
	public AbilityID startAbilityEffect;
	public int canMine;
	public AbilityID attackersGainAbilityEffectID;
	public int snakeBodiesSpawnMax;

	public List<Ability> abilities=new List<Ability>();

	/// <summary>
	/// Seeds loots with a single 0, so the list is not empty when created.
	/// </summary>
	public ThingTokenType()
	{
		loots.Add(0);
	}
}

/// <summary>
/// World-level settings of a token. The four factor fields start at 1000 and the rest at zero.
/// </summary>
public class WorldTokenType
{
	public int marketRows;
	public int marketColumns;
	public int discountDurationBonus;
	public int reRollPriceFactor = 1000;
	public int rewardGoldFactor = 1000;
	public int unMinedGoldBonusPerMine;
	public int oneRewardTokenPriceFactor = 1000;
	public int rewardOptionsCount;
	public int aiWorldMoveCoolDown;
}

public class RecruitTokenType
{
	public ThingType baseThingType;
	/// <summary>
	/// A recruit token yields one thing unless count is set.
	/// </summary>
	public int count = 1;
	public RaceID raceID;
}
