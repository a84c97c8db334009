/*
 * Wraps a token type with a level and an owning General, and derives from them a price,
 * level-scaled effect values and a localized description. Most Calc methods multiply a base value
 * from the type by LevelMultiplier, which is 3 to the power of level minus one. A few scale
 * linearly with level instead. Per-mille factors, where 1000 means no change, are either
 * compounded once per level or raised linearly. GetDescriptionWithLevels chooses fields by the
 * type's category and turns those Calc results into display units. TokenData keeps only the ids
 * and the level, so a Token rebuilt from it needs a General supplied again.
 */
using System;
using System.Linq;

using UnityEngine;

// A single token; its tokenType controls how it functions.
public class Token
{
	public int id;
	public TokenType tokenType;
	public int level;
	/// <summary>
	/// Supplies the locally controlled player for recruit pricing, cellSize for showing distances
	/// and manageContent for looking up abilities by id.
	/// </summary>
	General general;

	/// <summary>
	/// The level is normalized twice. A type with hasLevels &lt;= 0 forces the level to 1 and logs
	/// an error. Any level below 1, for example 0 or -3, is then raised to 1, so no token ever
	/// starts below level 1.
	/// </summary>
	public Token (int id, TokenType tokenType, int level, General general)
	{
		this.id = id;
		this.tokenType = tokenType;
		this.level = level;
		this.general = general;

		if (tokenType.hasLevels <= 0 && level > 1) {
			Debug.LogError ("Tokentype " + tokenType.id + " can't have levels. Level reduced from " + level + " to 1");
			this.level = 1;
		}
		this.level = Mathf.Clamp (this.level, 1, int.MaxValue);
	}

	public string ToStringCustom ()
	{
		// Concatenating with "" makes the result a string even if GetFullName returns null.
		return "" + tokenType.GetFullName ();
	}

	/// <summary>
	/// extraLevels lets a caller price a level above the current one without changing level, and
	/// discountPriceFactor is passed straight through to the type's pricing. A recruit token whose
	/// recruited thing belongs to a race other than the local player's race costs four times as
	/// much; for example, a base of 50 becomes 200. With no local player there is no surcharge.
	/// </summary>
	public int GetPrice (int discountPriceFactor = 1000, int extraLevels = 0)
	{
		int price = tokenType.GetPriceAtLevel (level + extraLevels, discountPriceFactor);

		if (tokenType.tokenCategory == TokenCategory.recruit && tokenType.recruitTokenType != null) {
			if (general.locallyControlledPlayer != null && general.locallyControlledPlayer.race.id != (int)tokenType.recruitTokenType.baseThingType.raceID) {
				price *= 4;
			}
		}

		return price;
	}

	/// <summary>
	/// Raises the level one step at a time while the next level still costs less than targetPrice.
	/// For example, say level 2 costs 80 and level 3 costs 150, with a target of 100. From level 1
	/// it checks level 2 (80 &lt; 100) and upgrades. It then checks level 3 (150 &gt;= 100) and
	/// stops at level 2. The loop runs at most maxLevel - 1 times, and the price includes any
	/// recruit surcharge.
	/// </summary>
	public void UpgradeToMaxLevelForPrice (int targetPrice)
	{
		if (tokenType.hasLevels <= 0) {
			return;
		}

		for (int i = 0; i < tokenType.maxLevel - 1; i++) {
			// The price at level + 1 uses the neutral factor 1000, so discounts are not considered
			// when choosing the level.
			if (GetPrice (1000, 1) >= targetPrice) {
				return;
			}
			UpgradeNoCalcStats ();
		}
	}

	// This just upgrades, without calculating stats, in order to combine with other tokens etc.
	public void UpgradeNoCalcStats ()
	{
		// This does nothing at maxLevel, and stats are not recalculated, so callers must refresh
		// anything that depends on the level.
		if (level < tokenType.maxLevel) {
			level += 1;
		}
	}

	public void DowngradeNoCalcStats ()
	{
		// Level 1 is the floor, matching the minimum the constructor enforces.
		if (level > 1) {
			level -= 1;
		}
	}


	#region Description

