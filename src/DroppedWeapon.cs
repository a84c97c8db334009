/*
 * Simulates a weapon flung loose to a nearby random landing point. Init picks the target and
 * starts the motion. CustomFixedUpdate steps currentPos toward the target in integer world units,
 * 1000 per Unity unit, and TransformMover animates the transform. CustomUpdate only spins the
 * object while it is airborne. Landing switches the sprite to the player's transparent material.
 * Removal has two phases: DestroyDetailed marks the object and queues it on manageMatch, and
 * ActualDestroy later unregisters it, calls Reset and returns it to the map's pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class DroppedWeapon : MonoBehaviour {
    public GameObject visual;
    public SpriteRenderer spriteRenderer;
    private TransformMover transformMover;
    /// <summary>
    /// Simulated position in integer world units; transform coordinates are derived from it by
    /// dividing by 1000.
    /// </summary>
    public V2Int currentPos;
    /// <summary>
    /// Init sets this to 200 and landing sets it to 0, after which UpdateSpeeds yields zero
    /// movement.
    /// </summary>
    public int realSpeed;
    public int timeAdjustedRealSpeed;
    /// <summary>
    /// Holds targetPos minus the start position and is not normalized; UpdateSpeeds divides by its
    /// magnitude to split each step between the axes.
    /// </summary>
    private V2Int unitVector;
    public int visibleToCamera;
    public int peakYOffset;
    public int yOffset;
    public int flightTimeMax;
    public int flightTimer;
    public int highTime;
    private int hDist;
    private int yOffSpeed0;
    /// <summary>
    /// Starts at 999999 so the first measured distance always replaces it.
    /// </summary>
    private int minDistEverToTarget;
    private float arrowScaleDirection;
    /// <summary>
    /// hasLanded, hasBeenDestroyed and initDone are 0/1 flags, and any value above 0 counts as set.
    /// </summary>
    public int hasLanded;
    public int hasBeenDestroyed;
    private int rotateSpeed;
    /// <summary>
    /// A value of 0 from the inspector is replaced by 100 in Awake.
    /// </summary>
    public float gravityFactor;

    //internal references
    GameObject manager;
    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;
    Net net;
    GenerateMap generateMap;
    ManageUI manageUI;
    ManageSound manageSound;
    ParticleSystem particles;
    AudioSource audioSource;
    Vector3 visualRotation;

    public DroppableParticles droppableParticles;
    Transform visualTransform;
    float initialVisualVspeed;
    float visualVspeed;
    V2Int visualPos;
    public SpriteRenderer shadowRenderer;
    int initDone;


    public ThingType thingType;
    public int vspeed;
    public int hspeed;
    public V2Int targetPos;
    public V2Int startPos;
    public Circle circle;
    public Player player;
    public Thing shootingThing;
    int droppedWeaponIndex;

    /// <summary>
    /// Because Reset runs here and again in ActualDestroy, a pooled object begins each use from the
    /// same cleared state.
    /// </summary>
    void Awake() {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageContent = general.manageContent;
        manageMatch = general.manageMatch;
        net = general.net;
        generateMap = manageMatch.generateMap;
        manageUI = general.manageUI;
        manageSound = general.manageSound;

        visual = transform.Find("Visual").gameObject;
        visualTransform = visual.transform;

        spriteRenderer = visual.GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        // The shadow is the root SpriteRenderer, while spriteRenderer belongs to the child named
        // Visual.
        shadowRenderer = GetComponent<SpriteRenderer>();
        transformMover = GetComponent<TransformMover>();

        if (gravityFactor == 0) {
            gravityFactor = 100;
        }

        Reset();
    }

    /// <summary>
    /// Reset clears motion and lifecycle state, including initDone, so CustomFixedUpdate ignores
    /// the object until the next Init. References such as player, thingType and circle are kept.
    /// </summary>
    void Reset() {
        visual.transform.rotation = Quaternion.identity;
        initDone = 0;
        hspeed = 0;
        vspeed = 0;
        visualRotation = new Vector3(0, 0, 1);

        peakYOffset = 0;
        yOffset = 0;

        minDistEverToTarget = 999999;
        arrowScaleDirection = 1; //will animate up towards max then bounce down to normal

        realSpeed = 0;
        timeAdjustedRealSpeed = 0;
        unitVector = null;
        visibleToCamera = 0;
        peakYOffset = 0;
        yOffset = 0;
        flightTimeMax = 0;
        flightTimer = 0;
        highTime = 0;
        hDist = 0;
        yOffSpeed0 = 0;

        arrowScaleDirection = 0;
        hasBeenDestroyed = 0;
        initialVisualVspeed = 0;
        visualVspeed = 0;

        hasLanded = 0;
    }

    /// <summary>
    /// CustomUpdate and CustomFixedUpdate do nothing until initDone is set on the last line, so the
    /// order of the steps above it does not race with movement.
    /// </summary>
    public void Init(int xx, int yy, ThingType tthingType, int droppedWeaponIndex, Player tplayer, Thing tshootingThing) {
        thingType = tthingType;
        circle = manageMatch.circles[0]; //not a very safe  practice but fine
        player = tplayer;
        this.droppedWeaponIndex = droppedWeaponIndex;
        spriteRenderer.sprite = tthingType.droppedWeaponSprites[droppedWeaponIndex];
        shootingThing = tshootingThing;

        SetCurrentPos(new V2Int(xx, yy));
        startPos = new V2Int(currentPos.x, currentPos.y);

        // Each axis gets its own offset between -1500 and 1500, so the landing point lies in a
        // square of up to 1.5 Unity units around the start.
        int range = 1500;
        int xxEnd = currentPos.x + general.rnd.Range(name, -range, range);
        int yyEnd = currentPos.y + general.rnd.Range(name, -range, range);
        targetPos = new V2Int(xxEnd, yyEnd);

        realSpeed = 200;

        // If both offsets are 0, the magnitude is zero and the speeds stay 0. The first MoveAround
        // then lands at once, because a distance of 0 is within one step.
        unitVector = V2Int.AMinusB(targetPos, currentPos);
        UpdateSpeeds();

        // For example, a magnitude of 1200 gives 1200 / 200 / 60 = 0.1.
        float numSec = unitVector.GetMagnitudeAssumingNoCoordinateChanges() / realSpeed / 60f; //60 frames per second
        initialVisualVspeed = -0.5f * general.gravity * gravityFactor / 1000f * numSec; //not accurate with net counter etc, but by the time it lands it looks nice
        visualVspeed = initialVisualVspeed;

        Vector3 directionVector = new Vector3(xxEnd, yyEnd, 0) - new Vector3(currentPos.x, currentPos.y, 0);
        // For example, a target straight above gives Atan2(1, 0) = 90 degrees about the z axis of
        // visualRotation.
        float angle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;
        visual.transform.rotation = Quaternion.AngleAxis(angle, visualRotation);
        visual.SetActive(true);
        // The transform jumps to the start, with y scaled by general.angleY per mille, before the
        // move toward targetPos begins.
        transformMover.JumpToPos(new Vector2(currentPos.x / 1000f, currentPos.y / 1000f * general.angleY / 1000f), 0);
        SetTransformInMotion(targetPos);

        // Integer Random.Range excludes the upper bound, so the result lies in -20..19.
        // CustomUpdate treats -1 as no spin.
        rotateSpeed = UnityEngine.Random.Range(-20, 20);

        spriteRenderer.material = player.colorScheme.material;
        initDone = 1;
    }


    public void CustomUpdate() {
        if (initDone <= 0 || hasLanded > 0) {
            return;
        }

        // The root transform turns 360 * rotateSpeed / 1000 degrees per call, so 10 gives 3.6
        // degrees.
        if (rotateSpeed != -1) {
            transform.Rotate(new Vector3(0, 0, 360 * rotateSpeed / 1000f));
        }
    }

    public void CustomFixedUpdate() {
        if (initDone <= 0) {
            return;
        }

        // This runs even after landing, but with realSpeed at 0 no further position change
        // happens.
        if (manageMatch.isPaused == 0) {
            MoveAround();
        }
    }

    void MoveAround() {
        // Circle and speeds are refreshed every step, so a change in net.dTime takes effect at
        // once.
        circle = manageMatch.circles[0];
        UpdateSpeeds();

        int distToTarget = V2Int.Distance(currentPos, targetPos);
        minDistEverToTarget = Mathf.Min(distToTarget, minDistEverToTarget);

        // If the remaining distance fits in one step, the object lands where it is; currentPos is
        // not snapped to targetPos.
        if (distToTarget <= timeAdjustedRealSpeed) {
            HitCurrentPos(0);
            return;
        }

        if (hspeed != 0 || vspeed != 0) {
            V2Int v2SpeedVector = new V2Int(hspeed, vspeed);
            SetCurrentPos(V2Int.APlusB(currentPos, v2SpeedVector));
            UpdateVisibilityToCamera();
        }
        // Moving away from the target past twice the closest distance counts as an overshoot and
        // lands the object. For example, a closest distance of 100 and a current distance of 201
        // land it.
        if (distToTarget > minDistEverToTarget * 2) {
            HitCurrentPos(0);
        }
    }

    void SetCurrentPos(V2Int pos) {
        currentPos = pos;
    }

    void UpdateSpeeds() {
        // For example, a net.dTime of 50 gives 200 * 50 * 60 / 1000 = 600 units per step.
        timeAdjustedRealSpeed = realSpeed * net.dTime * 60 / 1000; //speed is in units m/s and dtime in seconds 
        if (unitVector.GetMagnitudeAssumingNoCoordinateChanges() == 0) {
            hspeed = 0;
            vspeed = 0;
        } else {
            // Integer division truncates each component. With unitVector (300, 400), a magnitude
            // of 500 and a step of 600, this gives hspeed 360 and vspeed 480. A truncated step can
            // pass beside the target, and the overshoot check in MoveAround catches that.
            hspeed = timeAdjustedRealSpeed * unitVector.x / unitVector.GetMagnitudeAssumingNoCoordinateChanges();
            vspeed = timeAdjustedRealSpeed * unitVector.y / unitVector.GetMagnitudeAssumingNoCoordinateChanges();
        }
    }

    void UpdateTransformPosition() {
        SetTransformInMotion(targetPos);
    }

    public void UpdateVisibilityToCamera() {
        // The move is reissued only on entering the visible rectangle, so the animation resumes
        // from the current simulated position; leaving view only clears the flag.
        if (manageUI.cameraMoves.visibleRectWorld.Contains(currentPos)) {
            if (visibleToCamera == 0) {
                visibleToCamera = 1;
                UpdateTransformPosition();
            }
        } else {
            if (visibleToCamera == 1) {
                visibleToCamera = 0;
            }
        }
    }

    /// <summary>
    /// Zeroing realSpeed stops further steps, and hasLanded stops the spin. The material in use is
    /// destroyed before the transparent one replaces it.
    /// </summary>
    void HitCurrentPos(int dontGetXp) {
        hasLanded = 1;

        realSpeed = 0;

        if (spriteRenderer.material != null) {
            Destroy(spriteRenderer.material);
        }
        spriteRenderer.material = player.colorScheme.transparentMaterial;
    }

    public void DestroyDetailed() {
        // Repeat calls return here, so particles drop and the object is queued only once.
        if (hasBeenDestroyed > 0) {
            return;
        }

        if (manageMatch.ThingNotNull(shootingThing) > 0) {
            shootingThing = null;
        }

        if (droppableParticles != null) {
            // Particles drop at the object's current simulated position, not at targetPos.
            droppableParticles.Drop(currentPos, circle, 5000, 0);
            droppableParticles = null; //warning: make sure particlesys gets its destroytimer setup when there is actual layering of pdd particles
        }

        hasBeenDestroyed = 1;
        // The object stays registered in droppedWeapons until ActualDestroy processes it from this
        // queue.
        manageMatch.destroyDroppedWeapons.Add(this);

        if (spriteRenderer.material != null) {
            Destroy(spriteRenderer.material);
        }
    }

    public void ActualDestroy() {
        if (Application.isEditor) {
            Debug.Log("droppedweapon Actualdestroy");
        }
        manageMatch.droppedWeapons.Remove(this);
        // Reset clears hasBeenDestroyed and hasLanded before pooling, so the next Init starts
        // fresh.
        Reset();
        generateMap.ReturnArrowToPool(gameObject);
    }

    void SetTransformInMotion(V2Int ttargetPos) {
        Vector2 ttargetPosV3 = new Vector2(ttargetPos.x / 1000f, ttargetPos.y / 1000f);
        // For the launch speed of 200 this is 12, and once the object has landed it is 0.
        float totalSeconds = realSpeed * 60f / 1000f;
        transformMover.MoveToPos(new Vector2(currentPos.x / 1000f, currentPos.y / 1000f), ttargetPosV3, totalSeconds, gravityFactor, 0, MovingMode.angled);
    }
}
