/*
 * Drives the in-battle and menu side of the UI: cycling selection through the local player's idle
 * units, filling the settings, region and chat-name menus from stored values, building the debug
 * readout, pausing, quitting lobbies, showing end-of-match overlays and the resource-sending
 * panel. Most methods read and write shared state on `general`, `net` and `manageMatch`, and
 * toggle GameObjects owned by this class. Several panels (regions, toasts, send-resource lines,
 * overlays) are rebuilt the same way: destroy every child of a container, then instantiate fresh
 * prefabs. Two timers use -999 as a "not running" sentinel, which `CleanLastBattle` restores and
 * the quit methods check before arming them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public partial class ManageUI : MonoBehaviour
{
    /// <summary>
    /// Selects the next idle unit after the currently selected one, skipping `myThing`, and moves
    /// the camera to it only when `jumpCamera` is positive. It does nothing when there is no local
    /// player or the idle list is empty.
    /// </summary>
    public void GoToNextIdleUnit(int jumpCamera, Thing myThing)
    {
        // The empty-list return also protects the indexing below, since `things[0]` would throw on
        // an empty list.
        if(general.locallyControlledPlayer == null || general.locallyControlledPlayer.idleThings.Count <= 0)
        {
            return;
        }

        // With nothing selected, the search starts at index 0.
        int curId = 0;
        List<Thing> things = general.locallyControlledPlayer.idleThings;
        Thing selectedThing = manageSelection.GetFirstLocallySelectedThing();
        if(selectedThing != null)
        {
            // Start just after the selected unit. IndexOf returns -1 when the selected unit is not
            // idle, so the search then starts at the front of the list.
            curId = things.IndexOf(selectedThing) + 1;
        }
        int maxIterations = things.Count + 1;
        Thing nextSelection = null;
        // Walk the idle list as a ring starting just after the selected unit. The cap of Count + 1
        // visits every entry once plus the starting one, so the loop ends even when no entry
        // qualifies.
        while (maxIterations > 0)
        {
            maxIterations--;
            // Wrap-around example: with idle list [A, B, C] and C selected, `curId` starts at 3,
            // is reset to 0 here, and A is checked first.
            if(curId >= things.Count)
            {
                curId = 0;
            }
            nextSelection = things[curId];

            // An entry qualifies when `ThingNotNull` reports it positive and it is not the unit
            // passed in, which is usually the one that just became idle or busy.
            if(manageMatch.ThingNotNull(nextSelection) > 0 && nextSelection != myThing)
            {
                break;
            }

            curId++;
        }
        // The loop leaves its last visited entry in `nextSelection`, so this check keeps `myThing`
        // from being selected when it was the entry visited last.
        if (nextSelection != null && nextSelection != myThing)
        {
            nextSelection.SelectOnlyMe();
            if (jumpCamera > 0)
            {
                cameraMoves.CameraToThing(nextSelection);
            }

            // The flash runs after any camera move, so it plays on the newly selected unit whether
            // or not the camera jumped.
            nextSelection.ShowSelectionFlashOnce();
        }
    }

    /// <summary>
    /// Auto-selects the next idle unit only when that option is on, no menu is open, the local
    /// player is still in the battle, nothing is selected yet and no build placement is in
    /// progress. The camera is not moved (`jumpCamera` 0).
    /// </summary>
    public void SelectNextUnitIfApplicable(Thing myThing)
    {
        if (general.autoSelectNextIdleCreature <= 0 || AnyInGameMenuOrWorldMenuIsOpen() > 0)
        {
            return;
        }
        if (general.locallyControlledPlayer == null || general.locallyControlledPlayer.defeatedThisBattle > 0)
        {
            return;
        }
        var thingsSelected = general.manageSelection.GetFirstLocallySelectedThing();
        if(manageMatch.ThingNotNull(thingsSelected) > 0)
        {
            return;
        }

        // A `creatingThing` with a set `thingType` is treated as an ongoing placement, and
        // changing selection then would interfere with it.
        if(creatingThing != null && creatingThing.thingType != null)
        {
            return;
        }

        GoToNextIdleUnit(0, myThing);
    }

    public void SetCanvasScalerToUIScale(float newValue)
    {
        // Writes the factor straight to the `CanvasScaler`, so every canvas element under it
        // rescales at once.
        canvasScaler.scaleFactor = newValue;      
    }

    /// <summary>
    /// Opens the settings menu and copies every stored setting into its sliders and toggles, then
    /// sets which UI-scale, full-screen and resolution controls may be used in the current context.
    /// </summary>
    public void ShowSettingsMenu()
    {
        // Raised while the controls are filled from stored values, because assigning `Toggle.isOn`
        // and `Slider.value` fires their change events. It is cleared again at the end of the
        // method, so any early exit added in between would leave it set.
        general.ignoreToggleActions = 1;

        settingsMenu.SetActive(true);
        SetStartMenuAndLogoActive(false);
        inGameMenu.SetActive(false);
        multiStep1Menu.SetActive(false);

        // The main menu gets a full back image, while in a match the game view is only darkened
        // behind the menu.
        if (general.isInMainMenu == 1)
        {
            menuBackImage.SetActive(true);
        }
        else
        {
            menuBackDarken.SetActive(true);
        }
        // The three audio settings are stored at ten times the slider scale, so each is divided by
        // 10 on the way into its slider.
        soundSlider.value = general.soundSetting / 10;
        ambientSoundSlider.value = general.ambientSoundSetting / 10;
        musicSlider.value = general.musicSetting / 10;
        scrollSpeedSlider.value = cameraMoves.scrollSpeed;
        zoomSpeedSlider.value = cameraMoves.zoomSpeed;
        if (general.edgeScrollSetting == 0)
        {
            edgeScrollToggle.isOn = false;
        }
        else
        {
            edgeScrollToggle.isOn = true;
        }
        RefreshUIScaleButtonsActivity();
        // Full screen is on only for the exact value 1. The other toggles below treat any positive
        // value as on.
        if (general.fullScreenSetting == 1)
        {
            fullScreenToggle.isOn = true;
        }
        else
        {
            fullScreenToggle.isOn = false;
        }        
        if (general.screenShakeSetting > 0)
        {
            screenShakeToggle.isOn = true;
        }
        else
        {
            screenShakeToggle.isOn = false;
        }
        if(general.showOwnerSprites > 0)
        {
            showOwnerSpritesToggle.isOn = true;
        }
        else
        {
            showOwnerSpritesToggle.isOn = false;
        }
        if (general.advertiseMPMatchesOnDiscordSetting > 0)
        {
            advertiseMPMatchesOnDiscordToggle.isOn = true;
        }
        else
        {
            advertiseMPMatchesOnDiscordToggle.isOn = false;
        }
        if(general.showEveryonesMovesInActionPhase > 0)
        {
            toggleShowEveryonesMovesInAction.isOn = true;
        }
        else
        {
            toggleShowEveryonesMovesInAction.isOn = false;
        }
        if (general.showGrid > 0)
        {
            toggleShowGrid.isOn = true;
        }
        else
        {
            toggleShowGrid.isOn = false;
        }

        // The grid toggle's tooltip shows whatever key is currently bound to the camera "grid"
        // hotkey, so it stays right after rebinding.
        var tTShower = toggleShowGrid.GetComponent<ToolTipShower>();
        if(tTShower)
        {
            tTShower.tipText = localizationManager.RTags1(localizationManager.dictionary["hotkeys_hotkey_for_scene_button"]
                , manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.camera, "grid").ToString());
        }

        if(general.allyColors > 0)
        {
            toggleAllyColors.isOn = true;
        }
        else
        {
            toggleAllyColors.isOn = false;
        }

        if (general.battleTurnEndConfirmation > 0)
        {
            confirmBattleTurnEndToggle.isOn = true;
        }
        else
        {
            confirmBattleTurnEndToggle.isOn = false;
        }

        if(general.showCircleTokensBeforeAttack > 0)
        {
            showWorldCircleTokensBeforeBattleToggle.isOn = true;
        }
        else
        {
            showWorldCircleTokensBeforeBattleToggle.isOn = false;
        }

        if (general.autoSelectNextIdleCreature > 0)
        {
            autoSelectNextIdleCreatureToggle.isOn = true;
        }
        else
        {
            autoSelectNextIdleCreatureToggle.isOn = false;
        }

        // Every Text under the region button gets the same label, with the selected region's name
        // appended in parentheses when one is chosen.
        var texts = new List<Text>(openRegionViewButton.GetComponentsInChildren<Text>());
        foreach (var item in texts)
        {
            string tempStr = dict["titlenarrow_choose_region"];
            if (general.selectedRegion != null)
            {
                tempStr += " (" + general.selectedRegion.name + ")";
            }
            item.text = tempStr;
        }


        // UI-scale buttons are found by tag across the whole scene rather than through a field
        // reference.
        var uIScaleOptions = new List<GameObject>(GameObject.FindGameObjectsWithTag("UIScaleOption"));
        if (general.isInMainMenu > 0)
        {
            fullScreenToggle.interactable = true;
            fullScreenToggle.GetComponent<MainMenuButtons>().toolTip = "";
            foreach (GameObject option in uIScaleOptions)
            {
                var option2 = option.GetComponent<MainMenuButtons>();
                if (option2 != null)
                {
                    // Worked example: an option with `nr` 150 gives scale 1.5 and needs a screen
                    // height of 800 × 1.5 = 1200. It stays usable if the screen is at least that
                    // tall, if the current scale factor is already 1.5 or more, or in debug mode.
                    float temp2 = option2.nr / 100f;
                    float temp = 800 * temp2;
                    var teeemp = option.GetComponent<Button>();
                    
                    if (Screen.currentResolution.height >= temp || canvasScaler.scaleFactor >= temp2 || general.debugModeCE > 0)
                    {
                        option2.toolTip = "";
                        if (teeemp)
                        {
                            teeemp.interactable = true;
                        }
                    }
                    else
                    {
                        if (teeemp)
                        {
                            teeemp.interactable = false;
                        }

                        option2.toolTip = localizationManager.dictionary["menus_tooltip_ui_scale_setting_too_big"];
                    }
                }
            }
        }
        else
        {
            // During a match, full screen and every UI-scale option are locked, with a tooltip
            // giving the reason.
            fullScreenToggle.interactable = false;
            fullScreenToggle.GetComponent<MainMenuButtons>().toolTip = general.localizationManager.dictionary["option_disabled_during_game"];
            foreach (GameObject option in uIScaleOptions)
            {
                var option2 = option.GetComponent<MainMenuButtons>();
                if (option2)
                {
                    option2.toolTip = general.localizationManager.dictionary["option_disabled_during_game"];
                }

                var teeemp = option.GetComponent<Button>();
                if (teeemp)
                {
                    teeemp.interactable = false;
                }
            }
        }

        UpdateResolutionDropdownOptionsAndInteractability();

        // Unity's object truth test makes this a null check, so the button is optional.
        if(showDebugSettingsButton)
        {
            if(general.debugModeCE > 0)
            {
                showDebugSettingsButton.SetActive(true);
            }
            else
            {
                showDebugSettingsButton.SetActive(false);
            }
        }

        general.ignoreToggleActions = 0;
    }  
    
    /// <summary>
    /// Rebuilds the region list from `regionManager.regions` and shows the button set that matches
    /// where the menu was opened from. `fromSettings` is stored so later handlers can tell the two
    /// entry points apart.
    /// </summary>
    public void ShowRegionMenu(int fromSettings = 1)
    {
        regionMenuWasEnteredFromSettings = fromSettings;
        regionMenu.SetActive(true);        
        // `Destroy` only takes effect at the end of the frame, so the old rows are still children
        // while the new ones are added.
        foreach (Transform child in regionContent.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        int regionCount = regionManager.regions.Count;
        
        foreach (MPRegion aRegion in regionManager.regions)
        {
            GameObject goAddedToList = Instantiate(regionOptionPref, Vector2.zero, Quaternion.identity, regionContent.transform);
            var chooseScript = goAddedToList.GetComponent<ChooseThisRegion>();
            chooseScript.Init(aRegion, general);
        }
        // Each row is given 45 units of content height, for example 8 regions give a height of 360
        // for the scroll area.
        regionContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, regionCount * 45);      

        if (fromSettings > 0)
        {
            regionButtonsFromCreateGame.SetActive(false);
            regionButtonsFromSettings.SetActive(true);
        }
        else
        {
            regionButtonsFromCreateGame.SetActive(true);
            regionButtonsFromSettings.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the multi-line debug text: one line per networked player with role and sync flags,
    /// then per-player battle state, the phase wait text, cursor positions and matchmaking info. It
    /// returns an empty string until app initialization has finished.
    /// </summary>
    public string GetDebugOnScreenInfo()
    {
        if(manageContent == null || manageContent.appInitializationDone <= 0)
        {
            return "";
        }
        string str = "";

        if (net.playerNets.Count > 0)
        {
            str += "Playernets(" + net.playerNets.Count + "):\n";
            foreach (PlayerNet pNet in net.playerNets)
            {
                if (pNet != null)
                {
                    // ">>" marks the local player's own network entry. "host", "hostRights" and
                    // "dedi" are independent markers, so one entry can show several.
                    if (pNet == net.myPlayerNet)
                    {
                        str += ">>";
                    }

                    str += " netid: " + pNet.netId.Value;

                    if (pNet == net.hostPlayerNet)
                    {
                        str += " host ";
                    }

                    if (pNet.hasHostRights > 0)
                    {
                        str += " hostRights ";
                    }

                    if (pNet.isDedicatedServerHost > 0)
                    {
                        str += " dedi ";
                    }

                    if (pNet.hasGameState <= 0)
                    {
                        str += " noGstate ";
                    }

                    if(pNet.hasReachedMatchEnd > 0)
                    {
                        str += " hasReachedMatchEnd ";
                    }

                    if (pNet.selectedName != "")
                    {
                        str += pNet.selectedName;
                    }

                    str += " settSyn: " + pNet.isSettingsSynced;
                    str += " rdyStrt: " + pNet.isReadyToStart;
                    str += " mapGen: " + pNet.isMapGenerated;
                    str += " earlyJo: " + pNet.joinedBeforeGameStartSequenceServerOnly;
                    // Shows, for the current lockstep id, whether everyone has received this
                    // player's orders. This is the column to read when a lockstep stalls.
                    str += " everyoneHasOs (ls " + net.currentLockStepId + "): " + net.EveryoneHasReceivedThisPlayersOrdersForLockstepId(pNet.netId, net.currentLockStepId);

                    str += "\n";
                }
                else
                {
                    str += "NULL\n";
                }
            }
        }

        if (general.battleIsOngoing > 0)
        {
            str += "\n\nPlayers:";
            for (int i = 0; i < general.players.Count; i++)
            {
                Player player = general.players[i];
                if(player != null)
                {
                    // -1 in the "pnID" column means the player has no network object, for example
                    // a player without its own connection.
                    int pNetId = -1;
                    if(player.playerNet != null)
                    {
                        pNetId = (int)player.playerNet.netId.Value;
                    }
                    str += "\n" + player.id + " " + player.name + ": ded: " + player.defeatedThisBattle + " quit: " + player.hasQuittedGame + " pnID: " + pNetId + " hum: " + player.isHumanPlayer + " " + player.name + " gld: " + player.resources[0];
                }
                else
                {
                    str += "\n" + " NULL";
                }

            }

            str += "\n\n" + general.managePhases.waitingForStr + "\n\n";
            if(mouseWorldPosGrid1000 != null)
            {
                str += mouseWorldPosGrid1000.ToStringCustom() + "\n";
            }
            if (currentMouseWorldPos != null)
            {
                str += currentMouseWorldPos.ToStringCustom() + "\n";
            }
        }

        str += "Battlethings: " + manageMatch.battleThings.Count + "\n";

        // Token equipping is reported only outside the battle view.
        if (general.viewID != ViewID.battle)
        {
            str += "hasEquippedAnyTokens: " + general.tokenAssigningUI.hasEquippedAnyTokens + "\n";
        }

        str += "\n\n" + general.solraniaMatchMaking.GetMMDebugStr();

        return str;
    }
    /// <summary>
    /// Shows the debug readout and refreshes its text only while debug mode is on, and hides it
    /// otherwise.
    /// </summary>
    void UpdateDebugModeText()
    {
        if(general.debugModeCE > 0)
        {
            debugModeText.gameObject.SetActive(true);
            debugModeText.text = GetDebugOnScreenInfo();
        }
        else
        {
            debugModeText.gameObject.SetActive(false);
        }      
    }

    /// <summary>
    /// Describes the savegame transfers held by the local transmitter. It returns a fixed message
    /// whenever there are no server-side transmission ids, even if client-side data exists.
    /// </summary>
    string GetNetworkTransmissionInfo()
    {
        if(net == null || net.myPlayerNet == null || net.myPlayerNet.networkTransmitter == null || net.myPlayerNet.networkTransmitter.serverTransmissionIds.Count <= 0)
        {
            return "No ongoing savegametransfer";
        }

        string str = "";
        str += "net.lastLockStepOfStartingDesyncRecoveryFileTransfer: " + net.lastLockStepOfStartingDesyncRecoveryFileTransfer;
        str += "\nmyplayernet.networktranswmitter.transmissionids: " + net.myPlayerNet.networkTransmitter.serverTransmissionIds.Count;
        foreach (var tId in net.myPlayerNet.networkTransmitter.serverTransmissionIds)
        {
            str += " " + tId + ";";
        }

        str += "\nmyplayernet.networktranswmitter.clientTransmissionData.count: " + net.myPlayerNet.networkTransmitter.clientTransmissionData.Count;
        foreach (var item in net.myPlayerNet.networkTransmitter.clientTransmissionData)
        {
            // Prints how far each incoming transfer has got: `curDataIndex` next to the total
            // length of the `data` buffer.
            str += " " + item.Key + " curdataindex: " + item.Value.curDataIndex + " data.length: " + item.Value.data.Length; 
        }

        return str;
    }

    /// <summary>
    /// Resets per-match UI state: lobby filter, timers, cached orders and player infos, floating
    /// labels, unit buttons and popups.
    /// </summary>
    public void CleanLastBattle()
    {
        manageLobbyLines.ResetLobbyFilter();

        lastGameStepOfMovingSelectedUnits = -1;
        // -999 is the sentinel the quit methods check before arming their timers, so resetting to
        // it lets the next quit start a fresh countdown.
        quitMatchTimer = -999;
        silentAutoQuitThisLobbyAndMatchSsetupTimer = -999;
        recordedUpdateTimeSince2Locksteps = 0;
        recordedUpdateTimeSince1Locksteps = 0;

        CleanAllCreatedBattleUI();
        needOrdersThings.Clear();
        manageIngamePlayerInfos.Clear();

        // Labels that were already destroyed elsewhere are null here and are skipped. The list is
        // cleared afterwards in one step.
        for (int i = flyingLabels.Count - 1; i >= 0; i--)
        {
            if (flyingLabels[i] != null)
            {
                Destroy(flyingLabels[i].gameObject);
            }
        }
        flyingLabels.Clear();

        //Destroy old unit list buttons
        var thingButtons = new List<ThingButton>(thingButtonsGridObject.GetComponentsInChildren<ThingButton>());
        for (int i = 0; i < thingButtons.Count; i++)
        {
            Destroy(thingButtons[i].gameObject);
        }

        managePopups.HideAllPopups();
    }

    /// <summary>
    /// Shows or hides the map-generation overlay. While shown, it lists every non-dedicated player
    /// that has a game state, with their name and race, in green once their map is generated and in
    /// white otherwise.
    /// </summary>
    public void UpdateMapGenerationOverlay(int done)
    {
        // A local player without a game state cannot follow generation progress, so the overlay is
        // forced hidden.
        if(net.myPlayerNet != null && net.myPlayerNet.hasGameState <= 0)
        {
            done = 1;
        }
        if (done > 0)
        {
            mapGenerationOverlay.SetActive(false);
        }
        else
        {
            mapGenerationOverlay.SetActive(true);
            string str = dict["server_map_generation_title"] + "...\n";

            foreach (PlayerNet pNet in net.playerNets)
            {
                if (pNet.hasGameState > 0 && pNet.isDedicatedServerHost <= 0)
                {
                    string color = "<color=white>";
                    if (pNet.isMapGenerated > 0)
                    {
                        color = "<color=#" + colorHappyGreenHex +">";
                    }
                    // The closing color tag comes after the newline, so the newline itself is
                    // inside the colored run.
                    str += color + pNet.selectedName + "-" + pNet.selectedRace.name + "\n</color>";
                }
            }

            mapGenerationText.text = str;
        }
    }

    void ReplayTestInput()
    {
        if(general.debugModeCE <= 0)
        {
            return;
        }
    }

    public void OpenLoadReplayMenu()
    {
    }

    /// <summary>
    /// Passes straight through to the map importer, which owns that menu.
    /// </summary>
    public void OpenChooseMapMenu()
    {
        mapImporter.OpenChooseMapMenu();
    }

    /// <summary>
    /// Toggles pause. In multiplayer, pausing and unpausing are requests sent through the local
    /// network object, and the menu is closed. In single player, the match pauses locally and the
    /// in-game menu opens.
    /// </summary>
    public void PauseOrUnPause()
    {
        if(general.isMP > 0)
        {
            if(general.locallyControlledPlayer != null)
            {
                if(manageMatch.isPaused <= 0)
                {
                    // Pausing is limited by remaining attempts only when more than one human
                    // plays. Example: with 2 humans and 1 attempt left, one pause goes through and
                    // drops the count to 0. After unpausing, further pause requests are ignored.
                    // Unpausing is never limited.
                    if(manageMatch.pauseAttemptsRemainingForLocalPlayer > 0 || general.humanPlayersNr <= 1)
                    {
                        if(general.humanPlayersNr > 1)
                        {
                            manageMatch.pauseAttemptsRemainingForLocalPlayer--;
                        }
                        if (net.myPlayerNet != null)
                        {
                            net.myPlayerNet.CallCmdPause(net.myPlayerNet.netId);
                        }
                    }                  
                }
                else
                {
                    if (net.myPlayerNet != null)
                    {
                        net.myPlayerNet.CallCmdUnPause(net.myPlayerNet.netId);
                    }
                }
                inGameMenu.SetActive(false);
                menuBackDarken.SetActive(false);
            }
        }
        else
        {
            if (manageMatch.isPaused <= 0)
            {
                manageMatch.Pause();
                ShowBattleInGameMenu();
            }
            else
            {
                manageMatch.UnPause();
                inGameMenu.SetActive(false);
                menuBackDarken.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows one toast at a time: any existing toast is destroyed first. A `pos` of `Vector3.zero`,
    /// which is also the default, keeps the prefab's own position, so a toast cannot be placed
    /// exactly at the origin.
    /// </summary>
    public void ShowToast(string str, Vector3 pos = default, float overWriteDurationSeconds = 0)
    {
        foreach (Transform child in toastGroup.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        var toastUI = Instantiate(toastPrefab, Vector2.zero, Quaternion.identity);
        // Passing false keeps the prefab's local layout values relative to the toast group instead
        // of its world position.
        toastUI.transform.SetParent(toastGroup.transform, false);
        if(pos != Vector3.zero)
        {
            toastUI.transform.position = pos;
        }
        
        toastUI.GetComponent<Toast>().Init(str, overWriteDurationSeconds);
    }

    /// <summary>
    /// Records whether the start menu or the settings menu was open so that saving can return to
    /// it. `SaveDiscordSettingsFromMenu` relies on this having run first to set `lastOpenedMenu`.
    /// </summary>
    public void ShowDiscordSettingsMenu()
    {
        if(startMenu.activeSelf)
        {
            lastOpenedMenu = startMenu;
        }
        else
        {
            lastOpenedMenu = settingsMenu;
        }
        lastOpenedMenu.SetActive(false);
        discordMenu.SetActive(true);

        discordNameInput.text = general.localPlayerDiscordName;
        discordTagInput.text = general.localPlayerDiscordTag;
    }

    public void SaveDiscordSettingsFromMenu()
    {
        // Input is trimmed. A blank or unchanged name or tag is not written, so clearing a field
        // keeps the stored value.
        string discordName = discordNameInput.text.Trim();
        if (discordName != "" && general.localPlayerDiscordName != discordName)
        {
            general.SetDiscordName(discordName);
        }

        string discordTag = discordTagInput.text.Trim();
        if (discordTag != "" && general.localPlayerDiscordTag != discordTag)
        {
            general.SetDiscordTag(discordTag);
        }

        discordMenu.SetActive(false);
        lastOpenedMenu.SetActive(true);
    }

    /// <summary>
    /// Builds a colored "wins / losses" text from localized templates. Example: 3 wins and 0 losses
    /// gives only the green wins part, 2 and 1 gives both parts joined by " / ", and 0 and 0 gives
    /// an empty string.
    /// </summary>
    public string GetVictoryCountDescription(VictoryCounts v)
    {
        string str = "";
        if (v.wins > 0)
        {
            str += "<color=#" + colorHappyGreenHex + ">" + localizationManager.RTags1(dict["menus_wins_count"], v.wins.ToString()) + "</color>";
        }     

        if(v.wins > 0 && v.losses > 0)
        {
            str += " / ";
        }

        if (v.losses > 0)
        {
            str += "<color=#" + colorGrayUIHex + ">" + localizationManager.RTags1(dict["menus_losses_count"], v.losses.ToString()) + "</color>";
        }

        return str;
    }

    /// <summary>
    /// Same layout as the long description but with bare numbers, for example 4 wins and 2 losses
    /// become a green "4", " / " and a gray "2".
    /// </summary>
    public string GetVictoryCountTextShort(VictoryCounts v)
    {
        string str = "";
        if (v.wins > 0)
        {
            str += "<color=#" + colorHappyGreenHex + ">" + v.wins + "</color>";
        }

        if (v.wins > 0 && v.losses > 0)
        {
            str += " / ";
        }

        if (v.losses > 0)
        {
            str += "<color=#" + colorGrayUIHex + ">" + v.losses + "</color>";
        }

        return str;
    }

    /// <summary>
    /// Shows the recommendation prompt once the enabled flag is on, the per-device ask limit has
    /// not been reached and play time meets the minimum. The ask counter is raised before the menu
    /// opens, so every call that passes the checks uses up one ask whether or not the player
    /// answers.
    /// </summary>
    public void CheckToShowAskReviewMenu()
    {
        if(general.steamEnabled <= 0)
        {
            return;
        }
        if(general.nrOfTimesWeveAskedForReview >= maxNrOfTimesToAskReviewPerDevice)
        {
            return;
        }
        if(general.totalPlayTimeMinutes < gameTimeMinutesRequirementToAskReview)
        {
            return;
        }
        general.SetNrOfTimesReviewAsked(general.nrOfTimesWeveAskedForReview + 1, 1);
        wouldYouRecommendMenu.SetActive(true);
        // Minutes are converted to fractional hours for the text, for example 90 minutes give 1.5.
        // The number is not rounded.
        float hours = general.totalPlayTimeMinutes / 60f;
        wouldYouRecommendDescription.text = localizationManager.RTags1(dict["menus_would_you_recommend_description_2"], hours.ToString()); 
    }

    /// <summary>
    /// Sums wins and losses over every game mode, so a mode with 3 wins and 2 losses adds 5.
    /// </summary>
    public int GetTotalMatchesPlayed()
    {
        int matches = 0;
        foreach (var item in manageContent.gameModes)
        {
            matches += item.victoryCounts.wins;
            matches += item.victoryCounts.losses;
        }

        return matches;
    }

    /// <summary>
    /// Clears earlier overlays, stops music only when music is on, and plays the win sound. The
    /// overlay prefab itself is added only in modes without an overworld.
    /// </summary>
    public void ShowVictoryOverlay()
    {
        HideOverlays();
        if(general.musicSetting > 0)
        {
            general.manageSound.StopIngameAndMenuMusic();
        }
        if(general.soundSetting > 0)
        {
            manageSound.PlaySoundOnScreen(manageSound.levelWinSound, 0, 0, 1, 10f);
        }
        
        if(general.gameMode.hasOverWorld <= 0)
        {
            var victoryOverlay = Instantiate(victoryOverlayPrefab, Vector3.zero, Quaternion.identity);
            // `SetParent` keeps the world position here, so the local position is zeroed
            // afterwards to center the overlay in its parent.
            victoryOverlay.transform.SetParent(victoryOverlaysParent.transform);
            victoryOverlay.transform.localPosition = Vector3.zero;
        }
        
    }

    /// <summary>
    /// Mirrors the victory path but leaves music playing.
    /// </summary>
    public void ShowDefeatOverlay()
    {
        HideOverlays();
        if (general.soundSetting > 0)
        {
            manageSound.PlaySoundOnScreen(manageSound.levelLostSound, 0, 0, 1, 10f);
        }
        
        
        if(general.gameMode.hasOverWorld <= 0)
        {
            var defeatOverlay = Instantiate(defeatOverlayPrefab, Vector3.zero, Quaternion.identity);
            defeatOverlay.transform.SetParent(victoryOverlaysParent.transform);
            defeatOverlay.transform.localPosition = Vector3.zero;
        }
    }

    public void HideOverlays()
    {
        foreach (Transform child in victoryOverlaysParent.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Works on a 7000 ms threshold of lockstep waiting. While paused, nothing changes. Outside an
    /// ongoing multiplayer battle, or before the threshold, the menu is hidden.
    /// </summary>
    void UpdateNotRespondingMenu()
    {
        int notRespondingTimeShowTime = 7000;
        if (manageMatch.isPaused > 0)
        {
            return;
        }
        if(general.battleIsOngoing <= 0 || general.humanPlayersNr <= 1 || 
            net.lockstepWaitingStopWatch.ElapsedMilliseconds < notRespondingTimeShowTime)
        {
            HideNotRespondingMenu();
            return;
        }
    }

    public void HideNotRespondingMenu()
    {
        if(notRespondingMenu.activeSelf)
        {
            notRespondingMenu.SetActive(false);
        }
        // Resetting this flag allows the popup to open again in the next wait period.
        notRespondingPopupHasOpenedInCurrentWaitPeriod = 0;
    }

    /// <summary>
    /// Editor-only visuals: a white sphere at the mouse world position and a cyan box at the center
    /// of the click rectangle.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(mouseWorldPosVector2, 1f);

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(thingClickRect.center, new Vector3(thingClickRect.width / 2f, 
            thingClickRect.height / 2f, 1));
    }

    /// <summary>
    /// Leaves the current lobby or match. Single player quits and returns to race selection. A host
    /// alone quits at once, and otherwise either asks for confirmation during a battle or kicks
    /// everyone. A client asks the server to kick it and arms a 1.5 s fallback timer.
    /// </summary>
    public void QuitLobbyOrNotifyOfQuittingAndThenQuit(int ignoreQuitConfirmationAsHost = 0)
    {
        if(general.isMP <= 0)
        {
            QuitThisLobbyAndMatchSetup();
            SetToSinglePlayerSelections();
            NewSinglePlayerGameRacesMenu();
            return;
        }
        if(net.hostPlayerNet != null && net.hostPlayerNet == net.myPlayerNet)
        {
            // A host with no other connected player has no one to notify, so it quits directly.
            if(net.playerNets.Count <= 1)
            {
                QuitThisLobbyAndMatchSetup();
                return;
            }
            if(general.battleIsOngoing > 0 && ignoreQuitConfirmationAsHost <= 0)
            {
                quitLobbyAsHostConfirmation.SetActive(true);
            }
            else
            {
                KickEveryoneAndQuitAfterAMoment();
            }
        }
        else
        {
            if(net.myPlayerNet == null || net.playerNets.Count <= 1)
            {
                QuitThisLobbyAndMatchSetup();
                return;
            }
            if(net.myPlayerNet != null && net.myPlayerNet != net.hostPlayerNet)
            {
                Debug.Log("Requesting kick from server");

                // Marks the departure as voluntary before the kick request is sent, so the kick
                // that follows can be told apart from one started by the host.
                net.weLeftLastLobbyOnOurOwnIntent = 1;
                net.myPlayerNet.CallCmdKickPlayer(net.myPlayerNet.netId);
                // Only arms the timer when it is not already running, so pressing quit again does
                // not push the fallback further out.
                if(silentAutoQuitThisLobbyAndMatchSsetupTimer == -999)
                {
                    silentAutoQuitThisLobbyAndMatchSsetupTimer = 1.5f;
                }
            }
            else
            {
                QuitThisLobbyAndMatchSetup();
            }
        }
    }

    /// <summary>
    /// Arms the same 1.5 s fallback timer, only if it is not already running, and then has the
    /// server kick all players.
    /// </summary>
    public void KickEveryoneAndQuitAfterAMoment()
    {
        if(silentAutoQuitThisLobbyAndMatchSsetupTimer == -999)
            {
                silentAutoQuitThisLobbyAndMatchSsetupTimer = 1.5f;
            }
        net.ForceKickAllPlayers();
    }

    /// <summary>
    /// Toggles the send-resources panel, but always closes it when sending is not allowed right
    /// now.
    /// </summary>
    public void ToggleSendResourcesPanel()
    {
        if(CanSendResources(null, 1) <= 0)
        {
            sendResourcesPanel.SetActive(false);
            return;
        }
        if(!sendResourcesPanel.activeSelf)
        {
            ShowSendResourcesPanel();
        }
        else
        {
            sendResourcesPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Returns 1 when the local player may send resources and 0 otherwise. The line argument must
    /// be non-null unless `sendResourcesLineCanBeNull` is positive. The player also needs a team
    /// greater than 0, and in games with several humans it needs a network object that has a game
    /// state.
    /// </summary>
    public int CanSendResources(SendResourceLine sendResourcesLine, int sendResourcesLineCanBeNull)
    {
        if (sendResourcesLineCanBeNull <= 0 && sendResourcesLine == null)
        {
            return 0;
        }
        if(general.locallyControlledPlayer == null || general.locallyControlledPlayer.teamDuringSetup <= 0)
        {
            return 0;
        }
        if(general.humanPlayersNr > 1)
        {
            if(general.locallyControlledPlayer.playerNet == null || general.locallyControlledPlayer.playerNet.hasGameState <= 0)
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Opens the panel and rebuilds one line per other living player from
    /// `firstPlayerIdThatsHumanOrAI` onward, colored with that player's scheme. Any build placement
    /// is cleared and chat input hidden first, so typed keys go to the panel.
    /// </summary>
    public void ShowSendResourcesPanel()
    {
        if (creatingThing != null)
        {
            creatingThing.Clear();
        }
        manageChat.HideChatInput();
        
        sendResourcesPanel.SetActive(true);

        foreach (Transform child in sendResourcesContent.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        // In multiplayer with no network players, the panel stays open but empty, since the old
        // lines were already removed.
        if(general.isMP > 0 && net.playerNets.Count <= 0)
        {
            return;
        }

        int shownCount = 0;
        for (int i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; i++)
        {
            var player = general.players[i];
            if(player != null && player != general.locallyControlledPlayer && player.defeatedThisBattle <= 0)
            {
                shownCount++;
                GameObject go = Instantiate(sendResourcesLinePrefab, Vector2.zero, Quaternion.identity);
                go.transform.SetParent(sendResourcesContent.transform, false);

                go.GetComponent<SendResourceLine>().Init(player, player.colorScheme.color);

            }
        }
        // Content height is 45 units per line that was added, for example 3 recipients give 135.
        sendResourcesContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, shownCount * 45);

    }

    /// <summary>
    /// Shows the send-resources button only in modes without an overworld and when sending is
    /// allowed. Its tooltip shows the bound hotkey in parentheses.
    /// </summary>
    public void RefreshResourceSendingShowing()
    {
        if(sendResourcesButton == null)
        {
            return;
        }
        if(general.gameMode.hasOverWorld > 0 || CanSendResources(null, 1) <= 0)
        {
            sendResourcesButton.SetActive(false);
            return;
        }
        sendResourcesButton.SetActive(true);

        MainMenuButtons backButtonOptions = sendResourcesButton.GetComponent<MainMenuButtons>();
        if (backButtonOptions != null)
        {
            string mText = "";
            var h = manageHotkeys.GetHotkeyData(ManageHotkeys.HotkeyCategory.mainMenu, "send_resources");
            // A key code of 0 is Unity's `KeyCode.None`, meaning no key is bound, so the tooltip
            // stays empty.
            if (h.keyCode != 0)
            {
                mText += "(" + h.keyCode + ")";
            }

            backButtonOptions.toolTip = mText;
        }
    }

    /// <summary>
    /// Sets a fixed tooltip that does not follow hotkey rebinding.
    /// </summary>
    public void RefreshMainMenuButtonToolTip()
    {
        if(showMenuButton == null)
        {
            return;
        }
        string mText = "";
        mText += "(F10)";
        showMenuButton.toolTip = mText;
    }

    /// <summary>
    /// Opens the mute menu through `ShowMutePlayersMenu` so it is rebuilt, but closes it by simply
    /// deactivating it.
    /// </summary>
    public void ToggleMutePlayers()
    {
        if(!mutePlayersMenu.activeSelf)
        {
            ShowMutePlayersMenu();
        }
        else
        {
            mutePlayersMenu.SetActive(false);
        }
    }
}