	/// <summary>
	/// Appends one localized sentence looked up as "tokens_description_" + key. A space is added
	/// first whenever the text is not empty, so sentences come out separated. A non-empty tag1 is a
	/// value that RTags1 places into the looked-up text.
	/// </summary>
	void AddDescription (string key, string tag1, ref string str, LocalizationManager localizationManager)
	{
		if (str != "") {
			str += " ";
		}

		// If there's no need for rich tags, skip them
		if (tag1 != "") {
			str += localizationManager.RTags1 (localizationManager.dictionary ["tokens_description_" + key], tag1);
		} else {
			string fullKey = "tokens_description_" + key;
			str += localizationManager.dictionary [fullKey];
		}
	}

	/// <summary>
	/// Like AddDescription, but the text receives two values. With either tag empty, no sentence is
	/// added, and only the editor logs the misuse.
	/// </summary>
	void AddDescription2Tags (string key, string tag1, string tag2, ref string str, LocalizationManager localizationManager)
	{
		if (str != "") {
			str += " ";
		}

		if (tag1 != "" && tag2 != "") {
			str += localizationManager.RTags2 (localizationManager.dictionary ["tokens_description_" + key], tag1, tag2);
		} else {
			if (Application.isEditor) {
				Debug.LogError ("Use another method, this needs 2 tags");
			}
		}
	}

