/*
 * Drives ranked matchmaking against the Solrania matchmaking API and then watches over the lobby
 * it leads to. StartMMCaller opens a request through the StartMM coroutine. OnStatus receives
 * every reply: it either polls again through HandlMM after 1.25 real seconds or, once a result
 * arrives, joins the given server. Update runs UpdateMatchMakingLoop each frame while
 * inProgressOfMM is set. That loop widens the allowed rating deviation with request age, checks
 * lobby members against the matched user list, starts the game as host or leaves a foreign host,
 * restarts matchmaking when not connected, and closes the request once a multi-human battle runs.
 * A shared cooldown, matchMakingActionCoolDown, spaces these actions out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Networking;
using Solrania;
using Debug = UnityEngine.Debug;

public class SolraniaMatchMaking : MonoBehaviour
{
    /// <summary>
    /// Matchmaking IDs from pending replies. Each is added in OnStatus and removed when HandlMM
    /// begins polling it, so the list holds handles whose next poll has not started yet.
    /// </summary>
    public List<string> mmHandles;
    /// <summary>
    /// ID of the most recent pending reply; CloseMM closes this one.
    /// </summary>
    private string lastMMHandle;
    /// <summary>
    /// Base deviation sent as maxdev; CalculateMaxDevFromAge grows its result from this value as
    /// the request ages.
    /// </summary>
    public int maxDeviation;
    public int gamesStartedWithCurrentMatchMaking;
    public int maxDevCalculated;
    /// <summary>
    /// Set to 1 by StartMM and to 0 by CloseMM; while it is above zero, Update runs the matchmaking
    /// loop.
    /// </summary>
    public int inProgressOfMM;
    /// <summary>
    /// Set to 1 while a create/poll chain is outstanding. OnStatus clears it on an error or a found
    /// match, which lets the loop start a new request.
    /// </summary>
    public int inProgressOfMMOneCall;
    /// <summary>
    /// Deviation reached when the last match was found; the loop passes it to StartMMCaller on
    /// restart, so a repeated search starts from that width.
    /// </summary>
    public int lastMaxDevWhenFoundMatch;
    /// <summary>
    /// Reply that carried a result; the loop reads its Users list to validate lobby members.
    /// </summary>
    public MatchMakingStatus lastMatchMakingStatus;
    /// <summary>
    /// Seconds left before the loop may take another lobby action; it counts down by frame time.
    /// </summary>
    public float matchMakingActionCoolDown;
    float matchMakingActionCoolDownMax;
    /// <summary>
    /// Seconds a connected lobby may wait before UpdateAutoQuitMatchSetupTimeout leaves it; reset
    /// to the maximum when a match is found.
    /// </summary>
    public float timerBeforeAutoQuitMatchSetup;
    public float timerBeforeAutoQuitMatchSetupMax;
    /// <summary>
    /// Seconds, accumulated as host, during which all matched users were present and no unmatched
    /// player was found; reset to zero only in CloseMM.
    /// </summary>
    public float timeSpentWithValidStartSituation;
    /// <summary>
    /// Measures the age of the current request; restarted in StartMM.
    /// </summary>
    public Stopwatch requestAgeSW = new Stopwatch();

    /// <summary>
    /// Race selected when matchmaking started, restored when a match is joined.
    /// </summary>
    Race raceForMM;
    General general;
    ManageUI manageUI;
    Net net;
    SolraniaLogin solraniaLogin;
    LocalizationManager localizationManager;

    void Awake()
    {
        // Sibling components are fetched from the same GameObject, so they must live on the same
        // object as this one.
        this.general = this.GetComponent<General>();
        this.manageUI = this.GetComponent<ManageUI>();
        this.solraniaLogin = this.GetComponent<SolraniaLogin>();
        this.localizationManager = this.GetComponent<LocalizationManager>();
        this.net = this.GetComponent<Net>();


        this.lastMMHandle = "";
        this.mmHandles = new List<string>();

        // Defaults: deviation 100, a 1 s action cooldown and a 30 s auto-quit window.
        maxDeviation = 100;
        lastMaxDevWhenFoundMatch = maxDeviation;
        matchMakingActionCoolDownMax = 1f;
        timerBeforeAutoQuitMatchSetupMax = 30;
    }

    void Update()
    {
        UpdateMatchMakingLoop();
    }

    public string GetMMDebugStr()
    {
        string debugStr = "pvprating: " + this.general.steamManager.GetMyPvpRatingOrInitialScore() + "\n";
        debugStr += "maxDev: " + maxDeviation + "\n";
        // Integer division, so age shows in whole seconds.
        debugStr += "age: " + requestAgeSW.ElapsedMilliseconds/1000 + "\n";
        debugStr += "maxDev calculated: " + maxDevCalculated + "\n";
        debugStr += "gamesStartedWithCurrentMatchMaking: " + gamesStartedWithCurrentMatchMaking + "\n";
        debugStr += "inProgressOfMM: " + inProgressOfMM + "\n";
        debugStr += "inProgressOfMMOneCall: " + inProgressOfMMOneCall + "\n";
        debugStr += "\n";

        debugStr += "matchMakingActionCoolDown: " + matchMakingActionCoolDown + "\n";
        debugStr += "timerBeforeAutoQuitMatchSetup: " + timerBeforeAutoQuitMatchSetup + "\n";
        debugStr += "timeSpentWithValidStartSituation: " + timeSpentWithValidStartSituation + "\n";
        debugStr += "\n";

        debugStr += "lastMatchMakingStatus: " + lastMatchMakingStatus + "\n";
        debugStr += "lastMMHandle: " + lastMMHandle + "\n";
        debugStr += " mmHandles (" + mmHandles.Count + ")\n";
        for (int i = 0; i < mmHandles.Count; i++)
        {
            debugStr += "\n" + mmHandles[i];
        }

        return debugStr;
    }

    public void StartMMCaller(int newMaxDev = -1)
    {
        // A negative argument, which is the default, means use maxDeviation.
        if (newMaxDev < 0)    
        {
            newMaxDev = maxDeviation;
        }

        StartCoroutine(StartMM(newMaxDev));
    }

    IEnumerator StartMM(int newMaxDev)
    {
        // Waits until the solrania environment is set, because the API calls below need it.
        while(Solrania.Context.Def.EnvID == "")
        {
            yield return null;
        }

        if (solraniaLogin == null || !solraniaLogin.LoginHasSucceeded)
        {
            yield return null;
        }

        inProgressOfMM = 1;
        inProgressOfMMOneCall = 1;
        raceForMM = this.general.locallySelectedRace;
        gamesStartedWithCurrentMatchMaking = 0;

        var mmInit = new MatchMakingInit(null, "", "", null);

        // The user ID is the Steam ID as a decimal string; the lobby checks later compare it with
        // PlayerNet Steam IDs formatted the same way.
        if (this.general.steamManager && this.general.steamManager.mySteamIdUlong > 0)
        {
            mmInit.User.UserID = this.general.steamManager.mySteamIdUlong + "";
        } else
        {
            Debug2.LogError("StartMM: steammanager: " + this.general.steamManager + " is null or steamid is 0, can't matchmake");
            yield break;
        }

        // rank is the player's PvP rating, maxdev is the allowed deviation, and Compatibility is
        // the build number.
        mmInit.Params["rank"] = new Variant(this.general.steamManager.GetMyPvpRatingOrInitialScore());
        mmInit.Params["maxdev"] = new Variant(newMaxDev);
        mmInit.Compatibility = this.general.buildNumber;
        // Restarts the age clock that CalculateMaxDevFromAge reads each frame.
        requestAgeSW.Reset();
        requestAgeSW.Start();

        // OnStatus handles this reply, and later polls through HandlMM reuse the same handler.
        yield return ApiMatchmaking.Create(mmInit, null).Run(new ApiMatchmaking.CreateDelegate(OnStatus));
    }

    public void CloseCurrentMM()
    {
        StartCoroutine(CloseMM());
    }

    IEnumerator CloseMM()
    {
        // Clearing inProgressOfMM first stops the Update loop at once, before the close call
        // finishes.
        inProgressOfMM = 0;
        inProgressOfMMOneCall = 0;
        maxDevCalculated = 0;
        timeSpentWithValidStartSituation = 0;

        if (Application.isEditor)
        {
            Debug.Log("Starting CloseMM: WILL INVALIDATE mmHandle/ID: " + lastMMHandle);
        }

        // Only lastMMHandle is closed; other entries in mmHandles are left as they are.
        yield return ApiMatchmaking.Close(lastMMHandle, null).Run(new ApiMatchmaking.CloseDelegate(OnClose));
    }

    private void OnClose(string error)
    {
        if (error != null && error != "")
        {
            Debug.Log("close matchmaking: " + error);
        }
        else
        {
            Debug.Log("close success");
        }
    }

    private void OnStatus(MatchMakingStatus result, string error)
    {
        // On any error the chain stops. Clearing the one-call flag lets UpdateMatchMakingLoop
        // start a new request once not connected and the cooldown is over.
        if (error != null || result == null)
        {
            Debug.Log("MatchMakingStatus Error:" + error);
            inProgressOfMMOneCall = 0;
            return;
        }
        
        if (Application.isEditor || general.debugModeCE > 0) {
            Debug.Log("MatchMakingStatus:" + JSONObject.FromObject(result).Print(true));
        }

        // A non-null Result means a match was found; otherwise the reply is still pending.
        if (result.Result != null)
        {
            lastMatchMakingStatus = result;
            
            // Records the deviation at match time for later restarts.
            lastMaxDevWhenFoundMatch = maxDevCalculated;

            if (Application.isEditor)
            {
                Debug.Log("Onstatus: MatchMakingStatus Finished:" + result.Result.Result + " -> " + result.Result.ServerConnect);
            }

            // Any running battle is quit and its lobby left before joining the matched server.
            if (general.battleIsOngoing > 0) {
                general.QuitBattle(2);
                manageUI.QuitThisLobbyAndMatchSetup();
            }

            manageUI.HideAllMenus();
            manageUI.ShowMainMenuBack();
            manageUI.mMConnectingMenu.SetActive(true);
            general.manageSound.PlaySoundOnScreen(general.manageSound.circleGetSound, 0, 0, 0, 1f);
            general.SetGameSettingsToDefaultPvp();
            general.SetAdvancedMatchSettingsToDefault();
            general.mapImporter.SwitchToRandomRankedMap();
            // The race is restored only if it is still selectable in multiplayer.
            if (raceForMM != null && raceForMM.selectableInMultiplayer > 0)
            {
                general.locallySelectedRace = raceForMM;
            }
            general.isMP = 1;
            // ServerConnect is passed as an IP-and-port combo string.
            general.nattNetworkManager.JoinByIPAndPortComboString(result.Result.ServerConnect);
            inProgressOfMMOneCall = 0;
            // A 4 s cooldown (1 s × 4) and the full 30 s auto-quit timer give the join time before
            // the lobby checks act.
            matchMakingActionCoolDown = matchMakingActionCoolDownMax * 4;
            timerBeforeAutoQuitMatchSetup = timerBeforeAutoQuitMatchSetupMax;
            general.isFindOpponentRanked = 1;
            return;
        }


        if (Application.isEditor)
        {
            Debug.Log("MM.OnStatus: result.Result null (" + result.Result + ")");
        }

        // Pending reply: its ID becomes the handle for closing and polling.
        lastMMHandle = result.MatchMakingId;
        if (Application.isEditor) {
            Debug.Log("lastMMHandle = result.MatchMakingId = " + result.MatchMakingId);
        }

        if (!this.mmHandles.Contains(result.MatchMakingId))
        {
            this.mmHandles.Add(result.MatchMakingId);
            if (Application.isEditor)
            {
                Debug.Log("mmHandles.Add: " + result.MatchMakingId);
            }
        }

        // Polling loop: HandlMM waits and calls Update, and that reply returns here.
        StartCoroutine(HandlMM(result.MatchMakingId));
    }

    IEnumerator HandlMM(string handle)
    {
        if (Application.isEditor)
        {
            Debug.Log("HandleMM: " + handle);
        }
        // The handle leaves the list as its poll starts.
        this.mmHandles.Remove(handle);
        // Realtime wait, so polling continues even when timeScale is zero.
        yield return new WaitForSecondsRealtime(1.25f);
        yield return ApiMatchmaking.Update(handle, null).Run(new ApiMatchmaking.UpdateDelegate(OnStatus));
    }

    /// <summary>
    /// Widens the deviation linearly at 2.5 per second of age, capped at 600 s. Example: base 100
    /// and age 40 give 100 + 100 = 200; any age from 600 on gives 100 + 1500 = 1600. The result is
    /// also stored in maxDevCalculated.
    /// </summary>
    public float CalculateMaxDevFromAge(int maxDeviation, float age) {
        int maxTime = 600;
        float rapidness = 2.5f; 
        if (age < maxTime) {
            this.maxDevCalculated = maxDeviation + Mathf.RoundToInt(rapidness * age);
        } else  {
            this.maxDevCalculated = maxDeviation + Mathf.RoundToInt(rapidness * maxTime);
        }
        return this.maxDevCalculated;
    }

    void UpdateMatchMakingLoop()
    {
        // Nothing runs unless a matchmaking session is active.
        if (this.inProgressOfMM <= 0)
        {
            return;
        }

        // ElapsedMilliseconds/1000 is integer division, so the age advances in whole seconds.
        CalculateMaxDevFromAge(this.maxDeviation, this.requestAgeSW.ElapsedMilliseconds/1000);

        // A battle with more than one human player that is not a replay means the match has
        // started, so the request is closed.
        if (general.battleIsOngoing > 0 && general.humanPlayersNr > 1 && general.isWatchingReplay <= 0)
        {
            this.CloseCurrentMM();
            return;
        }

        // While a start countdown runs, the loop does nothing, including cooldown and timeout
        // counting.
        if (net.startingGameCountDown != net.startingGameCountDownOffValue)
        {
            return;
        }

        if (this.matchMakingActionCoolDown > 0)
        {
            this.matchMakingActionCoolDown -= Time.deltaTime;
        }

        UpdateAutoQuitMatchSetupTimeout();

        // Connected to a lobby: validate it against the match. Otherwise consider restarting.
        if (this.net.myPlayerNet != null)
        {
            if (this.net.myPlayerNet.hasHostRights > 0)
            {
                // First pass: every matched user must appear among the PlayerNets, compared as
                // Steam ID strings.
                int allFoundInPlayerNets = 1;
                foreach (MatchmakingUser mmPlayer in this.lastMatchMakingStatus.Result.Users)
                {
                    int foundInPlayerNets = 0;
                    foreach (PlayerNet pN in this.net.playerNets)
                    {
                        if (pN != null)
                        {
                            if (mmPlayer.UserID == (pN.steamIdUlong + ""))
                            {
                                foundInPlayerNets = 1;
                                break;
                            }
                        }
                    }

                    if (foundInPlayerNets <= 0)
                    {
                        if (Application.isEditor)
                        {
                            Debug.Log("Didn't find yet matchmaking user: " + mmPlayer.UserID);
                        }
                        allFoundInPlayerNets = 0;
                        break;
                    }
                }

                // Second pass: any non-host PlayerNet with a nonzero Steam ID that is not in the
                // match list is kicked, and the lobby counts as invalid this frame.
                int matchesExist = 1;
                foreach (PlayerNet pN in this.net.playerNets)
                {
                    if (pN != null && pN != net.hostPlayerNet)
                    {
                        int pNMatched = 0;
                        foreach (MatchmakingUser mmP in this.lastMatchMakingStatus.Result.Users)
                        {
                            if (mmP.UserID == (pN.steamIdUlong + ""))
                            {
                                pNMatched = 1;
                                break;
                            }
                        }
                        if (pNMatched <= 0 && pN.steamIdUlong > 0)
                        {
                            if (Application.isEditor)
                            {
                                Debug.Log("There is a user that is not present in MM: " + pN.steamIdUlong + " kicking");
                            }
                            matchesExist = 0;
                            this.net.myPlayerNet.CallCmdKickPlayer(pN.netId);
                        }
                    }
                }

                if (allFoundInPlayerNets > 0 && matchesExist > 0)
                {
                    // After more than 5 s of valid frames, with the cooldown over, no countdown
                    // and no battle, the host asks to start; the cooldown then limits these
                    // requests to one per second.
                    timeSpentWithValidStartSituation += Time.deltaTime;
                    if (timeSpentWithValidStartSituation > 5f
                    && matchMakingActionCoolDown <= 0 && net.startingGameCountDown == net.startingGameCountDownOffValue && general.battleIsOngoing <= 0)
                    {
                        matchMakingActionCoolDown = matchMakingActionCoolDownMax;
                        net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer(1);
                        return;
                    }
                }
            } else
            {
                // Not host: the first PlayerNet holding host rights with a Steam ID is checked,
                // and if that host is not among the matched users, this client leaves once the
                // cooldown allows.
                ulong hPSteamIdOutsideMM = 0;
                foreach (PlayerNet pN in this.net.playerNets)
                {
                    if (pN != null)
                    {
                        if (pN.hasHostRights > 0 && pN.steamIdUlong > 0)
                        {
                            hPSteamIdOutsideMM = pN.steamIdUlong;
                            int foundAsHp = 0;
                            foreach (MatchmakingUser mmP in this.lastMatchMakingStatus.Result.Users)
                            {
                                if (mmP.UserID == (pN.steamIdUlong + ""))
                                {
                                    foundAsHp = 1;
                                    break;
                                }
                            }

                            if (foundAsHp <= 0 && matchMakingActionCoolDown <= 0)
                            {
                                matchMakingActionCoolDown = matchMakingActionCoolDownMax;
                                manageUI.QuitLobbyOrNotifyOfQuittingAndThenQuit(0);
                                if (Application.isEditor)
                                {
                                    Debug.Log("Quitted match because hostrights playernet with steamid: " + hPSteamIdOutsideMM + " exists but it's not listed in MM");
                                }
                            }
                            break;
                        }
                    }
                }
                
            }
        } else
        {
            // Not connected and no call outstanding: a new request is made with the deviation last
            // used for a found match, at most once per cooldown.
            if (inProgressOfMMOneCall <= 0 && matchMakingActionCoolDown <= 0)
            {
                if (Application.isEditor)
                {
                    Debug.Log("Starting matchmaking call again");
                }
                matchMakingActionCoolDown = matchMakingActionCoolDownMax;
                StartMMCaller(lastMaxDevWhenFoundMatch);
            }
        }
    }

    /// <summary>
    /// Counts down the auto-quit timer while connected and matchmaking, skipping frames with a
    /// multi-human battle or a start countdown.
    /// </summary>
    void UpdateAutoQuitMatchSetupTimeout()
    {
        if (net.myPlayerNet == null || this.inProgressOfMM <= 0)
        {
            return;
        }

        if (general.battleIsOngoing > 0 && general.humanPlayersNr > 1) {
            return;
        }

        if (net.startingGameCountDown != net.startingGameCountDownOffValue)
        {
            return;
        }

        // While time is left, the timer keeps counting; only an expired timer reaches the quit
        // below.
        if (this.timerBeforeAutoQuitMatchSetup > 0) 
        {
            this.timerBeforeAutoQuitMatchSetup -= Time.deltaTime;
            return;
        }

        // The cooldown is set together with the quit, so the quit repeats at most once per second.
        if (matchMakingActionCoolDown <= 0)
        {
            matchMakingActionCoolDown = matchMakingActionCoolDownMax;
            manageUI.QuitLobbyOrNotifyOfQuittingAndThenQuit(0);
            manageUI.ShowToast(this.localizationManager.dictionary["server_host_has_left"], Vector3.zero, 0f);
            if (Application.isEditor)
            {
                Debug.Log("Quitted match because other players did not join before timeout.");
            }
        }
    }
}

/// <summary>
/// Serializable container for a server's ID, client address, compatibility string, current and
/// maximum user counts, and parameters.
/// </summary>
[Serializable]
public class SolraniaServer
{
    public string ID = "";
    public string ClientAddr = "";
    public string Compatibility = "";
    public int UsersCur = 0;
    public int UsersMax = 0;
    public Dictionary<string, Variant> Params = new Dictionary<string, Variant>();
}
