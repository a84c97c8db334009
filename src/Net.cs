using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

/// <summary>
/// Lockstep clock and network state of a match. A round is one lockstep: every player gives orders, which are sent
/// as one OrderList for currentLockStepId and carry currentLockStepId + 1. Once this peer holds the orders of every
/// player taking part, the lockstep advances, ManageMatch applies the orders, and the action phase runs game steps of
/// dTime ms until every thing has finished. Single player takes the local orders directly and runs the same clock.
/// </summary>
public class Net : MonoBehaviour
{
	General general;
	ManageMatch manageMatch;
	ManageOrders manageOrders;
	ManagePhases managePhases;
	ManageReplays manageReplays;
	ManageUI manageUI;
	Saving saving;
	Discord discord;
	NATTNetworkManager nattNetworkManager;

	public List<PlayerNet> playerNets = new List<PlayerNet>();
	public PlayerNet myPlayerNet;
	public PlayerNet hostPlayerNet;

	public int currentLockStepId;
	public int gameStepId;
	public int gameStepIdInCurrentRound;
	public int gameStepsPerLockstep;
	public float gameStepDuration;
	public int dTime;
	public int maxGameStepsPerFrame;
	float accumulatedTime;
	public List<int> gameStepsWithNextLockstepHistory = new List<int>();
	// The last lockstep whose orders arrived, per playerNet id; order lists arrive in lockstep order.
	Dictionary<uint, int> lastLockStepWithReceivedOrders = new Dictionary<uint, int>();
	public Stopwatch lockstepWaitingStopWatch = new Stopwatch();
	public float matchLengthInUnityTime;
	int startedAsNetworkMatch;

	public float startingGameCountDown;
	public float startingGameCountDownOffValue;
	public float startingGameCountDownMax;
	public int autoStartNextGameForTest;

	public int checkSumMissMatches;
	Dictionary<int, CheckSum> ownCheckSums = new Dictionary<int, CheckSum>();
	List<CheckSum> receivedCheckSums = new List<CheckSum>();
	public int lastLockStepOfStartingDesyncRecoveryFileTransfer;

	public int netLogLevel;
	public List<string> localLog = new List<string>();
	public int localLogMaxLines;
	public int dontSaveReplay;
	public int weLeftLastLobbyOnOurOwnIntent;
	public string lastLobbyNameSetByMe = "";

	void Awake()
	{
		general = GetComponent<General>();
		manageMatch = GetComponent<ManageMatch>();
		manageOrders = GetComponent<ManageOrders>();
		managePhases = GetComponent<ManagePhases>();
		manageReplays = GetComponent<ManageReplays>();
		manageUI = GetComponent<ManageUI>();
		saving = GetComponent<Saving>();
		discord = GetComponent<Discord>();
		nattNetworkManager = GetComponent<NATTNetworkManager>();

		dTime = 17;
		gameStepDuration = dTime;
		gameStepsPerLockstep = 120;
		maxGameStepsPerFrame = 60;
		startingGameCountDownOffValue = -999;
		startingGameCountDown = startingGameCountDownOffValue;
		startingGameCountDownMax = 3;
		lastLockStepOfStartingDesyncRecoveryFileTransfer = -1;
		netLogLevel = 1;
		localLogMaxLines = 20000;
	}