	/// <summary>
	/// Sentences appear in the order the fields are checked below, and only for fields that are
	/// set. A type flagged notUsed returns the fixed text "not used", not a localized one.
	/// Categories without a case return an empty string.
	/// </summary>
	public string GetDescriptionWithLevels (LocalizationManager localizationManager)
	{
		string str = "";

		if (tokenType.notUsed > 0) {
			return "not used";
		}

		switch (tokenType.tokenCategory) {
		case TokenCategory.ability:
			AbilityTokenType aType = tokenType.abilityTokenType;


			if (aType.applyToMeleeAttackTargets != 0) {
				AddDescription ("apply_to_melee_attack_targets", "", ref str, localizationManager);

			}
			if (aType.isLinePattern != 0) {
				AddDescription ("line_pattern", "", ref str, localizationManager);

			}
			if (aType.chooseNumberOfCastsPerRound != 0) {
				AddDescription ("choose_no_of_casts", "", ref str, localizationManager);

			}
			if (aType.catapultTypeProjectile != 0) {
				AddDescription ("catapult_projectile", "", ref str, localizationManager);
			}

			// Negative values on these flag fields mean the property is removed, so only the
			// negative case gets the removal sentence.
			if (aType.targetOurThingsAndAllies < 0) {
				AddDescription ("target_allies_remove", "", ref str, localizationManager);

			}

			// targetsMayBeWalls has three states: positive adds the "yes" sentence, negative adds
			// the "no" sentence, and zero adds nothing.
			if (aType.targetsMayBeWalls > 0) {
				AddDescription ("target_may_be_walls_yes", "", ref str, localizationManager);

			}
			if (aType.targetsMayBeWalls < 0) {
				AddDescription ("target_may_be_walls_no", "", ref str, localizationManager);

			}


			if (aType.autoCastEachRound > 0) {
				AddDescription ("auto_cast", "", ref str, localizationManager);

			}

			if (aType.removeNegativeBuffsFromTarget != 0) {
				AddDescription ("remove_negative", "", ref str, localizationManager);

			}
			if (aType.removePoisonFromTarget != 0) {
				AddDescription ("remove_poison", "", ref str, localizationManager);

			}
			if (aType.removePositiveBuffsFromTarget != 0) {
				AddDescription ("remove_positive", "", ref str, localizationManager);

			}
			if (aType.dodgeArrowsChance != 0) {
				AddDescription ("dodge_arrows", "", ref str, localizationManager);

			}
			if (aType.targetSkipTurn != 0) {
				AddDescription ("skip_turn", "", ref str, localizationManager);
			}
			if (aType.stunTarget != 0) {
				AddDescription ("stun", "", ref str, localizationManager);

			}
			if (aType.teleportCasterToTargetPos != 0) {
				AddDescription ("teleport_caster", "", ref str, localizationManager);

			}
			if (aType.makeTargetInvisible != 0) {
				AddDescription ("make_target_invisible", "", ref str, localizationManager);

			}


			if (aType.targetingSplashRadius != 0) {
				// Distances are divided by general.cellSize so the text shows them in grid cells
				// rather than raw units.
				AddDescription ("splash_radius", (CalcAbilitySplashRadius () / general.cellSize).ToString (), ref str, localizationManager);
			}
			if (aType.range != 0) {
				AddDescription ("range", (CalcRange () / general.cellSize).ToString (), ref str, localizationManager);
			}
			if (aType.numberOfCastsPerRound != 0) {
				// The leading "+" shows the value as extra casts on top of the ability's own.
				AddDescription ("casts_per_round", "+" + CalcNumberOfCastsPerRound ().ToString (), ref str, localizationManager);
			}
			if (aType.arrowsCount != 0) {
				// No ability is passed, so the shown count is the level-scaled value without the
				// ability's arrow cap applied.
				AddDescription ("arrows", CalcArrowsCount (null).ToString (), ref str, localizationManager);
			}
			// Only a negative cooldown (a reduction) is described, and the computed value is shown
			// with its sign.
			if (aType.coolDown < 0) {
				AddDescription ("cooldown_decrease", CalcCoolDown ().ToString (), ref str, localizationManager);
			}
			if (aType.multipleCastsDelay < 0) {
				AddDescription ("multiple_casts_delay_reduction", CalcMultipleCastsDelay ().ToString (), ref str, localizationManager);
			}
			if (aType.minRange != 0) {
				AddDescription ("min_range", (CalcMinRange () / general.cellSize).ToString (), ref str, localizationManager);
			}
			if (aType.shootAngledArrows != 0) {
				AddDescription ("angled_arrows", CalcShootAngledArrows ().ToString (), ref str, localizationManager);
			}

			if (aType.targetHPGainInstant != 0) {
				// HP and damage amounts are kept in thousandths and divided by 1000 for display.
				// For example, 5000 at level 2 gives 5000 * 3 = 15000, which shows as 15.
				AddDescription ("target_hp_gain_instant", (CalcTargetHpGainInstant () / 1000).ToString (), ref str, localizationManager);

			}
			if (aType.targetDamageInstant != 0) {
				AddDescription ("target_damage_instant", (CalcTargetDamageInstant () / 1000).ToString (), ref str, localizationManager);

			}
			if (aType.targetHpGainPerTurn != 0) {
				AddDescription ("target_hp_gain_per_turn", (CalcTargetHpGainPerTurn () / 1000).ToString (), ref str, localizationManager);

			}
			if (aType.targetDamagePerTurn != 0) {
				AddDescription ("target_damage_per_turn", (CalcTargetDamagePerTurn () / 1000).ToString (), ref str, localizationManager);

			}
			if (aType.casterLifeSteals != 0) {
				AddDescription ("caster_hp_gain", (CalcCasterLifeSteals () / 1000).ToString (), ref str, localizationManager);

			}
			if (aType.casterLosesHealth != 0) {
				// The value is negated so that a negative casterLosesHealth reads as a positive
				// amount of health no longer lost.
				AddDescription ("caster_loses_less_health", (-CalcCasterLosesHealth () / 1000).ToString (), ref str, localizationManager);

			}

			if (aType.targetAmmoGain != 0) {
				AddDescription ("target_gains_ammo", CalcTargetAmmoGain ().ToString (), ref str, localizationManager);

			}
			if (aType.ammoGainPerBox != 0) {
				AddDescription ("gain_more_ammo_when_gaining", CalcAmmoGainPerBox ().ToString (), ref str, localizationManager);

			}
			if (aType.castIfNearbyAllyDeathRange != 0) {
				AddDescription ("cast_if_nearby_ally_death_range", (CalcCastIfNearbyAllyDeathRange () / general.cellSize).ToString (), ref str, localizationManager);

			}

			// Per-mille factors become percent changes. For example, 1250 shows as 125 - 100 = 25%
			// more, and 800 shows as 100 - 80 = 20% less. Exactly 1000 adds no sentence.
			if (aType.targetDamageTakeFactor > 1000) {
				AddDescription ("target_damage_factor_increase", (CalcTargetDamageTakeFactor () / 10 - 100).ToString (), ref str, localizationManager);
			} else if (aType.targetDamageTakeFactor < 1000) {
				AddDescription ("target_damage_factor_decrease", (100 - CalcTargetDamageTakeFactor () / 10).ToString (), ref str, localizationManager);
			}

			if (aType.targetDamageDealFactor > 1000) {
				AddDescription ("target_damage_deal_factor_increase", (CalcTargetDamageDealFactor () / 10 - 100).ToString (), ref str, localizationManager);
			} else if (aType.targetDamageDealFactor < 1000) {
				AddDescription ("target_damage_deal_factor_decrease", (100 - CalcTargetDamageDealFactor () / 10).ToString (), ref str, localizationManager);
			}

			if (aType.targetMovementSpeedAndRangeFactor > 1000) {
				AddDescription ("target_movement_speed_and_range_factor_increase", (CalcTargetMovementSpeedAndRangeFactor () / 10 - 100).ToString (), ref str, localizationManager);
			} else if (aType.targetMovementSpeedAndRangeFactor < 1000) {
				AddDescription ("target_movement_speed_and_range_factor_decrease", (100 - CalcTargetMovementSpeedAndRangeFactor () / 10).ToString (), ref str, localizationManager);
			}

			if (aType.targetHpMaxFactor > 1000) {
				AddDescription ("target_hp_max_factor_increase", (CalcTargetHPMaxFactor () / 10 - 100).ToString (), ref str, localizationManager);
			} else if (aType.targetHpMaxFactor < 1000) {
				AddDescription ("target_hp_max_factor_decrease", (100 - CalcTargetHPMaxFactor () / 10).ToString (), ref str, localizationManager);
			}

			if (aType.durationOnTarget != 0) {
				AddDescription ("duration_on_target", CalcDurationOnTarget ().ToString (), ref str, localizationManager);
			}

			if (aType.targetAlwaysSelf < 0) {
				AddDescription ("target_always_self_remove", "", ref str, localizationManager);
			}
			break;
		case TokenCategory.world:
			WorldTokenType wType = tokenType.worldTokenType;

			if (wType.marketRows > 0) {
				AddDescription ("market_rows_added", CalcMarketRows ().ToString (), ref str, localizationManager);
			}
			if (wType.marketColumns > 0) {
				AddDescription ("market_columns_added", CalcMarketColumns ().ToString (), ref str, localizationManager);
			}
			if (wType.discountDurationBonus > 0) {
				AddDescription ("discount_duration_bonus", CalcDiscountDurationBonus ().ToString (), ref str, localizationManager);
			}
			if (wType.reRollPriceFactor != 1000) {
				// The reroll factor always shows as a percent reduction. For example, 900 at level
				// 2 compounds to 810 and shows as 100 - 81 = 19.
				AddDescription ("reroll_price_factor", (100 - CalcReRollPriceFactor () / 10).ToString (), ref str, localizationManager);
			}
			if (wType.rewardGoldFactor != 1000) {
				// The gold and reward-price factors show as a percent above 100, so a factor below
				// 1000 comes out negative.
				AddDescription ("reward_gold_factor", (CalcRewardGoldFactor () / 10 - 100).ToString (), ref str, localizationManager);
			}
			if (wType.unMinedGoldBonusPerMine > 0) {
				AddDescription ("unmined_gold_bonus_per_mine", CalcUnminedGoldBonus ().ToString (), ref str, localizationManager);
			}
			if (wType.oneRewardTokenPriceFactor != 1000) {
				AddDescription ("one_reward_token_price_factor", (CalcOneRewardPriceFactor () / 10 - 100).ToString (), ref str, localizationManager);
			}
			if (wType.rewardOptionsCount > 0) {
				AddDescription ("reward_options_count", CalcRewardOptionsCount ().ToString (), ref str, localizationManager);
			}
			if (wType.aiWorldMoveCoolDown > 0) {
				AddDescription ("ai_world_move_cooldown", CalcAiWorldMoveCooldown ().ToString (), ref str, localizationManager);
			}
			break;
		case TokenCategory.thingType:
			ThingTokenType tType = tokenType.thingTokenType;

			if (tType.isMobile != 0) {
				AddDescription ("is_mobile", "", ref str, localizationManager);
			}
			if (tType.canAttack != 0) {
				AddDescription ("can_melee_attack", "", ref str, localizationManager);
			}
			if (tType.buildNearAnyOtherUnitType != 0) {
				AddDescription ("build_near_any_unit", "", ref str, localizationManager);

			}
			if (tType.isMounted < 0) {
				AddDescription ("not_mounted", "", ref str, localizationManager);

			}
			if (tType.isWall < 0) {
				AddDescription ("not_wall", "", ref str, localizationManager);

			}
			if (tType.canMine != 0) {
				AddDescription ("thing_can_mine", "", ref str, localizationManager);
			}

			if (tType.speed > 0) {
				AddDescription ("thing_speed", "", ref str, localizationManager);
			}

			if (tType.movementRange > 0) {
				AddDescription ("thing_movement_range", (CalcThingMovementRange () / 1000).ToString (), ref str, localizationManager);
			}

			// A negative first loot entry marks a loot reduction, and only that case is described.
			if (tType.loots [0] < 0) {
				AddDescription ("thing_loot_reduction", CalcThingLootReduction ().ToString (), ref str, localizationManager);
			}

			if (tType.hpAdded > 0) {
				AddDescription ("hp_added", (CalcHPAdded () / 1000).ToString (), ref str, localizationManager);
			}

			if (tType.naturalRegen > 0) {
				AddDescription ("natural_regen", (CalcNaturalRegen () / 1000).ToString (), ref str, localizationManager);
			}
			if (tType.damageAdded > 0) {
				AddDescription ("damage_added", (CalcDamageAdded () / 1000).ToString (), ref str, localizationManager);
			}
			if (tType.nrOfAttacks > 0) {
				AddDescription ("no_of_attacks", CalcNoOfAttacks ().ToString (), ref str, localizationManager);
				// A second, fixed sentence always follows the attack count.
				AddDescription ("no_of_attacks_only_attacking", "", ref str, localizationManager);
			}

			if (tType.unSpawnDelay > 0) {
				AddDescription ("un_spawn_delay_increased", CalcUnSpawnDelay ().ToString (), ref str, localizationManager);
			}

			if (tType.snakeBodiesSpawnMax > 0) {
				AddDescription ("snake_bodies_spawn_max", CalcSnakeBodiesSpawnMax ().ToString (), ref str, localizationManager);
			}
			if (tType.stunImmunityDuration > 0) {
				AddDescription ("stun_immune_duration", CalcStunImmunity ().ToString (), ref str, localizationManager);
			}

			if (tType.hpFactor != 1000) {
				AddDescription ("hp_factor", (CalcThingHPFactor () / 10 - 100).ToString (), ref str, localizationManager);
			}
			if (tType.damageDealFactor != 1000) {
				AddDescription ("damage_deal_factor", (CalcThingDamageDealFactor () / 10 - 100).ToString (), ref str, localizationManager);
			}
			if (tType.damageFactorToMounted != 1000) {
				AddDescription ("damage_factor_to_mounted", (CalcThingDamageFactorToMounted () / 10 - 100).ToString (), ref str, localizationManager);
			}
			if (tType.startingHPFactor != 1000) {
				AddDescription ("starting_hp_factor", (CalcStartingHpFactor () / 10 - 100).ToString (), ref str, localizationManager);
			}

			// The effect id indexes manageContent.abilities. Id 0 and ids at or beyond Count are
			// skipped, and the ability's name is shown in the text.
			if ((int)tType.attackersGainAbilityEffectID > 0 && ((int)tType.attackersGainAbilityEffectID) > 0 && (int)tType.attackersGainAbilityEffectID < general.manageContent.abilities.Count) {
				Ability ab = general.manageContent.abilities [(int)tType.attackersGainAbilityEffectID];
				if (ab != null) {
					AddDescription ("attackers_get_ability_effect", ab.name, ref str, localizationManager);
				}
			}
			if ((int)tType.startAbilityEffect > 0 && ((int)tType.startAbilityEffect) > 0 && (int)tType.startAbilityEffect < general.manageContent.abilities.Count) {
				Ability ab = general.manageContent.abilities [(int)tType.startAbilityEffect];
				if (ab != null) {
					AddDescription ("starts_with_ability_effect", ab.name, ref str, localizationManager);
				}
			}

			break;
		case TokenCategory.recruit:
			RecruitTokenType rType = tokenType.recruitTokenType;
			if (rType.baseThingType != null) {
				// Two values go into the text: the level-scaled recruit count and the name of the
				// recruited thing.
				AddDescription2Tags ("recruits_added", CalcRecruitsCount ().ToString (), rType.baseThingType.name, ref str, localizationManager);
			}
			break;
		default:
			break;
		}

		return str;
	}
			
