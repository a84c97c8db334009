using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hub of the "Manager" object: references to every sibling manager, the state of the running
/// program and its settings, and the shared helpers. Positions are in thousandths of a grid cell
/// (1000 per cell); int fields are 0/1 flags where the callers test them with > 0.
/// </summary>
public class General : MonoBehaviour
{
	[Header("Managers")]
	public ManageUI manageUI;
	public ManageContent manageContent;
	public ManageMatch manageMatch;
	public ManageSound manageSound;
	public LocalizationManager localizationManager;
	public WorldManager worldManager;
	public Saving saving;
	public Net net;
	public GenerateMap generateMap;
	public ManageAI manageAI;
	public ManageAnalytics manageAnalytics;
	public ManageChat manageChat;
	public ManageColorSchemes manageColorSchemes;
	public ManageCursors manageCursors;
	public ManageHotkeys manageHotkeys;
	public ManageLobbyLines manageLobbyLines;
	public ManageMonsterHunts manageMonsterHunts;
	public ManageMovement manageMovement;
	public ManageOrders manageOrders;
	public ManagePhases managePhases;
	public ManagePopups managePopups;
	public ManagePowers managePowers;
	public ManageProgressSaving manageProgressSaving;
	public ManageSelection manageSelection;
	public ManageSeries manageSeries;
	public ManageStatsRows manageStatsRows;
	public ManageTestScripts manageTestScripts;
	public ManageTimeLimit manageTimeLimit;
	public ManageTokenMarket manageTokenMarket;
	public ManageTokens manageTokens;
	public ManageVillages manageVillages;
	public ManageWorldAI manageWorldAI;
	public MapImporter mapImporter;
	public MatchDB matchDB;
	public NATTNetworkManager nattNetworkManager;
	public PingManager pingManager;
	public QuestManager questManager;
	public QuestUI questUI;
	public RandomTokenSource randomTokenSource;
	public RegionManager regionManager;
	public RewardsManager rewardsManager;
	public SolraniaMatchMaking solraniaMatchMaking;
	public SolraniaServerbrowser solraniaServerbrowser;
	public StatsManager statsManager;
	public SteamGameContent steamGameContent;
	public SteamLobbyChat steamLobbyChat;
	public SteamManager steamManager;
	public TileMapManager tileMapManager;
	public TokenAssigningUI tokenAssigningUI;
	public Tokenopedia tokenopedia;
	public TutorialManager tutorialManager;
	public WorkshopItemUploader workshopItemUploader;
	public WorldSaving worldSaving;
	public WorldSelectionManager worldSelectionManager;
	public WorldTurnsManager worldTurnsManager;
	public WorldUI worldUI;
	public AbilityStatsUI abilityStatsUI;
	public AchievementManager achievementManager;
	public AllTokensShop allTokensShop;
	public AreaGenerator areaGenerator;
	public BattleLogManager battleLogManager;
	public ChallengeManager challengeManager;
	public DebugManager debugManager;
	public DefineAbilities defineAbilities;
	public DefineBattleTypes defineBattleTypes;
	public DefineThingTypes defineThingTypes;
	public Discord discord;
	public EncryptionManager encryptionManager;
	public FreeTokensManager freeTokensManager;
	public GraphicRaycastManager graphicRaycastManager;
	public GridLineOverlap gridLineOverlap;
	public AStar aStar;
	public CameraMoves cameraMoves;

	[Header("Edition and build")]
	public string buildNumber = "1.0.0";
	public int isDemo = 0;
	public int spDemoNumberOfBattlesBeforeEnd = 5;
	public int steamEnabled = 1;
	public int solraniaEnabled = 1;
	public int debugModeCE = 0;
	public byte cheatsAllowed = 0;
	public int unlockAllContent = 0;
	public int loadSounds = 1;
	public int loadGraphicsDegree = 1;
	public int savingReplaysEnabled = 0;
	public int dediLogLevel = 0;
	public int noMatchEndInEditor = 0;
	public int skipMatchIntroAndDialogueInEditor = 0;
	public int autoRunPlayerScripts = 0;
	public int dontCreateWorldCircleContent = 0;
	public int terraFormEnabled = 0;
	public int testLimitThingTypesToId = -1;
	public int testLimitTerrainTypesToId = -1;

	[Header("Battle geometry and rules")]
	public int cellSize = 1000;
	public int angleY = 500;
	public int circleSizeInNodes = 10000;
	public int halfConnectionLength = 500;
	public int meleeRange = 1500;
	public int spawnRangeFromKing = 3500;
	public int speedMin = 100;
	public int speedMax = 4000;
	public float gravity = 1000f;
	public int layerNrMobiles = 9;
	public int aiWallSummonMaxDuration = 10;
	public float cameraDistance = 7.5f;
	public int defaultPort = 7777;
	public int defaultPvpRating = 1000;
	public int maxAllowedPlayersNumberEver = 9;
	public int maxHumanPlayers = 8;
	public int firstPlayerIdThatsHumanOrAI = 1;
	public int startGoldMultiplayer = 300;
	public int maxResourceAmountEverAllowed = 1000000000;
	public int minCreaturePrice = 10;
	public int maxLootAmount = 200;
	public int popLimitSetting = 200;
	public int startOverWorldLives = 3;
	public int overworldKingMaxHPFactor = 3000;
	public int strengthDivider = 100;

	[Header("Tokens")]
	public int tokenPriceMultiplier = 5;
	public int minAnyTokenprice = 75;
	public int tokenMaxPrice = 1000000;
	public int tokenMaxLevelEver = 10;
	public int tokensPerUpgrade = 3;
	public int tokenSellPriceFactor = 500;

	[Header("Defaults")]
	public int defaultRaceId = 0;
	public int defaultAIDifficulty = 1;
	public int defaultMapSize = 0;
	public int defaultGameSpeedForSP = 1000;
	public int gameSpeedMin = 250;
	public int gameSpeedMax = 4000;
	public int autoSelectNextIdleCreatureDefaultValue = 1;

	[Header("Settings kept in PlayerPrefs")]
	public int soundSetting = 800;
	public int ambientSoundSetting = 500;
	public int musicSetting = 600;
	public int fullScreenSetting = 1;
	public int edgeScrollSetting = 1;
	public int screenShakeSetting = 1;
	public int showOwnerSprites = 1;
	public int advertiseMPMatchesOnDiscordSetting = 1;
	public int showEveryonesMovesInActionPhase = 1;
	public int showGrid = 0;
	public int allyColors = 0;
	public int battleTurnEndConfirmation = 0;
	public int showCircleTokensBeforeAttack = 1;
	public int autoSelectNextIdleCreature = 1;
	public int showFullGames = 1;
	public int showGamesInOtherRegions = 1;
	public int showPasswordGames = 1;
	public string localPlayerName = "Player";
	public string localPlayerDiscordName = "";
	public string localPlayerDiscordTag = "";
	public int nrOfTimesWeveAskedForReview;
	public float totalPlayTimeMinutes;
	public int highScore;
	public int totalScoreEver;
	public int score;
	public int overWorldGamesStarted;
	public string steamLanguage = "";
	public MPRegion selectedRegion;

	[Header("Match setup")]
	public GameMode gameMode;
	public AIDifficultyLevel selectedAIDifficulty;
	public MapSize selectedMapSize;
	public MonsterHuntType selectedMonsterHuntType;
	public Race locallySelectedRace;
	public ThingType selectedStartRecruitBaseThingType;
	public int locallySelectedTeam = 1;
	public int locallySelectedHandicapFactor = 1000;
	public int numberOfAIPlayers = 3;
	public int coopMode;
	public int mirrorMapMode;
	public int activePlayersAllVisible;
	public int oneOverWorldLifeMode;
	public int seeAIMoves;
	public int testResources;
	public int gameSpeed = 1000;
	public int userHasChangedGameSpeed;
	public int selectedTerrainTypeSetId;
	public int raceChoiceType;
	public int multiplayerSeedIsFixed;
	public uint multiplayerSeed;
	public uint seed;
	public int checkSumDetailLevel;
	public byte[] checkSumParameters = new byte[0];
	public int dediServerCanHavePassword;
	public string currentLobbyPassword = "";
	public string selectedLobbyName = "";
	public int isMP;
	public int isFindOpponentRanked;
	public int lastJoinedServerIsOfficialServer;

	[Header("Running state")]
	public List<Player> players = new List<Player>();
	public Player locallyControlledPlayer;
	public ViewID viewID = ViewID.none;
	public int isInMainMenu = 1;
	public int battleIsOngoing;
	public int mapGenerationDone;
	public int isWatchingReplay;
	public int noMoreIntro;
	public int humanPlayersNr = 1;
	public int humanNonObserversAtMatchSetup;
	int activePlayersCountAtMatchStart;
	public int ignoreToggleActions;
	public int lastBattleWasAutoSurrendered;
	public float appRunTime;
	public NamedRandom rnd = new NamedRandom();
	public List<UnlockedItemData> recentlyUnlockedItems = new List<UnlockedItemData>();
	public List<LeaderBoardLocal> leaderboards = new List<LeaderBoardLocal>();
	public List<CheckSum> gameStepCheckSumsFromReplay = new List<CheckSum>();
	public int replayLastGameStep;
	public int ignoreChecksumDetailLevelFromReplay;
	public int tsVar = 100000000;
	public int nrOfTSErrors;
	public int resourceAmountHasExceededTSCheckableAmountThisGame;