	void Update()
	{
		if (general.battleIsOngoing > 0)
		{
			matchLengthInUnityTime += Time.deltaTime;
		}
		if (startingGameCountDown != startingGameCountDownOffValue)
		{
			startingGameCountDown = Mathf.Max(0, startingGameCountDown - Time.deltaTime);
			if (startingGameCountDown <= 0 && NetworkServer.active && myPlayerNet != null)
			{
				myPlayerNet.CallRpcStartGame();
			}
		}
		if (general.battleIsOngoing <= 0 || manageMatch.isPaused > 0 || IsRecoveringFromDesync() > 0)
		{
			return;
		}
		Phase phase = managePhases.phase;
		if (phase == Phase.waitForOthers || (phase == Phase.giveOrders && LocalPlayerGivesOrders() <= 0))
		{
			if (EveryonesOrdersForCurrentLockstepReceived() > 0)
			{
				AdvanceLockstep();
			}
		}
		else if (phase == Phase.action)
		{
			accumulatedTime += Time.deltaTime * general.gameSpeed;
			int steps = 0;
			while (accumulatedTime >= gameStepDuration && steps < maxGameStepsPerFrame && managePhases.phase == Phase.action && general.battleIsOngoing > 0 && manageMatch.isPaused <= 0)
			{
				accumulatedTime -= gameStepDuration;
				steps++;
				GameStep();
			}
			if (steps >= maxGameStepsPerFrame)
			{
				accumulatedTime = 0;
			}
		}
	}

	int LocalPlayerGivesOrders()
	{
		Player p = general.locallyControlledPlayer;
		return p != null && p.isObserver <= 0 ? 1 : 0;
	}

	// A playerNet gives orders when it has the game state and controls a player still in the match.
	int PlayerNetGivesOrders(PlayerNet pn)
	{
		Player p = PlayerFromPlayerNet(pn);
		return pn.isDedicatedServerHost <= 0 && pn.hasGameState > 0 && p != null && p.isObserver <= 0 && p.hasQuittedGame <= 0 ? 1 : 0;
	}

	int EveryonesOrdersForCurrentLockstepReceived()
	{
		foreach (PlayerNet pn in playerNets)
		{
			if (pn != null && PlayerNetGivesOrders(pn) > 0 && EveryoneHasReceivedThisPlayersOrdersForLockstepId(pn.netId, currentLockStepId) <= 0)
			{
				return 0;
			}
		}
		return 1;
	}

	public int EveryoneHasReceivedThisPlayersOrdersForLockstepId(NetworkInstanceId playerNetId, int lockStepId)
	{
		return lastLockStepWithReceivedOrders.TryGetValue(playerNetId.Value, out int l) && l >= lockStepId ? 1 : 0;
	}

	void AdvanceLockstep()
	{
		lockstepWaitingStopWatch.Reset();
		currentLockStepId++;
		general.statsManager.IncreaseRoundNumber();
		general.battleLogManager.AddNewRoundEntry();
		gameStepsWithNextLockstepHistory.Add(gameStepId);
		gameStepIdInCurrentRound = 0;
		manageOrders.ClearOldOrders();
		manageMatch.ApplyOrders(currentLockStepId);
		managePhases.SetPhaseTo(Phase.placeBoughtUnits);
		manageReplays.UpdateReplayWithNewLockstep();
		if (netLogLevel >= 2)
		{
			Log("Lockstep " + currentLockStepId + " at game step " + gameStepId, 0);
		}
	}

	// One step of the action phase; the round ends when ManagePhases switches back to giving orders.
	void GameStep()
	{
		manageMatch.RefreshWorld();
		gameStepId++;
		gameStepIdInCurrentRound++;
		if (managePhases.phase == Phase.giveOrders && general.battleIsOngoing > 0)
		{
			gameStepIdInCurrentRound = 0;
			manageMatch.NewRound();
			CheckSumOfThisRound();
		}
	}

	public void ResetAccumulatedTime()
	{
		accumulatedTime = 0;
	}

	// Single player queues the local orders for the next lockstep; a network player sends them once per lockstep.
	public void CheckToSendMyOrders()
	{
		lockstepWaitingStopWatch.Restart();
		if (myPlayerNet == null)
		{
			manageOrders.TakeMySinglePlayerOrders();
			return;
		}
		if (EveryoneHasReceivedThisPlayersOrdersForLockstepId(myPlayerNet.netId, currentLockStepId) > 0)
		{
			return;
		}
		Player p = general.locallyControlledPlayer;
		myPlayerNet.SendOrders(currentLockStepId, manageOrders.myListOfOrders, p != null ? p.id : 0);
		manageOrders.myListOfOrders.Clear();
	}