	#endregion

	#region Calc

	/// <summary>
	/// The base value is scaled by LevelMultiplier: ×1 at level 1, ×3 at level 2 and ×9 at level 3.
	/// </summary>
	public int CalcThingSpeed ()
	{
		return tokenType.thingTokenType.speed * LevelMultiplier ();
	}

	public int CalcThingMovementRange ()
	{
		return tokenType.thingTokenType.movementRange * LevelMultiplier ();
	}

	public int CalcThingPriceChange ()
	{
		return tokenType.thingPriceAdd * LevelMultiplier ();
	}

	public int CalcThingLootReduction ()
	{
		return tokenType.thingTokenType.loots [0] * LevelMultiplier ();
	}

	public long CalcHPAdded ()
	{
		return tokenType.thingTokenType.hpAdded * LevelMultiplier ();
	}

	public int CalcNaturalRegen ()
	{
		return tokenType.thingTokenType.naturalRegen * LevelMultiplier ();
	}

	public long CalcDamageAdded ()
	{
		return tokenType.thingTokenType.damageAdded * LevelMultiplier ();
	}

	public int CalcNoOfAttacks ()
	{
		return tokenType.thingTokenType.nrOfAttacks * LevelMultiplier ();
	}

	public int CalcUnSpawnDelay ()
	{
		return tokenType.thingTokenType.unSpawnDelay * LevelMultiplier ();
	}

