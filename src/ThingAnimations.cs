/*
 * Plays a battle unit's sprite animations by hand, swapping sprite and shadow frames on the
 * Thing's renderers. InitForBattle must run first to cache the manager, Thing, Movement and
 * ThingType references and switch Update on; UnInitForBattle switches it off again. Update picks
 * an attacking, moving or static state, counts down a per-frame timer and advances a frame index.
 * SetManualAnimation changes the state and seeds the timer for frame 0. SetSprite writes the
 * chosen sprite and shadow pair, except for wall-style types.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThingAnimations : MonoBehaviour
{
    /// <summary>
    /// Index into the sprite list of the current animation; reset to 0 on every state change and
    /// while static.
    /// </summary>
    public int manualAnimationFrame;
    public string manualAnimation;
    /// <summary>
    /// Countdown until the next frame; frame durations from the ThingType are added onto it, so any
    /// overshoot carries into the next frame rather than being lost.
    /// </summary>
    public float timeBeforeNextFrame;
    General general;
    ManageMatch manageMatch;
    Thing thing;
    Movement movement;
    ThingType thingType;
    /// <summary>
    /// Greater than zero only between InitForBattle and UnInitForBattle; Update does nothing
    /// otherwise, since the cached references are unset before init.
    /// </summary>
    int initForBattleDone = 0;
    public void InitForBattle()
    {
        general = GameObject.Find("Manager").GetComponent<General>();
        manageMatch = general.manageMatch;
        thing = GetComponent<Thing>();
        movement = GetComponent<Movement>();
        thingType = thing.thingType;
        manualAnimationFrame = 0;
        manualAnimation = "";
        timeBeforeNextFrame = 0;
        initForBattleDone = 1;
    }
    public void UnInitForBattle()
    {
        initForBattleDone = 0;
    }
    private void Update()
    {
        if (initForBattleDone > 0)
        {
            // Animation freezes once the match has finished, and during a pause unless the
            // graphics loading degree is positive.
            if (((general.loadGraphicsDegree <= 0 && manageMatch.isPaused > 0) || (manageMatch.matchIsFinished > 0))) { return; }
            // dtGame*1000 below works out as Time.deltaTime*gameSpeed, so attack frames and
            // action-phase walking follow game speed, while dt*1000 is real milliseconds, e.g.
            // 0.016 s gives 16.
            float dtGame = Time.deltaTime * general.gameSpeed / 1000.0f;
            float dt = Time.deltaTime;
            int oldManualAnimationFrame = manualAnimationFrame;
            if (manualAnimation == "attacking")
            {
                if (thingType.spritesAttacking != null)
                {
                    timeBeforeNextFrame -= dtGame * 1000.0f;
                    // A while rather than an if lets one long update skip several short frames;
                    // e.g. a timer of -30 with frames of 20 each advances two frames and leaves
                    // 10.
                    while (timeBeforeNextFrame <= 0)
                    {
                        manualAnimationFrame += 1;
                        // After the last attack frame the state drops back to static; the loop
                        // still adds the frame-0 attack duration before testing again.
                        if (manualAnimationFrame >= thingType.spritesAttacking.Count)
                        {
                            manualAnimationFrame = 0;
                            SetManualAnimation("static");
                        }
                        timeBeforeNextFrame += thingType.attackAnimationFrameDurations[manualAnimationFrame];
                    }
                    UpdateSpriteWithAttackAnim(oldManualAnimationFrame);
                }
            }
            else
            {
                if (thingType.isMobile > 0)
                {
                    // Mobile things show the moving loop while they move, and also during the
                    // give-orders phase when selected or under the mouse.
                    if (thing.AnimationWiseIsMoving() > 0|| (general.managePhases.phase == Phase.giveOrders && (thing.selectedStatus > 0 || general.manageUI.GetThingsUnderMouse().Contains(thing))))
                    {
                        if(manualAnimation != "moving")
                        {
                            SetManualAnimation("moving");
                        }
                    }
                    else
                    {
                        if (manualAnimation != "static")
                        {
                            SetManualAnimation("static");
                        }
                    }
                }
                if (manualAnimation == "moving")
                {
                    if (thingType.spritesMoving != null)
                    {
                        // In the air the timer is not counted down, so the frame holds unless the
                        // timer was already at or below zero.
                        if (movement.inAir>0)
                        {
                            while (timeBeforeNextFrame <= 0)
                            {
                                manualAnimationFrame += 1;
                                if (manualAnimationFrame >= thingType.spritesMoving.Count)
                                {
                                    manualAnimationFrame = 0;
                                }
                                timeBeforeNextFrame += thingType.movingAnimationFrameDurations[manualAnimationFrame];
                            }
                        }
                        else
                        {
                            // During the action phase walking frames follow game speed; in other
                            // phases they follow real time.
                            if (general.managePhases.IsActionPhaseOrSubSet() > 0)
                            {
                                timeBeforeNextFrame -= dtGame * 1000.0f;
                            }
                            else
                            {
                                timeBeforeNextFrame -= dt * 1000.0f;
                            }
                            while (timeBeforeNextFrame <= 0)
                            {
                                manualAnimationFrame += 1;
                                if (manualAnimationFrame >= thingType.spritesMoving.Count)
                                {
                                    manualAnimationFrame = 0;
                                }
                                timeBeforeNextFrame += thingType.movingAnimationFrameDurations[manualAnimationFrame];
                            }
                        }
                        // The sprite is written only on a frame change, so switching to moving
                        // keeps the current sprite until the first advance.
                        if (manualAnimationFrame != oldManualAnimationFrame)
                        {
                            SetSprite(thingType.spritesMoving[manualAnimationFrame], thingType.spritesMovingShadow[manualAnimationFrame]);
                            
                        }
                    }
                }
                else
                {
                    // Standing still: any ability effect flagged for it selects the type's special
                    // standing pair, otherwise the default pair is used.
                    if (ShouldUseSpecialStandingSprite(thing) > 0)
                    { 
                        if (thing.spriteRenderer.sprite != thingType.shadowSpecialStanding)
                        {
                            SetSprite(thingType.spriteSpecialStanding, thingType.shadowSpecialStanding);
                        }
                    }
                    else
                    {
                        if (thing.spriteRenderer.sprite != thingType.sprite)
                        {
                            SetSprite(thingType.sprite, thingType.shadowSprite);
                        }
                    }
                    // Clearing both here means the next moving or attacking sequence starts from
                    // frame 0 with no leftover time.
                    timeBeforeNextFrame = 0;
                    manualAnimationFrame = 0;
                }
            }
        }
    }
    /// <summary>
    /// Changes state and restarts at frame 0; ignored when graphics are off, the match is over or
    /// the state is unchanged, so repeated calls from Update do not restart a running loop.
    /// Attacking shows its first frame at once, while moving waits for Update.
    /// </summary>
    public void SetManualAnimation(string newAnimation)
    {
        if (general == null || general.loadGraphicsDegree <= 0) return;
        if (general.manageMatch.matchIsFinished > 0) { return; }
        if (manualAnimation == newAnimation) { return; }
        manualAnimation = newAnimation;
        manualAnimationFrame = 0;
        if (manualAnimation == "attacking")
        {
            timeBeforeNextFrame = thingType.attackAnimationFrameDurations[manualAnimationFrame];
            // Passing -1 as the old frame guarantees a difference from frame 0, forcing the first
            // attack sprite to be drawn.
            UpdateSpriteWithAttackAnim(-1);
        }
        else if (manualAnimation == "moving")
        {
            timeBeforeNextFrame = thingType.movingAnimationFrameDurations[manualAnimationFrame];
        }

    }
    public void NewRound()
    {
        SetManualAnimation("static");
    }
    /// <summary>
    /// Writes the attack sprite for the current frame only when it differs from oldFrame and the
    /// renderer and sprite list exist; an index past the list is logged instead.
    /// </summary>
    void UpdateSpriteWithAttackAnim(int oldFrame)
    {
        if (manualAnimationFrame != oldFrame && thing.spriteRenderer != null && thingType.spritesAttacking != null)
        {
            if (manualAnimationFrame < thingType.spritesAttacking.Count)
            {
                SetSprite(thingType.spritesAttacking[manualAnimationFrame], thingType.spritesAttackingShadow[manualAnimationFrame]);
            }
            else
            {
                Debug2.LogError(thingType.name + " manualAnimationFrame >= thingType.spritesAttacking.Count, out of range");
            }
        }
    }
    void SetSprite(Sprite tsprite, Sprite shadow)
    {
        // Wall-style types keep whatever sprites they have; this animation never overrides them.
        if (thing.thingType.wallSpriteStyle > 0) { return; }
        if (thing.spriteRenderer.sprite != tsprite)
        {
            thing.spriteRenderer.sprite = tsprite;
        }
        // A null shadow leaves the existing shadow sprite in place.
        if (shadow != null && thing.shadowRenderer.sprite != shadow)
        {
            thing.shadowRenderer.sprite = shadow;
        }
    }
    /// <summary>
    /// Returns 1 as soon as one active ability effect asks for the special standing sprite, 0
    /// otherwise, including when there are no effects.
    /// </summary>
    int ShouldUseSpecialStandingSprite(Thing t)
    {
        foreach (AbilityEffect ae in t.abilityEffects)
        {
            if (ae.ability.useThingtypeSpecialStandingSprite > 0)
            {
                return 1;
            }
        }
        return 0;
    }
}