	public void ReceiveOrderList(PlayerNet pn, OrderList orderList)
	{
		Player p = PlayerFromPlayerNet(pn);
		if (EveryoneHasReceivedThisPlayersOrdersForLockstepId(pn.netId, orderList.lockStepId) > 0 || p == null)
		{
			return;
		}
		lastLockStepWithReceivedOrders[pn.netId.Value] = orderList.lockStepId;
		manageOrders.AddPlayerOrderlistToGlobalOrderList(pn.netId, orderList.lockStepId, orderList, p);
		if (netLogLevel >= 2)
		{
			Log("Orders of " + pn.netId + " for lockstep " + orderList.lockStepId + ": " + orderList.orderType.Length, 0);
		}
	}

	void CheckSumOfThisRound()
	{
		if (myPlayerNet == null && general.isWatchingReplay <= 0)
		{
			return;
		}
		CheckSum c = new CheckSum(0, general.rnd.lastRandomRange, general.rnd.lastRandomCaller);
		manageReplays.CompareReplayChecksums(c);
		if (myPlayerNet == null)
		{
			return;
		}
		if (NetworkServer.active)
		{
			ownCheckSums[c.gameStepId] = c;
			if (ownCheckSums.Count > 50)
			{
				ownCheckSums.Remove(ownCheckSums.Keys.Min());
			}
			CompareCheckSums();
		}
		else
		{
			myPlayerNet.CallCmdSendCheckSum(c);
		}
	}

	// Server: a client's checksum is compared with the server's own of the same game step.
	public void ReceiveCheckSum(CheckSum c)
	{
		receivedCheckSums.Add(c);
		CompareCheckSums();
	}

	// A client whose round ended at a game step where the server's did not is out of sync as well.
	void CompareCheckSums()
	{
		for (int i = receivedCheckSums.Count - 1; i >= 0; i--)
		{
			CheckSum c = receivedCheckSums[i];
			bool found = ownCheckSums.TryGetValue(c.gameStepId, out CheckSum own);
			if (!found && (ownCheckSums.Count <= 0 || c.gameStepId > ownCheckSums.Keys.Max()))
			{
				continue;
			}
			receivedCheckSums.RemoveAt(i);
			if ((!found || own.sum != c.sum) && myPlayerNet != null)
			{
				myPlayerNet.CallRpcCheckSumMissMatch("gstep " + c.gameStepId + ": " + (found ? general.ListCheckSumDifferences(own, c) : "no round end here"));
				StartDesyncRecovery();
			}
		}
	}

	public int IsRecoveringFromDesync()
	{
		return lastLockStepOfStartingDesyncRecoveryFileTransfer >= 0 ? 1 : 0;
	}

	// Server: pauses everyone and sends its game state to every peer (itself included), which all load it and give the
	// orders of that lockstep again.
	void StartDesyncRecovery()
	{
		if (IsRecoveringFromDesync() > 0)
		{
			return;
		}
		GameState gs = saving.Save("desync_recovery", 0, 0);
		if (gs == null)
		{
			return;
		}
		myPlayerNet.CallRpcDesyncRecovery(currentLockStepId);
		myPlayerNet.SendGameStateToClients(saving.BytesFromGameState(gs));
		myPlayerNet.CallRpcDesyncRecovery(-1);
	}

	public void SetDesyncRecovery(int lockStepId)
	{
		lastLockStepOfStartingDesyncRecoveryFileTransfer = lockStepId;
		if (lockStepId >= 0)
		{
			Log("Recovering from desync at lockstep " + lockStepId);
			manageMatch.Pause();
			manageUI.ShowInGameOverlay(ManageUI.InGameOverLay.recoveringFromDesyncOverlay);
		}
		else
		{
			manageUI.HideInGameOverlay();
			manageMatch.UnPause();
		}
	}

	public void LoadDesyncRecoveryGameState(byte[] data)
	{
		saving.Load(saving.RestoreGameStateFromBytes(data));
	}

	public void AddPlayerNet(PlayerNet pn)
	{
		if (!playerNets.Contains(pn))
		{
			playerNets.Add(pn);
		}
	}