	public int CalcSnakeBodiesSpawnMax ()
	{
		return tokenType.thingTokenType.snakeBodiesSpawnMax * LevelMultiplier ();
	}

	public int CalcThingHPFactor ()
	{
		// Only the part of the per-mille factor above or below 1000 is scaled. For example, 1100
		// at level 2 gives 1000 + 100 * 3 = 1300. The same factor at level 1 is unchanged.
		return 1000 + (tokenType.thingTokenType.hpFactor - 1000) * LevelMultiplier ();
	}

	public int CalcThingDamageDealFactor ()
	{
		return 1000 + ((LevelMultiplier () * (tokenType.thingTokenType.damageDealFactor - 1000)));
	}

	public int CalcThingDamageFactorToMounted ()
	{
		return 1000 + ((LevelMultiplier () * (tokenType.thingTokenType.damageFactorToMounted - 1000)));
	}

	public int CalcStartingHpFactor ()
	{
		return 1000 + ((LevelMultiplier () * (tokenType.thingTokenType.startingHPFactor - 1000)));
	}

	public int CalcStunImmunity ()
	{
		return LevelMultiplier () * tokenType.thingTokenType.stunImmunityDuration;
	}


	public int CalcMarketRows ()
	{
		return tokenType.worldTokenType.marketRows * LevelMultiplier ();
	}

