/*
 * Drives the match-setup, lobby-list, password, leaderboard and joining/creating screens, and
 * holds text and number formatting helpers that other UI code uses. Which panels and toggles are
 * shown depends on shared flags on general (isMP, coopMode, gameMode, debugModeCE) and on
 * net.playerNets, so the screens reflect whatever those hold at refresh time.
 * UpdateStartGameButtons clears cantStartReasonText and lets CanStartSP and CanStartMP fill it
 * before it becomes the button tooltip. Joining goes through CheckToJoinLobby, then an optional
 * password prompt (SubmitPasswordToJoinSteamLobby), then JoinLobbySkipPasswordAndBuildCheck.
 * Leaving goes through QuitThisLobbyAndMatchSetup, which resets match and network state and
 * returns to the lobby list.
 */
using System; using System.Collections.Generic; using UnityEngine.Networking; using UnityEngine; using Steamworks; using System.Linq; using System.IO; using UnityEngine.UI; using System.Threading.Tasks; using System.Threading; using System.Text.RegularExpressions;

public partial class ManageUI : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the whole multiplayer setup screen from current state. Modes without an overworld
    /// get the computer-opponent options, map info and the coop and visibility toggles, which only
    /// show in multiplayer. Overworld modes get the world options panel and map size options
    /// instead. Both paths end by redrawing the map preview. Pass updateGameModeDropDown as 0 to
    /// leave the game mode dropdown as it is.
    /// </summary>
    public void RefreshMPSetup(int updateGameModeDropDown = 1, int weReturnedFromAnotherMenu = 0)
    {
        int actionsToo = 1;
        UpdateLobbyTitleText();
        if (gameModeDropdown) { gameModeDropdown.gameObject.SetActive(true); }
        RefreshSetPasswordButtonActivity();
        creatingLobbyPopup.SetActive(false);
        joiningLobbyPopup.SetActive(false);
        UpdatePlayerSlots();
        UpdateStartGameButtons();
        if (general.debugModeCE > 0)
        {
            lockUnlockOptionsMatchSetup.SetActive(true);
        }
        else
        {
            lockUnlockOptionsMatchSetup.SetActive(false);
        }
        if (general.gameMode.hasOverWorld <= 0)
        {
            mpOptionsComputers.SetActive(true);
            mpOptionsWorld.SetActive(false);

            if (general.isMP > 0)
            {
                if (coopToggle) { coopToggle.gameObject.SetActive(true); }
                if (visibilityToggle) { visibilityToggle.gameObject.SetActive(true); }
            }
            else
            {
                if (coopToggle) { coopToggle.gameObject.SetActive(false); }
                if (visibilityToggle) { visibilityToggle.gameObject.SetActive(false); }
            }
            // The toggles are synced to general's flags on every refresh, whether or not they are
            // visible, so they match the state the next time they are shown.
            if (coopToggle) { if (general.coopMode == 0) { coopToggle.isOn = false; } else { coopToggle.isOn = true; } }
            if (visibilityToggle) { if (general.activePlayersAllVisible <= 0) { visibilityToggle.isOn = false; } else { visibilityToggle.isOn = true; } }

            if (updateGameModeDropDown > 0) { UpdateGameModeDropdown(); }
            general.manageSeries.RefreshSeriesWinsOptions();
            // Transform.Find looks up the named child under the active options panel. If that
            // child is missing, .gameObject throws, so both panels need a child named
            // AIDifficultyButtons.
            var AIDifficultyParent = mpOptionsComputers.transform.Find("AIDifficultyButtons").gameObject;
            RefreshAIDifficultyOptions(AIDifficultyParent, actionsToo);
            RefreshAiNumberButtonsActivity();
            UpdateSelectedMapInfo();
        }
        else
        {
            mpOptionsComputers.SetActive(false);
            mpOptionsWorld.SetActive(true);
            var AIDifficultyParent = mpOptionsWorld.transform.Find("AIDifficultyButtons").gameObject;
            RefreshAIDifficultyOptions(AIDifficultyParent, actionsToo);
            RefreshMapSizeOptions(mapSizeOptionsWorld, 1);
        }
        ShowMapPreview(mapImporter.multiSetupMenuMapPreviewParent);
    }

    /// <summary>
    /// Clears the previous game and its pings before the single-player setup screen opens, so stale
    /// match state doesn't leak into the new setup.
    /// </summary>
    public void ShowSPMatchSetup()
    {
        general.CleanLastGame();
        general.pingManager.RemoveAllPings();
        HideAllMenus();
        singlePlayerMatchSetup.SetActive(true);
        int actionsToo = 1;
        UpdateStartGameButtons();
        if (general.debugModeCE > 0) { lockUnlockOptionsMatchSetup.SetActive(true); } else { lockUnlockOptionsMatchSetup.SetActive(false); }
        // GameObject.Find only returns active objects, so this lookup depends on
        // singlePlayerMatchSetup having been activated just above.
        GameObject AIDifficultyParent = GameObject.Find("SPAIDifficultyButtons");
        RefreshAIDifficultyOptions(AIDifficultyParent, actionsToo);
        // SetIsOnWithoutNotify updates the toggle's look without firing its onValueChanged
        // handler, so opening the menu doesn't count as the player changing the setting.
        if (general.oneOverWorldLifeMode > 0) { oneOverWorldLifeToggle.SetIsOnWithoutNotify(true); } else { oneOverWorldLifeToggle.SetIsOnWithoutNotify(false); }
        lastHostedMatchWasLan = 0;
        general.manageMonsterHunts.RefreshMonsterHuntOptions();
        if (spPMatchSetupDebugOptions)
        {
            if (general.debugModeCE > 0)
            {
                spPMatchSetupDebugOptions.SetActive(true);
            }
            else { spPMatchSetupDebugOptions.SetActive(false); }
        }
    }

    /// <summary>
    /// The title comes from the selected map's directory name. For example, "my_map.txt" becomes
    /// "MY MAP". When no map is selected, an error is logged and the title is set to an empty
    /// string. The preview is then redrawn in each map menu that is currently open, so both can
    /// update.
    /// </summary>
    public void UpdateSelectedMapInfo()
    {
        string prefix = "";
        if (mapImporter.selectedMapStorage != null)
        {
            prefix = mapImporter.selectedMapStorage.directoryInfo.Name.Replace(".txt", "").Replace("_", " ").ToUpper();
        }
        else
        {
            Debug.LogError("UpdateSelectedMapInfo: selectedMapStorage null");
        }
        if (mapTitleText)
        {
            mapTitleText.text = prefix;
        }
        if (multiStep1Menu.activeSelf)
        {
            ShowMapPreview(mapImporter.multiSetupMenuMapPreviewParent);
        }
        if (mapImporter.chooseMapMenu.activeSelf)
        {
            ShowMapPreview(mapImporter.chooseMapMapPrevieParent);
        }
    }

    public void UpdateLobbyTitleText()
    {

        if (mPGameNameText != null)
        {
            mPGameNameText.text = ComposeMatchTitleForUI();
        }
    }

    public void ShowAdvancedMatchSetup()
    {
        advancedSetupMenu.SetActive(true);
        if (manageTimeLimit.timeLimitEnabled > 0) { useTimeLimitToggle.SetIsOnWithoutNotify(true); } else { useTimeLimitToggle.SetIsOnWithoutNotify(false); }
        if (general.seeAIMoves > 0) { seeAIMovesToggle.SetIsOnWithoutNotify(true); } else { seeAIMovesToggle.SetIsOnWithoutNotify(false); }
        general.manageTimeLimit.RefreshTimeOptions();
    }

    /// <summary>
    /// The password button is hidden in single player. In multiplayer it is hidden only when the
    /// host is a dedicated server and dediServerCanHavePassword is 0 or less.
    /// </summary>
    private void RefreshSetPasswordButtonActivity()
    {
        if (general.isMP > 0)
        {
            if (net.hostPlayerNet != null && net.hostPlayerNet.isDedicatedServerHost > 0 && general.dediServerCanHavePassword <= 0)
            {
                setPasswordButtonObject.SetActive(false);
            }
            else
            {
                setPasswordButtonObject.SetActive(true);
            }
        }
        else
        {
            setPasswordButtonObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the index of the first option whose text parses to value, or whose trimmed,
    /// lowercase text equals value's string form. For example, value 3 with options "1", "2", "3"
    /// returns 2. A null dropdown, or no match at all, returns 0, so a miss can't be told apart
    /// from a match on the first option. Option text that doesn't parse is given -99999 so the
    /// numeric comparison fails and the string comparison decides.
    /// </summary>
    private int IndexOfDropdownValue(Dropdown dd, float value)
    {
        if (dd == null)
        {
            return 0;
        }
        else
        {
            for (int i = 0; i < dd.options.Count; i++)
            {
                float valueT;
                if (!float.TryParse(dd.options[i].text, out valueT))
                {
                    valueT = -99999f;
                }
                if (valueT == value)
                {
                    return i;
                }
                else if ((value.ToString() ?? "").ToLower().Trim() == dd.options[i].text.ToLower().Trim())
                {
                    return i;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Returns "nonsteam" when Steam is off or not initialized, and "-" when the localization
    /// dictionary isn't loaded. In multiplayer the title is the lobby name, then " - " if the name
    /// isn't empty, then the coop or PvP label. For example, lobby "Fun" in coop gives "Fun - "
    /// plus dict["menus_coop"]. Single player shows only the single-player label.
    /// </summary>
    public string ComposeMatchTitleForUI(int includePvpCoop = 1)
    {
        string prefix = "";

        if (general == null || general.steamEnabled <= 0 || general.steamManager == null || !general.steamManager.m_bInitialized)
        {
            return "nonsteam";
        }

        if (dict == null)
        {
            return "-";
        }

        if (general.isMP > 0)
        {
            prefix = general.selectedLobbyName;
            if (prefix != "")
            {
                prefix += " - ";
            }

            if (includePvpCoop > 0)
            {
                if (general.coopMode > 0)
                {
                    prefix += dict["menus_coop"];
                }
                else
                {
                    prefix += dict["menus_pvp"];
                }
            }
        }
        else
        {
            prefix = dict["menus_single_player"];
        }
        return prefix;
    }

    /// <summary>
    /// Returns to the start menu, which shows the lobby list. It hides the setup sub-menus and
    /// refreshes player info, match history, challenges and leaderboards.
    /// </summary>
    public void ShowLobbyList()
    {
        general.isInMainMenu = 1;
        statsMenu.SetActive(false);
        multiStep1Menu.SetActive(false);
        startMenu.SetActive(true);
        newGameRacesMenu.SetActive(false);
        advancedSetupMenu.SetActive(false);
        ShowMainMenuBack();
        if (localPlayerNameField)
        {
            localPlayerNameField.SetTextWithoutNotify(general.localPlayerName);
        }
        UpdateStartMenuPlayerInfo();
        general.matchDB.GetMatchHistory();
        general.challengeManager.RefreshChallengeList();
        if (nATLobbyPanel) { nATLobbyPanel.SetActive(false); }
        if (steamManager.m_bInitialized && selectedLeaderBoard != null) { selectedLeaderBoard.DownloadScoresAroundCurrentUserOrTopScoresIfNoCurrentUserSore(); }
        general.DownloadAndRefreshLeaderBoardScores();
        // History lines are created only when none exist, so coming back to this menu several
        // times doesn't add duplicate lines.
        if (manageLobbyLines.historyLines.Count <= 0)
        {
            manageLobbyLines.StartHistoryLineCreating();
        }
    }

    /// <summary>
    /// The name is set only when Steam is enabled and initialized. The avatar is set whenever Steam
    /// has loaded one. Either can stay at its previous value.
    /// </summary>
    public void UpdateStartMenuPlayerInfo()
    {
        if (startMenuPlayerNameText == null)
        {
            return;
        }
        if (general.steamEnabled > 0 && steamManager.m_bInitialized)
        {
            startMenuPlayerNameText.text = general.localPlayerName;
        }
        if (steamManager.myAvatar != null && general.challengeManager.startMenuAvatar)
        {
            general.challengeManager.startMenuAvatar.sprite = steamManager.myAvatar;
        }
    }

    /// <summary>
    /// Options are listed in gameModes order, and the selection is the index general.gameMode.id. A
    /// mode's id therefore has to equal its position in gameModes for the right entry to show as
    /// selected.
    /// </summary>
    private void UpdateGameModeDropdown()
    {
        if (gameModeDropdown == null)
        {
            return;
        }
        gameModeDropdownHasValues = 1;
        var options = new List<string>();
        foreach (var gm in general.manageContent.gameModes)
        {
            options.Add(gm.name);
        }
        UpdateDropDownOptions(gameModeDropdown, options);
        gameModeDropdown.value = general.gameMode.id;
    }

    /// <summary>
    /// Destroys every existing slot object and builds a fresh one for each player. In multiplayer
    /// this covers every player net except the dedicated-server host, which only shows in debug
    /// mode. In single player there is one slot, for general.players[4]. With no player nets in
    /// multiplayer, the method stops after destroying the slots.
    /// </summary>
    private void UpdatePlayerSlots()
    {
        foreach (Transform tf in playerSlotsContent.transform) { Destroy(tf.gameObject); }
        if (general.isMP > 0 && net.playerNets.Count <= 0)
        {
            return;
        }
        // Resetting the timer here means the periodic refresh in
        // UpdateExistingPlayerSlotsPeriodically starts counting from this rebuild.
        autoUpdatePlayerSlotsTimer = autoUpdatePlayerSlotsTimerMax;
        List<PlayerNetAndPlayer> freshPn = new List<PlayerNetAndPlayer>();
        if (general.isMP > 0)
        {
            for (int ee = 0; ee < net.playerNets.Count; ee++)
            {
                PlayerNet pn = net.playerNets[ee];
                if (pn.isDedicatedServerHost <= 0 || general.debugModeCE > 0)
                {
                    freshPn.Add(new PlayerNetAndPlayer(pn, net.PlayerFromPlayerNetIdValue((int)pn.netId.Value)));
                }
            }
        }
        else
        {
            freshPn.Add(new PlayerNetAndPlayer(null, general.players[4]));
        }
        playerSlots.Clear();
        int totalSlots = freshPn.Count;
        for (int i = 0; i < freshPn.Count; i++)
        {
            PlayerNet pn = freshPn[i].pn;
            Player p = freshPn[i].p;
            if (p != null)
            {
                PlayerSlot psSc = Instantiate(playerSlotPrefab, Vector2.zero, Quaternion.identity, playerSlotsContent.transform).GetComponent<PlayerSlot>();
                psSc.Init(i, p, pn);
                playerSlots.Add(psSc);
            }
        }
        // The content height is 45 per entry in freshPn, counting entries whose Player was null
        // and got no slot. For example, 3 entries give a height of 135.
        playerSlotsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, totalSlots * 45);
        general.manageColorSchemes.RefreshAllPlayersColors();
    }

    /// <summary>
    /// Counts autoUpdatePlayerSlotsTimer down by Time.deltaTime on each call. When it reaches zero,
    /// it refreshes the existing slots in place without rebuilding them and restarts the timer.
    /// This happens only in multiplayer with players present and the setup menu open.
    /// </summary>
    private void UpdateExistingPlayerSlotsPeriodically()
    {
        if (general.isMP <= 0 || net.playerNets.Count <= 0)
        {
            return;
        }
        if (!multiStep1Menu.activeSelf)
        {
            return;
        }
        autoUpdatePlayerSlotsTimer -= Time.deltaTime;
        if (autoUpdatePlayerSlotsTimer <= 0)
        {
            autoUpdatePlayerSlotsTimer = autoUpdatePlayerSlotsTimerMax;
            foreach (PlayerSlot ps in playerSlots)
            {
                ps.Refresh();
            }
        }
    }

    // updated according to if host can start game
    public void UpdateStartGameButtons()
    {
        // The reason text is cleared first, and each Can* check may overwrite it. Because || stops
        // at the first success, CanStartMP runs only when CanStartSP fails. The tooltip then shows
        // the last reason written. A check that fails without writing a reason, such as fewer than
        // two player nets, leaves the earlier text in place.
        cantStartReasonText = "";
        if (CanStartSP() > 0 || CanStartMP() > 0)
        {
            startAsServerGeneralButton.button.interactable = true;
            startAsServerGeneralButton.toolTip = "";
        }
        else
        {
            startAsServerGeneralButton.button.interactable = false;
            startAsServerGeneralButton.toolTip = cantStartReasonText;
        }
    }

    /// <summary>
    /// Returns 1 when a single human can start. In multiplayer that needs at most one player net
    /// and no start countdown running. A countdown counts as running when startingGameCountDown
    /// differs from its off value. The game mode also must not require more than one human player.
    /// </summary>
    public int CanStartSP()
    {
        if (general.isMP > 0)
        {
            if (net.playerNets.Count > 1)
            {
                return 0;
            }
            if (net.startingGameCountDown != net.startingGameCountDownOffValue)
            {
                cantStartReasonText = localizationManager.RTags1(dict["server_starting_game"], Mathf.RoundToInt(net.startingGameCountDown).ToString());
                return 0;
            }
        }
        if (general.gameMode.minHumanPlayersNr > 1)
        {
            cantStartReasonText = dict["menus_cant_start_gamemode_needs_player_nr"] + ": " + general.gameMode.minHumanPlayersNr.ToString() + " (" + general.gameMode.name + ")";
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Returns 1 when a multiplayer match can start. The conditions are checked in order: at least
    /// two player nets, no countdown running, at least one networked player on a team above 0,
    /// enough such players for the mode's minimum, at least two distinct teams in PvP, and coop
    /// only where the mode allows it. The first failure writes its reason and returns 0.
    /// </summary>
    public int CanStartMP()
    {
        if (net.playerNets.Count < 2)
        {
            return 0;
        }
        if (net.startingGameCountDown != net.startingGameCountDownOffValue)
        {
            cantStartReasonText = localizationManager.RTags1(dict["server_starting_game"], Mathf.RoundToInt(net.startingGameCountDown).ToString());
            return 0;
        }
        int humanPlayerCount = 0;
        foreach (Player p in general.players)
        {
            if (p.playerNet != null && p.teamDuringSetup > 0)
            {
                humanPlayerCount++;
            }
        }
        if (humanPlayerCount <= 0)
        {
            cantStartReasonText = dict["menus_cant_start_everyone_observer"];
            return 0;
        }
        if (humanPlayerCount < general.gameMode.minHumanPlayersNr)
        {
            cantStartReasonText = dict["menus_cant_start_gamemode_needs_player_nr"] + ": " + general.gameMode.minHumanPlayersNr.ToString() + " (" + general.gameMode.name + ")";
            return 0;
        }
        // ListOfTeamsWithHumanPlayers(1) counts team values 0 and below too, so one player on team
        // 1 and one on team 0 pass. Two players both on team 1 give one team and are blocked
        // unless coop is on.
        if (general.coopMode <= 0 && ListOfTeamsWithHumanPlayers(1).Count <= 1) // to win in pvp, there has to be at least 2 teams with human players
        {
            cantStartReasonText = dict["menus_cant_start_everyone_in_same_team_but_not_coop"] + ".";
            if (general.gameMode.coopNotAllowed > 0)
            {
                cantStartReasonText += " " + dict["menus_cant_start_coop_not_allowed"] + " (" + general.gameMode.name + ") " + dict["menus_different_game_mode_if_coop"] + ".";
            }
            return 0;
        }
        if (general.coopMode > 0 && general.gameMode.coopNotAllowed > 0)
        {
            cantStartReasonText = dict["menus_cant_start_coop_not_allowed"] + " (" + general.gameMode.name + ") " + dict["menus_different_game_mode_if_coop"] + ".";
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Collects the distinct teamDuringSetup values of networked players who aren't the
    /// dedicated-server host, in order of first appearance. When observersAllowed is 0, team values
    /// of 0 or below are skipped. A null players list gives an empty list.
    /// </summary>
    public List<int> ListOfTeamsWithHumanPlayers(int observersAllowed) // means no need to have all players ready, just have different teams and at least one real human player
    {
        if (general.players == null)
        {
            return new List<int>();
        }
        List<int> allTeamsWithHumanPlayers = new List<int>();
        foreach (Player p in general.players)
        {
            if (p.playerNet != null && p.playerNet.isDedicatedServerHost <= 0)
            {
                if (observersAllowed > 0 || p.teamDuringSetup > 0)
                {
                    if (!allTeamsWithHumanPlayers.Contains(p.teamDuringSetup))
                    {
                        allTeamsWithHumanPlayers.Add(p.teamDuringSetup);
                    }
                }
            }
        }
        return allTeamsWithHumanPlayers;
    }

    public void ShowLeaderBoardsMenu()
    {
        HideAllMenus();
        leaderBoardsMenu.SetActive(true);
        UpdateLeaderBoardDropDown();
        ShowLeaderBoardResults(selectedLeaderBoard, leaderboardResultsText);
    }

    /// <summary>
    /// Keeps the first 50 local entries whose score lies between the leaderboard's minimum and
    /// maximum. The local user's own entry is always kept. The text starts with the stat
    /// description, or the stat name if there is no description. Each line has a rank, the name cut
    /// to 19 characters, and the score. The local user's line is highlighted in color.
    /// </summary>
    public void ShowLeaderBoardResults(LeaderBoardCustom tleaderBoard, Text resultsText, string titleStrng = "")
    {
        if (tleaderBoard == null || !tleaderBoard.leaderboard_initialized || resultsText == null)
        {
            return;
        }
        int resultsAmount = 50;
        int howManyToShow = Mathf.Min(tleaderBoard.leaderBoardLocal.entries.Count, resultsAmount);
        List<LeaderBoardEntryLocal> entriesToShow = new List<LeaderBoardEntryLocal>();
        for (int i = 0; i < howManyToShow; i++)
        {
            LeaderBoardEntryLocal le = tleaderBoard.leaderBoardLocal.entries[i];
            if ((le.score <= tleaderBoard.maxScoreToShow || (ulong)le.steamId == steamManager.mySteamIdUlong) && (le.score >= tleaderBoard.minScoreToShow || (ulong)le.steamId == steamManager.mySteamIdUlong))
            {
                entriesToShow.Add(le);
            }
        }
        string resultText = "";
        if (tleaderBoard.statDescriptionPublic != "")
        {
            resultText += "<color=#" + ColorUtility.ToHtmlStringRGB(Color.white) + ">" + tleaderBoard.statDescriptionPublic + ": </color>\n";
        }
        else if (tleaderBoard.statNamePublic != "")
        {
            resultText += "<color=#" + ColorUtility.ToHtmlStringRGB(Color.white) + ">" + tleaderBoard.statNamePublic + ": </color>\n";
        }
        howManyToShow = Mathf.Min(entriesToShow.Count, resultsAmount);
        for (int i = 0; i < howManyToShow; i++)
        {
            LeaderBoardEntryLocal le = entriesToShow[i];
            string score = le.score.ToString();
            if (tleaderBoard.scoreIsShownWithKMB > 0)
            {
                score = NumbersToKilosMegasBillions(le.score);
            }
            string name = "";
            name = le.name.Substring(0, Mathf.Min(le.name.Length, 19));
            // The shown rank subtracts tooBigScoresCount. For example, rank 5 with 2 too-big
            // scores is shown as "3.".
            string entryText = (le.rank - tleaderBoard.tooBigScoresCount).ToString() + ". " + name + ": " + score + "\n";
            if ((ulong)le.steamId == steamManager.mySteamIdUlong)
            {
                entryText = "<color=#FFFD00>" + entryText + "</color>";
            }
            resultText += entryText;
        }
        if (titleStrng != "") { resultText = "<color=#FFFD00>" + titleStrng + "</color>\n" + resultText; }
        resultsText.text = resultText;
    }

    /// <summary>
    /// Makes up to thingTypes.Count random picks and uses the first thing type that isn't the
    /// default "A thing", has a UI sprite and passes the DLC check. If every pick fails, the
    /// current sprite stays.
    /// </summary>
    public void ChangeCreatureImageRandomly()
    {
        if (creatureImageInMenu == null)
        {
            return;
        }
        for (int t = 0; t < manageContent.thingTypes.Count; t++)
        {
            ThingType tt = manageContent.thingTypes[Mathf.FloorToInt(UnityEngine.Random.Range(0, manageContent.thingTypes.Count - 1))];
            if (tt != null && tt.name != "A thing" && tt.spriteSizeFixedForUI != null && manageContent.CheckThingTypeDLCRequirements(tt) > 0)
            {
                creatureImageInMenu.sprite = tt.spriteSizeFixedForUI;
                return;
            }
        }
    }

    public void ContinueGameAndReturnFromMenu()
    {
        manageMatch.UnPauseIfSingleplayer();
        HideAllMenus();
    }

    public void UpdateLeaderBoardDropDown()
    {
        if (general.steamEnabled > 0)
        {
            if (steamManager.m_bInitialized)
            {
                if (leaderBoardDropdown != null)
                {
                    leaderBoardDropdown.value = selectedLeaderBoard.id;
                    var options = new List<string>();
                    foreach (var le in general.steamManager.leaderboardCustoms)
                    {
                        if (le.visibleToPlayers > 0)
                        {
                            options.Add(le.statNamePublic);
                        }
                    }
                    UpdateDropDownOptions(leaderBoardDropdown, options);
                }
                else
                {
                    if (Application.isEditor)
                    {
                        Debug.LogError("Leaderboarddropdown null, can't update");
                    }
                }
            }
            else
            {
                Debug.Log("UpdateLeaderBoardDropDown: Steam not initialized");
            }
        }
    }

    /// <summary>
    /// Quits any running battle and any overworld game, then clears match and network state before
    /// going back to the lobby list. The order matters because CleanLastGame and ResetNetGame run
    /// after the quits have finished.
    /// </summary>
    public void QuitThisLobbyAndMatchSetup()
    {
        if (general.battleIsOngoing > 0)
        {
            general.QuitBattle(2);
        }
        if (general.gameMode.hasOverWorld > 0)
        {
            general.QuitGame(0);
        }
        general.CleanLastGame();
        net.ResetNetGame();
        general.worldUI.demoEndMenu.SetActive(false);
        newGameRacesMenu.SetActive(false);
        advancedSetupMenu.SetActive(false);
        quitLobbyAsHostConfirmation.SetActive(false);
        HideCreatingServerPopup();
        ShowLobbyList();
        // If no server game is being created, lobby lines not updated within three refresh
        // intervals are removed and the next lobby refresh is brought forward to 0.5 seconds.
        // Otherwise the creating popup stays up and the refresh waits a full interval.
        if (solraniaServerbrowser.isCreatingSolraniaGame <= 0)
        {
            manageLobbyLines.DeleteLinesAndLocalEntriesThatHaveNotBeenUpdated(solraniaServerbrowser.serversLocal, manageLobbyLines.serverLines, manageLobbyLines.updateLobbiesTimerMax * 3f);
            manageLobbyLines.updateLobbiesTimer = 0.5f;
            HideCreatingServerPopup();
        }
        else
        {
            creatingOnServersPopup.SetActive(true);
            manageLobbyLines.updateLobbiesTimer = manageLobbyLines.updateLobbiesTimerMax;
        }
        manageLobbyLines.ResetLobbyFilter();
        general.isMP = 0;
        general.isFindOpponentRanked = 0;
        general.isInMainMenu = 1;
        general.viewID = ViewID.none;
        general.ResetBeforeNextGame();
        silentAutoQuitThisLobbyAndMatchSsetupTimer = -999;

        // In overworld modes, newly unlocked races open the races menu. Failing that, a newly
        // unlocked monster hunt opens the single-player setup. Otherwise the player stays on the
        // lobby list.
        if (general.gameMode.hasOverWorld > 0)
        {
            if (general.manageProgressSaving.unlockedNewRacesSinceLastGameStart > 0)
            {
                SetToSinglePlayerSelections();
                ShowRacesMenu(0);
            }
            else if (general.manageProgressSaving.unlockedNewMonsterHuntSinceLastGameStart > 0)
            {
                SetToSinglePlayerSelections();
                ShowSPMatchSetup();
            }
        }
    }

    public void CancelAllJoiningCreatingLobbiesExceptSolraniaMM()
    {
        nattNetworkManager.CancelAutoJoinSpecificNatMatch();
        nattNetworkManager.CancelAutoCreateNatMatch();
    }

    /// <summary>
    /// Only runs once app initialization is done and the popup is open. The NATT line shows the
    /// attempt count as max minus the attempts value, clamped at 0. For example, max 5 and attempts
    /// 3 show "2 / 5". Once a local player net exists, the line switches to the joined text.
    /// </summary>
    void UpdateJoiningGamePopup()
    {
        if (manageContent.appInitializationDone <= 0 || !joiningLobbyPopup.activeSelf)
        {
            return;
        }
        string text = dict["lobbies_joining_game"] + ":";
        text += "\n" + dict["lobbies_joining_steam"];
        if (nattNetworkManager.natMatchWithDataToJoin != "")
        {
            if (net.myPlayerNet == null)
            {
                text += "\n" + dict["lobbies_joining_natt"] + " " + (nattNetworkManager.autoJoinAttemptsMax - Mathf.Max(0, nattNetworkManager.autoJoinAttempts)).ToString() + " / " + nattNetworkManager.autoJoinAttemptsMax.ToString();
            }
            else
            {
                text += "\n<color=" + dict["lobbies_natt_joined"] + "!</color>";
            }
        }
        joiningLobbyText.text = text;
    }

    /// <summary>
    /// Works like UpdateJoiningGamePopup, but for creating. The NATT line appears only after at
    /// least one create attempt has been counted.
    /// </summary>
    void UpdateCreatingLobbyePopup()
    {
        if (manageContent.appInitializationDone <= 0 || !creatingLobbyPopup.activeSelf)
        {
            return;
        }
        string text = dict["lobbies_creating_game"] + ":";
        text += "\n" + dict["lobbies_creating_steam"];
        if (nattNetworkManager.autoCreateAttempts > 0)
        {
            if (net.myPlayerNet == null)
            {
                text += "\ncreating NATT " + (nattNetworkManager.autoCreateAttemptsMax - Mathf.Max(0, nattNetworkManager.autoCreateAttempts)).ToString() + " / " + nattNetworkManager.autoCreateAttemptsMax.ToString();
            }
            else
            {
                text += "\n<color=NATT created!</color>";
            }
        }
        creatingLobbyText.text = text;
    }

    /// <summary>
    /// Stops if the lobby-line checks reject the entry. Otherwise it activates gameModes[1] before
    /// joining. A lobby with a password opens the prompt and remembers the entry, and pushes the
    /// lobby refresh back a full interval while the prompt is open. A lobby without a password is
    /// joined straight away.
    /// </summary>
    public void CheckToJoinLobby(SteamLobbyListEntryLocal le, Transform tra)
    {
        if (manageLobbyLines.CheckToJoinLobbyAndShowToasts(le, tra) <= 0)
        {
            return;
        }
        general.ActivateGameMode(manageContent.gameModes[1]);
        if (le.password != "")
        {
            Debug.Log("Asking for password entry");
            getPasswordMenu.SetActive(true);
            getPasswordInput.text = "";
            getPasswordInput.ActivateInputField();
            manageLobbyLines.updateLobbiesTimer = manageLobbyLines.updateLobbiesTimerMax;
            lobbyListLocalEntryToAskPasswordFor = le;
        }
        else
        {
            JoinLobbySkipPasswordAndBuildCheck(le);
        }
    }

    /// <summary>
    /// Resets the network game before setting isMP and connecting by the entry's public IP and
    /// port. The join therefore starts from clean network state.
    /// </summary>
    public void JoinLobbySkipPasswordAndBuildCheck(SteamLobbyListEntryLocal le)
    {
        net.ResetNetGame();
        general.isMP = 1;
        general.nattNetworkManager.JoinByIP(le.publicIp, le.port);
        general.lastJoinedServerIsOfficialServer = 1;
    }

    /// <summary>
    /// If no pending entry is remembered, the prompt is closed. A correct password joins the
    /// remembered lobby. A wrong one clears the input and leaves the prompt open for another try.
    /// </summary>
    public void SubmitPasswordToJoinSteamLobby()
    {
        if (lobbyListLocalEntryToAskPasswordFor == null)
        {
            getPasswordMenu.SetActive(false);
            return;
        }
        if (CleanPasswordTextForComparison(getPasswordInput.text) == CleanPasswordTextForComparison(lobbyListLocalEntryToAskPasswordFor.password))
        {
            Debug.Log("Password correct");
            getPasswordMenu.SetActive(false);
            multiStep1Menu.SetActive(true);
            JoinLobbySkipPasswordAndBuildCheck(lobbyListLocalEntryToAskPasswordFor);
        }
        else
        {
            getPasswordInput.text = "";
        }
    }

    /// <summary>
    /// Lowercases the text and strips spaces, so "My Pass" and "mypass" compare equal.
    /// </summary>
    string CleanPasswordTextForComparison(string str)
    {
        str = str.ToLower();
        str = str.Replace(" ", "");
        return str;
    }

    /// <summary>
    /// Wraps text to lines of at most maxWidth characters. It breaks at the last space within the
    /// width, dropping that space, or at an existing newline. With neither, it cuts hard at
    /// maxWidth. For example, "aaa bbb ccc" with width 5 gives "aaa\nbbb\nccc". Strings that are
    /// null return an empty string, and strings that already fit are returned unchanged.
    /// </summary>
    public string StringMaxWidth(string str, int maxWidth)
    {
        if (str == null)
        {
            Debug.Log("String null");
            return "";
        }
        var strLength = str.Length;
        if (strLength <= maxWidth)
        {
            return str;
        }
        int linebreakPos;
        int lastSpacePos;
        // The loop is capped at length + 2 passes. If the cap is reached, an error is logged and
        // the original string is returned.
        int timer = strLength + 2;
        string result = str;
        string returnStr = "";
        while (result.Length > maxWidth)
        {
            timer--;
            if (timer < 0)
            {
                Debug2.LogError("String max widthing error timer < 0. Source and result:\n" + result + "\n" + returnStr);
                return str;
            }
            linebreakPos = result.IndexOf("\n");
            if (linebreakPos > maxWidth || linebreakPos < 0)
            {
                lastSpacePos = result.Substring(0, maxWidth).LastIndexOf(" ");
                if (lastSpacePos < 0)
                {
                    lastSpacePos = maxWidth;
                }
                else
                {
                    result = result.Remove(lastSpacePos, 1);
                }
            }
            else
            {
                lastSpacePos = linebreakPos;
            }
            // A break at position 0 means the rest starts with the newline left over from the
            // previous cut. That newline is dropped because a line break was already appended.
            if (lastSpacePos == 0)
            {
                result = result.Remove(0, 1);
            }
            else
            {
                returnStr += result.Substring(0, lastSpacePos);
                result = result.Remove(0, lastSpacePos);
                if (result.Length > maxWidth)
                {
                    returnStr += "\n";
                }
                else
                {
                    if (result.Substring(0, 1) != "\n")
                    {
                        returnStr += "\n";
                    }
                    returnStr += result;
                }
            }
        }
        return returnStr;
    }

    /// <summary>
    /// Stepping t back after RemoveAt makes the element that moved into slot t get checked too.
    /// </summary>
    public void RemoveNullsFromThingList(List<Thing> tlist)
    { // WARNING: Doesn't work when list being modified at same time
        for (int t = 0; t < tlist.Count; t++)
        {
            if (manageMatch.ThingIsNull(tlist[t]) > 0)
            {
                tlist.RemoveAt(t);
                t--;
            }
        }
    }

    public string SpacedNumber(float nr)
    {
        string nrToImage = nr.ToString();
        int imageNrLength = nrToImage.Length;
        if (imageNrLength > 3)
        {
            nrToImage = nrToImage.Insert(imageNrLength - 3, " ");
        }
        if (imageNrLength > 7)
        {
            nrToImage = nrToImage.Insert(imageNrLength - 7, "");
        }
        return nrToImage;
    }

    /// <summary>
    /// Formats milliseconds as minutes:seconds, padding the seconds to two digits. For example,
    /// 125000 gives "2:05". Minutes are not capped, so 3,600,000 gives "60:00".
    /// </summary>
    public string GetTimeString(int ms)
    {
        int timeSeconds = ms / 1000;
        int timeMinutes = Mathf.FloorToInt(timeSeconds / 60);
        timeSeconds = timeSeconds % 60;
        string timerText = timeMinutes.ToString() + ":";
        if (timeSeconds < 10)
        {
            timerText += "0";
        }
        timerText += timeSeconds.ToString();
        return timerText;
    }

    /// <summary>
    /// Numbers below 100 keep their decimals, and numbers below 1000 are rounded. Larger numbers
    /// get one decimal place and a suffix. For example, 12,345 gives 12.3k and 2,345,678 gives
    /// 2.3M.
    /// </summary>
    public string NumbersToKilosMegasBillions(float n)
    {
        if (n < 100)
        {
            return n.ToString();
        }
        else if (n < 1000)
        {
            return Mathf.RoundToInt(n).ToString();
        }
        else if (n < 1000000)// 1m
        {
            return ((Mathf.RoundToInt(n / 100) / 10f)).ToString() + "k";
        }
        else if (n < 1000000000) // 1b
        {
            return ((Mathf.RoundToInt(n / 100000) / 10f)).ToString() + "M";
        }
        else  // 1b
        {
            return ((Mathf.RoundToInt(n / 1000000 / 100) / 10f)).ToString() + "B";
        }
    }
    /// <summary>
    /// Same ranges as NumbersToKilosMegasBillions, but rounded to whole units. For example, 12,345
    /// gives 12k and 2,600,000 gives 3M.
    /// </summary>
    public string NumbersToKilosMegasBillionsNoDecimal(float n)
    {
        if (n < 100)
        {
            return n.ToString();
        }
        else if (n < 1000)
        {
            return Mathf.RoundToInt(n).ToString();
        }
        else if (n < 1000000)// 1m
        {
            return ((Mathf.RoundToInt(n / 1000))).ToString() + "k";
        }
        else if (n < 1000000000) // 1b
        {
            return ((Mathf.RoundToInt(n / 1000000))).ToString() + "M";
        }
        else  // 1b
        {
            return ((Mathf.RoundToInt(n / 1000000 / 1000))).ToString() + "B";
        }
    }

    /// <summary>
    /// Keeps exact whole numbers up to 9,999 and moves each suffix up by one digit. For example,
    /// 5,432 stays 5432, 12,345 gives 12.3k, and 5,000,000 gives 5000k.
    /// </summary>
    public string NumbersToKilosMegasBillionsMoreAccurate(float n)
    {
        if (n < 100)
        {
            return n.ToString();
        }
        else if (n < 10000)
        {
            return Mathf.RoundToInt(n).ToString();
        }
        else if (n < 10000000)
        {
            return ((Mathf.RoundToInt(n / 100) / 10f)).ToString() + "k";
        }
        else if (n < 10000000000)
        {
            return ((Mathf.RoundToInt(n / 100000) / 10f)).ToString() + "M";
        }
        else
        {
            return ((Mathf.RoundToInt(n / 1000000 / 100) / 10f)).ToString() + "B";
        }
    }

    /// <summary>
    /// Rebuilds the local player's idle list from battle things that still exist and whose orders
    /// are idle. The idle-worker button shows only when that list isn't empty and the phase is
    /// giveOrders.
    /// </summary>
    private void RefreshIdleButton()
    {
        if (general.locallyControlledPlayer == null)
        {
            return;
        }
        general.locallyControlledPlayer.idleThings.Clear();
        foreach (Thing t in general.locallyControlledPlayer.thingsBattle)
        {
            if (manageMatch.ThingNotNull(t) > 0)
            {
                if (t.thingOrders.IsIdle() > 0)
                {
                    general.locallyControlledPlayer.idleThings.Add(t);
                }
            }
        }
        if (general.locallyControlledPlayer.idleThings.Count > 1)
        {
            // Each Sort reorders the whole list. The last sort orders by first passive income, and
            // for a king that income counts as 0, because (1 - isKing) is 0 when isKing is 1.
            general.locallyControlledPlayer.idleThings.Sort((t1, t2) => t1.thingType.orderInIdleList.CompareTo(t2.thingType.orderInIdleList));
            general.locallyControlledPlayer.idleThings.Sort((t1, t2) => t2.isKing.CompareTo(t1.isKing));
            general.locallyControlledPlayer.idleThings.Sort((t1, t2) => t1.lastTurnMining.CompareTo(t2.lastTurnMining));
            general.locallyControlledPlayer.idleThings.Sort((t1, t2) => (t1.thingType.passiveIncomes[0] * (1 - t1.isKing)).CompareTo(t2.thingType.passiveIncomes[0] * (1 - t2.isKing)));
        }
        if (general.locallyControlledPlayer.idleThings.Count > 0 && managePhases.phase == Phase.giveOrders)
        {
            idleWorkerButtonObject.SetActive(true);
            idleWorkerButtonObject.GetComponent<IdleWorkerButton>().Refresh();
        }
        else
        {
            idleWorkerButtonObject.SetActive(false);
        }
    }
}