	[Header("Map editor")]
	public MapData map;
	public ContentCategory selectedCategory;
	public MineType selectedMineType;
	public ThingType selectedThingType;
	public Player selectedPlayer;
	public List<Color> playerColors = new List<Color>();
	public List<StartLocation> startLocations = new List<StartLocation>();

	// Single player games that are not on the overworld give the local human this player slot.
	const int spBattleLocalPlayerIndex = 4;
	float playTimeSaveTimer;
	int settingsLoaded;

	/// <summary>
	/// The deterministic random source of the lockstep simulation: one xorshift sequence seeded by
	/// ResetSetSeed; each draw records its caller and value so checksums can name the last draw.
	/// </summary>
	public class NamedRandom
	{
		uint state = 2463534242;
		public int lastRandomRange;
		public string lastRandomCaller = "";

		public void SetSeed(uint newSeed)
		{
			state = newSeed * 2654435761u + 1013904223u;
			if (state == 0) { state = 2463534242; }
		}

		// Like UnityEngine.Random.Range for ints: max is exclusive, and max <= min returns min.
		public int Range(string caller, int min, int max)
		{
			state ^= state << 13;
			state ^= state >> 17;
			state ^= state << 5;
			long span = (long)max - min;
			lastRandomCaller = caller;
			lastRandomRange = span <= 0 ? min : (int)(min + (long)(state % (ulong)span));
			return lastRandomRange;
		}
	}

	//*********************************
	//START-UP
	//*********************************
	void Awake()
	{
		manageUI = GetComponent<ManageUI>();
		manageContent = GetComponent<ManageContent>();
		manageMatch = GetComponent<ManageMatch>();
		manageSound = GetComponent<ManageSound>();
		localizationManager = GetComponent<LocalizationManager>();
		worldManager = GetComponent<WorldManager>();
		saving = GetComponent<Saving>();
		net = GetComponent<Net>();
		generateMap = GetComponent<GenerateMap>();
		manageAI = GetComponent<ManageAI>();
		manageAnalytics = GetComponent<ManageAnalytics>();
		manageChat = GetComponent<ManageChat>();
		manageColorSchemes = GetComponent<ManageColorSchemes>();
		manageCursors = GetComponent<ManageCursors>();
		manageHotkeys = GetComponent<ManageHotkeys>();
		manageLobbyLines = GetComponent<ManageLobbyLines>();
		manageMonsterHunts = GetComponent<ManageMonsterHunts>();
		manageMovement = GetComponent<ManageMovement>();
		manageOrders = GetComponent<ManageOrders>();
		managePhases = GetComponent<ManagePhases>();
		managePopups = GetComponent<ManagePopups>();
		managePowers = GetComponent<ManagePowers>();
		manageProgressSaving = GetComponent<ManageProgressSaving>();
		manageSelection = GetComponent<ManageSelection>();
		manageSeries = GetComponent<ManageSeries>();
		manageStatsRows = GetComponent<ManageStatsRows>();
		manageTestScripts = GetComponent<ManageTestScripts>();
		manageTimeLimit = GetComponent<ManageTimeLimit>();
		manageTokenMarket = GetComponent<ManageTokenMarket>();
		manageTokens = GetComponent<ManageTokens>();
		manageVillages = GetComponent<ManageVillages>();
		manageWorldAI = GetComponent<ManageWorldAI>();
		mapImporter = GetComponent<MapImporter>();
		matchDB = GetComponent<MatchDB>();
		nattNetworkManager = GetComponent<NATTNetworkManager>();
		pingManager = GetComponent<PingManager>();
		questManager = GetComponent<QuestManager>();
		questUI = GetComponent<QuestUI>();
		randomTokenSource = GetComponent<RandomTokenSource>();
		regionManager = GetComponent<RegionManager>();
		rewardsManager = GetComponent<RewardsManager>();
		solraniaMatchMaking = GetComponent<SolraniaMatchMaking>();
		solraniaServerbrowser = GetComponent<SolraniaServerbrowser>();
		statsManager = GetComponent<StatsManager>();
		steamGameContent = GetComponent<SteamGameContent>();
		steamLobbyChat = GetComponent<SteamLobbyChat>();
		tileMapManager = GetComponent<TileMapManager>();
		tokenAssigningUI = GetComponent<TokenAssigningUI>();
		tokenopedia = GetComponent<Tokenopedia>();
		tutorialManager = GetComponent<TutorialManager>();
		workshopItemUploader = GetComponent<WorkshopItemUploader>();
		worldSaving = GetComponent<WorldSaving>();
		worldSelectionManager = GetComponent<WorldSelectionManager>();
		worldTurnsManager = GetComponent<WorldTurnsManager>();
		worldUI = GetComponent<WorldUI>();
		abilityStatsUI = GetComponent<AbilityStatsUI>();
		achievementManager = GetComponent<AchievementManager>();
		allTokensShop = GetComponent<AllTokensShop>();
		areaGenerator = GetComponent<AreaGenerator>();
		battleLogManager = GetComponent<BattleLogManager>();
		challengeManager = GetComponent<ChallengeManager>();
		debugManager = GetComponent<DebugManager>();
		defineAbilities = GetComponent<DefineAbilities>();
		defineBattleTypes = GetComponent<DefineBattleTypes>();
		defineThingTypes = GetComponent<DefineThingTypes>();
		discord = GetComponent<Discord>();
		encryptionManager = GetComponent<EncryptionManager>();
		freeTokensManager = GetComponent<FreeTokensManager>();
		graphicRaycastManager = GetComponent<GraphicRaycastManager>();
		gridLineOverlap = GetComponent<GridLineOverlap>();
		aStar = GetComponent<AStar>();
		if (Camera.main != null)
		{
			cameraMoves = Camera.main.GetComponent<CameraMoves>();
		}
		GameObject steamManagerObject = GameObject.Find("SteamManager");
		if (steamManagerObject != null)
		{
			steamManager = steamManagerObject.GetComponent<SteamManager>();
		}
		firstStartIntSettings = System.Array.ConvertAll(savedIntSettings, f => (int)GetType().GetField(f).GetValue(this));
		rnd.SetSeed(seed);
	}

	/// <summary>
	/// Runs after every Awake and before the first Update: the managers whose Init nothing else
	/// calls are started here, in dependency order (colours before players, the world manager
	/// before the area generator and selection, the map importer before challenges). ManageContent
	/// then imports the content over the next frames and calls GetSettings, ResetBeforeNextGame and
	/// ManageUI.StartManageUI, which opens the main menu.
	/// </summary>
	void Start()
	{
		manageColorSchemes.Init();
		foreach (ColorScheme cs in manageColorSchemes.colorSchemes)
		{
			playerColors.Add(cs.color);
		}
		managePhases.Init();
		manageTimeLimit.Init();
		manageSeries.Init();
		manageStatsRows.Init();
		statsManager.Init();
		battleLogManager.Init();
		debugManager.Init();
		graphicRaycastManager.Init();
		GetComponent<DialogueManager>().Init();
		tutorialManager.Init();
		abilityStatsUI.Init();
		tokenAssigningUI.Init();
		manageTokens.Init();
		randomTokenSource.Init();
		manageTokenMarket.Init();
		allTokensShop.Init();
		tokenopedia.Init();
		freeTokensManager.Init();
		managePowers.Init();
		questUI.Init();
		questManager.Init();
		worldManager.Init();
		GetComponent<AreaMapSaving>().Init();
		areaGenerator.Init();
		worldTurnsManager.Init();
		worldSelectionManager.Init();
		worldUI.Init();
		worldSaving.Init();
		manageVillages.Init();
		achievementManager.Init();
		mapImporter.Init();
		workshopItemUploader.Init();
		challengeManager.Init();
		GetComponent<MatchMakingUI>().Init();
		GetComponent<SteamLobbyData>().Init();
		steamLobbyChat.Init();
		GetComponent<AIService>().Init();
		GetComponent<AIOverworldGeneric>().Init();

		if (steamManager != null && steamManager.m_bInitialized)
		{
			localPlayerName = Steamworks.SteamFriends.GetPersonaName();
		}
		manageUI.buildNumberText.text = buildNumber;
		manageUI.buildNumberTextShadow.text = buildNumber;
	}

	void Update()
	{
		appRunTime += Time.unscaledDeltaTime;
		totalPlayTimeMinutes += Time.unscaledDeltaTime / 60f;
		// Play time is written once a minute, so a crash loses at most a minute of it.
		playTimeSaveTimer += Time.unscaledDeltaTime;
		if (playTimeSaveTimer >= 60f && settingsLoaded > 0)
		{
			playTimeSaveTimer = 0;
			PlayerPrefs.SetFloat("totalPlayTimeMinutes", totalPlayTimeMinutes);
			PlayerPrefs.Save();
		}
	}

	void OnApplicationQuit()
	{
		SaveSettings();
	}

