/*
 * Builds the rows of stat text and icons that describe a unit type or a live unit in the UI.
 * GetSpriteAndTextForStatsRow works out the text and icon for one stat and leaves them in
 * lastString and lastSprite. The Check helpers read those two fields at once and only build a row
 * when the text is non-empty. CreateStatsRowsForThing fills two columns for a live thing and
 * records each row in statsRows. ShowThingTypeStats fills one group for a type, picks narrow
 * prefabs when tokens are being assigned, sums the measured row heights and returns the rects laid
 * out. Init must run first because every other method uses the components it caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManageStatsRows : MonoBehaviour{
	/// <summary>
	/// Stat keys passed to GetSpriteAndTextForStatsRow. A key with no case in its switch leaves the
	/// text empty, so no row is built for it.
	/// </summary>
	public enum Stats { 
		id,
		name,
		technicalName,
		description,
		toolTip,
		levelupImprovementText,
		aiValue,
		richnessValue,
		isMobile,
		waterWalkingType,
		groundWalkingType,
		speed,
		resourceType,
		resourceAmountPerHarvest,
		resourceAmountTotal,
		multiBuild,
		pricesList,
		lootsList,
		lootChancesList,
		hp,
		naturalRegen,
		armor,
		damage,
		knockBackDistance,
		coolDown,
		nonFightActivityCoolDown,
		noTargetWorkCooldown,
		range,
		accuracyLack,
		projectileCount,
		unlockRequirementsList,
		level,
		xpForFight,
		xpForFrag,
		xpToNextLevel,
		nextLevelThingType,
		previousLevelThingType,
		bossOnly,
		canCreateDeadThing,
		alwaysForOwner,
		reSpawnDelay,
		applicableTechsList,
		placementRadius,
		speedUpFactor,
		countsAsSkillsInStatistics,
		maxCountToSpawnInCircle,
		maxCountIsNoOfPlayerCircles,
		canSpawnInPlayerStartCircle,
		damageFactorToArmored,
		damageFactorToMounted,
		damageFactorToBuilding,
		levelUpsList,
		relativesList,
		inDLCsList,
		seasonalReqruitStartMonth,
		seasonalReqruitStartDay,
		seasonalReqruitEndMonth,
		seasonalReqruitEndDay,
		abilitiesList,
		manaMax,
		isWorker,
		isHalfTimeWorker,
		isDummy,
		canBeAttacked,
		canAttack,
		isBuilding,
		canBeDeconstructed,
		isWall,
		isFish,
		isDropOff,
		isHarvestable,
		isBuildable,
		isMonster,
		isMounted,
		isSpell,
		workerProfitMultiplier,
		pathFindingPenalty,
		dropOffMultiplier,
		isSplashAttack,
		splashRadius,
		isLineAttack,
		lineAttackRadius,
		splashDealsDamagesAllies,
		healAmount,
		isNecromancer,
		necromancyTargetsList,
		necromancyResult,
		necromancyResultsNr,
		dropsThingType,
		dropsThingAmount,
		fragCreateThingType,
		fragCreateThingAmount,
		poisonDps,
		poisonDuration,
		burnDps,
		burnDuration,
		freezeFactor,
		freezeDuration,
		circleRegenFactor,
		circleCoolDownFactor,
		noTargetSpawnThingTypesList,
		noTargetSpawnConsidersThingsInConnectedCircles,
		noTargetSpawnCount,
		noTargetSpawnCountMaxPerCircle,
		unSpawnDelay,
		aiUnspawnDelayFactor,
		rallyToMeGroupId,
		rallyToMeCoolDown,
		groupId,
		isMysteryBox,
		mysteryBoxRarity,
		transportCapacity,
		altarType,
		ownerIsCircleOwner,
		extraLives,
		extraLivesFromPreviousLevels,
		givesExtraLivesToFragger,
		effectOnFragger,
		effectOnFraggerThingTypesList,
		effectOnFraggerOddsForNotThisList,
		effectOnFraggerParameter1,
		effectOnFraggerParameter2,
		lifeStealFactor,
		canBeHealed,
		beingKnockbackedFactor,
		isThingLauncher,
		putSleepingInitially,
		periodicXpGain,
		targetSleepDuration,
		attackIsLazer,
		passiveIncomesList,
		passiveIncomeCoolDown,
		isWanderingBetweenCircles,
		isWanderingInsideCircle,
		stealFactor,
		poisonDamageFactor,
		fireDamageFactor,
		freezeAplicabilityFactor,
		stun,
		stunChance,
		killingSpawnerKillsAllSpawnedObjects,
		resurrectCoolDown,
		circleProjectilEntranceChance,
		targetArmorReduction,
		magicGatherFactor,
		magicTravelFactor,
		magicTravelSpeedCap,
		circleProfitFactor,
		marketPlaceFactor,
		caravanFactor,
		activeAIRecommendedMaxNrOfThis,
		isDomesticUnitForAI,
		traits,
		sleepingUntil,
		abilityEffects,
		transportingThings,
		survivedUntilGameEnd,
		kills,
		resourcesEarnedEver,
		healedAmount,
		thingsSpawnedCount,
		abilitiesCast,
		arrowsCount,
		buildNearAnyOtherUnitType,
		movementRange,
		goldBounty,
        ignoreProjectiles,
		startAbilityEffect,
        attackersGainAbilityEffectID,
		attackersGainCastableAbility,
		startingHPFactor,
		summonedByThingTypes,
	}
	/// <summary>
	/// Rows built by CreateStatsRow. RemoveStatsRows and ResetStatsRowsAndPool read this list; rows
	/// built by ShowThingTypeStats are not added to it.
	/// </summary>
	public List<StatsRow> statsRows = new List<StatsRow>();
	/// <summary>
	/// Filled by ReturnStatsRowToPool; its objects are destroyed and the list is cleared by
	/// ResetStatsRowsAndPool.
	/// </summary>
	public List<GameObject> statsRowPool = new List<GameObject>();
	/// <summary>
	/// CreateStatsRow always uses the wide prefab; CreateStatsRowForTT uses it only when
	/// lastIsAssignTokens is 0 or less.
	/// </summary>
	public GameObject statsRowPrefab;
	/// <summary>
	/// The narrow prefabs are used in token-assignment mode. The double one is for rows asked for
	/// with doubleRow &gt; 0.
	/// </summary>
	public GameObject statsRowNarrowPrefab;
	public GameObject statsRowNarrowDoublePrefab;
	private General general;
	private ManageUI manageUI;
	private ManageMatch manageMatch;
	private ManageContent manageContent;
	private LocalizationManager localizationManager;
	private ManageHotkeys manageHotkeys;
	/// <summary>
	/// Output slots of GetSpriteAndTextForStatsRow. Callers must read them straight after the call,
	/// before any other stat is computed.
	/// </summary>
	public string lastString;
	public Sprite lastSprite;
	/// <summary>
	/// Set by ShowThingTypeStats and cleared by CreateStatsRowsForThing. It selects the row prefab
	/// and hides the ability-effect rows.
	/// </summary>
	private int lastIsAssignTokens = 0;
	/// <summary>
	/// Layout sizes in pixels, set in Init.
	/// </summary>
	private int pricePartWidth;
	private Vector2 iconLineDimensions;
	private int descriptionLowerPadding;
	private int descriptionLineMaxWidth;
	/// <summary>
	/// Shared list that ShowThingTypeStats clears and returns. A caller that keeps the returned
	/// list sees it cleared and refilled on the next call.
	/// </summary>
	private List<RectTransform> rectTransformList = new List<RectTransform>();
	/// <summary>
	/// Counters reset at the start of each ShowThingTypeStats call. CreateStatsRowForTT adds to
	/// them for each row whose Init reports a new line.
	/// </summary>
	private int newPriceParts;
	private int newIconLines;
	private float iconLinesTotalHeight;
	/// <summary>
	/// Caches sibling components on this GameObject and sets the layout constants.
	/// </summary>
	public void Init(){
		general = GetComponent<General>();
		manageUI = GetComponent<ManageUI>();
		manageMatch = GetComponent<ManageMatch>();
		manageContent = GetComponent<ManageContent>();
		localizationManager = GetComponent<LocalizationManager>();
		manageHotkeys = GetComponent<ManageHotkeys>();
        pricePartWidth = 95;
        iconLineDimensions = new Vector2(350,26);
		descriptionLowerPadding = 5;
		descriptionLineMaxWidth = 450;
	}
	public void RemoveStatsRows(){
		// Walks backwards so indices stay valid if DestroyDetailed takes the row out of statsRows.
		// This loop does not clear the list itself.
		for (int i = statsRows.Count - 1; i >= 0; i--){
			statsRows[i].DestroyDetailed();
		}
		// Sweeps column 1 for StatsRow objects still present after the tracked pass, logs an error
		// if any are found, then destroys them.
		List<StatsRow> statsRowsInPanel = new List<StatsRow>( manageUI.thingStatsColumn1.GetComponentsInChildren<StatsRow>());
		if(statsRowsInPanel.Count > 0){
			Debug2.LogError("Statsrows had not been removed normally");
		}
		for (int i = statsRowsInPanel.Count - 1; i >= 0; i--){
			statsRowsInPanel[i].DestroyDetailed();
		}
		// Same sweep for column 2.
		statsRowsInPanel = new List<StatsRow>( manageUI.thingStatsColumn2.GetComponentsInChildren<StatsRow>());
		if(statsRowsInPanel.Count > 0){
			Debug2.LogError("Statsrows had not been removed normally");
		}
		for (int i = statsRowsInPanel.Count - 1; i >= 0; i--){
			statsRowsInPanel[i].DestroyDetailed();
		}
	}
	/// <summary>
	/// Fills c1 with survival and combat stats and c2 with bounty, economy, status and history
	/// stats. Rows appear in call order, and stats with empty text are skipped. Resetting
	/// lastIsAssignTokens first drops any token-assignment mode left by ShowThingTypeStats.
	/// </summary>
	public void CreateStatsRowsForThing(Thing t, GameObject c1, GameObject c2){
		lastIsAssignTokens = 0;
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.hp);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.naturalRegen);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.armor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.beingKnockbackedFactor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.freezeAplicabilityFactor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.fireDamageFactor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.poisonDamageFactor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.extraLives);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.canBeHealed);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.circleProjectilEntranceChance);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.movementRange);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.damage);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.range);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.arrowsCount);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.isSplashAttack);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.isLineAttack);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.burnDuration);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.damageFactorToMounted);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.freezeDuration);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.lifeStealFactor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.poisonDuration);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.stealFactor);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.stun);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.targetSleepDuration);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.targetArmorReduction);
		CheckToCreateStatsRowForThing(c1,t,t.thingType,Stats.effectOnFragger);
		// From here on, rows go into the second column.
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.goldBounty);
        CheckToCreateStatsRowForThing(c2, t, t.thingType, Stats.ignoreProjectiles);
        CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.startAbilityEffect);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.attackersGainAbilityEffectID);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.attackersGainCastableAbility);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.xpToNextLevel);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.resourceAmountTotal);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.isWorker);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.isDropOff);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.passiveIncomesList);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.circleRegenFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.circleCoolDownFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.caravanFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.circleProfitFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.magicGatherFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.magicTravelFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.marketPlaceFactor);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.noTargetSpawnThingTypesList);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.traits);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.sleepingUntil);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.abilityEffects);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.transportingThings);
		CheckToCreateStatsRowForThing(c2,t,t.thingType,Stats.kills);
	}
	/// <summary>
	/// The text is worked out from thing.thingType, not ttype, so thing must be non-null. ttype is
	/// only passed on to the row's Init.
	/// </summary>
	private void CheckToCreateStatsRowForThing(GameObject parentObject, Thing thing, ThingType ttype, Stats type){
		GetSpriteAndTextForStatsRow(type, thing, thing.thingType);
		string s = lastString;
		Sprite sprite = lastSprite;
		// Empty text means the stat does not apply to this thing.
		if(s != ""){
			CreateStatsRow(parentObject, thing, ttype, type, s, sprite);
		}
	}
	/// <summary>
	/// Instantiates the wide prefab at the origin, parents it to the column, records it in
	/// statsRows, and lets StatsRow.Init fill it from the thing, type and stat.
	/// </summary>
	public StatsRow CreateStatsRow(GameObject parentObject, Thing thing, ThingType ttype, Stats type, string str, Sprite sprite){
		GameObject newStatsRowGameObject = Instantiate (statsRowPrefab, Vector2.zero, Quaternion.identity) as GameObject;
		newStatsRowGameObject.transform.SetParent (parentObject.transform);
		StatsRow statsRow = newStatsRowGameObject.GetComponent<StatsRow>();
		statsRows.Add(statsRow);
		statsRow.Init(thing, ttype, type);
		return statsRow;
	}
	/// <summary>
	/// Destroys both tracked rows and pooled objects and empties both lists. Unity's Destroy only
	/// takes effect at the end of the frame.
	/// </summary>
	public void ResetStatsRowsAndPool(){
		for (int i = statsRows.Count - 1; i >= 0; i--){
			Destroy(statsRows[i].gameObject);
		}
		statsRows.Clear();
		for (int i = statsRowPool.Count - 1; i >= 0; i--){
			Destroy (statsRowPool[i]);
		}
		statsRowPool.Clear();
	}
	/// <summary>
	/// Deactivates the object and adds it to the pool. It is not removed from statsRows.
	/// </summary>
	public void ReturnStatsRowToPool(GameObject statsRowGameObject){
		statsRowPool.Add(statsRowGameObject);
		statsRowGameObject.SetActive(false);
	}
	/// <summary>
	/// Returns its result through lastString and lastSprite. Most game values are fixed-point with
	/// 1000 per unit, so hp 25000 shows as 25. The dictionary indexer throws if a localization key
	/// is missing. Cases that dereference tt without checking it need a non-null type.
	/// </summary>
	public void GetSpriteAndTextForStatsRow(Stats type, Thing t, ThingType tt){
		Sprite sprite = null;
		string text = "";
		Dictionary<string,string> dictionary = general.localizationManager.dictionary;
		switch(type){
		// Shows the first price entry, and adds the minimum-reached note when it is at or below
		// general.minCreaturePrice.
		case Stats.pricesList:
			if(tt != null){
				sprite = manageContent.iconGold;
				text = dictionary["other_price_followed_by_resource_amounts"] + ": " + tt.prices[0];
				if(tt.prices[0] <= general.minCreaturePrice){
					text = text + " ("+ dictionary["other_minimum_reached"]+ ")";
				}
			}
			break;
		// Joins the summoner names with commas, for example "A, B". With an empty list the heading
		// alone is still non-empty, so a row is still built.
		case Stats.summonedByThingTypes:
			if(tt != null){
				text = dictionary["other_summoned_by_followed_by_list_of_creatures"] + ": ";
				for(int i = 0; i < tt.summonedByBaseThingTypes.Count; i++){
					ThingType summonTT = tt.summonedByBaseThingTypes[i];
					text += summonTT.name;
					if(i < tt.summonedByBaseThingTypes.Count - 1){
						text += ", ";
					}
				}
			}
			break;
		// Live thing: current and max hp, each rounded up, so hp 12300 with hpMax 40000 gives "13
		// / 40". Type only: integer division truncates instead.
		case Stats.hp:
			if(tt.canBeAttacked == 1){
				sprite = manageContent.iconHp;
				if(t){
					text = Mathf.CeilToInt((float)t.hp/1000f).ToString() + " / " + Mathf.CeilToInt((float)t.hpMax/1000f).ToString();
					if(t.unSpawnDelay > 0){
						text = text + "<color=#ff6c6c>, "+ dictionary["stats_degrades_in_seconds"] + " " + t.unSpawnDelay + "</color>";
					}
				}else{
					text = (tt.hp/1000).ToString();
					if(tt.unSpawnDelay > 0){
						if(t){
							text = text + "<color=#ff6c6c>, "+ dictionary["stats_degrades_in_seconds"] + " " + t.unSpawnDelay + "</color>";
						}else{
							text = text + "<color=#ff6c6c>, "+ dictionary["stats_degrades_in_seconds"] + " " +  tt.unSpawnDelay + "</color>";
						}
					}
				}
				// startingHPFactor is per-mille: 750 gives "75%", and 1000 (full hp) adds nothing.
				if(tt.canBeAttacked == 1 && tt.startingHPFactor != 1000){
					text = text + "<color=#" + manageUI.colorRedUIHex + ">, " + localizationManager.RTags1(dictionary["stats_starting_hp_factor"], (tt.startingHPFactor/10) + "%") + "</color>";
				}
			}
			break;
		case Stats.naturalRegen:
			// Only shown when regen is above the baseline in defineThingTypes. The display value
			// is truncated by integer division by 1000.
			if(tt.canBeAttacked == 1 && tt.naturalRegen > manageContent.defineThingTypes.baselineHealthRegen){
				sprite = manageContent.iconRegen;
				text = text + "<color=#"+manageUI.colorHappyGreenHex + ">" + dictionary["stats_natural_regen"] + ": " + (tt.naturalRegen/1000).ToString() + "</color>";
			}
			break;
		case Stats.damage:
			if(tt.canAttack == 1){
				sprite = manageContent.iconDamage;
				// Shows attack count times per-hit damage as a float, for example damage 1500 with
				// 3 attacks gives "3 x 1.5". A live thing's difference from its type is appended,
				// integer-divided by 1000.
				text = tt.nrOfAttacks.ToString() + " x " + ((float)tt.damage/1000f).ToString();
				if(t){
					if(t.damage > tt.damage){
						text = text + " <color=#7fcf20>+" + ((t.damage - tt.damage)/1000) + "</color>";
					}
					if(t.damage < tt.damage){
						text = text + " <color=#7fcf20>" + ((t.damage - tt.damage)/1000) + "</color>";
					}
				}
			}
			break;
		case Stats.damageFactorToMounted:
			// Factor 1000 is neutral; 1500 gives (1500 - 1000) / 10 = "+50%".
			if(tt.canAttack > 0 && tt.damageFactorToMounted != 1000){
				sprite = manageContent.iconDamageMounted;
				text = "<color=#7fcf20> +"+localizationManager.RTags1(dictionary["stats_damage_to_mounted_units"],((tt.damageFactorToMounted - 1000)/10) + "%")+"</color>";
			}
			break;
		case Stats.damageFactorToBuilding:
			if(tt.canAttack > 0 &&  tt.damageFactorToBuilding != 1000){
				sprite = manageContent.iconDamageBuilding;
				text = "<color=#7fcf20> +"+localizationManager.RTags1(dictionary["stats_damage_to_building"],((tt.damageFactorToBuilding - 1000)/10) + "%")+" </color>";
			}
			break;
		case Stats.passiveIncomesList:
			// Only when the game mode has no overworld. The first passive income is scaled
			// per-mille by the owner's handicap, or else the local player's: income 20 with factor
			// 1500 gives 30. The multiplication comes before the integer division.
			if(general.gameMode.hasOverWorld <= 0){
				int passiveIncome = tt.passiveIncomes[0];
				if(t != null){
					passiveIncome = passiveIncome * t.player.handicapFactor / 1000;
				}else if(general.locallyControlledPlayer != null){
					passiveIncome = passiveIncome * general.locallyControlledPlayer.handicapFactor / 1000;
				}
				if(passiveIncome>0){
					sprite = manageContent.resourceTypes[0].icon;
					text += localizationManager.RTags1(dictionary["stats_passive_income1"], passiveIncome + "");
				}
			}
			break;
		case Stats.abilitiesList:
			// An empty string from ManageContent means no abilities, so no row.
			string tempText = manageContent.GetAbilitiesString(t, tt);
			if(tempText != ""){
				sprite = manageContent.iconAbility;
				text = tempText;
			}
			break;
		case Stats.goldBounty:
			// Bounty is the first loot entry, scaled per-mille by the local player's handicap when
			// one exists.
			if(tt != null && tt.loots[0] > 0){
				sprite = manageContent.resourceTypes[0].icon;
				int goldBounty = tt.loots[0];
				if(general.locallyControlledPlayer != null){
					goldBounty = tt.loots[0]*general.locallyControlledPlayer.handicapFactor/1000;
				}
				text = localizationManager.RTags1(dictionary["stats_gold_bounty"], goldBounty + "");
			}
			break;
		case Stats.ignoreProjectiles:
			if(tt != null && tt.ignoreProjectiles > 0){
				text = "<color=#" + manageUI.colorHappyGreenHex + ">" + localizationManager.dictionary["stats_ignores_projectiles"] + "</color>";
			}
			break;
		case Stats.startAbilityEffect:
			// The range check keeps the index inside manageContent.abilities. An id of 0 is
			// treated as none.
			if(tt != null && tt.startAbilityEffectID > 0 && tt.startAbilityEffectID < manageContent.abilities.Count){
				Ability a = manageContent.abilities[tt.startAbilityEffectID];
				if(a != null){
					sprite = a.iconSprite;
					text = localizationManager.RTags1(dictionary["stats_start_ability_effect"],a.name + "");
				}
			}
			break;
		case Stats.attackersGainAbilityEffectID:
			if(tt != null && tt.attackersGainAbilityEffectID > 0 && tt.attackersGainAbilityEffectID < manageContent.abilities.Count){
				Ability a = manageContent.abilities[tt.attackersGainAbilityEffectID];
				if(a != null){
					sprite = a.iconSprite;
					// Short-circuit evaluation means a.baseAbility is only read when a is not
					// itself a base ability.
					if(a.isBaseAbility > 0 || a.baseAbility.id == 50){
						text = dictionary["stats_give_ammo_explanation_basic"];
					}else{
						text = localizationManager.RTags1(dictionary["stats_attackers_gain_ability_effect"], a.name + "");
					}
					text = "<color=#" + manageUI.colorHappyGreenHex + ">" + text + "</color>";
				}
			}
			break;
		case Stats.kills:
			// Needs a live thing with a stat recorder. ShowThingTypeStats passes a null thing, so
			// this row never appears there.
			if(t && t.statRecorder != null && t.statRecorder.kills > 0){
				sprite = manageContent.iconKills;
				text = dictionary["stats_kills"] + ": " + t.statRecorder.kills;
			}
			break;
		case Stats.resourcesEarnedEver:
			if(t && t.statRecorder != null && t.statRecorder.resourcesEarnedEver > 0){
				text = dictionary["stats_resources_earned_ever"] + ": " + t.statRecorder.resourcesEarnedEver;
			}
			break;
		case Stats.healedAmount:
			if(t && t.statRecorder != null && t.statRecorder.healedAmount > 0){
				// Healing is stored per-mille and shown in whole units.
				text = dictionary["stats_healed_ever_amount"] + ": " + t.statRecorder.healedAmount/1000;
			}
			break;
		case Stats.buildNearAnyOtherUnitType:
			// Dereferences tt without a null check.
			if(tt.buildNearAnyOtherUnitType > 0){
				text = "<color=#7fcf20>" + dictionary["stats_build_near_any_unit"] +"</color>";
			}
			break;
		case Stats.movementRange:
			// Only mobile types get this row; the range is truncated to whole units.
			if(tt.isMobile > 0){
				sprite = manageContent.iconMovementRange;
				text = (tt.movementRange/1000).ToString();
			}
			break;
		}
		// Text can be non-empty while sprite stays null, for example for ignoreProjectiles or
		// resourcesEarnedEver.
		lastString = text;
		lastSprite = sprite;
	}
	/// <summary>
	/// Destroys the rows under the group, sets the title, then builds the type's rows in a fixed
	/// order. The returned list holds the title rect, then the rect of each row whose Init reported
	/// a new line. isAssignTokens &gt; 0 selects narrow prefabs and drops the ability-effect rows.
	/// </summary>
	public List<RectTransform> ShowThingTypeStats(ThingType tt, Transform iconLinesGroupTransform, Text titleText, int isAssignTokens, int showAbilities = 1, int showHotkey = 1, Token token = null){
		rectTransformList.Clear();
		lastIsAssignTokens = isAssignTokens;
		// Destroy is deferred, so the old rows stay in the hierarchy until the end of the frame.
		RemoveOldStatsRows(iconLinesGroupTransform);
		string titleString = tt.name;
		if(showHotkey > 0){
			KeyCode keyCodeForThingTypeHotkey = manageHotkeys.GetHotkeyForThingType(tt);
			// KeyCode 0 is KeyCode.None, so a type with no bound hotkey gets no suffix.
			if(keyCodeForThingTypeHotkey != 0){
				titleString += " ("+ keyCodeForThingTypeHotkey + ")";
			}
		}
		// A recruit token replaces the whole title, hotkey included, with its recruit-count text.
		if(token != null && token.tokenType.recruitTokenType != null ){
			titleString = localizationManager.RTags2(localizationManager.dictionary["tokens_description_recruits_added"], token.CalcRecruitsCount() + "",tt.name);
		}
		titleText.text = titleString;
		RectTransform titleTextRectTransform = titleText.rectTransform;
		rectTransformList.Add(titleTextRectTransform);
		iconLinesTotalHeight = 0;
		newIconLines = 0;
		// A summoned type shows its summoners instead of a price. A type used as king shows
		// neither.
		if(tt.summonedByBaseThingTypes.Count > 0){
			CheckToCreateStatsRowForTT(Stats.summonedByThingTypes,iconLinesGroupTransform, tt,1);
		}else if(tt.isUsedAsKingThingType <= 0){
			CheckToCreateStatsRowForTT(Stats.pricesList,iconLinesGroupTransform, tt,0);
		}
		CheckToCreateStatsRowForTT(Stats.hp,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.naturalRegen,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.armor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.beingKnockbackedFactor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.freezeAplicabilityFactor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.fireDamageFactor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.poisonDamageFactor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.extraLives,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.canBeHealed,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.circleProjectilEntranceChance,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.movementRange,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.damage,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.range,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.arrowsCount,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.isSplashAttack,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.isLineAttack,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.burnDuration,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.damageFactorToMounted,iconLinesGroupTransform, tt,1);
		CheckToCreateStatsRowForTT(Stats.freezeDuration,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.lifeStealFactor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.poisonDuration,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.stealFactor,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.stun,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.targetSleepDuration,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.targetArmorReduction,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.effectOnFragger,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.resourceAmountTotal,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.isWorker,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.passiveIncomesList,iconLinesGroupTransform, tt);
		CheckToCreateStatsRowForTT(Stats.buildNearAnyOtherUnitType,iconLinesGroupTransform, tt,1);
        CheckToCreateStatsRowForTT(Stats.ignoreProjectiles,iconLinesGroupTransform, tt,1);
        // Left out in token-assignment mode.
        if(lastIsAssignTokens <= 0){
			CheckToCreateStatsRowForTT(Stats.startAbilityEffect,iconLinesGroupTransform, tt);
			CheckToCreateStatsRowForTT(Stats.attackersGainAbilityEffectID,iconLinesGroupTransform, tt);
		}
		CheckToCreateStatsRowForTT(Stats.attackersGainCastableAbility,iconLinesGroupTransform, tt);
		// Callers can turn off the abilities row with showAbilities 0.
		if(showAbilities > 0){
			CheckToCreateStatsRowForTT(Stats.abilitiesList,iconLinesGroupTransform, tt);
		}
		return rectTransformList;
	}
	/// <summary>
	/// A null thing means only type data is used, so stats that need a live unit come out empty.
	/// </summary>
	private void CheckToCreateStatsRowForTT(Stats type, Transform iconLinesGroupTransform, ThingType tt, int doubleRow = 0){
		GetSpriteAndTextForStatsRow(type, null, tt);
		string s = lastString;
		Sprite sprite = lastSprite;
		if(s != ""){
			CreateStatsRowForTT(type, iconLinesGroupTransform, tt, doubleRow);
		}
	}
	/// <summary>
	/// Picks the wide prefab outside token mode; otherwise picks the narrow or narrow-double prefab
	/// from doubleRow.
	/// </summary>
	private void CreateStatsRowForTT(Stats type, Transform iconLinesGroupTransform, ThingType tt, int doubleRow = 0){
		GameObject statsRowGameObject;
		if(lastIsAssignTokens <= 0){
			statsRowGameObject = Instantiate (statsRowPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
		}else{
			if(doubleRow <= 0){
				statsRowGameObject = Instantiate (statsRowNarrowPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			}else{
				statsRowGameObject = Instantiate (statsRowNarrowDoublePrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			}
		}
		statsRowGameObject.transform.SetParent (iconLinesGroupTransform);
		StatsRow statsRow = statsRowGameObject.GetComponent<StatsRow>();
		// Init returns a positive value when the row produced a line. Only those rows are counted,
		// measured and returned.
		int newLineCreated = statsRow.Init(null, tt, type);
		
		if(newLineCreated > 0){
			newIconLines ++;
			TextGenerator textGenerator = new TextGenerator ();
			TextGenerationSettings generationSettings = statsRow.text.GetGenerationSettings (statsRow.text.rectTransform.rect.size);
			// The preferred text height is truncated to int, then divided by the canvas scale
			// factor: 52 pixels at scale 2 adds 26.
			float height = (int)textGenerator.GetPreferredHeight(statsRow.text.text, generationSettings) / manageUI.canvasScaler.scaleFactor;
			iconLinesTotalHeight += height;
			RectTransform rectTransform = statsRowGameObject.GetComponent<RectTransform>();
			if(rectTransform != null){
				rectTransformList.Add(rectTransform);
			}
		}
	}
	/// <summary>
	/// Destroys every active StatsRow under the transform. The local list hides the statsRows field
	/// and does not change it.
	/// </summary>
	private void RemoveOldStatsRows(Transform contentTransform){
		List<StatsRow> statsRows = new List<StatsRow>( contentTransform.gameObject.GetComponentsInChildren<StatsRow>());
		foreach(StatsRow s in statsRows){
			Destroy (s.gameObject);
		}
	}
}
