/*
 * Runs one combat match. It owns the lists of everything on the battlefield, advances the
 * simulation one game step at a time and decides when the match ends. ApplyOrders files each
 * active player's orders for the current lockstep onto their things, or into buy, spawn and
 * transfer logic. RefreshWorld then resolves projectiles, start-of-round shots, movement,
 * per-thing updates, deaths, loot and deferred creation in a fixed order. Creation and destruction
 * are queued in request lists and drained only at set points, so the main lists are never changed
 * while being iterated. Victory checks set matchIsFinished; Update then coordinates the end with
 * other networked players and calls ApplyBattleEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ManageMatch : MonoBehaviour {
	//this script should be on a game object that exists for the entire combat match.

	General general;
	/// <summary>
	/// Sibling managers, all looked up on this same GameObject in Awake; steamManager is instead
	/// found by object name. Every method here assumes Awake has already run.
	/// </summary>
	ManageContent manageContent;
	Net net;
	ManageUI manageUI;
	public GenerateMap generateMap;
	ManageOrders manageOrders;
	ManageAI ai;
	Saving saving;
	LocalizationManager localizationManager;
	ManageSound manageSound;
	ManageAnalytics manageAnalytics;
	ManageSelection manageSelection;
	ManageChat manageChat;
	SteamManager steamManager;
	ManagePhases managePhases;
	DialogueManager dialogueManager;
	WorldManager worldManager;

	//Variables:
	public int maxMapSize;
	/// <summary>
	/// Battle clock in net.dTime units, advanced once per RefreshWorld and zeroed by StartBattle.
	/// UnPause restarts the lockstep stopwatch only once this exceeds 10000.
	/// </summary>
	public int levelDuration;
	/// <summary>
	/// Advanced by real frame time in Update, and only while a battle is ongoing, the match is
	/// unpaused and no desync recovery is running.
	/// </summary>
	public float levelDurationInUnityTimeLocal; //similar to levelDuration, but mystically different from id to id even if they are in perfect sync upon battle start. maybe due to framedroppignspeeds?
	/// <summary>
	/// Accumulates net.dTime. Once it exceeds 5000, RefreshWorld resets it and purges inactive
	/// droppable particles.
	/// </summary>
	int slowTimer = 0;
	/// <summary>
	/// Set to 1 by CheckVictoryAndDefeatCondition on victory. While it is set, that check returns
	/// at once, so a victory is detected only once until StartBattle clears it.
	/// </summary>
	public int matchIsFinished;
	public int matchFinishResult;
    /// <summary>
    /// Nonzero stops the local clock and makes Update show the pause overlay. Awake starts paused,
    /// and StartBattle clears the flag.
    /// </summary>
    public int isPaused;
		public int lastAssignedThingPermaId;
    /// <summary>
    /// -1 means no click has been recorded; Awake, StartBattle and CleanLastBattle all reset these
    /// two markers to -1.
    /// </summary>
    public int lastGameStepWhereThingWasRightClicked;
		public int lastGameStepWhereThingWasLeftClicked;
		public int worldPopulationPeak;
		/// <summary>
		/// CleanLastBattle refills this from the PvP maximum, which Awake sets to 3.
		/// </summary>
		public int pauseAttemptsRemainingForLocalPlayer;
		public int pauseAttemptsRemainingForLocalPlayerMaxPvp;
		public int pauseAttemptsRemainingForLocalPlayerMaxCoop;
    /// <summary>
    /// Target cell for winIfMoveLeaderToGrid; it is compared field by field with a human king's
    /// movement.gridPos.
    /// </summary>
    public V2Int winGridPos = new V2Int(0, 0);
		public int boughtThingPlacementInitialMinDist;
		public int boughtThingPlacementMinDistReduction;
		/// <summary>
		/// Mission goals, each switched off at 0. They are evaluated only in coop or when at most
		/// one human player is counted.
		/// </summary>
		public int winAfterRounds;
		public int winAfterRoundsForPostBattleInfo;
		public int loseAfterRounds;
		public int winIfGold;
		public int winIfMineAllMines;
		/// <summary>
		/// In overworld battles, decides whether a non-human player is defeated by losing its king
		/// or only by losing all fighting units.
		/// </summary>
		public int winIfKillHostileLeaders;
		public int winIfMoveLeaderToGrid;
	public int lockstepIDAtLastBattleFinishedMoment;
		public int lastGameWasQuittedNotLostInGameplay;
		public WorldBattle worldBattle;

		/// <summary>
		/// Running sum of the thingType ids of destroyed things. It wraps to stay below 1000000 and
		/// is reset by CleanLastBattle.
		/// </summary>
		public int lastDestroyedThingIdsSum;

    /// <summary>
    /// Entries may be null or already flagged destroyed, so every loop over this list filters with
    /// ThingNotNull.
    /// </summary>
    public List<Thing> battleThings = new List<Thing>();
		public List<Circle> circles = new List<Circle>();
		public List<Arrow> arrows = new List<Arrow>();
		public List<DroppedWeapon> droppedWeapons = new List<DroppedWeapon>();
		public List<DeadThing> deadThings = new List<DeadThing>();
		public List<Mine> mines = new List<Mine>();
		public List<DeadArrow> deadArrows = new List<DeadArrow>();
		/// <summary>
		/// Scratch list rebuilt in each RefreshWorld, holding the things that compete for their
		/// next grid cell this step.
		/// </summary>
		public List<Thing> moveThings = new List<Thing>();

		/// <summary>
		/// Indexed 0 to maxMapSize inclusive on both axes.
		/// </summary>
		public Circle[,] circlesGrid;

		/// <summary>
		/// While 1, DestroyThingsBasedOnRequests is iterating destroyThings. New requests then go
		/// to destroyThingsBackLog, so the foreach never sees its list modified.
		/// </summary>
		public int destroyThingsIsLocked;
		List<Thing> destroyThings = new List<Thing>();
		public List<Thing> destroyThingsBackLog = new List<Thing>();
		public List<Arrow> destroyArrows = new List<Arrow>();
		public List<DroppedWeapon> destroyDroppedWeapons = new List<DroppedWeapon>();
		/// <summary>
		/// Kill rewards, applied and cleared right after thing destruction in each RefreshWorld.
		/// </summary>
		public List<LootThingPacket> lootThingPackets = new List<LootThingPacket>();

		/// <summary>
		/// Deferred creation queues. RefreshWorld drains each one from its last entry to its first,
		/// so new objects never join lists while those lists are being walked.
		/// </summary>
		public List<CreateThingRequest> createThingRequests = new List<CreateThingRequest>();
		public List<CreateMineRequest> createMineRequests = new List<CreateMineRequest>();
		public List<CreateArrowRequest> createArrowRequests = new List<CreateArrowRequest>();
		public List<CreateDroppedWeaponRequest> createDroppedWeaponRequests = new List<CreateDroppedWeaponRequest>();

		/// <summary>
		/// Applied in insertion order and then cleared near the end of RefreshWorld.
		/// </summary>
		public List<SelectionModifyByOneRequest> selectionModifyByOneRequests = new List<SelectionModifyByOneRequest>();

		public List<DroppableParticles> droppableParticles = new List<DroppableParticles>();
		public Player monsterOwnerPlayer;

		/// <summary>
		/// Counts MarkPlayerDefeated calls in the current battle. Beyond 20 it logs in the editor,
		/// and CleanLastBattle resets it.
		/// </summary>
		int markDefeteadCount = 0;
		/// <summary>
		/// Countdown between ReachedMatchEnd announcements. After the k-th announcement it is set
		/// to k times sendMatchEndTimerMax.
		/// </summary>
		float sendMatchEndTimer = 0;
		float sendMatchEndTimerMax = 0.1f;
		/// <summary>
		/// Players waiting to be defeated. UpdatePlayerSurrender drains this list only once the
		/// action phase is over.
		/// </summary>
		public List<Player> playersToMarkDefeated = new List<Player>();

		/// <summary>
		/// Set when a multiplayer victory is found; while set, Update keeps announcing the match
		/// end to the network.
		/// </summary>
		int needsToSendMatchEnd = 0;
		int applyMatchEndTimerStarted = 0;
		float applyMatchEndTimer = 0;
		/// <summary>
		/// Delay in seconds before ApplyBattleEnd: 3 normally, and the overworld value of 0 when
		/// the local player is still undefeated there.
		/// </summary>
		float applyMatchEndTimerNotOverworld = 3;
		float applyMatchEndTimerOverworld = 0;
		/// <summary>
		/// Guard that lets ApplyBattleEnd act only once; StartBattle clears it.
		/// </summary>
		int matchEndHasBeenApplied = 0;
		int timesSentMatchEnd = 0;

		/// <summary>
		/// Seconds left before the overworld retry overlay appears after the local leader falls.
		/// leaderCrushedTimerOff (-9999) is the idle value, which Update tests by equality.
		/// </summary>
		float leaderCrushedTimer = 0;
		float leaderCrushedTimerMax = 2;
		float leaderCrushedTimerOff = -9999;

    /// <summary>
    /// Caches sibling components and sets match defaults. Starting with isPaused at 1 keeps the
    /// local clock still until StartBattle runs.
    /// </summary>
    void Awake () {
        general = GetComponent<General> ();
				manageContent = GetComponent<ManageContent>();
        net = GetComponent<Net> ();
				generateMap = GetComponent<GenerateMap>();
				manageUI = GetComponent<ManageUI>();
				manageOrders = GetComponent<ManageOrders>();
				ai = GetComponent<ManageAI>();
				saving = GetComponent<Saving>();
				localizationManager = GetComponent<LocalizationManager>();
				manageSound = GetComponent<ManageSound>();
				manageAnalytics = GetComponent<ManageAnalytics>();
				manageSelection = GetComponent<ManageSelection>();
				manageChat = GetComponent<ManageChat>();
				managePhases = GetComponent<ManagePhases>();
				dialogueManager = GetComponent<DialogueManager>();
				worldManager = GetComponent<WorldManager>();

				steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>(); //this generates error logs since it's not awake at this point. that's unneccessary but not a breaking prob.

				isPaused = 1;
				maxMapSize = 18;
				// With maxMapSize 18 this is a 19 by 19 array.
				circlesGrid = new Circle[maxMapSize+1,maxMapSize+1];
				lastGameStepWhereThingWasRightClicked = -1;
				lastGameStepWhereThingWasLeftClicked = -1;
				pauseAttemptsRemainingForLocalPlayerMaxPvp = 3;
				pauseAttemptsRemainingForLocalPlayerMaxCoop = 10;
				boughtThingPlacementInitialMinDist = 700;
				boughtThingPlacementMinDistReduction = 20;
				// Parks the leader-crushed countdown in its idle state.
				leaderCrushedTimer = leaderCrushedTimerOff;
    }

    /// <summary>
    /// Frame-driven work that runs separately from lockstep steps: the surrender queue, the
    /// match-end handshake, the first-target highlight, the local clock and pause overlay, the
    /// debug win hotkey and the leader-crushed countdown.
    /// </summary>
    void Update () {
			UpdatePlayerSurrender();
			UpdateSendAndApplyMatchEnd();
			UpdateRangeFirstTargetVisual();

			// During desync recovery neither the local clock nor the pause overlay is touched.
			if (net.IsRecoveringFromDesync() <= 0) {
				if (general.battleIsOngoing > 0 && isPaused <= 0) {
					levelDurationInUnityTimeLocal += Time.deltaTime;
				}
				if (general.battleIsOngoing > 0 && isPaused > 0) {
					manageUI.ShowInGameOverlay(ManageUI.InGameOverLay.pauseOverlay);
				}
				else {
					// Hides the overlay only when the pause overlay is the active one, so other
					// in-game overlays remain when play resumes.
					if (manageUI.activeInGameOverlay == ManageUI.InGameOverLay.pauseOverlay) {
						manageUI.HideInGameOverlay();
					}
				}
			}

			// Debug shortcut, Left Shift plus X, active only with debugModeCE during an ongoing
			// battle view.
			if (general.debugModeCE > 0 && general.viewID == ViewID.battle && general.battleIsOngoing > 0) {
				if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.X)) {
					WinBattleDebug();
				}
			}

			// Counts down in real time even while paused, since Pause is called together with
			// arming it. When it reaches zero or below, it returns to the idle value and shows the
			// overworld retry overlay once. Example: armed with 2, the overlay appears about two
			// seconds later.
			if (leaderCrushedTimer != leaderCrushedTimerOff) {
				if (leaderCrushedTimer > 0) {
					leaderCrushedTimer -= Time.deltaTime;
				}
				else {
					leaderCrushedTimer = leaderCrushedTimerOff;
					general.worldUI.ShowTurnLimitExceededOrDiedOW(1);
				}
			}
    }

		/// <summary>
		/// Resolves one game step. The order of steps is fixed: projectiles first, then
		/// start-of-round move cancels and shots, queued thing creation, movement, per-thing
		/// updates, death checks, destruction, loot, other creations, selection changes, clocks,
		/// the victory check, and last the phase manager.
		/// </summary>
		public void RefreshWorld() {
			//ARROWS UPDATE & MOVE must be above CustomUpdate of battlethings to not get dead arrows ( for example not updating her position) due to shooter thing being dead when arrow was destroyed:
			for (int i = 0; i < arrows.Count; i++) {
				if (arrows[i] != null && arrows[i].hasBeenDestroyed <= 0) {
					arrows[i].CustomUpdate ();
					arrows[i].CustomFixedUpdate ();
				}
			}

			// Dropped weapons are advanced in the same way as arrows, also before any thing
			// updates.
			for (int i = 0; i < droppedWeapons.Count; i++) {
				DroppedWeapon dw = droppedWeapons[i];
				if (dw != null && dw.hasBeenDestroyed <= 0) {
					dw.CustomUpdate ();
					dw.CustomFixedUpdate ();
				}
			}

			//do orders that need to be applied at start of resolving this gamestep:
			//cancel-move-orders must be applied before move orders.
			if (net.gameStepIdInCurrentRound == 0) {
				//Point blank melee attack cancels cancelMove
				List<Thing> thingsToCancelMoveFor = new List<Thing>();
				// First pass. For each thing whose first pending shoot order uses an ability with
				// targetSkipTurn, collect every splash-eligible thing in circles[0] within
				// targetingSplashRadius of the order's target point (xTimesK, yTimesK). Clearing
				// waits for the loop below, so clearing one thing's orders cannot change what a
				// thing later in battleThings reports during this pass.
				for (int i = 0; i < battleThings.Count; i++) {
					Thing t = battleThings[i];
					if (ThingNotNull(t) > 0) {
						Order o = t.thingOrders.GetFirstShootingOrderFromOrdersToApply();
						if (o != null) {
							Ability a = manageContent.defineAbilities.GetAbilityFromId(o.i2); 
							if (a != null) {
								if (a.targetSkipTurn > 0) {
									//splashtargetskipturn abilities: get everyone nearby and cancel their cancelmove/move orders
									V2Int tPos = new V2Int(o.xTimesK, o.yTimesK);
									// Only the first circle is scanned, so this step needs at
									// least one circle to exist.
									foreach (Thing nearbyThing in circles[0].things) {
										if (ThingNotNull(nearbyThing) > 0) {
											if (t.player.CanTargetPlayerWithAbility(nearbyThing.player, a) > 0) {
												if (nearbyThing.CanBeTargetedByAbilityIgnoringHostility(a, t) > 0){
													if (nearbyThing.ValidForSplashDamage() > 0) {
														// The radius test is inclusive: a thing exactly
														// targetingSplashRadius away is caught.
														if (V2Int.Distance(tPos, nearbyThing.currentPos) <= a.targetingSplashRadius) {
															thingsToCancelMoveFor.Add(nearbyThing);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Runs after every shooter has been read. A thing inside two such splashes appears
				// twice in the list and is simply cleared twice.
				foreach (Thing t in thingsToCancelMoveFor) {
					t.thingOrders.ClearOrdersToApply(1);
				}

				//Ranged+point blank: splashtargetmovestop abilities: get everyone nearby and cancel their move orders
				for (int i = 0; i < battleThings.Count; i++) {
					// Second pass. Abilities with targetMovementSpeedAndRangeFactor below 1000 and
					// arrowSpeed -1 strip move and movement-ability orders from things in range
					// right away, using the same eligibility tests as the first pass.
					Thing t = battleThings[i];
					if (ThingNotNull(t) > 0) {
						Order o = t.thingOrders.GetFirstShootingOrderFromOrdersToApply();
						if (o != null) {
							Ability a = manageContent.defineAbilities.GetAbilityFromId(o.i2); 
							if (a != null) {
								if ((a.targetMovementSpeedAndRangeFactor < 1000 && a.arrowSpeed == -1)) { //We ignore passing these type of movestop order to the arrow
									V2Int tPos = new V2Int(o.xTimesK, o.yTimesK);
									foreach (Thing nearbyThing in circles[0].things) {
										if (ThingNotNull(nearbyThing) > 0) {
											if (t.player.CanTargetPlayerWithAbility(nearbyThing.player, a) > 0) {
												if (nearbyThing.CanBeTargetedByAbilityIgnoringHostility(a, t) > 0){
													if (nearbyThing.ValidForSplashDamage() > 0) {
														if (V2Int.Distance(tPos, nearbyThing.currentPos) <= a.targetingSplashRadius) {
															nearbyThing.thingOrders.ClearMoveOrdersAndMovementAbilityOrdersToApply();
														}
													}
												}
											}
										}
									}
								}
							}
						}	
					}
				}
				//apply shootorders
				for (int i = 0; i < battleThings.Count; i++) {
					// Third pass. Each thing fires its first pending shoot order whose ability id
					// resolves, then removes that order from ordersToApply and records it as
					// lastAppliedOrder. An order whose ability cannot be found stays pending.
					Thing t = battleThings[i];
					if (ThingNotNull(t) > 0) {
						Order o = t.thingOrders.GetFirstShootingOrderFromOrdersToApply();
						if (o != null && manageContent.defineAbilities.GetAbilityFromId(o.i2) != null) {
							t.ApplyShootOrder(o.xTimesK, o.yTimesK, o.i2, o.ids);
							t.shooting.CustomUpdateShoot ();
							t.thingOrders.ordersToApply.Remove(o);
							t.thingOrders.lastAppliedOrder = o;
						}
					}
				}
			}
			//create thing requests:
			for (int i = createThingRequests.Count-1; i >= 0 ; i--) {
				generateMap.CreateThingFromRequestDuringBattle(createThingRequests[i]);
				createThingRequests.RemoveAt(i);
			}

			//move things:
			for (int i = 0; i < battleThings.Count; i++) {
				// Every live thing computes its intended next cell and speeds before anyone moves,
				// so all intentions are based on the same pre-move positions.
				if (ThingNotNull(battleThings[i]) > 0) {
					battleThings[i].movement.CalcNextGridAndSpeeds();
				}
			}
			// Only things whose movement is unfinished, that have a next cell to apply and that
			// have no retry wait enter the contest for cells.
			moveThings.Clear();
			foreach (Thing t in battleThings) {
				if (ThingNotNull(t) > 0) {
					if (t.movement.MovementIsFinished() <= 0) {
						if (t.movement.nextGridNeedsApplying > 0) {
							if (t.movement.retryTimer <= 0) {
								moveThings.Add(t);
							}
						}
					}
				}
			}
			//stable quick sort:
			moveThings.Sort(delegate(Thing t1, Thing t2) {return t1.currentPos.y.CompareTo(t2.currentPos.y);});
			moveThings.Sort(delegate(Thing t1, Thing t2) {return t2.currentPos.x.CompareTo(t1.currentPos.x);});
			moveThings.Sort(delegate(Thing t1, Thing t2) {return t1.isKing.CompareTo(t2.isKing);}); //king moves last
			moveThings.Sort(delegate(Thing t1, Thing t2) {return t1.realMovementRange.CompareTo(t2.realMovementRange);});
			// This last Sort decides which key always holds in the result: ascending realSpeed.
			// Because the loop below walks from the end, the things with the highest realSpeed try
			// first in every pass.
			moveThings.Sort(delegate(Thing t1, Thing t2) {return t1.realSpeed.CompareTo(t2.realSpeed);});
			// In each pass every remaining mover tries once, and a successful move removes it,
			// which can free a cell for a blocked mover in the next pass. The budget of 2 + 2n
			// passes bounds the loop; with 3 movers there are at most 8 passes.
			var movementTryAttempts = 2 + moveThings.Count*2;
			while (movementTryAttempts > 0 && moveThings.Count > 0) {
				movementTryAttempts--;
				for (int i = moveThings.Count-1; i >= 0; i--) {
					if (moveThings[i].movement.TryMoveToNextGrid() > 0) {
						moveThings.RemoveAt(i);
					}
				}
			}
			// Reached when the pass budget is used up. Any things still waiting are copied out and
			// each gets one more TryMoveToNextGrid whose result is not checked, and moveThings
			// ends empty. If the last budgeted pass already moved everyone, the copy is empty.
			if (movementTryAttempts <= 0) {
				//this happens very rarely, but we need to prevent stacking - even if it means that many moveThings have the possibility to bypass the is full restraint.
				List<Thing> leftOverMoveThings = new List<Thing>();
				foreach (Thing t in moveThings) {
					leftOverMoveThings.Add(t);
				}
				moveThings.Clear();
				for (int i = leftOverMoveThings.Count-1; i >= 0; i--) {
					leftOverMoveThings[i].movement.TryMoveToNextGrid();
				}
			}

			//update movementspeeds: 
			for (int i = 0; i < battleThings.Count; i++) {
				// Positions advance from speeds only after every grid move of this step has been
				// settled.
				if (ThingNotNull(battleThings[i]) > 0) {
					battleThings[i].movement.UpdateCurrentPosFromSpeeds();
				}
			}

			//serialized rounds: this leads to the potemkin-village/tequila issue when sending orders. We can't always finish positional updates this lockstep if we do at beginning of update, so the orders get applied based ononthings current position that seems to have already moved (but isnt seens as originalPos is only saved next frame)
        //battle things:
        for (int i = 0; i < battleThings.Count; i++) {
            // Per-thing logic runs after all positions have been updated for this step.
            if (ThingNotNull(battleThings[i]) > 0) {
                battleThings[i].CustomUpdate ();
            }
        }

				//Check and fix <0 hpovermax in case of multi-death to not show green bars.
				//because this is for multideath resolving
				for (int i = 0; i < battleThings.Count; ++i) {
					// Kept as a separate pass after every CustomUpdate, so all deaths from
					// simultaneous hits are known before any HP overmax is corrected.
					var t = battleThings[i];
					if (ThingNotNull(t) > 0) {
						t.CheckIfShouldDieAndFixHPOvermax();
					}
				}

			// Destruction comes after all updates, so things killed this step still took part in
			// it. Loot packets queued during the step are applied right after.
			DestroyThingsBasedOnRequests();

			for (int i = 0; i < lootThingPackets.Count; i++) {
				if (lootThingPackets[i] != null) {
          ApplyLootThingPacket(lootThingPackets[i]);
				}
			}
			lootThingPackets.Clear ();

			generateMap.IncreaseArrowPoolIfNecessary();
			// Arrows and dropped weapons flagged as destroyed are released after thing
			// destruction, each queue being emptied as it is processed.
			DestroyArrowsBasedOnRequests();
			DestroyDroppedWeaponsBasedOnRequest();

			//create things based on create requests:
			for (int i = createMineRequests.Count-1; i >= 0 ; i--) {
				// Mine, arrow and dropped-weapon requests queued during this step are created only
				// now, after every update of the step has run. Each queue empties from its end.
				CreateMineRequest cmr = createMineRequests[i];
				// The request's mineType id is cast to MineID for generateMap.
				generateMap.CreateMine (cmr.gridX, cmr.gridY, (MineID)cmr.mineType.id);
				createMineRequests.RemoveAt(i);
			}
			for (int i = createArrowRequests.Count-1; i >= 0 ; i--) {
				generateMap.CreateArrowFromRequest(createArrowRequests[i]);
				createArrowRequests.RemoveAt(i);
			}
			for (int i = createDroppedWeaponRequests.Count-1; i >= 0 ; i--) {
				generateMap.CreateDroppedWeaponFromRequest(createDroppedWeaponRequests[i]);
				createDroppedWeaponRequests.RemoveAt(i);
			}

			for (int i = 0; i < selectionModifyByOneRequests.Count; i++) {
				manageSelection.ApplySelectionModifyByOneRequest(selectionModifyByOneRequests[i]);
			}
			selectionModifyByOneRequests.Clear();

			// Both step clocks advance by the per-step time net.dTime.
			levelDuration += net.dTime;
			slowTimer += net.dTime;

			// Victory is checked every step, ahead of the occasional particle purge and the phase
			// manager's update.
			CheckVictoryAndDefeatCondition();
			// The test is strictly greater than 5000. Example: with dTime 100, slowTimer reaches
			// 5000 after 50 steps, so the purge runs on the 51st step.
			if (slowTimer > 5000) {
				slowTimer = 0;
				ClearUpInactiveDroppableParticles();
			}

			managePhases.CustomUpdate();
		}

		/// <summary>
		/// Round-end income. Every player's nextTurnIncome is zeroed first, so the passive income
		/// of things and the production of mines that follow start from zero. Each thing's
		/// lastTurnMining is reset right before it generates its income.
		/// </summary>
		public void DoRoundEndProduction() {
			foreach (Player p in general.players) {
				p.nextTurnIncome = 0;
			}

			foreach (Thing t in battleThings) {
				if (ThingNotNull(t) > 0) {
					t.lastTurnMining = 0;
					t.GeneratePassiveIncome();
				}
			}

			// Reverse iteration still works if a mine removes itself from the list during its own
			// DoProduction.
			for (int i = mines.Count-1; i >= 0; i--) {
				Mine m = mines[i];
				if (m != null) {
					m.DoProduction();
				}
			}
		}

		/// <summary>
		/// Only arrows still flagged hasBeenDestroyed get ActualDestroy. The list is cleared in
		/// every case, so each request is handled once.
		/// </summary>
		void DestroyArrowsBasedOnRequests() {
			for (int i = 0; i < destroyArrows.Count; i++) {
				if (destroyArrows[i] != null && destroyArrows[i].hasBeenDestroyed > 0) {
					destroyArrows[i].ActualDestroy ();
				}
			}
			destroyArrows.Clear ();
		}

		/// <summary>
		/// Works like DestroyArrowsBasedOnRequests, but for dropped weapons.
		/// </summary>
		void DestroyDroppedWeaponsBasedOnRequest() {
			for (int i = 0; i < destroyDroppedWeapons.Count; i++) {
				DroppedWeapon dw = destroyDroppedWeapons[i];
				if (dw != null && dw.hasBeenDestroyed > 0) {
					dw.ActualDestroy ();
				}
			}
			destroyDroppedWeapons.Clear ();
		}

		/// <summary>
		/// While DestroyThingsBasedOnRequests is running, requests go to the backlog, which that
		/// method merges in at its next call.
		/// </summary>
		public void AddToDestroyThingsOrBacklog(Thing t) {
			if (destroyThingsIsLocked <= 0) {
				destroyThings.Add (t);
			}
			else {
				destroyThingsBackLog.Add (t);
			}
		}

		/// <summary>
		/// Two-phase destruction. The backlog is merged in first. Every queued thing then runs
		/// DestroyDetailed, and only after all of them have done so does each run ActualDestroy.
		/// Requests raised during either phase land in the backlog because of the lock, and wait
		/// for the next call.
		/// </summary>
		public void DestroyThingsBasedOnRequests () {
			if (destroyThingsBackLog.Count > 0) {
				if (general.debugModeCE > 0) {
					Debug.Log ("Destrythings backlog had things: "+destroyThingsBackLog.Count.ToString());
				}
			}
			foreach (Thing t in destroyThingsBackLog) {
				destroyThings.Add (t);
			}
			destroyThingsBackLog.Clear ();

			destroyThingsIsLocked = 1;
			foreach (Thing t in destroyThings) {
				// Uses the stored DestroyDetailedData when there is one; otherwise the thing is
				// destroyed with no killer and tcreateDeadThing 0.
				DestroyDetailedData dddata = t.firstCaseOfBeingDestroyedDetailed;
				if (dddata != null) {
					t.DestroyDetailed (dddata.killingPlayer, dddata.killingThing, dddata.tcreateDeadThing);
				}
				else {
					t.DestroyDetailed (null, null, 0);
				}

        // Example: 999990 + 25 = 1000015, which wraps to 15.
        lastDestroyedThingIdsSum += t.thingType.id;
        if (lastDestroyedThingIdsSum > 1000000) {
          lastDestroyedThingIdsSum -= 1000000;
        }
      }
			foreach (Thing t in destroyThings) {
				t.ActualDestroy ();
			}
			destroyThings.Clear ();
			// Unlocked only after both phases, so the backlog catches requests from ActualDestroy
			// as well.
			destroyThingsIsLocked = 0;
		}


    /// <summary>
    /// Applies the orders of net.currentLockStepId. It clears every thing's pending orders, gathers
    /// the orders stamped with the current lockstep, and hands each active player's matching orders
    /// to their things or to buy, spawn and transfer logic. stepid is used only for a range check
    /// on orderLists. Every matched order is added to allAppliedOrders, but only those that took
    /// effect go to ordersApplied.
    /// </summary>
    public void ApplyOrders (int stepid) {

			//Clear "next round squares"
			foreach (Circle circle in circles) {
				foreach (Thing t in circle.things) {
					if (ThingNotNull(t) > 0) {
						// ClearOrdersToApply(0) drops leftovers from the previous step before the
						// new orders are filed.
						t.thingOrders.ClearOrdersToApply(0);
					}
				}
			}

			if (general.debugModeCE > 0) {
				if (manageOrders.orders.Count > 1000) {
					if (manageOrders.orders.Count < 1010) {
						Debug.Log("Orders: "+manageOrders.orders.Count);
					}
				}
			}
			// Clears the tally of resources spent locally this turn before the orders are applied.
			manageUI.ResetLocallySpentResourcesForCurrentTurn();

			Order order = null;
			List<Order> ordersForThisLockstepID = new List<Order> ();
			List<Order> ordersApplied = new List<Order> ();

			//we lock the orders list to ensure that ordders logged in during this frame don't mess with the foreach loop if since they will
			//be because a common netUpdate: during apply orders.
			manageOrders.ordersListIsLockedForAMoment = 1;
			for (int i = 0; i < manageOrders.orders.Count; i++) {
				if (manageOrders.orders[i] != null) {
					if (manageOrders.orders[i].lockStepId == net.currentLockStepId) {
						ordersForThisLockstepID.Add (manageOrders.orders [i]);
					}
				}
			}
			manageOrders.ordersListIsLockedForAMoment = 0;

			//also apply backlog orders
			for (int i = 0; i < manageOrders.ordersBacklog.Count; i++) {
				// Backlog orders are moved into manageOrders.orders after ordersForThisLockstepID
				// has been built, so they can take part only in a later ApplyOrders. Slots are set
				// to null instead of being removed, and null slots are skipped elsewhere in this
				// method.
				if (manageOrders.ordersBacklog[i] != null) {
					manageOrders.orders.Add (manageOrders.ordersBacklog[i]);
					manageOrders.ordersBacklog[i] = null;
				}
			}

			//we're starting with player orders
			for (int p = 0; p < general.players.Count; p++) {
				Player tplayer = general.players [p];
				// Defeated or quitted players get none of their orders applied; during a replay
				// this is logged.
				if (tplayer != null && tplayer.defeatedThisBattle <= 0 && tplayer.hasQuittedGame <= 0) {
							if (net.currentLockStepId > 2) { //we need to check logstep 2 because the orderlists are natively empty for the first 3 lockstepids.
								if (tplayer.playerNet != null) {
									// Only a consistency check: an out-of-range orderListIndex is
									// logged and then not used further.
									int orderListIndex = stepid - 1;
									if (orderListIndex <= 0 || orderListIndex > tplayer.orderLists.Count-1) {
										Debug2.LogError("ApplyOrders: player: "+tplayer.playerNet.netId.Value.ToString()+tplayer.name+" stepid = "+orderListIndex.ToString()+" which is <= 0 or out of range (tplayer.orderLists.Count = "+tplayer.orderLists.Count.ToString()+")");
									}
								}
							}

							// Every order of the step is tested against every player. An order
							// belongs to tplayer when its playerNetId equals tplayer's network id.
							// For orders without a network id (-1), during replays and offline, it
							// also belongs when playerIdInCasePlayerNetNotExist equals tplayer.id.
							for (int i = 0; i < ordersForThisLockstepID.Count; i++) {
								int applicable = 0;
								int isAllyOrderForLocalPlayer = 0;

								//implement ally orders: case where this player is sender:
								if (tplayer.playerNet != null) {
									if (ordersForThisLockstepID[i].playerNetId == (long)tplayer.playerNet.netId.Value) {
										isAllyOrderForLocalPlayer = 1;
									}
								}
								//implement ally orders: case where this player is receiver (non-host thing)
								if (ordersForThisLockstepID[i].playerNetId == -1 || general.isWatchingReplay > 0 || general.isMP <= 0) {
									if (ordersForThisLockstepID[i].playerIdInCasePlayerNetNotExist == tplayer.id) {
										isAllyOrderForLocalPlayer = 1;
									}
								}

								if (isAllyOrderForLocalPlayer > 0)  {
									// Counted for every matched order, whether or not it ends up
									// applicable.
									tplayer.actionCountForApm += 1;

									order = ordersForThisLockstepID[i];
									manageOrders.allAppliedOrders.Add(order);
									switch (ordersForThisLockstepID[i].orderType) { //the orders that don't exist can be considred the (abandoned) orders that
																			//weren't specialized yet. 
										case OrderType.buy:
											applicable = ApplyBuyOrder(tplayer, order);
											break;
										// Move and shoot orders are only queued on the thing whose
										// permaId is i1; RefreshWorld acts on them later.
										case OrderType.MoveTo:
											Thing t = FindThingByPermaId(order.i1);
											if (ThingNotNull(t) > 0) {
												t.thingOrders.AddOrderToApply(order);
												applicable = 1;
											}
											else {
												Debug.LogError("Can't find thing for move order: "+order.i1);
											}
											break;
										case OrderType.Shoot:
											Thing t2 = FindThingByPermaId(order.i1);
											if (ThingNotNull(t2) > 0) {
												t2.thingOrders.AddOrderToApply(order);
												applicable = 1;
											}
											else {
												Debug.LogError("Can't find thing for shoot order: "+order.i1);
											}
											break;
										// Field b selects the player who will own the spawned
										// things, i1 the thing type (clamped into the list), i2
										// the count, and xTimesK/yTimesK the spot. The type is
										// mapped to that player's own variant. An out-of-range b,
										// a type named "A thing", or no matching variant makes the
										// order do nothing. Example: i2 = 3 queues three create
										// requests at the same point.
										case OrderType.spawnThing:

											if (order.b < 0 || order.b >= general.players.Count) {
												break;
											}
											Player opponentPlayer = general.players[order.b];
											ThingType thingTypeToSpawn = manageContent.thingTypes[Mathf.Clamp(order.i1, 0, manageContent.thingTypes.Count-1)];
											if (thingTypeToSpawn.name == "A thing") {
												break;
											}
											ThingType owningOpponentSpecificThingTypeToSpawn = null;
											if (thingTypeToSpawn.isBaseThingType > 0) {
												owningOpponentSpecificThingTypeToSpawn = opponentPlayer.FindThingTypeByBaseThingType(thingTypeToSpawn);
											}
											else {
												owningOpponentSpecificThingTypeToSpawn = opponentPlayer.FindThingTypeByBaseThingType(thingTypeToSpawn.baseThingType);
											}
											if (owningOpponentSpecificThingTypeToSpawn == null) {
												break;
											}

											applicable = 1;
											// The chat announcement comes only from the side with
											// host rights, so it is sent once.
											if (net.LocalPlayerHasHostRightsOrIsServer() > 0) {
												manageChat.SendChatMessage("Player "+tplayer.name+ " spawned "+order.i2+"x "+owningOpponentSpecificThingTypeToSpawn.name);
											}
											for (int c = 0; c < order.i2; ++c) {
												CreateCreateThingRequest(order.xTimesK, order.yTimesK, owningOpponentSpecificThingTypeToSpawn, opponentPlayer, 0, 0, 0, "", 0, null, 0, 0, 0, null, null);
											}
											break;
										// yTimesK is the receiving player's index and i1 the
										// amount, clamped to what the sender holds in
										// resources[0]. Example: i1 = 500 while the sender holds
										// 300 moves 300, and a negative i1 moves 0. applicable
										// stays 0 in this case, so transfers are not added to
										// ordersApplied.
										case OrderType.sendResourcesDEPRECATED:
											int receivingPlayerIndex = order.yTimesK;
											Player receivingPlayer = null;
											if (receivingPlayerIndex < 0 || receivingPlayerIndex >= general.players.Count) {
												break;
											}
											if (general.players[receivingPlayerIndex] == null) {
												break;
											}
											receivingPlayer = general.players[receivingPlayerIndex];
											int actualResourceAmountToGive = Mathf.Clamp(order.i1, 0, tplayer.resources[0]);
											tplayer.SpendResourcesList(new List<int>{actualResourceAmountToGive}, ref tplayer.resources);
											receivingPlayer.GainResource(0, actualResourceAmountToGive);

											//We show neat message if we gave gold.
											if (receivingPlayer == general.locallyControlledPlayer) {
												if (general.locallyControlledPlayer.isHumanPlayer > 0) {
													if (actualResourceAmountToGive > 0) {
														string fullString = localizationManager.RTags1(localizationManager.dictionary["server_received_resources_from_player"], tplayer.name)+" ";
														int resTypesApplicable = 0;
														bool goldSent = actualResourceAmountToGive > 0;
														if (goldSent) {
															resTypesApplicable += 1;
															fullString += localizationManager.RTags1(localizationManager.dictionary["server_received_gold_amount"], actualResourceAmountToGive.ToString());
														}
														if (receivingPlayer.diplomacy[tplayer.id] > 0) {
															manageChat.SendChatMessage(fullString, general.locallyControlledPlayer, ChatRecipent.allies);
														}
														else {
															manageChat.SendChatMessage(fullString, general.locallyControlledPlayer, ChatRecipent.all);
														}
													}
												}
											}
											break;
									} //--- ORDER TYPE SWITCH END ---
								}  //---IS ALLY FOR LOCAL PLAYER END ---
								
								//if an order can't be applied because its unit was sold or 
								//not enough resources(for buy) anymore, we will not store it in the decisions log:
								if (applicable > 0) {
									if (order!=null) {
										ordersApplied.Add(order);
									}
									else {
										Debug2.LogError("Order was applicable but is null");
									}
								}
							} //DONE LOOPING THROUGH ALL ORDERS FOR THIS LOCKSTEP
				}
				else {
					if (general.isWatchingReplay > 0) {
						Debug2.LogError("Order not applied because not true: if (tplayer != null && tplayer.hasBeenDefeated <= 0 && tplayer.hasQuittedGame <= 0)");
					}
				}
			} //DONE LOOPING THROUGH ALL PLAYERS

			// In a replay, logs when fewer orders took effect than were stamped for this step.
			if (general.isWatchingReplay > 0) {
				if (ordersForThisLockstepID.Count > ordersApplied.Count) {
					Debug.Log("This turns orders: "+ordersForThisLockstepID.Count+" Applied: "+ordersApplied.Count);
				}
			}

			if (net.netLogLevel >= 2) {
				net.Log ("Apply orders done for step: " + net.currentLockStepId, 0);
			}
		}

		
		/// <summary>
		/// Returns 1 once the buy has been handed to generateMap.Buy and 0 when it is rejected. The
		/// checks run in order: population first (20 things with softPopulationLimit 20 gives 21
		/// &gt; 20, rejected, with a flying label for the local player), then the i1 upper bound,
		/// then in the overworld the world-circle index i2. A base type is swapped for the player's
		/// own variant before buying.
		/// </summary>
		public int ApplyBuyOrder(Player tplayer, Order o) {
			if (tplayer.thingsBattle.Count + 1 > tplayer.softPopulationLimit) { //we don't apply buy order if it is not buildable. should be checked already no the client.
				if (tplayer == general.locallyControlledPlayer) {
					manageUI.CreateFlyingLabel (o.xTimesK, o.yTimesK, localizationManager.dictionary ["other_population_limit_reached"], Color.white, FlyingLabelType.message);
				}
				return 0;
			}
			if (o.i1 > manageContent.thingTypes.Count-1) {
				Debug2.LogError("Buy order i1 > manageContent.thingTypes.Count - 1, can't apply buy");
				return 0;
			}
			WorldCircle wc = null;
			if (general.gameMode.hasOverWorld > 0) {
				if (o.i2 >= 0 && o.i2 < worldManager.worldCircles.Count) {
					wc = worldManager.worldCircles[o.i2];
				}
				else {
					Debug.Log("Buy order i2 out of range: i2 = "+o.i2.ToString());
					return 0;
				}
			}
			ThingType tt = manageContent.thingTypes[o.i1];
			if (tt == null) {
				return 0;
			}
			ThingType tt2 = tt;
			if (tt.isBaseThingType > 0) {
				tt2 = tplayer.FindThingTypeByBaseThingType(tt);
			}
			if (tt2== null) {
				Debug.LogError("Unable to find player.thingtype for player "+tplayer.id.ToString() + " thingtypeID base: "+tt.technicalName+"_"+(tt.id).ToString());
				return 0;
			}
			generateMap.Buy(o.xTimesK, o.yTimesK, tt2, tplayer, wc);
			return 1;
		}

		/// <summary>
		/// Linear search for the first live thing with this permaId; returns null when no live
		/// thing has it.
		/// </summary>
		public Thing FindThingByPermaId(int permaID) {
			foreach (Thing t in battleThings) {
				if (ThingNotNull(t) > 0) {
					if (t.permaId == permaID) {
						return t;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Queues creation for the next drain in RefreshWorld instead of creating at once. The
		/// constructor takes resourceThingType through isAttackMoving before statRecorder, an order
		/// that differs from this method's parameters, so any change to either signature has to
		/// keep both aligned.
		/// </summary>
		public void CreateCreateThingRequest (int xx, int yy, ThingType tthingType, Player tplayer, int ignoreFreePlaceFinding, int wasBought, 
		int selectResultingThing, string textBubbleText, int textBubbleDuration, Thing addToThisThingsNoTargetSpawnedThings, int usedUpResources, 
		int gainExtraLives, int gainXp, List<int> controlGroups, StatRecorder statRecorder,
		ThingType resourceThingType = null, int resourceAmount = 0, int cameFromLevelUp = 0, 
		V2Int moveTargetPos = null, int isAttackMoving = 0, Thing transportedBy = null,
		List<Thing> transportingThings = null, int holdPosition = 0, int startingHPMultiplier = -1, List<Ability> applyTheseAbilities = null, int startAtLowHpAndConstruct = 0, Ability summoningAbility = null) {
			CreateThingRequest createObj = new CreateThingRequest(xx,yy,tthingType,tplayer,ignoreFreePlaceFinding, wasBought,
				selectResultingThing, textBubbleText, textBubbleDuration, addToThisThingsNoTargetSpawnedThings, usedUpResources,
				gainExtraLives, gainXp, controlGroups, resourceThingType, resourceAmount, cameFromLevelUp, moveTargetPos, isAttackMoving, statRecorder, transportedBy, 
				transportingThings, holdPosition, startingHPMultiplier, applyTheseAbilities, startAtLowHpAndConstruct, summoningAbility);
			createThingRequests.Add(createObj);
		}
		/// <summary>
		/// Queued here and built in RefreshWorld after all updates of that step have run.
		/// </summary>
		public void CreateCreateMineRequest(int gridX, int gridY, MineType tt) {
			CreateMineRequest t = new CreateMineRequest (gridX, gridY, tt);
			createMineRequests.Add (t);
		}
		/// <summary>
		/// customTargetPos is copied into a fresh V2Int, so later edits to the caller's vector do
		/// not change the queued arrow. It must be non-null, because its x and y are read here.
		/// </summary>
		public void CreateArrowRequest (Thing creatingThing, V2Int currentPos, ThingType thingType, Circle circle, Player player, Thing targetThing, int offX, int offY,
						Thing shootingThing, Thing wasTransportingThing, long tdamage, V2Int customTargetPos, Ability ability, Thing extraThing = null) {
			CreateArrowRequest t = new CreateArrowRequest(creatingThing, currentPos, thingType, circle, player, targetThing, offX, offY, shootingThing, wasTransportingThing, 
			tdamage, new V2Int(customTargetPos.x, customTargetPos.y), ability, extraThing);
			createArrowRequests.Add(t);
		}
		public void CreateDroppedWeaponRequest (Thing creatingThing, V2Int currentPos, ThingType thingType, int droppedWeaponIndex, Player player, int offX, int offY) {
			CreateDroppedWeaponRequest t = new CreateDroppedWeaponRequest (creatingThing, currentPos, thingType, droppedWeaponIndex, player, offX, offY);
			createDroppedWeaponRequests.Add(t);
		}

		/// <summary>
		/// Resets the per-battle clocks, click markers, finish and pause flags, the overworld draw
		/// flag and the match-end handshake. Thing lists are left alone here; CleanLastBattle
		/// clears them.
		/// </summary>
		public void StartBattle(WorldBattle worldBattle) {
			this.worldBattle = worldBattle;
			levelDuration = 0;
			levelDurationInUnityTimeLocal = 0;
			lastGameStepWhereThingWasRightClicked = -1;
			lastGameStepWhereThingWasLeftClicked = -1;
			matchIsFinished = 0;
			matchFinishResult = 0;
			isPaused = 0;
			matchEndHasBeenApplied = 0;
			worldManager.lastOverworldBattleWasDraw = 0;
			lockstepIDAtLastBattleFinishedMoment = 0;
			ResetSendingBattleEnd();
		}

		/// <summary>
		/// Clears every playerNet's hasReachedMatchEnd flag, so CheckToApplyMatchEnd waits for
		/// fresh confirmations from all of them.
		/// </summary>
		public void ResetSendingBattleEnd() {
			needsToSendMatchEnd = 0;
			timesSentMatchEnd = 0;
			sendMatchEndTimer = 0;
			applyMatchEndTimerStarted = 0;
			foreach (PlayerNet plrNet in net.playerNets) {
				if (plrNet != null) {
					plrNet.hasReachedMatchEnd = 0;
				}
			}
		}

		/// <summary>
		/// Local defeat. Analytics are recorded in single player, or on the host outside replays.
		/// The defeat overlay is shown unless this is coop at lockstep 1 or earlier. Then come the
		/// loss sound, leaderboards in real multiplayer, achievements and overworld cleanup, and
		/// finally QuitBattle(2).
		/// </summary>
		public void DeclareMatchLost() {
			if (general.isMP <= 0 || (net.LocalPlayerHasHostRightsOrIsServer() > 0 && general.isWatchingReplay <= 0)) {
				manageAnalytics.LevelLost();
				manageAnalytics.LevelEndMetaStats ();
			}
			if (general.coopMode <= 0 || net.currentLockStepId > 1) {
				manageUI.ShowDefeatOverlay ();
			}
			matchFinishResult = 0;
			if (general.soundSetting > 0 && general.loadSounds > 0) {
				if (general.gameMode.hasOverWorld <= 0) {
					manageSound.StopInGameMusic();
				}
				manageSound.PlaySoundOnScreen(manageSound.levelLostSound, 0, 0, 0);
			}

			if (general.steamEnabled > 0 && steamManager != null && steamManager.m_bInitialized) {
				if (general.humanNonObserversAtMatchSetup > 1) { //true multiplayer match

					//Update rating
					if (general.coopMode <= 0) {
						if (general.locallyControlledPlayer.isObserver <= 0) {
							if (general.isFindOpponentRanked > 0) {
								// A loss passes -1 as the second argument to the rating
								// leaderboards, where DeclareMatchWon passes 1.
								steamManager.GetLeaderboardById(LeaderBoardID.ratingPvp).UpdateScore(1, -1); //update Rating PvP
								steamManager.GetLeaderboardById(LeaderBoardID.pvpLosses).UpdateScore(1, 0); //pvp losses
							}
							else {
								steamManager.GetLeaderboardById(LeaderBoardID.ratingPvpUnranked).UpdateScore(1, -1); //update Rating PvP Unranked
							}
						}
					}

					//Update losses
					if (general.coopMode <= 0 || net.currentLockStepId > 1) {
						// Loss counters are per race; races other than these three update no
						// counter.
						switch ((RaceID)general.locallyControlledPlayer.race.id) {
							case RaceID.human:
								steamManager.GetLeaderboardById(LeaderBoardID.humanMultiLosses).UpdateScore(1, 0);
								break;
							case RaceID.orc:
								steamManager.GetLeaderboardById(LeaderBoardID.orcMultiLosses).UpdateScore(1, 0);
								break;
							case RaceID.wizard:
								steamManager.GetLeaderboardById(LeaderBoardID.wizardMultiLosses).UpdateScore(1, 0);
								break;
						}
					}
				}
			}

			general.achievementManager.battlesLostThisGame += 1;
			general.achievementManager.CheckAchievementsOnLoseBattle();

			if (general.gameMode.hasOverWorld > 0) {
				// Early overworld losses, world turn 7 or below, restart the tutorial.
				if (general.worldTurnsManager.worldTurn <= 7) {
					general.tutorialManager.RestartTutorial();
				}
			}

			//remove our circle's things:
			if (general.gameMode.hasOverWorld > 0) {
				// Removes the local player's things from the world circle of the last battle, when
				// there is one.
				if (worldManager.lastBattle != null && worldManager.lastBattle.worldCircle != null) {
					worldManager.lastBattle.worldCircle.DestroyAllThingsOf(general.locallyControlledPlayer);
				}
			}
			general.QuitBattle(2);
		}

		/// <summary>
		/// Called every RefreshWorld and from MarkPlayerDefeated. It first defeats players who lost
		/// their leader or army, then tests mission goals, then the fallback. The fallback is
		/// victory when no undefeated human remains outside the overworld, or when all undefeated
		/// players are mutually allied. A victory finishes the match and starts either the
		/// multiplayer handshake or the apply timer.
		/// </summary>
		public void CheckVictoryAndDefeatCondition() {
			if (Application.isEditor) {
				if (general.noMatchEndInEditor > 0) {
					return;
				}
			}
			if (matchIsFinished > 0) {
				return;
			}
			if (general.isWatchingReplay > 0) {
				return;
			}
			if (circles.Count <= 0) {
				return; //leaving to main menu at beginning of battle.
			}

			//Unit defeat conditions:
			for (int i = general.players.Count-1; i >= 0; --i) {
				Player p = general.players[i];
				// Only players with id at or above firstPlayerIdThatsHumanOrAI are judged, only if
				// not yet defeated, and only after the lockstep in which they spawned.
				if (p.id >= general.firstPlayerIdThatsHumanOrAI && p.defeatedThisBattle <= 0 && p.spawnTurn < net.currentLockStepId) {
					if (general.gameMode.hasOverWorld <= 0 || p.isHumanPlayer > 0) { //all players except human/onlyHuman players in the overworld auto-defeat when the lose their kings. Human players show retry instead.
						Thing king = p.GetFirstAliveKing();
						if (!(ThingNotNull(king) > 0)) {
							// With no living king, defeat also needs either no living allied king
							// or no living mobile unit of its own.
							if (p.AnyAlliedKingLives() <= 0 || p.AnyOurMobileUnitLives() <= 0) {
								// With checkVictoryInstantly 1 this re-enters this method. The
								// matchIsFinished guard and the started flag in
								// StartApplyingMatchEndTimer keep the apply timer from being
								// restarted by the outer call.
								MarkPlayerDefeatedORAskRetry(p, 1, 1, 1);
							}
						}
					}
					else {
						if (winIfKillHostileLeaders > 0) {
							Thing king = p.GetFirstAliveKing();
							if (!(ThingNotNull(king) > 0)) {
								MarkPlayerDefeated(p, 1, 1, 1);
							}
						}
						else {
							if (p.CountFightingUnitsInOverworldBattle() <= 0) {
								MarkPlayerDefeated(p, 1, 1, 1);
							}
						}
					}
				}
			}

			//Victory conditions for singleplayer mission games
			int matchIsVictory = 0;
			// Mission goals apply only in coop or when at most one human player is counted.
			if (general.coopMode > 0 || general.humanPlayersNr <= 1) {
				// Example: winAfterRounds 20 gives victory from lockstep 20 onward.
				if (winAfterRounds > 0 && net.currentLockStepId >= winAfterRounds) {
					matchIsVictory = 1;
				}
				if (winIfGold > 0) {
					List<int> total = new List<int>();
					total.Add(winIfGold);
					foreach (Player p in general.players) {
						if (p.isHumanPlayer > 0) {
							// A price list holding only winIfGold. The first human player for whom
							// HasResourcesForPriceList reports success triggers victory.
							if (p.HasResourcesForPriceList(total, 1) > 0) {
								matchIsVictory = 1;
								break;
							}
						}
					}
				}
				if (winIfMineAllMines > 0) {
					if (general.gameMode.hasOverWorld > 0) {
						if (mines.Count <= 0) {
							matchIsVictory = 1;
						}
					}
					else {
						//Mine all mines == mine all mines on your side.
						int controlsAllMines = 1;
						Player minedByThisPlayer = null;
						// The first occupied mine fixes minedByThisPlayer. Every later mine has to
						// be occupied by a player that minedByThisPlayer counts as allied
						// (diplomacy above 0). An empty mine or a hostile occupant stops the scan
						// with no victory, and with no mines minedByThisPlayer stays null and no
						// victory follows.
						foreach (Mine m in mines) {
							if (m != null) {
								Thing tOnTopOfMine = m.GetThingOnTop();
								if (tOnTopOfMine != null) {
									if (minedByThisPlayer == null) {
										minedByThisPlayer = tOnTopOfMine.player;
										continue;
									}
									if (minedByThisPlayer.diplomacy[tOnTopOfMine.player.id] > 0) {
										continue;
									}
								}
								controlsAllMines = 0;
								break;
							}
						}
						// Besides the victory, every undefeated player that is not allied with the
						// controlling player is marked defeated.
						if (controlsAllMines > 0 && minedByThisPlayer != null) {
							matchIsVictory = 1;
							foreach (Player p in general.players) {
								if (p.defeatedThisBattle <= 0) {
									if (minedByThisPlayer.diplomacy[p.id] <= 0) {
										MarkPlayerDefeated(p);
									}
								}
							}
						}
					}
				}
				if (winIfMoveLeaderToGrid > 0) {
					foreach (Thing t in battleThings) {
						if (ThingNotNull(t) > 0) {
							// The first human king standing on winGridPos wins, and every
							// undefeated player hostile to its owner is defeated.
							if (t.isKing > 0 && t.player.isHumanPlayer > 0) {
								if (t.movement.gridPos.x == winGridPos.x && t.movement.gridPos.y == winGridPos.y) {
									matchIsVictory = 1;
									foreach (Player p in general.players) {
										if (p.defeatedThisBattle <= 0) {
											if (t.player.id != p.id) {
												if (t.player.diplomacy[p.id] <= 0) {
													MarkPlayerDefeated(p);
												}
											}
										}
									}
									break;
								}
							}
						}
					}
				}
			}

			//Victory conditions for mp games and fallback:
			//Victory if only observer players and/or players without diplomatic relations back then then 1 player remains.
			//Same for singleplayer if enemies are eliminated:
			int noHumansRemainingVictory = 1;
			// Looks for any human player who is still undefeated.
			foreach (Player p in general.players) {
				if (p != null && p.isHumanPlayer > 0 && p.defeatedThisBattle <= 0) {
					noHumansRemainingVictory = 0;
					break;
				}
			}
			if (noHumansRemainingVictory > 0 && general.gameMode.hasOverWorld <= 0) { //overworlds human player victory is defined by monster defeat since we lose these before all human players in case ai attacks firs, or if the ai isnt aggressive.
				matchIsVictory = 1;
			}
			else {
				// Pairwise alliance test over undefeated players from firstPlayerIdThatsHumanOrAI.
				// Example: A and B have positive diplomacy toward each other and C is defeated, so
				// victory follows. If A's diplomacy toward B is 0 or less, there is no victory. A
				// single remaining player also counts as victory.
				int oneStandingPlayerRemainingVictory = 1;
				for (int i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; ++i) {
					Player p = general.players[i];
					if (p != null) {
						if (p.defeatedThisBattle <= 0) {
							for (int ii = general.firstPlayerIdThatsHumanOrAI; ii < general.players.Count; ++ii) {
								Player p2 = general.players[ii];
								if (p2 != null) {
									if (p2.defeatedThisBattle <= 0) {
										if (p != p2) {
											if (p.diplomacy[p2.id] <= 0) {
												oneStandingPlayerRemainingVictory = 0;
												break;
											}
										}
									}
								}
							}
						}
					}
					if (oneStandingPlayerRemainingVictory <= 0) {
						break;
					}
				}
				if (oneStandingPlayerRemainingVictory > 0) {
					matchIsVictory = 1;
				}
			}

			// With more than one playerNet, Update starts announcing the match end; otherwise the
			// apply timer starts at once.
			if (matchIsVictory > 0) {
				matchIsFinished = 1;
				lockstepIDAtLastBattleFinishedMoment = 1;
				//We wait with declaring the match won until all players in this multiplayer game have reached their matchend
				if (net.playerNets.Count > 1) {
					needsToSendMatchEnd = 1;
				}
				else {
					StartApplyingMatchEndTimer();
				}
			}
		}

		/// <summary>
		/// Announces the match end with growing gaps. After announcement k the wait is k times 0.1
		/// s, so announcements go out at about 0, 0.1, 0.3 and 0.6 seconds. This continues until
		/// ResetSendingBattleEnd clears needsToSendMatchEnd.
		/// </summary>
		void UpdateSendAndApplyMatchEnd() {
			if (needsToSendMatchEnd > 0) { //after all players in mp have reached this stage, we will flow to applyMatchEnd.
				//recursively check every X ms if we can apply the match end:
				if (sendMatchEndTimer > 0) {
					sendMatchEndTimer -= Time.deltaTime;
				}
				else {
					timesSentMatchEnd += 1;
					sendMatchEndTimer = timesSentMatchEnd * sendMatchEndTimerMax;
                    if (net.myPlayerNet != null) {
                        net.myPlayerNet.ReachedMatchEnd();
                    }
				}
			}
			// The apply timer stays frozen while a dialogue runs. After it hits zero,
			// ApplyBattleEnd is called on every later frame, and that method's own guard ignores
			// the repeats.
			if (applyMatchEndTimerStarted > 0 && dialogueManager.DialogueIsOngoing() <= 0) { //start a timer to delay the transition for other players. Do we still need this now that we wait for others (in a mp match) before declaring victory?
				if (applyMatchEndTimer > 0) {
					applyMatchEndTimer -= Time.deltaTime;
				}
				else {
					ApplyBattleEnd();
				}
			}
		}

		//called by network/playerNet to determine if it can apply the match end.
		public void CheckToApplyMatchEnd() {
			// Returns at the first playerNet that is not a dedicated server host and has not
			// reached the match end, logging it in the editor. Null playerNets are skipped. Once
			// all have reached it, the apply timer starts.
			foreach (PlayerNet plrNet in net.playerNets) {
				if (plrNet != null) {
					if (plrNet.isDedicatedServerHost <= 0) {
						if (plrNet.hasReachedMatchEnd <= 0) {
							if (UnityEngine.Application.isEditor) {
								Debug.Log(plrNet.netId+" not match end yet");
							}
							return;
						}
					}
				}
			}
			StartApplyingMatchEndTimer();
		}

		public void StartApplyingMatchEndTimer() { //if non-mp this is already called by victoryManagement, actually. now we wait for others in mp games. also, alias
			// Starts only once; later calls are ignored until ResetSendingBattleEnd clears the
			// flag. In the overworld the delay is 0 while the local player is undefeated, and 3
			// seconds otherwise.
			if (applyMatchEndTimerStarted <= 0) {
				applyMatchEndTimerStarted = 1;
				//In the overworld, local players and observers make the battle end it as soon as it starts. Other players see that the battle was finished after a few seconds.
				if (general.gameMode.hasOverWorld > 0 && general.locallyControlledPlayer != null && general.locallyControlledPlayer.defeatedThisBattle <= 0) {
					applyMatchEndTimer = applyMatchEndTimerOverworld;
				}
				else {
					applyMatchEndTimer = applyMatchEndTimerNotOverworld;
				}
			}
		}

		/// <summary>
		/// Acts at most once per battle. An undefeated, non-observer local player wins. Otherwise
		/// it is a loss, except in the overworld when no non-human thing that stays after the
		/// battle remains; that case is a draw.
		/// </summary>
		public void ApplyBattleEnd() {
			if (matchEndHasBeenApplied > 0) {
				return;
			}
			matchEndHasBeenApplied = 1;
			if (general.locallyControlledPlayer.isObserver > 0 || general.locallyControlledPlayer.defeatedThisBattle > 0) {
				if (general.gameMode.hasOverWorld > 0) { //only matters in overworld where observers have constant turnlimit +1 battleturnlimit +5/3 and the local player is defeated/observer when he lose
					int areHostilesRemaining = 0;
					foreach (Thing t in battleThings) {
						if (ThingNotNull(t) > 0) {
							if (t.player.isHumanPlayer <= 0 && t.thingType.despawnAfterBattleInWorld <= 0) { //if only human players and despawning things remain it's a draw
								areHostilesRemaining += 1;
								break;
							}
						}
					}
					//WorldManager will manage the draw (retry battle...)
					if (areHostilesRemaining > 0) {
						DeclareMatchLost();
					}
					else {
						worldManager.lastOverworldBattleWasDraw = 1;
						//on draw we also show a defeat overlay but it says retry.
						DeclareMatchWon();
					}
				}
				else {
					DeclareMatchLost();
				}
				
			}
			else {
				DeclareMatchWon();
			}
		}

		/// <summary>
		/// Local victory. It records analytics under the same rule as a loss, harvests unmined
		/// overworld gold, and updates overworld progress or unlocks content. It then updates
		/// leaderboards and achievements, quits the battle, and may ask for a review.
		/// </summary>
		public void DeclareMatchWon() {
			if (general.isMP <= 0 || (net.LocalPlayerHasHostRightsOrIsServer() > 0 && general.isWatchingReplay <= 0)) {
				manageAnalytics.LevelWon();
				manageAnalytics.LevelEndMetaStats();
			}
			HarvestUnminedResources();
			matchFinishResult = FinishResult.victory;
			general.manageTokens.CleanAITokensAfterWonBattle();
			if (general.gameMode.hasOverWorld > 0) {
				worldManager.battlesWon += 1;
				worldManager.needsRewardForLastBattle = 1;
				worldManager.lastBattleTurnsToWin = net.currentLockStepId;
				if (worldBattle != null) {
					if (worldBattle.worldCircle != null) {
						worldBattle.worldCircle.circleInArea.originalGuardDefeated = 1;
						worldBattle.worldCircle.HideAreaGuardVisual();
						if (worldBattle.worldCircle.IsSpecialCircle() <= 0 && worldBattle.worldCircle.circleInArea.area.isTreasureArea <= 0) {
							// Records a strength floor from the defeated hostiles. Example:
							// strength 6000 in a start-area extra-strength circle with multiplier
							// 2 gives 3000. A circleStrengthFactor of 1500 then gives 3000 * 1000
							// / 1500 = 2000, and the floor becomes the larger of its old value and
							// 2000.
							long hostileStrengthToTrack = worldManager.lastBattleHostileStrengthAtStart;
							if (worldBattle.worldCircle.IsExtraStrengthCircle() > 0) {
								if (worldBattle.worldCircle.circleInArea.area.isStartArea > 0) {
									hostileStrengthToTrack /= worldManager.extraStengthCircleMultiplierStartArea;
								}
								else {
									hostileStrengthToTrack /= worldManager.extraStengthCircleMultiplierSecondAreas;
								}
							}
							// A factor of 1000 leaves the strength unscaled.
							if (worldBattle.worldCircle.battleType.circleStrengthFactor != 1000) {
								hostileStrengthToTrack = hostileStrengthToTrack * 1000 / worldBattle.worldCircle.battleType.circleStrengthFactor;
							}
							worldManager.circleStrengthFloor = System.Math.Max(worldManager.circleStrengthFloor, hostileStrengthToTrack);
						}
					}
				}
			}
			else {
				general.UnLockNewContentFromGameVictory();
			}

			if (general.gameMode.hasOverWorld <= 0) {
				general.manageProgressSaving.AddVictoryCounts();
			}

			//Update match/Pvp Steam Stats:
			if (general.steamEnabled > 0 && steamManager != null && steamManager.m_bInitialized) {
				if (general.humanNonObserversAtMatchSetup > 1) { //true multiplayer match
						
					//Update Rating
					if (general.coopMode <= 0) {
						if (general.isFindOpponentRanked > 0) {
							// A win passes 1 as the second argument to the rating leaderboards,
							// the counterpart of the -1 in DeclareMatchLost.
							steamManager.GetLeaderboardById(LeaderBoardID.ratingPvp).UpdateScore(1, 1); //update Rating PvP
							steamManager.GetLeaderboardById(LeaderBoardID.pvpWins).UpdateScore(1, 0); //pvp wins
						}
						else {
							steamManager.GetLeaderboardById(LeaderBoardID.ratingPvpUnranked).UpdateScore(1, 1); //update Rating PvP Unranked
						}
					}
					else {
						Debug.Log ("Updating ladder WinsCoop score at victory");
						steamManager.GetLeaderboardById(LeaderBoardID.coopWins).UpdateScore(1, 0); //update Rating Coop
					}
					//Update wins
					switch((RaceID)general.locallyControlledPlayer.race.id) {
						case RaceID.human:
							steamManager.GetLeaderboardById(LeaderBoardID.humanMultiWins).UpdateScore(1, 0);
							break;
						case RaceID.orc:
							steamManager.GetLeaderboardById(LeaderBoardID.orcMultiWins).UpdateScore(1, 0);
							break;
						case RaceID.wizard:
							steamManager.GetLeaderboardById(LeaderBoardID.wizardMultiWins).UpdateScore(1, 0);
							break;
					}	
				}
			}
				
			
			if (general.soundSetting > 0 && general.loadSounds > 0) {
				if (general.gameMode.hasOverWorld <= 0) {
					manageSound.StopInGameMusic();
				}
			}

			general.achievementManager.battlesWonThisGame += 1;
			general.achievementManager.CheckAchievementsOnWinBattle();
			general.QuitBattle(2);

			// Runs after QuitBattle has been called.
			manageUI.CheckToShowAskReviewMenu();
		}

		/// <summary>
		/// Returns 1 when the battle was ended here, either by quitting after losing the network
		/// connection or by declaring a win; otherwise 0. Coop matches and matches with at most one
		/// human are never decided here.
		/// </summary>
		public int CheckVictoryConsideringSurrendersAndDisconnecting() {
			if (net.IsInNetworkMatch () > 0) {
				if (net.myPlayerNet == null) { //if we are mp client but our net doesnt exist anymore (weve quitted the server because of a win or loss or playeroverrides (scripted veto111)) we dont do any more checks and quit this battle.
					general.QuitBattle (-1);
					return 1;
				}
			}

			if(general.coopMode > 0) { //dont check in coop
				return 0;
			}

			general.RefreshHumanPlayersNr();
			if (general.humanPlayersNr <= 1) {
				return 0;
			}

			// Check and declare victory if all other humans and AIs lost the connection or all other Non-observer human players have surrendered. Otherwise we would have 1v1 or FFA battles where 1 player automatically wins semi-forever.
			int opponentHumanPLayerLeftInBattle = 0;
			// An opponent counts only while it still has a playerNet, is undefeated and is not
			// allied with the local player; the first one found blocks the win. Players without a
			// playerNet never count.
			for (int i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; ++i) {
				Player p = general.players[i];
				if (p != null) {
					if (p.playerNet != null) { //if someone disconnected, his post-battle-observers playernet gets detroyed and his player.playerNet = null then. This wont catch coop observers (ally receivers) disconnects, but this whole block has no function there irrelevant for this bugfix.
						if (p.defeatedThisBattle <= 0) {
							if (p.diplomacy[general.locallyControlledPlayer.id] <= 0) {
								opponentHumanPLayerLeftInBattle = 1;
								break;
							}
						}
					}
				}
			}
			if (opponentHumanPLayerLeftInBattle <= 0) {
				DeclareMatchWon ();
				UnityEngine.Debug.Log("Declaring victory due to all hostiles having disconnected or surrendered.");
				return 1;
			}
			return 0;
		}

		//changed! we unlock when used 1x now!!!!
		public void UnLockThingsFromNewThing(Player tplayer, ThingType tthingType) {
			// Only the local player's types are affected. A still-locked type with exactly one
			// requirement unlocks when that requirement is the given type, and any unlock
			// refreshes the active buttons group.
			if (tplayer != general.locallyControlledPlayer) {
				return;
			}
			int couldUnLockSth = 0;
			foreach (ThingType tt in tplayer.thingTypes) {
				if (tt != null) {
					if (tt.localPlayerHasUnlockedThis <= 0) {
						if (tt.unlockRequirements.Count == 1) {
							if (tt.unlockRequirements [0] == tthingType) { //for the multicaster and its requirement blacksmith
								tt.localPlayerHasUnlockedThis = 1;
								couldUnLockSth = 1;
							}
						}
						else {
							if (UnityEngine.Application.isEditor) {
								Debug.LogError(tt.technicalName+" "+tt.id.ToString()+" is locked for localplayer, unlockrequirements exist but count isn't 1 (is "+tt.unlockRequirements.Count.ToString()+"), not implemented");
							}
						}
					}
				}
			}
			if (couldUnLockSth > 0) {
				manageUI.SwitchToButtonsGroup(manageUI.activeButtonsGroup, manageUI.activeButtonsGroupOwner, 1);
			}
		}

		/// <summary>
		/// In the overworld the local player is not defeated here. The match is paused and the
		/// leader-crushed countdown is armed, and when it runs out Update shows the retry overlay.
		/// Everyone else goes straight to MarkPlayerDefeated.
		/// </summary>
		public void MarkPlayerDefeatedORAskRetry(Player p, int defeatedReason = 1, int sendChatMessage = 1, int checkVictoryInstantly = 1) {
			if (general.gameMode.hasOverWorld > 0 && p == general.locallyControlledPlayer) {
				//in overworld we need to show a retry battle or retry journey overlay and wait for answer:
				Pause();

				leaderCrushedTimer = leaderCrushedTimerMax;
			}
			else {
				MarkPlayerDefeated(p, defeatedReason, sendChatMessage, checkVictoryInstantly);
			}
		}

		/// <summary>
		/// Stores defeatedReason in defeatedThisBattle, optionally re-runs the victory check, turns
		/// the player into an observer, announces the defeat once, and records how many active
		/// players remain.
		/// </summary>
		public void MarkPlayerDefeated(Player p, int defeatedReason = 1, int sendChatMessage = 1, int checkVictoryInstantly = 1) {
			markDefeteadCount++;
			if (markDefeteadCount > 20) {
				if (Application.isEditor) {
					Debug.LogError("Marked!");
				}
			}
			p.defeatedThisBattle = defeatedReason;
			// The victory check runs before the player is made an observer.
			if (checkVictoryInstantly > 0) {
				CheckVictoryAndDefeatCondition();
			}
			general.MakePlayerObserver(p);
			if (sendChatMessage > 0) {
				if (net.LocalPlayerHasHostRightsOrIsServer() > 0) {
					if (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0) { //we don't want coop assisting observers to receive this message
						if (p.hasBecomeObserverMessageSent <= 0) {
							p.hasBecomeObserverMessageSent = 1;
							// The defeat message is sent only from the host, only once per player,
							// and only after lockstep 1.
							if (net.currentLockStepId > 1) {
								manageChat.SendChatMessage(localizationManager.RTags1(localizationManager.dictionary["server_has_been_defeated_with_name"], p.name), null, ChatRecipent.chosen);
							}
						}
					}
				}
			}
			if (p == general.locallyControlledPlayer) {
				manageUI.SwitchToButtonsGroup(0, null, 1);
			}
			// Counts undefeated non-observer players from firstPlayerIdThatsHumanOrAI onward. This
			// count, taken after p is marked, is stored on p.
			int pCountWithDiplomacy = 0;
			foreach (Player p2 in general.players) {
				if (p2.id >= general.firstPlayerIdThatsHumanOrAI) {
					if (p2.defeatedThisBattle <= 0) {
						if (p2.isObserver <= 0) {
							pCountWithDiplomacy += 1;
						}
					}
					
				}
			}
			p.alivePlayersAfterDefeated = pCountWithDiplomacy;
		}


		/// <summary>
		/// Also stops the lockstep waiting stopwatch, so paused time is not measured.
		/// </summary>
		public void Pause() {
			isPaused = 1;
			net.lockstepWaitingStopWatch.Stop ();
		}

		/// <summary>
		/// Returns 1 when unpaused and 0 when refused because a desync recovery is running. The
		/// stopwatch restart for levelDuration above 10000 happens before that refusal. On success
		/// the buttons group and every owned thing's owner sprite are refreshed.
		/// </summary>
		public int UnPause() {
			if (levelDuration > 10000) {
				net.lockstepWaitingStopWatch.Start ();
			}
			if (net.IsRecoveringFromDesync() > 0) {
				UnityEngine.Debug.Log("Can't unpause because net is recovering from lockstepid: "+net.lastLockStepOfStartingDesyncRecoveryFileTransfer.ToString());
				return 0;
			}
			isPaused = 0;
			manageUI.RefreshButtonsGroupWithSelected(1, 0);
			foreach (Player p in general.players) {
				if (p != null) {
					foreach (Thing t in p.thingsBattle) {
						t.RefreshOwnerSprite();
					}
				}
			}

			return 1;
		}

		public void UnPauseIfSingleplayer() {
			// Online matches with more than one human stay paused; everything else unpauses.
			if (general.isMP > 0 && general.humanPlayersNr > 1) { //online multiplayer
				return;
			}
			UnPause();
		}

		//just for better foreach syngr/comprhnsblt
		public int ThingIsNull(Thing tthing) {
			// Int-returning liveness tests. A reference that is null or already flagged
			// hasBeenDestroyed counts as gone, so things awaiting ActualDestroy are skipped
			// wherever these tests are used.
			if (tthing == null || tthing.hasBeenDestroyed > 0) {
				return 1;
			}
			return 0;
		}
		public int ThingNotNull(Thing tthing) {
			if (tthing != null && tthing.hasBeenDestroyed <= 0) {
				return 1;
			}
			return 0;
		}
		public int ArrowNotNull(Arrow a) {
			if (a != null && a.hasBeenDestroyed <= 0) {
				return 1;
			}
			return 0;
		}
		public int DroppedWeaponNotNull(DroppedWeapon a) {
			if (a != null && a.hasBeenDestroyed <= 0) {
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Resets per-battle state and empties every list and queue. Pending creation and
		/// destruction requests are dropped, not carried out. The pause budget is refilled from the
		/// PvP maximum.
		/// </summary>
		public void CleanLastBattle() {
			circlesGrid = new Circle[maxMapSize+1,maxMapSize+1]; //deprecated in new gameboard generation model.
			lastGameStepWhereThingWasRightClicked = -1;
			lastGameStepWhereThingWasLeftClicked = -1;
			slowTimer = 0;
			monsterOwnerPlayer = null;
			worldPopulationPeak = 0;
			pauseAttemptsRemainingForLocalPlayer = pauseAttemptsRemainingForLocalPlayerMaxPvp;
			winAfterRounds = 0;
			winIfGold = 0;
			loseAfterRounds = 0;
			lastGameWasQuittedNotLostInGameplay = 0;
			worldBattle = null;
			lastDestroyedThingIdsSum = 0;
			markDefeteadCount = 0;
			//lists
			battleThings.Clear ();
			circles.Clear ();
			arrows.Clear ();
			droppedWeapons.Clear ();
			deadThings.Clear ();
			deadArrows.Clear ();
			mines.Clear ();
			destroyThings.Clear ();
			destroyThingsBackLog.Clear();
			destroyThingsIsLocked = 0;
			destroyArrows.Clear ();
			destroyDroppedWeapons.Clear ();
			lootThingPackets.Clear();
			createThingRequests.Clear();
			createMineRequests.Clear ();
			createArrowRequests.Clear ();
			createDroppedWeaponRequests.Clear ();
			selectionModifyByOneRequests.Clear();
			ClearUpInactiveDroppableParticles ();
			playersToMarkDefeated.Clear();
		}

    /// <summary>
    /// Credits a kill to l.killingPlayer, raising killsPerThingType for the dying type. For every
    /// resource index whose loot entry is positive, the killer gains l.amount of that resource, not
    /// the loot entry itself, and goldFromKills grows by l.amount each time. Example: loots {5, 0,
    /// 2} with amount 10 gives 10 of resources 0 and 2 and adds 20 to goldFromKills.
    /// </summary>
    void ApplyLootThingPacket(LootThingPacket l) {
      if (l.killingThing != null && l.killingThing.hasBeenDestroyed > 0) { //Needed to provide correct count for killsPerThingType vs. draw killcount for local player in observerBroadcast below.
        l.killingThing = null; //needed to avoid nullref further below when checking player lives. maybe this is caused by the squishing function - is it called accidentally?
      }
      if (l.killingPlayer != null) {
        l.killingPlayer.battleStats.killsPerThingType[l.dyingThingType.id]++;
        for (int i = 0; i < l.dyingThingType.loots.Count; ++i) {
          if (l.dyingThingType.loots[i] > 0) {
            l.killingPlayer.GainResource(i, l.amount);
            l.killingPlayer.battleStats.goldFromKills += l.amount;
            //Flying label:
            if (l.killingPlayer == general.locallyControlledPlayer) {
              manageUI.CreateFlyingLabel(l.dyingPos.x, l.dyingPos.y, "+"+l.amount.ToString(), manageContent.resourceTypes[i].color, FlyingLabelType.resourceBattle, manageUI.resourceLabelDuration);
            }
          }
        }
      }
    }

		public void RemoveFromAllThings(Thing t) {
			battleThings.Remove (t);
		}
		/// <summary>
		/// Also tracks the highest thing count reached in this battle.
		/// </summary>
		public void AddToBattleThings(Thing t) {
			battleThings.Add (t);
			if (battleThings.Count > worldPopulationPeak) {
				worldPopulationPeak = battleThings.Count;
			}
		}

		/// <summary>
		/// Pulls a position that lies outside the circle inward. While PointIsInCircle(x, y, 500,
		/// 1) reports 0, it adds TranslateTowardsPoint(desiredPos, circlePos, 500), up to 100 times
		/// inside the loop; if the point is still outside, it falls back to the circle centre.
		/// errorTimer returns the steps left, 0 meaning fallback. A position already inside is
		/// returned unchanged.
		/// </summary>
		public void FindFreeSpotOnlyCircleEdges(V2Int currentPos, Circle circle, out V2Int desiredPos, out V2Int circlePos, out int errorTimer) {
			desiredPos = currentPos;
			circlePos = circle.currentPos;
			errorTimer = 100; //for circle radius 500 and minradius -20 steps this means maxplacement offset from desiredspot: 500-(20%100)
			if (circle.PointIsInCircle (desiredPos.x, desiredPos.y, 500, 1) == 0) {
				//instead of making these xy into angle etc. we will simply translate to circleCenter:
				desiredPos = V2Int.APlusB (desiredPos, General.TranslateTowardsPoint (desiredPos, circlePos, 500));

				while (circle.PointIsInCircle (desiredPos.x, desiredPos.y, 500, 1) == 0 && errorTimer > 0) {
					if (errorTimer < 2) {
						Debug.Log ("Translating errortimer: "+errorTimer);
					}
					int distBefore = V2Int.Distance (desiredPos, circlePos);
					desiredPos = V2Int.APlusB (desiredPos, General.TranslateTowardsPoint (desiredPos, circlePos, 500));
					int distAfter = V2Int.Distance (desiredPos, circlePos);
					if (distAfter > distBefore) {
						Debug.Log ("Distance increased!! Should have decreased as we move closer to circle");
					}
					if (distBefore == distAfter) {
						Debug.Log ("Dist0 = dist2, shouldnt be equal!");
					}
					errorTimer -= 1;
				}
				if (errorTimer <= 0) {
					desiredPos = circlePos; //make the thing appear and then do random movements before making it stop at its original spot eventually without colliding with others there.
				}
			}
		}
		public V2Int FindFreePosFromOtherObjectsInCircle (int thing1HasBeenDestroyed, Thing thing1NullOk, Circle circle, int initialMinDist, int minDistReduction, V2Int circlePos, int errorTimer, V2Int newPos) {
			Debug.LogError ("Not implemented");
			return null;
		}

		/// <summary>
		/// Returns the first live thing, in circle order, that collides with a hypothetical thing
		/// at (xx, yy); returns null when there is none.
		/// </summary>
		public Thing ThingThatCollidesUsAtPosition (int thing1HasBeenDestroyed, Thing thing1NullOk, Circle circle, int xx, int yy, int minDist) {
			foreach (Thing t in circle.things) {
				if (ThingNotNull(t) > 0) {
					if (ThingsCollideAtPosition(circle, thing1HasBeenDestroyed, thing1NullOk, t, xx, yy, minDist) == 1) {
						return t;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Returns 1 when both things are in the same circle, neither is destroyed, they are
		/// different things and the distance is at most minDist. Example: minDist 50 and distance
		/// 50 collide, distance 51 does not.
		/// </summary>
		public int ThingsCollideAtPosition (Circle thing1Circle, int thing1HasBeenDestroyed, Thing thing1NullOk, Thing thing2, int xx, int yy, int minDist) {
			if (thing1Circle != thing2.circle) {
				return 0;
			}
			if (thing1HasBeenDestroyed > 0 || thing2.hasBeenDestroyed > 0) {
				return 0;
			}
			V2Int pos1 = new V2Int(xx, yy);
			V2Int pos2 = new V2Int (thing2.currentPos.x, thing2.currentPos.y);
			if (thing1NullOk != null) {
				if (thing1NullOk == thing2) {
					return 0; //It's me or it's another thing so close to my position that it doesnt matter who 
										// hits what (probably customxyz unit attacking on the same place as someone it would hit at its current place otherwise.
										//This problem can be worked around by using attackmove orders with custom targetpositions.)
				}
			}
			if (V2Int.Distance (pos1, pos2) > minDist) {
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Destroys particle objects that are inactive and drops null entries, walking backward so
		/// removals do not skip items.
		/// </summary>
		void ClearUpInactiveDroppableParticles () {
			int destroyed = 0;
			for (int i = droppableParticles.Count-1; i >= 0; --i) {
				if (droppableParticles[i] != null) {
					if (droppableParticles[i].gameObject.activeSelf == false) {
						Object.Destroy(droppableParticles[i].gameObject);
						droppableParticles.RemoveAt(i);
						destroyed += 1;
					}
				} else {
					droppableParticles.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Returns the first mine in list order within maxDist, the bound included; returns null
		/// otherwise.
		/// </summary>
		public Mine GetMineNearPos(V2Int pos, int maxDist) {
			foreach (Mine m in mines) {
				if (V2Int.Distance(pos, m.currentPos) <= maxDist) {
					return m;
				}
			}
			return null;
		}

		/// <summary>
		/// Like GetMineNearPos, but ignores one given mine and answers 1 or 0.
		/// </summary>
		public int MineExistsAtPos(V2Int pos, int maxDist, Mine ignoreThisMine) {
			foreach (Mine m in mines) {
				if (V2Int.Distance(pos, m.currentPos) <= maxDist) {
					if (m != ignoreThisMine) {
						return 1;
					}
				}
			}
			return 0;
		}

		public Thing GetThingNearPos(V2Int pos, int maxDist) {
			// Searches only circles[0], so at least one circle has to exist.
			foreach (Thing t in circles[0].things) {
				if (ThingNotNull(t) > 0) {
					if (V2Int.Distance(pos, t.currentPos) <= maxDist) {
						return t;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Start of a round: clears the placeholder map, resets every live thing, the UI, dead
		/// things, player placeholders and dead arrows, deselects everything locally, then prepares
		/// the active player's turn, the turn timer and tutorial tips.
		/// </summary>
		public void NewRound() {
            general.manageMovement.ClearThingPlaceHolderMap();
			foreach (Circle circle in circles) {
				foreach (Thing tThing in circle.things) {
					if (ThingNotNull(tThing) > 0) {
						tThing.NewRound ();
					}
				}
			}
			manageUI.NewRound ();
			for (int i = 0; i < deadThings.Count; ++i) {
				if (deadThings [i] != null) {
					deadThings [i].NewRound ();
				}
			}
			foreach (Player p in general.players) {
				if (p != null) {
					p.NewRoundForPlaceHolders();
				}
			}
			for (int i = deadArrows.Count-1; i >= 0; --i) {
				DeadArrow deadArrow = deadArrows [i];
				if (deadArrow) {
					deadArrow.NewRound ();
				}
			}
			manageSelection.MarkAllThingsNotSelectedLocally (1);
			generateMap.CheckCreateActivePlayerStuffForTurn ();
			general.manageTimeLimit.ResetTimer ();
			general.tutorialManager.RefreshTutorialTipsUIList ();
			
		}

		/// <summary>
		/// Round-end work. Production runs before the things' own end-of-phase logic, followed by
		/// the AIs, movement reservations and the round-limit defeat check. The build map refreshes
		/// when a placement is in progress, and the overworld turn-limit overlay appears when the
		/// limit is exceeded.
		/// </summary>
		public void EndOfActionPhase() {
			general.manageSound.spawnSoundsPlayedThisRound = 0;
			DoRoundEndProduction();
			foreach (Circle circle in circles) {
				foreach (Thing tThing in circle.things) {
					if (ThingNotNull(tThing) > 0) {
						tThing.EndOfActionPhase ();
					}
				}
			}
			ai.EndOfActionPhaseForAIs ();
			general.manageMovement.ResetReservationsAfterRoundEnd ();
			CheckLoseAfterRounds ();
			for (int i = deadArrows.Count-1; i >= 0; --i) {
				DeadArrow deadArrow = deadArrows [i];
				if (deadArrow) {
					deadArrow.EndOfActionPhase ();
				}
			}
			if (manageUI.creatingThing != null) {
				if (manageUI.creatingThing.thingType != null) {
					general.tileMapManager.RefreshMapToBuild (manageUI.creatingThing.thingType);
				}
			}
			if (BattleTurnLimitExceededInOverworld() > 0) {
				general.worldUI.ShowTurnLimitExceededOrDiedOW(0);
			}
			manageUI.SelectNextUnitIfApplicable(null);
		}

		/// <summary>
		/// Allowed only in the give-orders phase and never once the overworld turn limit is
		/// exceeded. It collects and sends the local orders and switches to waiting for the others.
		/// The confirm sound plays offline, or when there is no host playerNet.
		/// </summary>
		public void EndTurn() {
			if (managePhases.phase != Phase.giveOrders) {
				return;
			}
			if (BattleTurnLimitExceededInOverworld() > 0) {
				manageUI.ShowToast(localizationManager.dictionary["world_cant_end_turn_turn_limit_exceeded"]);
				return;
			}
			manageUI.ClearFlyingLabelsOfType(FlyingLabelType.resourceBattle);

			//Send orders:
			manageOrders.AddMyThingOrdersToMyOrders();
			net.CheckToSendMyOrders ();
			general.managePhases.SetPhaseTo(Phase.waitForOthers);

			//Sound:
			if (general.humanPlayersNr <= 1 || net.hostPlayerNet == null) { //play sound if offline(not multiplayer) or authoritative host(don't play it if it is a human client).
				manageSound.PlaySoundOnScreen(manageSound.levelUpSound, 0, 0, 0);
			}

			manageUI.managePopups.HideAllPopups();
		}

		public int BattleTurnLimitExceededInOverworld() {
			// Example: battleTurnLimit 15 returns 1 from lockstep 16 onward; a limit of 0 disables
			// the check.
			if (general.gameMode.hasOverWorld > 0 && general.selectedAIDifficulty.battleTurnLimit > 0 && net.currentLockStepId > general.selectedAIDifficulty.battleTurnLimit) {
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// A defeated local player in the give-orders phase ends the turn automatically on each
		/// such frame. Queued defeats wait until the action phase is over; each one is applied,
		/// removed, and followed by the surrender/disconnect victory check. If the defeated player
		/// is the local one, the battle is quit.
		/// </summary>
		void UpdatePlayerSurrender() {
			if (managePhases.phase == Phase.giveOrders && general.locallyControlledPlayer != null && general.locallyControlledPlayer.defeatedThisBattle > 0) {
				EndTurn();
			}
			if (managePhases.IsActionPhaseOrSubSet() <= 0) {
				for (int i = playersToMarkDefeated.Count-1; i >= 0; --i) {
					Player p = playersToMarkDefeated[i];
					if (p != null) {
						MarkPlayerDefeated (p);
						playersToMarkDefeated.Remove(p);
						CheckVictoryConsideringSurrendersAndDisconnecting();
					}
					if (p == general.locallyControlledPlayer) {
						general.QuitBattle(2);
					}
				}
			}
		}

		public void SendSurrender() {
			// Sends the surrender as a network command only when a local playerNet exists.
			if (net.myPlayerNet != null) {
				net.myPlayerNet.CallCmdSendSurrender(net.myPlayerNet.netId);
			}
		}


		//We only show the most important victory conditions (match end is handled by CheckVictoryAndDefeat)- for instance lost option-orders are not shown.
		public List<string> GetNonStandardVictoryConditionsStrings() {
			// Builds the localized list of active special goals. In the overworld an empty list
			// gets the default defeat-all-hostiles line.
			List<string> info = new List<string>();
			if (winAfterRoundsForPostBattleInfo > 0) {
				info.Add(localizationManager.RTags1(localizationManager.dictionary["victory_rounds"], winAfterRoundsForPostBattleInfo.ToString()));
			}
			if (loseAfterRounds > 0) {
				info.Add(localizationManager.RTags1(localizationManager.dictionary["defeat_rounds_short"], loseAfterRounds.ToString()));
			}
			if (winIfGold > 0) {
				info.Add(localizationManager.RTags1(localizationManager.dictionary["victory_gold"], winIfGold.ToString()));
			}
			if (winIfMineAllMines > 0) {
				//win condition for overworld not fully done for overworld yet and needs very few players to be satisfied (auto win mine all mines)
				if (general.gameMode.hasOverWorld > 0) {
					info.Add(localizationManager.dictionary["victory_mine_all_mines_completely"]);
				}
				else {
					info.Add(localizationManager.dictionary["victory_mine_all_mines"]);
				}
			}
			if (winIfKillHostileLeaders > 0) {
				info.Add(localizationManager.dictionary["victory_all_kings"]);
			}
			if (winIfMoveLeaderToGrid > 0) {
				info.Add(localizationManager.RTags2(localizationManager.dictionary["victory_move_leader_to_flag"], winGridPos.x.ToString(), winGridPos.y.ToString()));
			}
			if (general.gameMode.hasOverWorld > 0 && info.Count <= 0) {
				info.Add(localizationManager.dictionary["victory_all_hostiles_short"]);
			}
			return info;
		}

		/// <summary>
		/// Does nothing once match end has started. In coop or single-human matches, every human
		/// player is defeated or asked to retry from lockstep loseAfterRounds onward, without an
		/// immediate victory check. Example: loseAfterRounds 10 triggers at lockstep 10.
		/// </summary>
		public void CheckLoseAfterRounds() {
			if (applyMatchEndTimerStarted > 0) {
				return; //if match end started
			}

			for (int i = 0; i < general.players.Count; ++i) {
				Player p = general.players[i];
				if (general.coopMode > 0 || general.humanPlayersNr <= 1) {
					if (loseAfterRounds > 0 && net.currentLockStepId >= loseAfterRounds) {
						if (p.isHumanPlayer > 0) {
							MarkPlayerDefeatedORAskRetry(p, 1, 1, /*checkVictoryInstantly: */0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Preview of orders that arrive during a turn. A buy by another player becomes a
		/// placeholder when the local player may see that player's orders. Move and shoot orders
		/// are added to other players' things with mustClear; the local player's own orders are
		/// skipped. Other types are logged in the editor unless they are buy, spawn or transfer.
		/// </summary>
		public void ReceiveMidTurnOrder (Player p, Order o, int mustClear) {
			switch (o.orderType) {
				case OrderType.buy:
					if (o.i1 < 0 || o.i1 > manageContent.thingTypes.Count-1 || manageContent.thingTypes[o.i1] == null) {
						Debug2.LogError("ReceiveMidTurnOrder: invalid buy: "+o.ToStringCustom());
						break;
					}
					if (p != general.locallyControlledPlayer) {
						if (p.LocalPlayerCanSeeMyOrders() > 0) {
							manageUI.CreateThingPlaceHolder(p, o.xTimesK, o.yTimesK, manageContent.thingTypes[o.i1], 1, 1);
						}
					}
					break;
				case OrderType.MoveTo:
				case OrderType.Shoot:
					Thing tMove = FindThingByPermaId(o.i1);
					if (ThingNotNull(tMove) > 0) {
						if (tMove.player != general.locallyControlledPlayer) { //skip own orders (orders given mid turn only) to allow for the instant feedback as thing.attacksteps etc interpolate.
							tMove.thingOrders.AddNewOrder(o, mustClear);
						}
					}
					break;
				default:
					if (o.orderType != OrderType.buy && o.orderType != OrderType.spawnThing && o.orderType != OrderType.sendResourcesDEPRECATED) {
						if (UnityEngine.Application.isEditor) {
							Debug.LogError("ReceiveMidTurnOrder: orderType not handled: "+o.orderType.ToString()+" "+o.ToStringCustom());
						}
					}
					break;
			}
		}

		/// <summary>
		/// Only while giving orders in the battle view, unpaused: when the first selected thing is
		/// aiming an ability, the first thing that ability's projectile would hit is highlighted,
		/// matched by permaId, and every other thing's highlight is hidden.
		/// </summary>
		void UpdateRangeFirstTargetVisual() {
			if (general.viewID != ViewID.battle) {
				return;
			}
			if (managePhases.phase != Phase.giveOrders) {
				return;
			}
			if (isPaused > 0) {
				return;
			}
			Thing tFirstTargetOfSelected = null;
			//Calc firsttarget thing to be shown
			Thing selectedThing = manageSelection.GetFirstLocallySelectedThing();
			if (ThingNotNull(selectedThing) > 0) {
				if (selectedThing.orderingMode == OrderingMode.ability) {
					if (selectedThing.localOrderingAbility != null) {
						tFirstTargetOfSelected = selectedThing.shooting.GetFirstTargetForProjectileFlight(selectedThing.shooting.choosingPos, selectedThing.localOrderingAbility);
					}
				}
			}
			//Show/Hide visuals:
			if (ThingNotNull(tFirstTargetOfSelected) > 0) {
				foreach (Thing t in battleThings) {
					if (ThingNotNull(t) > 0) {
						if (t.permaId == tFirstTargetOfSelected.permaId) {
							t.ShowRangeTargetHighlight();
						}
						else {
							t.HideRangeTargetHighlight();
						}
					}
				}
			}
			else {
				foreach (Thing t in battleThings) {
					if (ThingNotNull(t) > 0) {
						t.HideRangeTargetHighlight();
					}
				}
			}
		}


		/// <summary>
		/// Returns null when there is no worldBattle; this is logged as an error only in the
		/// overworld.
		/// </summary>
		public WorldCircle GetWorldCircle() {
			if (worldBattle != null) {
				return worldBattle.worldCircle;
			}	
			if (general.gameMode.hasOverWorld > 0) {
				UnityEngine.Debug.LogError("ManageMatch.GetWorldCircle: worldBattle null");
			}
			//not error except in overworld because can be worldcirc=null when watching pve-coop replay.
			return null;
			
		}

		/// <summary>
		/// Overworld only. Each mine yields the summed world-token bonus plus the mine's
		/// totalResources, scaled by handicapFactor / 1000. Example: bonus 20 and mine 100 with
		/// handicap 1500 adds 120 * 1500 / 1000 = 180 gold, while lastRewardUnminedGold records the
		/// unscaled 120. Donator things add their first loot value to the reward total only.
		/// </summary>
		void HarvestUnminedResources() {
			if (general.gameMode.hasOverWorld <= 0) {
				return;
			}
			if (general.locallyControlledPlayer == null) {
				return;
			}

			//Step 1: List which resources we should be gaining:
			int unminedGoldPerMine = 0;
			foreach (Token token in general.locallyControlledPlayer.worldTokens.tokens) {
				if (token != null) {
					if (token.tokenType.tokenCategory == TokenCategory.world) {
						// The running bonus is clamped at every step, so it never goes negative or
						// past the clamp's upper bound.
						unminedGoldPerMine = Mathf.Clamp(unminedGoldPerMine+token.CalcUnminedGoldBonus(), 0, 1073741823);
					}
				}
			}
			
			worldManager.lastRewardUnminedGold = 0;

			//gain resources in the battle from mines: listResources * mines.Count
			foreach (Mine m in mines) {
				int totalUnminedGold = unminedGoldPerMine + m.totalResources;
				Player p = general.locallyControlledPlayer;
				p.resources[0] += totalUnminedGold * p.handicapFactor / 1000;
				worldManager.lastRewardUnminedGold += totalUnminedGold;
			}
			//donations from monster camps (also not considering mine bonus effects)
			foreach (Thing t in battleThings) {
				if (t.thingType.isBaseThingType <= 0) {
					if (t.thingType.baseThingType.id == (int)ThingID.donator) {
						//donators don't consider tokens
						worldManager.lastRewardUnminedGold += t.thingType.loots[0];
					}
				}
			}
		}

		/// <summary>
		/// Single player only: every live thing hostile to the local player takes ten times its
		/// current hp as damage.
		/// </summary>
		public void DeleteAllHostilesInCurrentBattle() {
			if (general.locallyControlledPlayer == null) {
				return;
			}
			if (general.humanPlayersNr > 1) {
				return;
			}

			foreach (Thing t in battleThings) {
				if (ThingNotNull(t) > 0) {
					if (t.player.diplomacy[general.locallyControlledPlayer.id] <= 0) {
						t.TakeDamage(t.hp*10, null, 1, 1, new V2Int(0, 0), 0, 1, 1000, 1000, null, null);
					}
				}
			}
		}

		/// <summary>
		/// Single-player debug win: unpauses, hides menus and declares victory right away.
		/// </summary>
		public void WinBattleDebug() {
			if (general.humanPlayersNr > 1) {
				return;
			}
			UnPause();
			manageUI.HideAllMenus();
			DeclareMatchWon();
		}

		/// <summary>
		/// Refreshes each live thing's wall sprite so connected wall pieces match their current
		/// neighbours.
		/// </summary>
		public void UpdateWallConnectionVisuals() {
			foreach (Thing t in battleThings) {
				if (ThingNotNull(t) > 0) {
					t.wallSpriteChooser.RefreshSprite(t, general);
				}
			}
		}

	}
