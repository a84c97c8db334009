/*
 * Holds per-player stats records and runs the stats menu for battle and world view. StatRecorder
 * keeps live references during a game. StatRecorderData holds the same counters keyed by player
 * and thing type IDs, so it can be serialized. StatsManager opens the menu from a hotkey or a
 * button, fills it with the selected player's stats, and maps between player IDs and entries of a
 * dropdown that leaves out dedicated server hosts. Init must run before Update, because General is
 * assigned there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class StatRecorder//This one is the temporary one, see statrecorderdata
{
    public Player player;
    public ThingType thingType;//could be null for game-wide stats
    public int survivedUntilGameEnd;
    public int kills;
    public int resourcesEarnedEver;
    public long healedAmount;//for cp share stats, total attack
    public int thingsSpawnedCount;
    public int abilitiesCast;

    public StatRecorder (Player player, ThingType thingType)
    {
        this.player = player;
        this.thingType = thingType;
    }
}

[System.Serializable]
public class StatRecorderData//Important: always have the same order!!
{
    public int playerId;
    public int thingTypeId;
    public int survivedUntilGameEnd;
    public int kills;
    public int resourcesEarnedEver;
    public long healedAmount;//for cp share stats, total attack
    public int thingsSpawnedCount;
    public int abilitiesCast;

    public StatRecorderData (int playerId, int thingTypeId)
    {//0 means world statrecorder
        this.playerId = playerId;
        this.thingTypeId = thingTypeId;
    }
}

public class StatsManager : MonoBehaviour
{
    public GameObject battleStatsMenu;
    public Text statsTitle;
    public Text battleStatsText;
    public GameObject playerDropDownObject;
    public Dropdown battleStatsPlayerDropDown;
    public Dropdown gameEndStatsDropDown;
    public Player selectedPlayer;
    private General general;
    private ManageUI manageUI;
    private LocalizationManager localizationManager;

    public void Init ()
    {
        general = GetComponent<General> ();
        manageUI = GetComponent<ManageUI> ();
        localizationManager = GetComponent<LocalizationManager> ();
    }

    /// <summary>
    /// The hotkey opens the menu only outside the main menu, in battle or world view, while chat is
    /// not being typed and no in-game or world menu is open.
    /// </summary>
    void Update ()
    {
        if (general.isInMainMenu > 0) {
            return;
        }
        if (general.viewID == ViewID.battle || general.viewID == ViewID.world) {
            if (general.manageChat.IsTypingChat () <= 0) {
                if (Input.GetKeyDown (general.manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.mainMenu, "show_battle_stats")) && 
                    manageUI.AnyInGameMenuOrWorldMenuIsOpen () <= 0) {
                    ShowBattleOrWorldStatsMenu ();
                }
            }
        }
    }

    public void NewBattle ()
    {
        // Each new battle starts with the local player selected.
        selectedPlayer = general.locallyControlledPlayer;
    }

    /// <summary>
    /// Falls back to the locally controlled player when none is selected. Battle view shows battle
    /// stats and world view shows world stats. Missing stats are logged, and the menu stays closed.
    /// </summary>
    public void ShowBattleOrWorldStatsMenu ()
    {
        if (general.viewID != ViewID.battle && general.viewID != ViewID.world) {
            Debug.LogError ("Can't view stats here. Viewid = " + general.viewID);
            return;
        }
        if (selectedPlayer == null && general.locallyControlledPlayer != null) {
            SetGameEndStatsPlayer (general.locallyControlledPlayer);
        }
        if (selectedPlayer != null) {
            if (general.viewID == ViewID.battle) {
                if (selectedPlayer.battleStats != null) {
                    battleStatsMenu.SetActive (true);
                    RefreshBattleStatsContent ();
                } else {
                    Debug.LogError ("battle stats null for gameEndStatsPlayer " + selectedPlayer.id + " " + selectedPlayer.name);
                }
            } else {
                if (selectedPlayer.worldStats != null) {
                    battleStatsMenu.SetActive (true);
                    RefreshWorldStatsContent ();
                } else {
                    Debug.LogError ("world stats null for gameEndStatsPlayer " + selectedPlayer.id + " " + selectedPlayer.name);
                }
            }
        } else {
            Debug.LogError ("manageworldstats: gameendstatsplayer null");
        }
    }
    /// <summary>
    /// Makes the same checks as above, but shows battle stats in world view too.
    /// </summary>
    public void ShowBattleStats ()
    {
        if (general.viewID != ViewID.battle && general.viewID != ViewID.world) {
            Debug.LogError ("Can't view stats here. Viewid = " + general.viewID);
            return;
        }
        if (selectedPlayer == null && general.locallyControlledPlayer != null) {
            SetGameEndStatsPlayer (general.locallyControlledPlayer);
        }
        if (selectedPlayer != null) {
            if (selectedPlayer.battleStats != null) {
                battleStatsMenu.SetActive (true);
                RefreshBattleStatsContent ();
            } else {
                Debug.LogError ("battle stats null for gameEndStatsPlayer " + selectedPlayer.id + " " + selectedPlayer.name);
            }
        } else {
            Debug.LogError ("manageworldstats: gameendstatsplayer null");
        }
    }

    /// <summary>
    /// Rebuilds the dropdown from every player that is not a dedicated server host. AI players get
    /// a localized suffix, and each name is wrapped in a rich-text colour tag.
    /// SetValueWithoutNotify selects the player without firing onValueChanged listeners.
    /// </summary>
    private void RefreshBattleStatsContent ()
    {
        if (selectedPlayer == null) {
            return;
        }
        playerDropDownObject.SetActive (true);

        List<string> dropDownOptions = new List<string> ();
        foreach (var player in general.players) {
            if (player.playerNet == null || player.playerNet.isDedicatedServerHost <= 0) {
                string nameStr = player.name;
                if (player.isHumanPlayer <= 0) {
                    nameStr += " (" + localizationManager.dictionary ["game_end_stats_ai"] + ")";
                }
                nameStr = "<color=#" + player.colorScheme.hex + "> " + nameStr + "</color>";
                dropDownOptions.Add (nameStr);
            }
        }
        manageUI.UpdateDropDownOptions (battleStatsPlayerDropDown, dropDownOptions, 1);

        battleStatsPlayerDropDown.SetValueWithoutNotify (PlayerIndexInDropdownOptions (selectedPlayer.id, battleStatsPlayerDropDown));
        statsTitle.text = localizationManager.dictionary ["game_end_stats_title_battle"];
        battleStatsText.text = selectedPlayer.battleStats.GetStatsString (general, 1);
    }

    /// <summary>
    /// World stats offer no player choice, so the dropdown is hidden.
    /// </summary>
    private void RefreshWorldStatsContent ()
    {
        playerDropDownObject.SetActive (false);
        statsTitle.text = localizationManager.dictionary ["game_end_stats_title_world"];
        battleStatsText.text = selectedPlayer.worldStats.GetStatsString (general);
    }

    public void HideBattleStatsMenu ()
    {
        battleStatsMenu.SetActive (false);
    }

    public void SetGameEndStatsPlayer (Player player)
    {
        if (player != null) {
            selectedPlayer = player;
        } else {
            Debug2.LogError ("Setgameendstatsplayer: player null");
        }
    }

    public void ChangePlayerFromDropdown (Dropdown dropdown)
    {
        if (general.players == null) {
            Debug2.LogError ("ChangeSelectedGameEndStatsPlayer: Players = null");
            return;
        }
        Player newPlayer = null;
        int i;
        // With a dedicated server, entries at or after firstPlayerIdThatsHumanOrAI are shifted by
        // one to step over the omitted host. For example, if that ID is 2, entry 2 selects player
        // 3. The index is then clamped into the player list, and any open stats view is refreshed.
        if (GetHasDediServer () <= 0 || dropdown.value < general.firstPlayerIdThatsHumanOrAI) {
            i = Mathf.Clamp (dropdown.value, 0, general.players.Count - 1);
        } else {
            i = Mathf.Clamp (dropdown.value + 1, 0, general.players.Count - 1);
        }
     
        if (i >= 0) {
            newPlayer = general.players [i];
        } else {
            Debug2.LogError ("Battlestats: ChangeSelectedGameEndStatsPlayer: i = " + i + " out of range");
            newPlayer = general.players [0];
        }
        SetGameEndStatsPlayer (newPlayer);
        if (battleStatsMenu.activeSelf) {
            RefreshBattleStatsContent ();
        }

        if (manageUI.statsMenu.activeSelf) {
            manageUI.ShowStatsMenuContentAfterNonOverworldGame ();
        }
    }

    /// <summary>
    /// Reverses the mapping used by ChangePlayerFromDropdown. With a dedicated server and
    /// firstPlayerIdThatsHumanOrAI at 2, player 3 maps to entry 2. The result is clamped to the
    /// option count.
    /// </summary>
    private int PlayerIndexInDropdownOptions (int playerId, Dropdown d)
    {
        int i = 0;
        if (GetHasDediServer () <= 0) {//Quickmatch AI game, dropdown value as shown in game end screen
            i = Mathf.Clamp (playerId, 0, d.options.Count - 1);
        } else {//If dedi server, AI and players don't exist simultaneously, so the dropdown only shows one of those options
            if (playerId >= general.firstPlayerIdThatsHumanOrAI) {
                i = Mathf.Clamp (playerId - 1, 0, d.options.Count - 1);
            } else {
                i = Mathf.Clamp (playerId, 0, d.options.Count - 1);
            }
        }
        return i;
    }

    /// <summary>
    /// Advances lastRecordedLockStepId by one for each player with battle stats. Null players are
    /// skipped.
    /// </summary>
    public void IncreaseRoundNumber ()
    {
        foreach (var player in general.players) {
            if (player != null && player.battleStats != null) {
                player.battleStats.lastRecordedLockStepId++;
            }
        }   
    }

    /// <summary>
    /// Returns 1 if any player is a dedicated server host. Returns 0 if none is, or if the player
    /// list is null.
    /// </summary>
    public int GetHasDediServer ()
    {
        if (general.players == null) {
            return 0;
        }
        foreach (var player in general.players) {
            if (player.playerNet != null && player.playerNet.isDedicatedServerHost > 0) {
                return 1;
            }
        }
        return 0;
    }
}
