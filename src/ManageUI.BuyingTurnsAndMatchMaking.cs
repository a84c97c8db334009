/*
 * Part of the ManageUI component that handles the menus around a match: the mute-players list,
 * lobby naming, sending feedback, the auto-quit countdown, undoing buy orders and tallying locally
 * spent resources, ending turns, the matchmaking status and single-player setup. Most methods
 * change state on the shared general, net and manage* objects or switch GameObjects on and off,
 * and int results use 1 for yes and 0 for no. UpdateAutoQuit is driven by Time.deltaTime, so it is
 * meant to run every frame, and it counts down toward showing the quit menu and then quitting. The
 * undo methods remove a queued buy order and refund its price from the local tally.
 * InitLocallySpentResources has to run before the tally methods that don't check for null.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking.Match;
using UnityEngine;

public partial class ManageUI: MonoBehaviour {
	
	/// <summary>
	/// Lists shared across the ManageUI partial class; the methods below read textBubbles, but most
	/// of these lists are filled elsewhere.
	/// </summary>
	List<Thing> lastThingsUnderMouse = new List<Thing> ();
	List<Thing> localPlayerThingsUnderMouse = new List<Thing> ();
	public List<Sprite> playerBadges = new List<Sprite> ();
	public List <TextBubble> textBubbles = new List <TextBubble> ();
	public List <string> log = new List <string> ();
	List <GameObject> hintArrowObjects = new List<GameObject>();
	public List <InGameActionButton> inGameActionButtons = new List<InGameActionButton>();
	public List <Thing> hoveringHistory = new List<Thing>();
	public List <FlyingLabel> flyingLabels = new List<FlyingLabel>();
	List <GameObject> flyingLabelPool = new List<GameObject>();
	public List <MainMenuButtons> raceAvatars = new List<MainMenuButtons>();
	List <PlayerSlot> playerSlots = new List <PlayerSlot>();
	public List <int> effectScaleValuesPerUpdate = new List <int>();
	public List <Thing> needOrdersThings = new List <Thing>();

	public enum InGameOverLay {savedOverlay, loadingOverlay, pauseOverlay, recoveringFromDesyncOverlay}

	public void ShowMutePlayersMenu () {
		// In multiplayer, the menu is left closed until at least one PlayerNet is known, so it
		// never opens empty.
		if (general.isMP > 0 && net.playerNets.Count <= 0) {
			return;
		}
		mutePlayersMenu.SetActive (true);
		// Old lines are destroyed first, so reopening the menu rebuilds the list rather than
		// adding to it.
		foreach (Transform child in mutePlayersContent.transform) {
			Destroy (child.gameObject);
		}
		int counter = 0;
		foreach (PlayerNet playerNet in net.playerNets) {
			// Each line is for another human player: the local player and dedicated server hosts
			// get no line.
			if (playerNet != null && playerNet != net.myPlayerNet && playerNet.isDedicatedServerHost <= 0) {
				counter++;
				GameObject obj = Instantiate (mutePlayerLinePrefab,
				Vector2.zero, 
				Quaternion.identity);
				obj.transform.SetParent (mutePlayersContent.transform, false);
				Transform toggleTransform = obj.transform.Find ("Toggle");
				if (toggleTransform != null) {
					MainMenuButtons toggle = toggleTransform.GetComponent<MainMenuButtons>();
					toggle.playerNet = playerNet;
					toggle.GetBasicReferences ();
					if (playerNet.chatIsMuted > 0) {
						// SetIsOnWithoutNotify shows the stored mute state without firing the
						// toggle's change handler, so opening the menu can't mute or unmute
						// anyone.
						toggle.toggle.SetIsOnWithoutNotify (true);
					} else {
						toggle.toggle.SetIsOnWithoutNotify (false);
					}
					Transform labelTransform = toggleTransform.transform.Find ("Label");
					if (labelTransform) {
						Text text = labelTransform.GetComponent <Text> ();
						string s = "";
						s += playerNet.selectedName;
						Player p = net.PlayerFromPlayerNet (playerNet);
						// The ally or hostile tag is added only during a battle, and only once the
						// local net has game state (or when there is no local net), because the
						// diplomacy values aren't meaningful before then.
						if (p != null && general.locallyControlledPlayer != null && general.battleIsOngoing > 0) {
							if (net.myPlayerNet == null || net.myPlayerNet.hasGameState > 0) {
								// diplomacy is indexed by player id, and a value above zero counts
								// as allied.
								if (general.locallyControlledPlayer.diplomacy [p.id] > 0) {
									s += " (" + general.localizationManager.dictionary ["menus_ally"] + ")";
								} else {
									s += " (" + general.localizationManager.dictionary ["menus_hostile"] + ")";
								}
							}
						}
						text.text = s;
					}
				}
			}
		}
		// Each line takes 45 units of height, so three listed players give a content height of
		// 135.
		mutePlayersContent.GetComponent <RectTransform> ().sizeDelta = new Vector2 (0, counter * 45);
	}

	/// <summary>
	/// An empty newName builds the default localized name from the local player's name. A positive
	/// counter is added after a space, so counter 2 gives "&lt;name&gt; 2". The result is
	/// remembered as set by this player only when saveAsLastLobbyNameSetByMe is above zero.
	/// </summary>
	public void UpdateSelectedLobbyName (int saveAsLastLobbyNameSetByMe, string newName = "", int counter = 0) {
		if (general == null || localizationManager == null || net == null || dict == null) {
			return;
		}
		if (newName == "") {
			general.selectedLobbyName = localizationManager.RTags1 (dict ["menus_persons_name_game"], general.localPlayerName);
		} else {
			general.selectedLobbyName = newName;
		}
		if (counter > 0) {
			general.selectedLobbyName += " " + counter;
		}
		// The title text is refreshed only while the multiplayer lobby menu is visible.
		if (multiStep1Menu != null && multiStep1Menu.activeSelf) {
			UpdateLobbyTitleText ();
		}
		if (saveAsLastLobbyNameSetByMe > 0) {
			net.lastLobbyNameSetByMe = general.selectedLobbyName;
		}
	}

	public void NewSinglePlayerGameRacesMenu () {
		if (general.isInMainMenu > 0) {
			// Pending lobby joins and creations are cancelled only when leaving from the main
			// menu.
			CancelAllJoiningCreatingLobbiesExceptSolraniaMM ();
		}
		HideAllMenus ();
		ShowRacesMenu (0);
		general.isInMainMenu = 1;
		statsMenu.SetActive (false);
		unlockedMenu.SetActive (false);
		multiStep1Menu.SetActive (false);
		singlePlayerMenu.SetActive (false);
	}

	public void RefreshRaceButtonsActivity () {
		foreach (GameObject go in new List <GameObject> (GameObject.FindGameObjectsWithTag ("RaceOption"))) {
			RaceButton rb = go.GetComponent <RaceButton> ();
			if (rb) {
				if (rb.race == general.locallySelectedRace) {
					rb.SetActiveVisual ();
				} else {
					rb.SetPassiveVisual ();
				}
			}
		}
	}

	/// <summary>
	/// Returns 1 whenever the input is non-empty and shows the thank-you toast, even when the
	/// message is not sent. Sending is attempted only if a send has ever succeeded or there have
	/// been at most 10 errors, so a failing webhook is no longer called after repeated errors.
	/// </summary>
	public int SubmitFeedback (string inputStr, string customThankYoumessage = "") {
		if (inputStr != "") {
			string mess = general.localPlayerName + ": ";
			mess += inputStr;
			mess += CreateDiscordMessageMetaGameData ();
			if (discord != null) {
				if (discord.discordSendingHasEverSucceeded > 0 || discord.nrOfDiscordErrors <= 10) {
					general.discord.SendChatToDiscord (general.discord.ingameFeedbackWebHook, mess);
				}
			}
			string s0 = dict ["menus_ask_feedback_submitted_thanks"];
			if (customThankYoumessage != "") {
				s0 = customThankYoumessage;
			}
			ShowToast (s0, Vector3.zero, 0);
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Builds the metadata text appended to feedback. Play time is converted from minutes to hours
	/// (90 minutes gives 1.5), and appRunTime is divided by 60 and rounded. The rating and id are
	/// added only when a steamManager exists.
	/// </summary>
	public string CreateDiscordMessageMetaGameData () {
		string mess = ". EOM (" + general.localPlayerName + ")";
		mess += "Dis: " + general.localPlayerDiscordName + "#" + general.localPlayerDiscordTag + ", ";
			mess += "playtime (h): " + (general.totalPlayTimeMinutes / 60f);
		mess += " matches played: " + GetTotalMatchesPlayed ();
		mess += " appruntime min: " + (Mathf.RoundToInt (general.appRunTime/60f));
		mess += " gamemode: " + general.gameMode.technicalName;
		mess += " aidiff: " + general.selectedAIDifficulty.id;
		mess += " build: " + general.buildNumber;
		if (general.steamManager != null) {
			mess += " pvprating: " + general.steamManager.GetMyPvpRatingOrInitialScore ();
			mess += " steamid: " + general.steamManager.mySteamIdUlong;
		}
		return mess;
	}

	public void ResetAutoQuitTimer () {
		// Any click during a match hides a visible countdown menu, and the timer restarts from the
		// match or non-match maximum.
		if (general.battleIsOngoing > 0 && autoQuitTimer > 0 && autoQuitMenu.activeSelf) {
			autoQuitMenu.SetActive (false);
		}
		if (general.battleIsOngoing > 0) {
			autoQuitTimer = autoQuitTimerWhenMatchOngoingMax;
		} else {
			autoQuitTimer = autoQuitTimerNotOngoingMax;
		}
	}

	public void ShowAutoQuitMenu () {
		autoQuitMenu.SetActive (true);
		UpdateAutoQuitMenuTitle ();
	}

	/// <summary>
	/// Runs only on an official server with a dedicated host, and only once a local PlayerNet
	/// exists. A mouse click while the app is focused and the start menu is hidden counts as
	/// activity and restarts the timer.
	/// </summary>
	public void UpdateAutoQuit () {
		if (AutoQuitAppliesInThisGame () <= 0) {
			return;
		}
		if (net.myPlayerNet == null) {
			return;
		}
		if (Application.isFocused == true && startMenu.activeSelf == false) {
			if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1)) {
				ResetAutoQuitTimer ();
			}
		}

		// The timer counts down in seconds and is held at zero rather than going negative.
		if (autoQuitTimer > 0) {
			autoQuitTimer -= Time.deltaTime;
		} else {
			autoQuitTimer = 0;
		}
		if (autoQuitTimerCallCooldown > 0) {
			autoQuitTimerCallCooldown -= Time.deltaTime;
		}
		// The menu appears once the timer drops below autoQuitTimerShowMenuAtValue, and the quit
		// happens only while that menu is open. The 3-second cooldown stops the quit call from
		// repeating every frame while it is in progress.
		if (autoQuitMenu.activeSelf) {
			UpdateAutoQuitMenuTitle ();
			autoQuitDescriptionText.text = dict ["server_auto_quit_description"];
			if (autoQuitTimer <= 0 && autoQuitTimerCallCooldown <= 0) {
				autoQuitTimer = 0;
				autoQuitTimerCallCooldown = 3;
				quittedBecauseOfAutoQuit = 1;
				QuitLobbyOrNotifyOfQuittingAndThenQuit (1);
			}
		} else {
			if (autoQuitTimer < autoQuitTimerShowMenuAtValue) {
				ShowAutoQuitMenu ();
			}
		}
	}

	void UpdateAutoQuitMenuTitle () {
		if (startMenu.activeSelf == false) {
			// The timer in seconds is passed as milliseconds (12.5 s becomes 12500), clamped at
			// zero; while the start menu is shown, zero is displayed.
			autoQuitTitle.text = localizationManager.RTags1 (dict ["server_auto_quitting_in"], GetTimeString (Mathf.Max (0, (int)(autoQuitTimer * 1000f))));
		} else {
			autoQuitTitle.text = localizationManager.RTags1 (dict ["server_auto_quitting_in"], GetTimeString (0));
		}
	}

	/// <summary>
	/// Returns 1 only for a multiplayer game on an official server whose host is a dedicated
	/// server; otherwise 0.
	/// </summary>
	public int AutoQuitAppliesInThisGame () {
		if (general.isMP <= 0) {
			return 0;
		}
		if (general.lastJoinedServerIsOfficialServer <= 0) {
			return 0;
		}
		if (net.hostPlayerNet == null || net.hostPlayerNet.isDedicatedServerHost <= 0) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Coordinates are in thousandths of a world unit: xx 2500 places the object at x 2.5, and y is
	/// also scaled by angleY/1000. The placeholder is initialised for two locksteps after the
	/// current one, uses the first circle, and goes into the player's build list or ability list
	/// depending on isBuildNotAbility.
	/// </summary>
	public ThingPlaceHolder CreateThingPlaceHolder (Player p, int xx, int yy, ThingType tthingType, int isBuildNotAbility, int isBoughtUnit) {
		Circle c = manageMatch.circles [0];
		Vector3 pos = new Vector3 ((float)xx / 1000f, ((float)yy / 1000f) * general.angleY / 1000f, 0);
		GameObject obj = Instantiate (thingPlaceHolderPrefab, pos, Quaternion.identity);
		obj.transform.SetParent (generateMap.thingsGroup.transform);
		ThingPlaceHolder tp = obj.GetComponent<ThingPlaceHolder>();
		tp.Init (p, xx, yy, tthingType, c, net.currentLockStepId + 2, general, isBoughtUnit);
		if (isBuildNotAbility > 0) {
			p.thingPlaceHoldersBuild.Add (tp);
		} else {
			p.thingPlaceHoldersAbility.Add (tp);
		}
		return tp;
	}



	/// <summary>
	/// Holds one counter per resource type, with indexes matching manageContent.resourceTypes and
	/// the indexes of each price list.
	/// </summary>
	void InitLocallySpentResources () {
		locallySpentResourcesThis = new LocallySpentResources ();
		foreach (ResourceType b in manageContent.resourceTypes) {
			locallySpentResourcesThis.locallySpentResources.Add (0);
		}
	}

	/// <summary>
	/// No null check here, unlike ResetLocallySpentResourcesCompletely, so
	/// InitLocallySpentResources must have run first.
	/// </summary>
	public void ResetLocallySpentResourcesForCurrentTurn () {
		for (int i = 0; i < locallySpentResourcesThis.locallySpentResources.Count; i++) {
			locallySpentResourcesThis.locallySpentResources [i] = 0;
		}
	}
	public void ResetLocallySpentResourcesCompletely () {
		if (locallySpentResourcesThis == null) {
			return;
		}
			for (int i = 0; i < locallySpentResourcesThis.locallySpentResources.Count; i++) {
			locallySpentResourcesThis.locallySpentResources [i] = 0;
		}
	}

	string GetStringOfLocallySpentResources () {
		if (locallySpentResourcesThis == null) {
			return "not inited";
		}
		string s = "";
		string s1 = "";
		for (int i = 0; i < locallySpentResourcesThis.locallySpentResources.Count; i++) {
			s1 += locallySpentResourcesThis.locallySpentResources [i] + " ";
		}
		return "prev: " + s + " this: " + s1;
	}

	/// <summary>
	/// Price entries beyond the number of counters are ignored. Increase and Decrease use the same
	/// indexing, so adding and then removing the same price list returns the tally to where it was.
	/// </summary>
	public void IncreaseLocallySpentResourceFromPriceList (List<int> prices) {
		for (int r = 0; r < prices.Count; r++) {
			if (r < locallySpentResourcesThis.locallySpentResources.Count) {
				locallySpentResourcesThis.locallySpentResources [r] += prices [r];
			}
		}
	}

	public void DecreaseLocallySpentResourceFromPriceList (List <int> prices) {
		for (int r = 0; r < prices.Count; r++) {
			if (r < locallySpentResourcesThis.locallySpentResources.Count) {
				locallySpentResourcesThis.locallySpentResources [r] -= prices [r];
			}
		}
	}

	public int GetLocallySpentResourceAmount (int i) {
		return locallySpentResourcesThis.locallySpentResources [i];
	}

	/// <summary>
	/// Returns 1 only for the locally controlled player.
	/// </summary>
	public int InstantBuildIsApplicableForPlayer (Player p) {
		if (p == general.locallyControlledPlayer) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Simulates updateCount steps in which the scale moves by (distance to target) /
	/// effectScaleSlowDown, using integer division and a divisor of at least 1. For example, 1000
	/// toward 0 with a slowdown of 4 gives 750, then 563, and so on. When the remaining distance is
	/// smaller than the divisor, the step is 0 and the value snaps to the target. The loop stops
	/// early once the target is reached.
	/// </summary>
	public int GetEffectScaleValuesPerUpdate (int initialEffectScale, int effectScaleTarget, ThingType thingType, int updateCount) {
		int prevVal = initialEffectScale;
		for (int i = 0; i < updateCount; i++) {
			if (prevVal == effectScaleTarget) {
				break;
			}
			int diff = (prevVal - effectScaleTarget) / Mathf.Max (1, thingType.effectScaleSlowDown);
			prevVal -= diff;
			if (Mathf.Abs (diff) <= 0) {
				prevVal = effectScaleTarget;
			}
		}
		return prevVal;
	}

	/// <summary>
	/// Counts frames while not paused. NextLockstepForInstantVisualFeedback moves the frames since
	/// the last lockstep into the second counter and resets the first, so the second counter keeps
	/// counting from the lockstep before last.
	/// </summary>
	void UpdateInstantVisualFeedback () {
		if (manageMatch.isPaused > 0) {
			return;
		}
		recordedUpdateTimeSince1Locksteps += 1;
		recordedUpdateTimeSince2Locksteps += 1;
	}

	public void NextLockstepForInstantVisualFeedback () {
		recordedUpdateTimeSince2Locksteps = recordedUpdateTimeSince1Locksteps;
		recordedUpdateTimeSince1Locksteps = 0;
	}

	public void ShowCreateServerIssuePopup (string str) {
		creatingServerIssuePopup.SetActive (true);
		creatingServerIssueDescription.text = str;
	}

	public void HideCreatingServerPopup () {
		creatingOnServersPopup.SetActive (false);
		creatingServerIssuePopup.SetActive (false);
	}

	/// <summary>
	/// Returns 1 if a world menu or any of the in-game menus checked below is open.
	/// </summary>
	public int AnyInGameMenuOrWorldMenuIsOpen () {
		if (general.worldUI.AnyWorldMenuIsOpen () > 0 || AnyInGameMenuBesidesWorldMenusIsOpen () > 0) {
			return 1;
		}
		return 0;
	}

	public int AnyInGameMenuBesidesWorldMenusIsOpen () {
		if (worldIngameMenu.activeSelf || inGameMenu.activeSelf || settingsMenu.activeSelf || hotkeysMenu.activeSelf || loadGameMenu.activeSelf || saveGameMenu.activeSelf) {
			return 1;
		}
		return 0;
	}

	public void ShowAutoSurrenderMenuIfAppropriate () {
		// The auto-surrendered flag is cleared when the menu is shown, so the menu appears once
		// per auto-surrendered battle.
		if (general.TsIsApplicable () > 0 && general.lastBattleWasAutoSurrendered > 0) {
			general.lastBattleWasAutoSurrendered = 0;
			autoSurrenderMenu.SetActive (true);
			autoSurrenderFeedback.text = "";
		}
	}

	public void ShowFilterSettings () {

		filterSettingsMenu.SetActive (true);

		// SetIsOnWithoutNotify copies the saved filters into the toggles without triggering their
		// handlers.
		if (general.showFullGames > 0) {
			showGamesThatAreFullToggle.SetIsOnWithoutNotify (true);
		} else {
			showGamesThatAreFullToggle.SetIsOnWithoutNotify (false);
		}

		if (general.showGamesInOtherRegions > 0) {
			showGamesInOtherRegionsToggle.SetIsOnWithoutNotify (true);
		} else {
			showGamesInOtherRegionsToggle.SetIsOnWithoutNotify (false);
		}
			
		if (general.showPasswordGames > 0) {
			showPasswordProtectedToggle.SetIsOnWithoutNotify (true);
		} else {
			showPasswordProtectedToggle.SetIsOnWithoutNotify (false);
		}

	}

	public void CloseFilterSettingsMenu () {
		filterSettingsMenu.SetActive (false);
		// Closing the filters reopens the lobby list so the list reflects the chosen filters.
		ShowLobbyList ();
	}

	public void UpdateEndTurnButton () {
		if (general.battleIsOngoing <= 0) {
			return;
		}
		// The slider shows the fraction of the current lockstep still left: with 10 steps per
		// lockstep and step 3 it shows 0.7. It is updated only while the step is within range and
		// the step count is positive.
		if (net.gameStepIdInCurrentRound < net.gameStepsPerLockstep && net.gameStepsPerLockstep > 0) {
			endTurnSlider.value = 1 - (float)net.gameStepIdInCurrentRound / (float)net.gameStepsPerLockstep;
		}
		// A full slider, which happens at step 0, is shown as empty.
		if (endTurnSlider.value == 1) {
			endTurnSlider.value = 0;
		}
		if (managePhases.phase == Phase.giveOrders) {
			endTurnButton.button.interactable = true;
		} else {
			endTurnButton.button.interactable = false;
		}
	}

	/// <summary>
	/// Does nothing during dialogue or with no local player. In the give-orders phase, idle units
	/// ask for confirmation first, but only when the confirmation setting is on and neither Control
	/// key is held. Holding Control ends the turn directly.
	/// </summary>
	public void TryEndTurn () {
		if (dialogueManager.DialogueIsOngoing () > 0 || general.locallyControlledPlayer == null) {
			return;
		}
		if (managePhases.phase == Phase.giveOrders) {
			if (general.locallyControlledPlayer.idleThings.Count > 0
				&& Input.GetKey (KeyCode.LeftControl) == false
				&& Input.GetKey (KeyCode.RightControl) == false
				&& general.battleTurnEndConfirmation > 0
				) {
				confirmEndTurnMenu.SetActive (true);
			} else {
				manageMatch.EndTurn ();
			}
		}
	}
		
	/// <summary>
	/// Returns 1 as soon as any recruitable type can be afforded once. Observers, defeated players
	/// and a missing local player get 0.
	/// </summary>
	int CanBuySomething () {
		Player p = general.locallyControlledPlayer;
		if (p == null || p.isObserver > 0 || p.defeatedThisBattle > 0) {
			return 0;
		}
		foreach (ThingType tt in p.race.recruitList) {
			if (p.HasResourcesForPriceList (tt.prices, 1) > 0) {
				return 1;
			}
		}
		return 0;
	}

	void UpdateClickOnTerrainToDeselect () {
		// Clicks that land on UI are ignored, so pressing a button never clears the selection.
		if (ClickedOnUI (0) > 0) {
			return;
		}
		if 
			(
				general.battleIsOngoing > 0
				&& manageMatch.isPaused <= 0
				&& managePhases.phase == Phase.giveOrders
				&& Input.GetKeyDown (manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.mouse, "remove_selection"))
				&& general.locallyControlledPlayer != null
				&& general.locallyControlledPlayer.defeatedThisBattle <= 0
				&& general.locallyControlledPlayer.isObserver <= 0
				&& manageSelection.NrOfLocallySelectedThings () > 0
			)
		{
			// The first selected unit is read before the selection is cleared, so it is still
			// available for the next-unit check below.
			Thing the = manageSelection.GetFirstLocallySelectedThing ();
			// The selection is cleared only when nothing is under the mouse.
			if (GetThingsUnderMouse ().Count <= 0) {
				manageSelection.MarkAllThingsNotSelectedLocally (1);
			}
			if (manageMatch.ThingNotNull (the) > 0 && the.thingOrders.newOrders.Count > 1) {
				SelectNextUnitIfApplicable (the);
			}
		}
	}

	public void NewRound () {
		tileMapManager.ClearGrid ();
		// Iterating from the end keeps the loop valid if a bubble's NewRound removes it from
		// textBubbles.
		for (int i = textBubbles.Count -1; i >= 0; i--) {
			TextBubble tb = textBubbles [i];
			if (tb != null) {
				tb.NewRound ();
			}
		}
	}

	public void UpdateMatchMakingProgressShower () {
		if (manageContent.appInitializationDone <= 0) {
			return;
		}
		if (matchMakingProgressInfoText == null) {
			return;
		}

		// The indicator is hidden when no matchmaking is in progress, or while the multiplayer
		// lobby menu is open in a multiplayer game.
		if (solraniaMatchMaking.inProgressOfMM <= 0 || (multiStep1Menu.activeSelf && general.isMP > 0)) {
			matchMakingProgressShower.SetActive (false);
		} else {
			// The halo is created only when the indicator switches from hidden to shown, and it is
			// placed as the first child so the other children draw over it.
			if (matchMakingProgressShower.activeSelf == false) {
				matchMakingProgressShower.SetActive (true);
				GameObject gp = Instantiate (matchmakingHaloPrefab, matchMakingProgressShower.transform);
				gp.transform.SetAsFirstSibling ();
			}
		}
			
		// Shows the rating window being searched: a rating of 1500 with a deviation of 200 reads
		// "1300 - 1700", followed by the region name on a new line when a region is selected.
		int rat = steamManager.GetMyPvpRatingOrInitialScore () - solraniaMatchMaking.maxDevCalculated;
		int rat2 = steamManager.GetMyPvpRatingOrInitialScore () + solraniaMatchMaking.maxDevCalculated;
		string s = rat.ToString () + " - " + rat2.ToString ();
		if (general.selectedRegion != null) {
			s += "\n" + general.selectedRegion.name;
		}

		matchMakingProgressInfoText.text = s;
	}

	public void StartMatchMaking () {
		solraniaMatchMaking.StartMMCaller ();
		manageSound.PlaySoundOnScreen (manageSound.textBubbleSound, 0, 0, 0, 1);
	}

	public void StopMatchMaking () {
		// The sound plays only when a search was actually running, but CloseCurrentMM is called
		// either way.
		if (solraniaMatchMaking.inProgressOfMM > 0) {
			manageSound.PlaySoundOnScreen (manageSound.textBubbleSound, 0, 0, 0, 1);
		}
		solraniaMatchMaking.CloseCurrentMM ();
	}

	/// <summary>
	/// Works only in the give-orders phase. Removes the newest buy order and refunds its price from
	/// the local tally, then removes the last non-null build placeholder. If the order's thing type
	/// is null, the order is still removed and the placeholder still goes, but no refund is made.
	/// </summary>
	public void UndoLastBuyOrderLocally () {
		if (managePhases.phase != Phase.giveOrders || general.locallyControlledPlayer == null) {
			return;
		}
		int shouldRemoveNormalPlaceHolder = 0;
			for (int r = manageOrders.myListOfOrders.Count - 1; r >= 0; r--) {
				Order o = manageOrders.myListOfOrders [r];
				if (o != null && o.orderType == OrderType.buy) {
					manageOrders.myListOfOrders.Remove (o);
					shouldRemoveNormalPlaceHolder = 1;
					ThingType tt = manageContent.thingTypes[o.i1];
					if (tt == null) {
						break;
					}
					DecreaseLocallySpentResourceFromPriceList (tt.prices);
					break;
				}
			}
			if (shouldRemoveNormalPlaceHolder > 0) {
				for (int i = general.locallyControlledPlayer.thingPlaceHoldersBuild.Count - 1; i >= 0; i--) {
					ThingPlaceHolder tp = general.locallyControlledPlayer.thingPlaceHoldersBuild [i];
					if (tp != null) {
						tp.Remove ();
						break;
					}
				}
			}
	}

	/// <summary>
	/// Finds the newest buy order placed at the placeholder's coordinates, removes it and refunds
	/// its price. The placeholder is removed only when such an order is found.
	/// </summary>
	public void UndoBuyOrderLocallyForThingPlaceholder (ThingPlaceHolder tp) {
		if (managePhases.phase != Phase.giveOrders || general.locallyControlledPlayer == null || tp == null || tp.player != general.locallyControlledPlayer) {
			return;
		}
		for (int r = manageOrders.myListOfOrders.Count - 1; r >= 0; r--) {
			Order o = manageOrders.myListOfOrders [r];
			if (o != null && o.orderType == OrderType.buy && o.xTimesK == tp.xx && o.yTimesK == tp.yy) {
				manageOrders.myListOfOrders.Remove (o);
				ThingType tt = manageContent.thingTypes[o.i1];
				if (tt != null) {
					DecreaseLocallySpentResourceFromPriceList (tt.prices);
				}
				tp.Remove ();
				break;
			}
		}
	}

	public void ShowOfferSurrenderMenu (AI a) {
		offerSurrenderMenu.SetActive (true);
		offerSurrenderText.text = localizationManager.RTags1 (localizationManager.dictionary ["ai_offers_surrender"], a.player.name);
		// The AI is stored so that the player's answer in the menu can be applied to it later.
		lastAIToSurrender = a;
	}

	public void ShowOrderOfThingsMenu (int expert) {
		orderOfThingsPanel.SetActive (true);
		orderOfThingsText.text = tutorialManager.GetOrderOfThingsString (expert);
	}

	public void HideOrderOfThingsMenu () {
		orderOfThingsPanel.SetActive (false);
	}

	/// <summary>
	/// The panel is shown and then hidden again when there are no non-standard victory conditions.
	/// </summary>
	void UpdateVictoryConditionText () {
		if (general.battleIsOngoing <= 0) {
			return;
		}
		victoryConditionPanelInGame.SetActive (true);
		string s = GetVictoryConditionsStr ();
		if (victoryConditionTextInGame) {
			victoryConditionTextInGame.text = s;
		}
		if (s == "") {
			victoryConditionPanelInGame.SetActive (false);
		}
	}

	/// <summary>
	/// Joins the conditions with ", " and returns an empty string when there are none.
	/// </summary>
	public string GetVictoryConditionsStr () {
		List <string> l = manageMatch.GetNonStandardVictoryConditionsStrings ();
		string s = "";
		foreach (string s1 in l) {
			if (s == "") {
				s = s1;
			} else {
				s += ", " + s1;
			}
		}
		return s;
	}

	/// <summary>
	/// A workshop item's description made from the map itself: its size and number of players.
	/// </summary>
	public string GetMapAutoDescription (MapData map) {
		// A null player array counts as 0 players, so a map of size 64 with no player data gives
		// "64x64, 0 players".
		int players = map.playerMDs == null ? 0 : map.playerMDs.Length;
		return map.size + "x" + map.size + ", " + players + " players";
	}

	public void ShowMapPreview (Transform previewParent) {
		if (previewParent == null) {
			return;
		}
		// Without current map data nothing is built; the error is logged only in the editor.
		if (mapImporter.currentMapData == null) {
			if (Application.isEditor == true) {
				Debug.LogError ("Showmappreview: currentmapdata null or name null");
			}
			return;
		}
		// The existing preview children are destroyed first, so only one preview remains under the
		// parent.
		foreach (Transform child in previewParent) {
			Destroy (child.gameObject);
		}
		GameObject obj = Instantiate(mapImporter.mapPreviewPref, previewParent);
		MapPreview mp = obj.GetComponent <MapPreview> ();
		mp.Init ();
	}

	public void OpenSinglePlayerMenu () {
		SetToSinglePlayerSelections ();
		HideAllMenus ();
		singlePlayerMenu.SetActive (true);
		// With no saved games to continue, the player goes straight to the new-game race menu.
		if (general.saving.GetListOfSaveGames () <= 0) {
			NewSinglePlayerGameRacesMenu ();
		}
	}

	public void SetToSinglePlayerSelections () {
		// Resets the network game and returns multiplayer, ranked, mirror-map and co-op settings
		// to single-player values.
		net.ResetNetGame (1);
		general.isMP = 0;
		general.isFindOpponentRanked = 0;
		general.locallySelectedTeam = general.firstPlayerIdThatsHumanOrAI;
		general.locallySelectedHandicapFactor = 1000;
		general.SetMirrorMapMode (0, 1);
		general.SetCoopMode (0, 1);
	}

	public void SetAiDifficultyAndSendToServerIfApplicable (AIDifficultyLevel a) {
		// Players who may not change settings (for example non-hosts, or after the game has
		// started) are blocked. Otherwise the change is applied locally and then sent out by the
		// net.
		if (net.CantInteractBecauseNotServerInMpGameOrGameStartedOrRanked () > 0) {
			return;
		}
		general.SetAIDifficultyToNr (a.id);
		RefreshAiDifficultyButtonsActivity ();
		net.SendNewSettingsInMultiplayerIfNeeded ();
	}

	/// <summary>
	/// During the start countdown (any value other than the off value), buttons that are
	/// server-only or disabled after the game starts return 0. Server-only buttons also return 0
	/// whenever the local player may not change settings.
	/// </summary>
	public int GetInteractabilityOfButton (int serverOnly, int disableAfterGameStart) {
		if (net.startingGameCountDown != net.startingGameCountDownOffValue) {
			if (serverOnly > 0 || disableAfterGameStart > 0) {
				return 0;
			}
		}
		if (serverOnly > 0 && net.CantInteractBecauseNotServerInMpGameOrGameStartedOrRanked () > 0) {
			return 0;
		}
		return 1;
	}

	public void ShowConfirmResetAppSettingsMenu () {
		confirmResetAppSettingsMenu.SetActive (true);
	}
}
