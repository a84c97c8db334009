/*
 * Keeps the battle's event list and shows it in a scrollable menu. Game code calls the Add methods
 * as events happen; each builds a BattleLogEntry, appends it through AddEntry, which caps the list
 * length, and then fills its fields. Showing the log destroys the old rows, picks the newest
 * entries, optionally filtered to one thing, and instantiates one BattleLogEntryUIItem per entry.
 * Init must run before Update or NewBattle, since both use the General reference it caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// script that manages logging of the battle events
/// </summary>
public class BattleLogManager : MonoBehaviour
{
    public GameObject battleLogMenu, battleLogUIItemprefab;
    public List<BattleLogEntry> battleLogEntries = new List<BattleLogEntry>();

    public Transform battleLogContent;
    public Scrollbar scrollBar;

    public int logMaxLength, showMaxLength;

    public ToolTipShower fullLogtoolTipShower;

    private General general;
    private LocalizationManager localizationManager;

    public void Init()
    {
        general = GetComponent<General>();
        localizationManager = general.localizationManager;
        // The stored list is capped near 1000 entries (see AddEntry), but at most 200 are turned
        // into rows at a time.
        logMaxLength = 1000;
        showMaxLength = 200;
    }

    private void Update()
    {
        // The hotkey toggles the log only in the battle view, outside the main menu and while no
        // chat is being typed.
        if ((general.viewID == ViewID.battle) && general.isInMainMenu <= 0 && general.manageChat.IsTypingChat() <= 0)
        {
            // Opening needs every other menu to be closed, but the log can always be closed while
            // it is showing.
            if (general.manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0 || battleLogMenu.activeSelf)
            {
                if (Input.GetKeyDown(general.manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "show_battle_log")))
                {
                    if (!battleLogMenu.activeSelf)
                    {
                        ShowFullBattleLog();
                    }
                    else
                    {
                        HideBattleLog();
                    }
                }
            }
        }
        
    }


    public void NewBattle()
    {
        // Drops the previous battle's entries and refreshes the tooltip so it names the current
        // hotkey.
        battleLogEntries.Clear();

        if (fullLogtoolTipShower)
        {
            string tip = localizationManager.dictionary["menus_tooltip_battle_log"] + ". " + localizationManager.RTags1(localizationManager.dictionary["hotkeys_hotkey_for_scene_button"], general.manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.mainMenu, "show_battle_log").ToString());
            fullLogtoolTipShower.tipText = tip;
        }
    }


    public void ShowFullBattleLog()
    {
        ShowBattleLog(null);
    }

    private void ShowBattleLog(Thing filterThing)
    {
        battleLogMenu.SetActive(true);

        foreach (Transform t in battleLogContent)
        {
            // Destroy takes effect at the end of the frame, so the height below is computed from a
            // counter, not from the child count.
            Destroy(t.gameObject);
        }

        int filterByThing = 1;
        if (filterThing == null)
        {
            filterByThing = 0;
        }

        List<BattleLogEntry> showLog = new List<BattleLogEntry>();
        int lim = showMaxLength;
        for (int i = battleLogEntries.Count-1; i >= 0; i--)
        {
            BattleLogEntry b = battleLogEntries[i];

            // Round markers pass the filter, so a filtered view still shows where each round
            // started.
            if (filterByThing == 0 || b.battleLogEntryType == BattleLogEntryType.newRound || b.actingThing == filterThing || b.targetThing == filterThing)
            {
                // Walking back from the newest entry and inserting at the front keeps the rows in
                // chronological order; with a limit of 200 and 500 matching entries, only the
                // latest 200 are kept.
                showLog.Insert(0, b);
                lim--;
                if (lim <= 0)
                {
                    break;
                }
            }
        }

        int shownLogCounter = 0;
        foreach (BattleLogEntry b in showLog)
        {
            GameObject battleLogUIItemprefabInst = Instantiate(battleLogUIItemprefab, battleLogContent);
            BattleLogEntryUIItem battleLogEntryUIItem = battleLogUIItemprefabInst.GetComponent<BattleLogEntryUIItem>();
            battleLogEntryUIItem.Init(b, general);
            shownLogCounter++;
        }

        RectTransform battleLogContentRect = battleLogContent.GetComponent<RectTransform>();

        // Sizes the content at 40 units per row, so 200 rows give a height of 8000.
        battleLogContentRect.sizeDelta = new Vector2(0, shownLogCounter * 40);

        scrollBar.value = 0;
    }

    public void ShowBattleLogWithSelectedThingFilter()
    {
        // Filters by the first locally selected thing, matching entries by reference to their
        // acting or target thing.
        Thing t = general.manageSelection.GetFirstLocallySelectedThing();
        if (t == null)
        {
            Debug.LogError("ShowBattleLogWithSelectedThingFilter: thing null");
            return;
        }

        ShowBattleLog(t);
    }

    public void HideBattleLog()
    {
        foreach (Transform t in battleLogContent)
        {
            Destroy(t.gameObject);
        }

        battleLogMenu.SetActive(false);
    }

    public void AddMeleeAttackEntry(Thing t1, Thing t2, long amount)
    {
        BattleLogEntry battleLogEntry = new BattleLogEntry(BattleLogEntryType.meleeAttack);
        // The entry is appended before its fields are set; this works because the list holds the
        // same object that is filled in afterwards.
        AddEntry(battleLogEntry);
        battleLogEntry.AddActingThing(t1);
        battleLogEntry.AddTargetThing(t2);
        battleLogEntry.amount = amount;
    }

    public void AddThingWasKilledEntry(Thing killingThing, Player killingPlayer, Thing dyingThing)
    {
        BattleLogEntry battleLogEntry = new BattleLogEntry(BattleLogEntryType.thingWasKilled);
        AddEntry(battleLogEntry);
        battleLogEntry.AddActingThing(killingThing);
        // AddActingThing takes the owner from the killer itself, so the separate player is only
        // stored when there is no killing thing.
        if (killingThing == null)
        {
            battleLogEntry.actingThingPlayer = killingPlayer;
        }
        battleLogEntry.AddTargetThing(dyingThing);
    }

    public void AddNewRoundEntry()
    {
        BattleLogEntry battleLogEntry = new BattleLogEntry(BattleLogEntryType.newRound);
        AddEntry(battleLogEntry);
        // The round number is the network's current lock-step id.
        battleLogEntry.amount = general.net.currentLockStepId;
    }

    public void AddGainedAbilityEffectEntry(Thing castingThing, Thing targetThing, Ability ability)
    {
        BattleLogEntry battleLogEntry = new BattleLogEntry(BattleLogEntryType.abilityFromXHitY);
        AddEntry(battleLogEntry);
        battleLogEntry.AddActingThing(castingThing);
        battleLogEntry.AddTargetThing(targetThing);
        battleLogEntry.ability = ability;
    }

    public void AddCreateThingEntry(Thing actingThing)
    {
        BattleLogEntry battleLogEntry = new BattleLogEntry(BattleLogEntryType.thingCreate);
        AddEntry(battleLogEntry);
        battleLogEntry.AddActingThing(actingThing);
    }

    public void AddDealDamageOverTimeEntry(Thing castingThing, Thing targetThing, long amount, Ability ability)
    {
        BattleLogEntry battleLogEntry = new BattleLogEntry(BattleLogEntryType.damageOverTime);
        AddEntry(battleLogEntry);
        battleLogEntry.AddActingThing(castingThing);
        battleLogEntry.AddTargetThing(targetThing);
        battleLogEntry.amount = amount;
        battleLogEntry.ability = ability;
    }

    private void AddEntry(BattleLogEntry b)
    {
        // Removes the oldest entry only once the count exceeds the cap, so with a cap of 1000 the
        // list settles at 1001: at 1001 one is removed and the new entry brings it back to 1001.
        if (battleLogEntries.Count > logMaxLength)
        {
            if (battleLogEntries.Count > 0)
            {
                battleLogEntries.RemoveAt(0);
            }
        }
        battleLogEntries.Add(b);
    }
}