	//*********************************
	//SETTINGS
	//*********************************
	/// <summary>
	/// Called by ManageContent once the content exists: the stored settings, the chosen language and
	/// region and the unlock and victory progress override the defaults.
	/// </summary>
	public void GetSettings()
	{
		foreach (string f in savedIntSettings)
		{
			System.Reflection.FieldInfo fi = GetType().GetField(f);
			fi.SetValue(this, PlayerPrefs.GetInt(f, (int)fi.GetValue(this)));
		}
		localPlayerDiscordName = PlayerPrefs.GetString("discordName", localPlayerDiscordName);
		localPlayerDiscordTag = PlayerPrefs.GetString("discordTag", localPlayerDiscordTag);
		totalPlayTimeMinutes += PlayerPrefs.GetFloat("totalPlayTimeMinutes", 0);
		if (steamManager == null || !steamManager.m_bInitialized)
		{
			localPlayerName = PlayerPrefs.GetString("localPlayerName", localPlayerName);
		}
		Screen.fullScreen = fullScreenSetting > 0;

		string regionName = PlayerPrefs.GetString("region", "");
		foreach (MPRegion r in regionManager.regions)
		{
			if (r.technicalName == regionName)
			{
				selectedRegion = r;
			}
		}
		string localization = PlayerPrefs.GetString("localization", "");
		if (localization != "")
		{
			localizationManager.SwitchToLocalization(localization);
		}

		SavedProgress s = manageProgressSaving.LoadProgressFromFile();
		if (s != null)
		{
			ApplySavedProgress(s);
		}
		settingsLoaded = 1;
		SetAIDifficultyToNr(PlayerPrefs.GetInt("aiDifficulty", defaultAIDifficulty));
	}

	// The int settings and counters kept in PlayerPrefs under their field names.
	static readonly string[] savedIntSettings = { "soundSetting", "ambientSoundSetting", "musicSetting", "fullScreenSetting",
		"edgeScrollSetting", "screenShakeSetting", "showOwnerSprites", "advertiseMPMatchesOnDiscordSetting",
		"showEveryonesMovesInActionPhase", "showGrid", "allyColors", "battleTurnEndConfirmation", "showCircleTokensBeforeAttack",
		"autoSelectNextIdleCreature", "showFullGames", "showGamesInOtherRegions", "showPasswordGames",
		"nrOfTimesWeveAskedForReview", "highScore", "totalScoreEver", "overWorldGamesStarted" };
	// Their values at a first start, taken in Awake before GetSettings reads the stored ones.
	int[] firstStartIntSettings;

	// Nothing is written before GetSettings has read the stored values, so defaults never overwrite them.
	public void SaveSettings()
	{
		if (settingsLoaded <= 0)
		{
			return;
		}
		foreach (string f in savedIntSettings)
		{
			PlayerPrefs.SetInt(f, (int)GetType().GetField(f).GetValue(this));
		}
		PlayerPrefs.SetString("localPlayerName", localPlayerName);
		PlayerPrefs.SetString("discordName", localPlayerDiscordName);
		PlayerPrefs.SetString("discordTag", localPlayerDiscordTag);
		PlayerPrefs.SetFloat("totalPlayTimeMinutes", totalPlayTimeMinutes);
		if (selectedAIDifficulty != null)
		{
			PlayerPrefs.SetInt("aiDifficulty", selectedAIDifficulty.id);
		}
		PlayerPrefs.Save();
	}

	public void SetFullScreen(int newValue)
	{
		fullScreenSetting = newValue;
		Screen.fullScreen = newValue > 0;
		SaveSettings();
	}

	public void SetShowGrid(int newValue)
	{
		showGrid = newValue;
		manageUI.toggleShowGrid.SetIsOnWithoutNotify(newValue > 0);
		tileMapManager.RefreshTileMapNextFrame();
		SaveSettings();
	}

	// The settings menu's controls call these when they change. While ManageUI.ShowSettingsMenu
	// fills the controls (ignoreToggleActions) they do nothing. The sound sliders show the stored
	// level divided by 10.
	public void SetSound(float newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		soundSetting = Mathf.RoundToInt(newValue * 10);
		SaveSettings();
	}

	public void SetAmbientSound(float newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		ambientSoundSetting = Mathf.RoundToInt(newValue * 10);
		SaveSettings();
	}

	public void SetMusic(float newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		musicSetting = Mathf.RoundToInt(newValue * 10);
		SaveSettings();
	}

	public void SetScrollSpeed(float newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		cameraMoves.scrollSpeed = newValue;
		SaveSettings();
	}

	public void SetZoomSpeed(float newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		cameraMoves.zoomSpeed = newValue;
		SaveSettings();
	}

	public void SetEdgeScroll(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		edgeScrollSetting = newValue;
		SaveSettings();
	}

	public void SetScreenShake(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		screenShakeSetting = newValue;
		SaveSettings();
	}

	public void SetShowOwnerSprites(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		showOwnerSprites = newValue;
		SaveSettings();
	}

	public void SetAdvertiseMPMatchesOnDiscord(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		advertiseMPMatchesOnDiscordSetting = newValue;
		SaveSettings();
	}

	public void SetShowEveryonesMovesInActionPhase(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		showEveryonesMovesInActionPhase = newValue;
		SaveSettings();
	}

	public void SetAllyColors(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		allyColors = newValue;
		SaveSettings();
	}

	public void SetBattleTurnEndConfirmation(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		battleTurnEndConfirmation = newValue;
		SaveSettings();
	}

	public void SetShowCircleTokensBeforeAttack(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		showCircleTokensBeforeAttack = newValue;
		SaveSettings();
	}

	public void SetAutoSelectNextIdleCreature(int newValue)
	{
		if (ignoreToggleActions > 0)
		{
			return;
		}
		autoSelectNextIdleCreature = newValue;
		SaveSettings();
	}

	// The resolution dropdown lists ManageResolutions.resolutionsV2.
	public void SetResolution(int newValue)
	{
		Vector2 resolution = manageUI.manageResolutions.resolutionsV2[newValue];
		Screen.SetResolution((int)resolution.x, (int)resolution.y, Screen.fullScreen);
	}

	// The settings menu's reset, once confirmed: the settings that the menu shows (savedIntSettings up to
	// autoSelectNextIdleCreature, the camera's speeds, the UI scale and the region) take a first start's
	// values and are saved, and the menu shows them.
	public void ResetAppSettings()
	{
		int fullScreenInMatch = fullScreenSetting;
		for (int i = 0; i <= System.Array.IndexOf(savedIntSettings, "autoSelectNextIdleCreature"); i++)
		{
			GetType().GetField(savedIntSettings[i]).SetValue(this, firstStartIntSettings[i]);
		}
		cameraMoves.scrollSpeed = cameraMoves.defaultScrollSpeed;
		cameraMoves.zoomSpeed = cameraMoves.defaultZoomSpeed;
		// In a match the settings menu locks full screen and the UI scale, so they stay as they are.
		if (isInMainMenu > 0)
		{
			manageUI.SetCanvasScalerToUIScale(1);
		}
		else
		{
			fullScreenSetting = fullScreenInMatch;
		}
		SetRegion(null);
		SetShowGrid(showGrid);
		SetFullScreen(fullScreenSetting);
		manageUI.confirmResetAppSettingsMenu.SetActive(false);
		manageUI.ShowSettingsMenu();
		manageUI.ShowToast(localizationManager.dictionary["menus_settings_has_been_reset"]);
	}

	public void SetDiscordName(string newName)
	{
		localPlayerDiscordName = newName;
		SaveSettings();
	}

	public void SetDiscordTag(string newTag)
	{
		localPlayerDiscordTag = newTag;
		SaveSettings();
	}

	public void SetNrOfTimesReviewAsked(int newValue, int save)
	{
		nrOfTimesWeveAskedForReview = newValue;
		if (save > 0)
		{
			SaveSettings();
		}
	}

	public void SetScores()
	{
		SaveSettings();
	}

	public void SetLocalization(string fname)
	{
		if (localizationManager.SwitchToLocalization(fname) > 0)
		{
			PlayerPrefs.SetString("localization", fname);
			PlayerPrefs.Save();
		}
	}