	// A playerNet leaves: in a battle its player counts as having quit, in the lobby the others get new settings.
	public void RemovePlayerNet(PlayerNet pn)
	{
		if (!playerNets.Remove(pn))
		{
			return;
		}
		Player p = PlayerFromPlayerNet(pn);
		if (pn == myPlayerNet)
		{
			myPlayerNet = null;
		}
		if (pn == hostPlayerNet)
		{
			hostPlayerNet = null;
		}
		if (p != null)
		{
			p.playerNet = null;
			if (general.battleIsOngoing > 0)
			{
				p.hasQuittedGame = 1;
				manageMatch.CheckVictoryConsideringSurrendersAndDisconnecting();
			}
		}
		if (general.battleIsOngoing <= 0)
		{
			PlayerNetsChangedOnServer();
		}
	}

	public void PlayerNetsChangedOnServer()
	{
		if (NetworkServer.active)
		{
			general.UpdateWhoControlsWhatPlayer();
			SendNewSettingsToEveryoneOrToServer();
		}
	}

	public void KickPlayerNet(NetworkInstanceId id)
	{
		PlayerNet pn = playerNets.Find(x => x != null && x.netId == id);
		if (pn != null && pn != hostPlayerNet && pn.connectionToClient != null)
		{
			Log("Kicking " + id);
			pn.connectionToClient.Disconnect();
		}
	}

	public void ForceKickAllPlayers()
	{
		if (NetworkServer.active)
		{
			foreach (PlayerNet pn in playerNets.ToArray())
			{
				KickPlayerNet(pn.netId);
			}
		}
	}

	public void ReceiveSurrender(NetworkInstanceId id)
	{
		Player p = PlayerFromPlayerNetIdValue((int)id.Value);
		if (p != null && general.battleIsOngoing > 0 && !manageMatch.playersToMarkDefeated.Contains(p))
		{
			manageMatch.playersToMarkDefeated.Add(p);
		}
	}

	public Player PlayerFromPlayerNet(PlayerNet pn)
	{
		return pn == null ? null : general.players.Find(p => p != null && p.playerNet == pn);
	}

	public Player PlayerFromPlayerNetIdValue(int netIdValue)
	{
		return general.players.Find(p => p != null && p.playerNet != null && (int)p.playerNet.netId.Value == netIdValue);
	}

	public Race RaceFromId(int raceId)
	{
		List<Race> races = general.manageContent.races;
		return races.Find(r => r.id == raceId) ?? races[0];
	}

	public int LocalPlayerHasHostRightsOrIsServer()
	{
		return NetworkServer.active || (myPlayerNet != null && myPlayerNet.hasHostRights > 0) ? 1 : 0;
	}

	public int CantInteractBecauseNotServerInMpGameOrGameStartedOrRanked()
	{
		if (general.isMP <= 0)
		{
			return 0;
		}
		return general.isFindOpponentRanked > 0 || general.battleIsOngoing > 0 || LocalPlayerHasHostRightsOrIsServer() <= 0 ? 1 : 0;
	}

	public int IsInNetworkMatch()
	{
		return general.isMP > 0 && startedAsNetworkMatch > 0 ? 1 : 0;
	}

	public int GameEndedBecauseOfIssue()
	{
		return checkSumMissMatches > 0 || (startedAsNetworkMatch > 0 && hostPlayerNet == null) ? 1 : 0;
	}

	// Settings flow from the server to everyone; a player with host rights sends its changes to the server first.
	public void SendNewSettingsToEveryoneOrToServer()
	{
		if (myPlayerNet == null)
		{
			return;
		}
		GameSettings gs = general.CreateGameSettings();
		if (NetworkServer.active)
		{
			foreach (PlayerNet pn in playerNets)
			{
				Player p = PlayerFromPlayerNet(pn);
				pn.selectedTeam = p != null ? p.teamDuringSetup : 0;
			}
			myPlayerNet.CallRpcReceiveSettings(gs);
		}
		else if (myPlayerNet.hasHostRights > 0)
		{
			myPlayerNet.CallCmdSendSettings(gs);
		}
	}

