/*
 * Manages replay files for matches on local disk. Awake sets the folder names and Start creates
 * the folders, so later calls can assume they exist. LoadReplay reads a file in the Replays folder
 * with BinaryFormatter and rejects builds that differ from the game's, unless debug mode is on.
 * While a replay plays, UpdateReplayWithNewLockstep and CompareReplayChecksums run against the
 * lists of recorded steps and checksums, and the replay ends about 50 steps past its recorded last
 * step. DeleteReplay moves files into a second folder, and the serialized Replay can be posted to
 * a webhook.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

//replay system

public class ManageReplays : MonoBehaviour {

	/// <summary>
	/// Caches the sibling components that later methods rely on. The folder names are relative
	/// paths, so System.IO resolves them against the process's current working directory.
	/// </summary>
	void Awake () {
		general = GetComponent<General>();
		generateMap = GetComponent<GenerateMap>();
		manageMatch = GetComponent<ManageMatch>();
		manageOrders = GetComponent<ManageOrders>();
		manageContent = GetComponent<ManageContent>();
		localizationManager = GetComponent<LocalizationManager>();
		net = GetComponent<Net>();
		manageUI = GetComponent<ManageUI>();
		discord = GetComponent<Discord>();

		loadingIsInProgress = 0;
		debugLastAction = 0;
		fileExtension = ".dat";

		replayDirectory = "Replays";
		replaysDeletedDirectory = "ReplaysDeleted";
	}

	/// <summary>
	/// Runs after every Awake, so general is already set. The folders are created only when saving
	/// is enabled; otherwise LoadReplay and GetListOfReplays find no directory and return 0.
	/// </summary>
	void Start() {

		if (general.savingReplaysEnabled > 0) {
			if( ! Directory.Exists(replayDirectory) ) {
				Directory.CreateDirectory(replayDirectory);
			}
			if( ! Directory.Exists(replaysDeletedDirectory) ) {
				Directory.CreateDirectory(replaysDeletedDirectory);
			}
		}
	}


	/// <summary>
	/// Debug-only playback speed control while watching a replay. PageUp doubles the multiplier up
	/// to a cap of 16, and PageDown halves it with integer division down to a floor of 1 (for
	/// example 3 becomes 1).
	/// </summary>
	void Update () {
		if (general.debugModeCE > 0 && general.isWatchingReplay > 0) {
			if (Input.GetKeyDown (KeyCode.PageUp)) {
				playbackSpeedMultiplier = Mathf.Min( playbackSpeedMultiplier * 2, 16);
			}
			if (Input.GetKeyDown (KeyCode.PageDown)) {
				playbackSpeedMultiplier = Mathf.Max ( 1, playbackSpeedMultiplier / 2);
			}	
		}
	}

	public void SaveReplay (List<string> tlogList) {
	}

	/// <summary>
	/// Builds the file name from the match settings. For example, prefix "r", pvp, 2 players, mode
	/// 3 and human players Ann (local) and Bo give
	/// "r_pvp_2p_m3_Ann_(me)Bo_time_..._v&lt;build&gt;_on_&lt;now&gt;", then any flags, then
	/// fileExtension. Every ":", " ", "/" and "\" in the result becomes "_".
	/// </summary>
	public string CreateFilenameFromGameData (string prefix, int playersCount, int desynced) {
		string fname = prefix + "_";

		if (general.coopMode > 0) {
			fname = fname + "coop_";
		} else {
			fname = fname + "pvp_";
		}

		fname = fname + playersCount.ToString () + "p_";

		fname = fname + "m" + general.gameMode.id.ToString() + "_";

		// Only human players are named, starting at firstPlayerIdThatsHumanOrAI. The "(me)" mark
		// is appended right after the local player's name and its underscore.
		for (int i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; i++) {
			if (general.players [i].isHumanPlayer > 0) {
				fname = fname + general.players [i].name + "_";
				if (general.locallyControlledPlayer != null && general.players [i] == general.locallyControlledPlayer) {
					fname += "(me)";
				}
			}
		}

		fname = fname + "time_" + manageUI.GetTimeString (manageMatch.levelDuration) + "_";

		fname = fname + "v" + general.buildNumber + "_";

		fname = fname + "on_" + DateTime.Now.ToString ("mm-dd-yyyy_HH-mm-ss");

		// When desynced is positive, the name carries the current mismatch count from net.
		if(desynced > 0 ) {
			fname = fname + "_missmatches_" + net.checkSumMissMatches;
			desynced = 1;
		}
		
		// "_ishost" and "_HRights" are mutually exclusive. The second needs the local player to
		// differ from the host yet have host rights or be the server.
		if(net.myPlayerNet != null && net.myPlayerNet == net.hostPlayerNet ) {
			fname += "_ishost";
		}

		if(net.myPlayerNet != null && net.myPlayerNet != net.hostPlayerNet && net.LocalPlayerHasHostRightsOrIsServer() > 0 ) {
			fname += "_HRights";
		}
		
		fname += fileExtension;
		// Cleaning runs last, so characters coming from player names and the time string are
		// covered too.
		fname = ClearFileName (fname);
		return fname;
	}

	/// <summary>
	/// Serializes the replay into memory with the caller's formatter and posts the bytes through
	/// the discord component, but only when IsSendingFilesToDiscordAppropriate allows it.
	/// </summary>
	void SendReplayToDiscordIfAppropriate(int playersCount, 
	                                      string fname, 
	                                      BinaryFormatter formatter,
	                                      Replay replay,
	                                      int desynced
	                                      ) {

		if (IsSendingFilesToDiscordAppropriate(desynced, playersCount) <= 0) {
			return;
		}

		MemoryStream rms = new MemoryStream ();
		formatter.Serialize (rms, replay);
		byte[] b = rms.ToArray ();

		string webHook = "";
		// Picks the webhook. Single-player replays always use the singleplayer hook, even when
		// desynced. For multiplayer, a desync takes precedence over the coop/pvp split.
		if (playersCount <= 1 ) {
			webHook = discord.replaysSingleplayerWebHook;
		} else {
			if (desynced <= 0) {
				if (general.coopMode > 0) {
					webHook = discord.replaysCoopWebHook;
				} else {
					webHook = discord.replaysPvpWebHook;
				}
			} else {
				webHook = discord.replaysDesyncedWebHook;
			}
		}
		discord.SendFileToDiscord (webHook, fname, b, "replay");
	}

	
	/// <summary>
	/// Returns 1 to allow sending, 0 otherwise. It is always 0 when loadGraphicsDegree is below 1.
	/// A non-desynced solo match needs levelDuration of at least 3600: with players 1, desynced 0
	/// and duration 1200 the result is 0, while a desynced solo match gives 1 at any duration.
	/// </summary>
	public int IsSendingFilesToDiscordAppropriate(int desynced, int playersCount) {

		if (general.loadGraphicsDegree < 1) {
			return 0;
		}

		if (desynced <= 0 && playersCount < 2) {
			if (manageMatch.levelDuration < 3600) {
				return 0;
			}
		}

		return 1;
	}


	/// <summary>
	/// Returns 1 on success and 0 on any rejected load. The directory must exist and must list at
	/// least one file, but associatedFname itself is not looked up in that list.
	/// </summary>
	public int LoadReplay(
		string associatedFname,
		int startGameWithSettingsFromReplay = 0//0 start from selected in ui, 1 from replay
	){

		if (Directory.Exists (replayDirectory) == false) {
			Debug.LogWarning ("Replays directory not existing");
			return 0;
		}

		if (replayFileInfos == null || replayFileInfos.Length == 0) {
			GetListOfReplays ();
		}
		if (replayFileInfos == null || replayFileInfos.Length == 0) {
			Debug2.LogError ("Can't load because no replay fileinfo available");
			return 0;
		}

		Debug.Log ("Loading Replay: " + associatedFname);

		BinaryFormatter bf = new BinaryFormatter ();
		// ReplayBinder is given control over type resolution while the Replay object graph is read
		// back.
		bf.Binder = new ReplayBinder ();
		FileStream file = File.Open (replayDirectory + "/" + associatedFname, FileMode.Open);

		Replay replay = null;
		try {
			replay = (Replay)bf.Deserialize (file);
			file.Close ();

		}
		catch (SerializationException e) {
			file.Close ();
			Debug.Log ("Load from file: SerializationException. Most likely a replay from old version of the game: " + e.Message);
			manageUI.ShowToast(localizationManager.dictionary["menus_replay_can_not_be_loaded"] + ". " + localizationManager.dictionary["menus_replay_serialization_error"], Vector3.zero, 0f);
			return 0;
		} catch (System.Security.SecurityException e) {
			file.Close ();
			Debug.Log ("LoadFromFile: no permission to load file: " + e.Message);
			manageUI.ShowToast(localizationManager.dictionary["menus_replay_can_not_be_loaded"] + ". " + localizationManager.dictionary["menus_replay_no_access_error"], Vector3.zero, 0f);
			return 0;
		}

		if(replay != null ) {
			// A differing build is accepted only in debug mode, where it is just logged.
			if( replay.buildNumber == general.buildNumber || general.debugModeCE > 0) {

				if( replay.buildNumber != general.buildNumber) {
					Debug.Log ("Loading replay with missmatching build number");
				}

				// Lines from the stored log are appended to net.localLog and saved before the
				// match is rebuilt.
				if (replay.log != null && replay.log.Length > 0) {
					Debug.Log ("Saving locallog from replay with length: " + replay.log.Length + " gstep: " + net.gameStepId);
					for (int i = 0; i < replay.log.Length; i++) {
						net.localLog.Add (replay.log [i]);
					}
					net.SaveLocalLog (1);
				}
				
				general.noMoreIntro = 1;
				
				
				// The flag is set to 1 only for the duration of the rebuild, so other code can
				// tell a replay is being recreated.
				loadingIsInProgress = 1;
				
				Debug.Log ("Replay loaded successfully: " + associatedFname);
				
				ReCreateEverythingFromReplay (replay, startGameWithSettingsFromReplay);
				
				loadingIsInProgress = 0;
			} else {
				manageUI.ShowToast (localizationManager.dictionary ["menus_replay_can_not_be_loaded"] + ". " + localizationManager.dictionary ["menus_replay_version_missmatch"] + ": " + replay.buildNumber , Vector3.zero, 0f);
				Debug.Log ("Can't load replay from different build. replay build: " + replay.buildNumber + " but game build: " + general.buildNumber);
				return 0;
			}
			file.Close ();
			return 1;
		}
		file.Close ();
		return 0;
	}

	void ReCreateEverythingFromReplay(Replay d, int startGameWithSettingsFromReplay = 0) {


	}

	/// <summary>
	/// Called per lockstep during playback. It refreshes debugText with step and order counters and
	/// ends the replay once gameStepId reaches replayLastGameStep + 50. For example, with a last
	/// step of 1000, the battle quits at step 1050 with result 2 and watching is switched off.
	/// </summary>
	public void UpdateReplayWithNewLockstep() {

		if (general.isWatchingReplay <= 0) {
			return;
		}

		string str = "";

		str = "Replay steps: " + net.gameStepId + "/" + general.replayLastGameStep;
		str = str + "\nOrders: " + manageOrders.orders.Count;
		str = str + "\nChecksums from replay: " + general.gameStepCheckSumsFromReplay.Count;
		str = str + "\nGstep: " + net.gameStepId;
		str = str + "\nLstep: " + net.currentLockStepId;
		str = str + "\nReplay speed: " + playbackSpeedMultiplier;
		str = str + "\n\n";

		str = str + "orders to apply " + manageOrders.orders.Count + " / " + ordersCountAtStartOfReplay;

		debugText = str;

		if (general.isWatchingReplay > 0 && net.gameStepId >= general.replayLastGameStep + 50) {
			manageMatch.matchFinishResult = 2;
			general.QuitBattle (2);
			general.isWatchingReplay = 0;
		}

	}

	/// <summary>
	/// Per-object data lists, public so other components can fill and read them.
	/// </summary>
	public List<ThingData> thingDatas = new List<ThingData>();
	public List<CircleData> circleDatas = new List<CircleData>();
	public List<ArrowData> arrowDatas = new List<ArrowData>();
	public List<PlayerData> playerDatas = new List<PlayerData>();

	public List<string> lastreplayThingStrings = new List<string>();
	public List<string> loadedThingStrings = new List<string>();


	public List<int> playbackGameStepsPerLockstepHistory = new List<int>();
	public List<int> playbackGameStepsPerLockstep = new List<int>();
	public List<int> playbackDTimes = new List<int>();
	/// <summary>
	/// Recorded checksums indexed by game step id; an entry may be null for a step.
	/// </summary>
	public List<CheckSum> playbackCheckSums = new List<CheckSum>();

	/// <summary>
	/// Checks the current state's checksum against the one recorded for the same game step. It is
	/// skipped when not watching and during the first lockstep ids up to 2.
	/// </summary>
	public void CompareReplayChecksums(CheckSum nowSum) {
		
		if (general.isWatchingReplay <= 0) {
			return;
		}
		
		if (net.currentLockStepId > 2) {
			
			if(playbackCheckSums == null) {
				Debug2.LogError ("CompareReplayChecksums: playbackCheckSums null");
				return;
			}
			if(net == null) {
				Debug2.LogError ("CompareReplayChecksums: net null");
				return;
			}
			
			int stepId = 0;

			stepId = net.gameStepId;
		
			
			// Steps beyond the recording end the check quietly, with only a plain log message.
			if(stepId >= playbackCheckSums.Count ) {
				Debug.Log("CompareReplayChecksums: playbackCheckSums["+stepId+"] is out of range, count = " +  playbackCheckSums.Count);
				return;
			}
			
			if(playbackCheckSums[stepId] == null ) {
				//checksum will not be recorded if there was no real change in state
				return;
			}
			

			
			if(stepId < playbackCheckSums.Count) {
				CheckSum checkSum = playbackCheckSums[stepId];
				
				if(checkSum != null) {
					// The recorded entry must carry the same game step id as the current step;
					// otherwise an error is logged and nothing is compared.
					if( net.gameStepId == checkSum.gameStepId ) {
						
						if(nowSum != null) {
							if(nowSum.sum != checkSum.sum) {
								
								string differences = "";
								// When ignoreChecksumDetailLevelFromReplay is set, the message
								// says the mismatch is expected.
								if( general.ignoreChecksumDetailLevelFromReplay > 0 ) {
									differences += "IgnoreChecksumDetailLevelFromReplay = " + general.ignoreChecksumDetailLevelFromReplay + " so missmatch is expected: ";
								}
								differences += "Replay checksum missmatch: " + general.ListCheckSumDifferences(nowSum, checkSum) + "  Current state checksum (gs " + net.gameStepId + ") " + nowSum.sum + " != recorded checksum (gs " + checkSum.gameStepId + "): " + checkSum.sum + " (lstep:" + net.currentLockStepId + ")";
								playBackCheckSumMissMatches++;
								
								// Every mismatch is counted, but only the first two are logged,
								// and only in debug mode.
								if( general.debugModeCE > 0 && playBackCheckSumMissMatches <= 2) {
									
									net.Log (differences);
									Debug.LogError (differences);
									return;
									
								}
								
							}
						} else {
							Debug2.LogError("Checksum of current state null");
							return;
						}
					} else {
						Debug2.LogError("net.gamestepid : " + net.gameStepId + " != recorded sum gamestepid" + checkSum.gameStepId);
						return;
					}
				} else {
					Debug2.LogError("playbackCheckSums[i " + stepId + "] is null");
					return;
				}
			} else {
				Debug.Log ("Lockstepid exceeds range of playbackCheckSums");
			}
			
		}
	}

	/// <summary>
	/// Caches every file in the replay folder, not only .dat files, into replayFileInfos. Returns 0
	/// and keeps the old cache when the folder is missing.
	/// </summary>
	public int GetListOfReplays() {
		if (Directory.Exists (replayDirectory) == false) {
			return 0;
		}
		DirectoryInfo d = new DirectoryInfo (replayDirectory);
		replayFileInfos = d.GetFiles();
		return 1;
	}

	/// <summary>
	/// Does not remove the file. It moves it into the deleted-replays folder, creating that folder
	/// if needed. Returns 1 after the move, and 0 when the source folder is missing or no free
	/// target name was found.
	/// </summary>
	public int DeleteReplay(string associatedFileName) {

		if (Directory.Exists (replayDirectory) == false) {
			Debug.LogWarning ("Replay directory not existing, can't delete at " + associatedFileName);
			return 0;
		}
		if (Directory.Exists (replaysDeletedDirectory) == false) {
			Directory.CreateDirectory (replaysDeletedDirectory);
		}
		
		string originalPath = replayDirectory + "/" + associatedFileName;
		string newPath = replaysDeletedDirectory + "/" + associatedFileName;
		string newPath2 = newPath;
		
		//just in case, there's already a file there. if yes continue with "(n)" where n is the first number that's not pressent there yet
		if (File.Exists (newPath)) {
			int j = 1;
			// The "(n)" suffix goes after the extension, for example "x.dat(1)". Numbers are tried
			// up to the loop bound of 1000.
			newPath2 = newPath + "(" + j + ")";
			for (; j < 1000; j++) {
				if (File.Exists (newPath2) == false) {
					break;
				}
				newPath2 = newPath + "(" + j + ")";
			}
		}

		if (File.Exists (newPath2) == false) {
			File.Move (originalPath, newPath2);
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Set to 1 only while ReCreateEverythingFromReplay runs inside LoadReplay.
	/// </summary>
	public int loadingIsInProgress;
	public int debugLastAction;
	public string fileExtension;
	public string replayDirectory;
	public string replaysDeletedDirectory;
	/// <summary>
	/// Cached by GetListOfReplays and refreshed by LoadReplay only when empty.
	/// </summary>
	public FileInfo[] replayFileInfos;
	
	int ordersCountAtStartOfReplay;

	/// <summary>
	/// Number of checksum mismatches found by CompareReplayChecksums. It gates the two-message
	/// logging limit.
	/// </summary>
	private int playBackCheckSumMissMatches = 0;

	/// <summary>
	/// Multiplier shown in debugText and changed with PageUp/PageDown, kept between 1 and 16 by
	/// those keys.
	/// </summary>
	public int playbackSpeedMultiplier;
	
	/// <summary>
	/// Replaces path separators, colons and spaces with "_" so the name is a single file in the
	/// replay folder.
	/// </summary>
	string ClearFileName(string str) {
		str = str.Replace (":", "_");
		str = str.Replace (" ", "_");
		str = str.Replace ("/", "_");
		str =str.Replace ("\\", "_");
		return str;
	}
	
	//functionality shortcuts
	General general;
	ManageMatch manageMatch;
	ManageOrders manageOrders;
	GenerateMap generateMap;
	ManageContent manageContent;
	Net net;
	ManageUI manageUI;
	Discord discord;
	LocalizationManager localizationManager;

	public string debugText;
}

/// <summary>
/// Serializable snapshot of one match: build, seeds, orders, per-step checksums and lockstep
/// timing, match settings and player data. BinaryFormatter stores fields by name, so renaming or
/// retyping a field can make existing files fail with SerializationException, which LoadReplay
/// reports as a failed load.
/// </summary>
[System.Serializable]
public class Replay {
	public string buildNumber;
	public uint seed;
	public Order[] orders;
	public CheckSum[] gameStepCheckSums;
	public int lastGameStepId;
	public int[] gameStepsWithNextLockstepHistory;
	public int[] gameStepsPerLockstep;
	public int[] dTimes;
	public int mapSizeId;
	public int difficultyLevelId;
	public int activeAIDifficultyIndex;
	public int selectedMonsterHuntId;
	public int numberOfAIPlayers;
	public int multiplayerSeedIsFixed;
	public uint multiplayerSeed;
	public int gameStepsPerLockStepInitial;
	public int gameModeId;
	public int checkSumDetailLevel;
	public int coopMode;
	public int mirrorMapMode;
	public int activePlayersAllVisible;
	public int testResources;
	public int selectedTerrainTypeSetId;
	public int raceChoiceType;
	public int hordeId;
	public int gameSpeed;
	public byte[] checkSumParameters;
	public int[] playerRaceIds;
	public int[] playerTeamDuringSetups;
	public string[] playerNames;
	public ulong[] steamIds;
	public string[] playerDiscordNamesAndTags;
	public string debugStr;
	public string[] log;

	/// <summary>
	/// Copies each argument into its field unchanged. Arrays are stored by reference, not copied.
	/// The parameters mapSize and difficultyId fill mapSizeId and difficultyLevelId.
	/// </summary>
	public Replay(
		string buildNumber,
		uint seed,
		Order[] orders,
		CheckSum[] gameStepCheckSums,
		int lastGameStepId,
		int[] gameStepsWithNextLockstepHistory,
		int[] gameStepsPerLockstep,
		int[] dTimes,
		int mapSize,
		int difficultyId,
	    int activeAIDifficultyIndex,
	    int selectedMonsterHuntId,
		int numberOfAIPlayers,
		int multiplayerSeedIsFixed,
		uint multiplayerSeed,
		int gameStepsPerLockStepInitial,
		int gameModeId,
		int checkSumDetailLevel,
		int coopMode,
	    int mirrorMapMode,
	    int activePlayersAllVisible,
		int testResources,
		int selectedTerrainTypeSetId,
		int raceChoiceType,
		int hordeId,
		int gameSpeed,
		byte[] checkSumParameters,
		int[] playerRaceIds,
		int[] playerTeamDuringSetups,
		string[] playerNames,
		ulong[] steamIds,
		string[] playerDiscordNamesAndTags,
		string debugStr,
		string[] log
	) {
		this.buildNumber = buildNumber;
		this.seed = seed;
		this.orders = orders;
		this.gameStepCheckSums = gameStepCheckSums;
		this.lastGameStepId = lastGameStepId;
		this.gameStepsWithNextLockstepHistory = gameStepsWithNextLockstepHistory;
		this.gameStepsPerLockstep = gameStepsPerLockstep;
		this.dTimes = dTimes;
		this.mapSizeId = mapSize;
		this.difficultyLevelId = difficultyId;
		this.activeAIDifficultyIndex = activeAIDifficultyIndex;
		this.selectedMonsterHuntId = selectedMonsterHuntId;
		this.numberOfAIPlayers = numberOfAIPlayers;
		this.multiplayerSeedIsFixed = multiplayerSeedIsFixed;
		this.multiplayerSeed = multiplayerSeed;
		this.gameStepsPerLockStepInitial = gameStepsPerLockStepInitial;
		this.gameModeId = gameModeId;
		this.checkSumDetailLevel = checkSumDetailLevel;
		this.coopMode = coopMode;
		this.mirrorMapMode = mirrorMapMode;
		this.activePlayersAllVisible = activePlayersAllVisible;
		this.testResources = testResources;
		this.selectedTerrainTypeSetId = selectedTerrainTypeSetId;
		this.raceChoiceType = raceChoiceType;
		this.hordeId = hordeId;
		this.gameSpeed = gameSpeed;
		this.checkSumParameters = checkSumParameters;
		this.playerRaceIds = playerRaceIds;
		this.playerTeamDuringSetups = playerTeamDuringSetups;
		this.playerNames = playerNames;
		this.steamIds = steamIds;
		this.playerDiscordNamesAndTags = playerDiscordNamesAndTags;

		this.debugStr = debugStr;
		this.log = log;
	}
}