	public int CalcMarketColumns ()
	{
		return tokenType.worldTokenType.marketColumns * LevelMultiplier ();
	}

	public int CalcDiscountDurationBonus ()
	{
		return tokenType.worldTokenType.discountDurationBonus * LevelMultiplier ();
	}

	public int CalcReRollPriceFactor ()
	{
		// The factor compounds once per level, with integer division after each step. For example,
		// 900 at level 3 gives 900, then 810, then 729. A factor of 1000 stays at 1000.
		int val = 1000;
		for (int i = 0; i < level; i++) {
			val = val * tokenType.worldTokenType.reRollPriceFactor / 1000;
		}
		return val;
	}

	public int CalcRewardGoldFactor ()
	{
		int val = 1000;
		for (int i = 0; i < level; i++) {
			val = val * tokenType.worldTokenType.rewardGoldFactor / 1000;
		}
		return val;
	}

	public int CalcUnminedGoldBonus ()
	{
		return tokenType.worldTokenType.unMinedGoldBonusPerMine * LevelMultiplier ();
	}

	public int CalcOneRewardPriceFactor ()
	{
		int val = 1000;
		for (int i = 0; i < level; i++) {
			val = val * tokenType.worldTokenType.oneRewardTokenPriceFactor / 1000;
		}
		return val;
	}

