/*
 * Runs a per-turn countdown for battles whose length is set from two values the player picks from
 * fixed option lists: a base time and a time per unit. Init must run first because every other
 * method reads the sibling components it fetches. ResetTimer sets the remaining seconds, and
 * Update then counts them down while a battle is ongoing and unpaused. When the count reaches zero
 * in the give-orders phase the turn is ended, and a tick sound plays in the last ten seconds. Each
 * setting change is sent over the network when in multiplayer and the local player has host
 * rights.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManageTimeLimit : MonoBehaviour
{
    public GameObject timeOptionsPanel;
    public GameObject baseTimeOptionPref;
    public GameObject unitTimeOptionPref;
    public Transform baseTimeOptionsParent;
    public Transform unitTimeOptionsParent;
    public Text timerText;
    public int baseTime;
    public int unitTime;
    public int timeLimitEnabled;
    private int defaultBaseTime;
    private int defaultUnitTime;
    public float timeLimitRemaining;
    float lastTimeLimitSoundTick;
    int outOfTimeWarningsShown;
    General general;
    ManageMatch manageMatch;
    Net net;
    ManagePhases managePhases;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    public void Init()
    {
        general = GetComponent<General>();
        manageMatch = GetComponent<ManageMatch>();
        net = GetComponent<Net>();
        managePhases = GetComponent<ManagePhases>();
        manageUI = GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();

        defaultBaseTime = 120;
        defaultUnitTime = 20;
        // Goes through the setter rather than the field so the options panel is hidden once app
        // initialization has finished.
        SetTimeLimitEnabled(0);
        baseTime = defaultBaseTime;
        unitTime = defaultUnitTime;
        // A very large starting value, so the countdown cannot reach zero in any normal session
        // until ResetTimer replaces it with a real turn length.
        timeLimitRemaining = 999999;
    }
    void Update()
    {
        if (timerText)
        {
            if (timeLimitEnabled > 0)
            {
                // timeLimitRemaining is in seconds and GetTimeString is given milliseconds, as in
                // the option labels below; 4.2 seconds becomes 4200.
                timerText.text = manageUI.GetTimeString(Mathf.CeilToInt(timeLimitRemaining * 1000));
            }
            else
            {
                timerText.text = "";
            }
        }

        if (!(timeLimitEnabled > 0))
            return;
        
        // The countdown and ticking only advance while the limit is on, a battle is running and
        // the match is not paused.
        if (!(general.battleIsOngoing > 0 && manageMatch.isPaused <= 0))
            return;

        UpdateAutoEndTurn();
        PlayTickingSoundNearEnd();
    }
    public void SetTimeLimitEnabled(int newValue)
    {
        timeLimitEnabled = newValue;

        if (timeLimitEnabled > 0)
        {
            // The panel is only toggled after app initialization, but the option list is still
            // rebuilt, and RefreshTimeOptions performs its own visibility checks.
            if(general.manageContent.appInitializationDone>0)
            {
                timeOptionsPanel.SetActive(true);
            }
            
            RefreshTimeOptions();
        }
        else
        {
            if (general.manageContent.appInitializationDone > 0)
            {
                timeOptionsPanel.SetActive(false);
            }
        }

        if (general.isMP > 0 && net.myPlayerNet != null && net.LocalPlayerHasHostRightsOrIsServer() > 0)
        {
            net.SendNewSettingsToEveryoneOrToServer();
        }
    }
    /// <summary>
    /// Rebuilds both option button lists, highlighting the buttons that match baseTime and
    /// unitTime. It does nothing if a prefab or parent is unassigned, if the limit is off, or if
    /// the advanced setup menu is hidden.
    /// </summary>
    public void RefreshTimeOptions()
    {
        if (baseTimeOptionPref == null || unitTimeOptionPref == null || baseTimeOptionsParent == null || unitTimeOptionsParent == null)
            return;
        if (timeLimitEnabled <= 0)
            return;
        if (!manageUI.advancedSetupMenu.activeSelf)
            return;

        if (timeLimitEnabled > 0)
        {
            if (timeOptionsPanel != null)
            {
                timeOptionsPanel.SetActive(true);
            }
            else
            {
                return;
            }
        }

        // Clears the old buttons first so repeated refreshes do not pile up duplicate options.
        Clear();

        // Values are in seconds. Zero is offered in both lists, but SetBaseTime and SetUnitTime
        // never leave both at zero.
        int[] baseTimePickables = { 0, 10, 15, 20, 30, 60, 120, 180, 300, 600, 1200, 2400 };
        int[] unitTimePickables = { 0, 1, 2, 3, 5, 10, 15, 20, 30, 60, 120, 240 };

        foreach(int tip in baseTimePickables)
        {
            GameObject go = Instantiate(baseTimeOptionPref, baseTimeOptionsParent);
            if (go != null)
            {
                MainMenuButtons mmb = go.GetComponent<MainMenuButtons>();

                if (mmb != null)
                {
                    mmb.nr = tip;

                    if (mmb.text != null)
                    {
                        mmb.text.text = manageUI.GetTimeString(tip * 1000);

                        if (mmb.nr == baseTime)
                        {
                            mmb.SetActiveVisual();
                        }
                    }
                }
            }
        }
        foreach(int tip in unitTimePickables)
        {
            GameObject go = Instantiate(unitTimeOptionPref, unitTimeOptionsParent);
            if (go != null)
            {
                MainMenuButtons mmb = go.GetComponent<MainMenuButtons>();

                if (mmb != null && mmb.text != null)
                {
                    mmb.nr = tip;
                    mmb.text.text = manageUI.GetTimeString(tip * 1000);

                    if (mmb.nr == unitTime)
                    {
                        mmb.SetActiveVisual();
                    }
                    else
                    {
                        // Unit buttons are explicitly set to passive when not selected, so a
                        // reused look from the prefab cannot show two selections.
                        mmb.SetPassiveVisual();
                    }
                }
            }
        }
    }
    private void Clear()
    {
        foreach (Transform t in baseTimeOptionsParent)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in unitTimeOptionsParent)
        {
            Destroy(t.gameObject);
        }
    }
    /// <summary>
    /// Stores the new base time and broadcasts it. If that leaves both times at zero, the unit time
    /// is forced to 2 seconds. That call does not recurse back, because the base and unit times are
    /// then no longer both zero.
    /// </summary>
    public void SetBaseTime(int newValue)
    {
        baseTime = newValue;
        if (general.isMP > 0 && net.myPlayerNet != null && net.LocalPlayerHasHostRightsOrIsServer() > 0)
        {
            net.SendNewSettingsToEveryoneOrToServer();
        }

        // Example: unitTime 0 and a pick of base 0 lead to SetUnitTime(2), which sends a second
        // settings update, and the buttons are then redrawn.
        if (unitTime == 0 && baseTime == 0)
        {
            SetUnitTime(2);
            RefreshTimeOptions();
        }
    }
    /// <summary>
    /// Mirror of SetBaseTime. If both times become zero, the base time is forced to 10 seconds.
    /// </summary>
    public void SetUnitTime(int newValue)
    {
        unitTime = newValue;
        if (general.isMP > 0 && net.myPlayerNet != null && net.LocalPlayerHasHostRightsOrIsServer() > 0)
        {
            net.SendNewSettingsToEveryoneOrToServer();
        }

        if(unitTime == 0 && baseTime == 0)
        {
            SetBaseTime(10);
            RefreshTimeOptions();
        }
    }
    /// <summary>
    /// Sets the turn length to the base time plus the unit time multiplied by the largest count of
    /// counted pieces held by any undefeated human player. Walls and snake bodies are not counted.
    /// </summary>
    public void ResetTimer()
    {
        if (unitTime == 0 && baseTime == 0)
        {
            SetBaseTime(10);
        }

        // Starts at 1 so at least one unit time is always added, even when no player has counted
        // pieces.
        int maxNrWhite = 1;
        foreach (Player p in general.players)
        {
            if (p != null && p.defeatedThisBattle <= 0 && p.isHumanPlayer > 0)
            {
                int playerNrWhite = 0;
                foreach (Thing th in p.thingsBattle)
                {
                    if (manageMatch.ThingNotNull(th) > 0 && th.thingType.isWall <= 0 && th.thingType.isSnakeBody <= 0)
                    {
                        playerNrWhite++;
                    }
                }
                if (playerNrWhite > maxNrWhite)
                {
                    maxNrWhite = playerNrWhite;
                }
            }
        }

        // Example: base 120 and unit 20, with human players holding 5 and 3 counted pieces, gives
        // 120 + 5 * 20 = 220 seconds.
        timeLimitRemaining = baseTime + maxNrWhite * unitTime;
        // A high value, so the next ten-second stretch ticks again from the start.
        lastTimeLimitSoundTick = 9999;
    }
    private void UpdateAutoEndTurn()
    {
        // The clock is frozen during action phases, so only the order-giving part of a turn uses
        // time.
        if (managePhases.IsActionPhaseOrSubSet() > 0)
            return;

        if (timeLimitRemaining > 0)
        {
            timeLimitRemaining -= Time.deltaTime;
            return;
        }
        else
        {
            if (managePhases.phase == Phase.giveOrders)
            {
                // Runs on every frame where the time is at or below zero in give-orders.
                manageMatch.EndTurn();
                // The out-of-time toast is shown only once, because outOfTimeWarningsShown is
                // never reset in this class.
                if (outOfTimeWarningsShown < 1)
                {
                    outOfTimeWarningsShown++;
                    manageUI.ShowToast(localizationManager.dictionary["other_out_of_time"], Vector3.zero);
                }
            }
        }
    }
    void PlayTickingSoundNearEnd()
    {
        if (timeLimitRemaining <= 10)
        {
            //play tick sound near end (also at 10 sec)
            float newValue = Mathf.Ceil(timeLimitRemaining);
            if (newValue < lastTimeLimitSoundTick && general.battleIsOngoing > 0 && manageMatch.isPaused <= 0)
            {
                lastTimeLimitSoundTick = Mathf.RoundToInt(timeLimitRemaining);
                // No sound when the rounded time is 0 or outside the give-orders phase.
                if(lastTimeLimitSoundTick>0 && general.managePhases.phase == Phase.giveOrders)
                {
                    general.manageSound.PlaySoundOnScreen(general.manageSound.textBubbleSound, 0, 0, 0, 1f);
                }
            }
        }
    }
}
