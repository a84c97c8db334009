/*
 * Carries one connected player's lobby selections, readiness flags, lockstep orders, chat and
 * match control between its client and the server. Each network call has three parts: a CallCmd or
 * CallRpc method that writes the arguments through SendCommandInternal or SendRPCInternal, a
 * static Invoke method that reads them back in the same order, and the attributed method that
 * runs. Any change to one part's argument order must be made in all three, or the values are read
 * into the wrong parameters. Register must run before anything that uses net, general or
 * manageDLCs; the start callbacks call it, and Update checks for it. Most commands only
 * rebroadcast as RPCs, so every peer's copy of this object ends up with the same flags and
 * forwarded data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Unity;

/// <summary>
/// The network object of one connected player (spawned from the network manager's player prefab on every peer, with
/// the same netId). A CallCmd sends a command from its client to the server and a CallRpc runs on every client;
/// arguments of the game's own types travel through the readers and writers of GeneratedNetworkCode.
/// </summary>
public class PlayerNet : NetworkBehaviour
{
	/// <summary>
	/// These are found by Register on the object named Manager and stay null until then, which is
	/// why Update checks registered and OnDestroy checks net.
	/// </summary>
	Net net;
	General general;
	ManageDLCs manageDLCs;
	/// <summary>
	/// The first Register sets this to 1. A host gets both OnStartServer and OnStartClient, so
	/// without this flag its object would be added to net twice.
	/// </summary>
	int registered;
	/// <summary>
	/// The timer starts at 0, so the server's first Update after Register pings at once.
	/// </summary>
	float pingTimer;

	public NetworkIdentity networkIndentity;
	/// <summary>
	/// The server keeps the ids of game-state transmissions still being sent here, and clients pass
	/// received chunks to it.
	/// </summary>
	public NetworkTransmitter networkTransmitter = new NetworkTransmitter();
	/// <summary>
	/// The counter is raised before use, so the first transmission id is 1.
	/// </summary>
	int lastTransmissionId;

	public string selectedName = "";
	public Race selectedRace;
	/// <summary>
	/// After ApplyPlayerInfo finds a player, this holds that player's teamDuringSetup, whether the
	/// team was sent or kept.
	/// </summary>
	public int selectedTeam;
	public string discordNameAndTag = "";
	public ulong steamIdUlong;
	public string ownedDLCs = "";

	/// <summary>
	/// These are used as flags where only a value above 0 counts as yes. RpcSetReadiness replaces
	/// the first four on every peer at once.
	/// </summary>
	public int isReadyToStart;
	public int isSettingsSynced;
	public int isMapGenerated;
	public int hasGameState;
	public int hasReachedMatchEnd;
	public int hasHostRights;
	public int isDedicatedServerHost;
	public int joinedBeforeGameStartSequenceServerOnly;
	public int chatIsMuted;
	public int seriesPointsTotal;
	public int seriesPointsLastGame;
	/// <summary>
	/// This is the client's last round trip in milliseconds, set on the server's copy by CmdPong.
	/// SendOrders rounds it into networkAverage.
	/// </summary>
	public float lastPingByRPCTime;

	void Register()
	{
		// A second call returns here, so AddPlayerNet runs once per object.
		if (registered > 0)
		{
			return;
		}
		registered = 1;
		// The scene needs an object named Manager carrying Net, General and ManageDLCs, because
		// the components are used without a null check.
		GameObject manager = GameObject.Find("Manager");
		net = manager.GetComponent<Net>();
		general = manager.GetComponent<General>();
		manageDLCs = manager.GetComponent<ManageDLCs>();
		networkIndentity = GetComponent<NetworkIdentity>();
		// netId is the same on every peer, so the name matches everywhere; netId 5 gives
		// "PlayerNet 5".
		name = "PlayerNet " + netId.Value;
		net.AddPlayerNet(this);
	}

	public override void OnStartServer()
	{
		Register();
		// Players who are in the lobby before the start countdown take part in the match; later ones only watch.
		joinedBeforeGameStartSequenceServerOnly = general.battleIsOngoing <= 0 && net.startingGameCountDown == net.startingGameCountDownOffValue ? 1 : 0;
		// For a remote player PlayerNetsChangedOnServer runs at once. The host's own object runs
		// it later, in OnStartLocalPlayer, after its info has been applied.
		if (isLocalPlayer)
		{
			net.hostPlayerNet = this;
		}
		else
		{
			net.PlayerNetsChangedOnServer();
		}
	}

	public override void OnStartClient()
	{
		Register();
	}

	// The local player's start: this peer is in a network match and its setup opens, on the host and on a joined client.
	public override void OnStartLocalPlayer()
	{
		// UNET calls OnStartClient before this method, so Register has already filled net and
		// general.
		net.myPlayerNet = this;
		general.isMP = 1;
		// The host applies its info and marks itself ready (1) at once. A client sends its info
		// with readyToStart 0.
		SendOrApplyMyInfo(isServer ? 1 : 0);
		if (isServer)
		{
			net.PlayerNetsChangedOnServer();
		}
		general.manageUI.ShowMPMatchSetup();
	}

	/// <summary>
	/// net is null only if Register never ran, and in that case nothing was added that would need
	/// removing.
	/// </summary>
	void OnDestroy()
	{
		if (net != null)
		{
			net.RemovePlayerNet(this);
		}
	}

	// The server measures each client's round trip every two seconds.
	void Update()
	{
		// Only the server's copies ping, and only after Register. The host's own object pings as
		// well, but RpcPing makes no client answer it.
		if (registered <= 0 || !isServer)
		{
			return;
		}
		pingTimer -= Time.deltaTime;
		if (pingTimer <= 0)
		{
			// The timer is reset to 2 rather than increased by 2, so a long frame sends a single
			// ping instead of several catch-up pings.
			pingTimer = 2;
			// The server's own clock value is echoed back, so a client's clock never enters the
			// round-trip calculation.
			CallRpcPing(Time.realtimeSinceStartup);
		}
	}

	void ApplyPlayerInfo(string newName, int raceId, int team, int handicap, string discord, ulong steamId, string dlcs)
	{
		selectedName = newName;
		selectedRace = net.RaceFromId(raceId);
		discordNameAndTag = discord;
		steamIdUlong = steamId;
		ownedDLCs = dlcs;
		// If no player is matched to this object, UpdateWhoControlsWhatPlayer runs and the lookup
		// is tried once more. If there is still none, only the fields above change and
		// selectedTeam keeps its old value.
		Player p = net.PlayerFromPlayerNet(this);
		if (p == null)
		{
			general.UpdateWhoControlsWhatPlayer();
			p = net.PlayerFromPlayerNet(this);
		}
		if (p != null)
		{
			p.name = selectedName;
			p.race = selectedRace;
			p.handicapFactor = handicap;
			// A negative team, such as the -1 that SendOrApplyMyInfo sends without a player, keeps
			// the team already set during setup.
			if (team >= 0)
			{
				p.teamDuringSetup = team;
			}
			selectedTeam = p.teamDuringSetup;
		}
	}

	// The local selections: the server (host) applies its own at once, a client sends them to the server. Team and
	// handicap are those of the player already controlled (edited in the lobby); -1 keeps the team the server gives.
	void SendOrApplyMyInfo(int readyToStart)
	{
		Player p = net.PlayerFromPlayerNet(this);
		int team = p != null ? p.teamDuringSetup : -1;
		int handicap = p != null ? p.handicapFactor : general.locallySelectedHandicapFactor;
		// An empty Discord name sends an empty string. Otherwise the result is name#tag; name
		// "abc" with tag "1234" gives "abc#1234".
		string discord = general.localPlayerDiscordName == "" ? "" : general.localPlayerDiscordName + "#" + general.localPlayerDiscordTag;
		// A missing Steam manager sends 0.
		ulong steamId = general.steamManager != null ? general.steamManager.mySteamIdUlong : 0;
		string dlcs = manageDLCs.GetInstalledDLCsString();
		// The host applies its info directly and marks its own settings synced. A client's values
		// go through CmdSetPlayerInfo, which applies them on the server's copy and then broadcasts
		// readiness.
		if (isServer)
		{
			ApplyPlayerInfo(general.localPlayerName, general.locallySelectedRace.id, team, handicap, discord, steamId, dlcs);
			isReadyToStart = readyToStart;
			isSettingsSynced = 1;
		}
		else
		{
			CallCmdSetPlayerInfo(general.localPlayerName, general.locallySelectedRace.id, team, handicap, discord, steamId, dlcs, readyToStart);
		}
	}

	/// <summary>
	/// This sends or applies the info with readyToStart 1, on whichever side it is called.
	/// </summary>
	public void SetHostPlayersNameAndInfo() => SendOrApplyMyInfo(1);

	// A client back in the setup after a match has a new player list until the server's settings come; the team the
	// server gave it still tells that it plays.
	public void IfIControlAPlayerThenSetMeReadyAndSendNewNameAndRaceInfo(int setMeReady)
	{
		// Either a matched player or a team above 0 allows the send. With setMeReady 0, the
		// current isReadyToStart is resent unchanged.
		if (net.PlayerFromPlayerNet(this) != null || selectedTeam > 0)
		{
			SendOrApplyMyInfo(setMeReady > 0 ? 1 : isReadyToStart);
		}
	}

	/// <summary>
	/// Only this peer's copy changes, and nothing is sent.
	/// </summary>
	public void RestorePlayerNetReadinessAfterLoadOrRestart()
	{
		isReadyToStart = 1;
		isSettingsSynced = 1;
		isMapGenerated = 1;
		hasGameState = 1;
		hasReachedMatchEnd = 0;
	}

	// Packs the orders of one lockstep into parallel arrays, one entry per order.
	public void SendOrders(int lockStepId, System.Collections.Generic.List<Order> orders, int playerId)
	{
		// An empty list still sends an OrderList with zero-length arrays, so the lockstep id
		// reaches every client.
		int n = orders.Count;
		// The player id is cast to byte, so 256 becomes 0. runtimeAverage is this frame's time in
		// milliseconds; a deltaTime of 0.0167 gives 17.
		OrderList l = new OrderList { lockStepId = lockStepId, playerNetId = (int)netId.Value, playerIdInCasePlayerNetNotExist = (byte)playerId,
			orderType = new byte[n], i1 = new int[n], i2 = new int[n], b = new byte[n], xTimesK = new int[n], yTimesK = new int[n], idsCombined = new string[n],
			networkAverage = Mathf.RoundToInt(lastPingByRPCTime), runtimeAverage = Mathf.RoundToInt(Time.deltaTime * 1000f) };
		for (int i = 0; i < n; i++)
		{
			Order o = orders[i];
			l.orderType[i] = o.orderType;
			l.i1[i] = o.i1;
			l.i2[i] = o.i2;
			l.b[i] = o.b;
			l.xTimesK[i] = o.xTimesK;
			l.yTimesK[i] = o.yTimesK;
			// Ids are joined with commas, so 3, 7 and 12 give "3,7,12". Null ids become an empty
			// string.
			l.idsCombined[i] = o.ids == null ? "" : string.Join(",", o.ids);
		}
		// The server relays the list through RpcReceiveOrders to every client, the sender
		// included.
		CallCmdSendOrders(l);
	}

	public void SendMidTurnOrder(Order o, int mustClear) => CallCmdSendMidTurnOrder(o, mustClear);
	public void SendChatMessage(ChatMessage c) => CallCmdSendChatMessage(c);
	public void ReachedMatchEnd() => CallCmdReachedMatchEnd();

	public void SendReadiness(int readyToStart, int settingsSynced, int mapGenerated)
	{
		// The server broadcasts directly and adds its own hasGameState. A client has no way to
		// send hasGameState; CmdSetReadiness adds the server's copy of it.
		if (isServer)
		{
			CallRpcSetReadiness(readyToStart, settingsSynced, mapGenerated, hasGameState);
		}
		else
		{
			CallCmdSetReadiness(readyToStart, settingsSynced, mapGenerated);
		}
	}

	// The host's game state goes to the clients in chunks that fit in one message.
	public void SendGameStateToClients(byte[] data)
	{
		// Each send gets a new id, so the receiving side can tell apart the chunks of different
		// transmissions.
		int id = ++lastTransmissionId;
		networkTransmitter.serverTransmissionIds.Add(id);
		// Chunks are chunkSize bytes and the last one may be shorter. If chunkSize were 1000, 2500
		// bytes would go as 1000, 1000 and 500, each sent with the total 2500. An empty array
		// sends no chunk.
		for (int i = 0; i < data.Length; i += NetworkTransmitter.chunkSize)
		{
			CallRpcReceiveDataChunk(id, data.Length, data.Skip(i).Take(NetworkTransmitter.chunkSize).ToArray());
		}
		// The RPCs are only queued inside the loop, so the id stays in the list just while they
		// are being queued.
		networkTransmitter.serverTransmissionIds.Remove(id);
	}

	// Arguments travel as GeneratedNetworkCode writes the game's ints: as their packed uint bit pattern.
	static void WriteInts(NetworkWriter w, params int[] values)
	{
		foreach (int v in values)
		{
			w.WritePackedUInt32((uint)v);
		}
	}
	static int ReadInt(NetworkReader r) => (int)r.ReadPackedUInt32();

	// Commands: sent by the owner's client, run on the server's copy (a host's at once). Each has its reader,
	// Invoke<name>, as UNET's code generator writes it.
	public void CallCmdSendOrders(OrderList l) => SendCommandInternal(nameof(CmdSendOrders), w => GeneratedNetworkCode._WriteOrderList_None(w, l));
	static void InvokeCmdSendOrders(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSendOrders(GeneratedNetworkCode._ReadOrderList_None(r));
	/// <summary>
	/// The server forwards the list unchanged to all clients.
	/// </summary>
	[Command] void CmdSendOrders(OrderList l) => CallRpcReceiveOrders(l);

	public void CallCmdSendMidTurnOrder(Order o, int mustClear) => SendCommandInternal(nameof(CmdSendMidTurnOrder), w => { GeneratedNetworkCode._WriteOrder_None(w, o); WriteInts(w, mustClear); });
	static void InvokeCmdSendMidTurnOrder(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSendMidTurnOrder(GeneratedNetworkCode._ReadOrder_None(r), ReadInt(r));
	[Command] void CmdSendMidTurnOrder(Order o, int mustClear) => CallRpcReceiveMidTurnOrder(o, mustClear);

	public void CallCmdSendChatMessage(ChatMessage c) => SendCommandInternal(nameof(CmdSendChatMessage), w => GeneratedNetworkCode._WriteChatMessage_None(w, c));
	static void InvokeCmdSendChatMessage(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSendChatMessage(GeneratedNetworkCode._ReadChatMessage_None(r));
	[Command] void CmdSendChatMessage(ChatMessage c) => CallRpcReceiveChatMessage(c);

	public void CallCmdSendCheckSum(CheckSum c) => SendCommandInternal(nameof(CmdSendCheckSum), w => GeneratedNetworkCode._WriteCheckSum_None(w, c));
	static void InvokeCmdSendCheckSum(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSendCheckSum(GeneratedNetworkCode._ReadCheckSum_None(r));
	/// <summary>
	/// Checksums are not rebroadcast. Only the server's net receives them.
	/// </summary>
	[Command] void CmdSendCheckSum(CheckSum c) => net.ReceiveCheckSum(c);

	public void CallCmdSendSettings(GameSettings s) => SendCommandInternal(nameof(CmdSendSettings), w => GeneratedNetworkCode._WriteGameSettings_None(w, s));
	static void InvokeCmdSendSettings(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSendSettings(GeneratedNetworkCode._ReadGameSettings_None(r));
	[Command] void CmdSendSettings(GameSettings s)
	{
		// Settings from a player without host rights are dropped without any reply.
		if (hasHostRights > 0)
		{
			net.ReceiveSettingsFromHostRightsPlayer(s);
		}
	}

	public void CallCmdSetPlayerInfo(string newName, int raceId, int team, int handicap, string discord, ulong steamId, string dlcs, int readyToStart)
	{
		SendCommandInternal(nameof(CmdSetPlayerInfo), w =>
		{
			// The values are written in the order InvokeCmdSetPlayerInfo reads them: string, three
			// ints, string, ulong, string, int.
			w.Write(newName);
			WriteInts(w, raceId, team, handicap);
			w.Write(discord);
			w.WritePackedUInt64(steamId);
			w.Write(dlcs);
			WriteInts(w, readyToStart);
		});
	}
	/// <summary>
	/// C# evaluates arguments left to right, which keeps these reads in the written order.
	/// </summary>
	static void InvokeCmdSetPlayerInfo(NetworkBehaviour b, NetworkReader r) =>
		((PlayerNet)b).CmdSetPlayerInfo(r.ReadString(), ReadInt(r), ReadInt(r), ReadInt(r), r.ReadString(), r.ReadPackedUInt64(), r.ReadString(), ReadInt(r));
	[Command] void CmdSetPlayerInfo(string newName, int raceId, int team, int handicap, string discord, ulong steamId, string dlcs, int readyToStart)
	{
		// The server applies the info, sends the new settings out, and then broadcasts readiness.
		// Only readyToStart comes from the client; the other three flags are the server's own
		// values, so a client cannot set them with this command.
		ApplyPlayerInfo(newName, raceId, team, handicap, discord, steamId, dlcs);
		net.SendNewSettingsToEveryoneOrToServer();
		CallRpcSetReadiness(readyToStart, isSettingsSynced, isMapGenerated, hasGameState);
	}

	public void CallCmdSetReadiness(int readyToStart, int settingsSynced, int mapGenerated) => SendCommandInternal(nameof(CmdSetReadiness), w => WriteInts(w, readyToStart, settingsSynced, mapGenerated));
	static void InvokeCmdSetReadiness(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSetReadiness(ReadInt(r), ReadInt(r), ReadInt(r));
	[Command] void CmdSetReadiness(int readyToStart, int settingsSynced, int mapGenerated) => CallRpcSetReadiness(readyToStart, settingsSynced, mapGenerated, hasGameState);

	// A player may kick only itself (leaving) unless it hosts or holds host rights.
	public void CallCmdKickPlayer(NetworkInstanceId id) => SendCommandInternal(nameof(CmdKickPlayer), w => w.Write(id));
	static void InvokeCmdKickPlayer(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdKickPlayer(r.ReadNetworkId());
	[Command] void CmdKickPlayer(NetworkInstanceId id)
	{
		if (id == netId || this == net.hostPlayerNet || hasHostRights > 0)
		{
			net.KickPlayerNet(id);
		}
	}

	public void CallCmdPause(NetworkInstanceId id) => SendCommandInternal(nameof(CmdPause), w => w.Write(id));
	static void InvokeCmdPause(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdPause(r.ReadNetworkId());
	/// <summary>
	/// A command from any player pauses or unpauses every peer.
	/// </summary>
	[Command] void CmdPause(NetworkInstanceId id) => CallRpcSetPaused(1);
	public void CallCmdUnPause(NetworkInstanceId id) => SendCommandInternal(nameof(CmdUnPause), w => w.Write(id));
	static void InvokeCmdUnPause(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdUnPause(r.ReadNetworkId());
	[Command] void CmdUnPause(NetworkInstanceId id) => CallRpcSetPaused(0);

	public void CallCmdSendSurrender(NetworkInstanceId id) => SendCommandInternal(nameof(CmdSendSurrender), w => w.Write(id));
	static void InvokeCmdSendSurrender(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdSendSurrender(r.ReadNetworkId());
	[Command] void CmdSendSurrender(NetworkInstanceId id) => CallRpcSurrender(id);

	public void CallCmdReachedMatchEnd() => SendCommandInternal(nameof(CmdReachedMatchEnd), w => { });
	static void InvokeCmdReachedMatchEnd(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdReachedMatchEnd();
	/// <summary>
	/// The RPC is broadcast, so every peer's copy of this player gets hasReachedMatchEnd set to 1.
	/// </summary>
	[Command] void CmdReachedMatchEnd() => CallRpcReachedMatchEnd();

	public void CallCmdRequestStartGame(int skipReadinessCheck) => SendCommandInternal(nameof(CmdRequestStartGame), w => WriteInts(w, skipReadinessCheck));
	static void InvokeCmdRequestStartGame(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdRequestStartGame(ReadInt(r));
	/// <summary>
	/// Only a player with host rights can ask the server to start the game.
	/// </summary>
	[Command] void CmdRequestStartGame(int skipReadinessCheck)
	{
		if (hasHostRights > 0)
		{
			net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer(skipReadinessCheck);
		}
	}

	public void CallCmdPong(float sentTime) => SendCommandInternal(nameof(CmdPong), w => w.Write(sentTime));
	static void InvokeCmdPong(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).CmdPong(r.ReadSingle());
	/// <summary>
	/// This runs on the server and gives milliseconds. A ping sent at 10.00 s and answered at 10.08
	/// s gives 80.
	/// </summary>
	[Command] void CmdPong(float sentTime) => lastPingByRPCTime = (Time.realtimeSinceStartup - sentTime) * 1000f;

	// Client RPCs: sent by the server, run on every client's copy (a host's own included).
	public void CallRpcReceiveOrders(OrderList l) => SendRPCInternal(nameof(RpcReceiveOrders), w => GeneratedNetworkCode._WriteOrderList_None(w, l));
	static void InvokeRpcReceiveOrders(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcReceiveOrders(GeneratedNetworkCode._ReadOrderList_None(r));
	[ClientRpc] void RpcReceiveOrders(OrderList l) => net.ReceiveOrderList(this, l);

	public void CallRpcReceiveMidTurnOrder(Order o, int mustClear) => SendRPCInternal(nameof(RpcReceiveMidTurnOrder), w => { GeneratedNetworkCode._WriteOrder_None(w, o); WriteInts(w, mustClear); });
	static void InvokeRpcReceiveMidTurnOrder(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcReceiveMidTurnOrder(GeneratedNetworkCode._ReadOrder_None(r), ReadInt(r));
	[ClientRpc] void RpcReceiveMidTurnOrder(Order o, int mustClear)
	{
		Player p = net.PlayerFromPlayerNet(this);
		// A mid-turn order is dropped if no player is matched to this object or no battle is
		// running.
		if (p != null && general.battleIsOngoing > 0)
		{
			general.manageMatch.ReceiveMidTurnOrder(p, o, mustClear);
		}
	}

	public void CallRpcReceiveChatMessage(ChatMessage c) => SendRPCInternal(nameof(RpcReceiveChatMessage), w => GeneratedNetworkCode._WriteChatMessage_None(w, c));
	static void InvokeRpcReceiveChatMessage(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcReceiveChatMessage(GeneratedNetworkCode._ReadChatMessage_None(r));
	[ClientRpc] void RpcReceiveChatMessage(ChatMessage c)
	{
		// Muting applies per player object: this peer does not log messages arriving on a muted
		// player's object.
		if (chatIsMuted <= 0)
		{
			general.manageChat.AddReceivedChatMessageToLog(c);
		}
	}

	public void CallRpcReceiveSettings(GameSettings s) => SendRPCInternal(nameof(RpcReceiveSettings), w => GeneratedNetworkCode._WriteGameSettings_None(w, s));
	static void InvokeRpcReceiveSettings(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcReceiveSettings(GeneratedNetworkCode._ReadGameSettings_None(r));
	// Every peer's open setup shows the new settings and players (the server's own were applied where they changed).
	[ClientRpc] void RpcReceiveSettings(GameSettings s)
	{
		net.ReceiveSettings(s);
		// The setup view is refreshed only while multiStep1Menu is active.
		if (general.manageUI.multiStep1Menu.activeSelf)
		{
			general.manageUI.RefreshMPSetup(0, 0);
		}
	}

	public void CallRpcSetReadiness(int readyToStart, int settingsSynced, int mapGenerated, int gameState) => SendRPCInternal(nameof(RpcSetReadiness), w => WriteInts(w, readyToStart, settingsSynced, mapGenerated, gameState));
	static void InvokeRpcSetReadiness(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcSetReadiness(ReadInt(r), ReadInt(r), ReadInt(r), ReadInt(r));
	[ClientRpc] void RpcSetReadiness(int readyToStart, int settingsSynced, int mapGenerated, int gameState)
	{
		// All four flags are replaced, so a caller must pass the current value of any flag it
		// means to keep.
		isReadyToStart = readyToStart;
		isSettingsSynced = settingsSynced;
		isMapGenerated = mapGenerated;
		hasGameState = gameState;
	}

	public void CallRpcSetPaused(int paused) => SendRPCInternal(nameof(RpcSetPaused), w => WriteInts(w, paused));
	static void InvokeRpcSetPaused(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcSetPaused(ReadInt(r));
	[ClientRpc] void RpcSetPaused(int paused)
	{
		if (paused > 0)
		{
			general.manageMatch.Pause();
		}
		else
		{
			general.manageMatch.UnPause();
		}
	}

	public void CallRpcSurrender(NetworkInstanceId id) => SendRPCInternal(nameof(RpcSurrender), w => w.Write(id));
	static void InvokeRpcSurrender(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcSurrender(r.ReadNetworkId());
	[ClientRpc] void RpcSurrender(NetworkInstanceId id) => net.ReceiveSurrender(id);

	public void CallRpcReachedMatchEnd() => SendRPCInternal(nameof(RpcReachedMatchEnd), w => { });
	static void InvokeRpcReachedMatchEnd(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcReachedMatchEnd();
	[ClientRpc] void RpcReachedMatchEnd()
	{
		// The flag is set before the check, so CheckToApplyMatchEnd already sees this player at
		// the match end.
		hasReachedMatchEnd = 1;
		general.manageMatch.CheckToApplyMatchEnd();
	}

	public void CallRpcStartGameCountDown(float seconds) => SendRPCInternal(nameof(RpcStartGameCountDown), w => w.Write(seconds));
	static void InvokeRpcStartGameCountDown(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcStartGameCountDown(r.ReadSingle());
	/// <summary>
	/// This overwrites any countdown value already running on the client.
	/// </summary>
	[ClientRpc] void RpcStartGameCountDown(float seconds) => net.startingGameCountDown = seconds;

	public void CallRpcStartGame() => SendRPCInternal(nameof(RpcStartGame), w => { });
	static void InvokeRpcStartGame(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcStartGame();
	[ClientRpc] void RpcStartGame() => net.StartGameNow();

	public void CallRpcCheckSumMissMatch(string differences) => SendRPCInternal(nameof(RpcCheckSumMissMatch), w => w.Write(differences));
	static void InvokeRpcCheckSumMissMatch(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcCheckSumMissMatch(r.ReadString());
	[ClientRpc] void RpcCheckSumMissMatch(string differences)
	{
		// Every client counts the mismatch and logs the differences text the server sent.
		net.checkSumMissMatches++;
		net.Log("Checksum missmatch: " + differences);
	}

	public void CallRpcDesyncRecovery(int lockStepId) => SendRPCInternal(nameof(RpcDesyncRecovery), w => WriteInts(w, lockStepId));
	static void InvokeRpcDesyncRecovery(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcDesyncRecovery(ReadInt(r));
	[ClientRpc] void RpcDesyncRecovery(int lockStepId) => net.SetDesyncRecovery(lockStepId);

	/// <summary>
	/// WriteBytesFull writes the length before the bytes, which is the form ReadBytesAndSize reads.
	/// </summary>
	public void CallRpcReceiveDataChunk(int id, int size, byte[] chunk) => SendRPCInternal(nameof(RpcReceiveDataChunk), w => { WriteInts(w, id, size); w.WriteBytesFull(chunk); });
	static void InvokeRpcReceiveDataChunk(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcReceiveDataChunk(ReadInt(r), ReadInt(r), r.ReadBytesAndSize());
	[ClientRpc] void RpcReceiveDataChunk(int id, int size, byte[] chunk)
	{
		// A null result loads nothing. Any other result goes whole to LoadDesyncRecoveryGameState.
		byte[] data = networkTransmitter.ReceiveChunk(id, size, chunk);
		if (data != null)
		{
			net.LoadDesyncRecoveryGameState(data);
		}
	}

	public void CallRpcPing(float sentTime) => SendRPCInternal(nameof(RpcPing), w => w.Write(sentTime));
	static void InvokeRpcPing(NetworkBehaviour b, NetworkReader r) => ((PlayerNet)b).RpcPing(r.ReadSingle());
	[ClientRpc] void RpcPing(float sentTime)
	{
		// Only the owning client answers, and the host never does, so the pong travels on this
		// player's own object and the host does not measure itself.
		if (isLocalPlayer && !isServer)
		{
			CallCmdPong(sentTime);
		}
	}
}
