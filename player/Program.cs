// The start: does the engine's part for the game's scripts. It builds the scene (the "Manager"
// object with the manager components the code looks up on it, and "SteamManager"), runs frames,
// and takes a person's actions from standard input, one command a line:
//   click Component.Method [argument]   call that public method on that component of the manager,
//                                       else of the first active object holding one (an open
//                                       menu's button outside the manager); optional parameters
//                                       take their defaults, a text left out is empty
//   click Component#N.Method [argument] the same on the Nth active object holding that component,
//                                       in the order `show` lists objects
//   click Component.field.Method [argument]  the same on the object that field of the component holds
//   key KeyCode                         that key goes down for one frame (Mouse0: a left click)
//   mouse X Y                           the pointer moves to that screen position
//   frames N                            run N frames
//   show                                print the active objects that hold a Text, with their text
//   quit
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program
{
	// The components of the "Manager" object, in the order the engine's scene holds them.
	public static readonly Type[] managerComponents = {
		typeof(General), typeof(ManageUI), typeof(ManageContent), typeof(ManageMatch), typeof(ManageSound),
		typeof(LocalizationManager), typeof(CSVManager), typeof(WorldManager), typeof(Saving), typeof(Net),
		typeof(GenerateMap), typeof(ManageAI), typeof(ManageAnalytics), typeof(ManageChat),
		typeof(ManageColorSchemes), typeof(ManageCursors), typeof(ManageHotkeys), typeof(ManageLobbyLines),
		typeof(ManageMonsterHunts), typeof(ManageMovement), typeof(ManageOrders), typeof(ManagePhases),
		typeof(ManagePopups), typeof(ManagePowers), typeof(ManageProgressSaving), typeof(ManageSelection),
		typeof(ManageSeries), typeof(ManageStatsRows), typeof(ManageTestScripts), typeof(TestScript1),
		typeof(ManageTimeLimit), typeof(ManageTokenMarket), typeof(ManageTokens), typeof(ManageVillages),
		typeof(ManageWorldAI), typeof(ManageReplays), typeof(ManageDLCs), typeof(ManageResolutions),
		typeof(ManageIngamePlayerInfos), typeof(ReferenceHolderManually), typeof(MapImporter), typeof(MatchDB),
		typeof(NATTNetworkManager), typeof(PingManager), typeof(QuestManager), typeof(QuestUI),
		typeof(RandomTokenSource), typeof(RegionManager), typeof(RewardsManager), typeof(SolraniaLogin),
		typeof(SolraniaMatchMaking), typeof(SolraniaServerbrowser), typeof(StatsManager), typeof(SteamGameContent),
		typeof(SteamLobbyManager), typeof(SteamLobbyChat), typeof(SteamLobbyData), typeof(TileMapManager),
		typeof(TokenAssigningUI), typeof(Tokenopedia), typeof(TutorialManager), typeof(WorkshopItemUploader),
		typeof(WorldSaving), typeof(WorldSelectionManager), typeof(WorldTurnsManager), typeof(WorldUI),
		typeof(WorldBuying), typeof(AbilityStatsUI), typeof(AchievementManager), typeof(AllTokensShop),
		typeof(AreaGenerator), typeof(AreaMapSaving), typeof(BattleLogManager), typeof(ChallengeManager),
		typeof(DebugManager), typeof(DefineAbilities), typeof(DefineBattleTypes), typeof(DefineThingTypes),
		typeof(Discord), typeof(EncryptionManager), typeof(FreeTokensManager), typeof(GraphicRaycastManager),
		typeof(GridLineOverlap), typeof(AStar), typeof(DialogueManager), typeof(MatchMakingUI), typeof(AIService),
		typeof(AIOverworldGeneric), typeof(DefineTerrainTypes), typeof(DefineRaces), typeof(DefineMineTypes), typeof(DefineTokenTypes),
		typeof(DefinePowerTypes), typeof(DefineQuestGiverTypes), typeof(DefineRanks), typeof(DefineXPLevels),
		typeof(WorkshopItemDownloader),
	};

	public static GameObject BuildScene()
	{
		GameObject manager = null;
		EngineLoop.LoadScene(() => manager = MakeScene());
		SettingsListeners(manager);
		return manager;
	}

	static GameObject MakeScene()
	{
		new GameObject("SteamManager").AddComponent<SteamManager>();
		GameObject manager = new GameObject("Manager");
		foreach (Type type in managerComponents)
			manager.AddComponent(type);
		// Scene data that the blank scene lacks: the lists of art the code indexes, with as many
		// blank assets as its indexes need, the game's own components that scene objects and
		// prefabs hold, and the networked player's prefab.
		manager.tag = "Manager";
		Art<ManageColorSchemes>(manager, "playerColorMaterials", 1);
		Art<ManageColorSchemes>(manager, "playerColorMaterialsTransparent", 1);
		Art<ManageCursors>(manager, "cursorsS", 7);
		Art<MapImporter>(manager, "mapFolderSprites", 3);
		Art<AllTokensShop>(manager, "categorySprites", 6);
		Art<DefineTokenTypes>(manager, "tokenSprites", 115);
		Art<ReferenceHolderManually>(manager, "thingTypeBaseSprites", 44);
		Art<DefineQuestGiverTypes>(manager, "portraits", 10);
		Art<DefineQuestGiverTypes>(manager, "portraitsLarge", 10);
		Art<DefineAbilities>(manager, "abilityEffectPrefabs", 66);
		Art<MapPreview>(manager.GetComponent<MapImporter>().mapPreviewPref, "terrainSprites", 4);
		Part(manager.GetComponent<WorldUI>(), "goldTooltip");
		Part(manager.GetComponent<ChallengeManager>(), "levelBar");
		Part(manager.GetComponent<TokenAssigningUI>(), "thingTypeLevelBar");
		GameObject challengeItem = manager.GetComponent<ChallengeManager>().challengeItemPrefab;
		Part(challengeItem.GetComponent<ChallengeItem>(), "barInUI", challengeItem);
		GameObject playerPrefab = new GameObject("PlayerNet");
		playerPrefab.AddComponent<PlayerNet>();
		EngineLoop.MakeAsset(playerPrefab);
		manager.GetComponent<NATTNetworkManager>().playerPrefab = playerPrefab;
		BattleParts(manager);
		OverworldParts(manager);
		for (int i = 0; i < menuParts.GetLength(0); i++)
			SceneObject(manager, menuParts[i, 0]).SetParent(SceneObject(manager, menuParts[i, 1]));
		MenuParts(manager);
		OptionTags(manager);
		UIScaleOptions(manager.GetComponent<ManageUI>());
		QuestParts(manager);
		// The lobby list's titles are made in the list with its first lines (the scene holds none).
		ManageLobbyLines lobbyLines = manager.GetComponent<ManageLobbyLines>();
		foreach (Text title in new[] { lobbyLines.titleLobbies, lobbyLines.titleServers, lobbyLines.titleHistory })
			UnityEngine.Object.DestroyImmediate(title.gameObject);
		return manager;
	}

	// The lists and texts that sit inside a menu, so a closed menu hides them: part, menu. A part is
	// in the menu whose Show/Open method (or the code that activates it) fills it, or whose state the
	// code tests when it fills the part. The menu's code finds each part while the menu is open.
	static readonly string[,] menuParts = {
		{ "LoadGameContent", "LoadGameMenu" }, { "SaveGameContent", "SaveGameMenu" }, { "LocalizationOptionsContent", "LocalizationMenu" },
		{ "HotkeySelectCategoryContent", "HotkeysMenu" }, { "HotkeyListTitle", "HotkeysMenu" }, { "HotkeyListContent", "HotkeysMenu" },
		{ "BindHotkey", "HotkeysMenu" },
		// The main menu with the lobby list (ShowLobbyList; the list refreshes while it is open).
		{ "PlayerNameInStart", "StartMenu" }, { "SteamLobbiesListContent", "StartMenu" }, { "MPAutoRefreshLobbyListText", "StartMenu" },
		{ "ManageLobbyLines.refreshingLobbyListText", "StartMenu" }, { "ChallengeManager.challengesParent", "StartMenu" },
		{ "NetworkIssueText", "NetworkIssuePopup" }, { "MatchMakingProgressInfoText", "MatchMakingProgressShower" },
		{ "RaceButtons", "NewGameRaces" }, { "RaceDescription", "NewGameRaces" },
		{ "SPAIDifficultyButtons", "ManageUI.singlePlayerMatchSetup" }, { "ManageMonsterHunts.monsterHuntOptionsParent", "ManageUI.singlePlayerMatchSetup" },
		// The multiplayer match setup (RefreshMPSetup).
		{ "MPGameName", "MultiStep1Menu" }, { "GameModeDropDown", "MultiStep1Menu" }, { "PlayerSlotsContent", "MultiStep1Menu" },
		{ "MPOptionsComputers", "MultiStep1Menu" }, { "MPOptionsWorld", "MultiStep1Menu" }, { "ManageSeries.seriesWinsOptionsParent", "MultiStep1Menu" },
		{ "MapTitleText", "MultiStep1Menu" }, { "MapImporter.multiSetupMenuMapPreviewParent", "MultiStep1Menu" },
		{ "MapImporter.chooseMapContent", "MapImporter.chooseMapMenu" }, { "MapImporter.chooseMapFolderContent", "MapImporter.chooseMapMenu" },
		{ "MapImporter.chooseMapMapPrevieParent", "MapImporter.chooseMapMenu" },
		{ "OpenRegionViewButton", "SettingsMenu" }, { "ResolutionDropdown", "SettingsMenu" }, { "WindowSizeLabel", "SettingsMenu" },
		{ "RegionContent", "RegionMenu" },
		{ "LadderResultsText", "LeaderBoardsMenu" }, { "LeaderBoardDropdown", "LeaderBoardsMenu" },
		// The battle's screen (ActivateUIAtStartOfBattle), its menu and the stats after it (ShowStatsMenu).
		{ "Resources", "InGameUI" }, { "VictoryConditionText", "VictoryConditionPanel" }, { "VictoryConditionPanel", "InGameUI" },
		{ "InGameMenuTitle", "InGameMenu" }, { "UnderTitleText", "InGameMenu" },
		{ "pauseUnPauseButtonInMenu", "InGameMenu" }, { "ManageUI.ingameMenuQuitText", "InGameMenu" },
		{ "ManageUI.ingameMenuQuitTextShadow", "InGameMenu" }, { "UnderTitleTextWorld", "ManageUI.worldIngameMenu" },
		{ "FinishedStatsGeneral", "StatsMenu" }, { "FinishedStatsCreated", "StatsMenu" }, { "FinishedStatsDestroyed", "StatsMenu" },
		{ "GameEndStatsContent", "StatsMenu" }, { "ScorePanel", "StatsMenu" }, { "RankName", "StatsMenu" }, { "RankImage", "StatsMenu" },
		{ "StatsManager.gameEndStatsDropDown", "StatsMenu" }, { "SendResourcesContent", "SendResources" },
		// The sell buttons of the token menu (a sale there shows it again) and of the market.
		{ "TokenAssigningUI.sellButtonText", "TokenAssigningUI.tokensMenu" }, { "ManageTokenMarket.sellButtonText", "ManageTokenMarket.tokenMarketMenu" },
		// The token menus' lists; the token menu shows one thing type's tokens or the world and recruit tokens.
		{ "Tokenopedia.tokensParent", "Tokenopedia.tokenOpediaMenu" }, { "AllTokensShop.tokensContent", "AllTokensShop.allTokensShopMenu" },
		{ "AllTokensShop.categoriesContent", "AllTokensShop.allTokensShopMenu" }, { "ManageTokenMarket.playerInventoryContent", "ManageTokenMarket.tokenMarketMenu" },
		{ "ManageTokenMarket.tokenMarketRowsContent", "ManageTokenMarket.tokenMarketMenu" }, { "FreeTokensManager.freeTokenOptionsContent", "FreeTokensManager.freeTokensMenu" },
		{ "TokenAssigningUI.thingTypeTokensParent", "TokenAssigningUI.oneThingTypeMenu" }, { "TokenAssigningUI.abilitiesTokensParent", "TokenAssigningUI.oneThingTypeMenu" },
		{ "TokenAssigningUI.thingTypeLevelBar", "TokenAssigningUI.oneThingTypeMenu" }, { "TokenAssigningUI.thingTypeLevelText", "TokenAssigningUI.oneThingTypeMenu" },
		{ "TokenAssigningUI.worldTokensParent", "TokenAssigningUI.worldTokensMenu" }, { "TokenAssigningUI.recruitTokensParent", "TokenAssigningUI.worldTokensMenu" },
		{ "TokenAssigningUI.oneThingTypeMenu", "TokenAssigningUI.tokensMenu" }, { "TokenAssigningUI.worldTokensMenu", "TokenAssigningUI.tokensMenu" },
		{ "TokenAssigningUI.tokenThingTypesParent", "TokenAssigningUI.tokensMenu" }, { "TokenAssigningUI.playerInventoryParent", "TokenAssigningUI.tokensMenu" },
		// The start menu's level, and the list of unlocked items in a scroll view of its menu (ShowUnlockedMenu).
		{ "ChallengeManager.levelText", "StartMenu" }, { "ChallengeManager.levelBar", "StartMenu" },
		{ "UnLockedItemsContent", "UnLockedItemsScrollView" }, { "UnLockedItemsScrollView", "UnlockedMenu" },
		// The time limit's options in the advanced setup; its turn timer, the phase, the game speed, the idle
		// button and the selected unit's ability buttons on the battle's screen; the world's
		// lost life menu and reward menu with their texts and the offered tokens.
		{ "ManageTimeLimit.baseTimeOptionsParent", "ManageTimeLimit.timeOptionsPanel" }, { "ManageTimeLimit.unitTimeOptionsParent", "ManageTimeLimit.timeOptionsPanel" },
		{ "ManageTimeLimit.timeOptionsPanel", "AdvancedMatchSettings" }, { "ManageTimeLimit.timerText", "InGameUI" },
		{ "ManagePhases.phaseText", "InGameUI" }, { "GameSpeedTextIngame", "InGameUI" }, { "IdleWorkerButton", "InGameUI" },
		{ "ThingCommandsContent", "ThingCommands" }, { "ThingCommands", "InGameUI" },
		{ "WorldUI.lostLifeTitle", "WorldUI.lostLifeMenu" }, { "WorldUI.lostLifeText", "WorldUI.lostLifeMenu" },
		// The world map's top bar and its token notification and free token progress, which WorldUI shows in the world view only.
		{ "WorldUI.goldText", "WorldUI.topLeftWorldPanel" }, { "WorldUI.livesText", "WorldUI.topLeftWorldPanel" },
		{ "WorldUI.dayText", "WorldUI.topLeftWorldPanel" }, { "WorldUI.goldProductionText", "WorldUI.topLeftWorldPanel" },
		{ "WorldUI.tokenNotificationText", "WorldUI.worldUIObject" }, { "FreeTokensManager.freeTokensProgressText", "WorldUI.worldUIObject" },
		{ "RewardsManager.rewardText", "RewardsManager.tokenRewardMenu" }, { "RewardsManager.rewardTokensContent", "RewardsManager.tokenRewardMenu" },
		// The quest menu: the quest giver panel with its texts, the quest givers and the list's title; one quest's
		// title, deadline, rewards, loan, lock and reputation, each in the part its code shows or hides; the quest giver's greeting.
		{ "QuestUI.playerReputationText", "QuestUI.questGiverPanel" }, { "QuestUI.questGiverNameText", "QuestUI.questGiverPanel" },
		{ "QuestUI.questGiverDescriptionText", "QuestUI.questGiverPanel" }, { "QuestUI.questGiverPanel", "QuestUI.questListMenu" },
		{ "QuestUI.questGiversContent", "QuestUI.questListMenu" }, { "QuestUI.questListTitleText", "QuestUI.questListMenu" },
		{ "QuestUI.questTitle", "QuestUI.oneQuestOverview" }, { "QuestUI.deadLineText", "QuestUI.deadLineObject" }, { "QuestUI.deadLineObject", "QuestUI.oneQuestOverview" },
		{ "QuestUI.rewardGoldText", "QuestUI.rewardGoldObject" }, { "QuestUI.rewardLivesText", "QuestUI.rewardLivesObject" },
		{ "QuestUI.rewardTokensContent", "QuestUI.rewardTokensObject" }, { "QuestUI.rewardGoldObject", "QuestUI.rewardContents" },
		{ "QuestUI.rewardLivesObject", "QuestUI.rewardContents" }, { "QuestUI.rewardTokensObject", "QuestUI.rewardContents" },
		{ "QuestUI.rewardReputationText", "QuestUI.rewardContents" }, { "QuestUI.rewardContents", "QuestUI.oneQuestOverview" },
		{ "QuestUI.questGiverGreetingTitle", "QuestUI.questGiverGreetingMenu" }, { "QuestUI.questGiverGreetingText", "QuestUI.questGiverGreetingMenu" },
		{ "QuestUI.questGiverGreetingNameText", "QuestUI.questGiverGreetingMenu" },
		{ "QuestUI.titleLockedQuest", "QuestUI.buttonsLockedQuest" }, { "QuestUI.buttonsLockedQuest", "QuestUI.oneQuestOverview" },
		{ "QuestUI.borrowGoldText", "QuestUI.borrowGoldObject" }, { "QuestUI.borrowGoldObject", "QuestUI.borrowContents" },
		{ "QuestUI.borrowContents", "QuestUI.oneQuestOverview" }, { "QuestUI.reputationGainText", "QuestUI.reputationGainObject" },
		{ "QuestUI.reputationLossText", "QuestUI.reputationLossObject" }, { "QuestUI.reputationGainObject", "QuestUI.oneQuestOverview" },
		{ "QuestUI.reputationLossObject", "QuestUI.oneQuestOverview" },
		// The favour menus' texts and lists and the circle selection's; the battle statistics (key I); the workshop's progress in the start menu.
		{ "ManagePowers.askFavorQGName", "ManagePowers.askFavorMenu" }, { "ManagePowers.askFavorReputationText", "ManagePowers.askFavorMenu" },
		{ "ManagePowers.chooseFavorTypeContent", "ManagePowers.askFavorMenu" }, { "ManagePowers.chooseTokenToUpgradeContent", "ManagePowers.chooseTokenToUpgradeMenu" },
		{ "ManagePowers.chooseTokenToUpgradeReputationText", "ManagePowers.chooseTokenToUpgradeMenu" },
		{ "ManagePowers.askForSpecificTokenContent", "ManagePowers.askForSpecificTokenMenu" },
		{ "ManagePowers.askForSpecificTokenReputationText", "ManagePowers.askForSpecificTokenMenu" },
		{ "ManagePowers.selectCircleTitle", "ManagePowers.selectCircleWorldPanel" }, { "ManagePowers.selectCircleReputationText", "ManagePowers.selectCircleWorldPanel" },
		{ "ManagePowers.confirmSelectCircleTitle", "ManagePowers.confirmSelectCircleMenu" }, { "ManagePowers.confirmSelectCircleDescription", "ManagePowers.confirmSelectCircleMenu" },
		{ "ManagePowers.confirmSelectCircleRepCost", "ManagePowers.confirmSelectCircleMenu" }, { "ManagePowers.confirmSelectCircleYourRep", "ManagePowers.confirmSelectCircleMenu" },
		{ "StatsManager.statsTitle", "StatsManager.battleStatsMenu" }, { "StatsManager.battleStatsText", "StatsManager.battleStatsMenu" },
		{ "StatsManager.battleStatsPlayerDropDown", "StatsManager.playerDropDownObject" }, { "StatsManager.playerDropDownObject", "StatsManager.battleStatsMenu" },
		{ "WorkshopItemDownloader.progressText", "StartMenu" }, { "WorkshopItemUploader.progressText", "StartMenu" },
	};

	// A scene object by its name, or (Component.field) the part that field of a manager component holds.
	static Transform SceneObject(GameObject manager, string name)
	{
		string[] path = name.Split('.');
		if (path.Length < 2)
			return GameObject.Find(name).transform;
		Component owner = manager.GetComponent(typeof(General).Assembly.GetType(path[0], true));
		object part = owner.GetType().GetField(path[1]).GetValue(owner);
		return part is GameObject holder ? holder.transform : ((Component)part).transform;
	}

	// Parts of the menus: the map folder buttons' tooltips, and the credits menu's text, which
	// the credits write when the menu opens.
	static void MenuParts(GameObject manager)
	{
		ChildParts(manager.GetComponent<MapImporter>().chooseMapFolderPrefab.GetComponent<ChooseThisMapFolder>(), "toolTipShower");
		GameObject credits = new GameObject("CreditsText");
		credits.transform.SetParent(GameObject.Find("CreditsMenu").transform);
		credits.AddComponent<Text>();
		credits.AddComponent<CreditsContent>();
	}

	// The tags that the option prefabs' code finds their copies by.
	static void OptionTags(GameObject manager)
	{
		ManageUI manageUI = manager.GetComponent<ManageUI>();
		Tag(manageUI.raceButtonPref, "RaceOption");
		Tag(manageUI.aiDifficultyButtonPref, "AiDifficultyOption");
		Tag(manageUI.mapSizeButtonPref, "MapSizeOption");
		Tag(manager.GetComponent<MapImporter>().chooseThisMapPrefab, "MapOption");
		Tag(manager.GetComponent<ManageMonsterHunts>().monsterHuntOptionPrefab, "MonsterOption");
		Tag(manager.GetComponent<AllTokensShop>().categoryPrefab, "TokenShopCategoryOption");
		Tag(manager.GetComponent<ManageTokenMarket>().tokenMarketRowUIPrefab, "TokenMarketRowUI");
		Tag(manager.GetComponent<ManagePowers>().chooseFavorTypePrefab, "AskFavorOption");
		Tag(manager.GetComponent<WorldUI>().circleBadgePrefab, "CircleBadge");
	}

	// The settings menu's UI scale options (nr in percent), which the menu finds by their tag; a click
	// sets that scale and shows it as the chosen option.
	static void UIScaleOptions(ManageUI manageUI)
	{
		foreach (int percent in new[] { 100, 125, 150 })
		{
			GameObject option = new GameObject("UIScaleOption" + percent, typeof(Button));
			option.transform.SetParent(GameObject.Find("SettingsMenu").transform);
			option.tag = "UIScaleOption";
			option.AddComponent<MainMenuButtons>().nr = percent;
			option.GetComponent<MainMenuButtons>().text.text = percent + "%";
			option.GetComponent<Button>().onClick.AddListener(() => manageUI.SetCanvasScalerToUIScale(percent / 100f));
			option.GetComponent<Button>().onClick.AddListener(manageUI.RefreshUIScaleButtonsActivity);
		}
	}

	// The settings menu's controls (found in ManageUI's Awake) call General's handlers when they
	// change, as the scene's listeners do, and the advanced setup's time limit toggle its handler;
	// the sound sliders show the stored levels divided by 10. The match setup's toggles and the lobby
	// list's filters set their values (a setup's change goes to the other players, a filter is
	// stored), the statistics' player choices show that player.
	static void SettingsListeners(GameObject manager)
	{
		General general = manager.GetComponent<General>();
		ManageUI manageUI = manager.GetComponent<ManageUI>();
		foreach ((Slider slider, float maxValue, UnityAction<float> handler) in new (Slider, float, UnityAction<float>)[] {
			(manageUI.soundSlider, 100, general.SetSound), (manageUI.ambientSoundSlider, 100, general.SetAmbientSound),
			(manageUI.musicSlider, 100, general.SetMusic), (manageUI.scrollSpeedSlider, 10, general.SetScrollSpeed),
			(manageUI.zoomSpeedSlider, 10, general.SetZoomSpeed) })
		{
			slider.maxValue = maxValue;
			slider.onValueChanged.AddListener(handler);
		}
		foreach ((Toggle toggle, Action<int> handler) in new (Toggle, Action<int>)[] {
			(manageUI.fullScreenToggle, general.SetFullScreen), (manageUI.toggleShowGrid, general.SetShowGrid),
			(manageUI.edgeScrollToggle, general.SetEdgeScroll), (manageUI.screenShakeToggle, general.SetScreenShake),
			(manageUI.showOwnerSpritesToggle, general.SetShowOwnerSprites),
			(manageUI.advertiseMPMatchesOnDiscordToggle, general.SetAdvertiseMPMatchesOnDiscord),
			(manageUI.toggleShowEveryonesMovesInAction, general.SetShowEveryonesMovesInActionPhase),
			(manageUI.toggleAllyColors, general.SetAllyColors), (manageUI.confirmBattleTurnEndToggle, general.SetBattleTurnEndConfirmation),
			(manageUI.showWorldCircleTokensBeforeBattleToggle, general.SetShowCircleTokensBeforeAttack),
			(manageUI.autoSelectNextIdleCreatureToggle, general.SetAutoSelectNextIdleCreature),
			(manageUI.useTimeLimitToggle, manager.GetComponent<ManageTimeLimit>().SetTimeLimitEnabled),
			(manageUI.seeAIMovesToggle, on => { general.seeAIMoves = on; general.net.SendNewSettingsToEveryoneOrToServer(); }),
			(manageUI.coopToggle, on => { general.SetCoopMode(on, 1); general.net.SendNewSettingsToEveryoneOrToServer(); }),
			(manageUI.showGamesThatAreFullToggle, on => { general.showFullGames = on; general.SaveSettings(); }),
			(manageUI.showGamesInOtherRegionsToggle, on => { general.showGamesInOtherRegions = on; general.SaveSettings(); }),
			(manageUI.showPasswordProtectedToggle, on => { general.showPasswordGames = on; general.SaveSettings(); }) })
			toggle.onValueChanged.AddListener(on => handler(on ? 1 : 0));
		manageUI.resolutionDropdown.onValueChanged.AddListener(general.SetResolution);
		manageUI.leaderBoardDropdown.onValueChanged.AddListener(general.SetLeaderBoard);
		StatsManager stats = manager.GetComponent<StatsManager>();
		foreach (Dropdown dropdown in new[] { stats.battleStatsPlayerDropDown, stats.gameEndStatsDropDown })
			dropdown.onValueChanged.AddListener(value => stats.ChangePlayerFromDropdown(dropdown));
		// A player slot's team and handicap (factor 1000 down to 200 in steps of 200) in each slot made from the
		// prefab, and its label in co-op.
		PlayerSlot slot = manageUI.playerSlotPrefab.GetComponent<PlayerSlot>();
		slot.teamCoopText.text = "Co-op";
		slot.teamCoopText.gameObject.AddComponent<LocalizedText>().technical_name = "menus_coop";
		slot.handicapDD.AddOptions(new System.Collections.Generic.List<string> { "100%", "80%", "60%", "40%", "20%" });
		slot.teamDD.onValueChanged.AddListener(value => slot.ChangeTeamFromDropDown(slot.teamDD));
		slot.handicapDD.onValueChanged.AddListener(value => slot.ChangeHandiCapFromDropDown());
	}

	static void Tag(GameObject prefab, string tag)
	{
		prefab.tag = tag;
		EngineLoop.MakeAsset(prefab);
	}

	// Parts of the scene and its prefabs that the battle and its setup menu use: a thing's wall
	// look and splash range markers, a mine's pointer check, the tooltips and bar of the AI
	// difficulty and monster hunt buttons and of a player's info line, the selected thing's owner
	// tooltip, the tooltips of a multiplayer setup's player slot, the raycaster over the canvas,
	// the end turn button's label, the buttons of a send resources row.
	static void BattleParts(GameObject manager)
	{
		GameObject thing = manager.GetComponent<GenerateMap>().prefThing;
		Part(thing.GetComponent<Thing>(), "wallSpriteChooser", thing);
		ChildParts(thing.GetComponent<Shooting>(), "splashRangeChoosing", "splashRangeDecided");
		GameObject mine = manager.GetComponent<GenerateMap>().prefMine;
		Part(mine.GetComponent<Mine>(), "mouseOverChecker", mine);
		ChildParts(manager.GetComponent<ManageUI>().aiDifficultyButtonPref.GetComponent<ChooseThisAIDifficulty>(), "toolTipShower");
		ChildParts(manager.GetComponent<ManageMonsterHunts>().monsterHuntOptionPrefab.GetComponent<ChooseThisMonsterHunt>(), "toolTipShower");
		ChildParts(manager.GetComponent<ManageIngamePlayerInfos>().playerIngameInfoPref.GetComponent<PlayerInGameInfo>(), "barInUI", "rankToolTipShower", "toolTipShower");
		Part(manager.GetComponent<ManageUI>(), "selectedThingOwnerToolTipShower");
		ChildParts(manager.GetComponent<ManageUI>().playerSlotPrefab.GetComponent<PlayerSlot>(), "nameToolTipShower", "raceToolTipShower", "rankToolTipShower");
		ChildParts(manager.GetComponent<ManageUI>().sendResourcesLinePrefab.GetComponent<SendResourceLine>(), "increaseGold", "decreaseGold", "sendButton");
		// The canvas's raycaster: the blank scene's UI parts have no real rectangles, so it holds none
		// of them and no map area.
		GraphicRaycastManager raycastManager = manager.GetComponent<GraphicRaycastManager>();
		UnityEngine.Object.DestroyImmediate(raycastManager.gr.gameObject);
		raycastManager.gr = new GameObject("Canvas").AddComponent<GraphicRaycaster>();
		// The end turn button's label gives the dictionary its phrase, as the scene's labels do; the
		// button is in the battle's UI, which is on the main canvas, the one whose labels take a new language.
		GameObject canvas = GameObject.Find("MainCanvas");
		manager.GetComponent<ManageUI>().canvas = canvas.GetComponent<Canvas>();
		Transform inGameUI = GameObject.Find("InGameUI").transform;
		inGameUI.SetParent(canvas.transform);
		GameObject button = GameObject.Find("EndTurnButton");
		button.transform.SetParent(inGameUI);
		GameObject label = new GameObject("EndTurnText");
		label.transform.SetParent(button.transform);
		label.AddComponent<Text>().text = "End turn";
		label.AddComponent<LocalizedText>().technical_name = "button_end_turn";
	}

	// Parts of the overworld's prefabs: a circle's pointer check and the parent of its world things
	// (each circle its own), a world thing's orders, movement and its two movement lines.
	static void OverworldParts(GameObject manager)
	{
		GameObject circle = manager.GetComponent<WorldManager>().worldCirclePref;
		Part(circle.GetComponent<WorldCircle>(), "mouseOverChecker", circle);
		GameObject things = new GameObject("worldThingsParent");
		things.transform.SetParent(circle.transform);
		Part(circle.GetComponent<WorldCircle>(), "worldThingsParent", things);
		// A circle badge's texts and buttons sit in the parts that its code shows or hides,
		// inside its visualGroup.
		CircleBadge badge = manager.GetComponent<WorldUI>().circleBadgePrefab.GetComponent<CircleBadge>();
		foreach ((Component part, GameObject group) in new (Component, GameObject)[] { (badge.strengthText, badge.hostileCircleGroup),
			(badge.bossText, badge.bossGameObject), (badge.battleTypeText, badge.battleTypeTextObject), (badge.hostileCircleGroup.transform, badge.visualGroup),
			(badge.bossGameObject.transform, badge.visualGroup), (badge.battleTypeTextObject.transform, badge.visualGroup),
			(badge.villageUpgradeButtonContent, badge.yourCircleGroup), (badge.yourCircleGroup.transform, badge.visualGroup),
			(badge.showTokensButtonText, badge.showTokensButtonObject), (badge.showTokensButtonObject.transform, badge.visualGroup),
			(badge.selectCircleText, badge.selectCircleObject), (badge.selectCircleReputationCostText, badge.selectCircleObject),
			(badge.selectCircleObject.transform, badge.visualGroup), (badge.questGiverObject.transform, badge.visualGroup) })
			part.transform.SetParent(group.transform);
		GameObject worldThing = manager.GetComponent<WorldManager>().worldThingPref;
		Part(worldThing.GetComponent<WorldThing>(), "worldThingOrders", worldThing);
		Part(worldThing.GetComponent<WorldThing>(), "worldThingMovement", worldThing);
		ChildParts(worldThing.GetComponent<WorldThingMovement>(), "choosingMovementLine", "decidedMovementLine");
		foreach (WorldMovementLine line in worldThing.GetComponentsInChildren<WorldMovementLine>(true))
		{
			line.gameObject.AddComponent<LineRenderer>();
			line.gameObject.AddComponent<BezierLine>();
		}
	}

	// Parts of the quest menus: the quest list and a quest's objectives sit in scroll views, whose
	// height the lists set, in their menus; one quest's overview is in the quest menu, which closes
	// alone; the prefabs of the quest giver options and quest rows carry the tags that the code
	// finds their copies by.
	static void QuestParts(GameObject manager)
	{
		QuestUI questUI = manager.GetComponent<QuestUI>();
		ScrollView(questUI.questItemUIContent, questUI.questListMenu);
		ScrollView(questUI.questObjectivesContent, questUI.oneQuestOverview);
		questUI.oneQuestOverview.transform.SetParent(questUI.questListMenu.transform);
		Tag(questUI.questGiverPrefab, "QuestGiverOption");
		Tag(questUI.questItemUIPrefab, "QuestListItem");
	}

	static void ScrollView(Transform content, GameObject menu)
	{
		GameObject view = new GameObject(content.name + "ScrollView", typeof(RectTransform));
		view.transform.SetParent(menu.transform);
		content.SetParent(view.transform);
	}

	// Parts that sit on a child of the owner's object, one child each, named after the field.
	static void ChildParts(Component owner, params string[] fields)
	{
		foreach (string field in fields)
		{
			GameObject child = new GameObject(field);
			child.transform.SetParent(owner.transform);
			child.AddComponent(owner.GetType().GetField(field).FieldType);
			Part(owner, field, child);
		}
	}

	// A reference to one of the game's own components, held by the given part of the owner's prefab
	// (a prefab is an asset outside the scene), else by a scene object named after the field.
	static void Part(Component owner, string field, GameObject holder = null)
	{
		if (holder != null)
			EngineLoop.MakeAsset(owner.gameObject);
		FieldInfo f = owner.GetType().GetField(field);
		f.SetValue(owner, (holder ?? GameObject.Find(field)).GetComponent(f.FieldType));
	}

	static void Art<T>(GameObject holder, string field, int n) where T : Component
	{
		FieldInfo f = typeof(T).GetField(field);
		Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
		Array art = Array.CreateInstance(type, n);
		for (int i = 0; i < n; i++)
			art.SetValue(Resources.Load(field + "/" + i, type), i);
		f.SetValue(holder.GetComponent<T>(), f.FieldType.IsArray ? art : Activator.CreateInstance(f.FieldType, art));
	}

	public static int Main(string[] args)
	{
		GameObject manager = BuildScene();
		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Enqueue(line); }) { IsBackground = true }.Start();
		while (!EngineLoop.QuitRequested)
		{
			if (commands.TryDequeue(out string command))
			{
				Run(manager, command.Trim());
				continue;
			}
			EngineLoop.RunFrame();
			Thread.Sleep((int)(EngineLoop.frameDeltaTime * 1000));
		}
		EngineLoop.Shutdown();
		return 0;
	}

	public static void Run(GameObject manager, string command)
	{
		string[] parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return;
		try
		{
			switch (parts[0])
			{
				case "click": Click(manager, parts[1], parts.Length > 2 ? parts[2] : null); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(parts[1])); EngineLoop.RunFrame(); break;
				case "mouse": Input.mousePosition = new Vector3((float)Convert(parts[1], typeof(float)), (float)Convert(parts[2], typeof(float))); break;
				case "frames": EngineLoop.RunFrames(int.Parse(parts[1])); break;
				case "show": Show(); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command: " + parts[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(command + ": " + (e.InnerException ?? e).Message);
		}
	}

	static void Click(GameObject manager, string target, string argument)
	{
		string[] names = target.Split('.');
		string[] pick = names[0].Split('#');
		Type type = typeof(General).Assembly.GetType(pick[0], true);
		Component component = pick.Length > 1 ? (Component)UnityEngine.Object.FindObjectsOfType(type)[int.Parse(pick[1]) - 1]
			: manager.GetComponent(type) ?? (Component)UnityEngine.Object.FindObjectOfType(type);
		// A button can also act on an object that the component refers to (click ManageUI.creditsMenu.SetActive true).
		object holder = component;
		for (int i = 1; i < names.Length - 1; i++)
			holder = holder.GetType().GetField(names[i]).GetValue(holder);
		int given = argument == null ? 0 : 1;
		MethodInfo method = holder.GetType().GetMethods().Where(m => m.Name == names[^1] && m.GetParameters().Length >= given
			&& m.GetParameters().Skip(given).All(p => p.IsOptional || p.ParameterType == typeof(string))).OrderBy(m => m.GetParameters().Length).First();
		// Optional parameters take their defaults; a text parameter left out is an empty input field.
		object[] values = method.GetParameters().Select((p, i) => i < given ? Convert(argument, p.ParameterType) : p.IsOptional ? p.DefaultValue : "").ToArray();
		method.Invoke(holder, values);
	}

	static object Convert(string value, Type type)
	{
		return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Show()
	{
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (!string.IsNullOrEmpty(text.text))
				Console.WriteLine(text.gameObject.name + ": " + text.text);
	}
}