	public void SetRegion(MPRegion region)
	{
		selectedRegion = region;
		PlayerPrefs.SetString("region", region != null ? region.technicalName : "");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The developer switch behind the Z+C+9 keys: flips debug mode, which shows the debug panels
	/// and lets the chat cheats work.
	/// </summary>
	public void ToggleDebugMode()
	{
		debugModeCE = debugModeCE > 0 ? 0 : 1;
		Debug.Log("Debug mode: " + debugModeCE);
		manageUI.ShowToast("Debug mode: " + debugModeCE, Vector3.zero);
	}

	/// <summary>
	/// The local Steam account id, or 0 while Steam is not running.
	/// </summary>
	public ulong TryGetLocalPlayerSteamId()
	{
		if (SteamManager.Initialized)
		{
			return Steamworks.SteamUser.GetSteamID().m_SteamID;
		}
		return 0;
	}

	public void Log(string str)
	{
		Debug.Log(str);
	}

	public string ClearFileName(string str)
	{
		foreach (char c in System.IO.Path.GetInvalidFileNameChars())
		{
			str = str.Replace(c, '_');
		}
		return str.Replace(":", "_").Replace(" ", "_").Replace("/", "_").Replace("\\", "_");
	}

	//*********************************
	//UNLOCKS AND PROGRESS
	//*********************************
	// Progress keys: the content kind and its id, e.g. "race_1" or "mh_3".
	void CollectProgressItems(List<string> keys, List<UnLockable> unLockables, List<VictoryCounts> counts)
	{
		foreach (Race r in manageContent.races) { keys.Add("race_" + r.id); unLockables.Add(r.unLockable); counts.Add(r.victoryCounts); }
		foreach (AIDifficultyLevel a in manageContent.aiDifficultyLevels) { keys.Add("ai_" + a.id); unLockables.Add(a.unLockable); counts.Add(a.victoryCounts); }
		foreach (MonsterHuntType m in manageContent.monsterHuntTypes) { keys.Add("mh_" + m.id); unLockables.Add(m.unLockable); counts.Add(m.victoryCounts); }
		foreach (GameMode g in manageContent.gameModes) { keys.Add("gm_" + g.id); unLockables.Add(g.unLockable); counts.Add(g.victoryCounts); }
		foreach (MapSize m in manageContent.mapSizes) { keys.Add("ms_" + m.id); unLockables.Add(m.unLockable); counts.Add(null); }
		foreach (TokenType t in manageContent.tokenTypes) { keys.Add("tt_" + t.id); unLockables.Add(null); counts.Add(t.victoryCounts); }
	}

	void ApplySavedProgress(SavedProgress s)
	{
		List<string> keys = new List<string>();
		List<UnLockable> unLockables = new List<UnLockable>();
		List<VictoryCounts> counts = new List<VictoryCounts>();
		CollectProgressItems(keys, unLockables, counts);
		for (int i = 0; i < keys.Count; i++)
		{
			if (unLockables[i] != null && s.unlockedKeys.Contains(keys[i]))
			{
				unLockables[i].locked = 0;
			}
			int k = s.victoryKeys.IndexOf(keys[i]);
			if (counts[i] != null && k >= 0 && k < s.wins.Count && k < s.losses.Count)
			{
				counts[i].wins = s.wins[k];
				counts[i].losses = s.losses[k];
			}
		}
	}

	/// <summary>
	/// Writes what is unlocked and every victory count to the progress file.
	/// </summary>
	public void SaveUnlockedStatusesAndProgress(int showToast)
	{
		SavedProgress s = new SavedProgress();
		List<string> keys = new List<string>();
		List<UnLockable> unLockables = new List<UnLockable>();
		List<VictoryCounts> counts = new List<VictoryCounts>();
		CollectProgressItems(keys, unLockables, counts);
		for (int i = 0; i < keys.Count; i++)
		{
			if (unLockables[i] != null && unLockables[i].locked <= 0)
			{
				s.unlockedKeys.Add(keys[i]);
			}
			if (counts[i] != null && (counts[i].wins > 0 || counts[i].losses > 0))
			{
				s.victoryKeys.Add(keys[i]);
				s.wins.Add(counts[i].wins);
				s.losses.Add(counts[i].losses);
			}
		}
		manageProgressSaving.SaveProgressToFile(s, showToast);
	}

	public void UnlockRace(Race r)
	{
		if (r == null || r.unLockable.locked <= 0) { return; }
		r.unLockable.locked = 0;
		manageProgressSaving.unlockedNewRacesSinceLastGameStart++;
		recentlyUnlockedItems.Add(new UnlockedItemData { race = r });
	}

	public void UnlockAiDifficultyLevel(AIDifficultyLevel a)
	{
		if (a == null || a.unLockable.locked <= 0) { return; }
		a.unLockable.locked = 0;
		recentlyUnlockedItems.Add(new UnlockedItemData { aiDifficultyLevel = a });
	}

	public void UnLockMonsterHunt(MonsterHuntType m)
	{
		if (m == null || m.unLockable.locked <= 0) { return; }
		m.unLockable.locked = 0;
		manageProgressSaving.unlockedNewMonsterHuntSinceLastGameStart++;
		recentlyUnlockedItems.Add(new UnlockedItemData { monsterHuntType = m });
	}

	/// <summary>
	/// After a won game, unlocks every locked item whose criterion this game met: the difficulty
	/// (or a harder one), the starting recruit, the hunted monster or the race played. Items with
	/// no criterion unlock on any single player win.
	/// </summary>
	public void UnLockNewContentFromGameVictory()
	{
		int before = recentlyUnlockedItems.Count;
		foreach (Race r in manageContent.races)
		{
			if (WonCriterion(r.unLockable) > 0) { UnlockRace(r); }
		}
		foreach (AIDifficultyLevel a in manageContent.aiDifficultyLevels)
		{
			if (WonCriterion(a.unLockable) > 0) { UnlockAiDifficultyLevel(a); }
		}
		foreach (MonsterHuntType m in manageContent.monsterHuntTypes)
		{
			if (WonCriterion(m.unLockable) > 0) { UnLockMonsterHunt(m); }
		}
		foreach (MapSize ms in manageContent.mapSizes)
		{
			if (WonCriterion(ms.unLockable) > 0)
			{
				ms.unLockable.locked = 0;
				recentlyUnlockedItems.Add(new UnlockedItemData { mapSize = ms });
			}
		}
		if (recentlyUnlockedItems.Count > before)
		{
			SaveUnlockedStatusesAndProgress(0);
		}
	}

	int WonCriterion(UnLockable u)
	{
		if (u == null || u.locked <= 0)
		{
			return 0;
		}
		if (u.unlockAIDifficultyLevel != null)
		{
			return selectedAIDifficulty != null && selectedAIDifficulty.id >= u.unlockAIDifficultyLevel.id ? 1 : 0;
		}
		if (u.winGameWithStartRecruitBaseThingType != null)
		{
			return u.winGameWithStartRecruitBaseThingType == selectedStartRecruitBaseThingType ? 1 : 0;
		}
		if (u.winMonsterHuntType != null)
		{
			return gameMode.hasOverWorld > 0 && u.winMonsterHuntType == selectedMonsterHuntType ? 1 : 0;
		}
		if (u.winWithRace != null)
		{
			return u.winWithRace == locallySelectedRace ? 1 : 0;
		}
		return humanNonObserversAtMatchSetup <= 1 ? 1 : 0;
	}

	//*********************************
	//MATCH SETTINGS
	//*********************************
	public void ActivateGameMode(GameMode newGameMode)
	{
		gameMode = newGameMode;
		if (gameMode.coopNotAllowed > 0)
		{
			coopMode = 0;
		}
	}

	public void SetCoopMode(int newValue, int refreshUI)
	{
		coopMode = newValue;
		if (refreshUI > 0 && manageContent.appInitializationDone > 0)
		{
			manageUI.UpdateLobbyTitleText();
			manageColorSchemes.RefreshAllPlayersColors();
		}
	}

	public void SetMirrorMapMode(int newValue, int refreshUI)
	{
		mirrorMapMode = newValue;
		if (refreshUI > 0 && manageContent.appInitializationDone > 0 && manageUI.multiStep1Menu.activeSelf)
		{
			manageUI.RefreshMPSetup(0, 0);
		}
	}

	/// <summary>
	/// A locked difficulty cannot be chosen.
	/// </summary>
	public void SetAIDifficultyToNr(int id)
	{
		if (id < 0 || id >= manageContent.aiDifficultyLevels.Count)
		{
			Debug.LogError("SetAIDifficultyToNr: out of range: " + id);
			return;
		}
		AIDifficultyLevel a = manageContent.aiDifficultyLevels[id];
		if (a.unLockable != null && a.unLockable.locked > 0)
		{
			return;
		}
		selectedAIDifficulty = a;
		SaveSettings();
	}

	/// <summary>
	/// The AI number options' handler: nr of the free slots become AI players.
	/// </summary>
	public void SetNumberOfAIPlayersToNr(int nr)
	{
		if (nr < 0 || nr >= maxAllowedPlayersNumberEver - firstPlayerIdThatsHumanOrAI)
		{
			Debug.LogError("SetNumberOfAIPlayersToNr: out of range: " + nr);
			return;
		}
		numberOfAIPlayers = nr;
		manageUI.RefreshAiNumberButtonsActivity();
		net.SendNewSettingsInMultiplayerIfNeeded();
	}

	/// <summary>
	/// The map size options' handler. A locked size cannot be chosen.
	/// </summary>
	public void SetMapSizeToNr(int id)
	{
		if (id < 0 || id >= manageContent.mapSizes.Count)
		{
			Debug.LogError("SetMapSizeToNr: out of range: " + id);
			return;
		}
		MapSize m = manageContent.mapSizes[id];
		if (m.unLockable != null && m.unLockable.locked > 0)
		{
			return;
		}
		selectedMapSize = m;
		manageUI.RefreshSizeButtonsActivity();
		net.SendNewSettingsInMultiplayerIfNeeded();
	}

	/// <summary>
	/// The match setup's game mode choice (the game mode dropdown's position is the mode's id):
	/// World is the overworld campaign, Battle a single battle.
	/// </summary>
	public void SetGameModeToNr(int id)
	{
		if (net.CantInteractBecauseNotServerInMpGameOrGameStartedOrRanked() > 0 || id < 0 || id >= manageContent.gameModes.Count)
		{
			return;
		}
		ActivateGameMode(manageContent.gameModes[id]);
		if (manageUI.multiStep1Menu.activeSelf)
		{
			manageUI.RefreshMPSetup(0, 0);
		}
		net.SendNewSettingsInMultiplayerIfNeeded();
	}

	public void SetMonsterHuntTo(MonsterHuntType m)
	{
		selectedMonsterHuntType = m;
	}

	public void SetGameSettingsToDefaultPvp()
	{
		ActivateGameMode(manageContent.gameModes[1]);
		SetCoopMode(0, 1);
		SetMirrorMapMode(0, 0);
		numberOfAIPlayers = 0;
		activePlayersAllVisible = 0;
		testResources = 0;
		selectedAIDifficulty = manageContent.aiDifficultyLevels[defaultAIDifficulty];
		selectedMapSize = manageContent.mapSizes[defaultMapSize];
	}

	public void SetAdvancedMatchSettingsToDefault()
	{
		seeAIMoves = 0;
		cheatsAllowed = 0;
		popLimitSetting = 200;
		manageTimeLimit.timeLimitEnabled = 0;
		manageTimeLimit.baseTime = 120;
		manageTimeLimit.unitTime = 20;
		manageSeries.winsRequired = manageSeries.defaultWinsRequired;
	}

	/// <summary>
	/// Names of the advanced match settings that differ from their defaults, or "" when none do.
	/// </summary>
	public string GetAdvancedSettignsThatAreNotDefault()
	{
		List<string> l = new List<string>();
		if (manageTimeLimit.timeLimitEnabled > 0) { l.Add("time limit " + manageTimeLimit.baseTime + "+" + manageTimeLimit.unitTime); }
		if (seeAIMoves > 0) { l.Add("see AI moves"); }
		if (cheatsAllowed > 0) { l.Add("cheats"); }
		if (popLimitSetting != 200) { l.Add("population limit " + popLimitSetting); }
		if (manageSeries.winsRequired > manageSeries.defaultWinsRequired) { l.Add("series " + manageSeries.winsRequired); }
		return string.Join(", ", l);
	}

	public GameSettings CreateGameSettings()
	{
		List<PlayerNet> pns = new List<PlayerNet>();
		if (net.playerNets != null)
		{
			pns.AddRange(net.playerNets);
		}
		int n = pns.Count;
		uint[] netIds = new uint[n];
		int[] playerIds = new int[n], raceIds = new int[n], teams = new int[n], handicaps = new int[n], ratings = new int[n];
		string[] names = new string[n], discordNames = new string[n], dlcs = new string[n];
		ulong[] steamIds = new ulong[n];
		uint dediId = 0, hostRightsId = 0;
		for (int i = 0; i < n; i++)
		{
			PlayerNet pn = pns[i];
			Player p = net.PlayerFromPlayerNet(pn);
			netIds[i] = pn.netId.Value;
			playerIds[i] = p != null ? p.id : -1;
			raceIds[i] = p != null ? p.race.id : 0;
			teams[i] = p != null ? p.teamDuringSetup : 0;
			handicaps[i] = p != null ? p.handicapFactor : 1000;
			names[i] = p != null ? p.name : pn.selectedName;
			discordNames[i] = pn.discordNameAndTag;
			steamIds[i] = pn.steamIdUlong;
			ratings[i] = p != null ? p.GetLeaderBoardScore((int)LeaderBoardID.ratingPvp) : 0;
			dlcs[i] = pn.ownedDLCs;
			if (pn.isDedicatedServerHost > 0) { dediId = pn.netId.Value; }
			if (pn.hasHostRights > 0) { hostRightsId = pn.netId.Value; }
		}
		string mapName = mapImporter.selectedMapStorage != null ? mapImporter.selectedMapStorage.directoryInfo.Name : "";
		ulong[] published = mapImporter.currentMapData != null && mapImporter.currentMapData.publishedFileID > 0 ? new ulong[] { mapImporter.currentMapData.publishedFileID } : new ulong[0];
		return new GameSettings(selectedMapSize.id, selectedAIDifficulty.id, numberOfAIPlayers, multiplayerSeedIsFixed, multiplayerSeed,
			net.gameStepsPerLockstep, gameMode.id, checkSumDetailLevel, checkSumParameters, net.hostPlayerNet != null ? net.hostPlayerNet.netId.Value : 0,
			netIds, playerIds, raceIds, teams, handicaps, names, steamIds, discordNames, ratings, dlcs, coopMode, mirrorMapMode,
			activePlayersAllVisible, testResources, selectedTerrainTypeSetId, raceChoiceType, oneOverWorldLifeMode, battleIsOngoing, gameSpeed,
			dediId, hostRightsId, currentLobbyPassword, dediServerCanHavePassword, selectedLobbyName, mapName, manageSeries.currentMatch,
			manageSeries.winsRequired, popLimitSetting, cheatsAllowed, manageTimeLimit.baseTime, manageTimeLimit.unitTime,
			manageTimeLimit.timeLimitEnabled, seeAIMoves, published);
	}

	/// <summary>
	/// Takes over match settings from a save (isLoading 1) or from the host. A host's settings
	/// also carry each networked player's slot, race, team and handicap, which are applied to the
	/// existing players; a save recreates its players itself.
	/// </summary>
	public void ApplyGameSettings(GameSettings gs, int isLoading)
	{
		selectedMapSize = manageContent.mapSizes[Mathf.Clamp(gs.mapSizeId, 0, manageContent.mapSizes.Count - 1)];
		selectedAIDifficulty = manageContent.aiDifficultyLevels[Mathf.Clamp(gs.activeAIDifficultyIndex, 0, manageContent.aiDifficultyLevels.Count - 1)];
		ActivateGameMode(manageContent.gameModes[Mathf.Clamp(gs.gameModeId, 0, manageContent.gameModes.Count - 1)]);
		numberOfAIPlayers = gs.numberOfAIPlayers;
		multiplayerSeedIsFixed = gs.multiplayerSeedIsFixed;
		multiplayerSeed = gs.multiplayerSeed;
		checkSumDetailLevel = gs.checkSumDetailLevel;
		checkSumParameters = gs.checkSumParameters ?? new byte[0];
		coopMode = gs.coopMode;
		mirrorMapMode = gs.mirrorMapMode;
		activePlayersAllVisible = gs.activePlayersAllVisible;
		testResources = gs.testResources;
		selectedTerrainTypeSetId = gs.selectedTerrainTypeSetId;
		raceChoiceType = gs.raceChoiceType;
		oneOverWorldLifeMode = gs.oneOverWorldLifeMode;
		gameSpeed = Mathf.Clamp(gs.gameSpeed, gameSpeedMin, gameSpeedMax);
		currentLobbyPassword = gs.password ?? "";
		dediServerCanHavePassword = gs.dediServerCanHavePassword;
		selectedLobbyName = gs.lobbyName ?? "";
		popLimitSetting = gs.popLimit;
		cheatsAllowed = gs.cheatsAllowed;
		seeAIMoves = gs.seeAIMoves;
		manageTimeLimit.baseTime = gs.baseTime;
		manageTimeLimit.unitTime = gs.unitTime;
		manageTimeLimit.timeLimitEnabled = gs.timeLimitEnabled;
		manageSeries.currentMatch = gs.multipleMatchesCurrent;
		manageSeries.winsRequired = gs.multipleMatchesMax;
		if (isLoading > 0)
		{
			return;
		}
		if (!string.IsNullOrEmpty(gs.mapName) && (mapImporter.selectedMapStorage == null || mapImporter.selectedMapStorage.directoryInfo.Name != gs.mapName))
		{
			MapStorage ms = mapImporter.FindMapStorage(mapImporter.mapsDirectory, gs.mapName, mapImporter.multiMapStorages);
			if (ms != null)
			{
				mapImporter.SelectMap(ms);
			}
		}
		if (gs.playerNetNetids == null || net.playerNets == null)
		{
			return;
		}
		for (int i = 0; i < gs.playerNetNetids.Length; i++)
		{
			int pid = gs.playerNetPlayerIds[i];
			if (pid < 0 || pid >= players.Count)
			{
				continue;
			}
			foreach (PlayerNet pn in net.playerNets)
			{
				if (pn != null && pn.netId.Value == gs.playerNetNetids[i])
				{
					foreach (Player other in players)
					{
						if (other.playerNet == pn) { other.playerNet = null; }
					}
					Player p = players[pid];
					p.playerNet = pn;
					p.race = manageContent.races[Mathf.Clamp(gs.playerNetRaceIds[i], 0, manageContent.races.Count - 1)];
					p.teamDuringSetup = gs.playerNetTeams[i];
					p.handicapFactor = gs.playerNetHandicapFactors[i];
					p.name = gs.playerNetNames[i];
					p.steamId = gs.playerNetSteamIds[i];
					p.discordNameAndTag = gs.playerNetDiscordNamesAndTags[i];
				}
			}
		}
		UpdateWhoControlsWhatPlayer();
	}

	//*********************************
	//PLAYERS
	//*********************************
	/// <summary>
	/// A fresh list of maxAllowedPlayersNumberEver players: id 0 is the neutral owner of monsters,
	/// the others are the slots humans and AIs take. AI races are drawn from the seeded source, so
	/// every client gets the same ones.
	/// </summary>
	public void CreatePlayers()
	{
		players.Clear();
		locallyControlledPlayer = null;
		for (int i = 0; i < maxAllowedPlayersNumberEver; i++)
		{
			Player p = new Player(i);
			if (i < manageContent.playerTypes.Count)
			{
				p.playerType = manageContent.playerTypes[i];
				p.name = p.playerType.name;
			}
			if (i >= firstPlayerIdThatsHumanOrAI && manageContent.racesRecommendedForAI.Count > 0)
			{
				p.race = manageContent.racesRecommendedForAI[rnd.Range("CreatePlayers", 0, manageContent.racesRecommendedForAI.Count)];
			}
			players.Add(p);
		}
	}

	/// <summary>
	/// Decides who plays each slot. In multiplayer every player net keeps its slot or takes the
	/// next free one from firstPlayerIdThatsHumanOrAI on, the host first; a dedicated server host
	/// only watches. In single player the local human takes the first slot on the overworld (it
	/// owns the start circle) and slot 4 in a battle. numberOfAIPlayers of the remaining slots
	/// become AIs (all of them on the overworld); the rest sit out with team 0.
	/// </summary>
	public void UpdateWhoControlsWhatPlayer()
	{
		if (players.Count <= 0)
		{
			CreatePlayers();
		}
		locallyControlledPlayer = null;
		List<PlayerNet> pns = new List<PlayerNet>();
		if (isMP > 0 && net.playerNets != null)
		{
			foreach (PlayerNet pn in net.playerNets)
			{
				if (pn != null) { pns.Add(pn); }
			}
			pns.Sort((a, b) => (a == net.hostPlayerNet ? 0 : 1).CompareTo(b == net.hostPlayerNet ? 0 : 1));
		}
		foreach (Player p in players)
		{
			if (p.playerNet != null && !pns.Contains(p.playerNet))
			{
				p.playerNet = null;
			}
			p.isHumanPlayer = 0;
			p.isAIPlayer = 0;
			p.isLocallyControlledPlayer = 0;
		}
		Player localHuman = null;
		if (pns.Count > 0)
		{
			foreach (PlayerNet pn in pns)
			{
				Player p = players.Find(x => x.playerNet == pn);
				if (p == null)
				{
					p = players.Find(x => x.id >= firstPlayerIdThatsHumanOrAI && x.playerNet == null);
					if (p == null) { continue; }
					p.playerNet = pn;
					p.teamDuringSetup = pn.isDedicatedServerHost > 0 ? 0 : p.id;
					p.name = pn.selectedName;
					p.steamId = pn.steamIdUlong;
					p.discordNameAndTag = pn.discordNameAndTag;
					if (pn.selectedRace != null) { p.race = pn.selectedRace; }
				}
				p.isHumanPlayer = 1;
				if (pn == net.myPlayerNet) { localHuman = p; }
			}
		}
		else
		{
			int index = gameMode.hasOverWorld > 0 ? firstPlayerIdThatsHumanOrAI : spBattleLocalPlayerIndex;
			localHuman = players[Mathf.Min(index, players.Count - 1)];
			localHuman.isHumanPlayer = 1;
			localHuman.name = localPlayerName;
			if (localHuman.teamDuringSetup <= 0) { localHuman.teamDuringSetup = localHuman.id; }
		}
		if (localHuman != null)
		{
			localHuman.isLocallyControlledPlayer = 1;
			localHuman.handicapFactor = locallySelectedHandicapFactor;
			if (locallySelectedRace != null && (pns.Count <= 0 || localHuman.playerNet == net.myPlayerNet))
			{
				localHuman.race = locallySelectedRace;
			}
			locallyControlledPlayer = localHuman;
		}
		int aisLeft = gameMode.hasOverWorld > 0 ? players.Count : numberOfAIPlayers;
		foreach (Player p in players)
		{
			if (p.id < firstPlayerIdThatsHumanOrAI || p.isHumanPlayer > 0)
			{
				continue;
			}
			if (aisLeft > 0)
			{
				aisLeft--;
				p.isAIPlayer = 1;
				if (p.teamDuringSetup <= 0) { p.teamDuringSetup = p.id; }
			}
			else
			{
				p.teamDuringSetup = 0;
			}
		}
		RefreshHumanPlayersNr();
	}

	/// <summary>
	/// Everything that follows from the slots, races and teams: diplomacy (own team, and in co-op
	/// all humans and all AIs), observers, population limits, each player's own copies of the
	/// abilities and thing types, and colours.
	/// </summary>
	public void PostProcessPlayers()
	{
		foreach (Player p in players)
		{
			p.diplomacy.Clear();
			foreach (Player q in players)
			{
				int allied = p == q || (p.teamDuringSetup > 0 && p.teamDuringSetup == q.teamDuringSetup) ? 1 : 0;
				if (coopMode > 0 && p.id >= firstPlayerIdThatsHumanOrAI && q.id >= firstPlayerIdThatsHumanOrAI
					&& p.teamDuringSetup > 0 && q.teamDuringSetup > 0 && p.isHumanPlayer == q.isHumanPlayer)
				{
					allied = 1;
				}
				p.diplomacy.Add(allied);
			}
			p.isObserver = p.id >= firstPlayerIdThatsHumanOrAI && p.teamDuringSetup <= 0 && gameMode.hasOverWorld <= 0 ? 1 : 0;
			p.UpdatePopulationLimit(popLimitSetting);
		}
		manageTokens.CreatePlayerAbilities();
		manageTokens.CreatePlayerThingTypes();
		RefreshHumanPlayersNr();
		manageColorSchemes.RefreshAllPlayersColors();
	}

	/// <summary>
	/// Humans who still play: those with a player net other than a dedicated server host, or the
	/// single player human; observers are not counted.
	/// </summary>
	public void RefreshHumanPlayersNr()
	{
		int n = 0;
		foreach (Player p in players)
		{
			if (p != null && p.isHumanPlayer > 0 && p.teamDuringSetup > 0 && (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0))
			{
				n++;
			}
		}
		humanPlayersNr = Mathf.Max(n, 1);
	}

	public void MakePlayerObserver(Player p)
	{
		p.isObserver = 1;
		if (p == locallyControlledPlayer)
		{
			manageUI.youAreObserverBadge.SetActive(true);
		}
	}

	public Player FirstNonObserverActivePlayer()
	{
		foreach (Player p in players)
		{
			if (p != null && p.id >= firstPlayerIdThatsHumanOrAI && p.isObserver <= 0 && p.defeatedThisBattle <= 0 && p.teamDuringSetup > 0)
			{
				return p;
			}
		}
		return null;
	}

	public int GetActivePlayersCountAtMatchStart()
	{
		return activePlayersCountAtMatchStart;
	}

	//*********************************
	//GAME FLOW
	//*********************************
	/// <summary>
	/// Clears everything a previous game left: battle objects, orders, world circles and areas,
	/// quests, tokens and per-game counters.
	/// </summary>
	public void CleanLastGame()
	{
		battleIsOngoing = 0;
		mapGenerationDone = 0;
		nrOfTSErrors = 0;
		resourceAmountHasExceededTSCheckableAmountThisGame = 0;
		generateMap.CleanLastGame();
		manageMatch.CleanLastBattle();
		manageOrders.CleanLastBattle();
		manageUI.CleanLastBattle();
		manageUI.ResetLocallySpentResourcesCompletely();
		cameraMoves.CleanLastBattle();
		foreach (WorldCircle wc in worldManager.worldCircles)
		{
			if (wc != null) { Destroy(wc.gameObject); }
		}
		areaGenerator.CleanLastGame();
		questManager.CleanLastGame();
		worldUI.CleanLastGame();
		manageTokens.CleanLastGame();
		achievementManager.CleanLastGame();
		tutorialManager.CleanLastGame();
		manageSound.ResetSoundsDisabledTimers();
		foreach (StartLocation s in new List<StartLocation>(startLocations))
		{
			if (s != null) { Destroy(s.gameObject); }
		}
		startLocations.Clear();
	}

	/// <summary>
	/// Back to the menus after loading or after a game: the previous game is cleaned, the match is
	/// paused, a fresh set of players waits for the next setup and the menus' main theme plays.
	/// </summary>
	public void ResetBeforeNextGame()
	{
		CleanLastGame();
		manageMatch.Pause();
		viewID = ViewID.none;
		isInMainMenu = 1;
		isWatchingReplay = 0;
		noMoreIntro = 0;
		humanNonObserversAtMatchSetup = 0;
		activePlayersCountAtMatchStart = 0;
		managePhases.Reset();
		manageSeries.ClearSeries();
		ResetSetSeed(0);
		CreatePlayers();
		UpdateWhoControlsWhatPlayer();
		manageColorSchemes.RefreshAllPlayersColors();
		manageSound.PlayMainThemeIfNotPlaying();
	}

	public void ResetSetSeed(int newSeed)
	{
		seed = multiplayerSeedIsFixed > 0 ? multiplayerSeed + (uint)newSeed : (uint)newSeed;
		rnd.SetSeed(seed);
	}

	/// <summary>
	/// Starts a battle: the overworld battle b, or with b null the game itself: a single battle on
	/// the selected map, or on the overworld a new world. The players must exist (CreatePlayers,
	/// UpdateWhoControlsWhatPlayer, PostProcessPlayers).
	/// </summary>
	public void StartBattle(WorldBattle b)
	{
		if (b == null && gameMode.hasOverWorld > 0)
		{
			StartNewOverworldGame();
			return;
		}
		if (b != null)
		{
			cameraMoves.SaveCameraPosBeforeBattle();
		}
		generateMap.CleanLastBattle();
		manageMatch.CleanLastBattle();
		manageOrders.CleanLastBattle();
		manageUI.CleanLastBattle();
		cameraMoves.CleanLastBattle();
		GetComponent<DialogueManager>().NewLevel();
		battleLogManager.NewBattle();
		statsManager.NewBattle();
		manageMatch.StartBattle(b);
		manageTokens.PrepareForBattle(b);

		if (b != null && b.worldCircle != null)
		{
			MapStorage ms = mapImporter.FindMapStorage(mapImporter.worldMapDirectory, b.worldCircle.mapName, mapImporter.worldMapStorages);
			if (ms != null)
			{
				mapImporter.selectedMapStorage = ms;
			}
			mapImporter.LoadMapPart1FromFile();
		}
		else
		{
			// The serializer gives the importer a blank map, so the selected map is read for every battle.
			mapImporter.LoadMapPart1FromFile();
		}

		foreach (Player p in players)
		{
			p.defeatedThisBattle = 0;
			p.hasBecomeObserverMessageSent = 0;
			p.alivePlayersAfterDefeated = -1;
			p.aiRecruitsThisBattle = 0;
			p.spawnTurn = 0;
			p.startLocation = null;
			p.checkSums.Clear();
			p.battleStats = new BattleStats(this, p);
			p.orderLists.Clear();
			p.orderLists.Add(new OrderList());
			// On the overworld the players stay: the units of their last battle are not in this one.
			p.thingsBattle.Clear();
			if (p.id < firstPlayerIdThatsHumanOrAI)
			{
				continue;
			}
			if (b != null)
			{
				// Players without units in the contested circle sit this battle out, but a help
				// circle that joined fights.
				p.isObserver = 0;
				p.defeatedThisBattle = b.players.Contains(p) || (b.helpCircleJoined > 0 && p == worldManager.lastBattleHelpPlayer) ? 0 : 1;
			}
			else
			{
				p.isObserver = p.teamDuringSetup <= 0 ? 1 : 0;
				p.defeatedThisBattle = p.isObserver;
				p.spawnTurn = p.isObserver > 0 ? int.MaxValue : 0;
				if (p.isObserver <= 0)
				{
					int gold = startGoldMultiplayer + testResources + (p.isAIPlayer > 0 ? selectedAIDifficulty.bonusResources : 0);
					p.startGold = Mathf.Clamp(gold, 0, maxResourceAmountEverAllowed);
					p.SetResources(0, p.startGold);
				}
			}
		}

		if (b != null)
		{
			// The lands the local player owns produce their gold for every battle that it joins.
			locallyControlledPlayer.resources[0] += manageVillages.GetTotalCircleProfit();
		}

		viewID = ViewID.battle;
		isInMainMenu = 0;
		battleIsOngoing = 1;
		mapGenerationDone = 0;
		RefreshHumanPlayersNr();
		humanNonObserversAtMatchSetup = 0;
		activePlayersCountAtMatchStart = 0;
		foreach (Player p in players)
		{
			if (p.id >= firstPlayerIdThatsHumanOrAI && p.isObserver <= 0 && p.defeatedThisBattle <= 0)
			{
				activePlayersCountAtMatchStart++;
				if (p.isHumanPlayer > 0 && (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0))
				{
					humanNonObserversAtMatchSetup++;
				}
			}
		}

		net.BattleStartedOrWasLoaded();
		if (generateMap.GenerationProcess() <= 0)
		{
			string mapName = mapImporter.selectedMapStorage != null ? mapImporter.selectedMapStorage.directoryInfo.Name : "";
			manageUI.ShowToast(localizationManager.RTags1(localizationManager.dictionary["other_no_map_found"], mapName), Vector3.zero);
		}
		mapGenerationDone = 1;
		manageAI.StartAIs();
		managePhases.SetPhaseTo(Phase.giveOrders);
		manageColorSchemes.RefreshAllPlayersColors();
		manageUI.ActivateUIAtStartOfBattle();
		manageUI.manageIngamePlayerInfos.CreateInfos();
		manageTimeLimit.ResetTimer();
		manageAnalytics.GameStart();
		if (gameMode.hasOverWorld <= 0 && noMoreIntro <= 0)
		{
			manageUI.ShowMatchIntro();
		}
	}

	/// <summary>
	/// Leaves the running battle. reason below 0 means the connection was lost and is kept as the
	/// match result. A multiplayer match rewards its win or loss XP. On the overworld the surviving
	/// units go back to the world map; otherwise the end-of-game statistics are shown.
	/// </summary>
	public void QuitBattle(int reason)
	{
		if (battleIsOngoing <= 0 && viewID != ViewID.battle)
		{
			return;
		}
		if (reason < 0)
		{
			manageMatch.matchFinishResult = reason;
		}
		challengeManager.CheckChallengesAtQuitGame();
		battleIsOngoing = 0;
		manageMatch.matchIsFinished = 1;
		if (gameMode.hasOverWorld > 0)
		{
			locallyControlledPlayer.worldStats.battles++;
			locallyControlledPlayer.worldStats.battleStatsSumTotal.AddNumbersFromOtherBattle(locallyControlledPlayer.battleStats);
			generateMap.CleanLastBattle();
			manageMatch.CleanLastBattle();
			mapGenerationDone = 0;
			manageUI.FromBattleToWorld();
			worldManager.RespawnIfDeadLocalPlayer();
		}
		else
		{
			manageMatch.Pause();
			manageUI.ShowStatsMenu();
		}
		SaveSettings();
	}

	/// <summary>
	/// The local player gives up the battle: in a match with other humans a surrender is sent,
	/// otherwise the battle is lost at once.
	/// </summary>
	public void QuitOrSurrenderBattle()
	{
		manageUI.HideAllMenus();
		if (battleIsOngoing <= 0)
		{
			return;
		}
		if (net.IsInNetworkMatch() > 0 && humanPlayersNr > 1)
		{
			manageMatch.SendSurrender();
		}
		else
		{
			manageMatch.DeclareMatchLost();
		}
	}

	/// <summary>
	/// On the overworld the save taken before the battle is loaded and the local player's units
	/// walk into the same circle again. A single battle starts over with the same players.
	/// </summary>
	public void RestartBattle()
	{
		if (gameMode.hasOverWorld > 0)
		{
			string path = saving.saveGameDirectory + "/" + saving.preBattleSaveSubFolder + "/" + saving.preBattleSaveFname;
			if (!System.IO.File.Exists(path))
			{
				manageUI.ShowToast(localizationManager.dictionary["menus_invalid_savegame"], Vector3.zero);
				return;
			}
			// Loading is only allowed from the world view.
			battleIsOngoing = 0;
			viewID = ViewID.world;
			worldManager.isReloadingBecauseBattle = 1;
			StartLoading(path, 0);
			return;
		}
		List<Player> old = new List<Player>(players);
		manageMatch.Pause();
		generateMap.CleanLastBattle();
		CreatePlayers();
		for (int i = 0; i < old.Count && i < players.Count; i++)
		{
			players[i].race = old[i].race;
			players[i].name = old[i].name;
			players[i].teamDuringSetup = old[i].teamDuringSetup;
			players[i].handicapFactor = old[i].handicapFactor;
			players[i].playerNet = old[i].playerNet;
			players[i].steamId = old[i].steamId;
		}
		UpdateWhoControlsWhatPlayer();
		PostProcessPlayers();
		ResetSetSeed(1);
		StartBattle(null);
	}

	/// <summary>
	/// After the last life is lost: a new overworld game with the same race, difficulty and
	/// monster hunt, with fresh players.
	/// </summary>
	public void RestartGameOverworld()
	{
		CleanLastGame();
		ResetSetSeed(overWorldGamesStarted + 1);
		CreatePlayers();
		UpdateWhoControlsWhatPlayer();
		PostProcessPlayers();
		StartNewOverworldGame();
	}

	/// <summary>
	/// Per-game state of the tokens, markets, quests and tutorial starts over, then the world is
	/// generated and shown. The local human starts with the multiplayer start gold.
	/// </summary>
	void StartNewOverworldGame()
	{
		battleIsOngoing = 0;
		manageProgressSaving.unlockedNewRacesSinceLastGameStart = 0;
		manageProgressSaving.unlockedNewMonsterHuntSinceLastGameStart = 0;
		overWorldGamesStarted++;
		SaveSettings();
		if (locallyControlledPlayer != null)
		{
			locallyControlledPlayer.SetResources(0, startGoldMultiplayer + testResources);
			if (oneOverWorldLifeMode > 0)
			{
				locallyControlledPlayer.overworldLives = 1;
			}
		}
		randomTokenSource.NewGame();
		defineBattleTypes.NewGame();
		mapImporter.NewGame();
		tokenopedia.StartNewGame();
		managePowers.NewGame();
		freeTokensManager.NewGame();
		allTokensShop.NewGame();
		tokenAssigningUI.NewGame();
		tutorialManager.StartNewGame();
		viewID = ViewID.world;
		isInMainMenu = 0;
		worldManager.CreateNewWorld();
		achievementManager.CheckOnOverworldGameStart();
		manageAnalytics.GameStart();
		manageUI.HideAllMenus();
		manageUI.ShowWorldUI();
	}

	/// <summary>
	/// Ends the running game and goes back to the menus; quitApplication above 0 also closes the
	/// program.
	/// </summary>
	public void QuitGame(int quitApplication)
	{
		if (battleIsOngoing > 0)
		{
			QuitBattle(2);
		}
		manageMatch.Pause();
		viewID = ViewID.none;
		isInMainMenu = 1;
		SaveSettings();
		if (quitApplication > 0)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Loads a save game. showToast above 0 confirms the load with a toast.
	/// </summary>
	public void StartLoading(string path, int showToast)
	{
		GameState gs = null;
		if (System.IO.File.Exists(path))
		{
			gs = saving.LoadGameStateFromFile(path);
		}
		if (gs == null)
		{
			manageUI.ShowToast(localizationManager.dictionary["menus_invalid_savegame"], Vector3.zero);
			return;
		}
		manageUI.HideAllMenus();
		isInMainMenu = 0;
		saving.Load(gs);
		if (gs.monsterOwnerPlayerId >= 0 && gs.monsterOwnerPlayerId < players.Count)
		{
			manageMatch.monsterOwnerPlayer = players[gs.monsterOwnerPlayerId];
		}
		if (gameMode.hasOverWorld <= 0)
		{
			viewID = ViewID.battle;
			manageUI.ActivateUIAtStartOfBattle();
		}
		if (showToast > 0)
		{
			manageUI.ShowToast(localizationManager.dictionary["other_loading_done"], Vector3.zero);
		}
	}

	//*********************************
	//LEADERBOARDS
	//*********************************
	/// <summary>
	/// The leaderboard dropdown: its value is the board's id (ManageUI.UpdateLeaderBoardDropDown),
	/// and the board's scores are shown when they arrive.
	/// </summary>
	public void SetLeaderBoard(int newValue)
	{
		manageUI.selectedLeaderBoard = steamManager.leaderboardCustoms[newValue];
		manageUI.selectedLeaderBoard.DownloadScoresAroundCurrentUserOrTopScoresIfNoCurrentUserSore();
	}

	/// <summary>
	/// The shown board downloads the scores around the local player, the rating boards the scores
	/// of the players in the lobby (their ratings drive the Elo update), the others the local
	/// player's own score.
	/// </summary>
	public void DownloadAndRefreshLeaderBoardScores()
	{
		if (steamEnabled <= 0 || steamManager == null || !steamManager.m_bInitialized)
		{
			return;
		}
		List<Player> lobbyPlayers = players.FindAll(p => p != null && p.steamId > 0);
		foreach (LeaderBoardCustom lb in steamManager.leaderboardCustoms)
		{
			if (!lb.leaderboard_initialized)
			{
				continue;
			}
			if (lb == manageUI.selectedLeaderBoard)
			{
				lb.DownloadScoresAroundCurrentUserOrTopScoresIfNoCurrentUserSore();
			}
			else if (lb.scoreIsAddedOnTopOfExistingScore == 2 && isMP > 0 && lobbyPlayers.Count > 0)
			{
				lb.DownloadCertainPlayerScores(lobbyPlayers);
			}
			else
			{
				lb.DownloadMyScore();
			}
		}
	}

	//*********************************
	//RESOURCE SHADOW CHECK
	//*********************************
	/// <summary>
	/// Each player keeps a shadow of its resources, tsres, that moves by this amount whenever the
	/// resources move; a resource total that changed without its shadow is counted in
	/// nrOfTSErrors. The mapping is linear, so shadows of sums are sums of shadows.
	/// </summary>
	public long CalcTSAmount(int resourceTypeId, int amount)
	{
		return amount * (7919 + 104729L * resourceTypeId);
	}

	/// <summary>
	/// -1 when the shadow check cannot hold this game: on the overworld, where gold is also changed
	/// directly, or once an amount reached the cap region where gains are cut.
	/// </summary>
	public int TsIsApplicable()
	{
		if (gameMode.hasOverWorld > 0 || resourceAmountHasExceededTSCheckableAmountThisGame > 0)
		{
			return -1;
		}
		return 1;
	}

	//*********************************
	//GRID AND MATH
	//*********************************
	static int FloorDiv(int a, int b)
	{
		return a >= 0 ? a / b : -((-a + b - 1) / b);
	}

	/// <summary>
	/// Grid cell holding a position; cell g covers g*cellSize up to (g+1)*cellSize.
	/// </summary>
	public V2Int CalcGridPos(V2Int pos1000)
	{
		return new V2Int(FloorDiv(pos1000.x, cellSize), FloorDiv(pos1000.y, cellSize));
	}

	public V2Int SnapToGrid1000(V2Int pos1000)
	{
		V2Int g = CalcGridPos(pos1000);
		return new V2Int(g.x * cellSize, g.y * cellSize);
	}

	public V2Int ClampToMap1000(V2Int pos1000)
	{
		int max = (manageMovement.mapSizeGrids - 1) * cellSize;
		return new V2Int(Mathf.Clamp(pos1000.x, 0, max), Mathf.Clamp(pos1000.y, 0, max));
	}

	public int GridPosIsInMap(V2Int gridPos)
	{
		if (gridPos == null || gridPos.x < 0 || gridPos.y < 0 || gridPos.x >= manageMovement.mapSizeGrids || gridPos.y >= manageMovement.mapSizeGrids)
		{
			return 0;
		}
		return 1;
	}

	public int GridPosIs1000InMap(V2Int pos1000)
	{
		if (pos1000 == null)
		{
			return 0;
		}
		return GridPosIsInMap(CalcGridPos(pos1000));
	}

	/// <summary>
	/// The step of at most distance units from 'from' toward 'to', in integer math so every client
	/// gets the same result.
	/// </summary>
	public static V2Int TranslateTowardsPoint(V2Int from, V2Int to, int distance)
	{
		int d = V2Int.Distance(from, to);
		if (d <= 0)
		{
			return new V2Int(0, 0);
		}
		long step = Mathf.Min(distance, d);
		return new V2Int((int)((to.x - from.x) * step / d), (int)((to.y - from.y) * step / d));
	}

	/// <summary>
	/// An offset of the given length in a direction drawn from the seeded source.
	/// </summary>
	public V2Int TranslateInRandomDirectionDeterministic(V2Int currentPos, int distance)
	{
		V2Int dir = new V2Int(0, 0);
		while (dir.x == 0 && dir.y == 0)
		{
			dir = new V2Int(rnd.Range("TranslateInRandomDirection", -1000, 1001), rnd.Range("TranslateInRandomDirection", -1000, 1001));
		}
		return TranslateTowardsPoint(currentPos, V2Int.APlusB(currentPos, dir), distance);
	}

	/// <summary>
	/// A shuffled copy drawn from the seeded source, so every client gets the same order.
	/// </summary>
	public List<Thing> ListThingShuffledDeterministic(List<Thing> list)
	{
		List<Thing> result = new List<Thing>(list);
		for (int i = result.Count - 1; i > 0; i--)
		{
			int j = rnd.Range("ListThingShuffledDeterministic", 0, i + 1);
			Thing t = result[i];
			result[i] = result[j];
			result[j] = t;
		}
		return result;
	}

	/// <summary>
	/// Reads the ids an order carries, packed as numbers joined by commas ("12,7,30").
	/// </summary>
	public int[] UnPackIntArray(string packed)
	{
		string[] parts = packed.Split(',');
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			int.TryParse(parts[i], out result[i]);
		}
		return result;
	}

	public string ListCheckSumDifferences(CheckSum a, CheckSum b)
	{
		string s = "";
		if (a.gameStepId != b.gameStepId) { s += "gameStepId " + a.gameStepId + "/" + b.gameStepId + " "; }
		if (a.allThingsCount != b.allThingsCount) { s += "things " + a.allThingsCount + "/" + b.allThingsCount + " "; }
		if (a.resourcesTotal != b.resourcesTotal) { s += "resources " + a.resourcesTotal + "/" + b.resourcesTotal + " "; }
		if (a.thingPositions != b.thingPositions) { s += "positions " + a.thingPositions + "/" + b.thingPositions + " "; }
		if (a.thingHps != b.thingHps) { s += "hps " + a.thingHps + "/" + b.thingHps + " "; }
		if (a.pastOrdersCount != b.pastOrdersCount) { s += "orders " + a.pastOrdersCount + "/" + b.pastOrdersCount + " "; }
		if (a.pastOrdersSum != b.pastOrdersSum) { s += "orderSum " + a.pastOrdersSum + "/" + b.pastOrdersSum + " "; }
		if (a.lastRandomRange != b.lastRandomRange || a.lastRandomCaller != b.lastRandomCaller) { s += "rnd " + a.lastRandomCaller + ":" + a.lastRandomRange + "/" + b.lastRandomCaller + ":" + b.lastRandomRange + " "; }
		if (a.lastCreatedThingIdsSum != b.lastCreatedThingIdsSum) { s += "created " + a.lastCreatedThingIdsSum + "/" + b.lastCreatedThingIdsSum + " "; }
		if (a.lastDestroyedThingIdsSum != b.lastDestroyedThingIdsSum) { s += "destroyed " + a.lastDestroyedThingIdsSum + "/" + b.lastDestroyedThingIdsSum + " "; }
		if (a.thingAbilityEffectIdSum != b.thingAbilityEffectIdSum) { s += "effects " + a.thingAbilityEffectIdSum + "/" + b.thingAbilityEffectIdSum + " "; }
		if (a.playerThingsCounts != null && b.playerThingsCounts != null)
		{
			for (int i = 0; i < a.playerThingsCounts.Length && i < b.playerThingsCounts.Length; i++)
			{
				if (a.playerThingsCounts[i] != b.playerThingsCounts[i]) { s += "p" + i + " things " + a.playerThingsCounts[i] + "/" + b.playerThingsCounts[i] + " "; }
			}
		}
		return s;
	}

	//*********************************
	//MAP EDITOR
	//*********************************
	public void SelectCategory(ContentCategory category)
	{
		selectedCategory = category;
	}

	public void SelectMineType(MineType mineType)
	{
		selectedMineType = mineType;
		selectedCategory = ContentCategory.mines;
	}

	public void SelectThingType(ThingType thingType)
	{
		selectedThingType = thingType;
		selectedCategory = ContentCategory.things;
	}

	public void SelectPlayer(Player player)
	{
		selectedPlayer = player;
	}
}
