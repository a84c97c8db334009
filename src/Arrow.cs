
/*
 * Moves one pooled projectile from its shooter toward a target and applies its ability on impact.
 * Positions are integers in thousandths of a world unit. Init sets the start, target, speed,
 * sprite and the grid cells the flight may cross. CustomFixedUpdate then runs MoveAround each
 * tick, which resolves the flight at once, steps by hspeed and vspeed, or calls HitCurrentPos when
 * the look-ahead leaves those cells or a line attack connects. HitCurrentPos summons things or
 * mines, changes mines and spreads splash effects. DestroyDetailed then queues the arrow in
 * manageMatch.destroyArrows, and ActualDestroy later resets it and returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    /// <summary>
    /// Self reference filled in Awake; ActualDestroy removes this instance from manageMatch.arrows
    /// through it.
    /// </summary>
    public Arrow arrow;
    public GameObject visual;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Moves the root transform: JumpToPos snaps it for normal arrows, and MoveToPos runs the
    /// catapult arc set up in Init.
    /// </summary>
    TransformMover transformMover;

    /// <summary>
    /// Logical position in thousandths of a world unit; the visual is placed at x/1000, and at
    /// y/1000 scaled by general.angleY/1000.
    /// </summary>
    public V2Int currentPos;
    /// <summary>
    /// Copied from ability.arrowSpeed in Init; UpdateSpeeds scales it by net.dTime into
    /// timeAdjustedRealSpeed, the distance moved per tick.
    /// </summary>
    public int realSpeed;
    public int timeAdjustedRealSpeed;
    /// <summary>
    /// Target minus start, not normalised; UpdateSpeeds divides by its magnitude, and a zero vector
    /// means the arrow starts on its target.
    /// </summary>
    V2Int unitVector;

    /// <summary>
    /// Grid of the position offset by half a cell, recomputed each tick; prevRoundGridPos keeps the
    /// last one so nextGrid is rebuilt only when the grid changes.
    /// </summary>
    V2Int gridPos;
    V2Int prevRoundGridPos;
    V2Int nextGrid;

    /// <summary>
    /// Grid cells the flight may enter, from manageMovement.GetGridList in Init;
    /// NextFrameWereOutOfRange makes the arrow hit once its look-ahead cell is not in this list.
    /// </summary>
    List<V2Int> allowedGrids = new List<V2Int>();

    public GameObject dragonFlameParticlesPrefab;
    public GameObject poisonSplashParticlesPrefab;
    public GameObject waxDroppableParticlesPrefab;
    public GameObject darknessDroppableParticlesPrefab;
    public GameObject lightDroppableParticlesPrefab;
    public GameObject frozenDroppableParticlesPrefab;
    public GameObject dustProjectileParticlesLargePrefab;
    public GameObject dustProjectileParticlesSmallPrefab;
    public GameObject arrowLineParticles;
    /// <summary>
    /// Sign of the scale step in CustomUpdate: 1 grows the root scale and -1 shrinks it.
    /// </summary>
    float arrowScaleDirection;

    /// <summary>
    /// Set to 1 by DestroyDetailed so repeated calls queue the arrow only once; Reset clears it for
    /// pooled reuse.
    /// </summary>
    public int hasBeenDestroyed;

    // Awake happens at beginning of scene load, but also when instantiating a new one
    void Awake()
    {
        // Caches the shared managers from the object tagged Manager so later methods never have to
        // search for them again.
        manager = GameObject.FindGameObjectWithTag("Manager");
        arrow = GetComponent<Arrow>();
        general = manager.GetComponent<General>();

        manageContent = general.manageContent;
        manageMatch = general.manageMatch;
        net = general.net;
        generateMap = manageMatch.generateMap;
        manageUI = general.manageUI;
        manageSound = general.manageSound;
        manageMovement = general.manageMovement;

        // The sprite lives on the child named Visual, while the SpriteRenderer on the root itself
        // is the shadow. Material and scale are stored so Reset can restore them on reuse.
        visual = transform.Find("Visual").gameObject;
        spriteRenderer = visual.GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        shadowRenderer = GetComponent<SpriteRenderer>();
        transformMover = GetComponent<TransformMover>();
        defaultMaterial = spriteRenderer.material;
        initialScale = visual.transform.localScale;
        // Reset also runs here so a fresh instance starts in the same state as one taken back from
        // the pool.
        Reset();
    }

    // This resets parts of the unit, basically for use when destroying and later reusing from pool
    void Reset()
    {
        visual.transform.rotation = Quaternion.identity;
        initDone = 0;
        hspeed = 0;
        vspeed = 0;
        // Vector3.forward is the axis for every Quaternion.AngleAxis turn of the visual, spinning
        // it in the 2D plane.
        visualRotation = Vector3.forward;
        arrowScaleDirection = 1;
        realSpeed = 0;
        timeAdjustedRealSpeed = 0;
        // initDone is 0 here, so CustomFixedUpdate cannot reach UpdateSpeeds with this null
        // direction before Init sets a new one.
        unitVector = null;

        arrowScaleDirection = 0;
        hasBeenDestroyed = 0;
        targetsAlreadyHitInLineAttack = 0;

        allowedGrids.Clear();

        spriteRenderer.material = defaultMaterial;
        visual.transform.localScale = initialScale;
    }

    /// <summary>
    /// Must run after Awake and before any update. Until it finishes, initDone stays 0 and both
    /// update methods return early.
    /// </summary>
    public void Init(int xx, int yy, ThingType tthingType, Circle tcircle, Player tplayer, Thing ttargetThing, Thing tshootingThing, 
        Thing twasTransportingThing, long tdamage, V2Int customTargetPos, Ability ability, Thing extraThing)
    {
        thingType = tthingType;
        circle = tcircle;
        player = tplayer;
        shootingThing = tshootingThing;

        if (UnityEngine.Application.isEditor && shootingThing == null)
        {
            Debug.LogError("Shootingthing null");
        }

        // nextGrid is a separate copy because MoveAround edits its fields in place; startPos keeps
        // the launch point for flyDist and for effects.
        SetCurrentPos(new V2Int(xx, yy));
        gridPos = general.CalcGridPos(currentPos);
        // Using (0,0) as the previous grid forces MoveAround to compute nextGrid on the first
        // tick, unless the arrow starts in grid (0,0).
        prevRoundGridPos = new V2Int(0, 0);
        nextGrid = new V2Int(gridPos.x, gridPos.y);
        startPos = new V2Int(currentPos.x, currentPos.y);

        damage = tdamage;
        this.ability = ability;
        this.extraThing = extraThing;

        // Without an ability the method returns before initDone is set, so the arrow never moves.
        if (ability == null)
        {
            Debug.LogError("Arrow ability null");
            return;
        }
        // arrowSprite takes precedence; otherwise the ability icon is used as the projectile.
        if (ability.arrowSprite != null)
        {
            spriteRenderer.sprite = ability.arrowSprite;
        }
        else
        {
            spriteRenderer.sprite = ability.iconSprite;
        }



        int targetXX = 0;
        int targetYY = 0;
        // Without a custom target, the target is the start itself. UpdateSpeeds then sees a zero
        // direction and, when arrowSpeed is not -1, hits at once inside Init. The error is logged
        // only when levelDuration is above 0.
        if (customTargetPos != null)
        {
            targetXX = customTargetPos.x;
            targetYY = customTargetPos.y;
        }
        else
        {
            if (manageMatch.levelDuration > 0)
            {
                Debug.LogError("Arrow customtargetpos null");
            }
            targetXX = currentPos.x;
            targetYY = currentPos.y;
        }
        targetPos = new V2Int(targetXX, targetYY);

        realSpeed = ability.arrowSpeed;
        // For example, start (2000, 1000) and target (5000, 5000) give the direction (3000, 4000).
        unitVector = V2Int.AMinusB(targetPos, currentPos);
        UpdateSpeeds();

        Vector3 diff = new Vector3(targetXX, targetYY, 0) - new Vector3(currentPos.x, currentPos.y, 0);
        // Atan2 gives the flight angle in radians, converted here to degrees; for (3000, 4000)
        // that is about 53.13 degrees.
        float angle = Mathf.Atan2(diff.y, diff.x) * 180 / Mathf.PI;

        if (ability.rotateArrowToMovement > 0)
        {
            visual.transform.rotation = Quaternion.AngleAxis(angle, visualRotation);
        }

        // Attaches the trail particles chosen by ability.arrowParticles as a child of the visual.
        InitDroppableParticles(ability);

        visual.SetActive(true);
        transformMover.JumpToPos(new Vector2(currentPos.x / 1000f, (currentPos.y / 1000f) * general.angleY / 1000f));
        // * angleY / 1000 is used to place objects higher because also grids are higher, to allow for more dynamic movement.

        if (ability.catapultTypeProjectile > 0)
        {
            // Catapult shots animate the root along an arc to the target over arrowTimeToReach.
            // The logical position still advances in MoveAround, which ends the flight by its own
            // distance check.
            float arcY = -200;
            float arrowTimeToReach = ability.arrowSpeed / 2 / net.gameStepDuration;
            transformMover.MoveToPos(transform.position, new Vector3(targetPos.x / 1000f, targetPos.y / 1000f), arrowTimeToReach, arcY, 1, MovingMode.angled);
        }

        // From here on, CustomUpdate and CustomFixedUpdate act on this arrow.
        initDone = 1;

        if (ability != null)
        {
            targets = new List<Target>();
        }
        // The circle passed in is replaced, so after Init the splash and dead-arrow code uses the
        // first circle of the match.
        circle = manageMatch.circles[0];

        flyDist = 0;

        // The shooter's Shooting is passed to GetGridList only while ThingNotNull still accepts
        // the shooter; otherwise null is passed.
        Shooting shootingShooting = null;
        if (manageMatch.ThingNotNull(shootingThing) > 0 && shootingThing.shooting != null)
        {
            shootingShooting = shootingThing.shooting;
        }
        allowedGrids = manageMovement.GetGridList(OrderingMode.ability, ability, currentPos, shootingShooting);
    }

    /// <summary>
    /// Cosmetic only: spins and pulses the arrow every frame, while movement and hits happen in
    /// CustomFixedUpdate.
    /// </summary>
    public void CustomUpdate()
    {
        if (initDone <= 0)
        {
            return;
        }

        if (ability != null)
        {
            if (ability.arrowRotateSpeed != -1)
            {
                // Turns the visual by 360 * arrowRotateSpeed / 1000 degrees per call, so 50 gives
                // 18 degrees. A value of -1 instead makes MoveAround face the visual along the
                // velocity.
                visual.transform.Rotate(new Vector3(0, 0, (360 * ability.arrowRotateSpeed / 1000)));
            }

            if (ability.arrowScaleSpeed != -1)
            {
                // Ping-pongs the root scale between 0.75 and 1.20. The direction flips at each
                // bound, and each call adds arrowScaleSpeed/1000 times it, so 10 gives 0.01 per
                // frame.
                if (arrowScaleDirection < 0)
                {
                    if (transform.localScale.x <= 0.75f)
                    {
                        arrowScaleDirection = 1;
                    }
                }
                else if (transform.localScale.x >= 1.20)
                {
                    arrowScaleDirection = -1;
                }
                float f = (arrowScaleDirection * ability.arrowScaleSpeed / 1000f);
                transform.localScale += new Vector3(f, f, 0);
            }
        }

    }

    public void CustomFixedUpdate()
    {
        if (initDone <= 0)
        {
            return;
        }

        if (manageMatch.isPaused != 0)
        {
            return;
        }

        MoveAround();
    }

    void MoveAround()
    {
        // Speeds are rebuilt every tick so they follow the current net.dTime.
        UpdateSpeeds();

        // Half a cell is added before CalcGridPos, and nextGrid is recomputed only when this grid
        // differs from the previous tick's.
        gridPos = general.CalcGridPos(new V2Int(currentPos.x + general.cellSize / 2, currentPos.y + general.cellSize / 2));
        if (gridPos.x != prevRoundGridPos.x || gridPos.y != prevRoundGridPos.y)
        {
            prevRoundGridPos.x = gridPos.x;
            prevRoundGridPos.y = gridPos.y;

            // nextGrid is the neighbouring cell in the direction of travel on each axis, clamped
            // to 0..mapSizeGrids-1; moving right from grid x 9 on a 10-grid map stays at 9.
            if (hspeed > 0)
            {
                nextGrid.x = Mathf.Clamp(gridPos.x + 1, 0, manageMovement.mapSizeGrids - 1);
            }
            else if (hspeed < 0)
            {
                nextGrid.x = Mathf.Clamp(gridPos.x - 1, 0, manageMovement.mapSizeGrids - 1);
            }
            else
            {
                nextGrid.x = gridPos.x;
            }

            if (vspeed > 0)
            {
                nextGrid.y = Mathf.Clamp(gridPos.y + 1, 0, manageMovement.mapSizeGrids - 1);
            }
            else if (vspeed < 0)
            {
                nextGrid.y = Mathf.Clamp(gridPos.y - 1, 0, manageMovement.mapSizeGrids - 1);
            }
            else
            {
                nextGrid.y = gridPos.y;
            }
        }

        // flyDist feeds the minRange check in NextFrameWereOutOfRange.
        flyDist = V2Int.Distance(startPos, currentPos);

        // arrowSpeed -1 resolves the whole flight within this tick.
        if (ability != null && ability.arrowSpeed == -1)
        {
            // A line pattern hits every grid on the line from the start grid to the target grid,
            // multiplying each grid by 1000 to get back to position units. HitCurrentPos is told
            // not to destroy the arrow, so DestroyDetailed runs once after the loop.
            if (ability.isLinePattern > 0)
            {
                gridPos = general.CalcGridPos(startPos);
                V2Int targetGridPos = general.CalcGridPos(targetPos);
                List<V2Int> linePattern = general.gridLineOverlap.GetGridPositionsOnLine(gridPos, targetGridPos);
                foreach (V2Int pos in linePattern)
                {
                    SetCurrentPos(new V2Int(pos.x * 1000, pos.y * 1000));
                    HitCurrentPos(0, 1);
                }
                DestroyDetailed();
                return;
            }
            else
            {
                // Otherwise the arrow jumps to the target, and HitCurrentPos both applies the hit
                // and queues destruction.
                SetCurrentPos(new V2Int(targetPos.x, targetPos.y));
                HitCurrentPos(0, 0);
                return;
            }
        }
        else if (NextFrameWereOutOfRange() > 0 ||
            (ability.catapultTypeProjectile > 0 && V2Int.Distance(targetPos, currentPos) <= realSpeed * 2))
        {
            // This branch hits when the look-ahead leaves allowedGrids, or when a catapult shot is
            // within two realSpeed steps of its target (realSpeed 100 ends within 200 units).
            if (ability.catapultTypeProjectile > 0)
            { 
                // This is here because catapults don't hit one pixel precision but make maths simpler. I guess the arrow is going too fast to make it seem unrealistic
                SetCurrentPos(new V2Int(targetPos.x, targetPos.y));
            }
            HitCurrentPos(0, 0);
        }
        else
        {
            // Line attacks search for targets at the current position on every tick of the flight;
            // catapult shots skip this and hit only at the end.
            if (ability.lineAttackRadius > 0 && ability.catapultTypeProjectile <= 0)
            {
                {
                    long tempDamage = damage;
                    if (ability != null)
                    {
                        tempDamage = 0;
                    }

                    // The thing returned for the diagonal step from gridPos to nextGrid is handed
                    // to the target search.
                    Thing transportingThing = manageMovement.NextGridGoesThroughSnakeDiagonally(gridPos, nextGrid);

                    targets.Clear();
                    targets = manageMovement.ListFirstTargetThatArrowHitsAtPos(shootingThing,
                        ability, player, currentPos, transportingThing);
                    // First three hit at full damage, after that with lowered damage
                    int firstThreeHit = 3;
                    int lowDamageModifierMax100 = 0;
                    // The loop stops at the first target that takes damage or, for support
                    // abilities, at the first target. HitCurrentPos then queues destruction, so
                    // one contact ends the flight.
                    foreach (Target target in targets)
                    {
                        if (firstThreeHit > 0)
                        {
                            firstThreeHit--;
                        }
                        else
                        {
                            lowDamageModifierMax100 = 1;
                        }
                        if (ability == null || ability.targetHostileThings > 0)
                        {
                            // target.dist and targets.Count are passed along with the damage
                            // modifiers set above.
                            int damageDone = target.thing.TakeDamageAOE(tempDamage, shootingThing, 0, 0, startPos, 0,
                                lowDamageModifierMax100, 1000, thingType, target.dist, targets.Count, 0);

                            if (damageDone > 0)
                            {
                                Sprite deadSprite = null;
                                if (ability != null)
                                {
                                    target.thing.GainAbilityEffect(ability, shootingThing, startPos, -1);
                                    deadSprite = ability.spriteArrowHalf;
                                }
                                // Counting the hit stops HitCurrentPos from dropping a second dead
                                // arrow at the arrow's own position.
                                targetsAlreadyHitInLineAttack++;

                                // For airborne targets the dead arrow is raised by airY converted
                                // to position units, and it is parented to the target's visual
                                // group.
                                int yy = target.thing.currentPos.y;
                                if (target.thing.movement.airY > 0)
                                {
                                    yy += Mathf.RoundToInt(target.thing.movement.airY * 1000);
                                }

                                if (ability.arrowWillDisappearAfterFlight <= 0)
                                {
                                    generateMap.CreateDeadArrow(target.thing.currentPos.x, yy, visual.transform.rotation, circle, deadSprite,
                                        target.thing.visualGroup.transform, 1);
                                }

                                // Destruction is only queued here, so the movement below still
                                // runs this tick.
                                HitCurrentPos(1);
                                break;
                            }
                        }
                        else // if is support ability (can target friendlies as well)
                        {
                            target.thing.GainAbilityEffect(ability, shootingThing, startPos, -1);
                            targetsAlreadyHitInLineAttack++;
                            HitCurrentPos(1);
                            break;
                        }
                        
                    }
                }
            }

            // Advances the logical position by one tick of velocity; catapult visuals are left to
            // the arc started in Init.
            if (hspeed != 0 || vspeed != 0)
            {
                V2Int dif = new V2Int(hspeed, vspeed);
                SetCurrentPos(V2Int.APlusB(currentPos, dif));

                if (ability.catapultTypeProjectile <= 0)
                {
                    transformMover.JumpToPos(new Vector2(currentPos.x / 1000f, (currentPos.y / 1000f) * general.angleY / 1000f));
                    // * angleY / 1000 is used to place objects higher because also grids are higher, to allow for more dynamic movement.
                }
            }
        }

        // With arrowRotateSpeed -1 the visual faces the current velocity instead of spinning.
        if (ability != null && ability.arrowRotateSpeed == -1)
        {
            Vector3 diff = new Vector3(hspeed, vspeed, 0);
            float angle = Mathf.Atan2(diff.y, diff.x) * 180 / Mathf.PI;
            visual.transform.rotation = Quaternion.AngleAxis(angle, visualRotation);
        }

        // The root SpriteRenderer is the shadow, and it is shown only for catapult shots.
        if (ability.catapultTypeProjectile > 0)
        {
            shadowRenderer.enabled = true;
        }
        else
        {
            shadowRenderer.enabled = false;
        }
    }

    // We use V2Int for positioning things around everywhere, so same is used here for maximum precision  
    void SetCurrentPos(V2Int pos)
    {
        // Copies the coordinates so currentPos never shares an instance with targetPos or a
        // pattern position.
        currentPos = new V2Int(pos.x, pos.y);
    }

    void UpdateSpeeds()
    {
        // Integer arithmetic, evaluated in order: realSpeed 100 with net.dTime 16 gives
        // 100*16*60/1000 = 96 units per tick.
        timeAdjustedRealSpeed = realSpeed * net.dTime * 60 / 1000;

        // A zero direction means the arrow already sits on its target: it stops and, unless
        // arrowSpeed is -1, hits at once.
        if (unitVector.GetMagnitudeAssumingNoCoordinateChanges() == 0)
        {
            hspeed = 0;
            vspeed = 0;
            if (ability.arrowSpeed != -1)
            {
                HitCurrentPos(0);
            }
        }
        else
        {
            // Splits the speed across the axes by direction component over magnitude; 96 along
            // (3000, 4000) with magnitude 5000 gives hspeed 57 and vspeed 76 under integer
            // division.
            hspeed = timeAdjustedRealSpeed * unitVector.x / unitVector.GetMagnitudeAssumingNoCoordinateChanges();
            vspeed = timeAdjustedRealSpeed * unitVector.y / unitVector.GetMagnitudeAssumingNoCoordinateChanges();
        }
    }

    /// <summary>
    /// When isPatternAbility is above 0, DestroyDetailed is skipped so the line-pattern loop in
    /// MoveAround can hit several grids before destroying the arrow once.
    /// </summary>
    void HitCurrentPos(int dontGetXp, int isPatternAbility = 0)
    {
        if (ability != null)
        {
            // Summons and mines work on the grid of the impact point; grid coordinates are
            // multiplied by 1000 to return to positions.
            V2Int currentGridPos = general.CalcGridPos(currentPos);

            if ((int)ability.summonBaseThingTypeID != 0)
            {
                // Summons the player's own variant of the ability's base thing type.
                ThingType summonTT = player.FindThingTypeByBaseThingType(manageContent.thingTypes[(int)ability.summonBaseThingTypeID]);

                if (summonTT != null)
                {
                    // A splash radius above half a cell plus one spreads summons over every AOE
                    // grid in range (with cellSize 1000, above 501). Each grid uses the free grid
                    // from FindFreeGridPosLowerLeft and is skipped when none is found.
                    if (ability.targetingSplashRadius > (general.cellSize / 2 + 1))
                    {
                        List<V2Int> positions = manageMovement.ListAOEGridPositions(currentGridPos, ability.targetingSplashRadius);
                        foreach (V2Int pos in positions)
                        {
                            V2Int validPos = manageMovement.FindFreeGridPosLowerLeft(pos, pos, null, 1);
                            if (validPos != null)
                            {
                                manageMatch.CreateCreateThingRequest(validPos.x * 1000, validPos.y * 1000, summonTT,
                                player, 1, 0, 0, "", 0, null, 0, 0, 0, null, null, null, 0, 0, null, 0, null, null, 0, -1, null, 0, 
                                    ability);
                            }
                        }
                    }
                    else
                    {
                        V2Int validPos = manageMovement.FindFreeGridPosLowerLeft(currentGridPos, currentGridPos, null, 1);
                        if (validPos != null)
                        {
                            manageMatch.CreateCreateThingRequest(validPos.x * 1000, validPos.y * 1000, summonTT,
                                player, 1, 0, 0, "", 0, null, 0, 0, 0, null, null, null, 0, 0, null, 0, null, null, 0, -1, null, 0, 
                                    ability);
                        }
                    }
                }
                else
                {
                    Debug.LogError("arrow:tt null");
                }


            }


            if ((int)ability.summonMineTypeID != 0)
            {
                if (ability.targetingSplashRadius > (general.cellSize / 2 + 1))
                {
                    // Mine spreads cap the radius at one and a quarter cells, which is 1250 for
                    // cellSize 1000.
                    int radius = Mathf.Min(ability.targetingSplashRadius, general.cellSize + general.cellSize / 4);
                    List<V2Int> positions = manageMovement.ListAOEGridPositions(currentGridPos, radius);
                    foreach (V2Int pos in positions)
                    {
                        manageMatch.CreateCreateMineRequest(pos.x, pos.y, manageContent.mineTypes[(int)ability.summonMineTypeID]);
                    }
                }
                else
                {
                    manageMatch.CreateCreateMineRequest(currentGridPos.x, currentGridPos.y, manageContent.mineTypes[(int)ability.summonMineTypeID]);
                }
            }

            if (ability.upgradeMineAtTargetLocation > 0)
            {
                // Looks for a mine within 100 units of the impact grid; only a silver mine is
                // replaced by gold.
                Mine mine = manageMatch.GetMineNearPos(new V2Int(currentGridPos.x * 1000, currentGridPos.y * 1000), 100);
                if (mine != null && mine.mineType.id == (int)MineID.silver)
                {
                    mine.Remove();
                    generateMap.CreateMine(currentGridPos.x, currentGridPos.y, MineID.gold);
                }
            }
            if (ability.destroyMineAtTargetLocation > 0)
            {
                Mine mine = manageMatch.GetMineNearPos(new V2Int(currentGridPos.x * 1000, currentGridPos.y * 1000), 100);
                if (mine != null)
                {
                    mine.Remove();
                }
            }

            // Splash applies the effect to each thing within targetingSplashRadius of the impact
            // that the player may target and that accepts the ability. Negative effects also need
            // ValidForSplashDamage.
            if (ability.targetingSplashRadius > 0) // AOE
            {           
                int count = circle.things.Count;

                // Walking backwards keeps the loop valid if applying an effect removes the current
                // thing from circle.things.
                for (int i = count - 1; i >= 0; i--)
                {
                    Thing thing = circle.things[i];                

                    if (player.CanTargetPlayerWithAbility(thing.player, ability) > 0 &&
                        manageMatch.ThingNotNull(thing) > 0 &&
                        V2Int.Distance(currentPos, thing.currentPos) <= ability.targetingSplashRadius
                        && thing.CanBeTargetedByAbilityIgnoringHostility(ability, shootingThing) > 0)
                    {
                        if (ability.effectIsNegative <= 0 || thing.ValidForSplashDamage() > 0)
                        {
                            thing.GainAbilityEffect(ability, shootingThing, startPos, -1);
                            // The effect prefab is created per target here when
                            // createSeparateEffectPerTarget is set; otherwise it is created once
                            // at the impact below.
                            if (ability.effectPrefab != null && ability.createEffectPrefabSeparatelyFromTarget > 0 
                                && ability.createSeparateEffectPerTarget > 0)
                            {
                                CreateSeparateFromTargetEffect(thing.currentPos);
                            }
                        }
                    }
                }
            }

            // THIS IS ARROW SPECIFIC. It doesn't count multiple targets in count or so

            if (ability.effectPrefab != null && ability.createEffectPrefabSeparatelyFromTarget > 0 
                && ability.createSeparateEffectPerTarget <= 0)
            {
                CreateSeparateFromTargetEffect(currentPos);
            }
        }

        // A dead arrow is left at the impact unless the arrow disappears after flight or a line
        // attack already placed one on its target.
        if (ability.arrowWillDisappearAfterFlight <= 0 && targetsAlreadyHitInLineAttack <= 0)
        {
            Sprite deadSprite = null;
            deadSprite = ability.spriteArrowHalf;

            generateMap.CreateDeadArrow(currentPos.x, currentPos.y, visual.transform.rotation, circle, deadSprite, null, 0);
        }
        // Pattern hits leave destruction to MoveAround.
        if (isPatternAbility <= 0)
        {
            DestroyDetailed();
        }

        // Instant arrows play no hit sound.
        if (general.loadSounds > 0 && ability.arrowSpeed != -1 && ability.hitSound != null)
        {
            manageSound.PlaySoundInWorld(ability.hitSound, currentPos, -1);
        }
    }
    /// Note that this is separate ability creation. It would be good to make normal abilitie only in the arrow ability,
    /// but I don't know if it effects some other current balance in the game
    void CreateSeparateFromTargetEffect(V2Int v2intPos)
    {
        // Keeps the prefab's own z value and places x and y the same way as the arrow visual.
        Vector3 pos = new Vector3(v2intPos.x / 1000f, (v2intPos.y / 1000f) * general.angleY / 1000f, ability.effectPrefab.transform.position.z);
        GameObject thingGO = Instantiate(ability.effectPrefab, pos, Quaternion.identity);
        thingGO.transform.SetParent(generateMap.thingsGroup.transform);
        // Scale is reset to one after parenting to thingsGroup.
        thingGO.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Marks the arrow and queues it in manageMatch.destroyArrows, and a second call returns at
    /// once. ActualDestroy does the removal later, so code after a hit in the same tick still runs
    /// on a live object.
    /// </summary>
    public void DestroyDetailed()
    {
        if (hasBeenDestroyed > 0)
        {
            return;
        }

        if (manageMatch.ThingNotNull(shootingThing) > 0)
        {
            shootingThing = null; // This is done for live match, worthy to accept the risk of memory leaks
        }
        // Hands the particles to Drop at the final position and forgets them, so the next use of
        // this pooled arrow instantiates new ones.
        if (droppableParticles != null)
        {
            droppableParticles.Drop(currentPos, circle, 5000);
            droppableParticles = null;
        }

        hasBeenDestroyed = 1;
        manageMatch.destroyArrows.Add(this);
    }

    /// <summary>
    /// Must follow DestroyDetailed. Reset runs before the object goes back to the pool so it comes
    /// out in its initial state.
    /// </summary>
    public void ActualDestroy()
    {
        manageMatch.arrows.Remove(arrow);
        Reset();
        generateMap.ReturnArrowToPool(this.gameObject);
    }

    /// <summary>
    /// Existing particles are reactivated and the prefab is ignored. Otherwise the prefab is
    /// instantiated as a child of the visual at its local origin so it follows the arrow.
    /// </summary>
    void ShowDroppableParticles(GameObject prefab)
    {
        if (droppableParticles != null)
        {
            droppableParticles.gameObject.SetActive(true);
        }
        else
        {
            Vector3 pos = new Vector3(currentPos.x / 1000f, (currentPos.y / 1000f) * general.angleY / 1000f, 0);
            GameObject particlesGO = Instantiate(prefab, pos, Quaternion.identity);
            particlesGO.transform.SetParent(visual.transform);
            particlesGO.transform.localPosition = Vector3.zero;
            droppableParticles = particlesGO.GetComponent<DroppableParticles>();
            droppableParticles.Init(this.gameObject);
        }
    }

    int flyDist;
    public Ability ability;
    List<Target> targets;
    Thing extraThing;

    /// <summary>
    /// Maps ability.arrowParticles to a prefab. A value of 0 or a null ability gets
    /// arrowLineParticles, and values not listed here get no particles.
    /// </summary>
    void InitDroppableParticles(Ability ability)
    {
        if (ability != null && ability.arrowParticles != 0)
        {
            if (ability.arrowParticles == DroppableParticles.light)
            {
                ShowDroppableParticles(lightDroppableParticlesPrefab);
            }
            else if (ability.arrowParticles == DroppableParticles.dustLarge)
            {
                ShowDroppableParticles(dustProjectileParticlesLargePrefab);
            }
            else if (ability.arrowParticles == DroppableParticles.dustSmall)
            {
                ShowDroppableParticles(dustProjectileParticlesSmallPrefab);
            }
            else if (ability.arrowParticles == DroppableParticles.darkness)
            {
                ShowDroppableParticles(darknessDroppableParticlesPrefab);
            }
            else if (ability.arrowParticles == DroppableParticles.wax)
            {
                ShowDroppableParticles(waxDroppableParticlesPrefab);
            }
        }
        else
        {
            ShowDroppableParticles(arrowLineParticles);
        }
    }

    Material defaultMaterial;

    Vector3 initialScale;

    GameObject manager;
    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;
    Net net;
    GenerateMap generateMap;
    ManageUI manageUI;
    ManageSound manageSound;
    ManageMovement manageMovement;

    ParticleSystem particles;
    AudioSource audioSource;

    Vector3 visualRotation;

    public DroppableParticles droppableParticles;
    public SpriteRenderer shadowRenderer;  // This is done for shadow, so that initial jump doesn't show it

    int initDone;

    public ThingType thingType;

    public int vspeed; // Absolute speed vertical
    public int hspeed; // Absolute speed horizontal
    public V2Int targetPos;
    public V2Int startPos;

    public Circle circle;

    public Player player;
    public Thing shootingThing;  // The unit that has shot the arrow. For targeting?
    public long damage;       // Damage of the targeting unit

    public int targetsAlreadyHitInLineAttack;

    /// <summary>
    /// Returns 1 when the arrow should hit now, and never does so within minRange. Otherwise it
    /// looks two ticks ahead plus half a cell (hspeed 96 checks x + 192) and returns 0 if that grid
    /// is in allowedGrids.
    /// </summary>
    int NextFrameWereOutOfRange()
    {
        if (ability.minRange > 0)
        {
            if (flyDist <= ability.minRange)
            {
                return 0;
            }
        }

        V2Int nextPos = new V2Int(currentPos.x + 2 * hspeed + general.cellSize / 2, currentPos.y + 2 * vspeed + general.cellSize / 2);
        // This local nextGrid shadows the field, which stays unchanged.
        V2Int nextGrid = general.CalcGridPos(nextPos);
        foreach (V2Int grid in allowedGrids)
        {
            if (grid.x == nextGrid.x && grid.y == nextGrid.y)
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Editor debug view: allowed grids are drawn grey, the current grid yellow and the next grid
    /// black in grid coordinates, and the target red in world units.
    /// </summary>
    void OnDrawGizmos()
    {
        if (currentPos != null && gridPos != null && nextGrid != null)
        {
            foreach (V2Int grid in allowedGrids)
            {
                Gizmos.color = Color.gray;
                Gizmos.DrawCube(new Vector3(grid.x, grid.y), new Vector3(0.4f, 0.4f, 0.4f));
            }
            if (gridPos != null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(new Vector3(gridPos.x, gridPos.y), 0.4f);
            }
            if (nextGrid != null)
            {
                Gizmos.color = Color.black;
                Gizmos.DrawWireSphere(new Vector3(nextGrid.x, nextGrid.y), 0.2f);
            }

            if (targetPos != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(new Vector3(targetPos.x / 1000f, targetPos.y / 1000f), 0.3f);
            }
        }
    }
}

/// <summary>
/// Pairs a thing found by the line-attack search with its distance, which is later passed to
/// TakeDamageAOE.
/// </summary>
public class Target
{
    public Thing thing;
    public int dist;

    public Target(Thing thing, int dist)
    {
        this.thing = thing;
        this.dist = dist;
    }
}
