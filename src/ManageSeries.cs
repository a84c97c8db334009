using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManageSeries : MonoBehaviour
{
    public int autoStartAsServer;
    public int currentMatch; // 1, 2, 3...
    private int currentMatchCompleted; // The match may be completed by a win or draw, we need to prevent it triggering multiple times
    public int winsRequired;
    public int defaultWinsRequired;
    public float timer; // For making sure last player successfully exits, etc
    public float timerMax;

    General general;
    ManageMatch manageMatch;
    Net net;
    ManageUI manageUI;
    LocalizationManager localizationManager;

    public GameObject seriesWinsOptionPrefab;
    public Transform seriesWinsOptionsParent;

    public GameObject poinstPanel;
    public Text pointsTitle;
    public GameObject pointsPlayerPrefab;
    public Transform pointsContent; // The transform where to instantiate each player score listing to, content should align top left, grow downward, have a vertical layout group (basically copy MP join list setup)


    public void Init()
    {
        general = GetComponent<General>();
        manageMatch = GetComponent<ManageMatch>();
        net = GetComponent<Net>();
        manageUI = GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();
        // Against AI the series lasts a single match.
        defaultWinsRequired = 1; // Default vs AI
        HidePointsPanel();
    }

    void Update()
    {
        // Get status by series wins required, and autostart as server
        if (general == null || general.players == null || winsRequired <= 1)
        {
            return;
        }

        // Once any player reaches winsRequired, nothing restarts automatically.
        if (SeriesHasEnded() > 0)
        {
            return;
        }

        if (autoStartAsServer > 0)
        {
            // The restart check runs once every timerMax seconds instead of every frame.
            if (timer > 0)
            {
                timer -= Time.deltaTime;
                return;
            }

            timer = timerMax;

            // A start request is sent only when no battle is running, the start countdown is off,
            // and the local player holds host rights.
            if (general.battleIsOngoing <= 0 && net.startingGameCountDown == net.startingGameCountDownOffValue && net.LocalPlayerHasHostRightsOrIsServer() > 0)
            {
                net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer(1);
            }
        }
    }

    int SeriesHasEnded()
    {
        foreach (PlayerNet playerNet in net.playerNets)
        {
            // A required win count of 0 or less can never end the series, because a player must
            // have more than 0 points to count.
            if (playerNet != null && playerNet.seriesPointsTotal > 0)
            {
                if (playerNet.seriesPointsTotal >= winsRequired)
                {
                    return 1;
                }
            }
        }

        return 0;
    }

    public void ClearSeries()
    {
        currentMatch = 1;
        autoStartAsServer = 0;
        currentMatchCompleted = 0;

        // net or its list can be missing after quitting to the intro. Null entries inside the list
        // are skipped here.
        if (net != null && net.playerNets != null) // In case of quitting to intro
        {
            foreach (PlayerNet playerNet in net.playerNets)
            {
                if (playerNet == null)
                {
                    continue;
                }
                playerNet.seriesPointsTotal = 0;
                playerNet.seriesPointsLastGame = 0;
            }
        }

        HidePointsPanel();
    }

    public void HidePointsPanel()
    {
        poinstPanel.SetActive(false);
    }

    public void StartBattleinSeries()
    {
        currentMatchCompleted = 0;
        // Only the host or server turns on auto-restart. The completed flag is still reset on
        // every peer.
        if (net.LocalPlayerHasHostRightsOrIsServer() <= 0)
        {
            return;
        }

        if (autoStartAsServer <= 0)
        {
            autoStartAsServer = 1;
        }
    }

    public void CompleteMatchInMultipleMatches()
    {
        // A match can be completed by both a win and a draw, so this guard makes sure points are
        // awarded only once per match. StartBattleinSeries resets it.
        if (currentMatchCompleted > 0)
        {
            return;
        }

        currentMatchCompleted = 1;
        // A series of one match needs no points, so the state is just reset.
        if (winsRequired <= 1)
        {
            ClearSeries();
            return;
        }

        if (net.playerNets != null)
        {
            foreach (PlayerNet playerNet in net.playerNets)
            {
                if (playerNet != null)
                {
                    Player player = net.PlayerFromPlayerNet(playerNet);
                    if (player != null)
                    {
                        int newPoints = 0;

                        // Points are given if no one defeated your player, possibly you did it,
                        // or your player defeated someone else as well,
                        // or only if your player wasn't defeated
                        if (player.defeatedThisBattle <= 0)
                        {
                            // No one was defeated
                            newPoints = general.GetActivePlayersCountAtMatchStart() - 1; // Note that number of players is not same as players defeated so we can't simply remove that amount from players count.
                        }
                        else
                        {
                            // Your player defeated at least one, how many alove players after defeats - how many defeats - itself (1) = newpoints
                            newPoints = general.GetActivePlayersCountAtMatchStart() - player.alivePlayersAfterDefeated - 1;
                        }

                        playerNet.seriesPointsTotal += newPoints;
                        playerNet.seriesPointsLastGame = newPoints;

                        Debug.Log(playerNet.netId.ToString() + ". " + playerNet.name + ": gets " + newPoints + " total: " + playerNet.seriesPointsTotal + " defeated: " + player.defeatedThisBattle);
                    }
                    else
                    {
                        Debug.LogError("Can't reward series points to playernet: " + playerNet.netId.ToString() + " " + playerNet.name + " can't find player");
                    }
                }
            }
        }

        // ClearSeries runs only when the series has ended, so the panel is not shown on the final
        // match.
        if (SeriesHasEnded() <= 0)
        {
            currentMatch++;
            manageUI.FromStatsToMPSetup();

            // Note that the server will now wait for client to load a new battle and initliaze it
            // It will take at least 0.1 seconds after this
            // But really short time 0.01 is needed I think so that it really happens after the next loading starts
            // And the actors have been spawned
            timer = 0.01f; // To restart if conditions are met
            Debug.Log("Match done, currentmatch = " + currentMatch);

            ShowSeriesPointsPanel();
        }
        else
        {
            Debug.Log("Completed series");
            ClearSeries();
        }
    }

    public string GetMultipleMatchesString()
    {
        string debugMessage = "";
        debugMessage += "\nCurrent: " + currentMatch + " WinsRequired: " + winsRequired;
        debugMessage += "\nAutostartAsServer: " + autoStartAsServer;

        if (net.playerNets != null)
        {
            foreach (PlayerNet playerNet in net.playerNets)
            {
                if (playerNet != null)
                {
                    debugMessage += "\n" + playerNet.netId.ToString() + ". " + playerNet.selectedName + " points: " + playerNet.seriesPointsTotal.ToString();
                }
            }
        }

        return debugMessage;
    }

    public void RefreshSeriesWinsOptions()
    {
        if (seriesWinsOptionsParent == null)
        {
            return;
        }

        foreach (Transform child in seriesWinsOptionsParent)
        {
            Destroy(child.gameObject);
        }

        // Only 1 is offered, so this menu never selects a multi-match series.
        int[] possibleValues = { 1 };

        for (int i = 0; i < possibleValues.Length; i++)
        {
            // Note that this is extendable to C: 1, 3, 5, 7: C2: 2, 4, 6, 8: C4: 1, 2, 3, 4, etc
            MainMenuButtons mainMenuButtons = Instantiate(seriesWinsOptionPrefab, seriesWinsOptionsParent).GetComponent<MainMenuButtons>();
            if (mainMenuButtons != null)
            {
                mainMenuButtons.nr = possibleValues[i];
                if (mainMenuButtons.text != null)
                {
                    mainMenuButtons.text.text = mainMenuButtons.nr + "";
                    // textShadow is used only when text is set, so the prefab must have both.
                    mainMenuButtons.textShadow.text = mainMenuButtons.text.text;

                    // If currently used, make active
                    if (mainMenuButtons.nr == winsRequired)
                    {
                        mainMenuButtons.SetActiveVisual();
                    }
                }
            }
        }
    }

    public void SetSeriesWinsCount(int newCount)
    {
        winsRequired = newCount;

        // Only host needs to, and this test also locks it for non host clients
        if (general.isMP > 0 && net.myPlayerNet != null && net.LocalPlayerHasHostRightsOrIsServer() > 0)
        {
            net.SendNewSettingsToEveryoneOrToServer();
        }
    }

    void ShowSeriesPointsPanel()
    {
        poinstPanel.SetActive(true);

        foreach (Transform child in pointsContent)
        {
            Destroy(child.gameObject);
        }

        pointsTitle.text = localizationManager.dictionary["menus_series_title_score"] + " (" + localizationManager.RTags1(localizationManager.dictionary["menus_series_title_points_to_win"], winsRequired + "") + ")";

        // Create a list of just active players
        // Must be a new list since manageLevels shuffles the order
        List<PlayerNet> playerNets = new List<PlayerNet>(net.playerNets);
        playerNets.RemoveAll(p => p == null);

        if (playerNets.Count > 0)
        {
            int playersListed = 0;

            // Sort by seriesPointsTotal
            playerNets.Sort(delegate (PlayerNet s1, PlayerNet s2) { return s2.seriesPointsTotal.CompareTo(s1.seriesPointsTotal); });

            foreach (PlayerNet playerNet in playerNets)
            {
                if (playerNet != null)
                {
                    SeriesPointsPlayer seriesPointsPlayer = Instantiate(pointsPlayerPrefab, pointsContent).GetComponent<SeriesPointsPlayer>();
                    seriesPointsPlayer.Init(playerNet);
                    playersListed++;
                }
            }

            // Fix content height based on how many cards we have
            // Use -3 since 3 show with content height 0
            pointsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (playersListed - 3) * 70);
        }
    }

    public void HideSeriesPointsPanel()
    {
        poinstPanel.SetActive(false);
    }
}
