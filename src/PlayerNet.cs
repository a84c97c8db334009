using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Unity;

/// <summary>
/// The network object of one connected player (spawned from the network manager's player prefab). A CallCmd sends a
/// command from its client to the server and a CallRpc runs on every client; arguments of the game's own types travel
/// through the readers and writers of GeneratedNetworkCode.
/// </summary>
public class PlayerNet : NetworkBehaviour
{
	Net net;
	General general;
	ManageDLCs manageDLCs;
	int registered;
	float pingTimer;

	public NetworkIdentity networkIndentity;
	public NetworkTransmitter networkTransmitter = new NetworkTransmitter();
	int lastTransmissionId;

	public string selectedName = "";
	public Race selectedRace;
	public int selectedTeam;
	public string discordNameAndTag = "";
	public ulong steamIdUlong;
	public string ownedDLCs = "";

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
	public float lastPingByRPCTime;

	void Register()
	{
		if (registered > 0)
		{
			return;
		}
		registered = 1;
		GameObject manager = GameObject.Find("Manager");
		net = manager.GetComponent<Net>();
		general = manager.GetComponent<General>();
		manageDLCs = manager.GetComponent<ManageDLCs>();
		networkIndentity = GetComponent<NetworkIdentity>();
		name = "PlayerNet " + netId.Value;
		net.AddPlayerNet(this);
	}

	public override void OnStartServer()
	{
		Register();
		// Players who are in the lobby before the start countdown take part in the match; later ones only watch.
		joinedBeforeGameStartSequenceServerOnly = general.battleIsOngoing <= 0 && net.startingGameCountDown == net.startingGameCountDownOffValue ? 1 : 0;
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

	public override void OnStartLocalPlayer()
	{
		net.myPlayerNet = this;
		SendOrApplyMyInfo(isServer ? 1 : 0);
		if (isServer)
		{
			net.PlayerNetsChangedOnServer();
		}
	}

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
		if (registered <= 0 || !isServer)
		{
			return;
		}
		pingTimer -= Time.deltaTime;
		if (pingTimer <= 0)
		{
			pingTimer = 2;
			CallRpcPing(Time.realtimeSinceStartup);
		}
	}

	static T Wire<T>(T value, Action<NetworkWriter, T> write, Func<NetworkReader, T> read)
	{
		NetworkWriter w = new NetworkWriter();
		write(w, value);
		return read(new NetworkReader(w.ToArray()));
	}
	static OrderList Wire(OrderList l) => Wire(l, GeneratedNetworkCode._WriteOrderList_None, GeneratedNetworkCode._ReadOrderList_None);
	static Order Wire(Order o) => Wire(o, GeneratedNetworkCode._WriteOrder_None, GeneratedNetworkCode._ReadOrder_None);
	static ChatMessage Wire(ChatMessage c) => Wire(c, GeneratedNetworkCode._WriteChatMessage_None, GeneratedNetworkCode._ReadChatMessage_None);
	static CheckSum Wire(CheckSum c) => Wire(c, GeneratedNetworkCode._WriteCheckSum_None, GeneratedNetworkCode._ReadCheckSum_None);
	static GameSettings Wire(GameSettings s) => Wire(s, GeneratedNetworkCode._WriteGameSettings_None, GeneratedNetworkCode._ReadGameSettings_None);

