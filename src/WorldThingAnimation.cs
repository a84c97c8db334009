/*
 * Drives frame-by-frame sprite animation for a world thing across "static", "moving" and
 * "attacking" states. Init caches references and enters "moving". Update advances a millisecond
 * timer through the thing type's per-frame durations and writes sprite and shadow through
 * SetSprite. It skips this work outside the world view, off camera, when zoomed far out, or when
 * paused at low graphics. An attack plays once and then falls back to static.
 */
using UnityEngine;

public class WorldThingAnimation : MonoBehaviour
{
	public int manualAnimationFrame;

	public string manualAnimation;

	public float timeBeforeNextFrame;

	private General general;

	private WorldThing worldThing;

	private ThingType thingType;

	/// <summary>
	/// Must run before Update, which uses general, worldThing and thingType. At loadGraphicsDegree
	/// zero or below, the "moving" switch is ignored and manualAnimation stays empty, which Update
	/// treats like static.
	/// </summary>
	public void Init()
	{
		general = GameObject.Find("Manager").GetComponent<General>();
		worldThing = GetComponent<WorldThing>();
		thingType = worldThing.thing.thingType;
		manualAnimationFrame = 0;
		manualAnimation = "";
		timeBeforeNextFrame = 0f;
		SetManualAnimation("moving");
	}

	private void Update()
	{
		if ((general.loadGraphicsDegree <= 0 && general.manageMatch.isPaused > 0) || general.viewID != ViewID.world || general.cameraMoves.WorldV3IsInCamera(base.transform.position) <= 0 || Camera.main.orthographicSize > 50f)
		{
			return;
		}
		// Keeps the frame from before this update, so sprites are reassigned only when the frame
		// actually changes.
		int num = manualAnimationFrame;
		if (manualAnimation == "attacking")
		{
			if (thingType.spritesAttacking == null)
			{
				return;
			}
			// While the next frame is the attack frame, time runs only if the thing is moving, and
			// then at one fifth speed; otherwise the animation holds on the frame before it.
			if (manualAnimationFrame + 1 != thingType.actualAttackFrame)
			{
				timeBeforeNextFrame -= Time.deltaTime * 1000f;
			}
			else if (worldThing.AnimationWiseIsMoving() > 0)
			{
				timeBeforeNextFrame -= Time.deltaTime * 1000f / 5f;
			}
			// A loop, so a long frame time can skip several frames: with 100 ms per frame and the
			// timer at -150, two frames advance and the timer ends at 50.
			while (timeBeforeNextFrame <= 0f)
			{
				manualAnimationFrame++;
				// Wrapping to frame 0 also ends the attack by switching to static; the duration
				// then added still comes from the attack table.
				if (manualAnimationFrame >= thingType.spritesAttacking.Count)
				{
					manualAnimationFrame = 0;
					SetManualAnimation("static");
				}
				timeBeforeNextFrame += thingType.attackAnimationFrameDurations[manualAnimationFrame];
			}
			UpdateSpriteWithAttackAnim(num);
		}
		else
		{
			// Only mobile types switch between moving and static from the thing's movement;
			// immobile ones keep the state last set.
			if (thingType.isMobile > 0)
			{
				if (worldThing.AnimationWiseIsMoving() > 0)
				{
					if (manualAnimation != "moving")
					{
						SetManualAnimation("moving");
					}
				}
				else if (manualAnimation != "static")
				{
					SetManualAnimation("static");
				}
			}
			if (manualAnimation == "moving")
			{
				if (thingType.spritesMoving == null)
				{
					return;
				}
				// Scaled by the world circle's animationSpeed, so a speed of 2 halves each frame's
				// on-screen time.
				timeBeforeNextFrame -= Time.deltaTime * 1000f * worldThing.worldCircle.animationSpeed;
				while (timeBeforeNextFrame <= 0f)
				{
					manualAnimationFrame++;
					if (manualAnimationFrame >= thingType.spritesMoving.Count)
					{
						manualAnimationFrame = 0;
					}
					timeBeforeNextFrame += thingType.movingAnimationFrameDurations[manualAnimationFrame];
				}
				if (manualAnimationFrame != num)
				{
					SetSprite(thingType.spritesMoving[manualAnimationFrame], thingType.spritesMovingShadow[manualAnimationFrame]);
				}
			}
			else
			{
				// Static shows the type's base sprite and keeps the frame and timer at zero.
				if (worldThing.spriteRenderer.sprite != thingType.sprite)
				{
					SetSprite(thingType.sprite, thingType.shadowSprite);
				}
				timeBeforeNextFrame = 0f;
				manualAnimationFrame = 0;
			}
		}
	}

	public void SetManualAnimation(string newAnimation)
	{
		// Ignored before Init, at low graphics, and when the state is unchanged, so asking for the
		// current state again does not restart it.
		if (general == null || general.loadGraphicsDegree <= 0 || manualAnimation == newAnimation)
		{
			return;
		}
		manualAnimation = newAnimation;
		manualAnimationFrame = 0;
		if (manualAnimation == "attacking")
		{
			// Shows the first attack frame at once; -1 as the old frame forces the sprite write.
			// Static sets no timer, since Update zeroes it there.
			timeBeforeNextFrame = thingType.attackAnimationFrameDurations[manualAnimationFrame];
			UpdateSpriteWithAttackAnim(-1);
		}
		else if (manualAnimation == "moving")
		{
			timeBeforeNextFrame = thingType.movingAnimationFrameDurations[manualAnimationFrame];
		}
	}

	private void UpdateSpriteWithAttackAnim(int oldFrame)
	{
		if (manualAnimationFrame != oldFrame && !(worldThing.spriteRenderer == null) && thingType.spritesAttacking != null)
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

	private void SetSprite(Sprite tsprite, Sprite shadow)
	{
		if (worldThing.spriteRenderer.sprite != tsprite)
		{
			worldThing.spriteRenderer.sprite = tsprite;
		}
		// A null shadow leaves the current shadow sprite in place.
		if (!(shadow == null) && worldThing.shadowRenderer.sprite != shadow)
		{
			worldThing.shadowRenderer.sprite = shadow;
		}
	}
}