	public int CalcRewardOptionsCount ()
	{
		return tokenType.worldTokenType.rewardOptionsCount * LevelMultiplier ();
	}

	public int CalcAiWorldMoveCooldown ()
	{
		return tokenType.worldTokenType.aiWorldMoveCoolDown * LevelMultiplier ();
	}

	public int CalcRecruitsCount ()
	{
		return tokenType.recruitTokenType.count * LevelMultiplier ();
	}



	public int CalcAbilitySplashRadius ()
	{
		// The splash radius grows linearly with level, not by LevelMultiplier.
		return tokenType.abilityTokenType.targetingSplashRadius * level;
	}

	public int CalcRange ()
	{
		// A positive rangeBonusDoesntSquareWithLevel makes range linear. For example, a range of 2
		// at level 3 is 6 when linear and 18 otherwise.
		if (tokenType.abilityTokenType.rangeBonusDoesntSquareWithLevel > 0) {
			return tokenType.abilityTokenType.range * level;
		} else {
			return tokenType.abilityTokenType.range * LevelMultiplier ();
		}
	}

	public int CalcDurationOnTarget ()
	{
		// Duration is linear by default and uses LevelMultiplier only when
		// durationGainIsSquareByLevel is positive, the reverse of CalcRange.
		if (tokenType.abilityTokenType.durationGainIsSquareByLevel > 0) {
			return tokenType.abilityTokenType.durationOnTarget * LevelMultiplier ();
		} else {
			return tokenType.abilityTokenType.durationOnTarget * level;
		}
	}

	public int CalcArrowsCount (Ability a)
	{
		int val = tokenType.abilityTokenType.arrowsCount * LevelMultiplier ();
		// An arrowsCountMaxWithTokens of -1 means no cap. Otherwise the token adds no more arrows
		// than the gap between that cap and the ability's own count from GetMaxArrowsCount(0).
		if (a != null && a.arrowsCountMaxWithTokens != -1) {
			val = Mathf.Clamp (val, 0, a.arrowsCountMaxWithTokens - a.GetMaxArrowsCount (0));
		}
		return val;
	}

	public int CalcCoolDown ()
	{
		return tokenType.abilityTokenType.coolDown * LevelMultiplier ();
	}

	public int CalcNumberOfCastsPerRound ()
	{
		return tokenType.abilityTokenType.numberOfCastsPerRound * LevelMultiplier ();
	}

	public int CalcMultipleCastsDelay ()
	{
		return tokenType.abilityTokenType.multipleCastsDelay * LevelMultiplier ();
	}

	public int CalcMinRange ()
	{
		return tokenType.abilityTokenType.minRange * LevelMultiplier ();
	}

	public int CalcShootAngledArrows ()
	{
		return tokenType.abilityTokenType.shootAngledArrows * LevelMultiplier ();
	}

	public long CalcTargetHpGainInstant ()
	{
		return tokenType.abilityTokenType.targetHPGainInstant * LevelMultiplier ();
	}

	public long CalcTargetDamageInstant ()
	{
		return tokenType.abilityTokenType.targetDamageInstant * LevelMultiplier ();
	}

	public long CalcTargetHpGainPerTurn ()
	{
		return tokenType.abilityTokenType.targetHpGainPerTurn * LevelMultiplier ();
	}