	void ApplyPlayerInfo(string newName, int raceId, int team, int handicap, string discord, ulong steamId, string dlcs)
	{
		selectedName = newName;
		selectedRace = net.RaceFromId(raceId);
		discordNameAndTag = discord;
		steamIdUlong = steamId;
		ownedDLCs = dlcs;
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
		string discord = general.localPlayerDiscordName == "" ? "" : general.localPlayerDiscordName + "#" + general.localPlayerDiscordTag;
		ulong steamId = general.steamManager != null ? general.steamManager.mySteamIdUlong : 0;
		string dlcs = manageDLCs.GetInstalledDLCsString();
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

	public void SetHostPlayersNameAndInfo() => SendOrApplyMyInfo(1);

	public void IfIControlAPlayerThenSetMeReadyAndSendNewNameAndRaceInfo(int setMeReady)
	{
		if (net.PlayerFromPlayerNet(this) != null)
		{
			SendOrApplyMyInfo(setMeReady > 0 ? 1 : isReadyToStart);
		}
	}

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
		int n = orders.Count;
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
			l.idsCombined[i] = o.ids == null ? "" : string.Join(",", o.ids);
		}
		CallCmdSendOrders(l);
	}

	public void SendMidTurnOrder(Order o, int mustClear) => CallCmdSendMidTurnOrder(o, mustClear);
	public void SendChatMessage(ChatMessage c) => CallCmdSendChatMessage(c);
	public void ReachedMatchEnd() => CallCmdReachedMatchEnd();

	public void SendReadiness(int readyToStart, int settingsSynced, int mapGenerated)
	{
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
		int id = ++lastTransmissionId;
		networkTransmitter.serverTransmissionIds.Add(id);
		for (int i = 0; i < data.Length; i += NetworkTransmitter.chunkSize)
		{
			CallRpcReceiveDataChunk(id, data.Length, data.Skip(i).Take(NetworkTransmitter.chunkSize).ToArray());
		}
		networkTransmitter.serverTransmissionIds.Remove(id);
	}

	// Commands: run on the server.
	public void CallCmdSendOrders(OrderList l) { if (NetworkServer.active) CmdSendOrders(Wire(l)); }
	[Command] void CmdSendOrders(OrderList l) => CallRpcReceiveOrders(l);

	public void CallCmdSendMidTurnOrder(Order o, int mustClear) { if (NetworkServer.active) CmdSendMidTurnOrder(Wire(o), mustClear); }
	[Command] void CmdSendMidTurnOrder(Order o, int mustClear) => CallRpcReceiveMidTurnOrder(o, mustClear);

	public void CallCmdSendChatMessage(ChatMessage c) { if (NetworkServer.active) CmdSendChatMessage(Wire(c)); }
	[Command] void CmdSendChatMessage(ChatMessage c) => CallRpcReceiveChatMessage(c);

	public void CallCmdSendCheckSum(CheckSum c) { if (NetworkServer.active) CmdSendCheckSum(Wire(c)); }
	[Command] void CmdSendCheckSum(CheckSum c) => net.ReceiveCheckSum(c);

	public void CallCmdSendSettings(GameSettings s) { if (NetworkServer.active) CmdSendSettings(Wire(s)); }
	[Command] void CmdSendSettings(GameSettings s)
	{
		if (hasHostRights > 0)
		{
			net.ReceiveSettingsFromHostRightsPlayer(s);
		}
	}

	public void CallCmdSetPlayerInfo(string newName, int raceId, int team, int handicap, string discord, ulong steamId, string dlcs, int readyToStart)
	{
		if (NetworkServer.active) CmdSetPlayerInfo(newName, raceId, team, handicap, discord, steamId, dlcs, readyToStart);
	}
	[Command] void CmdSetPlayerInfo(string newName, int raceId, int team, int handicap, string discord, ulong steamId, string dlcs, int readyToStart)
	{
		ApplyPlayerInfo(newName, raceId, team, handicap, discord, steamId, dlcs);
		net.SendNewSettingsToEveryoneOrToServer();
		CallRpcSetReadiness(readyToStart, isSettingsSynced, isMapGenerated, hasGameState);
	}

	public void CallCmdSetReadiness(int readyToStart, int settingsSynced, int mapGenerated) { if (NetworkServer.active) CmdSetReadiness(readyToStart, settingsSynced, mapGenerated); }
	[Command] void CmdSetReadiness(int readyToStart, int settingsSynced, int mapGenerated) => CallRpcSetReadiness(readyToStart, settingsSynced, mapGenerated, hasGameState);

	// A player may kick only itself (leaving) unless it hosts or holds host rights.
	public void CallCmdKickPlayer(NetworkInstanceId id) { if (NetworkServer.active) CmdKickPlayer(id); }
	[Command] void CmdKickPlayer(NetworkInstanceId id)
	{
		if (id == netId || this == net.hostPlayerNet || hasHostRights > 0)
		{
			net.KickPlayerNet(id);
		}
	}

	public void CallCmdPause(NetworkInstanceId id) { if (NetworkServer.active) CmdPause(id); }
	[Command] void CmdPause(NetworkInstanceId id) => CallRpcSetPaused(1);
	public void CallCmdUnPause(NetworkInstanceId id) { if (NetworkServer.active) CmdUnPause(id); }
	[Command] void CmdUnPause(NetworkInstanceId id) => CallRpcSetPaused(0);

	public void CallCmdSendSurrender(NetworkInstanceId id) { if (NetworkServer.active) CmdSendSurrender(id); }
	[Command] void CmdSendSurrender(NetworkInstanceId id) => CallRpcSurrender(id);

	public void CallCmdReachedMatchEnd() { if (NetworkServer.active) CmdReachedMatchEnd(); }
	[Command] void CmdReachedMatchEnd() => CallRpcReachedMatchEnd();

	public void CallCmdRequestStartGame(int skipReadinessCheck) { if (NetworkServer.active) CmdRequestStartGame(skipReadinessCheck); }
	[Command] void CmdRequestStartGame(int skipReadinessCheck)
	{
		if (hasHostRights > 0)
		{
			net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer(skipReadinessCheck);
		}
	}

	public void CallCmdPong(float sentTime) { if (NetworkServer.active) CmdPong(sentTime); }
	[Command] void CmdPong(float sentTime) => lastPingByRPCTime = (Time.realtimeSinceStartup - sentTime) * 1000f;

	// Client RPCs: sent by the server, run on every client of the match.
	public void CallRpcReceiveOrders(OrderList l) { if (isServer) RpcReceiveOrders(Wire(l)); }
	[ClientRpc] void RpcReceiveOrders(OrderList l) => net.ReceiveOrderList(this, l);

	public void CallRpcReceiveMidTurnOrder(Order o, int mustClear) { if (isServer) RpcReceiveMidTurnOrder(Wire(o), mustClear); }
	[ClientRpc] void RpcReceiveMidTurnOrder(Order o, int mustClear)
	{
		Player p = net.PlayerFromPlayerNet(this);
		if (p != null && general.battleIsOngoing > 0)
		{
			general.manageMatch.ReceiveMidTurnOrder(p, o, mustClear);
		}
	}

	public void CallRpcReceiveChatMessage(ChatMessage c) { if (isServer) RpcReceiveChatMessage(Wire(c)); }
	[ClientRpc] void RpcReceiveChatMessage(ChatMessage c)
	{
		if (chatIsMuted <= 0)
		{
			general.manageChat.AddReceivedChatMessageToLog(c);
		}
	}

	public void CallRpcReceiveSettings(GameSettings s) { if (isServer) RpcReceiveSettings(Wire(s)); }
	[ClientRpc] void RpcReceiveSettings(GameSettings s) => net.ReceiveSettings(s);

	public void CallRpcSetReadiness(int readyToStart, int settingsSynced, int mapGenerated, int gameState) { if (isServer) RpcSetReadiness(readyToStart, settingsSynced, mapGenerated, gameState); }
	[ClientRpc] void RpcSetReadiness(int readyToStart, int settingsSynced, int mapGenerated, int gameState)
	{
		isReadyToStart = readyToStart;
		isSettingsSynced = settingsSynced;
		isMapGenerated = mapGenerated;
		hasGameState = gameState;
	}

	public void CallRpcSetPaused(int paused) { if (isServer) RpcSetPaused(paused); }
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

	public void CallRpcSurrender(NetworkInstanceId id) { if (isServer) RpcSurrender(id); }
	[ClientRpc] void RpcSurrender(NetworkInstanceId id) => net.ReceiveSurrender(id);

	public void CallRpcReachedMatchEnd() { if (isServer) RpcReachedMatchEnd(); }
	[ClientRpc] void RpcReachedMatchEnd()
	{
		hasReachedMatchEnd = 1;
		general.manageMatch.CheckToApplyMatchEnd();
	}

	public void CallRpcStartGameCountDown(float seconds) { if (isServer) RpcStartGameCountDown(seconds); }
	[ClientRpc] void RpcStartGameCountDown(float seconds) => net.startingGameCountDown = seconds;

	public void CallRpcStartGame() { if (isServer) RpcStartGame(); }
	[ClientRpc] void RpcStartGame() => net.StartGameNow();

	public void CallRpcCheckSumMissMatch(string differences) { if (isServer) RpcCheckSumMissMatch(differences); }
	[ClientRpc] void RpcCheckSumMissMatch(string differences)
	{
		net.checkSumMissMatches++;
		net.Log("Checksum missmatch: " + differences);
	}

	public void CallRpcDesyncRecovery(int lockStepId) { if (isServer) RpcDesyncRecovery(lockStepId); }
	[ClientRpc] void RpcDesyncRecovery(int lockStepId) => net.SetDesyncRecovery(lockStepId);

	public void CallRpcReceiveDataChunk(int id, int size, byte[] chunk) { if (isServer) RpcReceiveDataChunk(id, size, (byte[])chunk.Clone()); }
	[ClientRpc] void RpcReceiveDataChunk(int id, int size, byte[] chunk)
	{
		byte[] data = networkTransmitter.ReceiveChunk(id, size, chunk);
		if (data != null)
		{
			net.LoadDesyncRecoveryGameState(data);
		}
	}

	public void CallRpcPing(float sentTime) { if (isServer) RpcPing(sentTime); }
	[ClientRpc] void RpcPing(float sentTime)
	{
		if (isLocalPlayer && !isServer)
		{
			CallCmdPong(sentTime);
		}
	}
}
