/*
 * Builds the ability tooltips. For a chosen ability it clears a tooltip's content object and fills
 * it with one row per stat that applies. Each row carries a localized text, an optional icon and a
 * highlight flag that is set when the value differs from the ability's base version.
 * CreateRowsWhereApplicable walks a fixed list of AbilityStats in order, and for each one
 * CheckToCreateAbilityStatsRowForAbility asks GetSpriteAndTextForStatsRow to compute the row into
 * the shared lastString, lastSprite and lastHighLightRow fields, creating a row prefab only when
 * the text is non-empty. Init must run first, since it caches the managers and the three tooltip
 * components; each Show method re-arms a short timer that Update counts down, hiding all three
 * tooltips once it runs out, and a separate method rebuilds the list of active ability effects on
 * a thing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a General component on the same GameObject, which Init reads through GetComponent.
/// </summary>
public class AbilityStatsUI : MonoBehaviour
{
    /// <summary>
    /// Prefab for a normal row, counted as 1 height unit by CheckToCreateAbilityStatsRowForAbility.
    /// </summary>
    public GameObject abilityStatsRowPref;
    /// <summary>
    /// Prefab used whenever doubleRow is above zero; counted as 3 height units, which
    /// ShowAbilityToolTipTokenAssigning turns into pixels.
    /// </summary>
    public GameObject abilityStatsRowDoubleHeightPref;
    /// <summary>
    /// Each of the three tooltip objects is activated by its own Show method, but
    /// HideAbilityToolTip deactivates all three together. Init only logs an error when one is not
    /// assigned in the scene.
    /// </summary>
    public GameObject abilityToolTipBattleGameObject;
    public GameObject abilityToolTipForEffectsGameObject;
    public GameObject abilityToolTipOtherGameObject;

    /// <summary>
    /// Components fetched from the three objects above in Init; each is refreshed with the ability
    /// and owns the content object whose children are the rows.
    /// </summary>
    AbilityToolTip abilityToolTipBattle;
    AbilityToolTip abilityToolTipOther;
    AbilityToolTip abilityToolTipForEffects;

    /// <summary>
    /// Output fields of GetSpriteAndTextForStatsRow, read right afterwards by
    /// CheckToCreateAbilityStatsRowForAbility. They are reset at the start of every call, so they
    /// only ever hold the result for the most recent stat.
    /// </summary>
    Sprite lastSprite;
    string lastString;

    /// <summary>
    /// Set to 1 when the shown ability's value for the stat differs from its baseAbility value, and
    /// passed to the row so the row can be highlighted.
    /// </summary>
    int lastHighLightRow;

    float hideToolTipTimer; //keeps the tooltip up for a short time after the pointer leaves it
    /// <summary>
    /// Sentinel meaning no countdown is running; Update does nothing while the timer equals it.
    /// </summary>
    float hideToolTipTimerOffValue;
    /// <summary>
    /// Seconds a tooltip survives without another Show call.
    /// </summary>
    float toolTipDuration;

    /// <summary>
    /// Reset to 0 by CreateRowsWhereApplicable and raised to 1 by the effect stats, so the
    /// durationOnTarget row, checked late in the list, appears only when an earlier row in the same
    /// pass has a lasting effect.
    /// </summary>
    int sayAbilityDuration; //That is, if we say the duration anywhere, we will always say it, and its in order from left to right, so effects wont interfere

    /// <summary>
    /// Icons assigned in the inspector and picked per stat by GetSpriteAndTextForStatsRow; a stat
    /// whose case sets no icon produces a row with a null sprite.
    /// </summary>
    public Sprite stunSprite;
    public Sprite targetDamageTakeMoreSprite;
    public Sprite targetDamageTakeLessSprite;
    public Sprite stargetDamageDealMoreSprite;
    public Sprite stargetDamageDealLessSprite;
    public Sprite targetMovementMoreSprite;
    public Sprite targetMovementLessSprite;
    public Sprite targetHpGainInstantSprite;
    public Sprite casterGainsHealthSprite;
    public Sprite casterLosesHealthSprite;
    public Sprite targetHPGainperTurnSprite;
    public Sprite targetDamageInstant;
    public Sprite targetDamagePerTurnSprite;
    public Sprite gainGoldSprite;
    public Sprite angledArrowsSprite;
    public Sprite durationSprite;
    public Sprite splashRadiusSprite;
    public Sprite catapultTypeProjectileSprite;
    /// <summary>
    /// Prefab and parent used by ShowAbilityEffectsForThing for the per-thing effect list.
    /// </summary>
    public GameObject abilityEffectUIPrefab;
    public GameObject abilityEffectsContainer;

    /// <summary>
    /// References cached by Init from the General component; every row method relies on them.
    /// </summary>
    General general;
    ManageContent mg;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    Dictionary<string, string> dict;

    /// <summary>
    /// Must run before any Show or row method, all of which use the references cached here.
    /// </summary>
    public void Init()
    {
        // General must sit on this same GameObject; without it the next line fails.
        general = GetComponent<General>();
        mg = general.manageContent;
        manageUI = general.manageUI;
        localizationManager = general.localizationManager;
        dict = localizationManager.dictionary;

        // A missing object is only logged here, so the failure surfaces later when the matching
        // Show method touches it.
        if (abilityToolTipBattleGameObject != null)
        {
            abilityToolTipBattle = abilityToolTipBattleGameObject.GetComponent<AbilityToolTip>();
        }
        else
        {
            Debug.LogError("Scene must include abilityToolTipBattle game object");
        }
        if (abilityToolTipOtherGameObject != null)
        {
            abilityToolTipOther = abilityToolTipOtherGameObject.GetComponent<AbilityToolTip>();
        }
        else
        {
            Debug.LogError("Scene must include abilityToolTipOther game object");
        }
        if (abilityToolTipForEffectsGameObject != null)
        {
            abilityToolTipForEffects = abilityToolTipForEffectsGameObject.GetComponent<AbilityToolTip>();
        }
        else
        {
            Debug.LogError("Scene must include abilityToolTipForEffects game object");
        }

        // The sentinel lies far outside any real countdown. Because hideToolTipTimer starts at 0,
        // which differs from it, the first Update after Init hides all three tooltips and then
        // parks the timer at the sentinel.
        hideToolTipTimerOffValue = -999999;
        // At 60 frames per second this is about three frames, so a tooltip disappears almost at
        // once after its Show method stops being called.
        toolTipDuration = 0.05f;
    }

    /// <summary>
    /// Before Init both the timer and the sentinel are 0, so nothing happens until Init has run.
    /// </summary>
    void Update()
    {
        if (hideToolTipTimer != hideToolTipTimerOffValue)
        {
            // Counts down by frame time; once it reaches zero or below, it hides the tooltips once
            // and stops.
            if (hideToolTipTimer > 0)
            {
                hideToolTipTimer -= Time.deltaTime;
            }
            else
            {
                // Parking at the sentinel before hiding keeps HideAbilityToolTip from being called
                // again on later frames.
                hideToolTipTimer = hideToolTipTimerOffValue;
                HideAbilityToolTip();
            }
        }
    }

    /// <summary>
    /// uiIndex is passed through to Refresh, while the other Show methods pass -1. Each call
    /// rebuilds the rows and re-arms the hide timer.
    /// </summary>
    public void ShowAbilityToolTipBattle(Ability a, int uiIndex)
    {
        abilityToolTipBattleGameObject.SetActive(true);
        // Refresh runs before the old rows are removed and the new ones added.
        abilityToolTipBattle.Refresh(a, uiIndex, general);

        // Unity defers Destroy to the end of the frame, so the old rows still exist while the new
        // ones are added after them; they are gone by the next frame.
        foreach (Transform t in abilityToolTipBattle.content.transform)
        {
            Destroy(t.gameObject);
        }

        // The returned height is ignored here; only the token-assigning tooltip uses it for
        // placement.
        CreateRowsWhereApplicable(a, abilityToolTipBattle.content);
        // Re-arming on every call keeps the tooltip visible for as long as the caller keeps
        // calling this method.
        hideToolTipTimer = toolTipDuration;
    }

    /// <summary>
    /// Shows the tooltip for an effect already applied to a thing, passing the effect along so the
    /// duration row can show its current duration next to the full one.
    /// </summary>
    public void ShowAbilityToolTipAbilityEffect(AbilityEffect ae)
    {
        abilityToolTipForEffectsGameObject.SetActive(true);
        abilityToolTipForEffects.Refresh(ae.ability, -1, general);

        foreach (Transform t in abilityToolTipForEffects.content.transform)
        {
            Destroy(t.gameObject);
        }

        // Passing ae affects only the durationOnTarget stat; all other stats are computed from
        // ae.ability alone.
        CreateRowsWhereApplicable(ae.ability, abilityToolTipForEffects.content, ae);
        hideToolTipTimer = toolTipDuration;
    }

    /// <summary>
    /// x and y are screen positions. The tooltip is moved only after its rows are built, because
    /// the vertical offset depends on how many rows were created.
    /// </summary>
    public void ShowAbilityToolTipTokenAssigning(float x, float y, Ability a)
    {
        abilityToolTipOtherGameObject.SetActive(true);
        abilityToolTipOther.Refresh(a, -1, general);

        foreach (Transform t in abilityToolTipOther.content.transform)
        {
            Destroy(t.gameObject);
        }

        // Height in units: 1 per single row and 3 per double row.
        float requiredContentSize = CreateRowsWhereApplicable(a, abilityToolTipOther.content);
        hideToolTipTimer = toolTipDuration;

        // Pixel width of the tooltip and pixel height per height unit, used only for clamping.
        float width = 250;
        float height = 22;

        // Keeps 250 px of tooltip on screen to the right; for example, x = 1900 on a 1920-wide
        // screen becomes 1670.
        float clampedX = Mathf.Clamp(x, 0, Screen.width - width);
        // Raises the point by the content height and clamps it between 200 and the screen top. For
        // example, y = 100 with 4 units gives 100 + 88 = 188, which is clamped up to 200.
        float clampedY = Mathf.Clamp(y + requiredContentSize * height, 200, Screen.height);

        // Keeps the current z so only the on-screen position changes.
        var go = new Vector3(clampedX, clampedY, abilityToolTipOtherGameObject.transform.position.z);
        var deltaMovement = go - abilityToolTipOtherGameObject.transform.position;
        // Translate with one argument moves along the object's own axes, so the object lands on
        // the clamped point only while it is not rotated.
        abilityToolTipOtherGameObject.transform.Translate(deltaMovement);
    }

    /// <summary>
    /// The order of the calls below sets the row order in the tooltip and matters for the duration
    /// row. It returns the summed height units of all created rows; for example, two single rows
    /// and one double row give 1 + 1 + 3 = 5.
    /// </summary>
    float CreateRowsWhereApplicable(Ability a, GameObject o, AbilityEffect ae = null)
    {
        float extraHeight = 0;

        // Reset for each tooltip so a duration flag from a previously shown ability cannot carry
        // over.
        sayAbilityDuration = 0;

        // The fourth argument picks the prefab: any value above 0, including the 2 used for
        // arrowsCount, selects the double-height row.
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.summonBaseThingTypeID, 1);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.summonMineTypeID, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.applyToMeleeAttackTargets, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.casterGainsGold, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.casterGainsHealth, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.casterLosesHealth, 1);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.castIfNearbyAllyDeathRange, 1);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.dodgeArrowsChance, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.fly, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.isRooted, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.jumpOver, 1);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.makeTargetInvisible, 1);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.removeAbilityEffectID, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.removeNegativeBuffsFromTarget, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.removePositiveBuffsFromTarget, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.shootAngledArrows, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.stunTarget, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetDamageDealFactor, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetDamageInstant, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetDamagePerTurn, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetDamageTakeFactor, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetHostileThings, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetHPGainInstant, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetHpGainPerTurn, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetHpMaxFactor, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetingSplashRadius, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetLootFactor, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetMovementSpeedAndRangeFactor, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetSkipTurn, 1);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.catapultTypeProjectile, 0);

        // Placed after the stats above that can raise sayAbilityDuration, so it sees their flags;
        // moving it earlier in the list would suppress the duration row.
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.durationOnTarget, 0, ae);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.numberOfCastsPerRound, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetMayBeKing, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetMayBeZombie, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetsMayBeWalls, 0);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.arrowSpeed, 0);
        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.arrowsCount, 2);

        extraHeight += CheckToCreateAbilityStatsRowForAbility(a, o, AbilityStats.targetImmuneToStunAndFear, 0);

        return extraHeight;
    }

    /// <summary>
    /// Hides all three regardless of which one is open; Update calls this when the timer runs out.
    /// </summary>
    public void HideAbilityToolTip()
    {
        abilityToolTipBattleGameObject.SetActive(false);
        abilityToolTipOtherGameObject.SetActive(false);
        abilityToolTipForEffectsGameObject.SetActive(false);
    }

    // Helper functions
    public float CheckToCreateAbilityStatsRowForAbility(Ability a, GameObject content, AbilityStats type, int doubleRow = 0, AbilityEffect ae = null)
    {
        // Results come back through the shared last fields rather than a return value, so they
        // must be read before any other call to GetSpriteAndTextForStatsRow.
        GetSpriteAndTextForStatsRow(a, type, ae);
        string l = lastString;
        Sprite s = lastSprite;

        // Empty text means the stat does not apply, so no row is created and 0 is returned. A case
        // that sets only a sprite or highlight with empty text is dropped the same way.
        if (l != "")
        {
            GameObject go;
            // Height units: 1 for a normal row and 3 for a double-height row.
            float extraHeight = 1;

            if (doubleRow > 0)
            {
                go = Instantiate(abilityStatsRowDoubleHeightPref, content.transform);
                extraHeight = 3;

            }
            else
            {
                go = Instantiate(abilityStatsRowPref, content.transform);
            }
            AbilityStatsRow asr = go.GetComponent<AbilityStatsRow>();

            // Changed values are highlighted only while the tokens menu is open; otherwise every
            // row is drawn unhighlighted.
            if (general.tokenAssigningUI.tokensMenu.activeSelf == false)
            {
                lastHighLightRow = 0;
            }

            // Reads the fields directly; l and s hold the same values.
            asr.Init(lastString, lastSprite, lastHighLightRow);
            return extraHeight;
        }

        return 0;
    }

    /// <summary>
    /// Computes the text, icon and highlight flag for one stat of one ability and stores them in
    /// lastString, lastSprite and lastHighLightRow. Many cases also set sayAbilityDuration, which
    /// the later durationOnTarget case reads. Factors are stored per mille with 1000 as neutral,
    /// while health and damage are stored in thousandths and shown after division by 1000.
    /// </summary>
    public void GetSpriteAndTextForStatsRow(Ability a, AbilityStats type, AbilityEffect ae = null)
    {
        // Reset first so early returns and cases that do not apply leave an empty result, which
        // becomes no row.
        lastString = "";
        lastSprite = null;
        lastHighLightRow = 0;

        // A null ability yields no row for any stat.
        if (a == null)
        {
            return;
        }
        // Base abilities are rejected because most cases compare against a.baseAbility to set the
        // highlight.
        if (a.isBaseAbility > 0)
        {
            Debug.LogError("Baseabilities not supported because we compare stats with baseability");
            return;
        }

        Sprite sprite = null;
        string text = "";


        // Dictionary indexing throws KeyNotFoundException for a missing key, so every key used
        // below must exist in the loaded localization.
        Dictionary<string, string> td = general.localizationManager.dictionary;

        switch (type)
        {
            case AbilityStats.summonBaseThingTypeID:
                // Zero means no summon. The id indexes mg.thingTypes, and out-of-range ids give no
                // row.
                if (a.summonBaseThingTypeID > 0)
                {
                    int typeID = (int)a.summonBaseThingTypeID;
                    if (typeID >= 0 && typeID < mg.thingTypes.Count)
                    {
                        ThingType tt = mg.thingTypes[typeID];
                        // The thing type's own description is used as the text instead of a
                        // localized template; a thing type without a description gives no row.
                        if (tt != null && tt.description != null && tt.description != "")
                        {
                            text = tt.description;
                            sprite = tt.spriteSizeFixedForUI;
                        }
                    }
                }
                break;
            case AbilityStats.summonMineTypeID:
                if (a.summonMineTypeID > 0)
                {
                    int typeID = (int)a.summonMineTypeID;
                    // Same bounds pattern as above, using mg.mineTypes; the mine's name goes into
                    // the template.
                    if (typeID >= 0 && typeID < mg.mineTypes.Count)
                    {
                        MineType mt = mg.mineTypes[typeID];
                        if (mt != null)
                        {
                            text = localizationManager.RTags1(td["ability_effects_summons_x"], mt.name);
                            sprite = mt.sprite;
                        }
                    }
                }
                break;
            case AbilityStats.castIfNearbyAllyDeathRange:
                if (a.castIfNearbyAllyDeathRange > 0)
                {
                    // Converts the range from world units to cells with a minimum of 1. A range of
                    // three cell sizes shows 3, and anything under one cell still shows 1.
                    text = localizationManager.RTags1(td["ability_effects_triggers_on_ally_death"], Mathf.Max(1, a.castIfNearbyAllyDeathRange / general.cellSize).ToString());

                    // Compared against baseAbility to flag a changed value; most cases below
                    // repeat this check for their own field.
                    if (a.baseAbility.castIfNearbyAllyDeathRange != a.castIfNearbyAllyDeathRange)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.applyToMeleeAttackTargets:
                if (a.applyToMeleeAttackTargets > 0)
                {
                    text = td["ability_effects_apply_on_melee_attacks"];

                    if (a.baseAbility.applyToMeleeAttackTargets != a.applyToMeleeAttackTargets)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.stunTarget:
                if (a.stunTarget > 0)
                {
                    sayAbilityDuration = 1;

                    // Wrapped in a rich-text color tag that uses the red hex string from ManageUI.
                    text = "<color=#" + manageUI.colorRedUIHex + ">" + td["ability_effects_stuns_target"] + "</color>";
                    sprite = stunSprite;

                    if (a.baseAbility.stunTarget != a.stunTarget)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.targetDamageTakeFactor:
                // The factor is per mille, with 1000 meaning unchanged. Below 1000 the target
                // takes less damage and above 1000 it takes more; the text shows the difference as
                // a percent.
                if (a.targetDamageTakeFactor != 1000)
                {
                    if (a.targetDamageTakeFactor < 1000)
                    {
                        sayAbilityDuration = 1;

                        if (a.targetAlwaysSelf > 0)
                        {
                            // For example, a factor of 750 gives (1000 - 750) / 10 = 25, shown as
                            // 25%. The self template is chosen when the ability always targets its
                            // caster.
                            text = localizationManager.RTags1(td["ability_effects_protects_self_1"], ((1000 - (a.targetDamageTakeFactor)) / 10).ToString() + "%");
                        }
                        else
                        {
                            text = localizationManager.RTags1(td["ability_effects_protects_1"], ((1000 - (a.targetDamageTakeFactor)) / 10).ToString() + "%");
                        }
                        sprite = targetDamageTakeLessSprite;
                    }
                    if (a.targetDamageTakeFactor > 1000)
                    {
                        sayAbilityDuration = 1;

                        if (a.targetAlwaysSelf > 0)
                        {
                            // For example, 1200 gives (1200 - 1000) / 10 = 20%.
                            text = localizationManager.RTags1(td["ability_effects_extra_damage_to_self"], ((a.targetDamageTakeFactor - 1000) / 10).ToString() + "%");
                        }
                        else
                        {
                            text = localizationManager.RTags1(td["ability_effects_extra_damage_to"], ((a.targetDamageTakeFactor - 1000) / 10).ToString() + "%");
                        }
                        sprite = targetDamageTakeMoreSprite;
                    }

                    // A single highlight check covers both directions.
                    if (a.baseAbility.targetDamageTakeFactor != a.targetDamageTakeFactor)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.targetDamageDealFactor:
                if (a.targetDamageDealFactor != 1000)
                {
                    // Any factor other than 1000 makes the duration row eligible, whether damage
                    // is raised or lowered.
                    sayAbilityDuration = 1;

                    // Above 1000 shows the gain; for example, 1300 gives 30%. Below 1000, the
                    // reduce template receives a signed value, so 800 gives (800 - 1000) / 10 =
                    // -20, shown as -20%, and that branch has no self variant.
                    if (a.targetDamageDealFactor > 1000)
                    {
                        if (a.targetAlwaysSelf > 0)
                        {
                            text = localizationManager.RTags1(td["ability_effects_change_damage_self_1"], ((a.targetDamageDealFactor - 1000) / 10).ToString() + "%");
                        }
                        else
                        {
                            text = localizationManager.RTags1(td["ability_effects_change_damage_1"], ((a.targetDamageDealFactor - 1000) / 10).ToString() + "%");
                        }
                        sprite = stargetDamageDealMoreSprite;
                    }
                    else
                    {
                        //It s less
                        text = localizationManager.RTags1(td["ability_effects_reduce_damage_1"], (((a.targetDamageDealFactor) - 1000) / 10).ToString() + "%");
                        sprite = stargetDamageDealLessSprite;
                    }

                    if (a.baseAbility.targetDamageDealFactor != a.targetDamageDealFactor)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.jumpOver:
                if (a.jumpOver > 0)
                {
                    text = td["ability_effects_jump_over_things"];

                    if (a.baseAbility.jumpOver != a.jumpOver)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.fly:
                // Fly has no baseAbility check, so a changed fly value is never highlighted.
                if (a.fly > 0)
                {
                    text = td["ability_effects_fly"];
                }

                break;
            case AbilityStats.targetSkipTurn:
                if (a.targetSkipTurn > 0)
                {
                    // Fear row; drawn with the double-height prefab because
                    // CreateRowsWhereApplicable passes 1 for targetSkipTurn.
                    text = td["ability_effects_fear"] + " (" + td["ability_effects_fear_2"] + "))";

                    if (a.baseAbility.targetSkipTurn != a.targetSkipTurn)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.catapultTypeProjectile:
                if (a.catapultTypeProjectile > 0)
                {
                    text = td["ability_effects_catapult_type_projectile"];
                    sprite = catapultTypeProjectileSprite;

                    if (a.baseAbility.catapultTypeProjectile != a.catapultTypeProjectile)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.targetMovementSpeedAndRangeFactor:
                // Same per mille scheme: 800 reads as 20% slower and 1250 as 25% faster.
                if (a.targetMovementSpeedAndRangeFactor != 1000)
                {
                    if (a.targetMovementSpeedAndRangeFactor < 1000)
                    {
                        sayAbilityDuration = 1;

                        text = localizationManager.RTags1(td["ability_effects_move_slower_1"], ((1000 - (a.targetMovementSpeedAndRangeFactor)) / 10).ToString() + "%");
                        sprite = targetMovementLessSprite;
                    }
                    if (a.targetMovementSpeedAndRangeFactor > 1000)
                    {
                        sayAbilityDuration = 1;

                        text = localizationManager.RTags1(td["ability_effects_move_faster"], ((a.targetMovementSpeedAndRangeFactor - 1000) / 10).ToString() + "%");
                        sprite = targetMovementMoreSprite;
                    }

                    if (a.baseAbility.targetMovementSpeedAndRangeFactor != a.targetMovementSpeedAndRangeFactor)
                    {
                        lastHighLightRow = 1;
                    }
                }

                break;
            case AbilityStats.targetHPGainInstant:
                // Healing is stored in thousandths; for example, 5000 displays as 5.
                if (a.targetHPGainInstant > 0)
                {
                    sprite = targetHpGainInstantSprite;
                    if (a.baseAbility.targetHPGainInstant != a.targetHPGainInstant)
                    {
                        lastHighLightRow = 1;
                    }

                    // Uses long arithmetic, so the divisions below truncate. A base of 5000 and a
                    // current value of 7500 show "5 + 2", since 2500 / 1000 is 2.
                    long baseEffect = a.baseAbility.targetHPGainInstant;
                    long baseEffectDelta = a.targetHPGainInstant - baseEffect;


                    // The split "base + bonus" form is used only when the value differs from the
                    // base and the base is non-zero; otherwise the whole value is shown alone.
                    if (a.baseAbility.targetHPGainInstant != a.targetHPGainInstant && baseEffect != 0)
                    {
                        if (a.targetAlwaysSelf > 0)
                        {
                            text = localizationManager.RTags1(td["ability_effects_heals_insta_self_1"], ((baseEffect / 1000)).ToString() + " + " + ((baseEffectDelta / 1000)));
                        }
                        else
                        {
                            text = localizationManager.RTags1(td["ability_effects_heals_insta_1"], ((baseEffect / 1000)).ToString() + " + " + ((baseEffectDelta / 1000)));
                        }
                    }
                    else
                    {
                        if (a.targetAlwaysSelf > 0)
                        {
                            text = localizationManager.RTags1(td["ability_effects_heals_insta_self_1"], ((a.targetHPGainInstant / 1000)).ToString());
                        }
                        else
                        {
                            text = localizationManager.RTags1(td["ability_effects_heals_insta_1"], ((a.targetHPGainInstant / 1000)).ToString());
                        }
                    }
                }
                break;
            case AbilityStats.casterGainsHealth:
                if (a.casterGainsHealth > 0)
                {
                    // For example, 3000 shows as "+3".
                    text = localizationManager.RTags1(td["ability_effects_caster_gains_health"], "+" + (a.casterGainsHealth / 1000).ToString());
                    sprite = casterGainsHealthSprite;

                    if (a.baseAbility.casterGainsHealth != a.casterGainsHealth)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.casterLosesHealth:
                if (a.casterLosesHealth > 0)
                {
                    // The health-loss part is wrapped in red and followed by an uncolored note
                    // from a second key.
                    text = "<color=#" + manageUI.colorRedUIHex + ">" + localizationManager.RTags1(td["ability_effects_caster_loses_health"], (a.casterLosesHealth / 1000).ToString()) + "</color>" + ", " + td["ability_effects_caster_cant_die_from_casting"];
                    sprite = casterLosesHealthSprite;

                    if (a.baseAbility.casterLosesHealth != a.casterLosesHealth)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.targetHpGainPerTurn:
                if (a.targetHpGainPerTurn > 0)
                {
                    sayAbilityDuration = 1;

                    // Per-turn healing in thousandths with a plus sign; for example, 4000 shows
                    // "+4".
                    text = localizationManager.RTags1(td["ability_effects_heals_per_turn"], "+" + (a.targetHpGainPerTurn / 1000).ToString());
                    sprite = targetHPGainperTurnSprite;

                    if (a.baseAbility.targetHpGainPerTurn != a.targetHpGainPerTurn)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.targetHpMaxFactor:
                if (a.targetHpMaxFactor != 1000)
                {
                    if (a.targetHpMaxFactor > 1000)
                    {
                        sayAbilityDuration = 1;

                        // Divides by 10f, so fractional percents survive: 1255 gives +25.5, and
                        // 900 gives 10 for the decrease.
                        text = localizationManager.RTags1(td["ability_effects_max_hp_factor_increase"], "+" + (((a.targetHpMaxFactor - 1000) / 10f).ToString()));
                    }
                    if (a.targetHpMaxFactor < 1000)
                    {
                        sayAbilityDuration = 1;

                        text = localizationManager.RTags1(td["ability_effects_max_hp_factor_decrease"], (((1000 - (a.targetHpMaxFactor)) / 10f).ToString()));
                    }

                    if (a.baseAbility.targetHpMaxFactor != a.targetHpMaxFactor)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.isRooted:
                if (a.isRooted > 0)
                {
                    sayAbilityDuration = 1;
                    // Shown in red, and it makes the duration row eligible.
                    text = "<color=#" + manageUI.colorRedUIHex + ">" + td["ability_effects_immobilize"] + "</color>";

                    if (a.baseAbility.isRooted != a.isRooted)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.removeAbilityEffectID:
                // The id indexes mg.abilities; the text names the cancelled ability and the row
                // uses its icon.
                if (a.removeAbilityEffectID != 0 && a.removeAbilityEffectID > 0 && (int)a.removeAbilityEffectID < mg.abilities.Count)
                {
                    Ability removedAbility = mg.abilities[(int)a.removeAbilityEffectID];
                    if (removedAbility != null)
                    {
                        text = localizationManager.RTags1(td["ability_effects_cancel_another_ability"], removedAbility.name);
                        sprite = removedAbility.iconSprite;
                    }
                }
                break;
            case AbilityStats.targetDamageInstant:
                if (a.targetDamageInstant > 0)
                {
                    sprite = targetDamageInstant;

                    long baseEffect = a.baseAbility.targetDamageInstant;
                    long baseEffectDelta = a.targetDamageInstant - baseEffect;


                    // Here the highlight and the split form share one condition; a changed value
                    // whose base is 0 shows the whole value alone.
                    if (a.baseAbility.targetDamageInstant != a.targetDamageInstant)
                    {
                        lastHighLightRow = 1;

                        if (baseEffect != 0)
                        {
                            text = localizationManager.RTags1(td["ability_effects_damages_insta_1"], ((baseEffect / 1000)).ToString() + " + " + ((baseEffectDelta / 1000)));
                        }
                        else
                        {
                            text = localizationManager.RTags1(td["ability_effects_damages_insta_1"], ((a.targetDamageInstant / 1000)).ToString());
                        }
                    }
                    else
                    {
                        text = localizationManager.RTags1(td["ability_effects_damages_insta_1"], ((a.targetDamageInstant / 1000)).ToString());
                    }
                }
                break;
            case AbilityStats.targetDamagePerTurn:
                if (a.targetDamagePerTurn > 0)
                {
                    sayAbilityDuration = 1;

                    // Per-turn damage in thousandths with a plus sign; for example, 2000 shows
                    // "+2".
                    text = localizationManager.RTags1(td["ability_effects_damages_per_turn_1"], "+" + (a.targetDamagePerTurn / 1000).ToString());
                    sprite = targetDamagePerTurnSprite;

                    if (a.baseAbility.targetDamagePerTurn != a.targetDamagePerTurn)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.removeNegativeBuffsFromTarget:
                if (a.removeNegativeBuffsFromTarget > 0)
                {
                    text = td["ability_effects_removes_all_negative_ability_effects"];

                    if (a.baseAbility.removeNegativeBuffsFromTarget != a.removeNegativeBuffsFromTarget)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.removePositiveBuffsFromTarget:
                if (a.removePositiveBuffsFromTarget > 0)
                {
                    text = td["ability_effects_removes_all_positive_ability_effects"];

                    if (a.baseAbility.removePositiveBuffsFromTarget != a.removePositiveBuffsFromTarget)
                    {
                        lastHighLightRow = 1;
                    }
                            
                }
                break;
            case AbilityStats.casterGainsGold:
                if (a.casterGainsGold > 0)
                {
                    // Gold is scaled by the player's handicapFactor per mille with integer math,
                    // so 7 gold at 1500 gives 7 * 1500 / 1000 = 10. Without a player the unscaled
                    // value is used, and an error is logged in the editor only.
                    int gold = a.casterGainsGold;
                    
                    if (a.isBaseAbility <= 0)
                    {
                        if (a.player != null)
                        {
                            gold = gold * a.player.handicapFactor / 1000;
                        }
                        else
                        {
                            if (Application.isEditor)
                            {
                                Debug.LogError("Player null, cant refresh ability tooltip with handicap for: " + a.technicalName + " " + a.id);
                            }
                        }
                    }

                    // Scaling can reduce small amounts to zero (1 gold at 500 gives 0), and then
                    // no row is shown.
                    if (gold > 0)
                    {
                        text = localizationManager.RTags1(td["ability_effects_caster_gains_gold"], "+" + gold.ToString());
                        sprite = gainGoldSprite;

                        // The highlight compares the unscaled values, so the handicap alone never
                        // causes a highlight.
                        if (a.baseAbility.casterGainsGold != a.casterGainsGold)
                        {
                            lastHighLightRow = 1;
                        }
                    }
                }

                break;
            case AbilityStats.dodgeArrowsChance:
                if (a.dodgeArrowsChance > 0)
                {
                            // Per mille chance; for example, 250 shows 25%.
                            text  = localizationManager.RTags1(td["ability_effects_dodge_arrows_chance"], (a.dodgeArrowsChance / 10).ToString() + "%"); 

                    if (a.baseAbility.dodgeArrowsChance != a.dodgeArrowsChance)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.targetLootFactor:
                // Both zero and 1000 mean no row. For example, 1500 shows "+50%", and the bonus
                // cap is appended to the same row when it is above zero.
                if (a.targetLootFactor != 1000 && a.targetLootFactor > 0)
                {
                    sayAbilityDuration = 1;
                            
                    string s = localizationManager.RTags1(td["ability_effects_target_loot_multiplier_increase"], "+" + ((a.targetLootFactor - 1000) / 10).ToString() + "%");
                    if (a.targetExtraLootCap > 0)
                    {
                        s += ", " + localizationManager.RTags1(td["ability_effects_target_loot_bonus_cap"], "+" + a.targetExtraLootCap.ToString());
                    }
                    text = s;

                    if (a.baseAbility.targetLootFactor != a.targetLootFactor)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.makeTargetInvisible:
                if (a.makeTargetInvisible > 0)
                {
                    sayAbilityDuration = 1;
                    // Three localized parts joined into one row, which is drawn double height
                    // because CreateRowsWhereApplicable passes 1 for this stat.
                    text = localizationManager.dictionary["ability_effects_invisible"] + ", " + localizationManager.dictionary["ability_effects_invisible_cancelling_explanation"] + ",  (" + localizationManager.dictionary["ability_effects_invisible_cancelling_explanation_2"] + ")";

                    if (a.baseAbility.makeTargetInvisible != a.makeTargetInvisible)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.shootAngledArrows:
                if (a.shootAngledArrows > 0)
                {
                    // The count is shown as stored, without scaling.
                    text = localizationManager.RTags1(td["ability_effects_shoot_angled_arrows"], a.shootAngledArrows.ToString());
                    sprite = angledArrowsSprite;

                    if (a.baseAbility.shootAngledArrows != a.shootAngledArrows)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.durationOnTarget:
                // Shown only when an earlier stat in the same pass set sayAbilityDuration, so an
                // ability with a duration value but no lasting effect row shows none.
                if (a.durationOnTarget > 0 && sayAbilityDuration > 0)
                {
                    sprite = durationSprite;

                    // Without an applied effect only the full duration is shown; with one,
                    // ae.duration and the full duration both go into the two-argument template.
                    if (ae == null)
                    {
                        text = localizationManager.RTags1(td["ability_effects_effect_duration_on_target"], a.durationOnTarget.ToString());
                    }
                    else
                    {
                                text = localizationManager.RTags2(td["ability_effects_effect_duration_on_target_current"], ae.duration.ToString(), a.durationOnTarget.ToString());
                    }
                    if (a.baseAbility.durationOnTarget != a.durationOnTarget)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.numberOfCastsPerRound:
                // When the count can be chosen, the row always shows it. Otherwise only counts
                // above 1 get a row, so a single cast shows nothing.
                if (a.chooseNumberOfCastsPerRound > 0)
                {
                    text = localizationManager.RTags1(td["ability_effects_choose_number_of_casts"], a.numberOfCastsPerRound.ToString());

                    if (a.baseAbility.chooseNumberOfCastsPerRound != a.chooseNumberOfCastsPerRound)
                    {
                        lastHighLightRow = 1;
                    }
                }
                else
                {
                    if (a.numberOfCastsPerRound > 1)
                    {
                        text = localizationManager.RTags1(td["ability_effects_number_of_casts_per_round"], a.numberOfCastsPerRound.ToString());

                        if (a.baseAbility.numberOfCastsPerRound != a.numberOfCastsPerRound)
                        {
                            lastHighLightRow = 1;
                        }
                    }
                }
                break;
            case AbilityStats.targetingSplashRadius:
                // Counts as area of effect once the radius reaches half a cell; with a cellSize of
                // 100, a radius of 50 qualifies and 49 does not.
                if (a.targetingSplashRadius >= general.cellSize / 2)
                {
                            text = td["ability_targeting_is_aoe"];
                    sprite = splashRadiusSprite;

                    if (a.baseAbility.targetingSplashRadius != a.targetingSplashRadius)
                    {
                        lastHighLightRow = 1;
                    }
                }
                break;
            case AbilityStats.targetHostileThings:
                // Only abilities dealing instant damage get a targeting row here. Friendly-only
                // gets plain text and friendly-and-hostile gets red text, while hostile-only
                // leaves the text empty and so creates no row. The highlight follows the damage
                // value, not the targeting flags.
                if (a.targetDamageInstant > 0)
                {
                    if (a.targetHostileThings <= 0 && a.targetOurThingsAndAllies > 0)
                    {
                        text = td["ability_targeting_friendly_only"];
                    }

                    if (a.targetHostileThings > 0 && a.targetOurThingsAndAllies > 0)
                    {
                        text = "<color=#" + manageUI.colorRedUIHex + ">" + td["ability_targeting_friendly_and_hostile"] + "</color>";
                    }

                    if (a.baseAbility.targetDamageInstant != a.targetDamageInstant)
                    {
                        lastHighLightRow = 1;
                    }

                }
                break;
            case AbilityStats.targetsMayBeWalls:
                // Combines the wall and snake-body restrictions into one row, joined with ", "
                // when both apply.
                if (a.targetsMayBeWalls <= 0)
                {
                    text = td["ability_targeting_no_walls"];
                }

                if (a.targetsMayBeSnakeBody <= 0)
                {
                    if (text != "")
                    {
                        text += ", ";
                    }
                    text += td["ability_targeting_no_snake_body"];
                }

                break;
            case AbilityStats.targetMayBeKing:
                // These targeting rows appear when the target kind is forbidden, not when it is
                // allowed.
                if (a.targetMayBeKing <= 0)
                {
                    text = td["ability_targeting_no_king"];
                }
                break;
            case AbilityStats.targetMayBeZombie:
                if (a.targetMayBeZombie <= 0)
                {
                    text = td["ability_effects_cant_target_zombies"];
                }
                break;
            case AbilityStats.arrowSpeed:
                // An arrow speed of -1 with no movement towards the target is shown as an instant
                // projectile in the UI green.
                if (a.arrowSpeed == -1 && a.moveTowardsTargetPos <= 0)
                {
                    text = "<color=#" + manageUI.colorHappyGreenHex + ">" + td["stats_instant_projectile"] + "</color>";
                }
                break;
            case AbilityStats.arrowsCount:
                // Shown only in game modes with an overworld, when a token cap is set and while
                // the tokens menu is open; it shows GetMaxArrowsCount(0) against the cap.
                if (general.gameMode.hasOverWorld > 0 && a.arrowsCountMaxWithTokens > 0 && general.tokenAssigningUI.tokensMenu.activeSelf)
                {
                    text = localizationManager.RTags2(td["stats_ability_casts_capped"], a.GetMaxArrowsCount(0).ToString(), a.arrowsCountMaxWithTokens.ToString());
                }
                break;
            case AbilityStats.targetImmuneToStunAndFear:
                        // Sets the duration flag and the highlight but leaves the text empty, so
                        // CheckToCreateAbilityStatsRowForAbility creates no row for this stat.
                        sayAbilityDuration = 1;

                        if (a.baseAbility.targetImmuneToStunAndFear != a.targetImmuneToStunAndFear)
                        {
                            lastHighLightRow = 1;
                        }

                break;
            default:
                // Any AbilityStats value without a case only logs and yields no row.
                Debug.LogError("Stats not handled: " + type.ToString() + " abiltity: " + a.technicalName);
                break;
        }

        // lastHighLightRow was written directly inside the cases, while sprite and text are
        // published here together.
        lastSprite = sprite;
        lastString = text;

    }

    /// <summary>
    /// Rebuilds the effect list for one thing. Old entries are destroyed, deferred to the end of
    /// the frame, and one AbilityEffectUI is created per entry of t.abilityEffects in list order.
    /// </summary>
    public void ShowAbilityEffectsForThing(Thing t)
    {
        foreach (Transform child in abilityEffectsContainer.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (AbilityEffect ae in t.abilityEffects)
        {
            GameObject go = Instantiate(abilityEffectUIPrefab, abilityEffectsContainer.transform);
            AbilityEffectUI aes = go.GetComponent<AbilityEffectUI>();
            // Each entry is initialized with its effect and the shared General reference.
            aes.Init(ae, general);
            
        }

    }
}
