/*
 * Declares the state of the ManageUI MonoBehaviour: Inspector-assigned references to menus,
 * panels, prefabs, sprites, colors, toggles, sliders and texts; private cached components, timers
 * and counters with defaults set in code; and references to other manager components. The class is
 * partial, so any other declaration of ManageUI reads and writes these same fields on the same
 * instance. Unity serializes public fields, so their initializers are only defaults that a value
 * saved on the scene or prefab replaces. Private fields without SerializeField are not serialized
 * and hold exactly what the code assigns. With only field declarations here, the type sets no
 * order of calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Video;
using System.Runtime.CompilerServices;

public partial class ManageUI : MonoBehaviour
{
    /// <summary>
    /// Holds a prefab asset rather than a scene object. Like the other public references, it is
    /// null on a newly added component until it is set in the Inspector.
    /// </summary>
    public GameObject prefButton;
    public GameObject prefButtonGridEmptySpot;

    public GameObject thingButtonsGridObject;
    /// <summary>
    /// Private and not serialized, so Unity never fills it. It stays null until ManageUI code
    /// assigns it, even when thingButtonsGridObject is set in the Inspector.
    /// </summary>
    GridLayoutGroup thingButtonsGrid;

    public GameObject frontCover; // black screen over everything so that new position of ui elements are not see to jump around

    public CreatingThing creatingThing;

    public CanvasScaler canvasScaler;

    public ThingType creatingThingType;

    /// <summary>
    /// The localization dictionary; null until Update fetches it once initialization is done.
    /// </summary>
    Dictionary<string, string> dict;

    public GameObject menus;
    public GameObject worldMenus;
    public GameObject worldExtraMenus;
    public GameObject overlayMenus;

    /// <summary>
    /// Both this and lastToolTip start as empty strings rather than null, so they can be compared
    /// or measured before any tooltip has been set.
    /// </summary>
    string toolTipText = "";
    string lastToolTip = "";
    /// <summary>
    /// Private with an initializer, so 45 is the value at start and the Inspector cannot change it.
    /// Only code can change it.
    /// </summary>
    int tooltipMaxLineLength = 45;
    public Text lowerLeftInfo;

    /// <summary>
    /// Serialized, so 140 is only the value for a newly added component; a saved Inspector value
    /// replaces it. The spacing field below is private and stays 10 unless code changes it.
    /// </summary>
    public int buttonSize = 140;
    int spacing = 10;
        
    /// <summary>
    /// Both durations are whole-number fields: 30 here and 20 for doubleClickDuration. Being
    /// public, both can be overridden per component in the Inspector.
    /// </summary>
    public int flashDuration = 30;
    public int doubleClickDuration = 20;


    /// <summary>
    /// The health and xp bar scales both start at 1.0 and are serialized, so each scene or prefab
    /// can store its own value.
    /// </summary>
    public float healthBarWithScale = 1.0f;
    public float xpBarWithScale = 1.0f;


    public CameraMoves cameraMoves;
    GameObject toolTipGroup;
    Image toolTipBackImage;
    int restoreToolTipColors = 0;
    GameObject toolTipTextObject;
    Text toolTipTextComponent;
    /// <summary>
    /// These tooltip position and size floats have no initializer, so C# starts them at 0 until
    /// ManageUI code writes them.
    /// </summary>
    float toolTipX;
    float toolTipY;
    float toolTipWidth;
    float hideToolTipTimer = 0;
    int hideTooltipIfMouseButtonNotHeld = 0;
    float toolTipDuration = 0;

    /// <summary>
    /// Serialized like the other public ints, so a value saved in the Inspector sets the mode at
    /// start instead of 0.
    /// </summary>
    public int drawInfo = 0; // 0=nothing, 1=mouseoverinfo, 2=gridcoords, 3=battlegridcoords, 4=pathStart, 5=pathLast, 7=three, 8=buildspot, 9=tokenlog

    public Circle currentCircle, currentClosestCircle, previousUpdateCurrentCircle;

    public V2Int mouseBattlePos = new V2Int(0,0);
    public V2Int mouseGridPos = new V2Int(0,0);
    public V2Int currentMouseWorldPos = new V2Int(0, 0);
    public Vector2 mouseWorldPosVector2;


    public V2Int mouseWorldPosGrid1000 = new V2Int(0, 0);

    public V2Int currentMouseOverWorldPos = new V2Int(0,0);

    public Rect thingClickRect;
    int thingsUnderMouseIsRefreshedThisUpdate = -1;

    public GameObject infoPanelObject;
    public GameObject statsBackObject;

    public GameObject gameEndStatsContent;
    Player gameEndStatsPlayer;
    /// <summary>
    /// Starts at -1 instead of the int default of 0, as thingsUnderMouseIsRefreshedThisUpdate above
    /// does. Both are private, so the -1 comes only from code.
    /// </summary>
    int scoreHasBeenCalculatedForStatsPlayer = -1;

    public Image infoPanelImage;
    public ToolTipShower infoPanelImageToolTipShower;

    GameObject mpButtonsRaces;
    GameObject spButtonsRaces;
    GameObject findOpponentButtonsRaces;

    public GameObject startMenu;
    public GameObject confirmQuitAppMenu;
    public InputField feedbackOnQuitInput;
    public MainMenuButtons filterSettingsOpen;

    InputField localPlayerNameField;

    public GameObject inGameMenu;
    Text inGameMenuTitleText;
    GameObject inGameMenuUnderTitleTextObject;
    Text inGameMenuUnderTitleText;
    Text underTitleTextWorld;
    Button ingameMenuPauseButton;
    Text ingameMenuPauseButtonText;
    Text ingameMenuPauseButtonTextShadow;
    GameObject restartButtonInMenu;
    public GameObject confirmQuitMatchmenu;
    public GameObject confirmQuitSeriesMenu;
    Text quitSeriesText;
    public GameObject inGameUI;
    public GameObject newGameRacesMenu;
    public GameObject newGameSkirmishMenu;
    public GameObject multiStep1Menu;
    public MainMenuButtons startAsServerGeneralButton;
    public GameObject creditsMenu;
    public Image loadingBarImg;
    Text mapTitleText;
    public GameObject settingsMenu;
    public GameObject showDebugSettingsButton;

    public Toggle toggleShowEveryonesMovesInAction;
    public Toggle toggleShowGrid;
    public Toggle toggleAllyColors;

    public GameObject loadGameMenu;
    public GameObject statsMenu;
    public GameObject cheatsBlock;


    public Color darkRed;
    public Color lightRed;
    public Color colorLightGray;
    public Color colorHappyGreen;
    /// <summary>
    /// Each Color and its hex string are separate serialized values. Nothing here links
    /// colorHappyGreenHex to colorHappyGreen or the other pairs, so editing one in the Inspector
    /// leaves its partner unchanged.
    /// </summary>
    public string colorHappyGreenHex;
    public Color colorFadedYellowForUILines;
    public Color colorCantHere;
    public Color colorXp;

    public Color colorYellowUI;
    public string colorYellowUIHex;

    public Color colorYellowGoldenUI;
    public string colorYellowGoldenUIHex;

    public string colorRedUIHex;
    public Color colorRedUI;

    public string colorOrangeUIHex;
    public Color colorOrangeUI;

    /// <summary>
    /// Gray is declared only as a hex string; no matching Color field exists alongside it.
    /// </summary>
    public string colorGrayUIHex;

    /// <summary>
    /// Has no initializer, so a newly added component starts at 0 until a value is set in the
    /// Inspector.
    /// </summary>
    public float escapeRePressDelay;

    public GameObject finishedStatsGeneral, finishedStatsCreated, finishedStatsDestroyed;
    public Text finishedStatsCreatedText;
    public Text finishedStatsGeneralText;
    public Text finishedStatsDestroyedText;

    public GameObject finishedNewGameButton, finishedRetryButton, finishedContinueButton;
    public GameObject creatingLanMenu, matchIntroMenu;
    public IntroText introTextComponent;

    public string difficultyNameAtGameStart;
    public string aiDifficultyNameAtGameStart;

    public GameObject inGameOverlay;
    public int inGameOverLayTimer;
    public Text inGameOverlayText;

    public GameObject worldCanvas;
    public float inWorldUIZ = 0;

    GameObject movingHereObject;
    float movingHereDelay;
    /// <summary>
    /// Private and fixed at 5 in code. movingHereDelay beside it has no initializer and starts at
    /// 0.
    /// </summary>
    float movingHereDelayMax = 5;


    /// <summary>
    /// Public, so 10 is an Inspector-overridable default; the same holds for visibleFps at 60 and
    /// both hint-arrow scales at 2.
    /// </summary>
    public float buttonZoomSpeed = 10;

    public GameObject prefTextBubble;
    public GameObject textBubblesGroup;

    public GameObject newGameNameField;
    public Text newGameNameFieldText;

    public int activeButtonsGroup = 0; // 0=none, 1=inactive, 2=active
    public Thing activeButtonsGroupOwner;

    public Sprite backSprite;
    public Sprite additionalBuildOptionsSprite; // + sign is used instead of boxes
    public Sprite researchOptionsSprite;
    public Sprite terraFormOptionsSprite;
    public Sprite closeSprite;
    public Sprite unloadSprite;
    public Sprite deConstructSprite;
    public Sprite repairSprite;
    public Sprite upgradeSprite;


    public GameObject prefInGameActionButton; // big one in battle

    public GameObject menuBackImage, menuBackDarken;

    public float visibleFps = 60;

    public Toggle qualityToggle;
    public Toggle edgeScrollToggle;

    public Toggle advertiseMPMatchesOnDiscordToggle;

    public GameObject prefHintArrow;

    public float hintArrowScaleScreen = 2;
    public float hintArrowScaleWorld = 2;

    public GameObject dummyParent;

    public GameObject loadGameContent;
    public GameObject loadThisGamePrefab;

    public GameObject saveGameContent;
    public GameObject saveToThisFilePrefab;

    public Color colorVeryTransparent;

    public GameObject saveGameMenu;
    public InputField saveFileNameInput;
    public GameObject saveFileNameInputObject;

    public GameObject overWriteMenu;

    public GameObject updateSkipOption;

    public GameObject buildNumberGroup;
    public Text buildNumberText;
    public Text buildNumberTextShadow;

    public GameObject raceButtons, gameModeButtons, aiDifficultyButtons;
    public GameObject mapSizeButtonsAI;
    public GameObject mapSizeOptionsWorld;
    public GameObject mapSizeTitleWorld;

    public GameObject localizationMenu, localizationOptionsContent, loadThisLocalizationPrefab;

    public GameObject unlockedMenu;
    GameObject unlockedItemsContent;
    public GameObject unlockedItemPrefab;
    Scrollbar UnLockedItemsScrollbar;

    public GameObject thingCommands;
    public Transform thingCommandsContent;
    public GameObject thingCommandButtonpref;

    public Sprite buildingButtonBackground;
    public Sprite techButtonBackground;

    GameObject idleWorkerButtonObject;

    GameObject resourcesGroup;
    GameObject goldGroup;
    GameObject roundGroup;
    GameObject timeGroup;

    public GameObject youAreObserverBadge;

    public Text goldText;
    public Text goldTextShadow;
    public Text roundText;
    public Text roundTextShadow;
    public Text timeText;
    public Text timeTextShadow;

    public GameObject monsterButtonPref;
    public GameObject hordeButtonPref;
    public GameObject raceButtonPref;
    public GameObject gameModeButtonPref;
    public GameObject difficultyButtonPref;
    public GameObject aiDifficultyButtonPref;
    public GameObject mapSizeButtonPref;
    GameObject lockUnlockOptionsMatchSetup;
    public Text raceDescriptionText;


    public GameObject flyingLabelsGroup;
    public GameObject prefFlyingLabel;
    public GameObject prefFlyingLabelWithIcon;
    /// <summary>
    /// Private int with no initializer, so the count starts at 0 on each new instance.
    /// </summary>
    int flyingLabelsCreated;

    public float resourceLabelDuration;

    public GameObject thingStatsColumn1, thingStatsColumn2;
    /// <summary>
    /// Starts at 0 and is private, so only code moves it.
    /// </summary>
    float statsTween = 0;
    public GameObject thingStatsNameObject;
    public Text thingStatsNameText;

    public Thing lastThingToShowStatsFor;

    GameObject matchFinishedButtonsStatsMenu;
    GameObject matchOngoingButtonsStatsMenu;
    GameObject matchDesyncedButtonsStatsMenu;
    int tempRankIndex = 0;
    float silentAutoQuitThisLobbyAndMatchSsetupTimer = 0;
    public float quitMatchTimer;

    public GameObject networkStatusMenu;
    Text networkStatusInfoText;
    Text networkStatusDescriptionText;
    Image networkStatusImage;
    InputField myExternalIP, myIpv4LocalInput;

    /// <summary>
    /// Both zoom effect values start at 0, so target and current are equal when the component is
    /// created.
    /// </summary>
    int zoomEffectTarget = 0;
    int zoomEffectCurrent = 0;

    public Slider soundSlider;
    public Slider ambientSoundSlider;
    public Slider musicSlider;
    public Slider scrollSpeedSlider;
    public Slider zoomSpeedSlider;
    public Toggle fullScreenToggle;
    public Toggle screenShakeToggle;
    public Toggle showOwnerSpritesToggle;
    public Toggle connectPunchThroughToggle;

    int mouseIsOverSameThingDuration = 0;
    Thing mouseIsBeingHeldOverThing;

    public Sprite steamLogo;

    public GameObject mainCanvas;

    public GameObject scorePanel;
    public Text scoreBigText;
    public Text scoreSmallText;
    public Text rankNameText;
    public Image rankImage;

    public GameObject inGameDebugOption;

    /// <summary>
    /// Public ints starting at 0. Because they are serialized, a nonzero value saved in the
    /// Inspector changes their starting state.
    /// </summary>
    public int level2WorkerHintShown = 0;
    public int level2HealerHintShown = 0;

    GameObject resolutionDropDownObject, resolutionDropDownLabelObject;
    public Dropdown resolutionDropdown;

    public Text dLCCheckText;

    public Toggle coopToggle;
    public Toggle visibilityToggle;


    public Dropdown gameModeDropdown;
    GameObject mpOptionsComputers, mpOptionsWorld;

    public Text leaderboardResultsText;
    public GameObject leaderBoardsMenu;
    public LeaderBoardCustom selectedLeaderBoard;

    GameObject natGamesListContent;
    public GameObject joinThisNatGamePrefab;
    public Text mpAutoRefreshLobbyListText;

    public Image creatureImageInMenu;
    public Dropdown leaderBoardDropdown;

    public int lastGameStepOfMovingSelectedUnits;

    GameObject openRegionViewButton;



    /// <summary>
    /// Explicitly 0, which matches the int default.
    /// </summary>
    int lockstepIDatLastGameFinishedMoment = 0;

    public GameObject joiningLobbyPopup;
    Text joiningLobbyText;
    public SteamLobbyListEntryLocal lobbyListLocalEntryToAskPasswordFor;
    public GameObject getPasswordMenu;
    public InputField getPasswordInput;

    public GameObject creatingLobbyPopup;
    Text creatingLobbyText;
    GameObject nATLobbyPanel;

    Text networkIssueText;
    GameObject networkIssuePopup;
    float checkInternetConnectionTimer;
    /// <summary>
    /// Fixed at 0.5 in code. It is private, so the Inspector cannot tune it, while
    /// checkInternetConnectionTimer above starts at 0.
    /// </summary>
    float checkInternetConnectionTimerMax = 0.5f;

    Toggle lobbyDistanceToggle;

    GameObject replaysButtonStartMenu;

    public GameObject creatingOnServersPopup;
    public GameObject advancedHostMenu;

    Text startMenuPlayerNameText;

    public GameObject creatingServerIssuePopup;
    Text creatingServerIssueDescription;
    Text mPGameNameText;
    public GameObject setPasswordMenu;
    public GameObject setPasswordButtonObject;
    public InputField setPasswordInput;
    public int gameModeDropdownHasValues;
    public string cantStartReasonText;
    public GameObject setLobbyNameMenu;
    public InputField setLobbyNameInput;
    public GameObject victoryOverlayPrefab;
    public GameObject defeatOverlayPrefab;
    public GameObject victoryOverlaysParent;
    public GameObject areaDiscoveredOverlayPrefab;

    GameObject playerSlotsScrollView;
    GameObject playerSlotsContent;
    public GameObject playerSlotPrefab;

    float autoUpdatePlayerSlotsTimer;
    /// <summary>
    /// Also 0.5 and private, matching the internet-check interval; changing one does not change the
    /// other.
    /// </summary>
    float autoUpdatePlayerSlotsTimerMax = 0.5f;
    public GameObject quitLobbyAsHostConfirmation;
    GameObject mapGenerationOverlay;
    Text mapGenerationText;

    /// <summary>
    /// Public int starting at 0, declared in the same way as worldUITemporarilyHidden next to it.
    /// </summary>
    public int battleUITemporarilyHidden = 0;
    public int worldUITemporarilyHidden = 0; // canvas hidden when holding ctrl in world view or when wanting to make screenshots
    public Sprite buttonGreenSprite;
    public GameObject cancelOrdersButtonPrefab;
    public GameObject toolTipForBuyablesObject;
    public ToolTipForBuyables toolTipForBuyables;


    Text gameSpeedTextIngame;

    GameObject hotkeysMenu;
    GameObject hotkeySelectCategoryContent;
    public GameObject selectThisHotkeyCategoryPrefab;
    Text hotkeysListTitle;
    GameObject hotkeyListContent;
    public GameObject selectThisHotkeyPrefab;

    public ManageHotkeys.HotkeyCategory selectedHotkeyCategory;

    public HotkeyData keyBeingSet;
    GameObject bindHotkeyObject;
    Image bindHotkeyImage;
    Text bindHotkeyHotkeyTitle, bindHotkeyDescription, bindHotkeyErrorText;
    MainMenuButtons changeHotkeyButtonMainMenuButton;

    public GameObject settingsRestoreCountdownMenu;
    public float uiScaleFactorTemp;

    public GameObject debugSettingsPanel;

    public GameObject notRespondingMenu;
    public Text notRespondingTitle;
    public Text notRespondingListText;

    /// <summary>
    /// Public int without an initializer, so it starts at 0 unless a value is saved in the
    /// Inspector.
    /// </summary>
    public int notRespondingPopupHasOpenedInCurrentWaitPeriod;

    public GameObject createUserReportInMenuButton;
    public GameObject userReportForm;

    public GameObject loadReplayMenu;
    GameObject loadReplayContent;
    public GameObject loadThisReplayPrefab;


    Text debugModeText;

    public InGameOverLay activeInGameOverlay;
    public InputField fullStateLogGameStepInput;

    GameObject toastGroup;
    public GameObject toastPrefab;

    GameObject orderOfThingsPanel;
    Text orderOfThingsText;

    public GameObject discordMenu;
    InputField discordNameInput, discordTagInput;
    public GameObject lastOpenedMenu;

    float cooldownToAdvertiseMatchOnDiscord;
    /// <summary>
    /// Private and fixed at 7. The paired cooldown field above has no initializer and starts at 0.
    /// </summary>
    float cooldownToAdvertiseMatchOnDiscordMax = 7;
    public GameObject lanMenu;
    public GameObject connectByIPMenu;
    public InputField connectByIPInput;
    public InputField connectByIPPortInput;
    public GameObject lanConnectingMenu;
    public int lastHostedMatchWasLan;

    public GameObject wouldYouRecommendMenu;
    public GameObject askReviewMenu;
    public GameObject askFeedbackMenu;
    public InputField askFeedbackInput;
    /// <summary>
    /// Both review thresholds are private: 45 here and 2 for maxNrOfTimesToAskReviewPerDevice. They
    /// are set only in code.
    /// </summary>
    int gameTimeMinutesRequirementToAskReview = 45;
    int maxNrOfTimesToAskReviewPerDevice = 2;
    public Text wouldYouRecommendDescription;

    public GameObject regionMenu;
    public GameObject regionOptionPref;
    Transform regionContent;
    public GameObject regionButtonsFromSettings, regionButtonsFromCreateGame;
    /// <summary>
    /// Public int starting at 0; regionButtonsFromSettings and regionButtonsFromCreateGame above
    /// are separate Inspector references.
    /// </summary>
    public int regionMenuWasEnteredFromSettings = 0;

    public GameObject demoBoothOverLay;
    public InputField demoBoothNameInput;
    public Text demoBoothHighScoresText;

    public VideoPlayer demoBoothVideoPlayer;

    public GameObject wishlistNowAfterGameMenu;

    public GameObject advancedSetupMenu;
    public Dropdown startingResourceBonusDD;
    public Toggle cheatsAllowedToggle;
    public Toggle useTimeLimitToggle;
    public Toggle seeAIMovesToggle;

    public GameObject mutePlayersMenu;
    GameObject mutePlayersContent;
    public GameObject mutePlayerLinePrefab;

    public GameObject mutePlayersButton;

    public GameObject autoQuitMenu;
    Text autoQuitTitle;
    Text autoQuitDescriptionText;

    public float autoQuitTimer;
    public float autoQuitTimerCallCooldown;
    /// <summary>
    /// These three products evaluate to 1800, 7200 and 300. The show-menu value of 300 is smaller
    /// than both maxima. All three are private, so only a code edit changes them.
    /// </summary>
    float autoQuitTimerNotOngoingMax = 60.0f * 30; 
    float autoQuitTimerWhenMatchOngoingMax = 60.0f * 120; 
    float autoQuitTimerShowMenuAtValue = 60.0f * 5; 

    /// <summary>
    /// Public float starting at 0, serialized like the other public fields.
    /// </summary>
    public float quittedBecauseOfAutoQuit = 0;

    public GameObject joiningOtherRegionWarningMenu;
    Text joiningOtherRegionWarningTitle;
    Text joiningOtherRegionWarningText;
    MainMenuButtons confirmJoinOtherRegionButton;

    public GameObject askToPlaySPFirstMenu;

    public GameObject matchMakingProgressShower;
    public Text matchMakingProgressInfoText;

    public GameObject matchmakingHaloPrefab;

    public GameObject startSolraniaMatchMaking;
    public GameObject mMConnectingMenu;
    public GameObject sendResourcesPanel;
    GameObject sendResourcesContent;
    public GameObject sendResourcesLinePrefab;
    public GameObject sendResourcesButton;

    /// <summary>
    /// Public, so 50 is the value for a newly added component and an Inspector value replaces it.
    /// </summary>
    public int resourceIncrementWhenSending = 50;

    public MainMenuButtons showMenuButton;
    public GameObject thingPlaceHolderPrefab;

    public LocallySpentResources locallySpentResourcesThis;

    public int recordedUpdateTimeSince2Locksteps;


    /// <summary>
    /// Private counterpart of the public recordedUpdateTimeSince2Locksteps above. It is not
    /// serialized and starts at 0.
    /// </summary>
    int recordedUpdateTimeSince1Locksteps;

    public GameObject autoSurrenderMenu;
    public InputField autoSurrenderFeedback;

    public GameObject filterSettingsMenu;
    public Toggle showPasswordProtectedToggle;
    public Toggle showGamesInOtherRegionsToggle;
    public Toggle showGamesThatAreFullToggle;

    Slider endTurnSlider;
    public MainMenuButtons endTurnButton;
    public GameObject confirmEndTurnMenu;
    public GameObject deleteProgressPropositionMenu;
    /// <summary>
    /// Private int starting at 0 and written only by ManageUI code.
    /// </summary>
    int deleteProgressProposalMade;

    GameObject victoryConditionPanelInGame;
    Text victoryConditionTextInGame;

    public GameObject offerSurrenderMenu;
    Text offerSurrenderText;
    public AI lastAIToSurrender;

    public GameObject worldIngameMenu;

    public GameObject singlePlayerMenu;
    public GameObject singlePlayerMatchSetup;
    public GameObject loadingScreenTopScoreObject;
    public Text loadingScreenTopScoreLeftText;
    public Text loadingScreenTopScoresRightText;
    public Toggle oneOverWorldLifeToggle;

    public GameObject spPMatchSetupDebugOptions;
    public Toggle confirmBattleTurnEndToggle;
    public Toggle showWorldCircleTokensBeforeBattleToggle;
    public Toggle autoSelectNextIdleCreatureToggle;

    public Text messageToDeveloperText;

    public GameObject confirmResetAppSettingsMenu;

    public Image selectedThingOwnerColor;
    public ToolTipShower selectedThingOwnerToolTipShower;

    public Text ingameMenuQuitText;
    public Text ingameMenuQuitTextShadow;

    // manager references

    public Canvas canvas;

    /// <summary>
    /// Private and not serialized, so it is null until ManageUI code assigns it.
    /// </summary>
    GameObject manager;

    /// <summary>
    /// These manager references are private and not serialized. Each stays null until ManageUI code
    /// assigns it, so any code reading them must run after that assignment.
    /// </summary>
    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;
    Net net;
    ManageOrders manageOrders;
    GenerateMap generateMap;
    ManageSound manageSound;
    ManageHotkeys manageHotkeys;
    /// <summary>
    /// Public, unlike most manager references here, so it can be assigned in the Inspector and read
    /// from other classes. manageResolutions, managePopups and manageIngamePlayerInfos are public
    /// in the same way.
    /// </summary>
    public ManageCursors manageCursors;
    public ManageResolutions manageResolutions;
    NATTNetworkManager nattNetworkManager;

    SteamManager steamManager;
    SteamLobbyManager steamLobbyManager;
    SteamLobbyData steamLobbyData;

    ManageChat manageChat;
    ManageSelection manageSelection;
    ManageReplays manageReplays;
    ManageStatsRows manageStatsRows;
    ManageAI ai;
    Discord discord;

    LocalizationManager localizationManager;

    ManageLobbyLines manageLobbyLines;

    SolraniaServerbrowser solraniaServerbrowser;
    RegionManager regionManager;

    ManagePhases managePhases;

    MapImporter mapImporter;

    TutorialManager tutorialManager;

    TileMapManager tileMapManager;

    DialogueManager dialogueManager;
    public ManagePopups managePopups;
    public ManageIngamePlayerInfos manageIngamePlayerInfos;

    /// <summary>
    /// Private like its neighbours, so it starts as null.
    /// </summary>
    ManageTimeLimit manageTimeLimit;

    SolraniaMatchMaking solraniaMatchMaking;

    WorldManager worldManager;
    /// <summary>
    /// Typed StatsManager, while manageStatsRows above is ManageStatsRows; the two are independent
    /// references.
    /// </summary>
    StatsManager manageWorldStats;

    /// <summary>
    /// Private and null until ManageUI code assigns it.
    /// </summary>
    ManagePowers managePowers;
}