	public void SendNewSettingsInMultiplayerIfNeeded(int setMeReady = 0)
	{
		if (general.isMP <= 0 || myPlayerNet == null)
		{
			return;
		}
		if (NetworkServer.active)
		{
			myPlayerNet.SetHostPlayersNameAndInfo();
		}
		if (LocalPlayerHasHostRightsOrIsServer() > 0)
		{
			SendNewSettingsToEveryoneOrToServer();
		}
		else
		{
			myPlayerNet.IfIControlAPlayerThenSetMeReadyAndSendNewNameAndRaceInfo(setMeReady);
		}
	}

	public void ReceiveSettingsFromHostRightsPlayer(GameSettings gs)
	{
		general.ApplyGameSettings(gs, 0);
		SendNewSettingsToEveryoneOrToServer();
	}

	// Client: takes the server's settings, including the lobby entries of every playerNet.
	public void ReceiveSettings(GameSettings gs)
	{
		if (NetworkServer.active)
		{
			return;
		}
		for (int i = 0; i < gs.playerNetNetids.Length; i++)
		{
			PlayerNet pn = playerNets.Find(x => x != null && x.netId.Value == gs.playerNetNetids[i]);
			if (pn != null)
			{
				pn.selectedName = gs.playerNetNames[i];
				pn.selectedRace = RaceFromId(gs.playerNetRaceIds[i]);
				pn.selectedTeam = gs.playerNetTeams[i];
				pn.steamIdUlong = gs.playerNetSteamIds[i];
				pn.ownedDLCs = gs.playerNetDLCs[i];
				pn.discordNameAndTag = gs.playerNetDiscordNamesAndTags[i];
			}
		}
		foreach (PlayerNet pn in playerNets)
		{
			pn.hasHostRights = pn.netId.Value == gs.playerNetIdOfHasHostRights ? 1 : 0;
			pn.isDedicatedServerHost = pn.netId.Value == gs.playerNetIdOfDedicatedServer ? 1 : 0;
			if (pn.netId.Value == gs.hostPlayerNetIdValue)
			{
				hostPlayerNet = pn;
			}
		}
		general.ApplyGameSettings(gs, 0);
		if (myPlayerNet != null && myPlayerNet.isSettingsSynced <= 0)
		{
			myPlayerNet.SendReadiness(myPlayerNet.isReadyToStart, 1, myPlayerNet.isMapGenerated);
		}
	}

	// Single player starts at once; the server starts a countdown for everyone; a player with host rights asks the server.
	public int CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer(int skipReadinessCheck = 0)
	{
		if (general.battleIsOngoing > 0 || startingGameCountDown != startingGameCountDownOffValue)
		{
			return 0;
		}
		if (general.isMP <= 0)
		{
			StartGameNow();
			return 1;
		}
		if (myPlayerNet == null)
		{
			return 0;
		}
		if (!NetworkServer.active)
		{
			if (myPlayerNet.hasHostRights <= 0)
			{
				return 0;
			}
			myPlayerNet.CallCmdRequestStartGame(skipReadinessCheck);
			return 1;
		}
		if (skipReadinessCheck <= 0 && autoStartNextGameForTest <= 0 && playerNets.Exists(pn => pn != null && pn != hostPlayerNet && pn.isDedicatedServerHost <= 0 && pn.isReadyToStart <= 0))
		{
			return 0;
		}
		autoStartNextGameForTest = 0;
		foreach (PlayerNet pn in playerNets)
		{
			pn.joinedBeforeGameStartSequenceServerOnly = 1;
		}
		PlayerNetsChangedOnServer();
		myPlayerNet.CallRpcStartGameCountDown(startingGameCountDownMax);
		return 1;
	}

