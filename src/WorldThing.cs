/*
 * A unit standing on a world circle. Init ties it to its circle, Thing and owning player, adds it
 * to player.worldThings and hides its visuals until a staggered grow-in. Update, which runs only
 * in world view, plays that grow-in, handles right-click deselect and left-click move orders to
 * adjacent circles for the local player's selected unit, and hides visuals that are off camera.
 * Remove undoes the registration with circle and player and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldThing : MonoBehaviour 
{
	public SpriteRenderer ownerSpriteRenderer;
	
	public GameObject visualGroup;
	public SpriteRenderer spriteRenderer;

	public WorldCircle worldCircle;
	public GameObject selectedObject;
	/// <summary>
	/// 0/1 flags such as this and selectedStatus use int, with above 0 meaning set.
	/// </summary>
	public int visible;
	public int selectedStatus;
	public int realMovementRange;
	public SpriteRenderer shadowRenderer;
	public Animator spriteAnimator;

	/// <summary>
	/// Offset within a row that RefreshSortWithFlip adds to or subtracts from the sort order.
	/// </summary>
	public int indexInRowForSort;
	
	
	float timeUntilShow;
	int hasBeenShown;
	float visualScale;
	/// <summary>
	/// visualScale starts at 0 and grows toward visualScaleTarget, which Init sets from the group's
	/// scale.
	/// </summary>
	float visualScaleTarget;

	public List<AIWorldThingAction> aiWorldActions = new List<AIWorldThingAction> ();

	public int aiOrdersGiven;
	public int isFromHunterCircle;

	public WorldThingMovement worldThingMovement;
	public WorldThingOrders worldThingOrders;
	public WorldThingAnimation worldThingAnimation;
	public Thing thing;
	public Player player;
	public QuestGiver questGiver;
	
	General general;
	ManageUI manageUI;
	ManageSound manageSound;
	WorldSelectionManager worldSelectionManager;
	WorldManager worldManager;
	WorldUI worldUI;
	
	public void Init (WorldCircle worldCircle, int permaID, Thing thing, int indexInCircle)
	{
		this.worldCircle = worldCircle;
		this.thing = thing;
		// A null thing stops Init before any manager or player reference is set.
		if (thing == null) {
			Debug.LogError ("WorldThing init: thing null");
			return;
		}
		this.player = thing.player;
		
		GameObject GO = GameObject.Find("Manager");
		general = GO.GetComponent<General>();
		manageUI = GO.GetComponent<ManageUI> ();
		manageSound = GO.GetComponent<ManageSound> ();
		worldSelectionManager = GO.GetComponent<WorldSelectionManager> ();
		worldManager = GO.GetComponent<WorldManager> ();
		worldUI = GO.GetComponent<WorldUI> ();
		worldThingAnimation = GetComponent<WorldThingAnimation> ();


		RefreshOwnerVisual ();


		DeSelect ();

		worldThingOrders.Init (general);
		worldThingAnimation.Init ();
		worldThingMovement.Init ();
		spriteRenderer.sprite = thing.thingType.sprite;
		shadowRenderer.sprite = thing.thingType.shadowSprite;
		spriteRenderer.material = player.worldColorScheme.material;
		realMovementRange = 1000;
		
		
		player.worldThings.Add (this);
		
		// Human players' units are drawn 1.5 times larger, and this scale becomes the grow-in
		// target.
		if (thing.player.isHumanPlayer > 0) {
			float s = 1.5f;
			visualGroup.transform.localScale = new Vector3 (s, s, 1);
		}
		
		visualGroup.SetActive (false);
		// Staggers appearance by position in the circle: index 2 waits 0.1 + 2 * 0.1 = 0.3
		// seconds.
		timeUntilShow = 0.1f + indexInCircle * 0.1f;
		visualScaleTarget = visualGroup.transform.localScale.x;
	}


	void Update()
	{
		if (general.viewID != ViewID.world)
		{
			return;
		}
		UpdateSpawnSlowly ();

		if (selectedStatus > 0)
		{
			if (Input.GetMouseButtonDown (1)) {
				DeSelect ();
			}

			if (player.id == general.locallyControlledPlayer.id)
			{
				if (general.worldTurnsManager.worldPhase == WorldPhase.giveOrders && Input.GetMouseButtonDown (0) && manageUI.ClickedOnUI(0) <= 0 && manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0)
				{
					WorldCircle c = worldUI.mouseWorldCircle;

					// The target must be another circle that has finished its own grow-in and is
					// adjacent to the unit's circle.
					if (c != null && c != worldCircle && c.visualScale >= c.visualScaleTarget && worldCircle.adjecentCircles.Contains(c)) 
					{

						int showedTip = 0;
						long circleStrengthsOfPlayer = c.GetPlayerStrength (c.player);
						// Shows the tip when the target's owner strength exceeds both twice the
						// world strength floor and twice strengthDivider. A shown tip uses up this
						// click and no order is given.
						if (circleStrengthsOfPlayer > worldManager.circleStrengthFloor * 2 && circleStrengthsOfPlayer > general.strengthDivider * 2) {
							showedTip = general.tutorialManager.ShowWorldFullScreenTipIfApplicable (WorldFullScreenTipID.tooStrongCirclePerhaps);
						}
						if (showedTip <= 0)
						{


							// Showing the AI tokens or the reputation warning replaces the direct
							// order.
							if (general.showCircleTokensBeforeAttack > 0 && c.aiTokenMaps [c.player.id].HasAnyTokens () > 0)
							{
								general.tokenAssigningUI.ShowCircleAITokensOfOwner (c);
							}
							else
							{
								QuestGiver myQG = c.player.GetFirstAliveDiscoveredQuestGiver ();
								if (myQG != null && myQG.playerReputation > general.questManager.maxRepIfBattleVsQGPlayer) {
									general.questUI.ShowReputationLossWarningBeforeAttack(myQG, c);
								}
								else 
								{
									ConfirmMoveOrderForLocalPlayer (c);
								}
							}
						}
					}
				}
			}
		}
		if (thing.player.id == general.locallyControlledPlayer.id && worldCircle != null) {
			worldCircle.UpdateWorldThingAnimationsAndFlip();
		}

		// Visibility and animation are handled only after the grow-in is done.
		if (visualScale >= visualScaleTarget) {
			if (selectedStatus <= 0 && general.cameraMoves.WorldV3IsInCamera (transform.position, 0.2f) <= 0) {
				visualGroup.SetActive (false);
			} 
			else 
			{
				visualGroup.SetActive(true);
				// Animation is off above orthographic size 30 and on below 29; between them it
				// keeps its state, so zooming near the limit does not toggle it every frame.
				if (Camera.main.orthographicSize > 30) {
					spriteAnimator.enabled = false;
				}
				if (Camera.main.orthographicSize < 29) {
					spriteAnimator.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Gives the unit its single move order, replacing earlier ones, and ends the world turn right
	/// away.
	/// </summary>
	public void ConfirmMoveOrderForLocalPlayer(WorldCircle c)
	{
		Order newOrder = general.manageOrders.CreateWorldMovementOrder (this, c);
		worldThingOrders.AddAndOverwriteNewOrder (newOrder);
		FlipTowards (worldUI.mouseWorldPosVector2);
		DeSelect ();
		if (general.loadSounds > 0) {
			general.manageSound.PlayCreatureResponse (thing.thingType, thing.thingType.thingSoundSet.confirm);
		}
		general.worldTurnsManager.EndTurn ();
	}


	void UpdateSpawnSlowly ()
	{
		if (visualScale == visualScaleTarget) {
			return;
		}
		
		// Off-camera units skip the animation and snap straight to full size.
		if (general.cameraMoves.WorldV3IsInCamera (transform.position, 0.2f) <= 0) {
			hasBeenShown = 1;
			visualScale = visualScaleTarget;
			visualGroup.SetActive (true);
			visualGroup.transform.localScale = new Vector3 (visualScale, visualScale, 1);
		}
		
		// Waits for the circle's own grow-in and for all world menus to close before counting
		// down.
		if (worldCircle.visualScale == worldCircle.visualScaleTarget && general.worldUI.AnyWorldMenuIsOpen() <= 0) {
			
			if (hasBeenShown <= 0) {
				timeUntilShow -= Time.deltaTime;
				if (timeUntilShow <= 0) {
					visualGroup.SetActive (true);
					hasBeenShown = 1;
				}
			}
			if (hasBeenShown > 0 && visualScale < visualScaleTarget) {
				// Each frame closes 5% of the remaining gap: from 0 toward 1.5 the first step
				// gives 0.075. It snaps to the target once within 0.05.
				visualScale += (visualScaleTarget - visualScale) * 0.05f;
				if (Mathf.Abs (visualScale - visualScaleTarget) < 0.05f) {
					visualScale = visualScaleTarget;
				}
				visualGroup.transform.localScale = new Vector3 (visualScale, visualScale, 1);
			}
		}
	}
	
	void RefreshOwnerVisual()
	{
		ownerSpriteRenderer.color = player.worldColorScheme.color;
	}
	

	
	/// <summary>
	/// The quest giver is marked dead before the circle and the player drop this unit.
	/// </summary>
	public void Remove()
	{
		if (questGiver != null) {
			questGiver.MarkDead ();
		}

		if (worldCircle != null) {
			worldCircle.RemoveThing (this, 1);
		} else {
			Debug.LogError ("Worldthing remove: circle null");
		}

		player.worldThings.Remove (this);
		if (this.gameObject) {
			GameObject.Destroy (this.gameObject);
		}
	}
	
	public void SelectThis ()
	{
		selectedStatus = 1;
		selectedObject.SetActive (true);

		// Selecting a local player's unit clears its pending new orders.
		if (thing != null && thing.player == general.locallyControlledPlayer) {
			worldThingOrders.ClearNewOrders ();
		}
	}
	
	public void DeSelect ()
	{
		selectedStatus = 0;
		if (selectedObject) {
			selectedObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Returns 1 only when movement has finished and no orders are waiting to be applied.
	/// </summary>
	public int FinishedForTheRound()
	{
		if (worldThingMovement.MovementIsFinished () <= 0 || worldThingOrders.ordersToApply.Count > 0) {
			return 0;
		}
		return 1;
	}
	
	public void EndOfWorldActionPhase ()
	{
	}

	/// <summary>
	/// Null is rejected with an error, so this cannot clear an assigned quest giver.
	/// </summary>
	public void SetQuestGiver (QuestGiver questGiver)
	{
		if (questGiver != null) {
			this.questGiver = questGiver;
		} else {
			Debug.LogError ("Thing.SetQuestGiver: questgiver null");
		}
	}

	public int AnimationWiseIsMoving()
	{
		return 1;
	}

	/// <summary>
	/// Has two states. When ordering, then only flipped when ordering. When not ordering, then flipped only upon reaching, but not when aggroing
	/// </summary>
	/// <param name="worldPosUnity">World position unity.</param>
	public void FlipTowards(Vector2 worldPosUnity) 
	{
		// Skipped while any in-game or world menu is open.
		if (general.manageUI.AnyInGameMenuOrWorldMenuIsOpen() > 0) {
			return;
		}
		// Flipped unless the target is strictly to the right, so a target straight above or below
		// also flips.
		bool b = true;
		if (transform.position.x < worldPosUnity.x) {
			b = false;
		}
		spriteRenderer.flipX = b;
		shadowRenderer.flipX = b;
		RefreshSortWithFlip ();
	}

	public void RefreshSortWithFlip()
	{
		// Units lower on screen get higher orders and draw on top. Example: y = -3.27 gives
		// (int)32.7 = 32; with indexInRowForSort 2 that is 34 when flipped and 30 when not.
		int sortRow = (int)(-transform.position.y * 10);
		if (spriteRenderer.flipX) {
			sortRow += indexInRowForSort;
		} else {
			sortRow -= indexInRowForSort;
		}
		spriteRenderer.sortingOrder = sortRow;
	}
}
