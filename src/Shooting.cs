/*
 * Runs one unit's ranged abilities in battle: it tracks remaining arrows and cooldowns per
 * ability, draws the aiming and ordered-target lines with splash previews, and fires the casts.
 * InitForBattle has to run first, because it caches the manager components and sets the flag that
 * Update checks. RestoreRetries sets how many casts are left this round, SetTargetPosAndAbility
 * sets the target and ability, and each CustomUpdate call from outside fires one cast through
 * CustomUpdateShoot once the delay has passed, until no retries remain. The two projectile-walk
 * methods step along a flight path to test it for blocking things or to find the first thing hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shooting : MonoBehaviour
{
    /// <summary>
    /// Remaining uses per ability. A missing key reads as 0 through GetAbilityArrowsCount, and each
    /// cast in CustomUpdateShoot takes one off.
    /// </summary>
    public Dictionary<Ability, int> abilityArrowsCount = new Dictionary<Ability, int>();
    /// <summary>
    /// Rounds each ability must still wait. It is set to the ability's coolDown on every cast and
    /// lowered by one in EndOfActionphase; a missing key reads as 0.
    /// </summary>
    public Dictionary<Ability, int> abilityCoolDowns = new Dictionary<Ability, int>();

    /// <summary>
    /// Summon previews created in ShowTargetingEffects and removed by ClearThingPlaceHolders.
    /// </summary>
    private List<ThingPlaceHolder> thingPlaceHolders = new List<ThingPlaceHolder>();
    /// <summary>
    /// Applied target in ×1000 world units. Null means there is nothing to shoot at, which
    /// CustomUpdate checks first.
    /// </summary>
    private V2Int targetPos;
    /// <summary>
    /// Mouse aim point, recomputed in every UpdateTargetLines call and pulled inside the ability's
    /// range.
    /// </summary>
    public V2Int choosingPos;
    private GameObject choosingLineObject;
    private GameObject decidedLineObject;
    private MovementLine decidedLine;
    private MovementLine choosingLine;
    public SplashRangeShower splashRangeChoosing;
    public SplashRangeShower splashRangeDecided;

    // public variables
    public Thing thing;
    /// <summary>
    /// Casts left this round. RestoreRetries sets it, each cast lowers it by one, and a cast that
    /// can't go ahead sets it to 0.
    /// </summary>
    public int retries;
    /// <summary>
    /// Countdown between casts in net.dTime units; each cast sets it to multipleCastsDelay.
    /// </summary>
    private int retryTimer;

    public Ability appliedAbility;

    private GameObject abilityIconObject;
    public SpriteRenderer abilityIconSpriteRenderer;
    public GameObject setTargetEffect;

    // other scripts
    ThingAnimations thingAnimations;
    ThingOrders thingOrders;

    /// <summary>
    /// Gate for Update: it is above 0 only between InitForBattle and UnInitForBattle, because
    /// Update needs the references that InitForBattle caches.
    /// </summary>
    private int initForBattleDone = 0;
    // prefabs
    public GameObject shootingLineDecidedPref;
    public GameObject shootingLineChoosingPref;
    public GameObject splashRangedDecidedPref;
    public GameObject splashRangeChoosingPref;
    public GameObject abilityIconObjectPref;
    // programmatic
    General general;
    ManageMatch manageMatch;
    ManageContent manageContent;
    ManageMovement manageMovement;
    ManageUI manageUI;
    Net net;
    ManagePhases managePhases;
    ManageOrders manageOrders;
    ManageSound manageSound;
    ManagePopups managePopups;

    /// <summary>
    /// Caches the manager's components and this object's sibling components, then resets the
    /// per-battle counts. It also hides both splash previews and clears any old target, then raises
    /// the gate and draws the icon and lines once so the view is right before the first Update.
    /// </summary>
    public void InitForBattle()
    {
        thing = GetComponent<Thing>();
        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
        manageMatch = managerObject.GetComponent<ManageMatch>();
        manageContent = managerObject.GetComponent<ManageContent>();
        net = managerObject.GetComponent<Net>();
        manageUI = managerObject.GetComponent<ManageUI>();
        manageMovement = managerObject.GetComponent<ManageMovement>();
        managePhases = managerObject.GetComponent<ManagePhases>();
        manageOrders = managerObject.GetComponent<ManageOrders>();
        manageSound = managerObject.GetComponent<ManageSound>();
        managePopups = managerObject.GetComponent<ManagePopups>();

        thingAnimations = GetComponent<ThingAnimations>();
        thingOrders = GetComponent<ThingOrders>();
        abilityArrowsCount.Clear();
        abilityCoolDowns.Clear();
        splashRangeChoosing.UpdateWithTargetPoint(null, 0);
        splashRangeDecided.UpdateWithTargetPoint(null, 0);
        // ClearTarget calls thing.SetLocalOrderingAbility, so thing has to be assigned above
        // before this call.
        ClearTarget();
        initForBattleDone = 1;
        UpdateAbilityIcon();
        UpdateTargetLines();
    }
    public void UnInitForBattle()
    {
        initForBattleDone = 0;
    }

    void Update()
    {
        // Skips everything before InitForBattle, after UnInitForBattle, and while the match is
        // paused.
        if (initForBattleDone <= 0 || manageMatch.isPaused > 0)
        {
            return;
        }
        if (thing.thingType.abilities.Count > 0)
        {
            UpdateAbilityIcon();
            UpdateTargetLines();
            if (general.managePhases.phase == Phase.giveOrders)
            {
                // Works as a flag: the loop stops at the first shoot order whose ability summons,
                // so the value is only ever 0 or 1.
                int somethingSummonin = 0;
                for (int i = 0; i < thing.thingOrders.newOrders.Count; i++)
                {
                    Order o = thing.thingOrders.newOrders[i];
                    if (o != null && o.orderType == OrderType.Shoot)
                    {
                        Ability orderedAbility = general.manageContent.defineAbilities.GetAbilityFromId(o.i2);
                        if (orderedAbility != null && (int)orderedAbility.summonBaseThingTypeID > 0)
                        {
                            somethingSummonin++;
                            break;
                        }
                    }

                }
                if (somethingSummonin <= 0)
                {
                    // remove placeHolders on orders phase when shooting a summon is not ordered now
                    ClearThingPlaceHolders();
                }
            }
        }
    }
    /// <summary>
    /// Draws two lines for this thing: the decided line to where it has been ordered to shoot, and
    /// the choosing line that follows the mouse while the local player aims. Each line is shown
    /// only when its conditions hold. A splash circle goes with a line when the ability splashes
    /// wider than half a cell and is not a line pattern.
    /// </summary>
    private void UpdateTargetLines()
    {
        if (managePopups.PopupExists() > 0)
        {
            // nothing should be changed if there is a popup, jsut wait until there isn't a popup
            return;
        }
        //show either the current abilitylines or lines for the future abilities
        Ability showingAbility = thing.localOrderingAbility;
        // For another player's thing outside the action phase, the ability comes from its first
        // shoot order in newOrders instead of from the local ordering ability.
        if (thing.player != general.locallyControlledPlayer)
        {
            if (managePhases.IsActionPhaseOrSubSet() > 0)
            {
                showingAbility = thing.localOrderingAbility;
            }
            else
            {
                showingAbility = thing.thingOrders.GetFirstShootingOrderAbilityFromOrderList(thingOrders.newOrders);
            }
        }
        // shooting decided
        V2Int shootingDecidedPosV2Int = null;
        // same for all dectided
        LineMode decidedLineMode = LineMode.noMidPoint;
        if (showingAbility != null)
        {
            if (showingAbility.moveTowardsTargetPos > 0)
            {
                decidedLineMode = LineMode.midPoint;
            }
        }
        // Aim range defaults to melee range. In ability mode it becomes the ability's range and
        // minRange, and LimitShootingByRange pulls choosingPos into that band measured from
        // thing.currentPos.
        int showRange = general.meleeRange;
        int showMinRange = 0;
        if (thing.orderingMode == OrderingMode.ability && thing.GetLocalOrderingAbility() != null)
        {
            showRange = thing.GetLocalOrderingAbility().range;
            showMinRange = thing.GetLocalOrderingAbility().minRange;
        }
        // the first point comes only from mouse.
        choosingPos = new V2Int(manageUI.mouseWorldPosGrid1000.x, manageUI.mouseWorldPosGrid1000.y);
        // always then check if the range is inside normal range
        manageMovement.LimitShootingByRange(thing.currentPos, ref choosingPos, showRange, showMinRange);
        // then shooting decided and lines if mine
        bool thisIsMine = thing.player == general.locallyControlledPlayer;
        if (thisIsMine)
        {
            // Only set for the local player's own thing. For others shootingDecidedPosV2Int stays
            // null, and the splash call further down receives null.
            Order shootOrder = thingOrders.GetFirstShootingOrderFromNewOrders();
            if (shootOrder != null)
            {
                shootingDecidedPosV2Int = new V2Int(shootOrder.xTimesK, shootOrder.yTimesK);
            }
        }
        bool iSeeThisToo = thingOrders.LocalPlayerCanSeeMyOrders() > 0;
        if (iSeeThisToo)
        {
            ShowOrCreateDecidedLine();
            // During the action phase the decided line points at the applied targetPos; at other
            // times it is built from every Shoot order in newOrders.
            if (managePhases.IsActionPhaseOrSubSet() > 0)
            {
                decidedLine.UpdateWithTarget(thing.currentPos, targetPos, showingAbility, decidedLineMode, thing.player, null); ;
                if (showingAbility != null)
                {
                    // The integer half cell is the threshold: with cellSize 1000 the radius must
                    // be above 500 for a circle to show.
                    if (showingAbility.targetingSplashRadius > general.cellSize / 2 && showingAbility.isLinePattern <= 0)
                    {
                        splashRangeDecided.UpdateWithTargetPoint(targetPos, showingAbility.targetingSplashRadius);
                    }
                }
            }
            else
            {
                decidedLine.UpdateWithMultipleTargets(thing.currentPos, thing.movement.gridPos, thing.thingOrders.newOrders, OrderType.Shoot, decidedLineMode, thing.player, thing.movement);
                if (showingAbility != null)
                {
                    if (showingAbility.targetingSplashRadius > general.cellSize / 2 && showingAbility.isLinePattern <= 0)
                    {
                        splashRangeDecided.UpdateWithTargetPoint(shootingDecidedPosV2Int, showingAbility.targetingSplashRadius);
                    }
                    else
                    {
                        splashRangeDecided.UpdateWithTargetPoint(null, 0);
                    }
                }
                else
                {
                    splashRangeDecided.UpdateWithTargetPoint(null, 0);
                }
            }
        }
        else
        {
            HideDecidedLine();
            splashRangeDecided.UpdateWithTargetPoint(null, 0);
        }

        // The choosing line appears only for the local player's selected thing in ability mode
        // during giveOrders; in every other case the line and its splash are hidden.
        if (thing.orderingMode == OrderingMode.ability && thing.player == general.locallyControlledPlayer && thing.selectedStatus > 0 && managePhases.phase == Phase.giveOrders)
        {
            ShowOrCreateChoosingLine();
            choosingLine.UpdateWithTarget(thing.currentPos, this.choosingPos, showingAbility, decidedLineMode, thing.player, null);
            if (showingAbility != null)
            {
                if (showingAbility.targetingSplashRadius > general.cellSize / 2 && showingAbility.isLinePattern <= 0)
                {
                    splashRangeChoosing.UpdateWithTargetPoint(choosingPos, showingAbility.targetingSplashRadius);
                }
            }
        }
        else
        {
            HideChoosingLine();
            splashRangeChoosing.UpdateWithTargetPoint(null, 0);
        }
    }
    /// <summary>
    /// Creates the line under the visual group on first use and only reactivates it afterwards.
    /// InitIfNotDone gets a label built from the type name and permaId.
    /// </summary>
    private void ShowOrCreateChoosingLine()
    {
        if (choosingLineObject == null)
        {
            choosingLineObject = Instantiate(shootingLineChoosingPref, thing.visualGroup.transform);
            choosingLine = choosingLineObject.GetComponent<MovementLine>();
        }
        else
        {
            choosingLineObject.SetActive(true);
        }
        choosingLine.InitIfNotDone(thing.thingType.technicalName + " permaid: " + thing.permaId.ToString() + " shooting choosing");
    }
    private void HideChoosingLine()
    {
        if (choosingLineObject)
        {
            choosingLine.Hide();
            choosingLineObject.SetActive(false);
        }
    }
    private void ShowOrCreateDecidedLine()
    {
        if (decidedLineObject == null)
        {
            decidedLineObject = Instantiate(shootingLineDecidedPref, thing.visualGroup.transform);
            decidedLine = decidedLineObject.GetComponent<MovementLine>();
        }
        else
        {
            decidedLineObject.SetActive(true);
        }
        decidedLine.InitIfNotDone(thing.thingType.technicalName + " permaid: " + thing.permaId.ToString() + " shooting decided");
    }
    private void HideDecidedLine()
    {
        // The activeSelf check keeps Hide from being called again on a line that is already
        // hidden.
        if (decidedLineObject && decidedLineObject.activeSelf)
        {
            decidedLine.Hide();
            decidedLineObject.SetActive(false);
        }
    }

    /// <summary>
    /// Once the timer has run out, fires the next cast. Example: with multipleCastsDelay 300 and
    /// dTime 100, a cast sets the timer to 300, the next three calls take it to 200, 100 and 0, and
    /// the fourth call fires.
    /// </summary>
    public void CustomUpdate()
    {
        // no target 
        if (targetPos == null || retries <= 0)
        {
            return;
        }
        // retry timer
        if (retryTimer > 0)
        {
            retryTimer -= net.dTime;
            return;
        }
        CustomUpdateShoot();
    }
    /// <summary>
    /// Fires one cast of appliedAbility at targetPos. Retries are set to 0 instead if the cast is
    /// aimed at the caster's own spot with an ability that can't target self, or if it costs health
    /// the caster can't spare. Otherwise the retry count, the timer and the cooldown are updated
    /// before any effects, so the next cast waits its delay.
    /// </summary>
    public void CustomUpdateShoot()
    {
        if (appliedAbility == null || manageMatch.ThingIsNull(thing) > 0)
        {
            return;
        }
        // nothing to shoot at 
        if (targetPos.x == thing.currentPos.x && targetPos.y == thing.currentPos.y && appliedAbility.targetAlwaysSelf <= 0 && appliedAbility.targetMayBeSelf <= 0)
        {
            retries = 0;
            return;
        }
        // not enough health left for activating the ability
        if (appliedAbility.casterLosesHealth > 0 && thing.hp <= appliedAbility.casterLosesHealth)
        {
            retries = 0;
            return;
        }
        // update retry variable
        retryTimer = appliedAbility.multipleCastsDelay;
        retries--;
        SetOrAddAbilityCooldown(appliedAbility, appliedAbility.coolDown);
        // Casting removes visibility effects unless the ability moves the caster toward its
        // target.
        if (appliedAbility.moveTowardsTargetPos <= 0)
        {
            thing.RemoveVisibilityAbilityEffects();
        }
        // Abilities that always target self apply their effect to the caster directly instead of
        // sending projectiles.
        if (appliedAbility.targetAlwaysSelf <= 0)
        {
            thing.UpdateHorisontalDirToTarget(targetPos);
            thingAnimations.SetManualAnimation("attacking");
            // specific circular fruit stuff
            if (appliedAbility.shootAngledArrows > 0)
            {
                // Fires one projectile at each of the shootAngledArrows cells around the target
                // that lie farthest from the caster.
                List<V2Int> targets = GetMostDistantSurroundingPositions(thing.currentPos, targetPos, appliedAbility.shootAngledArrows);
                foreach (V2Int t in targets)
                {
                    CreateArrowsOrLinePatternArrows(t);
                }
            }
            else
            {

                CreateArrowsOrLinePatternArrows(targetPos);
            }
        }
        else
        {
            thing.GainAbilityEffect(appliedAbility, thing, thing.currentPos);
        }
        // sound
        if (general.loadSounds > 0)
        {
            // The cast sound is preferred, and the hit sound is the fallback.
            if (appliedAbility.optionalCastSound != null)
            {
                manageSound.PlaySoundInWorld(appliedAbility.optionalCastSound, thing.currentPos);
            }
            else if (appliedAbility.hitSound != null)
            {
                manageSound.PlaySoundInWorld(appliedAbility.hitSound, thing.currentPos);
            }
        }

        // caster loses health for casting
        if (appliedAbility.casterLosesHealth > 0)
        {
            thing.TakeDamage(appliedAbility.casterLosesHealth, thing, 0, 1, thing.currentPos, 0, 0, 1000, 1000, appliedAbility, thing.player);
        }
        // reduce arrow count
        if (abilityArrowsCount.ContainsKey(appliedAbility))
        {
            abilityArrowsCount[appliedAbility]--;
            if (abilityArrowsCount[appliedAbility] <= 1 && thing.orderingMode == OrderingMode.ability)
            {
                thing.orderingMode = OrderingMode.movement;
            }
        }
        else
        {
            Debug.LogError(thing.thingType.technicalName + " ability arrow count missing: " + appliedAbility.technicalName);
        }
        // leader jump is here
        if (appliedAbility.teleportCasterToTargetPos > 0)
        {
            // The jump is skipped for a king when the match is won by moving the leader to a grid
            // cell; otherwise the caster jumps to the target's cell.
            if (!(thing.isKing > 0 && manageMatch.winIfMoveLeaderToGrid > 0))
            {
                V2Int to = general.CalcGridPos(new V2Int(targetPos.x, targetPos.y));
                thing.movement.JumpToUnReservedGridPos(to, to, 1);
            }
        }
    }

    /// <summary>
    /// Sends projectile requests from the caster, with the start raised by the type's arrowOffY. A
    /// line-pattern ability with arrowSpeed other than -1 gets one request per grid cell on the
    /// line from the caster's cell to targetPos's cell, whatever ttargetV2Int is. Any other ability
    /// gets one request aimed at ttargetV2Int. Each call adds one to the player's cast count for
    /// the ability, indexed by ability id.
    /// </summary>
    void CreateArrowsOrLinePatternArrows(V2Int ttargetV2Int)
    {
        V2Int from = new V2Int(thing.currentPos.x, thing.currentPos.y + thing.thingType.arrowOffY);
        if (appliedAbility.isLinePattern > 0 && appliedAbility.arrowSpeed != -1)
        {
            V2Int castSquareStart = general.CalcGridPos(thing.currentPos);
            V2Int castSquareEnd = general.CalcGridPos(targetPos);
            List<V2Int> gridPosList = general.gridLineOverlap.GetGridPositionsOnLine(castSquareStart, castSquareEnd);
            foreach (V2Int gridPos in gridPosList)
            {
                // Grid cell (3,4) becomes the point (3000,4000).
                V2Int ttargetV2IntOnLine = new V2Int(gridPos.x * 1000, gridPos.y * 1000);
                manageMatch.CreateArrowRequest(thing, from, thing.thingType, manageMatch.circles[0], thing.player, null, 0, 0, thing, null, thing.thingType.damage, ttargetV2IntOnLine, appliedAbility);
            }
        }
        else
        {
            manageMatch.CreateArrowRequest(thing, from, thing.thingType, manageMatch.circles[0], thing.player, null, 0, 0, thing, null, thing.thingType.damage, ttargetV2Int, appliedAbility);
        }
        if (appliedAbility.id < thing.player.battleStats.castsPerAbility.Count)
        {
            thing.player.battleStats.castsPerAbility[appliedAbility.id]++;
        }
        else
        {
            Debug.LogError("not met: appliedAbility.id (" + appliedAbility.id + ") < thing.player(" + thing.player.id + " " + thing.player.name + ").battleStats.castsPerAbility.Count (" + thing.player.battleStats.castsPerAbility.Count + ")");
        }
    }

    /// <summary>
    /// Drops the target and ability, so ShootingIsFinished reports done and CustomUpdate returns at
    /// once. It also clears the local ordering ability and removes the summon previews.
    /// </summary>
    public void ClearTarget()
    {
        targetPos = null;
        appliedAbility = null;
        if (thing != null)
        {
            thing.SetLocalOrderingAbility(null);
        }
        ClearThingPlaceHolders();
    }
    void ClearThingPlaceHolders()
    {
        // Walks the stored previews from the end and skips entries that are null.
        for (int i = thingPlaceHolders.Count - 1; i >= 0; i--)
        {
            ThingPlaceHolder tph = thingPlaceHolders[i];
            if (tph != null)
            {
                tph.Remove();
            }
        }
    }

    /// <summary>
    /// Snaps the point to the grid, then clamps each axis into the map: with mapSizeGrids 20, both
    /// coordinates end up in 0..19000.
    /// </summary>
    public void SetTargetPosAndAbility(V2Int pos1000, Ability ability)
    {
        // so that the ai cannnot set the target pos to -7000,-7000
        targetPos = general.SnapToGrid1000(pos1000);

        targetPos.x = Mathf.Clamp(targetPos.x, 0, (manageMovement.mapSizeGrids - 1) * 1000);
        targetPos.y = Mathf.Clamp(targetPos.y, 0, (manageMovement.mapSizeGrids - 1) * 1000);

        appliedAbility = ability;
    }

    /// <summary>
    /// Sets this round's cast count from the first shooting order to apply, whose i2 indexes
    /// manageContent.abilities. Example: numberOfCastsPerRound 3 and an order b of 5 on a choosable
    /// ability clamp to 3, and with 2 arrows left, retries becomes 2. If there is no order or i2 is
    /// out of range, retries keeps its old value.
    /// </summary>
    public void RestoreRetries()
    {
        Order shootingOrder = thingOrders.GetFirstShootingOrderFromOrdersToApply();
        if (shootingOrder != null)
        {
            if (shootingOrder.i2 >= 0 && shootingOrder.i2 < manageContent.abilities.Count)
            {
                Ability a = manageContent.abilities[shootingOrder.i2];
                if (a != null)
                {
                    if (abilityArrowsCount.ContainsKey(a) == true)
                    {
                        int amountToShoot = a.numberOfCastsPerRound;
                        if (a.chooseNumberOfCastsPerRound > 0 && shootingOrder.b > 0)
                        {
                            amountToShoot = Mathf.Clamp((int)shootingOrder.b, 1, a.numberOfCastsPerRound);
                        }
                        retries = Mathf.Min(amountToShoot, abilityArrowsCount[a]);
                    }
                    else
                    {
                        Debug.LogError(thing.thingType.technicalName + " missing ability arrows count for: " + a.technicalName);
                    }
                }
                else
                {
                    retries = 0;
                }
            }

        }
        // Resetting the timer lets the first cast fire on the next CustomUpdate call.
        retryTimer = 0;
    }
    public void LoseRetries()
    {
        retries = 0;
    }
    public int GetAbilityArrowsCount(Ability a)
    {
        if (abilityArrowsCount.ContainsKey(a) == false)
        {
            return 0;
        }
        return abilityArrowsCount[a];
    }
    public int GetAbilityCoolDown(Ability a)
    {
        if (abilityCoolDowns.ContainsKey(a) == false)
        {
            return 0;
        }
        return abilityCoolDowns[a];
    }
    /// <summary>
    /// Overwrites an existing count rather than adding to it.
    /// </summary>
    public void SetOrAddAbilityArrows(Ability a, int newValue)
    {
        if (abilityArrowsCount.ContainsKey(a) == true)
        {
            abilityArrowsCount[a] = newValue;
        }
        else
        {
            abilityArrowsCount.Add(a, newValue);
        }
    }

    public void SetOrAddAbilityCooldown(Ability a, int newValue)
    {
        if (abilityCoolDowns.ContainsKey(a) == true)
        {
            abilityCoolDowns[a] = newValue;
        }
        else
        {
            abilityCoolDowns.Add(a, newValue);
        }
    }
    /// <summary>
    /// Clears old summon previews, then works from the target of the first shooting order in
    /// newOrders. For a summoning ability it places a preview of the player's concrete thing type
    /// there, and it spawns a setTargetEffect instance at that point.
    /// </summary>
    public void ShowTargetingEffects(V2Int pos1000)
    {
        V2Int showthingTargetPos = null;
        Order newestMoveOrder = thingOrders.GetFirstShootingOrderFromNewOrders();
        if (newestMoveOrder != null)
        {
            showthingTargetPos = new V2Int(newestMoveOrder.xTimesK, newestMoveOrder.yTimesK);
        }
        ClearThingPlaceHolders();
        if (thing.localOrderingAbility != null)
        {
            if ((int)thing.localOrderingAbility.summonBaseThingTypeID != 0)
            {
                ThingType generalType = manageContent.thingTypes[(int)thing.localOrderingAbility.summonBaseThingTypeID];
                ThingType conctreteType = thing.player.FindThingTypeByBaseThingType(generalType);
                if (conctreteType != null)
                {
                    ThingPlaceHolder summonedPlaceHolder = manageUI.CreateThingPlaceHolder(general.locallyControlledPlayer, showthingTargetPos.x, showthingTargetPos.y, conctreteType, 0, 0);
                    thingPlaceHolders.Add(summonedPlaceHolder);
                }
            }
            if ((int)thing.localOrderingAbility.summonMineTypeID != 0)
            {
                MineType mt = manageContent.mineTypes[(int)thing.localOrderingAbility.summonMineTypeID];
            }
        }
        if (showthingTargetPos != null)
        {
            // Converts the ×1000 position to world units.
            Vector3 thingTargetWorldPos = new Vector3(showthingTargetPos.x / 1000f, showthingTargetPos.y / 1000f);
            Instantiate(setTargetEffect, thingTargetWorldPos, Quaternion.identity, general.generateMap.thingsGroup.transform);
        }
    }

    /// <summary>
    /// Shows the ordered ability's icon at its target while the local player may see this thing's
    /// orders. The icon is hidden when there is no shoot order with an ability. For a destroyed
    /// thing, or when the orders are hidden, the method returns without touching the icon.
    /// </summary>
    public void UpdateAbilityIcon()
    {
        if (thing.hasBeenDestroyed > 0)
        {
            return;
        }
        if (thingOrders.LocalPlayerCanSeeMyOrders() <= 0)
        {
            return;
        }
        V2Int showthingTargetPos = null;
        Order newestMoveOrder = thingOrders.GetFirstShootingOrderFromNewOrders();
        if (newestMoveOrder != null)
        {
            showthingTargetPos = new V2Int(newestMoveOrder.xTimesK, newestMoveOrder.yTimesK);
        }
        Ability abilityToShow = thing.thingOrders.GetFirstShootingOrderAbilityFromOrderList(thing.thingOrders.newOrders);
        if (abilityToShow != null && showthingTargetPos != null)
        {
            if (abilityIconObject == null)
            {
                abilityIconObject = Instantiate(abilityIconObjectPref, thing.visualGroup.transform);
            }
            else
            {
                abilityIconObject.SetActive(true);
            }
            if (abilityIconSpriteRenderer == null)
            {
                abilityIconSpriteRenderer = abilityIconObject.GetComponent<SpriteRenderer>();
            }
            abilityIconSpriteRenderer.sprite = abilityToShow.iconSprite;
            // The y value is also scaled by angleY/1000: a target y of 5000 with angleY 500 gives
            // a world y of 2.5.
            Vector3 thingTargetWorldPos = new Vector3(showthingTargetPos.x / 1000f, showthingTargetPos.y / 1000f * general.angleY / 1000f);
            abilityIconObject.transform.position = thingTargetWorldPos;
        }
        else
        {
            if (abilityIconObject)
            {
                abilityIconObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lowers each cooldown by one at the end of an action phase, never below 0, so a cooldown of 2
    /// reaches 0 after two phases.
    /// </summary>
    public void EndOfActionphase()
    {
        // go through a copy of the keys so that the values can be changed
        foreach (Ability a in new List<Ability>(abilityCoolDowns.Keys))
        {
            abilityCoolDowns[a] = Mathf.Max(0, abilityCoolDowns[a] - 1);
        }
    }

    /// <summary>
    /// Returns 1 when the ability can be cast now and 0 otherwise. A cast needs all of these: not
    /// blocked by rooting, any required effect present on the caster, arrows left or a max arrow
    /// count of -1, no cooldown, and more health than the cast costs.
    /// </summary>
    public int HasArrowsCooldownHealthFor(Ability a)
    {
        if (a.isRooted > 0 && thing.IsRooted() > 0)
        {
            return 0;
        }
        // for example for summon skeleton could be uses only on top of a summon soul spell
        if ((int)a.removeAbilityEffectID != 0 && (int)a.removeAbilityEffectID < manageContent.abilities.Count)
        {
            Ability soulSpellRemoved = manageContent.abilities[(int)a.removeAbilityEffectID];
            if (thing.HasAbilityEffectApplied(soulSpellRemoved) <= 0)
            {
                return 0;
            }
        }
        int arrows = GetAbilityArrowsCount(a);
        int cd = GetAbilityCoolDown(a);
        if (arrows > 0 || a.GetMaxArrowsCount() == -1)
        {
            if (cd <= 0 && thing.hp > a.casterLosesHealth)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 while casts remain for an applied ability, and 1 otherwise.
    /// </summary>
    public int ShootingIsFinished()
    {
        if (retries > 0 && appliedAbility != null)
        {
            return 0;
        }
        return 1;
    }
    public void Remove()
    {
        if (choosingLine)
        {
            choosingLine.Remove();
        }
        if (decidedLine)
        {
            decidedLine.Remove();
        }
    }

    /// <summary>
    /// Picks up to count of the eight cells around tpos, ordered farthest from fromPos first by
    /// V2Int.Distance; a count above 8 is capped at 8. The offsets are 1000, one grid cell in ×1000
    /// units.
    /// </summary>
    public List<V2Int> GetMostDistantSurroundingPositions(V2Int fromPos, V2Int tpos, int count)
    {
        if (count > 8)
        {
            count = 8;
        }
        List<V2Int> allThings = new List<V2Int>();
        int a = 1000;
        allThings.Add(new V2Int(tpos.x + a, tpos.y + a));
        allThings.Add(new V2Int(tpos.x, tpos.y + a));
        allThings.Add(new V2Int(tpos.x - a, tpos.y + a));

        allThings.Add(new V2Int(tpos.x + a, tpos.y));
        allThings.Add(new V2Int(tpos.x - a, tpos.y));

        allThings.Add(new V2Int(tpos.x + a, tpos.y - a));
        allThings.Add(new V2Int(tpos.x, tpos.y - a));
        allThings.Add(new V2Int(tpos.x - a, tpos.y - a));

        // The comparison puts s2 before s1, which sorts by descending distance.
        allThings.Sort(delegate (V2Int s1, V2Int s2) { return (V2Int.Distance(fromPos, s2).CompareTo(V2Int.Distance(fromPos, s1))); });

        List<V2Int> closest = new List<V2Int>();
        for (int i = 0; i < count; i++)
        {
            closest.Add(allThings[i]);
        }
        return closest;
    }

    /// <summary>
    /// Returns 1 if a projectile's path to the target is not blocked by a thing the AI considers
    /// indestructible on the side the ability targets. That side is hostile things for
    /// hostile-targeting abilities, and own and allied things for friendly-targeting ones. Instant
    /// and catapult projectiles always pass, and a path that leaves the grid counts as free.
    /// Returns 0 when there is no reserved grid or the target cell lies outside it.
    /// </summary>
    public int ProjectileFlightIsFreeFromIndestructibleWalls(V2Int ttargetPos1000, Ability ability)
    {
        if (ability.arrowSpeed == -1 || ability.catapultTypeProjectile > 0)
        {
            return 1;
        }
        if (manageMovement.reserved == null)
        {
            return 0;
        }
        V2Int flyToPos = new V2Int(ttargetPos1000.x, ttargetPos1000.y);
        V2Int targetGridPos = general.CalcGridPos(flyToPos);
        if (targetGridPos.x < 0 || targetGridPos.x >= manageMovement.reserved.GetLength(0) || targetGridPos.y < 0 || targetGridPos.y >= manageMovement.reserved.GetLength(1))
        {
            Debug.LogError(thing.thingType.technicalName + " ProjectilePathIsFree: targetgridpos out of range: " + targetGridPos.ToStringCustom() + " overworld: " + general.gameMode.hasOverWorld.ToString());
            return 0;
        }
        V2Int flyFullVector = V2Int.AMinusB(flyToPos, thing.currentPos);
        int fullMagnitude = flyFullVector.GetMagnitudeAssumingNoCoordinateChanges();
        if (fullMagnitude == 0)
        {
            // no step to be taken anway so return true.
            return 1;
        }
        // Each step is about arrowSpeed long along the path: a full vector of (3000,4000) with
        // magnitude 5000 and arrowSpeed 500 gives steps of (300,400).
        V2Int arrowStepV2Int = V2Int.ADividedByIntB(V2Int.ATimesIntB(flyFullVector, ability.arrowSpeed), fullMagnitude);
        int stepMagnitude = arrowStepV2Int.GetMagnitudeAssumingNoCoordinateChanges();
        if (stepMagnitude == 0)
        {
            // no step to be taken anway so return true.
            return 1;
        }
        int flightCountLimiter = 1000;
        V2Int flyingArrowPosV2Int = new V2Int(thing.currentPos.x, thing.currentPos.y);
        int distanceFromTargetPos = V2Int.Distance(flyingArrowPosV2Int, flyToPos);
        List<Target> firstOfArrowDestination = new List<Target>();
        // Steps until the projectile is within 1.5 steps of the target, which is 750 for a step of
        // 500, and takes at most 1000 steps.
        while (flightCountLimiter > 0 && distanceFromTargetPos > stepMagnitude * 15 / 10)
        {
            flightCountLimiter--;
            // point can be inside but this is the first one inside
            firstOfArrowDestination = manageMovement.ListFirstTargetThatArrowHitsAtPos(thing, ability, thing.player, flyingArrowPosV2Int);
            if (firstOfArrowDestination.Count > 0)
            {
                // hit something non-targetable that blocks the way from the things point of view
                // the thing doesnt know there are walls but not targetable is hte closest reighbor
                if (ability.targetHostileThings > 0 && thing.player.diplomacy[firstOfArrowDestination[0].thing.player.id] <= 0 && firstOfArrowDestination[0].thing.thingType.aiConsidersItIndestructible > 0)
                {
                    return 0;
                }
                if (ability.targetOurThingsAndAllies > 0 && thing.player.diplomacy[firstOfArrowDestination[0].thing.player.id] > 0 && firstOfArrowDestination[0].thing.thingType.aiConsidersItIndestructible > 0)
                {
                    return 0;
                }
            }
            flyingArrowPosV2Int = V2Int.APlusB(flyingArrowPosV2Int, arrowStepV2Int);
            if (manageMovement.Pos1000OutsideGrid(flyingArrowPosV2Int) > 0)
            {
                return 1;
            }
            distanceFromTargetPos = V2Int.Distance(flyingArrowPosV2Int, flyToPos);
            continue;
        }
        return 1;
    }
    /// <summary>
    /// Uses the same walk as the method above but returns the first thing any step hits. It returns
    /// null for instant, catapult or self-only abilities, when there is no grid, for an
    /// out-of-range target or a zero-length step, and when the path leaves the grid or reaches the
    /// target without a hit.
    /// </summary>
    public Thing GetFirstTargetForProjectileFlight(V2Int ttargetPos1000, Ability ability)
    {
        if (ability.arrowSpeed == -1 || ability.catapultTypeProjectile > 0 || ability.targetAlwaysSelf > 0)
        {
            return null;
        }
        if (manageMovement.reserved == null)
        {
            return null;
        }
        V2Int flyToPos = new V2Int(ttargetPos1000.x, ttargetPos1000.y);
        V2Int targetGridPos = general.CalcGridPos(flyToPos);
        if (targetGridPos.x < 0 || targetGridPos.x >= manageMovement.reserved.GetLength(0) || targetGridPos.y < 0 || targetGridPos.y >= manageMovement.reserved.GetLength(1))
        {
            Debug.LogError(thing.thingType.technicalName + " GetFirstTargetForProjectileFlight: targetgridpos out of range: " + targetGridPos.ToStringCustom() + " overworld: " + general.gameMode.hasOverWorld.ToString());
            return null;
        }
        V2Int flyFullVector = V2Int.AMinusB(flyToPos, thing.currentPos);
        int fullMagnitude = flyFullVector.GetMagnitudeAssumingNoCoordinateChanges();
        if (fullMagnitude == 0)
        {
            // no step to be taken anway so return nothing.
            return null;
        }
        V2Int arrowStepV2Int = V2Int.ADividedByIntB(V2Int.ATimesIntB(flyFullVector, ability.arrowSpeed), fullMagnitude);
        int stepMagnitude = arrowStepV2Int.GetMagnitudeAssumingNoCoordinateChanges();
        if (stepMagnitude == 0)
        {
            // no step to be taken anway so return nothing.
            return null;
        }
        int flightCountLimiter = 1000;
        V2Int flyingArrowPosV2Int = new V2Int(thing.currentPos.x, thing.currentPos.y);
        int distanceFromTargetPos = V2Int.Distance(flyingArrowPosV2Int, flyToPos);
        List<Target> firstOfArrowDestination = new List<Target>();
        while (flightCountLimiter > 0 && distanceFromTargetPos > stepMagnitude * 15 / 10)
        {
            flightCountLimiter--;
            // point can be inside but this is the first one inside
            firstOfArrowDestination = manageMovement.ListFirstTargetThatArrowHitsAtPos(thing, ability, thing.player, flyingArrowPosV2Int);
            if (firstOfArrowDestination.Count > 0)
            {
                // returns the closest
                return firstOfArrowDestination[0].thing;
            }
            flyingArrowPosV2Int = V2Int.APlusB(flyingArrowPosV2Int, arrowStepV2Int);
            if (manageMovement.Pos1000OutsideGrid(flyingArrowPosV2Int) > 0)
            {
                return null;
            }
            distanceFromTargetPos = V2Int.Distance(flyingArrowPosV2Int, flyToPos);
            continue;
        }
        return null;
    }
}
