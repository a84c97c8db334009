/*
 * Extends the NAT traversal library's network manager with the game's connection entry points:
 * joining by address, hosting a matchmaker match, disconnecting, and recording auto-join and
 * auto-create requests. Setup is lazy. The first OnGUI call fetches sibling components, sets the
 * attempt limits and the drop threshold, starts the UPnP probe and sets initDone, and Update does
 * nothing before that. Update runs auto-create as a countdown that calls StartHostingMatch every 5
 * seconds until the attempts run out. The auto-join methods only store what to join and how many
 * attempts remain, in public fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
using UnityEngine.Networking;
using Steamworks;
using UnityEngine.Networking.Match;

[HelpURL("http://nattraversal.noblewhale.com/docs/class_n_a_t_traversal_1_1_network_manager.html")]
public class NATTNetworkManager : NATTraversal.NetworkManager
{
    private General general;
   
    private ManageMatch manageMatch;
    private ManageUI manageUI;
    private SteamManager steamManager;
    private ManageAnalytics manageAnalytics;
    private Net net;
    private int initDone = 0;
    public string hostedMatchId = "";

    /// <summary>
    /// An empty string means no join is requested; otherwise it holds specific match data or the
    /// stored any-match value.
    /// </summary>
    public string natMatchWithDataToJoin = "";
    private float alreadyAutoJoiningTimer = 0f;
    private float autoCreateTimer = 0f;
    public float alreadyRequestingMatchlistTimer = 0f;
    /// <summary>
    /// Set to autoJoinAttemptsMax when a join is requested and to -1 when it is cancelled.
    /// </summary>
    public int autoJoinAttempts = 0;
    public int autoJoinAttemptsMax;
    public int autoCreateAttempts;
    public int autoCreateAttemptsMax;

    public int requestNatMatchlistForTesting = 0;
    public int natDeviceType = 0; //0 nodevice, 1 natdevice
    CSteamID steamLobbyIdForMatchWereJoining;
    SteamLobbyListEntryLocal steamLobbyListEntryLocalWereJoining;
    public int matchListReceivedTimes =0;
    string secretMatchWithDataToJoinAnyMatch;
    public int startClientAllMethod=0;
    /// <summary>
    /// Filled from the created match's networkId in OnMatchCreate.
    /// </summary>
    public ulong networkIdForHostingInSteam = 0;
    public int natLogLevel = 1;
    public string connectByIPIPAddress = "";
  
    List<string> ipV6Sources = new List<string>();
    public void JoinByIPAndPortComboString(string ipAndPort)
    {
        // "myhost:7777" gives ip "myhost" and port 7777, while "myhost" or "myhost:abc" logs an
        // error and falls back to general.defaultPort.
        string[] ipAndPortArray = ipAndPort.Split(char.Parse(":"));
        string ip = ipAndPortArray[0];
        int port = general.defaultPort;
        int parsedPort;
        if (ipAndPortArray.Length > 1 && int.TryParse(ipAndPortArray[1], out parsedPort))
        {
            port = parsedPort;
        }
        else
        {
            Debug2.LogError("JoinByIPAndPortComboString: " + ipAndPort + " failed to parse port, trying default port: " + port);
        }
        if (Application.isEditor)
        {
            Debug.Log("Joining ip: " + ip + " port: " + port);
        }
        JoinByIP(ip, port);

    }
    /// <summary>
    /// A port of -1 means general.defaultPort. The address is trimmed and kept in
    /// connectByIPIPAddress before the inherited networkAddress and networkPort are set and
    /// StartClient runs.
    /// </summary>
    public void JoinByIP(string ipToJoin, int port = -1)
    {
        ipToJoin = ipToJoin.Trim();
        connectByIPIPAddress = ipToJoin;
        if (port == -1)
            port = general.defaultPort;
        
        networkAddress = connectByIPIPAddress;
        networkPort = port;
        StartClient();


    }

    public void JoinByIPLANOnly(string ipToJoin, int port = -1)
    {
        ipToJoin = ipToJoin.Trim();
        connectByIPIPAddress = ipToJoin;
        
        if (port == -1)
            port = general.defaultPort;
        networkAddress = connectByIPIPAddress;
        networkPort = port;
        StartClient();


    }
    void Update()
    {
        // general and the attempt limits are set only in OnGUI, so Update waits for that first
        // call.
        if (initDone <= 0)
            return;
        // Logs on every frame for as long as this condition holds.
        if(general.steamEnabled>0 && steamManager==null && general.manageContent.appInitializationDone>0)
        {
            Debug2.LogError("Steam manager null!");
        }

       
        // Trace with the default limit of 2: the timer starts at 0, so the first frame fires, sets
        // the timer to 5, drops attempts to 1 and hosts. Five seconds later attempts reach 0 and
        // the request is cancelled (-1), so each request hosts once.
        if(autoCreateAttempts>0)
        {
            autoCreateTimer -= Time.deltaTime;
            if(autoCreateTimer<=0)
            {
                autoCreateTimer = 5f;
                autoCreateAttempts--;
                if(autoCreateAttempts>0)
                {
                    StartHostingMatch();
                }
                else
                {
                    CancelAutoCreateNatMatch();
                }
            }
        }

    }

    void OnGUI()
    {
        // A null general doubles as the first-call check, so this setup runs once.
        if (general == null)
        {
         
            general = GetComponent<General>();
            net = GetComponent<Net>();         
            manageMatch = GetComponent<ManageMatch>();
            manageUI = GetComponent<ManageUI>();
            manageAnalytics = GetComponent<ManageAnalytics>();
            net = GetComponent<Net>();
            autoJoinAttemptsMax = 3;
            autoCreateAttemptsMax = 2;
            secretMatchWithDataToJoinAnyMatch = "ANY_MATCH_SECRET_PLACEHOLDER";
            initDone = 1;
            StartCoroutine(AreUpnpPortsOpenCoroutine());
            connectionConfig.NetworkDropThreshold = 50;
        }

        if(steamManager==null)
        {
            // The lookup is retried on each OnGUI until it succeeds; GetComponent would throw if
            // no object named SteamManager exists.
            steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>();
        }


       
    }
    void StartHostingMatch()
    {
        if(matchMaker==null)
        {
            // A NetworkMatch component must exist before StartMatchMaker can use matchMaker.
            matchMaker = gameObject.AddComponent<NetworkMatch>();
        }
        // A random number turned into a string becomes the match name, which StartHostAll
        // receives.
        hostedMatchId = "" + UnityEngine.Random.Range(1000, 10000000000f) + "";

        StartMatchMaker();
        networkPort = general.defaultPort;

        // With customConfig the size is maxConnections plus 1, otherwise matchSize; a null result
        // is logged as a hosting failure.
        if (StartHostAll(hostedMatchId, customConfig ? (uint)(maxConnections + 1) : (uint)matchSize) == null)
        {
            string msg = "Failed to host, probably already hosted!";
            net.Log(msg);
            Debug.LogError(msg);
        }
    }

    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        base.OnMatchCreate(success, extendedInfo, matchInfo);
        // The library's network id is cast to ulong and kept for hosting through Steam.
        networkIdForHostingInSteam =(ulong) matchInfo.networkId;
    }
   void OnTestMessage(NetworkMessage netMsg)
    {
        Debug.Log("Received test message");
    }
    public override void OnServerReady(NetworkConnection conn)
    {
        base.OnServerReady(conn);
    }
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        if (natLogLevel > 0)
        {
            net.Log("on server add player: " + playerControllerId.ToString());
        }
        base.OnServerAddPlayer(conn, playerControllerId);
    }
    public override void OnServerConnect(NetworkConnection conn)
    {
        base.OnServerConnect(conn);
        // The test message handler is registered on the server each time a client connects.
        NetworkServer.RegisterHandler(MsgType.OtherTestMessage, OnTestMessage);
    }
    public override void OnClientConnect(NetworkConnection conn)
    {
        if (natLogLevel > 0)
        {
            net.Log("OnClientConnect: " + conn.address);
        }
        base.OnClientConnect(conn);
        // The client registers the same handler on its own connection.
        conn.RegisterHandler(MsgType.OtherTestMessage, OnTestMessage);
    }

   
    public void Disconnect()
    {

        // A running server first marks all clients not ready and then stops the host; otherwise
        // only the client stops.
        if (NetworkServer.active)
        {
            NetworkServer.SetAllClientsNotReady();
            StopHost();
        }
        else//Client mode
        {
            StopClient();
        }
       
    }

    //Auto joining
    public void StartToAutoJoinSpecificNatMatch(string natMatchData,CSteamID steamLobbyIdForMatchWereJoining, SteamLobbyListEntryLocal steamLobbyListEntryLocalWereJoining)
    {
        // Starting a join cancels auto-create, so the two auto modes are not both armed.
        CancelAutoCreateNatMatch();
        this.steamLobbyIdForMatchWereJoining = steamLobbyIdForMatchWereJoining;
        natMatchWithDataToJoin = natMatchData;
        autoJoinAttempts = autoJoinAttemptsMax;
        this.steamLobbyListEntryLocalWereJoining = steamLobbyListEntryLocalWereJoining;
        // The log reads fields of the entry, so this method needs a non-null entry.
        Debug.Log("StartToAutoJoinSpecificNatMatch: natmatchid: " + this.steamLobbyListEntryLocalWereJoining.natMatchId + " guid: " + this.steamLobbyListEntryLocalWereJoining.natGuid);
        

    }

    public void StartToAutoJoinAnyNatMatch()
    {
        CancelAutoCreateNatMatch();
        // Joining any match leaves no lobby (Nil) and no entry, and it uses the stored any-match
        // value as the match data.
        steamLobbyIdForMatchWereJoining = CSteamID.Nil;
        steamLobbyListEntryLocalWereJoining = null;
        natMatchWithDataToJoin = secretMatchWithDataToJoinAnyMatch;
        autoJoinAttempts = autoJoinAttemptsMax;
    }
    public void CancelAutoJoinSpecificNatMatch()
    {
        natMatchWithDataToJoin = "";
        autoJoinAttempts = -1;
    }

    //Autocreating
    public void StartToAutoCreatingNatMatch()
    {
        // Starting auto-create cancels any join and switches the game to multiplayer.
        CancelAutoJoinSpecificNatMatch();
        autoCreateAttempts = autoCreateAttemptsMax;
        general.isMP = 1;
      
    }
    public void CancelAutoCreateNatMatch()
    {
        autoCreateAttempts = -1;
    }
    // The first IPv4 address of this machine, shown to the player for LAN games; "" when it has none.
    public string getLocalIPv4()
    {
        // If the DNS lookup throws a SocketException, the method also falls through to "".
        try
        {
            foreach (System.Net.IPAddress ip in System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
        }
        catch (SocketException)
        {
        }
        return "";
    }
    public void StartAutoRequestNatMatchListForTest()
    {
        requestNatMatchlistForTesting = 1;
    }
    public void CancelAutoRequestingNatMatchListForTest()
    {
        if (natLogLevel > 0)
            net.Log("Canceling autorequesting nat match list for testing");
        requestNatMatchlistForTesting = 0;
    }
    /// <summary>
    /// Probes once for a UPnP-capable NAT device and records the result in natDeviceType. If
    /// natHelper is missing it logs an error and ends, leaving natDeviceType unchanged.
    /// </summary>
    public IEnumerator<AreUpnpPortsOpen> AreUpnpPortsOpenCoroutine()
    {
        
        if (natHelper == null)
        {
            Debug.LogError("Nathelper null");
            yield break;
        }
        natHelper.findNatDevice(null);
        // Polls once per frame until the search reports done.
        while (!natHelper.isDoneFindingNATDevice)
        {
            yield return null;
        }

        if (natHelper.natDevice != null)
        {
            natDeviceType = 1;
        }
        else
        {
            natDeviceType = 0;
        }


    }

}
/// <summary>
/// An empty type, used only as the element type of AreUpnpPortsOpenCoroutine.
/// </summary>
public class AreUpnpPortsOpen
{
}
/// <summary>
/// Adds the OtherTestMessage id to the library's message types, which both the server and client
/// sides register a handler for.
/// </summary>
class MsgType : NATTraversal.MsgType
{
    public static short OtherTestMessage = 48;
}
