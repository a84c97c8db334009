/*
 * Publishes key/value metadata on the current Steam lobby, rewrites it until Steam reads it back
 * unchanged, and reads that metadata back into SteamLobbyListEntryLocal entries for the lobby
 * list. StartSettingLobbyData records the wanted value in a pending dictionary, writes it once and
 * opens a retry window. Update then compares every pending key with GetLobbyData about once a
 * second and rewrites any that differ. The window ends either with the dictionary cleared when all
 * keys match or with an error log when the attempts run out. SteamLobbyListEntryLocal also
 * supplies integer keys for sorting lobbies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SteamLobbyData : MonoBehaviour
{
    /// <summary>
    /// Metadata keys. The same field is used for writing in StartSettingLobbyData and for reading
    /// in UpdateLobbyLocalFromSteamLobbyList, so clients that use different values for a key won't
    /// see each other's data.
    /// </summary>
    public string nameKey = "na";
    public string matchIsOngoingKey = "og";
    public string buildNumberKey = "v";
    public string passwordKey = "pw";
    public string pvpRatingForThisLobbyKey = "elo";
    public string regionKey = "re";
    public string playersCurrentKey = "pc";
    public string portKey = "po";
    public string coopKey = "co";

    /// <summary>
    /// Pending writes, holding the latest value per key. Entries stay until every key matches or
    /// CancelAllLobbyDataSetting runs; they are not cleared when a window fails.
    /// </summary>
    private Dictionary<string, string> setThisDataToSteamLobby = new Dictionary<string, string>();
    private float lobbyDataSetTimer = 0;
    private float lobbyDataSetTimerMax = 0;
    /// <summary>
    /// Attempts left in the current window: above 0 means still checking, 0 means the window ended
    /// in failure, and -1 means done or cancelled. Update only does anything while it is above 0.
    /// </summary>
    public int lobbyDataSettingAttempts;
    public int lobbyDataSettingAttemptsMax;


    private General general;
    private Net net;
    private SteamLobbyManager steamLobbyManager;
    private SteamManager steamManager;

    public void Init()
    {
        general = GetComponent<General>();
        net = GetComponent<Net>();
        steamLobbyManager = GetComponent<SteamLobbyManager>();
        GameObject obj = GameObject.Find("SteamManager");
        if (obj != null)
        {
            steamManager = obj.GetComponent<SteamManager>();
        }

        lobbyDataSettingAttemptsMax= 10;

        // With a maximum of 10 attempts and a one-second timer, a window gives nine read-back
        // checks about a second apart, and the tenth tick reports failure.
        lobbyDataSetTimerMax = 1;
    }

    private void Update()
    {

        // Nothing is checked until Steam is enabled and the app has finished initializing; if no
        // SteamManager object was found, only those first two conditions apply.
        if (general.steamEnabled <= 0 || general.manageContent.appInitializationDone <= 0 || (steamManager != null && !steamManager.m_bInitialized))
            return;

        if (lobbyDataSettingAttempts > 0)
        {
            lobbyDataSetTimer -= Time.deltaTime;
            if (lobbyDataSetTimer <= 0)
            {
                lobbyDataSetTimer = lobbyDataSetTimerMax;

                // Example: the first tick takes attempts from 10 to 9 and checks. The tick that
                // brings it to 0 takes the failure branch, and at 0 Update stops ticking.
                lobbyDataSettingAttempts--;
                if (lobbyDataSettingAttempts > 0)
                {
                    if (steamLobbyManager.currentLobby != null)
                    {
                        // A Nil lobby logs a cancel message but keeps the pending keys and the
                        // attempt count, so the message repeats each tick until the attempts run
                        // out.
                        if (steamLobbyManager.currentLobby != CSteamID.Nil)
                        {
                            int allDataHasBeenSet = 1;

                            string infoAlreadySet = "";
                            string infoStillToBeSet = "";

                            foreach (KeyValuePair<string, string> entry in setThisDataToSteamLobby)
                            {
                                
                                // Any mismatch between the pending value and Steam's read-back is
                                // rewritten right away and checked again on the next tick.
                                string setData = SteamMatchmaking.GetLobbyData((CSteamID)steamLobbyManager.currentLobby, entry.Key);

                                if (entry.Value != setData)
                                {
                                    infoStillToBeSet += " " + entry.Key + " = " + entry.Value;
                                    allDataHasBeenSet = 0;
                                    //set one time again:
                                    SetLobbyData(entry.Key, entry.Value);
                                }
                                else
                                {
                                    infoAlreadySet+= " " + entry.Key + " = " + entry.Value;
                                }
                            }

                            if (allDataHasBeenSet > 0)
                            {
                                if (steamManager.steamLogLevel > 0)
                                    net.Log("All lobby data was set succesffully: " + infoAlreadySet);

                                setThisDataToSteamLobby.Clear();
                                // Setting -1 rather than 0 ends the window without going through
                                // the failure branch.
                                lobbyDataSettingAttempts = -1;
                            }
                            else
                            {
                                if(steamManager.steamLogLevel > 0)
                                    net.Log("Some of the lobby data was set again to make sure: " + infoStillToBeSet);
                            }
                        }
                        else
                        {
                            string s = "Cancelling setting lobby data because currentlobby has become null";
                            net.Log(s);
                            Debug.Log(s);
                        }
                    }
                } 
                else
                {
                    //fail
                    string s = "Error: Setting lobby data failed:";
                    foreach (KeyValuePair<string, string> entry in setThisDataToSteamLobby)
                    {
                        s += " " + entry.Key + " = " + entry.Value;
                    }
                    net.Log(s);
                    Debug.LogError(s);
                }
            }

        }
    }

    /// <summary>
    /// Ignored entirely when there is no lobby: the value is not queued for later. A key already
    /// pending with the same value returns early so the window is not restarted, while a new or
    /// changed key restarts the full window for every pending key.
    /// </summary>
    public void StartSettingLobbyData(string key, string value)
    {
        if (steamLobbyManager.currentLobby == null)
        {
            return;
        }
        if (steamLobbyManager.currentLobby == CSteamID.Nil)
        {
            return;
        }

        //remember this, in case it needs setting again
        if (!setThisDataToSteamLobby.ContainsKey(key))
        {
            setThisDataToSteamLobby.Add(key, value);
            if (steamManager.steamLogLevel > 0)
                net.Log("Adding setThisDataToSteamLobby : " + key + " = " + value);
        }
        else
        {
            if (setThisDataToSteamLobby[key] != value)
            {
                setThisDataToSteamLobby[key] = value;
                if (steamManager.steamLogLevel > 0)
                    net.Log("Changing setThisDataToSteamLobby : " + key + " = " + value);
            }
            else
            {
                if (steamManager.steamLogLevel > 0)
                    net.Log("Not adding to setThisDataToSteamLobby because it already is there: " + key + " = " + value);
                return;//don't reset everything when not nessecary (for example repeat selection pw or name with same text)

            }
        }

        lobbyDataSettingAttempts = lobbyDataSettingAttemptsMax;
        lobbyDataSetTimer = lobbyDataSetTimerMax;

        // The first write happens now; Update only verifies it and repeats it if needed.
        SetLobbyData(key, value);
    }

    /// <summary>
    /// Returns 1 on success, and 0 when there is no lobby or SteamMatchmaking.SetLobbyData returns
    /// false, logging in both failure cases; Update ignores the result.
    /// </summary>
    private int SetLobbyData(string key, string value)
    {
        if(steamLobbyManager.currentLobby == null || steamLobbyManager.currentLobby == CSteamID.Nil)
        {
            string log = "Error: can't set lobby data, current lobby is null/Nil";
            net.Log(log);
            Debug2.LogError(log);
            return 0;
        }
        if (!SteamMatchmaking.SetLobbyData((CSteamID)steamLobbyManager.currentLobby, key, value))
        {
            string log = "Error: setting steam lobby data: " + key + " = " + value + " did not succeed!";
            net.Log(log);
            Debug2.LogError(log);
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Clearing the dictionary and setting -1 stops Update at once; pending keys are never written
    /// again unless they are set anew.
    /// </summary>
    public void CancelAllLobbyDataSetting()
    {
        setThisDataToSteamLobby.Clear();
        lobbyDataSettingAttempts = -1;
    }

    /// <summary>
    /// The local password is always updated, but it is published to the lobby only when this client
    /// is the host and a host exists.
    /// </summary>
    public void SetCurrentLobbyPasswordTo(string newPassword)
    {
        general.currentLobbyPassword = newPassword;

        if (net.myPlayerNet == net.hostPlayerNet)
        {
            if (net.hostPlayerNet != null)
            {
                StartSettingLobbyData(passwordKey, newPassword);
            }
        }
    }

    /// <summary>
    /// Fills the entry from the lobby's metadata. The port and isChatLobby are set locally rather
    /// than read, and keys such as coopKey and pvpRatingForThisLobbyKey are not read here.
    /// </summary>
    public void UpdateLobbyLocalFromSteamLobbyList(SteamLobbyListEntryLocal le)
    {
        le.name = SteamMatchmaking.GetLobbyData(le.steamId, nameKey);
        le.matchIsOngoing = SteamMatchmaking.GetLobbyData(le.steamId, matchIsOngoingKey);
        // Only matchIsOngoing gets a null guard, so GetSortingStarted always compares against a
        // string.
        if (le.matchIsOngoing == null)
        {
            le.matchIsOngoing = "";
        }
        le.buildNumber = SteamMatchmaking.GetLobbyData(le.steamId, buildNumberKey);
        le.password = SteamMatchmaking.GetLobbyData(le.steamId, passwordKey);
        le.regionString = SteamMatchmaking.GetLobbyData(le.steamId, regionKey);
        le.port = general.defaultPort;
        le.isChatLobby = "1";
       
        le.playerCount = SteamMatchmaking.GetNumLobbyMembers(le.steamId);

        // When the listed lobby is the one this client has joined, its name is copied into
        // joinedSteamLobbyName.
        if(le.steamId == steamLobbyManager.currentLobby)
        {
            steamLobbyManager.joinedSteamLobbyName = le.name;
        }
    }
}

public class SteamLobbyListEntryLocal
{
    public Steamworks.CSteamID steamId;
    public string solraniaId;
    public string name;
    public string data;
    public int port;

    public string matchIsOngoing;
    public string buildNumber;
    public string password;
    public string coop;
    public LobbyListEntryType lobbyListEntryType;

    public int pingLastRecorded;

    public string regionString;
    public string ownedDLCs;

    public string natMatchId;
    public string natGuid;
    public string publicIp;
    public string publicIpV6;
    public string internalIpV6;
    public string internalIpV4;

    public int isHistoricalMatch;
    public int playerCount;
    public string isChatLobby;
    public int pvpRating;
    public string isFindOpponentLobby;
    public List<MPRegion> mpRegions = new List<MPRegion>();
    public JoinThisLobby joinThisLobbyLine;
    public float appRuntimeOnLastUpdating;
    public int sortingOrder;

    public PingCustom pingCustom;
    public int pingsSent;
    public int pingCustomHasBeenDone;

    public SteamLobbyListEntryLocal(Steamworks.CSteamID steamId, string name, string password, LobbyListEntryType lobbyListEntryType)
    {
        this.steamId = steamId;
        this.name = name;
        this.password = password;
        this.lobbyListEntryType = lobbyListEntryType;

        // -1 marks an unknown player count, which GetSortingPlayerCount maps to 999999.
        playerCount = -1;
        ownedDLCs = "";
    }

    public string ToStringCustom()
    {
        string s = "";
        s += " "+name;
        s += " zid: "+solraniaId;
        s += " ping: " + pingLastRecorded;
        s += "mpregions: "+ mpRegions.Count;
        foreach(MPRegion mpRegion in mpRegions)
        {
            s += mpRegion.solraniaName +" ";
        }
        return s;
    }

    /// <summary>
    /// A ping of 0 or less means none has been recorded and becomes 999999, so an ascending sort
    /// puts unmeasured lobbies after every measured one.
    /// </summary>
    public int GetSortingPing()
    {
        if(pingLastRecorded > 0)
        {
            return pingLastRecorded;
        }
        return 999999;
    }

    /// <summary>
    /// Returns one of three keys: -1 when coop is null or empty, 1 for the string 1, and 0 for any
    /// other value.
    /// </summary>
    public int GetSortingCoopMode()
    {
        if (coop == null || coop == "")
        {
            return -1;
        }

        if (coop == "1")
        {
            return 1;
        }

        return 0;
    }

    public int GetSortingPlayerCount()
    {
        if (playerCount > 0)
        {
            return playerCount;
        }
        return 999999;
    }

    /// <summary>
    /// Returns 0 when the entry lists myRegion and 1 otherwise; the check uses List.Contains, so it
    /// depends on how MPRegion defines equality.
    /// </summary>
    public int GetSortingRegion(MPRegion myRegion)
    {
        if (mpRegions.Contains(myRegion))
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Returns 1 only when matchIsOngoing is exactly the string 1, and 0 for an empty or any other
    /// value.
    /// </summary>
    public int GetSortingStarted()
    {
        if(matchIsOngoing == "1")
        {
            return 1;
        }
        return 0;
    }
}