	// Every peer of the match starts the battle: the playerNets present take part in it and are ready no more.
	public void StartGameNow()
	{
		ResetNetGame(0);
		dontSaveReplay = 0;
		lastLockStepOfStartingDesyncRecoveryFileTransfer = -1;
		foreach (PlayerNet pn in playerNets)
		{
			pn.isReadyToStart = 0;
			pn.hasGameState = 1;
		}
		// Peers of a network match draw the same random numbers from here on.
		if (myPlayerNet != null)
		{
			general.ResetSetSeed(1);
		}
		general.UpdateWhoControlsWhatPlayer();
		general.PostProcessPlayers();
		general.StartBattle(null);
		if (myPlayerNet != null)
		{
			myPlayerNet.SendReadiness(myPlayerNet.isReadyToStart, 1, 1);
		}
	}

	// Called once a battle starts (a new one at lockstep 0) or was loaded with its lockstep and game step already set.
	public void BattleStartedOrWasLoaded()
	{
		if (saving.loadingIsInProgress <= 0)
		{
			ResetLockstep();
		}
		startingGameCountDown = startingGameCountDownOffValue;
		gameStepIdInCurrentRound = 0;
		accumulatedTime = 0;
		matchLengthInUnityTime = 0;
		lockstepWaitingStopWatch.Reset();
		startedAsNetworkMatch = myPlayerNet != null ? 1 : 0;
		Log("Battle started at lockstep " + currentLockStepId + " game step " + gameStepId + ", playerNets: " + playerNets.Count, 0);
	}

	void ResetLockstep()
	{
		currentLockStepId = 0;
		gameStepId = 0;
		lastLockStepWithReceivedOrders.Clear();
		gameStepsWithNextLockstepHistory.Clear();
		ownCheckSums.Clear();
		receivedCheckSums.Clear();
	}

	// Back to a clean lockstep state; disconnect > 0 also leaves the network match.
	public void ResetNetGame(int disconnect = 1)
	{
		if (checkSumMissMatches > 0 && localLog.Count > 0)
		{
			SaveLocalLog(0);
		}
		ResetLockstep();
		gameStepIdInCurrentRound = 0;
		accumulatedTime = 0;
		matchLengthInUnityTime = 0;
		startedAsNetworkMatch = 0;
		startingGameCountDown = startingGameCountDownOffValue;
		lockstepWaitingStopWatch.Reset();
		if (IsRecoveringFromDesync() <= 0)
		{
			checkSumMissMatches = 0;
		}
		foreach (PlayerNet pn in playerNets)
		{
			pn.isMapGenerated = 0;
			pn.hasReachedMatchEnd = 0;
		}
		if (disconnect > 0)
		{
			lastLockStepOfStartingDesyncRecoveryFileTransfer = -1;
			playerNets.Clear();
			myPlayerNet = null;
			hostPlayerNet = null;
			if (nattNetworkManager != null)
			{
				nattNetworkManager.Disconnect();
			}
		}
	}

	public void Log(string str, int printToConsole = 1)
	{
		string line = GetTimeStamp() + " " + str;
		localLog.Add(line);
		if (localLog.Count > localLogMaxLines)
		{
			localLog.RemoveAt(0);
		}
		if (printToConsole > 0 && netLogLevel > 0)
		{
			Debug.Log(line);
		}
	}

	public string GetTimeStamp()
	{
		return System.DateTime.Now.ToString("HH:mm:ss.fff") + " gs" + gameStepId + " ls" + currentLockStepId;
	}

	// Writes the log to a file; a desynced match's log also goes to the developers, unless it came from a replay.
	public void SaveLocalLog(int fromReplay)
	{
		int desynced = checkSumMissMatches > 0 ? 1 : 0;
		string dir = Path.Combine(Application.persistentDataPath, "Logs");
		Directory.CreateDirectory(dir);
		File.WriteAllLines(Path.Combine(dir, manageReplays.CreateFilenameFromGameData("local_log", general.humanPlayersNr, desynced)), localLog);
		if (fromReplay <= 0 && desynced > 0)
		{
			discord.SendStringListToDiscordAsFile(localLog);
		}
		localLog.Clear();
	}
}
