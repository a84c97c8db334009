/*
 * Drives the game's menu and in-game interface from one per-frame loop and a set of menu builders.
 * Update first runs the steps that work before app initialization, then maps the mouse into
 * battle, grid and world coordinates, reads hotkeys, handles Escape, counts down the tooltip,
 * auto-quit and connection-check timers, and refreshes the end-turn tooltip. SwitchToButtonsGroup
 * rebuilds the recruit button grid for the local player. HideAllMenus deactivates the panels and
 * popups, so the Show methods and the start-of-game and start-of-battle routines call it first and
 * then turn on what they need. The save and load menus share one list builder and one guard that
 * blocks saving or loading while world units are moving.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using System.Linq;

public partial class ManageUI : MonoBehaviour
{
	public void StartManageUI() 
	{
		general.steamManager.UpdateLeaderBoardNamesAndDropDownWithLocalizations();
		HideAllMenus();
		HideMatchIntro();
		// The cheats block stays visible only when running in the editor with debugModeCE above
		// zero; any built player hides it.
		if(Application.isEditor == false || general.debugModeCE <= 0)
		{
			cheatsBlock.SetActive(false);
		}
		inGameUI.SetActive(false);
		menuBackImage.SetActive(true);
		menuBackDarken.SetActive(false);
		manageChat.HideChatInput();
		SetStartMenuAndLogoActive(false);
		SetStartMenuAndLogoActive(true);
		// The default race is the starting local choice, so the race-dependent setup that follows
		// has a race to read.
		general.locallySelectedRace = manageContent.races[general.defaultRaceId];
		InitLocallySpentResources();
		
		frontCover.SetActive(false);
		ShowLobbyList();
		if(general.steamEnabled > 0 && dLCCheckText != null)
		{
			dLCCheckText.text = "";
		}
	}
	public void ActivateUIAtStartOfGame()
	{
		HideAllMenus();
		manageChat.HideChatInput();
		createUserReportInMenuButton.SetActive(false);
	}
	/// <summary>
	/// Order matters here: SwitchToButtonsGroup can turn on the observer badge, and HideAllMenus
	/// then turns it off again, so the badge is re-enabled below, after the menus are hidden.
	/// </summary>
	public void ActivateUIAtStartOfBattle() 
	{
		RefreshLocalizationSensitiveUI();
		ShowBattleUI();
		manageChat.HideChatInput();
		SwitchToButtonsGroup((int)ButtonGroupId.none, null);
		HideAllMenus();
		if(general.locallyControlledPlayer != null && general.locallyControlledPlayer.isObserver > 0)
		{
			youAreObserverBadge.SetActive(true);
		}
		inGameUI.SetActive(true);
		createUserReportInMenuButton.SetActive(false);
		UpdateResourceShowing();
		RefreshResourceSendingShowing();
		RefreshMainMenuButtonToolTip();
		cameraMoves.EnableSky();
		// With a local player, the camera starts on that player's first living king; with no king
		// it stays where it is.
		if(general.locallyControlledPlayer != null)
		{
			Thing king = general.locallyControlledPlayer.GetFirstAliveKing();
			if(king != null)
			{
				cameraMoves.CameraToThing(king);
			}
		}
	}
	/// <summary>
	/// Makes groupId the active buttons group and rebuilds the grid of recruit buttons. With
	/// refreshIfSameGroupAlreadyActive at 0, asking again for the group already active (other than
	/// none) only updates the owner and keeps the existing buttons. Asking for none always clears
	/// the buttons.
	/// </summary>
	public void SwitchToButtonsGroup(int groupId, Thing owningThing, int refreshIfSameGroupAlreadyActive = 0)
	{
		Player player = general.locallyControlledPlayer;
		// Without a local player the active group and owner keep their old values and no buttons
		// are touched.
		if(player == null)
		{
			Debug.LogWarning("Loading: Locallycontroledplayer null");
			return;
		}
		if(refreshIfSameGroupAlreadyActive == 0)
		{
			if(groupId == activeButtonsGroup && groupId != (int)ButtonGroupId.none)
			{
				activeButtonsGroup = groupId;
				activeButtonsGroupOwner = owningThing;
				return;
			}
		}
		activeButtonsGroup = groupId;
		activeButtonsGroupOwner = owningThing;
		RemoveThingButtonsAndIngameActionButtons();
		// Observers and players defeated this battle are left with an empty grid and the observer
		// badge shown.
		if(general.locallyControlledPlayer.isObserver > 0)
		{
			youAreObserverBadge.SetActive(true);
			return;
		}
		if(general.locallyControlledPlayer.defeatedThisBattle > 0)
		{
			youAreObserverBadge.SetActive(true);
			return;
		}
		List<ThingType> thingsToShow = new List<ThingType>();
		// Overworld game modes recruit from the player's tokens. Otherwise each entry in the
		// race's recruit list is resolved to the player's own thing type, and only the ones the
		// local player has unlocked are kept; entries with no match are skipped.
		if(general.gameMode.hasOverWorld > 0)
		{
			thingsToShow = general.locallyControlledPlayer.GetRecruitTokenThingTypes();
		}
		else
		{
			foreach(ThingType thingType in player.race.recruitList)
			{
				ThingType foundThingType = player.FindThingTypeByBaseThingType(thingType);
				if(foundThingType != null)
				{
					if(foundThingType.localPlayerHasUnlockedThis > 0)
					{
						thingsToShow.Add(foundThingType);
					}
				}
			}
		}
		// Sorting by uiOrder keeps the button order stable no matter which source filled the list.
		if(thingsToShow.Count > 1)
			thingsToShow.Sort((s1, s2) => s1.uiOrder.CompareTo(s2.uiOrder));
		// Up to four buttons use 86-pixel cells; five or more shrink to 70 pixels. For example,
		// three types give 86x86 cells and six give 70x70.
		if(thingsToShow.Count <= 4)
		{
			thingButtonsGrid.cellSize = new Vector2(86, 86);
		}
		else
		{
			thingButtonsGrid.cellSize = new Vector2(70,70);
		}
		foreach (ThingType thingType in thingsToShow)
		{
			CreateThingButton(thingType);
		}
	}
	private void CreateEmptySlotsToFillGrid()
	{
		if(general.terraFormEnabled > 0)
		{
			CreateButtonGridEmptySpot();
		}
		else
		{
			for(int i = 0; i < 2; i ++)
			{
				CreateButtonGridEmptySpot();
			}
		}
	}
	/// <summary>
	/// Clears three sets of buttons: every object tagged ThingButton, the tracked in-game action
	/// buttons, and any child left under the grid object. Unity's Destroy takes effect at the end
	/// of the frame, so new buttons created in the same frame coexist with the old ones until then.
	/// </summary>
	private void RemoveThingButtonsAndIngameActionButtons()
	{
		// The tagged objects are copied into a list first, so the loop works over a fixed
		// snapshot.
		List<GameObject> toDestroy = new List<GameObject>(GameObject.FindGameObjectsWithTag("ThingButton"));
		for(int i = 0; i < toDestroy.Count; i++)
		{
			Destroy(toDestroy[i]);
		}
		for(int i = 0; i < inGameActionButtons.Count; i++)
		{
			Destroy(inGameActionButtons[i]);
		}
		inGameActionButtons.Clear();
		foreach (Transform child in thingButtonsGridObject.transform)
		{
			Destroy(child.gameObject);
		}
	}
	/// <summary>
	/// Until manageContent reports initialization done, only replay input, the debug text and the
	/// not-responding menu are updated each frame.
	/// </summary>
	void Update()
	{
	ReplayTestInput();
	UpdateDebugModeText();
	UpdateNotRespondingMenu();
		if(manageContent.appInitializationDone <= 0) return;
		ShowHideHoverOfThingUnderMouse();
		ShowHideInGameOverLay();	
		AutoQuittingLobbyAfterKickRequestTimeout();
		AutoQuitTimeout();
		UpdateAutoQuit();
		UpdateInGameOverlayTextWithTimers();
		UpdateInstantVisualFeedback();
		UpdateEndTurnButton();
		UpdateClickOnTerrainToDeselect();
		UpdateVictoryConditionText();
		UpdateMatchMakingProgressShower();
		// The localization dictionary is cached on first use after initialization; later frames
		// reuse the same reference.
		if(dict == null)
		{
			dict = general.localizationManager.dictionary;
		}
		// These things-under-mouse caches are per frame. They are reset here so that later lookups
		// in this frame recompute them.
		thingsUnderMouseIsRefreshedThisUpdate = 0;
		lastThingsUnderMouse.Clear();
		localPlayerThingsUnderMouse.Clear();
		// The stop and wrong-target cursors last one frame: they go back to default here unless
		// something sets them again.
		if(manageCursors.cursorType == (int)CursorType.stop || manageCursors.cursorType == (int)CursorType.wrongTarget)
		{
			manageCursors.SetCursorDefault();
		}

		// Mouse to battle position: x is scaled by 1000, and y is scaled by 1000 and then
		// stretched by 1000 / angleY. For example, a world point (1.5, 0.25) with angleY 500 gives
		// x = 1500 and y = 0.25 * 1000 * 1000 / 500 = 500.
		mouseWorldPosVector2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);	
		mouseBattlePos = new V2Int( Mathf.RoundToInt(mouseWorldPosVector2.x * 1000), 
									Mathf.RoundToInt(mouseWorldPosVector2.y * 1000 * 1000 / general.angleY));
		currentMouseWorldPos = new V2Int(mouseBattlePos.x, mouseBattlePos.y); // currentMouseWorldPos = battlePos
		mouseGridPos = general.CalcGridPos(mouseBattlePos);
		// Both coordinates are offset by 500 before snapping, which is half of a 1000-unit tile.
		mouseWorldPosGrid1000 = general.SnapToGrid1000(new V2Int(  mouseBattlePos.x + 500, 
																mouseBattlePos.y + 500)); // tile units

		// find currentMouseOverWorldPos
		Vector2 mouseWorldPostStep1Vector2 = GetMousePositionForWorldTransforms();	
		// World-map position uses integer division by worldVisualScale, so fractions are dropped.
		// For example, a mouse x of 3.4 with scale 2 gives 3400 / 2 = 1700.
		currentMouseOverWorldPos = new V2Int (  (Mathf.RoundToInt(mouseWorldPostStep1Vector2.x * 1000) / worldManager.worldVisualScale), 
												(Mathf.RoundToInt(mouseWorldPostStep1Vector2.y * 1000) / worldManager.worldVisualScale)); // currentMouseOverWorldPos = inPixels
		
		// The previous frame's circle is kept before the new one is chosen. While the match is
		// paused the current circle is not reassigned.
		previousUpdateCurrentCircle = currentCircle;
		if(manageMatch.isPaused == 0)
		{
			RefreshIdleButton();
			// The first entry of the match's circle list is taken as the current circle;
			// currentClosestCircle only follows it when that entry is not null.
			if(manageMatch.circles.Count > 0)
			{
				currentCircle = manageMatch.circles[0];
				if(currentCircle != null)
				{
					currentClosestCircle = currentCircle;
				}
			}
		}
		// Key combinations are ignored while the player is typing in chat, so chat text does not
		// trigger them.
		if(manageChat.IsTypingChat() <= 0)
		{
			// Holding Z and C and pressing 9 toggles debug mode.
			if(Input.GetKey(KeyCode.Z) && Input.GetKey(KeyCode.C) && Input.GetKeyDown(KeyCode.Alpha9))
			{
				general.ToggleDebugMode();
			}
			if(general.viewID == ViewID.battle)
			{
				if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "grid")))
				{
					if(general.showGrid > 0)
					{
						general.SetShowGrid(0);
					}
					else
					{
						general.SetShowGrid(1);
					}
				}
			}
		}

		if(manageMatch.isPaused <= 0)
		{
			UpdateResourceShowing();
			// gameSpeed is stored scaled by 1000, so 1000 shows as "1x" and 500 as "0.5x". The
			// label is only refreshed while unpaused, so it catches up after a speed change on the
			// next unpaused frame.
			gameSpeedTextIngame.text = ((float)general.gameSpeed / 1000.0f).ToString() + "x";
		}
		CheckHotkeys();

		ManageEscapePresses();

		// A tooltip shown while the left button is held hides as soon as the button is released.
		// Otherwise hideToolTipTimer counts down in seconds (net.dTime / 1000), and -999999 means
		// no countdown is running.
		if(hideTooltipIfMouseButtonNotHeld > 0)
		{
			if (Input.GetMouseButton(0) == false) 
			{
				hideTooltipIfMouseButtonNotHeld = 0;
				HideToolTip();
			}
		}
		else
		{
			if(hideToolTipTimer != -999999)
			{
				hideToolTipTimer -= net.dTime/ 1000.0f;
				if(hideToolTipTimer <= 0.0f)
				{
					// Setting the sentinel before hiding makes the timed hide happen once per
					// countdown.
					hideToolTipTimer = -999999;
					HideToolTip();
				}
			}
		}
		UpdateLobbyListInternetStatus();
		UpdateStatsMenuTween();
		UpdateMovingHere();
		UpdateJoiningGamePopup();
		UpdateCreatingLobbyePopup();
		UpdateSpeedUpOptions();
		UpdateExistingPlayerSlotsPeriodically();
		// This cooldown only counts down here and is never reset in this method, so it can go
		// below zero.
		cooldownToAdvertiseMatchOnDiscord -= Time.deltaTime;
		// The end-turn tooltip is rebuilt every battle frame so it reflects the current hotkey
		// binding and the waiting-for text of the action phase.
		if(general.viewID == ViewID.battle && endTurnButton != null)
		{
			string toolTip = localizationManager.dictionary["button_end_turn"];
			HotkeyData hotkeyData = manageHotkeys.GetHotkeyData(ManageHotkeys.HotkeyCategory.mainMenu, "end_turn");
			KeyCode hotkeyCode = hotkeyData.keyCode;
			// A hotkey of None adds no key hint, so the tooltip is just the localized label.
			if(hotkeyCode != KeyCode.None)
			{
				toolTip = toolTip + " (" + hotkeyCode.ToString() + ")";
			}

			if(managePhases.IsActionPhaseOrSubSet() > 0)
			{
				toolTip = toolTip + "\n<color=#" + colorYellowUIHex + ">" + managePhases.waitingForStr + "</color>";
			}
			endTurnButton.toolTip = toolTip;
		}
	}
	public Vector2 GetMousePositionForWorldTransforms()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	/// <summary>
	/// Handles the keyboard shortcuts not tied to the button grid. Most are skipped while the
	/// player is typing in chat; the quick save and load block below is checked regardless.
	/// </summary>
	private void CheckHotkeys()
	{
		if(manageChat.IsTypingChat() <= 0)
		{
			// Alt+Enter flips between fullscreen and windowed, based on the current
			// Screen.fullScreen value.
			if (Input.GetKey (KeyCode.LeftAlt) || Input.GetKey (KeyCode.RightAlt))
			{
				if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) )
				{
					Debug.Log("Screen.fullscreen: " + Screen.fullScreen.ToString());
					if(Screen.fullScreen == true)
					{
						general.SetFullScreen(0);
					}
					else
					{
						general.SetFullScreen(1);
					}
				}
			}
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) )
			{
				// Enter opens in-game chat only when the view allows it, the selected chat is not
				// the Steam lobby chat, the input is closed, and the post-close frame guard has
				// run out.
				if(manageChat.chatInputPanelIngame != null && manageChat.CanOpenInGameChatInThisView() > 0 && manageChat.selectedChat != ChatType.steamLobbyChat && 
				manageChat.chatInputPanelIngame.activeSelf == false && manageChat.ignoreEnterToOpenChatFrames <= 0)
				{
					manageChat.ShowChatInput();
				}
			}
			// Pause, send-resources and the F10 menu need a running battle that is not being
			// loaded. The last two also need the darkened menu background off and the game not in
			// the main menu.
			if(general.saving.loadingIsInProgress <= 0 && general.battleIsOngoing > 0)
			{
				if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "pause")))
				{
					PauseOrUnPause();
				}
				if(menuBackDarken.activeSelf == false && general.isInMainMenu <= 0)
				{
					if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "send_resources")))
					{
						ToggleSendResourcesPanel();
					}
					if(Input.GetKeyDown(KeyCode.F10))
					{
						// F10 pauses the match only in single player or with at most one human; in
						// larger multiplayer games the menu opens without pausing.
						if(general.isMP <= 0 || general.humanPlayersNr <= 1)
						{
							manageMatch.Pause();
						}
						ShowBattleInGameMenu();
					}
				}
			}
			if(general.battleIsOngoing > 0 && general.localPlayerName != null)
			{
				if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "end_turn")))
				{
					TryEndTurn();
				}
			}
			if(Input.GetKeyDown(KeyCode.Z))
			{
				if(Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl))
				{
					UndoLastBuyOrderLocally();
				}
			}
				// The hide-UI toggle treats a local x scale of 0 as hidden. In battle the toggle
				// is ignored while paused.
				if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "hide_ui")))
				{
					Debug.Log("Toggling UI on/off");
					if(general.viewID == ViewID.battle)
					{
						if(manageMatch.isPaused <= 0)
						{
							if(inGameUI.transform.localScale.x != 0)
							{
								HideBattleUI();
							}
							else
							{
								ShowBattleUI();
							}
						}
					}
					else if(general.viewID == ViewID.world)
					{
						if(general.worldUI.worldUIObject.transform.localScale.x != 0)
						{
							HideWorldUI();
						}
						else
						{
							ShowWorldUI();
						}
					}
				}
		}
		// Quick save and quick load are offered only outside multiplayer or with at most one
		// networked player, and only on the world view during the give-orders phase; otherwise a
		// toast asks the player to wait.
		if(general.isMP < 0 || net.playerNets.Count <= 1)
		{
			if(general.viewID == ViewID.world)
			{
				if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "quick_save")))
				{
					if(general.worldTurnsManager.worldPhase == WorldPhase.giveOrders)
					{
						general.saving.Save(general.saving.quickSaveGameName, 1, 1);
					}
					else
					{
						ShowToast(localizationManager.dictionary["world_wait_until_moving_stops"], Vector3.zero);
					}
				}
				if(Input.GetKeyDown(manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "quick_load")))
				{
					if(general.worldTurnsManager.worldPhase == WorldPhase.giveOrders)
					{
						general.StartLoading(general.saving.saveGameDirectory + "/" + general.saving.quickSaveGameName, 1);
					}
					else
					{
						ShowToast(localizationManager.dictionary["world_wait_until_moving_stops"], Vector3.zero);
					}
				}
			}
		}
	}
	/// <summary>
	/// Counts down the silent lobby quit timer with Time.deltaTime. -999 means disarmed, and it is
	/// set back to -999 before quitting so the quit runs once. A value of exactly 0 that is not the
	/// sentinel never fires.
	/// </summary>
	private void AutoQuittingLobbyAfterKickRequestTimeout()
	{
		if(silentAutoQuitThisLobbyAndMatchSsetupTimer != -999)
		{
			if(silentAutoQuitThisLobbyAndMatchSsetupTimer > 0.0f)
			{
				silentAutoQuitThisLobbyAndMatchSsetupTimer -= Time.deltaTime;
				if(silentAutoQuitThisLobbyAndMatchSsetupTimer <= 0.0f)
				{
					silentAutoQuitThisLobbyAndMatchSsetupTimer = -999;
					QuitThisLobbyAndMatchSetup();
					Debug.Log("Quitting match and lobby by timer");
				}
			}
		}
	}
	/// <summary>
	/// Same countdown pattern as the lobby timer: when quitMatchTimer reaches zero it is disarmed
	/// to -999 and the stats menu is shown once.
	/// </summary>
	private void AutoQuitTimeout()
	{
		if(quitMatchTimer != -999)
		{
			if(quitMatchTimer > 0.0f)
			{
				quitMatchTimer -= Time.deltaTime;
				if(quitMatchTimer <= 0.0f)
				{
					quitMatchTimer = -999;
					ShowStatsMenu();
					Debug.Log("Quitting match by timer");
				}
			}
		}
	}

	/// <summary>
	/// The keypad speed keys work only during an unpaused running battle.
	/// </summary>
	private void UpdateSpeedUpOptions()
	{
		if(general.battleIsOngoing <= 0 || manageMatch.isPaused > 0) return;
		if(Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			TryDecreaseGameSpeed();
		}
		if(Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			TryIncreaseGameSpeed();
		}
	}
    /// <summary>
    /// Doubles the speed within the configured bounds. For example, 1000 becomes 2000, and with a
    /// maximum of 4000 a speed of 4000 stays at 4000.
    /// </summary>
    public void TryIncreaseGameSpeed()
    {
        general.gameSpeed = Mathf.Clamp(general.gameSpeed * 2, general.gameSpeedMin, general.gameSpeedMax);
        general.userHasChangedGameSpeed = 1;
        // gameSpeedTextIngame gets text updated
    }
    /// <summary>
    /// Halves the speed within the configured bounds. For example, 1000 becomes 500, and a value
    /// already at the minimum stays there.
    /// </summary>
    public void TryDecreaseGameSpeed()
    {
        general.gameSpeed = Mathf.Clamp(general.gameSpeed / 2, general.gameSpeedMin, general.gameSpeedMax);
        general.userHasChangedGameSpeed = 1;
        // gameSpeedTextIngame gets text updated
    }
	/// <summary>
	/// The connection check runs only while the start menu is open. The timer is reset before the
	/// coroutine starts, so each period launches one request.
	/// </summary>
	private void UpdateLobbyListInternetStatus()
	{
		if(startMenu.activeSelf == true)
		{
			checkInternetConnectionTimer -= Time.deltaTime;
			if(checkInternetConnectionTimer <= 0.0f)
			{
				ResetTimerToCheckInternetConnection(0);
				StartCoroutine(CheckInternetConnection());
			}
		}
	}
	/// <summary>
	/// A positive hideNetworkError also hides the network-issue popup while the timer restarts.
	/// </summary>
	public void ResetTimerToCheckInternetConnection(int hideNetworkError)
	{
		checkInternetConnectionTimer = checkInternetConnectionTimerMax;
		if(hideNetworkError > 0)
		{
			networkIssuePopup.SetActive(false);
		}
	}
	/// <summary>
	/// Sends one GET request. A network or HTTP error shows the popup with localized advice lines,
	/// and a success hides it. The popup text depends on dict having been cached by Update.
	/// </summary>
	IEnumerator CheckInternetConnection() 
	{
		UnityWebRequest www = UnityWebRequest.Get("http://google.com");
		yield return www.Send();
		if(www.isNetworkError || www.isHttpError) 
		{
			Debug.Log(www.error);
			networkIssuePopup.SetActive(true);
			string text = dict["server_no_internet"] + ". " + dict["server_no_internet_try"] + "\n";
			text = text + "* " + dict["server_no_internet_check_cables"] + "\n";
			text = text + "* " + dict["server_no_internet_check_wifi"] + "\n";
			networkIssueText.text = text;
		}
		else 
		{
			networkIssuePopup.SetActive(false);
		}
	}
	/// <summary>
	/// Escape in battle, with the in-game menu, intro and battle log closed, undoes one thing per
	/// press in priority order: close chat input, cancel the thing being placed, close the mute
	/// menu, close the send-resources panel, leave the active buttons group, then clear the
	/// selection.
	/// </summary>
	private void ManageEscapePresses()
	{
		// The delay counts down every frame. After any of the steps that set it, another Escape
		// within 0.25 s cannot go on to reset the buttons group or the selection.
		escapeRePressDelay -= net.dTime / 1000.0f;
		if(Input.GetKeyDown(KeyCode.Escape) && general.isInMainMenu <= 0 && general.viewID == ViewID.battle)
		{
			if(inGameMenu.activeSelf == false && IntroTextIsBeingShown() <= 0 && general.battleLogManager.battleLogMenu.activeSelf == false)
			{
				if(manageChat.chatInputPanelIngame.activeSelf)
				{
					manageChat.HideChatInput();
				}
				else if(creatingThing.thingType != null)
				{
					creatingThing.Clear();
					escapeRePressDelay = 0.25f;
				}
				else if(mutePlayersMenu.activeSelf)
				{
					mutePlayersMenu.SetActive(false);
					escapeRePressDelay = 0.25f;
				}
				else if(sendResourcesPanel.activeSelf)
				{
					sendResourcesPanel.SetActive(false);
					escapeRePressDelay = 0.25f;
				}
				else if(escapeRePressDelay <= 0.0f)
				{
					if(activeButtonsGroup != (int)ButtonGroupId.none)
					{
						escapeRePressDelay = 0.25f;
						SwitchToButtonsGroup((int)ButtonGroupId.none, null);
					}
					else if(manageSelection.GetFirstLocallySelectedThing() != null)
					{
						escapeRePressDelay = 0.25f;
						manageSelection.MarkAllThingsNotSelectedLocally(1);
					}
				}
			}
			else if(inGameMenu.activeSelf == true && statsMenu.activeSelf == false)
			{
				manageMatch.UnPauseIfSingleplayer();
				inGameMenu.SetActive(false);
				statsMenu.SetActive(false);
				menuBackDarken.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Returns 1 when the intro menu exists and is active, and 0 otherwise, including when it is
	/// not assigned.
	/// </summary>
	public int IntroTextIsBeingShown()
	{
		if(matchIntroMenu == null || matchIntroMenu.activeSelf == false)
		{
			return 0;
		}
		return 1;
	}
	public void HideMatchIntro()
	{
		if(matchIntroMenu != null)
		{
			matchIntroMenu.SetActive(false);
		}
	}
	public void ShowMatchIntro()
	{
		if(matchIntroMenu != null)
		{
			matchIntroMenu.SetActive(true);
		}
	}
	/// <summary>
	/// Resets the per-battle UI state between battles: it removes the buttons, clears the mouse
	/// caches and the thing being created, resets the hint and label counters, and removes every
	/// player's thing placeholders. Null player slots are skipped.
	/// </summary>
	public void CleanAllCreatedBattleUI()
	{
		RemoveThingButtonsAndIngameActionButtons();
		gameModeDropdownHasValues = 0;
		lastGameStepOfMovingSelectedUnits = -1;
		lastThingsUnderMouse.Clear();
		localPlayerThingsUnderMouse.Clear();
		lastThingToShowStatsFor = null;
		creatingThing.Clear();
		level2HealerHintShown = 0;
		level2WorkerHintShown = 0;
		flyingLabelsCreated = 0;
		
		lastAIToSurrender = null;
		HideThingStatsAndCommands();

		manageStatsRows.ResetStatsRowsAndPool();
		foreach(Player player in general.players)
		{
			if(player != null)
			{
				player.RemoveThingPlaceHolders();
			}
		}
	}
	/// <summary>
	/// Also turns off the menu background, its darkening and the observer badge, so callers that
	/// need these must enable them again afterwards, as StartManageUI does with the background.
	/// </summary>
	public void HideAllMenus() 
	{
		SetStartMenuAndLogoActive(false);
		inGameMenu.SetActive(false);

		newGameRacesMenu.SetActive(false);
		newGameSkirmishMenu.SetActive(false);

		setLobbyNameMenu.SetActive(false);
		confirmQuitMatchmenu.SetActive(false);
		confirmQuitSeriesMenu.SetActive(false);
		confirmQuitAppMenu.SetActive(false);
		worldIngameMenu.SetActive(false);
		general.worldUI.worldWonMenu.SetActive(false);
		multiStep1Menu.SetActive(false);
		joiningLobbyPopup.SetActive(false);
		creatingLobbyPopup.SetActive(false);
		networkIssuePopup.SetActive(false);
		setPasswordMenu.SetActive(false);
		getPasswordMenu.SetActive(false);
		quitLobbyAsHostConfirmation.SetActive(false);
		lockUnlockOptionsMatchSetup.SetActive(false);
		notRespondingMenu.SetActive(false);
		youAreObserverBadge.SetActive(false);
		mutePlayersMenu.SetActive(false);
		HideCreatingServerPopup();
		advancedHostMenu.SetActive(false);
		autoQuitMenu.SetActive(false);
		creatingServerIssuePopup.SetActive(false);
		joiningOtherRegionWarningMenu.SetActive(false);
		autoSurrenderMenu.SetActive(false);
		askToPlaySPFirstMenu.SetActive(false);
		filterSettingsMenu.SetActive(false);
		matchMakingProgressShower.SetActive(false);
		confirmEndTurnMenu.SetActive(false);
		leaderBoardsMenu.SetActive(false);
		mMConnectingMenu.SetActive(false);
		settingsMenu.SetActive(false);
		debugSettingsPanel.SetActive(false);
		discordMenu.SetActive(false);
		networkStatusMenu.SetActive(false);
		advancedSetupMenu.SetActive(false);
		statsMenu.SetActive(false);
		creditsMenu.SetActive(false);
		loadGameMenu.SetActive(false);
		saveGameMenu.SetActive(false);
		overWriteMenu.SetActive(false);
		localizationMenu.SetActive(false);
		unlockedMenu.SetActive(false);
		menuBackImage.SetActive(false);
		menuBackDarken.SetActive(false);
		hotkeysMenu.SetActive(false);
		settingsRestoreCountdownMenu.SetActive(false);
		loadReplayMenu.SetActive(false);
		connectByIPMenu.SetActive(false);
		lanConnectingMenu.SetActive(false);
		lanMenu.SetActive(false);
		demoBoothOverLay.SetActive(false);
		wishlistNowAfterGameMenu.SetActive(false);
		regionMenu.SetActive(false);
		mapImporter.chooseMapMenu.SetActive(false);
		deleteProgressPropositionMenu.SetActive(false);
		general.questUI.HideQuestGiverView();
		general.worldUI.demoEndMenu.SetActive(false);
		general.worldUI.hostileAreaWarningMenu.SetActive(false);
		
		sendResourcesPanel.SetActive(false);
		offerSurrenderMenu.SetActive(false);
		HideOrderOfThingsMenu();
		general.battleLogManager.battleLogMenu.SetActive(false);
		wouldYouRecommendMenu.SetActive(false);
		askReviewMenu.SetActive(false);
		askFeedbackMenu.SetActive(false);
		general.tokenAssigningUI.HideTokensMenu();
		general.manageTokenMarket.HideTokenMarketMenu();
		general.rewardsManager.Hide();
		general.worldUI.circlesSurrenderMenu.SetActive(false);
		singlePlayerMenu.SetActive(false);
		singlePlayerMatchSetup.SetActive(false);
		general.worldUI.lostLifeMenu.SetActive(false);
		general.tokenopedia.Hide();
		general.statsManager.HideBattleStatsMenu();

		general.questUI.askTokensToCompleteMenu.SetActive(false);
		general.rewardsManager.chooseStartTokensMenu.SetActive(false);
		general.questUI.questGiverGreetingMenu.SetActive(false);
		general.questUI.reputationLossWarningMenu.SetActive(false);
		general.managePowers.askFavorMenu.SetActive(false);
		general.managePowers.chooseTokenToUpgradeMenu.SetActive(false);
		general.managePowers.askForSpecificTokenMenu.SetActive(false);
		general.managePowers.confirmSelectCircleMenu.SetActive(false);
		general.allTokensShop.allTokensShopMenu.SetActive(false);
		general.rewardsManager.confirmNoCreatureStartMenu.SetActive(false);
		general.worldUI.victoryConditionsMenuOverworld.SetActive(false);
		creatingLanMenu.SetActive(false);
		general.worldUI.turnLimitExceededInBattleMenu.SetActive(false);
		general.worldUI.turnLimitExceededConfirmSurrenderMenu.SetActive(false);
		confirmResetAppSettingsMenu.SetActive(false);
		general.freeTokensManager.freeTokensMenu.SetActive(false);
		general.rewardsManager.incomeDetailsMenu.SetActive(false);
	}
	public void ShowMainMenuBack()
	{
		menuBackImage.SetActive(true);
	}
	/// <summary>
	/// Opens the battle pause menu after dropping chat input, placement and the local selection.
	/// The subtitle shows the difficulty and, outside overworld modes, the map folder name with
	/// underscores turned to spaces and in upper case; for example, river_crossing becomes "RIVER
	/// CROSSING".
	/// </summary>
	public void ShowBattleInGameMenu()
	{
		ClearUIActionsWhenEnteringMenu();
		inGameMenu.SetActive(true);

		string finalText = difficultyNameAtGameStart + " " + general.localizationManager.dictionary["game_end_stats_difficulty"]+ "\n";
		if(mapImporter.selectedMapStorage != null && general.gameMode.hasOverWorld <= 0)
		{
			finalText = finalText + "\"" + mapImporter.selectedMapStorage.directoryInfo.Name.Replace("_"," ").ToUpper() + "\"";
		}
		inGameMenuUnderTitleText.text = finalText;

		if(general.debugModeCE > 0)
		{
			inGameDebugOption.SetActive(true);
		}
		else
		{
			inGameDebugOption.SetActive(false);
		}
		// In single player or with one human, the in-game menu hides its pause button, because F10
		// has already paused the match.
		if(general.isMP <= 0 || general.humanPlayersNr <= 1)
		{
			ingameMenuPauseButton.gameObject.SetActive(false);
		}
		else
		{
			ingameMenuPauseButton.gameObject.SetActive(true);
			string text = "";
			if(manageMatch.isPaused <= 0)
			{
				text = dict["menus_pause"];
				if(general.locallyControlledPlayer != null)
				{
					// Once a pause has been used, the label shows used over allowed. For example,
					// a maximum of 3 with 1 remaining gives " (2/3)".
					if(manageMatch.pauseAttemptsRemainingForLocalPlayer < manageMatch.pauseAttemptsRemainingForLocalPlayerMaxPvp)
					{
						text = text + " (" + (manageMatch.pauseAttemptsRemainingForLocalPlayerMaxPvp - manageMatch.pauseAttemptsRemainingForLocalPlayer).ToString() + "/" + manageMatch.pauseAttemptsRemainingForLocalPlayerMaxPvp.ToString() + ")";
					}
				}
				
				// Pausing is allowed only with attempts left, a local player who is not defeated,
				// and a setup team above zero. Ending a pause is always allowed.
				if(manageMatch.pauseAttemptsRemainingForLocalPlayer > 0 && general.locallyControlledPlayer != null && general.locallyControlledPlayer.defeatedThisBattle <= 0 && general.locallyControlledPlayer.teamDuringSetup > 0)
				{
					ingameMenuPauseButton.interactable = true;
				}
				else
				{
					ingameMenuPauseButton.interactable = false;
				}
			}
			else
			{
				text = dict["menus_pause_end"];
				ingameMenuPauseButton.interactable = true;
			}
			ingameMenuPauseButtonText.text = text;
			ingameMenuPauseButtonTextShadow.text = ingameMenuPauseButtonText.text;
		}
		
		if(manageMatch.isPaused > 0)
		{
			inGameMenuTitleText.text = dict["titlenarrow_pause"];
		}
		else
		{
			inGameMenuTitleText.text = dict["other_menu"];
		}
		// A player still in the battle sees surrender, while a defeated player or a missing local
		// player sees quit.
		string localizedChatText = localizationManager.dictionary["menus_quit"];
		if(general.locallyControlledPlayer != null)
		{
			if(general.locallyControlledPlayer.defeatedThisBattle <= 0)
			{
				localizedChatText = localizationManager.dictionary["menus_surrender"];
			}
		}
		ingameMenuQuitText.text = localizedChatText;
		ingameMenuQuitTextShadow.text = localizedChatText;
	}
	private void ClearUIActionsWhenEnteringMenu()
	{
		manageChat.HideChatInput();
		mutePlayersMenu.SetActive(false);
		creatingThing.Clear();
		manageSelection.MarkAllThingsNotSelectedLocally(1);
	}
	public void ShowWorldInGameMenu()
	{
		ClearUIActionsWhenEnteringMenu();
		HideAllMenus();
		worldIngameMenu.SetActive(true);
		// The Unity object check skips the subtitle when no text component is assigned.
		if(underTitleTextWorld)
		{
			string finalText = difficultyNameAtGameStart + " " + general.localizationManager.dictionary["game_end_stats_difficulty"]+ "\n";
			underTitleTextWorld.text = finalText;
		}
	}

	/// <summary>
	/// The load menu: one item for each save game, which loads it or deletes it.
	/// </summary>
	public void ShowLoadGameMenu()
	{
		foreach (System.IO.FileInfo f in OpenSaveGameList(loadGameMenu, loadGameContent.transform))
		{
			GameObject obj = Instantiate(loadThisGamePrefab, loadGameContent.transform);
			obj.GetComponent<LoadThisGame>().Init(f.FullName, f.Name, general);
		}
	}

	/// <summary>
	/// The save menu: one item for each save game, which saves the game over it.
	/// </summary>
	public void ShowSaveGameMenu()
	{
		foreach (System.IO.FileInfo f in OpenSaveGameList(saveGameMenu, saveGameContent.transform))
		{
			GameObject obj = Instantiate(saveToThisFilePrefab, saveGameContent.transform);
			obj.GetComponent<SaveToThisFile>().Init(f.Name, general);
		}
	}

	// Opens a menu that lists the save games: its old items go, and the save games are read anew.
	System.IO.FileInfo[] OpenSaveGameList(GameObject menu, Transform content)
	{
		menu.SetActive(true);
		foreach (Transform child in content)
		{
			Destroy(child.gameObject);
		}
		// When the save list cannot be read (a result of 0 or less), an empty array is returned,
		// so the menu opens with no items.
		return general.saving.GetListOfSaveGames() > 0 ? general.saving.saveFileInfos : new System.IO.FileInfo[0];
	}

	// As the quick save and quick load: not while the world's units move.
	int RefuseWhileWorldMoves()
	{
		if (general.viewID == ViewID.world && general.worldTurnsManager.worldPhase != WorldPhase.giveOrders)
		{
			ShowToast(localizationManager.dictionary["world_wait_until_moving_stops"], Vector3.zero);
			return 1;
		}
		return 0;
	}

	public void LoadGame(string path)
	{
		if (RefuseWhileWorldMoves() <= 0)
		{
			general.StartLoading(path, 1);
		}
	}

	public void DeleteSaveGame(string path)
	{
		general.saving.DeleteSaveGame(path);
		// The load menu is rebuilt so the deleted file's item disappears.
		ShowLoadGameMenu();
	}

	public void SaveGame(string fname)
	{
		// The save menu closes only when Save returns a non-null result; otherwise it stays open.
		if (RefuseWhileWorldMoves() <= 0 && general.saving.Save(fname, 1, 1) != null)
		{
			saveGameMenu.SetActive(false);
		}
	}



	/// <summary>
	/// Rebuilds the list of hotkey categories, adding one button per category that has any keys.
	/// The content height is 43 per button, so five categories give 215. The list of the selected
	/// category is then shown.
	/// </summary>
	public void ShowHotkeyMeny()
	{
		hotkeysMenu.SetActive(true);
		foreach (Transform child in hotkeySelectCategoryContent.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
		int activeListElements = 0;
    	foreach (ManageHotkeys.HotkeyCategory category in Enum.GetValues(typeof(ManageHotkeys.HotkeyCategory)) )
    	{
			if(manageHotkeys.HotkeyCategoryHasAnyKeys(category) > 0)
			{
				activeListElements ++;
				GameObject obj = Instantiate(selectThisHotkeyCategoryPrefab, Vector2.zero, Quaternion.identity);
				obj.transform.SetParent(hotkeySelectCategoryContent.transform, false);
				obj.transform.Find("Button").GetComponent<MainMenuButtons>().RefreshHotkeyCategoryButton((int)category);
			}
		}
		hotkeySelectCategoryContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, activeListElements * 43);
		ShowHotkeyListForOneCategory(selectedHotkeyCategory);
	}
}
