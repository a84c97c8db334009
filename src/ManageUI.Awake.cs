/*
 * Wires up the main UI controller when the scene loads by gathering every piece of the UI it later
 * drives, giving its tuning values their starting numbers, and starting a few sibling components.
 * The sibling managers on the same GameObject are fetched first and four of them are initialised.
 * Scene objects are then located by name through GameObject.Find and Transform.Find, and their
 * Text, Toggle, Slider, Dropdown, InputField and button components are cached in fields of the
 * partial class. The body ends by setting timers, sizes and colours and calling two helpers that
 * depend on fields assigned earlier in the same method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.Video;

public partial class ManageUI : MonoBehaviour
{
    /// <summary>
    /// Runs once when Unity loads this component, before any Start. Every later lookup assumes the
    /// four menu roots were activated at the top, because GameObject.Find returns only active
    /// objects. An unguarded lookup whose object isn't found throws a NullReferenceException, and
    /// the steps after it do not run.
    /// </summary>
    void Awake()
    {
        // The four roots are switched on before any lookup so that objects nested under them can
        // be found by name. Most stay active afterwards; matchMakingProgressShower is switched off
        // again further down.
        menus.SetActive(true);
        worldMenus.SetActive(true);
        worldExtraMenus.SetActive(true); 
        overlayMenus.SetActive(true);

        // Each of these GetComponent calls searches only the GameObject this script sits on. A
        // manager that isn't attached leaves its field null, with no error until that field is
        // used.
        general = GetComponent<General>();
        manageMatch = GetComponent<ManageMatch>();
        net = GetComponent<Net>();
        manageOrders = GetComponent<ManageOrders>();
        generateMap = GetComponent<GenerateMap>();
        manageSound = GetComponent<ManageSound>();
        manageCursors = GetComponent<ManageCursors>();
        manageResolutions = GetComponent<ManageResolutions>();
        nattNetworkManager = GetComponent<NATTNetworkManager>();
        manageHotkeys = GetComponent<ManageHotkeys>();
        manageChat = GetComponent<ManageChat>();
        manageSelection = GetComponent<ManageSelection>();
        manageReplays = GetComponent<ManageReplays>();
        manageStatsRows = GetComponent<ManageStatsRows>();
        ai = GetComponent<ManageAI>();
        localizationManager = GetComponent<LocalizationManager>();
        discord = GetComponent<Discord>();
        manageLobbyLines = GetComponent<ManageLobbyLines>();
        solraniaServerbrowser = GetComponent<SolraniaServerbrowser>();
        regionManager = GetComponent<RegionManager>();
        managePhases = GetComponent<ManagePhases>();
        mapImporter = GetComponent<MapImporter>();
        tutorialManager = GetComponent<TutorialManager>();
        tileMapManager = GetComponent<TileMapManager>();
        dialogueManager = GetComponent<DialogueManager>();
        managePopups = GetComponent<ManagePopups>();
        manageIngamePlayerInfos = GetComponent<ManageIngamePlayerInfos>();
        manageTimeLimit = GetComponent<ManageTimeLimit>();
        solraniaMatchMaking = GetComponent<SolraniaMatchMaking>();
        steamLobbyManager = GetComponent<SteamLobbyManager>();
        steamLobbyData = GetComponent<SteamLobbyData>();
        worldManager = GetComponent<WorldManager>();
        // The StatsManager component is stored in manageWorldStats, so the field name and the
        // component type differ.
        manageWorldStats = GetComponent<StatsManager>();
        managePowers = GetComponent<ManagePowers>();
        

        // These four Init calls run only after every sibling reference above has been assigned.
        // They run inside this component's Awake, so they are not ordered against the other
        // components' own Awake methods.
        managePopups.Init();
        manageIngamePlayerInfos.Init();

        manageLobbyLines.Init();

        manageChat.Init();

        // This lookup has no null guard, so the scene needs an active object named SteamManager
        // that has a SteamManager component.
        steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>();

        lowerLeftInfo = GameObject.Find("LowerLeftInfo").GetComponent<Text>();

        thingButtonsGridObject = GameObject.Find("ThingButtonsGrid");
        // A Unity object reference converts to false when it is null or destroyed. If
        // ThingButtonsGrid isn't found, thingButtonsGrid stays unset and the rest of Awake still
        // runs.
        if (thingButtonsGridObject)
        {
            thingButtonsGrid = thingButtonsGridObject.GetComponent<GridLayoutGroup>();
        }
        flyingLabelsGroup = GameObject.Find("FlyingLabelsGroup");

        // general was taken from this same GameObject above, so this call searches that same
        // GameObject for ManageContent.
        manageContent = general.GetComponent<ManageContent>();

        creatingThing = GameObject.Find("CreatingThing").GetComponent<CreatingThing>();
        // Camera.main returns the first enabled camera tagged MainCamera. Without one, this line
        // throws and the remaining setup is skipped.
        cameraMoves = Camera.main.GetComponent<CameraMoves>();
      

       
       

        // The tooltip group has to carry an Image and a direct child named Text. The Text
        // component cached here is used later by UpdateToolTipWidth.
        toolTipGroup = GameObject.Find("ToolTipGroup");
        toolTipBackImage = toolTipGroup.GetComponent<Image>();
        toolTipTextObject = toolTipGroup.transform.Find("Text").gameObject;
        toolTipTextComponent = toolTipTextObject.GetComponent<Text>();
        

        startMenu = GameObject.Find("StartMenu");
        confirmQuitAppMenu = GameObject.Find("ConfirmQuitAppMenu");
        // These optional widgets go through a temporary variable and a truthiness check, so the
        // scene may leave them out without breaking Awake.
        GameObject tmpFeedbackQuit = GameObject.Find("FeedbackOnQuitInput");
        if (tmpFeedbackQuit)
        {
            feedbackOnQuitInput = tmpFeedbackQuit.GetComponent<InputField>();
        }

        GameObject tmpFilterSettingsOpen = GameObject.Find("FilterSettingsOpen");
        if (tmpFilterSettingsOpen)
        {
            filterSettingsOpen = tmpFilterSettingsOpen.GetComponent<MainMenuButtons>();
        }


        GameObject tmpLocalPlayerNameField = GameObject.Find("LocalPlayerNameField");
        if (tmpLocalPlayerNameField)
        {
            localPlayerNameField = tmpLocalPlayerNameField.GetComponent<InputField>();
        }
        mpButtonsRaces = GameObject.Find("ButtonsMPRaces");
        spButtonsRaces = GameObject.Find("ButtonsSPRaces");
        findOpponentButtonsRaces = GameObject.Find("ButtonsFindOpponentRaces");

        // The in-game menu title and subtitle are looked up unguarded, so objects named
        // InGameMenuTitle and UnderTitleText need to exist and be active.
        inGameMenu = GameObject.Find("InGameMenu");
        inGameMenuTitleText = GameObject.Find("InGameMenuTitle").GetComponent<Text>();
        inGameMenuUnderTitleTextObject = GameObject.Find("UnderTitleText").gameObject;
        inGameMenuUnderTitleText = inGameMenuUnderTitleTextObject.GetComponent<Text>();

        GameObject tmpUnderTitletext = GameObject.Find("UnderTitleTextWorld").gameObject;
        underTitleTextWorld = tmpUnderTitletext.GetComponent<Text>();
        
      

        // The pause button's two labels are its children named Text and Text (1), stored as the
        // label and its shadow. Both have to be direct children.
        ingameMenuPauseButton = GameObject.Find("pauseUnPauseButtonInMenu").GetComponent<Button>();
        ingameMenuPauseButtonText = ingameMenuPauseButton.transform.Find("Text").GetComponent<Text>();
        ingameMenuPauseButtonTextShadow = ingameMenuPauseButton.transform.Find("Text (1)").GetComponent<Text>();

        // The lookup string is ConfirmQuiMatch, so the scene object needs exactly that name for
        // the field to be filled.
        confirmQuitMatchmenu = GameObject.Find("ConfirmQuiMatch");
        confirmQuitSeriesMenu = GameObject.Find("ConfirmQuitSeriesMenu");
        GameObject quitSeriesTextObject = GameObject.Find("QuitSeriesText");
        if (quitSeriesTextObject != null)
        {
            quitSeriesText = quitSeriesTextObject.GetComponent<Text>();
        }

        newGameRacesMenu = GameObject.Find("NewGameRaces");
        // Only this lookup logs when it fails. GameObject.Find simply returns null in that case,
        // and no exception is raised here.
        if (newGameRacesMenu == null) { Debug.Log("newGameRacesMenu null"); }
        newGameSkirmishMenu = GameObject.Find("NewGameComputers");
        multiStep1Menu = GameObject.Find("MultiStep1Menu");


        // GetComponent is called directly on the Find result, so StartAsServer has to exist and
        // carry MainMenuButtons.
        startAsServerGeneralButton = GameObject.Find("StartAsServer").GetComponent<MainMenuButtons>();

        loadingBarImg = GameObject.Find("LoadingBarFill").GetComponent<Image>();

        settingsMenu = GameObject.Find("SettingsMenu");
        
        showDebugSettingsButton = GameObject.Find("ShowDebugSettings");
        toggleShowEveryonesMovesInAction = GameObject.Find("ToggleShowEveryonesMovesInAction").GetComponent<Toggle>();
        toggleShowGrid = GameObject.Find("ToggleShowGrid").GetComponent<Toggle>();

        creditsMenu = GameObject.Find("CreditsMenu");
        loadGameMenu = GameObject.Find("LoadGameMenu");
        mapTitleText = GameObject.Find("MapTitleText").GetComponent<Text>();
        inGameUI = GameObject.Find("InGameUI");
        statsMenu = GameObject.Find("StatsMenu");
        finishedStatsGeneral = GameObject.Find("FinishedStatsGeneral");
        finishedStatsCreated = GameObject.Find("FinishedStatsCreated");
        finishedStatsDestroyed = GameObject.Find("FinishedStatsDestroyed");

        // Plain GameObject references like these are never dereferenced in Awake. If one isn't
        // found, the field stays null until code elsewhere reads it.
        worldCanvas = GameObject.Find("WorldCanvas");
        movingHereObject = GameObject.Find("MovingHere");
        textBubblesGroup = GameObject.Find("TextBubblesGroup");
        menuBackImage = GameObject.Find("MenuBackImage");
        menuBackDarken = GameObject.Find("MenuBackDarken");

        // Only QualityToggle is optional. The edge-scroll and Discord toggles below it are read
        // without a guard.
        GameObject tmpQualityToggleFind = GameObject.Find("QualityToggle");
        if (tmpQualityToggleFind != null)
        {
            qualityToggle = tmpQualityToggleFind.GetComponent<Toggle>();
        }
        edgeScrollToggle = GameObject.Find("EdgeScrollToggle").GetComponent<Toggle>();
        advertiseMPMatchesOnDiscordToggle = GameObject.Find("AdvertiseMPMatchesOnDiscordToggle").GetComponent<Toggle>();


        dummyParent = GameObject.Find("DummyParent");

       
        loadGameContent = GameObject.Find("LoadGameContent");
       
        saveGameMenu = GameObject.Find("SaveGameMenu");
        saveGameContent = GameObject.Find("SaveGameContent");
        saveFileNameInputObject = GameObject.Find("SaveFileNameInput");
        // The save-file input field is taken from the object located on the line above. That
        // object therefore has to exist before this line runs.
        saveFileNameInput = saveFileNameInputObject.GetComponent<InputField>();
        overWriteMenu = GameObject.Find("OverWriteMenu");

        cheatsBlock = GameObject.Find("CheatsBlock");
        updateSkipOption = GameObject.Find("UpdateSkipOption");

        buildNumberGroup = GameObject.Find("BuildNumberGroup");
        buildNumberText = GameObject.Find("BuildNumber").GetComponent<Text>();
        buildNumberTextShadow = GameObject.Find("BuildNumberShadow").GetComponent<Text>();
        gameSpeedTextIngame = GameObject.Find("GameSpeedTextIngame").GetComponent<Text>();
      
        quitLobbyAsHostConfirmation = GameObject.Find("QuitLobbyAsHostConfirmation");
        aiDifficultyButtons = GameObject.Find("AiDifficultyButtons");
        mapSizeButtonsAI = GameObject.Find("MapSizeButtonsAI");
        mapSizeOptionsWorld= GameObject.Find("MapSizeOptionsWorld");
        mapSizeTitleWorld = GameObject.Find("MapSizeTitleWorld");

        raceButtons = GameObject.Find("RaceButtons");
        gameModeButtons = GameObject.Find("GameModeButtons");

        raceDescriptionText = GameObject.Find("RaceDescription").GetComponent<Text>();


        musicSlider = GameObject.Find("MusicSlider").GetComponent<Slider>();
        soundSlider = GameObject.Find("SoundSlider").GetComponent<Slider>();
        ambientSoundSlider = GameObject.Find("AmbientSoundSlider").GetComponent<Slider>();
        scrollSpeedSlider = GameObject.Find("ScrollSpeedSlider").GetComponent<Slider>();
        zoomSpeedSlider = GameObject.Find("ZoomSpeedSlider").GetComponent<Slider>();
        fullScreenToggle = GameObject.Find("FullScreenToggle").GetComponent<Toggle>();
       
        screenShakeToggle = GameObject.Find("ScreenShakeToggle").GetComponent<Toggle>();
        showOwnerSpritesToggle = GameObject.Find("ShowOwnerSpritesToggle").GetComponent<Toggle>();
        openRegionViewButton = GameObject.Find("OpenRegionViewButton");

        localizationMenu = GameObject.Find("LocalizationMenu");
        localizationOptionsContent = GameObject.Find("LocalizationOptionsContent");

        unlockedMenu = GameObject.Find("UnlockedMenu");
        unlockedItemsContent = GameObject.Find("UnLockedItemsContent");
        UnLockedItemsScrollbar = GameObject.Find("UnLockedItemsScrollbar").GetComponent<Scrollbar>();
       
        mainCanvas = GameObject.Find("MainCanvas");
        canvasScaler = mainCanvas.GetComponent<CanvasScaler>();

        thingCommands = GameObject.Find("ThingCommands");
        // Only the Transform of ThingCommandsContent is kept, which is the handle used for its
        // child hierarchy.
        thingCommandsContent = GameObject.Find("ThingCommandsContent").transform;

        frontCover = GameObject.Find("FrontCover");

        //  dlcInfo
        GameObject dLCCheckTextObject = GameObject.Find("DLCCheckResult");
        // The DLC result object was looked up just above. Its Text is read only near the end of
        // the lobby block, after a null check.
        natGamesListContent = GameObject.Find("NatGamesListContent");
        GameObject mpAutoRefreshLobbyListTextObject = GameObject.Find("MPAutoRefreshLobbyListText");
        if (mpAutoRefreshLobbyListTextObject)
        {
            mpAutoRefreshLobbyListText = mpAutoRefreshLobbyListTextObject.GetComponent<Text>();
        }
       
        toolTipForBuyablesObject = GameObject.Find("ToolTipForBuyables");
        toolTipForBuyables = toolTipForBuyablesObject.GetComponent<ToolTipForBuyables>();
        lockUnlockOptionsMatchSetup = GameObject.Find("LockUnlockOptionsMatchSetup");

        hotkeysMenu = GameObject.Find("HotkeysMenu");
        hotkeySelectCategoryContent = GameObject.Find("HotkeySelectCategoryContent");
        hotkeysListTitle = GameObject.Find("HotkeyListTitle").GetComponent<Text>();
        hotkeyListContent = GameObject.Find("HotkeyListContent");
        // Sets the hotkey category the hotkeys menu starts on. Other code may change it later.
        selectedHotkeyCategory = ManageHotkeys.HotkeyCategory.thingTypesBasic;

        //  Change hotkey
        bindHotkeyObject = GameObject.Find("BindHotkey");
        // Each Transform.Find here searches direct children of BindHotkey by name. All five
        // children, Image, HotkeyTitle, HotkeyDescription, BindHotkeyErrorText and ChangeHotkey,
        // are required.
        bindHotkeyImage = bindHotkeyObject.transform.Find("Image").GetComponent<Image>();
        bindHotkeyHotkeyTitle = bindHotkeyObject.transform.Find("HotkeyTitle").GetComponent<Text>();
        bindHotkeyDescription = bindHotkeyObject.transform.Find("HotkeyDescription").GetComponent<Text>();
        bindHotkeyErrorText = bindHotkeyObject.transform.Find("BindHotkeyErrorText").GetComponent<Text>();
        changeHotkeyButtonMainMenuButton = bindHotkeyObject.transform.Find("ChangeHotkey").GetComponent<MainMenuButtons>();
       

        joiningLobbyPopup = GameObject.Find("JoiningLobbyPopup");
        joiningLobbyText = GameObject.Find("JoiningLobbyText").GetComponent<Text>();
        
        creatingLobbyPopup = GameObject.Find("CreatingLobbyPopup");
        creatingLobbyText = GameObject.Find("CreatingLobbyText").GetComponent<Text>();

        nATLobbyPanel = GameObject.Find("NATLobbyPanel");

        networkIssuePopup = GameObject.Find("NetworkIssuePopup");
        networkIssueText = GameObject.Find("NetworkIssueText").GetComponent<Text>();
        // The limit for the internet-connection check timer is set to 7. This method does not set
        // the timer itself.
        checkInternetConnectionTimerMax = 7f;

        

        GameObject lobbyDistanceToggleObject = GameObject.Find("LobbyDistanceToggle");
        if (lobbyDistanceToggleObject)
        {
            lobbyDistanceToggle = lobbyDistanceToggleObject.GetComponent<Toggle>();
        }
        replaysButtonStartMenu = GameObject.Find("ReplaysButtonStartMenu");
        creatingOnServersPopup = GameObject.Find("CreatingOnServersPopup");
        advancedHostMenu = GameObject.Find("AdvancedHostMenu");

        creatingServerIssuePopup = GameObject.Find("CreatingServerIssuePopup");
        creatingServerIssueDescription = GameObject.Find("CreatingServerIssueDescription").GetComponent<Text>();

        startMenuPlayerNameText = GameObject.Find("PlayerNameInStart").GetComponent<Text>();

        if (dLCCheckTextObject != null)
        {
            dLCCheckText = dLCCheckTextObject.GetComponent<Text>();
        }

        // Collects the MainMenuButtons of every active object tagged RaceAvatar.
        // FindGameObjectsWithTag gives no guaranteed order, so the list order should not be relied
        // on. An avatar without the component adds null to raceAvatars.
        foreach (GameObject someraceAvatar in new List<GameObject>(GameObject.FindGameObjectsWithTag("RaceAvatar")))
        {
            raceAvatars.Add(someraceAvatar.GetComponent<MainMenuButtons>());
        }

        resourcesGroup = GameObject.Find("Resources");

        // The Resources group needs direct children named Gold, Round and Time. Each of those
        // holds a Text child and a TextShadow child, so every counter is cached as a pair that are
        // presumably updated together.
        goldGroup = resourcesGroup.transform.Find("Gold").gameObject;
        roundGroup = resourcesGroup.transform.Find("Round").gameObject;
        timeGroup = resourcesGroup.transform.Find("Time").gameObject;

        goldText = goldGroup.transform.Find("Text").GetComponent<Text>();
        goldTextShadow = goldGroup.transform.Find("TextShadow").GetComponent<Text>();

        roundText = roundGroup.transform.Find("Text").GetComponent<Text>();
        roundTextShadow = roundGroup.transform.Find("TextShadow").GetComponent<Text>();

        timeText = timeGroup.transform.Find("Text").GetComponent<Text>();
        timeTextShadow = timeGroup.transform.Find("TextShadow").GetComponent<Text>();


        infoPanelObject = GameObject.Find("ThingInfoPanel");
        youAreObserverBadge = GameObject.Find("YouAreObserverBadge");
        // The info panel path is walked step by step: ThingInfoPanel, then StatsBack, then
        // ImageBack, then Image. Renaming any link breaks this chain with an exception.
        statsBackObject = infoPanelObject.transform.Find("StatsBack").gameObject;
        infoPanelImage = statsBackObject.transform.Find("ImageBack").transform.Find("Image").gameObject.GetComponent<Image>();
        // A tooltip shower is cached on the same object as the info panel image. If that object
        // has none, the field is null.
        infoPanelImageToolTipShower = infoPanelImage.gameObject.GetComponent<ToolTipShower>();
        thingStatsColumn1 = statsBackObject.transform.Find("StatsColumn1").gameObject;
        thingStatsColumn2 = statsBackObject.transform.Find("StatsColumn2").gameObject;
        thingStatsNameObject = statsBackObject.transform.Find("Name").gameObject;
        thingStatsNameText = thingStatsNameObject.GetComponent<Text>();


        gameEndStatsContent = GameObject.Find("GameEndStatsContent");
        matchFinishedButtonsStatsMenu = GameObject.Find("MatchFinishedButtonsStatsMenu");
        matchOngoingButtonsStatsMenu = GameObject.Find("MatchOngoingButtonsStatsMenu");
        matchDesyncedButtonsStatsMenu = GameObject.Find("MatchDesyncedButtonsStatsMenu");
        scorePanel = GameObject.Find("ScorePanel");
        // ScoreBig and ScoreSmall have to be direct children of ScorePanel.
        scoreBigText = scorePanel.transform.Find("ScoreBig").GetComponent<Text>();
        scoreSmallText = scorePanel.transform.Find("ScoreSmall").GetComponent<Text>();
        rankNameText = GameObject.Find("RankName").GetComponent<Text>();
        rankImage = GameObject.Find("RankImage").GetComponent<Image>();



        inGameDebugOption = GameObject.Find("ToggleCheatMenu");

        resolutionDropDownObject = GameObject.Find("ResolutionDropdown");
        resolutionDropDownLabelObject = GameObject.Find("WindowSizeLabel");
        // The dropdown is optional. UpdateResolutionDropdownOptionsAndInteractability at the end
        // of Awake therefore runs whether or not resolutionDropdown was found.
        if (resolutionDropDownObject)
        {
            resolutionDropdown = resolutionDropDownObject.GetComponent<Dropdown>();
        }

        coopToggle = GameObject.Find("CoopToggle").GetComponent<Toggle>();

        GameObject gameModeDropDownObject = GameObject.Find("GameModeDropDown");
        if (gameModeDropDownObject)
        {
            gameModeDropdown = gameModeDropDownObject.GetComponent<Dropdown>();
        }
      

        mpOptionsComputers = GameObject.Find("MPOptionsComputers");
        mpOptionsWorld = GameObject.Find("MPOptionsWorld");
        leaderboardResultsText = GameObject.Find("LadderResultsText").GetComponent<Text>();
        leaderBoardsMenu = GameObject.Find("LeaderBoardsMenu");
        leaderBoardDropdown = GameObject.Find("LeaderBoardDropdown").GetComponent<Dropdown>();

        idleWorkerButtonObject = GameObject.Find("IdleWorkerButton");

        // Starting values for tooltip colour restoring and button zoom speed. They are set here
        // rather than in field declarations.
        restoreToolTipColors = 0;

        buttonZoomSpeed = 0.5f;

        // These Text components come from the three finished-stats objects found much earlier.
        // Those lookups have to succeed, or these lines throw.
        finishedStatsGeneralText = finishedStatsGeneral.GetComponent<Text>();
        finishedStatsCreatedText = finishedStatsCreated.GetComponent<Text>();
        finishedStatsDestroyedText = finishedStatsDestroyed.GetComponent<Text>();
       
        // activeButtonsGroup starts at -1, a value outside the range of any list index.
        activeButtonsGroup = -1;
  
        // inGameOverLayTimer is set on the same line as the overlay lookup and starts at -1. The
        // overlay's child named Text is read on the next line.
        inGameOverlay = GameObject.Find("InGameOverLay"); inGameOverLayTimer = -1;
        inGameOverlayText = inGameOverlay.transform.Find("Text").GetComponent<Text>();

        matchIntroMenu = GameObject.Find("MatchIntroMenu");
        // IntroText is a component on the match intro menu object itself, not on a child.
        introTextComponent = matchIntroMenu.GetComponent<IntroText>();

        settingsRestoreCountdownMenu = GameObject.Find("SettingsRestoreCountdownMenu");


        debugSettingsPanel = GameObject.Find("DebugSettingsPanel");

        notRespondingMenu = GameObject.Find("NotRespondingMenu");
        notRespondingTitle = GameObject.Find("NotRespondingTitle").GetComponent<Text>();
        notRespondingListText = GameObject.Find("NotRespondingList").GetComponent<Text>();
        mPGameNameText = GameObject.Find("MPGameName").GetComponent<Text>();

        setPasswordMenu = GameObject.Find("SetPasswordMenu");
        setPasswordButtonObject = GameObject.Find("SetPasswordBtn");
        setPasswordInput = GameObject.Find("SetPasswordInput").GetComponent<InputField>();

        getPasswordMenu = GameObject.Find("GetPasswordMenu");
        getPasswordInput = GameObject.Find("GetPasswordInput").GetComponent<InputField>();

        setLobbyNameMenu = GameObject.Find("SetLobbyNameMenu");
        setLobbyNameInput = GameObject.Find("SetLobbyNameInput").GetComponent<InputField>();

        victoryOverlaysParent = GameObject.Find("VictoryOverlays");

        playerSlotsScrollView = GameObject.Find("PlayerSlotsScrollView");
        playerSlotsContent = GameObject.Find("PlayerSlotsContent");

        mapGenerationOverlay = GameObject.Find("MapGenerationOverlay");
        mapGenerationText = GameObject.Find("MapGenerationText").GetComponent<Text>();

        createUserReportInMenuButton = GameObject.Find("CreateUserReportInMenu");
        userReportForm = GameObject.Find("UserReportForm");

        loadReplayMenu = GameObject.Find("LoadReplayMenu");
        loadReplayContent = GameObject.Find("LoadReplayContent");
         
        toastGroup = GameObject.Find("ToastGroup");
        orderOfThingsPanel = GameObject.Find("OrderOfThingsPanel");
        orderOfThingsText = GameObject.Find("OrderOfThingsText").GetComponent<Text>();
        
        discordMenu = GameObject.Find("SetDiscordSettingsMenu");
        discordNameInput = GameObject.Find("SetDiscordUsernameInput").GetComponent<InputField>();
        discordTagInput = GameObject.Find("SetDiscordTagInput").GetComponent<InputField>();

        

        lanMenu = GameObject.Find("LANMenu");
        connectByIPMenu = GameObject.Find("ConnectByIPMenu");
        connectByIPInput = GameObject.Find("ConnectByIPInput").GetComponent<InputField>();
        connectByIPPortInput = GameObject.Find("ConnectByIPPortInput").GetComponent<InputField>();
        lanConnectingMenu = GameObject.Find("LANConnectingMenu");

        demoBoothOverLay = GameObject.Find("DemoBoothOverLay");
        // The demo booth player is a UnityEngine.Video VideoPlayer, which is why that namespace is
        // imported.
        demoBoothVideoPlayer = GameObject.Find("DemoBoothVideoPlayer").GetComponent<VideoPlayer>();
        wishlistNowAfterGameMenu = GameObject.Find("WishlistNowAfterGameMenu");

        advancedSetupMenu = GameObject.Find("AdvancedMatchSettings");
        // The lookup string is SartingResourcesDD, and the scene object has to match that
        // spelling. If it isn't found, startingResourceBonusDD stays null.
        GameObject startingResourcesDDObject = GameObject.Find("SartingResourcesDD");
        if (startingResourcesDDObject)
        {
            startingResourceBonusDD = startingResourcesDDObject.GetComponent<Dropdown>();
        }
        useTimeLimitToggle = GameObject.Find("UseTimeLimitToggle").GetComponent<Toggle>();
        seeAIMovesToggle = GameObject.Find("SeeAIMovesToggle").GetComponent<Toggle>();

        mutePlayersMenu = GameObject.Find("MutePlayersMenu");
        mutePlayersContent = GameObject.Find("MutePlayersContent");
        mutePlayersButton = GameObject.Find("MutePlayersButton");

        autoQuitMenu = GameObject.Find("AutoQuitMenu");
        autoQuitTitle = GameObject.Find("AutoQuitTitle").GetComponent<Text>();
        autoQuitDescriptionText = GameObject.Find("AutoQuitDescription").GetComponent<Text>();
        // Both auto-quit limits are 3600, and the show-menu value of 900 is below both.
        autoQuitTimerNotOngoingMax = 3600;
        autoQuitTimerWhenMatchOngoingMax = 3600;
        autoQuitTimerShowMenuAtValue = 900;


        joiningOtherRegionWarningMenu = GameObject.Find("JoiningOtherRegionWarningMenu");
        joiningOtherRegionWarningText = GameObject.Find("JoiningOtherRegionWarningText").GetComponent<Text>();
        joiningOtherRegionWarningTitle = GameObject.Find("JoiningOtherRegionWarningTitle").GetComponent<Text>();
        confirmJoinOtherRegionButton = GameObject.Find("ConfirmJoinOtherRegionButton").GetComponent<MainMenuButtons>();

        askToPlaySPFirstMenu = GameObject.Find("AskToPlaySPFirstMenu");

        matchMakingProgressShower = GameObject.Find("MatchMakingProgressShower");
        matchMakingProgressInfoText = GameObject.Find("MatchMakingProgressInfoText").GetComponent<Text>();
        mMConnectingMenu = GameObject.Find("MMConnectingMenu");
        // The progress shower was found while active and is now hidden. It has to stay active
        // until Find has returned it, or the lookup would return null.
        matchMakingProgressShower.SetActive(false);


        sendResourcesPanel = GameObject.Find("SendResources");
        sendResourcesContent = GameObject.Find("SendResourcesContent");
        sendResourcesButton = GameObject.Find("SendResourcesButton");
        // Sets 20 as the step amount for sending resources.
        resourceIncrementWhenSending = 20;

       showMenuButton = GameObject.Find("ShowMenuButton").GetComponent<MainMenuButtons>();

        autoSurrenderMenu = GameObject.Find("AutoSurrenderMenu");
        autoSurrenderFeedback = GameObject.Find("AutoSurrenderFeedback").GetComponent<InputField>();

        filterSettingsMenu = GameObject.Find("FilterSettingsMenu");
        showPasswordProtectedToggle = GameObject.Find("ShowPasswordProtectedToggle").GetComponent<Toggle>();
        showGamesInOtherRegionsToggle = GameObject.Find("ShowGamesInOtherRegionsToggle").GetComponent<Toggle>();
        showGamesThatAreFullToggle = GameObject.Find("ShowGamesThatAreFullToggle").GetComponent<Toggle>();

        endTurnSlider = GameObject.Find("TurnSlider").GetComponent<Slider>();

        endTurnButton = GameObject.Find("EndTurnButton").GetComponent<MainMenuButtons>();
        confirmEndTurnMenu = GameObject.Find("ConfirmEndTurn");

        victoryConditionPanelInGame = GameObject.Find("VictoryConditionPanel");
        victoryConditionTextInGame = GameObject.Find("VictoryConditionText").GetComponent<Text>();


        deleteProgressPropositionMenu = GameObject.Find("DeleteProgressPropositionMenu");

        offerSurrenderMenu = GameObject.Find("OfferSurrenderMenu");
        offerSurrenderText = GameObject.Find("OfferSurrenderText").GetComponent<Text>();

        wouldYouRecommendMenu = GameObject.Find("WouldYouRecommendMenu");
        askReviewMenu = GameObject.Find("AskReviewMenu");
        askFeedbackMenu = GameObject.Find("AskFeedbackMenu");
        askFeedbackInput = GameObject.Find("AskFeedbackInput").GetComponent<InputField>();

        // A review prompt needs the value 600 in gameTimeMinutesRequirementToAskReview, and it is
        // asked at most once per device according to maxNrOfTimesToAskReviewPerDevice.
        gameTimeMinutesRequirementToAskReview = 600;
        maxNrOfTimesToAskReviewPerDevice = 1;
        wouldYouRecommendDescription = GameObject.Find("WouldYouRecommendDescription").GetComponent<Text>();
        
        regionMenu = GameObject.Find("RegionMenu");
        // Only the Transform of RegionContent is cached, as with the thing-commands content.
        regionContent = GameObject.Find("RegionContent").transform;
        regionButtonsFromSettings = GameObject.Find("RegionButtonsFromSettings");
        regionButtonsFromCreateGame = GameObject.Find("RegionButtonsFromCreateGame");

        networkStatusMenu = GameObject.Find("NetworkStatusMenu");
        networkStatusInfoText = GameObject.Find("NetworkStatusInfo").GetComponent<Text>();
        networkStatusDescriptionText = GameObject.Find("NetworkStatusDescription").GetComponent<Text>();
        networkStatusImage = GameObject.Find("NetworkStatusImage").GetComponent<Image>();
        myExternalIP = GameObject.Find("MyExternalIPInput").GetComponent<InputField>();
        myIpv4LocalInput = GameObject.Find("MyIpv4LocalInput").GetComponent<InputField>();
        debugModeText = GameObject.Find("DebugModeText").GetComponent<Text>();

        GameObject fullStateLogGameStepInputObject = GameObject.Find("FullStateLogGameStepInput");
        // The full-state-log step input is optional and guarded like the other optional inputs.
        // The remaining network-status fields are required.
        if (fullStateLogGameStepInputObject)
        {
            fullStateLogGameStepInput = fullStateLogGameStepInputObject.GetComponent<InputField>();
        }

        // From here the method sets plain tuning values and needs no scene lookups. inWorldUIZ of
        // -0.5 is the z value stored for in-world UI.
        inWorldUIZ = -0.5f;
        movingHereDelayMax = 0.5f;
        visibleFps = 60;
        drawInfo = 0;
        creatingThingType = null; 
        toolTipText = "";
        lastToolTip = "";
        buttonSize = 60;
        spacing = 6;
        flashDuration = 100;
        doubleClickDuration = 500;

        healthBarWithScale = 0.5f;
        xpBarWithScale = 0.25f;
        tooltipMaxLineLength = 50;
        // hideToolTipTimer starts at -999, far below zero, while toolTipDuration is set to 0.05.
        hideToolTipTimer = -999f;
        toolTipDuration = 0.05f;

        // Called after tooltipMaxLineLength and the tooltip Text component have been assigned, so
        // the width calculation has both values available.
        UpdateToolTipWidth();

        currentCircle = null;
        // All mouse-position caches start at zero. V2Int.Zero() is called separately for each
        // field, and Vector2.zero is used for the Unity vector.
        mouseBattlePos = V2Int.Zero();
        currentMouseWorldPos = V2Int.Zero();
        mouseWorldPosVector2 = Vector2.zero;
        mouseWorldPosGrid1000 = V2Int.Zero();
        thingsUnderMouseIsRefreshedThisUpdate = 0;

        // HexToColor is fed both six-digit strings and eight-digit strings that end in FF.
        // Wherever the hex string is also needed as text, it is stored next to its Color.
        colorLightGray = HexToColor("dddddd");
        colorHappyGreenHex = "82dc31";
        colorHappyGreen = HexToColor(colorHappyGreenHex);
        colorFadedYellowForUILines = HexToColor("968A00");
        colorCantHere = HexToColor("686868");
        colorXp = HexToColor("c000e3");
        colorYellowUIHex = "F6EF0DFF";
        colorYellowUI = HexToColor(colorYellowUIHex);
        colorYellowGoldenUIHex = "F6EF0DFF";
        colorYellowGoldenUI = HexToColor(colorYellowGoldenUIHex);
        // Color.red and colorRedUIHex describe the same opaque red. colorGrayUIHex has no matching
        // Color assigned in this method.
        colorRedUI = Color.red;
        colorRedUIHex = "FF0000FF";
        colorOrangeUIHex = "FF7500FF";
        colorOrangeUI = HexToColor(colorOrangeUIHex);
        colorGrayUIHex = "C8C8C8FF";
        darkRed = HexToColor("c30000");
        lightRed = HexToColor("ff1b1b");

        hintArrowScaleScreen = 1;
        hintArrowScaleWorld = 4;

        // colorVeryTransparent is white at half alpha: (1, 1, 1, 0.5).
        colorVeryTransparent = new Color(1, 1, 1, 0.5f);

        statsTween = 0;
        mouseIsOverSameThingDuration = 0;
        mouseIsBeingHeldOverThing = null;

        level2WorkerHintShown = 0;
        level2HealerHintShown = 0;

        // The Discord advertising cooldown limit is 240. The cooldown value itself is not reset
        // here.
        cooldownToAdvertiseMatchOnDiscordMax = 240f;

        // Runs last among the setup calls, after resolutionDropdown has either been assigned or
        // left null, and after the resolution manager has been fetched.
        UpdateResolutionDropdownOptionsAndInteractability();
        autoUpdatePlayerSlotsTimerMax = 1f;
        // The player-slot auto-update timer starts at its maximum, 1, rather than at zero.
        autoUpdatePlayerSlotsTimer = autoUpdatePlayerSlotsTimerMax;


        // resourceLabelDuration is set to 10 as the final step.
        resourceLabelDuration = 10;
    }
}