	public long CalcTargetDamagePerTurn ()
	{
		return tokenType.abilityTokenType.targetDamagePerTurn * LevelMultiplier ();
	}

	public long CalcCasterLifeSteals ()
	{
		return tokenType.abilityTokenType.casterLifeSteals * LevelMultiplier ();
	}

	public long CalcCasterLosesHealth ()
	{
		return tokenType.abilityTokenType.casterLosesHealth * LevelMultiplier ();
	}

	public int CalcTargetAmmoGain ()
	{
		return tokenType.abilityTokenType.targetAmmoGain * LevelMultiplier ();
	}

	public int CalcAmmoGainPerBox ()
	{
		return tokenType.abilityTokenType.ammoGainPerBox * LevelMultiplier ();
	}

	public int CalcCastIfNearbyAllyDeathRange ()
	{
		return tokenType.abilityTokenType.castIfNearbyAllyDeathRange * LevelMultiplier ();
	}

	public int CalcTargetDamageTakeFactor ()
	{
		int val = 1000;

		// Factors above 1000 grow linearly: 1200 at level 3 gives 1000 + 3 * 200 = 1600. Factors
		// at or below 1000 compound per level: 800 at level 2 gives 640. The three factor methods
		// below follow the same pattern.
		if (tokenType.abilityTokenType.targetDamageTakeFactor > 1000) {
			val = 1000 + (level * (tokenType.abilityTokenType.targetDamageTakeFactor - 1000));
		} else {
			for (int i = 0; i < level; i++) {
				val = val * tokenType.abilityTokenType.targetDamageTakeFactor / 1000;
			}
		}
		return val;
	}

	public int CalcTargetDamageDealFactor ()
	{
		int val = 1000;

		if (tokenType.abilityTokenType.targetDamageDealFactor > 1000) {
			val = 1000 + (level * (tokenType.abilityTokenType.targetDamageDealFactor - 1000));
		} else {
			for (int i = 0; i < level; i++) {
				val = val * tokenType.abilityTokenType.targetDamageDealFactor / 1000;
			}
		}
		return val;
	}

	public int CalcTargetMovementSpeedAndRangeFactor ()
	{
		int val = 1000;

		if (tokenType.abilityTokenType.targetMovementSpeedAndRangeFactor > 1000) {
			val = 1000 + (level * (tokenType.abilityTokenType.targetMovementSpeedAndRangeFactor - 1000));
		} else {
			for (int i = 0; i < level; i++) {
				val = val * tokenType.abilityTokenType.targetMovementSpeedAndRangeFactor / 1000;
			}
		}
		return val;
	}

	public int CalcTargetHPMaxFactor ()
	{
		int val = 1000;

		if (tokenType.abilityTokenType.targetHpMaxFactor > 1000) {
			val = 1000 + (level * (tokenType.abilityTokenType.targetHpMaxFactor - 1000));
		} else {
			for (int i = 0; i < level; i++) {
				val = val * tokenType.abilityTokenType.targetHpMaxFactor / 1000;
			}
		}
		return val;
	}
	#endregion


	int LevelMultiplier ()
	{
		// Computes 3^(level-1) as a float and floors it. The result is kept between 1 and
		// int.MaxValue / 10, so level 1 yields 1 and very high levels are capped.
		return Mathf.Clamp (Mathf.FloorToInt (Mathf.Pow (3f, level - 1)), 1, int.MaxValue / 10);
	}
}


// Stores data about specific tokens, links to token types
[System.Serializable]
public class TokenData
{
	/// <summary>
	/// This id is copied from the Token, which is separate from tokenTypeId.
	/// </summary>
	public int id;
	public int tokenTypeId;
	public int level;

	/// <summary>
	/// Only the ids and the level are copied. The General is not stored, so building a Token from
	/// this data requires one to be passed in.
	/// </summary>
	public TokenData (Token t)
	{
		id = t.id;
		tokenTypeId = t.tokenType.id;
		level = t.level;
	}

	public string ToStringCustom ()
	{
		// Shows the type id rather than a name, for example "12 (level 3)".
		return tokenTypeId + " (level " + level + ")";
	}
}
