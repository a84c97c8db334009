/*
 * Builds and holds the game's static content at start-up: resource, thing, ability, race, terrain,
 * difficulty, map-size, game-mode and player types, plus the sprites and sounds they use. Update
 * waits until Steam has answered the DLC query or timed out, then starts ImportEverything once.
 * That coroutine runs the creation and import stages in a fixed order, advancing a 256-step
 * loading bar and waiting two frames between stages so the bar can redraw. The Define* components
 * fill the shared public lists held here and later stages read them, so creation order carries
 * dependencies. Full thing, terrain and race lists are snapshotted before any DLC filtering, and
 * UpdateContentWithDLCs rebuilds the live lists from those snapshots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Diagnostics;
//Diagnostics.Stopwatch
public class ManageContent : MonoBehaviour {

	/// <summary>
	/// Cumulative frame end times, filled by CreateUniformFrameEndTimes in ImportIconAndMiscImages:
	/// 20 entries, each a whole multiple of that animation's base duration.
	/// </summary>
	public List <int> explosionSplashFrameEndTimes = new List <int> {};
	public List <int> explosionSplashSmallFrameEndTimes  = new List <int> {};
	public List <int> flameFrameEndTimes  = new List <int> {};
	public List <int> freezeFrameEndTimes  = new List <int> {};

	//script references
	public GenerateMap generateMap;
	/// <summary>
	/// Awake fetches every one of these with GetComponent, so each component must sit on the same
	/// GameObject as this one, and any value set in the Inspector is replaced there.
	/// </summary>
	public General general;
	public ManageUI manageUI;
	public LocalizationManager localizationManager;
	public ManageDLCs manageDLCs;
	public SteamGameContent steamGameContent;
	public ManageSound manageSound;
	public DefineThingTypes defineThingTypes;
	public DefineTerrainTypes defineTerrainTypes;
	public DefineRaces defineRaces;
	public DefineAbilities defineAbilities;
	public DefineMineTypes defineMineTypes;
	public DefineTokenTypes defineTokenTypes;
	public DefinePowerTypes definePowerTypes;
	public DefineQuestGiverTypes defineQuestGiverTypes;
	public ManageHotkeys manageHotkeys;
	public TutorialManager tutorialManager;
	/// <summary>
	/// Private, unlike its neighbours; in this class it is read only by CreateAndUpdateTexts.
	/// </summary>
	private RegionManager regionManager;
	public DefineRanks defineRanks;
	public DefineXPLevels defineXPLevels;
	public WorldManager worldManager;
	public WorldTurnsManager worldTurnsManager;
	public WorldSelectionManager worldSelectionManager;
	public WorldUI worldUI;
	public WorldBuying worldBuying;
	public ManageWorldAI manageWorldAI;
	
	//data references
	private int importingStep; 	//SAME NUEMRIC ID USED ALSO IN LOADING BAR 
	/// <summary>
	/// Loading-bar denominator: the bar shows importingStep / 256, so 128 steps fill it halfway.
	/// importingStep is 0 while waiting for Steam and 1 when the import may start, then keeps
	/// rising with each LoadingBarNext call and with the final increment in ImportEverything.
	/// </summary>
	private float importingStepMaxOnlyForShowingLoadingBar;
	/// <summary>
	/// Set to 1 near the end of ImportEverything, after UI start-up and unlocks; stays 0 until
	/// then.
	/// </summary>
	public int appInitializationDone;

	/// <summary>
	/// Awake sets respawnDelayMultiplier to 200 and techTypeMaxLevel to 5, replacing any Inspector
	/// value; aiWorldProfitFactor is not assigned in this class.
	/// </summary>
	public int respawnDelayMultiplier;
	public int techTypeMaxLevel;
	public int aiWorldProfitFactor;

	//Sprites:
	public Sprite circleBasicSprite;
	/// <summary>
	/// Loaded from img/ingame_extras in CreateThingTypes before thing types are defined; null if
	/// the file is absent.
	/// </summary>
	public Sprite shadowUnit;
	public Sprite shadowWide;
	/// <summary>
	/// Frames loaded by LoadListOfSprites in ImportIconAndMiscImages; when not even the first frame
	/// exists, this is null rather than an empty list.
	/// </summary>
	public List <Sprite> explosionSplash;
	public List <Sprite> explosionSplashSmall;

	public List <ThingType> superCreatures;
	public List <ThingType> superCreaturesExtended;

	public Sprite arrowSprite;
	/// <summary>
	/// This class never assigns iconGold, so ImportIconAndMiscImages copies into the gold resource
	/// whatever this field holds at that point.
	/// </summary>
	public Sprite iconGold;

	public Sprite iconArmor;
	public Sprite iconHp;
	public Sprite iconRegen;

	public Sprite iconDamage;
	public Sprite iconDamageSplash;
	public Sprite iconDamageLine;
	public Sprite iconDamageRanged;
	public Sprite iconDamageArmor;
	public Sprite iconDamageBuilding;
	public Sprite iconDamageMounted;

	public Sprite iconRange;
	public Sprite iconPoison;
	public Sprite iconFreeze;
	public Sprite iconBurn;
	public Sprite iconStun;

	public Sprite iconMovementRange;
	public Sprite iconHeal;
	public Sprite iconAbility;
	
	public Sprite iconProfit;
	public Sprite iconXp;
	public Sprite iconMounted;
	public Sprite iconBuilding;
	public Sprite iconUpgrade;
	public Sprite iconKills;

	/// <summary>
	/// removeAbilityEffectID is used directly as an index into this list, so an ability's position
	/// must match the id other abilities refer to it by.
	/// </summary>
	public List <Ability> abilities = new List <Ability> {};

	/// <summary>
	/// One entry per player slot up to general.maxAllowedPlayersNumberEver, built in
	/// CreatePlayerTypes.
	/// </summary>
	public List <PlayerType> playerTypes = new List <PlayerType> {};

	public List <AIDifficultyLevel> aiDifficultyLevels = new List <AIDifficultyLevel> {};

	public List <MapSize> mapSizes = new List <MapSize> {};

	/// <summary>
	/// Appended to by RaceMiscAutomaticValues for each race flagged recommendedForAI.
	/// </summary>
	public List <Race> racesRecommendedForAI = new List <Race> {};

	public List <ThingType> circleGuards = new List <ThingType> {};
	public List <ThingType> circleGuardsAdjecentToStartNonBasic = new List <ThingType> {};
	public List <ThingType> circleGuardsBasicMelee = new List <ThingType> {};
	public List <ThingType> circleGuardsRanged = new List <ThingType> {};

	public List <Rank> ranks = new List <Rank> {};

	public List <int> xpLevels = new List <int> {};

	public List <PowerType> powerTypes = new List <PowerType> {};

	public List <BattleType> battleTypes = new List <BattleType> {};

	public List <MonsterHuntType> monsterHuntTypes = new List <MonsterHuntType> {};

	/// <summary>
	/// Master list of thing types. TryGetThingType and the summon lookup use position as the id, so
	/// DLC filtering sets entries to null instead of removing them. Loops over this list must
	/// therefore handle null entries and placeholders named "A thing".
	/// </summary>
	public List <ThingType> thingTypes = new List <ThingType> {};
	/// <summary>
	/// Same objects as thingTypes, sorted by uiOrder; rebuilt by AssembleThingTypesInUiOrder.
	/// </summary>
	public List <ThingType> thingTypesInUiOrder = new List <ThingType> {};

	public List <ResourceType> resourceTypes = new List <ResourceType> {};

	public List <string> maleNames = new List <string> {};
	public List <string> femaleNames = new List <string> {};
	public List <TerrainType> terrainTypes = new List <TerrainType> {};

	public List <ThingType> bossThingTypesDefeated = new List <ThingType> {};

	public List <Race> races = new List <Race> {};
	public List <GameMode> gameModes = new List <GameMode> {};
	
	/// <summary>
	/// Attacking, non-DLC thing types ordered weakest to strongest by baseAIValue; built by
	/// AssembleThingTypesForRank.
	/// </summary>
	public List <ThingType> thingTypesForRankOrder = new List <ThingType> {};

	/// <summary>
	/// Filled in a fixed order by CreateSteamAchievementIcons. A file that fails to load adds a
	/// null entry, so later positions do not shift.
	/// </summary>
	public List <Sprite> steamAchievementIcons = new List <Sprite> {};

	public List <MineType> mineTypes = new List <MineType> {};
	public List <TokenType> tokenTypes = new List <TokenType> {};

	public List <QuestGiverType> questGiverTypes = new List <QuestGiverType> {};

	public List <VillageUpgradeType> villageUpgradeTypes = new List <VillageUpgradeType> {};

	public List <TokenType> tokenTypesThings = new List <TokenType> {};
	public List <TokenType> tokenTypesAbilities = new List <TokenType> {};
	public List <TokenType> tokenTypesWorld = new List <TokenType> {};
	public List <TokenType> tokenTypesRecruit = new List <TokenType> {};

	/// <summary>
	/// Snapshots of the full, unfiltered lists, taken by BackupContentBeforeRemovingBasedOnDLCs.
	/// UpdateContentWithDLCs restores from these before filtering, so content hidden by one DLC
	/// check can come back after a later check. The snapshots hold the same objects as the live
	/// lists.
	/// </summary>
	public List <ThingType> thingTypesBackup = new List <ThingType> {};
	public List <TerrainType> terrainTypesBackup= new List <TerrainType> {};
	public List <Race> racesBackup= new List <Race> {};

	/// <summary>
	/// Times each loading step. LoadingBarNext logs any step that took over 3 seconds, with the
	/// stack trace of the call that ended it.
	/// </summary>
	public Stopwatch stopWatch = new Stopwatch();

	//*********************************
	//INITIALIZE AND IMPORT
	//*********************************
	void Awake () {
		// GetComponent searches only this GameObject. A component that is not there leaves its
		// field null; only manageHotkeys is checked and reported below.
		generateMap = GetComponent <GenerateMap>();
		general = GetComponent <General>();
		manageUI = GetComponent <ManageUI>();
		manageDLCs = GetComponent <ManageDLCs>();
		localizationManager = GetComponent <LocalizationManager>();
		steamGameContent = GetComponent <SteamGameContent>();
		manageSound = GetComponent <ManageSound>();

		defineThingTypes = GetComponent <DefineThingTypes>();
		defineTerrainTypes = GetComponent <DefineTerrainTypes>();
		defineRaces = GetComponent <DefineRaces>();
		defineAbilities = GetComponent <DefineAbilities>();
		defineMineTypes = GetComponent <DefineMineTypes>();
		defineTokenTypes = GetComponent <DefineTokenTypes>();
		definePowerTypes = GetComponent <DefinePowerTypes>();
		defineQuestGiverTypes = GetComponent <DefineQuestGiverTypes>();
		manageHotkeys = GetComponent <ManageHotkeys>();
		tutorialManager = GetComponent <TutorialManager>();
		regionManager = GetComponent <RegionManager>();
		defineRanks =  GetComponent <DefineRanks>();
		defineXPLevels =  GetComponent <DefineXPLevels>();

		worldManager = GetComponent <WorldManager>();
		worldTurnsManager = GetComponent <WorldTurnsManager>();
		worldSelectionManager = GetComponent <WorldSelectionManager>();
		worldUI = GetComponent <WorldUI>();
		worldBuying = GetComponent <WorldBuying>();
		manageWorldAI = GetComponent <ManageWorldAI>();

		if (manageHotkeys == null){
			Debug2.LogError("Managehotekys null");
		}
		// Taken here, before Update can start the import, and read by the ability text builder. It
		// must hold every ability_effects_* and ability_targeting_* key used there by the time
		// ability texts are built, because the Dictionary indexer throws KeyNotFoundException for
		// an absent key.
		dict = localizationManager.dictionary;
		respawnDelayMultiplier = 200 ;
		techTypeMaxLevel = 5;
		importingStepMaxOnlyForShowingLoadingBar =256;
		// -1 turns the test limits off. A non-negative thing limit makes
		// UpdateThingTypeMiscAutomaticValues rename every thing type past it to the placeholder
		// name.
		general.testLimitThingTypesToId = -1;
		general.testLimitTerrainTypesToId = -1;
	}
	private Dictionary <string, string> dict; //copy

	/// <summary>
	/// Drives the start-up state machine once per frame. In step 0 it waits: with Steam enabled it
	/// advances once the DLC list has been asked for, or after more than 240 Steam initialisation
	/// errors; without Steam it advances at once. When step 0 advances, the step-1 check below runs
	/// in the same frame, moves to step 2 and starts ImportEverything. Because the step is then 2,
	/// the coroutine starts only once.
	/// </summary>
	void Update () {
		if (importingStep == 0){
			if(general.steamEnabled > 0){
				if (steamGameContent.dLCsAsked > 0){
					LoadingBarNext();
				}
				// Only one of the checks advances the step in a frame, so step 1 is not skipped.
				else if (steamGameContent.steamNotYetInitiatedErrors > 240){
					Debug2.LogError("Managecontent: DLC check timeout, player may not have DLCs enabled");
					LoadingBarNext();
				}
			}
			
			// Runs on every frame spent in step 0, including the frame in which the step advances.
			general.matchDB.GetMatchHistory();

			if(general.steamEnabled <= 0){
				LoadingBarNext();
			}

		}
		
		// Not an else: reaching step 1 above falls through to here within the same frame.
		if (importingStep == 1){
			LoadingBarNext();
			StartCoroutine(ImportEverything());
		}
	}
	/// <summary>
	/// Advances the loading bar by one step. The stopwatch measures time since the previous call,
	/// so a slow stage is logged with its elapsed milliseconds and the current stack trace before
	/// the watch restarts. Example: at importingStep 63 the call makes it 64 and sets the fill to
	/// 64 / 256 = 0.25; the float denominator keeps the fraction from truncating to 0.
	/// </summary>
	public void LoadingBarNext (){
		if (stopWatch.ElapsedMilliseconds > 3000){
			UnityEngine.Debug.Log(stopWatch.ElapsedMilliseconds.ToString() + Environment.StackTrace);
		}
		stopWatch.Reset();

		stopWatch.Start();
		importingStep ++;
		
		manageUI.loadingBarImg.fillAmount = importingStep / importingStepMaxOnlyForShowingLoadingBar;
	}
	/// <summary>
	/// Runs every import stage in order, with two end-of-frame waits after each LoadingBarNext so
	/// the bar redraws between stages. The order carries dependencies: content must exist before
	/// the snapshot and the image imports, thing types before the rank order, and settings after
	/// the defaults they override. UI start-up comes after all content. Sounds load only when
	/// general.loadSounds is positive, but the bar steps around them advance either way.
	/// </summary>
	IEnumerator ImportEverything (){
		
		yield return StartCoroutine(CreateBasicContent());
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// Taken after every type exists and before anything is filtered by DLC, so the snapshots
		// hold the complete lists.
		yield return StartCoroutine(BackupContentBeforeRemovingBasedOnDLCs());
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		yield return StartCoroutine(ImportThingImages());
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(ImportMonsterHuntRaceGamemodeImages());
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(ImportIconAndMiscImages());
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		
		if (general.loadSounds > 0){
			yield return StartCoroutine(manageSound.ImportGeneralSounds(general));
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (general.loadSounds > 0){
			yield return StartCoroutine(manageSound.ImportThingSoundSets(general));
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(manageSound.ImportAbilitySounds(general));
		}
		
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		

		manageHotkeys.CreateHotkeys();
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		yield return StartCoroutine(UpdateLocalization());


		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		AssembleThingTypesForRank(); //needs to be after thingtypes are created
		
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		general.localizationManager.SwitchToLanguageBasedOnSteamLanguge(general.steamGameContent.steamLanguage);
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		defineXPLevels.Define();
		defineRanks.Define();
		defineTokenTypes.ApplyTokenTypeSprites(); // need to do this always

		general.GetSettings(); //overrides stuff with settings from our file
		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		general.tokenopedia.CreateTokensForTokenopedia();

		LoadingBarNext();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		general.ResetBeforeNextGame();

		manageUI.StartManageUI();

		// With unlockAllContent positive, races, difficulties and hunts are unlocked and saved
		// before the last unlocked hunt is selected, so that selection sees the unlocked set.
		if (general.unlockAllContent > 0){
			UnLockLockables();
		}
		general.manageMonsterHunts.SelectLastUnlocked();
		
		// Marks content ready; the final step increment below still follows it.
		appInitializationDone = 1;

		if (Application.isEditor == true){
			general.steamLobbyChat.Hide();
		}
		
		importingStep ++; //must be last before this in here!
		defineThingTypes.LinkSprites();
		
		// The achievement is reported only after every stage above has finished.
		if (general != null && general.steamGameContent != null){
			general.steamGameContent.UnlockAchievement(AchievementID.LOADING_DONE);
		}
		
	}
	/// <summary>
	/// Creates all content types within one frame, yielding only at the end. Abilities are defined
	/// before thing types and post-processed after them. Races come after things and abilities, and
	/// the UI order after races and abilities. Race values and power types come after things, and
	/// texts come last, once every type they refer to exists.
	/// </summary>
	IEnumerator CreateBasicContent(){
		localizationManager.PopulateLocalizationFromHardCodedPart1();
		CreateResourceTypes();
		defineAbilities.Define();
		CreateThingTypes();
		defineAbilities.PostProcessAfterThingTypes();
		
		defineThingTypes.CalcAllThingTypeAIValues();
		CreateGameModes();
		CreateAIDifficultyLevels();
		CreateMapSizes();
		
		defineRaces.Define(); //needs things and abilities
		defineMineTypes.Define();
		defineTokenTypes.Define();
		general.defineBattleTypes.Define();
		UpdateGameModeAutomaticValues();
		AIDifficultyLevelsAutomaticValues();
		MapSizesAutomaticValues();
		
		UpdateAbilityNonTextMiscAutomaticValues();
		
		AssembleThingTypesInUiOrder(); //needs abilities to run first
		//also needs defineRaces to run first otherwise crash
		UpdateThingTypeMiscAutomaticValues();
		// Runs after the defaults above are filled in, so it checks the final stats.
		ValidateThingStats();
		
		defineTerrainTypes.Define();
		CreateSteamAchievementIcons();
		
		CreatePlayerTypes();
		
		RaceMiscAutomaticValues(); //really needs to be after thingTypes are created
		definePowerTypes.Define(); //needs things to be created first
		defineQuestGiverTypes.Define();
		general.manageMonsterHunts.Define();
		
		CreateAndUpdateTexts();
		
		yield return null;
	}
	/// <summary>
	/// Fills the second half of the localization table, then refreshes every LocalizedText and
	/// CreditsContent under the main canvas. GetComponentsInChildren without includeInactive
	/// returns only components on active objects, so texts on inactive panels are not refreshed
	/// here.
	/// </summary>
	IEnumerator UpdateLocalization(){
		
		localizationManager.PopulateLocalizationFromHardCodedPart2();
		LocalizedText[] texts = manageUI.mainCanvas.GetComponentsInChildren<LocalizedText>();
		
		foreach(LocalizedText s in texts){
		  s.UpdateFromDictionary();
		}
		
		CreditsContent[] texts2 = manageUI.mainCanvas.GetComponentsInChildren<CreditsContent>();
		
		foreach(CreditsContent s in texts2){
			s.UpdateFromDictionary();
		}
		UpdateAIDifficultyLevelUnlockTexts();
		UpdateMonsterHuntUnlockTexts();
		UpdateMapSizesUnlockTexts();
		UpdateGameModeUnlockTexts();
		yield return null;
	}
	/// <summary>
	/// Rebuilds every derived text: thing tooltips, race texts, region and tutorial texts,
	/// thing-type texts and the unlock descriptions of difficulties, hunts, map sizes and game
	/// modes. It needs thing types, races and hunts to exist already.
	/// </summary>
	public void CreateAndUpdateTexts(){
		UpdateThingTexts();
		
		UpdateRaceTexts();
		
		defineRaces.UpdateRaceTexts();
		
		regionManager.UpdateWithLocalization();
		tutorialManager.DefineTutorialTipsAndUpdateLocalization();
		
		defineThingTypes.UpdateThingTypeTexts();
		UpdateAIDifficultyLevelUnlockTexts();
		UpdateMonsterHuntUnlockTexts();
		UpdateMapSizesUnlockTexts();
		UpdateGameModeUnlockTexts();
	}
	/// <summary>
	/// Copies references, not objects, into the snapshot lists. Clearing first means a repeated
	/// call replaces the snapshot rather than appending to it.
	/// </summary>
	public IEnumerator BackupContentBeforeRemovingBasedOnDLCs(){
		thingTypesBackup.Clear();
		foreach(ThingType t in thingTypes){
			thingTypesBackup.Add(t);
		}
		terrainTypesBackup.Clear();
		foreach(TerrainType t in terrainTypes){
			terrainTypesBackup.Add(t);
		}
		racesBackup.Clear();
		foreach(Race t in races){
			racesBackup.Add(t);
		}
		
		yield return null;
	}
	/// <summary>
	/// Rebuilds the live lists from the snapshots, then filters them by installed DLC. Thing and
	/// terrain types that fail the check become null in place, while races are removed outright, so
	/// thing and terrain indices stay stable but race indices can shift. Thing defaults are then
	/// recomputed for the restored set. It must run after BackupContentBeforeRemovingBasedOnDLCs,
	/// or the live lists are left empty.
	/// </summary>
	public IEnumerator UpdateContentWithDLCs(){
		thingTypes.Clear();
		foreach(ThingType t in thingTypesBackup){
			thingTypes.Add(t);
		}
		terrainTypes.Clear();
		foreach(TerrainType t in terrainTypesBackup){
			terrainTypes.Add(t);
		}
		races.Clear();
		foreach(Race t in racesBackup){
			races.Add(t);
		}
		
		if (Application.isEditor){
			UnityEngine.Debug.Log("Updating content with DLC-s");
		}
		
		RemoveThingTypesWithDLCsInstalled();
		RemoveTerrainTypesWithDLCsInstalled();
		RemoveRaceOptionsWithDLCsInstalled();
		UpdateThingTypeMiscAutomaticValues();
		
		yield return null;
	}

	//*********************************
	//RESOURCE CREATION
	//*********************************
	private void CreateResourceTypes(){
		// A loop with a single pass: exactly one resource, gold, at index 0. PricesString indexes
		// prices and player resources in parallel with this list.
		for (int i = 0, count1 = 1; i < count1; i ++){
			resourceTypes.Add (new ResourceType(i));
		}
		resourceTypes[0].name = "Gold";
		resourceTypes[0].technicalName = "gold";
		resourceTypes[0].color = ManageUI.HexToColor("e8bb07");
		
	}
	
	//*********************************
	//ABILITY CREATION
	//*********************************

	private void UpdateAbilityNonTextMiscAutomaticValues(){
		
		// Prefabs are picked by ability id, so the prefab list needs at least as many entries as
		// there are abilities; null entries are allowed. If the list is shorter, no ability gets a
		// prefab in this call.
		if (defineAbilities.abilityEffectPrefabs.Count < abilities.Count){
			Debug2.LogError("Some abilities are missing ability effect prefab. Counts don't match. Please create more ability effect prefabs, even nulls are ok.");
			return;
		}
		foreach(Ability a in abilities){
			a.effectPrefab = defineAbilities.abilityEffectPrefabs[a.id];
		}
	}
	
	/// <summary>
	/// Rebuilds effectDescription for each ability in the given list.
	/// </summary>
	public void UpdateAbilityTexts(List <Ability> tlist){
		foreach (Ability a in tlist) {
			UpdateOneAbilityAutomaticTexts(a);
		}
	}

	/// <summary>
	/// Builds an ability's effect text by appending one localized fragment for each active effect.
	/// Factor fields are per-mille with 1000 meaning no change, and health and damage amounts are
	/// stored times 1000. The text therefore shows (factor - 1000) / 10 as a percent and amount /
	/// 1000 as a whole number. effectsValueExists is set by lasting effects and adds the duration
	/// line near the end. Targeting restrictions follow, and for used abilities the sign flags are
	/// checked.
	/// </summary>
	public void UpdateOneAbilityAutomaticTexts(Ability a){
		string abilityEffectDescription = "";
		
		int effectsValueExists = 0;
		// Only positive ids are looked up, so id 0 never adds text. The summoned thing type's own
		// description is reused as the fragment.
		if (a.summonBaseThingTypeID > 0){
			int reference = (int) a.summonBaseThingTypeID;
			if (reference >= 0 &&  reference < thingTypes.Count){
				ThingType thingTypeSummoned = thingTypes[reference];
				if (thingTypeSummoned != null){
					
					if (thingTypeSummoned.description != null && thingTypeSummoned.description != ""){
						AddDescription (ref abilityEffectDescription, thingTypeSummoned.description );
					}
					
				}
			}
		}
		if (a.summonMineTypeID > 0){ //this used to be built mine type
			int reference = (int) a.summonMineTypeID;
			if (reference >= 0 &&  reference < mineTypes.Count){
				MineType mineTypeSummoned = mineTypes[reference];
				if (mineTypeSummoned != null){
					AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_summons_x"], mineTypeSummoned.name));
				}
			}
		}
		
		// Range is converted to cells, truncated and raised to at least 1: a range of 2.5 cells
		// shows 2, and a range under one cell shows 1.
		if (a.castIfNearbyAllyDeathRange > 0){
			abilityEffectDescription += localizationManager.RTags1(dict["ability_effects_triggers_on_ally_death"], Mathf.Max (1, (int) (a.castIfNearbyAllyDeathRange/general.cellSize)).ToString() );
		}
		
		if (a.applyToMeleeAttackTargets > 0){
			abilityEffectDescription += dict["ability_effects_apply_on_melee_attacks"];
		}

		if (a.stunTarget > 0){
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, "<color=#" + manageUI.colorRedUIHex + ">" + dict["ability_effects_stuns_target"] + "</color>");
		}
		
		
		// A damage-taken factor below 1000 is shown as protection. 750 gives (1000 - 750) / 10 =
		// 25, shown as 25%. Integer division drops fractions, so 995 shows 0%.
		if (a.targetDamageTakeFactor < 1000){
			effectsValueExists = 1;
			if (a.targetAlwaysSelf > 0){
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_protects_self_1"], ((1000-a.targetDamageTakeFactor)/10).ToString() + "%"));   
			}else{
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_protects_1"], ((1000-a.targetDamageTakeFactor)/10).ToString() + "%"));  
			}
		}
		
		// Above 1000 the factor is shown as extra damage taken: 1300 shows 30%.
		if (a.targetDamageTakeFactor > 1000){											
			effectsValueExists = 1;
			if (a.targetAlwaysSelf > 0){
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_extra_damage_to_self"], ((a.targetDamageTakeFactor-1000)/10).ToString() + "%"));   //target_hands_out_extra_damage";
			}else{
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_extra_damage_to"], ((a.targetDamageTakeFactor-1000)/10).ToString() + "%")); 
			}
		}
		
		
		// Any change in damage dealt counts as a lasting effect. Above 1000, a factor of 1200
		// shows 20%. Below 1000 the reduce text gets (factor - 1000) / 10, a negative number: 800
		// shows -20%. The reduce branch has no self-only variant.
		if (a.targetDamageDealFactor != 1000){
			effectsValueExists = 1;
			if (a.targetDamageDealFactor > 1000){
				if (a.targetAlwaysSelf > 0){
					AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_change_damage_self_1"], ((a.targetDamageDealFactor-1000)/10).ToString() + "%"));
				}else{
					AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_change_damage_1"], ((a.targetDamageDealFactor-1000)/10).ToString() + "%"));
				}
			}else{
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_reduce_damage_1"], ((a.targetDamageDealFactor-1000)/10).ToString() + "%"));
			}
		}
		if (a.jumpOver > 0){
			AddDescription (ref abilityEffectDescription, dict["ability_effects_jump_over_things"]);
		}
		if (a.fly > 0){
			AddDescription (ref abilityEffectDescription, dict["ability_effects_fly"]);
		}
		if (a.targetSkipTurn > 0){
			AddDescription (ref abilityEffectDescription, dict["ability_effects_fear"] + " (" + dict["ability_effects_fear_2"] + "))");
		}
		// A speed factor of 600 shows 40% slower; in the next check, 1500 shows 50% faster.
		if (a.targetMovementSpeedAndRangeFactor < 1000){										
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_move_slower_1"], ((1000-a.targetMovementSpeedAndRangeFactor)/10).ToString() + "%")); 
		}
		
		if (a.targetMovementSpeedAndRangeFactor > 1000){	
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_move_faster"], ((a.targetMovementSpeedAndRangeFactor-1000)/10).ToString() + "%"   )); 
		}
		
		// An instant heal does not set effectsValueExists, so it adds no duration line: 5000 shows
		// +5.
		if (a.targetHPGainInstant > 0){
			if (a.targetAlwaysSelf > 0){
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_heals_insta_self_1"], "+" + (a.targetHPGainInstant/1000).ToString() ));  //heal_by
			}else{
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_heals_insta_1"], "+" + (a.targetHPGainInstant/1000).ToString() ));  //heal_by
			}
		}
		
		if (a.casterGainsHealth > 0){
			AddDescription(ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_caster_gains_health"], "+" + (a.casterGainsHealth/1000).ToString() ));  //caster_gains_x_health
		}
		
		if (a.casterLosesHealth > 0){
			string lostHealthString = "<color=#" + manageUI.colorRedUIHex + ">" + localizationManager.RTags1(dict["ability_effects_caster_loses_health"], (a.casterLosesHealth/1000).ToString()) + "</color>";
			lostHealthString += ", " + dict["ability_effects_caster_cant_die_from_casting"];
			AddDescription(ref abilityEffectDescription, lostHealthString);  //caster_loses_x_health
		}
		if (a.targetHpGainPerTurn > 0){
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_heals_per_turn"], "+" + (a.targetHpGainPerTurn/1000).ToString() ));  //heal_by_per_turn
		}
		// The max-HP change uses float division, so 1125 shows +12.5, unlike the integer
		// percentages above, and no percent sign is appended.
		if (a.targetHpMaxFactor > 1000){
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_max_hp_factor_increase"], "+" + ((a.targetHpMaxFactor-1000)/10f).ToString() ));
		}
		if (a.targetHpMaxFactor < 1000){
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_max_hp_factor_decrease"], ((1000 - a.targetHpMaxFactor)/10f).ToString() ));
		}
		
		if (a.isRooted > 0){
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, "<color=#" + manageUI.colorRedUIHex + ">" + dict["ability_effects_immobilize"] + "</color>"); //stop_movement"
		}
		
		// The id is used directly as an index into abilities; zero, negative or out-of-range ids
		// add nothing.
		if (a.removeAbilityEffectID != 0 &&  a.removeAbilityEffectID > 0 && (int) a.removeAbilityEffectID < abilities.Count){
			Ability effectRemoved = abilities[(int) a.removeAbilityEffectID];
			if (effectRemoved != null){
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_cancel_another_ability"], effectRemoved.name));  //nullifies_x_effect,
			}
		}
		
		if (a.targetDamageInstant > 0){
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_damages_insta_1"],  (a.targetDamageInstant/1000).ToString()));
		}
		
		if (a.targetDamagePerTurn > 0){
			effectsValueExists = 1;
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_damages_per_turn_1"], "+" + (a.targetDamagePerTurn/1000).ToString()));
		}
		
		if (a.removeNegativeBuffsFromTarget > 0){

			AddDescription (ref abilityEffectDescription, dict["ability_effects_removes_all_negative_ability_effects"]);  //remove_negative"
		}
		
		if (a.removePositiveBuffsFromTarget > 0){

			AddDescription (ref abilityEffectDescription, dict["ability_effects_removes_all_positive_ability_effects"]);  //remove_positive"
		}

		
		// For non-base abilities, gold is scaled by the owner's per-mille handicap: 100 gold with
		// handicapFactor 1500 shows +150. With no player, the unscaled amount is shown and, in the
		// editor, an error is logged. A result of 0 or less adds nothing.
		if (a.casterGainsGold > 0){

			int goldAmount = a.casterGainsGold;
			if (a.isBaseAbility <= 0){
				if (a.player != null){
					goldAmount = goldAmount * a.player.handicapFactor / 1000;
				}else if (Application.isEditor == true){
					UnityEngine.Debug.LogError("Player null, cant refresh ability tooltip with handicap for: " + a.technicalName + " " + a.id);
				}
			}
			
			if (goldAmount > 0){
				AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_caster_gains_gold"], "+" + goldAmount.ToString()));  //caster_gains_gold"
			}
		}

		
		if (a.dodgeArrowsChance > 0){

			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_dodge_arrows_chance"], (a.dodgeArrowsChance/10).ToString() + "%"));  //arrows_may_miss_target
		}
		
		
		// Only positive factors add text: 1200 shows +20%, followed by the bonus cap when one is
		// set. A factor of 0 still sets effectsValueExists, so the duration line is the only thing
		// it adds.
		if (a.targetLootFactor != 1000){													
			effectsValueExists = 1;
			if (a.targetLootFactor > 0){
				string str = localizationManager.RTags1(dict["ability_effects_target_loot_multiplier_increase"], "+" + ((a.targetLootFactor-1000)/10).ToString() + "%"); //target_loot_multiplier_increased
				if (a.targetExtraLootCap > 0){
					str += ", " + localizationManager.RTags1(dict["ability_effects_target_loot_bonus_cap"], "+" + a.targetExtraLootCap.ToString()); //target_gets_more_loot_up_to
				}
				AddDescription (ref abilityEffectDescription, str);
			}
		}

		if (a.makeTargetInvisible > 0){
			effectsValueExists = 1;
			string s = localizationManager.dictionary["ability_effects_invisible"]; //target_becomes_invisible
			s += ", " + localizationManager.dictionary["ability_effects_invisible_cancelling_explanation"]; //moving_or_attacking_cancels
			s += ",  (" + localizationManager.dictionary["ability_effects_invisible_cancelling_explanation_2"] + ")"; //will_be_in_all_abilities_easier
			AddDescription (ref abilityEffectDescription, s );  //target_becomes_invisible
		}


		if (a.shootAngledArrows > 0){
			AddDescription (ref abilityEffectDescription, "<color=#" + manageUI.colorHappyGreenHex + ">" +  localizationManager.RTags1(dict["ability_effects_shoot_angled_arrows"], a.shootAngledArrows.ToString()) + "</color>");
		}

		//GENERAL EFFECTS
		if (effectsValueExists > 0 ){ //Only add the duration it there are other effects as well
			AddDescription (ref abilityEffectDescription, localizationManager.RTags1(dict["ability_effects_effect_duration_on_target"], a.durationOnTarget.ToString())); //effect_has_a_duration
		}
		
		// A splash radius of at least half a cell is described as area-of-effect.
		if (a.targetingSplashRadius >= general.cellSize / 2){
			AddDescription (ref abilityEffectDescription, dict["ability_targeting_is_aoe"]); //is_a_targeted_area_of_effect"
		}

		// The friendly-fire notes apply only to abilities that deal instant damage.
		if (a.targetDamageInstant > 0){
			if (a.targetHostileThings <= 0 && a.targetOurThingsAndAllies > 0){
				AddDescription (ref abilityEffectDescription, dict["ability_targeting_friendly_only"]);  //classtargeting_friendly_units"
			}
			if (a.targetHostileThings > 0 && a.targetOurThingsAndAllies > 0){
				AddDescription (ref abilityEffectDescription, "<color=#" + manageUI.colorRedUIHex + "> (" + dict["ability_targeting_friendly_and_hostile"] + ")</color>");
			}
		}
		
		// Each restriction note is added whenever its permission flag is 0 or negative.
		if (a.targetsMayBeWalls <= 0){
			AddDescription (ref abilityEffectDescription, dict["ability_targeting_no_walls"]); //"cant_target_walls");
		}
		
		if (a.targetsMayBeSnakeBody <= 0){
			AddDescription (ref abilityEffectDescription, dict["ability_targeting_no_snake_body"]); //cant_target_snake_body"
		}
		
		if (a.targetMayBeKing <= 0){
			AddDescription (ref abilityEffectDescription, dict["ability_targeting_no_king"]); //cant_target_king"
		}
		if (a.targetMayBeZombie <= 0){
			AddDescription (ref abilityEffectDescription, dict["ability_effects_cant_target_zombies"]); //cant_target_zombies"
		}
		
		// The description is stored before the sign check, which only logs. Abilities with a
		// positive notUsed skip the check.
		a.effectDescription = abilityEffectDescription;
		if (a.notUsed <= 0){
		
		if (a.effectIsNegative == 0 && a.effectIsPositive == 0 ){
			Debug2.LogError("Ability " + a.name + " effect is neither negative or positive, one should be set");
		}
		if (a.effectIsNegative >0 && a.effectIsPositive >0 ){
			Debug2.LogError("Ability " + a.name + " effect is BOTH negative and positive, one should be set");
		}
		}
	}
	/// <summary>
	/// Adds ", " only when the text so far is non-empty, so the first fragment has no leading
	/// comma.
	/// </summary>
	void AddDescription (ref string str, string add){
		if (string.IsNullOrEmpty(str) == false){
			str += ", ";
		}
		str += add;
	}
	
	
	/// <summary>
	/// Loads the arrow and shadow sprites first, so they are already set when
	/// defineThingTypes.Define runs.
	/// </summary>
	void CreateThingTypes (){
		//sprites
		arrowSprite = LoadImg("projectiles/arrow", null, new Vector2(0.5f, 0.5f));
		
		shadowUnit = LoadImg("ingame_extras/shadow_unit", null, new Vector2(0.5f, 0.5f));
		shadowWide = LoadImg("ingame_extras/shadow_wide", null, new Vector2(0.5f, 0.5f));
		defineThingTypes.Define();
	}
	

	/// <summary>
	/// Rebuilds each thing type's tooltip from scratch. Health and damage are stored times 1000 and
	/// shown with integer division: hp 25000 shows 25, and 2 attacks of damage 12500 show "2x ...:
	/// 12". Each section starts with a newline, so a non-empty tooltip also starts with one.
	/// </summary>
	void UpdateThingTexts (){
		var a = localizationManager.dictionary;

		foreach (ThingType t in thingTypes){
			if (t != null){
				t.toolTip = "";
				
				if (t.canBeAttacked == 1){

					t.toolTip += "\n" + a["stats_health"] + ": " + t.hp / 1000;

					if (t.unSpawnDelay > 0){
						t.toolTip += "<color=#ec4916>" + ", " + a["stats_degrades_in_seconds"] + " " + t.unSpawnDelay.ToString() + " " + a["stats_round_time_unit"] + "</color>";
					}
				}
				if (t.canAttack == 1){
					t.toolTip += "\n" + t.nrOfAttacks + "x " + a["stats_damage"] + ": " + t.damage / 1000;
				}
				if (t.abilities.Count > 0){
					t.toolTip += "\n" + GetAbilitiesString (null, t);
					
				}
			}
		}
	}
	/// <summary>
	/// Builds a price line from per-resource amounts, where index k matches resourceTypes[k] and
	/// the player's resources[k]. Zero amounts are skipped. When a player is given, amounts they
	/// cannot afford are wrapped in a colour tag: prices {30} against 20 gold give a coloured "30
	/// Gold ". Returns an empty string when every amount is zero; otherwise the localized price
	/// label is put in front.
	/// </summary>
	public string PricesString (List <int> prices, Player playerToCheckWith = null){
		string pricesString = "";
		for (int k = 0; k < prices.Count; k ++) {
			
				if (prices[k] > 0) {
					if (playerToCheckWith == null || playerToCheckWith.resources[k] >= prices[k]){
						pricesString += prices[k].ToString() + " " + resourceTypes[k].name + " ";
					}else{
						pricesString += "<color=#ec4916>" + prices[k].ToString() + " " + resourceTypes[k].name + " </Color>";
					}
				}
			
		}
		if (pricesString != ""){
			pricesString = localizationManager.dictionary["other_price_followed_by_resource_amounts"] + ": " + pricesString;
		}
		return pricesString;
	}
	
	/// <summary>
	/// Copies thingTypes and sorts the copy by uiOrder. List.Sort is not stable, so types with
	/// equal uiOrder may come out in any order. The list must have no null entries, because the
	/// comparer reads uiOrder from both items.
	/// </summary>
	public void AssembleThingTypesInUiOrder (){
		
		thingTypesInUiOrder.Clear();

		thingTypesInUiOrder.AddRange(thingTypes);
		
		if (thingTypesInUiOrder.Count > 0){
			thingTypesInUiOrder.Sort(
				delegate(ThingType a, ThingType b) {
					return a.uiOrder.CompareTo(b.uiOrder);
				}
			
			); 
		}
	}
	/// <summary>
	/// Builds the rank ladder. It copies thingTypes and drops nulls, non-attackers, placeholders
	/// and DLC types, then puts thingTypes[3] and thingTypes[0] at the front. Everything is then
	/// sorted weakest first by baseAIValue, and the sort decides the final positions of the two
	/// inserted types too. A last pass logs an error for any entry whose DLC requirement is not
	/// met.
	/// </summary>
	void AssembleThingTypesForRank (){
		
		if (thingTypesForRankOrder != null){
			thingTypesForRankOrder.Clear();
		}
		
		thingTypesForRankOrder = new List <ThingType>(thingTypes);
		ThingType tt = null;
		// The index advances only when nothing is removed, so the element that slides into
		// position i is checked next.
		for (int i = 0; i < thingTypesForRankOrder.Count;) {						//FILTER NONMONSTER
			tt = thingTypesForRankOrder[i];
			if (tt == null){
				thingTypesForRankOrder.RemoveAt(i);
			}else if (tt.canAttack <= 0){
				thingTypesForRankOrder.RemoveAt(i);
			}else if (tt.name == "A thing"){
				thingTypesForRankOrder.RemoveAt(i);
			}else if (tt.inDLCs.Count > 0){
				thingTypesForRankOrder.RemoveAt(i);
			}else{
				i ++;
			}
		}
		thingTypesForRankOrder.Insert(0, thingTypes[0]); //dummy thigs go first, dummy is 0 and 3
		thingTypesForRankOrder.Insert(0, thingTypes[3]);//must remain in reverse order so 3 is first then 0 in the list
		
		if (thingTypesForRankOrder.Count > 0){
			thingTypesForRankOrder.Sort(delegate(ThingType a, ThingType b) {return a.baseAIValue.CompareTo(b.baseAIValue); }); //from weak to strong
		}
		
		for (int i = 0, count1 = thingTypesForRankOrder.Count; i < count1; i ++) {
			if (CheckThingTypeDLCRequirements(thingTypesForRankOrder[i]) <= 0) {
				Debug2.LogError(thingTypesForRankOrder[i].name + " DLC REQUIREMENT UNMENT BUT IS IN RANKS!");
			}
		}
	}
	/// <summary>
	/// Fills derived defaults on every real thing type. A type becomes buildable in multiplayer if
	/// any race recruits it. Walls get wood armour and explosion sounds when none is set.
	/// Attackable types get the statistics flag and a default loot, every type gets the static
	/// animation, and mounted types get an effect offset. Apart from the animation and the
	/// statistics flag, each default fills only an unset value, so rerunning after DLC filtering
	/// keeps earlier results.
	/// </summary>
	public void UpdateThingTypeMiscAutomaticValues(){
		
		foreach (ThingType t in thingTypes){
			if (t != null && t.name != "A thing"){
				
				if (t.isBuildableInMP <= 0){
					foreach (Race r in races){
						if (r.recruitList.Contains(t)){
							t.isBuildableInMP = 1;
							break;
						}
					}
				}
				
				if (t.armorMaterial == ArmorMaterial.none && t.isWall > 0){
					t.armorMaterial = ArmorMaterial.wood;
				}
				
				if (t.oldSoundSet == SoundSet.none && t.isWall > 0){
					t.oldSoundSet = SoundSet.explosion;
				}
				
				if (t.canBeAttacked > 0){
					t.countsAsSkillsInStatistics = 1;
				}

				// Loot defaults to a quarter of the first price, clamped to 1..maxLootAmount: a
				// price of 200 gives 50, and a price of 3 gives 0, which is raised to 1.
				if (t.canBeAttacked > 0 && t.loots[0] <= 0){ //these dont have existing loot values, since every player should have equal chance with these
					t.loots[0] = Mathf.Clamp (t.prices[0] / 4, 1, general.maxLootAmount);
				}
				
				
				t.nonMobileAnimation = "Static";
				
				if (t.abilityEFfectOffY == 0 && t.isMounted > 0){
					t.abilityEFfectOffY = .6f;
				}
			}
		}
		// Test limit: every thing type at a position past the limit is renamed to the placeholder
		// "A thing", which image import, the rank order and these defaults skip. A limit of 10
		// keeps positions 0..10.
		if (general.testLimitThingTypesToId > -1){
			for (int i = general.testLimitThingTypesToId + 1, count = thingTypes.Count; i < count; i ++) {
				if (thingTypes[i] != null){
					thingTypes[i].name = "A thing";
				}
			}
		}
	}
	/// <summary>
	/// Lists ability names joined by commas, taken from the live thing when one is given and from
	/// its type otherwise; thingType is not read when thing is set. Returns empty when there are no
	/// abilities, otherwise puts the localized label in front.
	/// </summary>
	public string GetAbilitiesString (Thing thing, ThingType thingType){
		string abilitiesString = "";
		if (thing == null){
			foreach (Ability a in thingType.abilities) {
				if (abilitiesString != ""){
					abilitiesString += ", ";
				}
				abilitiesString += a.name;
			}
		}else{	
			foreach (Ability a in thing.abilities) {
				if (abilitiesString != ""){
					abilitiesString += ", ";
				}
				abilitiesString += a.name;
			}
		}
		if (abilitiesString != ""){
			abilitiesString = localizationManager.dictionary["stats_abilities"] + ": " + abilitiesString;
		}
		return abilitiesString;
	}
	
	
	
	/// <summary>
	/// Loads thing sprites in 44 chunks, advancing the bar before each one, so the bar moves 44
	/// steps whatever the type count. Each chunk covers chunkSize + 1 types, and 44 × (count / 40 +
	/// 1) is never below count, so every type is reached; later chunks can be empty. Example: 400
	/// types give chunkSize 10, chunks of 11, and the last type in chunk 36. With 30 types,
	/// chunkSize is 0 and one type loads per chunk.
	/// </summary>
	IEnumerator ImportThingImages (){
		int chunkSize = thingTypes.Count / 40; //this solves all loadingbar problems regardless of thingTypes.Count at the price of some imprecision
		int chunkCount = 44;
		int i = 0;
		int endIndex = -1;
		for (int chunk = 0; chunk < chunkCount; chunk ++) {
			LoadingBarNext();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			i = endIndex + 1;
			endIndex = Mathf.Min(i + chunkSize, thingTypes.Count-1);
			for (int j = i; j <= endIndex; j ++) {
				ImportOneThingImagesWithoutCalculatingAnimationsYet(thingTypes[j]);
			}
		}
		
		// Attack frames share half the attack retry time equally. attackRetryTimer 1200 with 3
		// attack sprites gives 1200 / 3 / 2 = 200 per frame by integer division. Only duration
		// entries that already exist are overwritten.
		foreach (ThingType t in thingTypes){
			if (t != null && t.spritesAttacking != null && t.spritesAttacking.Count > 0){
				for (int k = 0; k < t.attackAnimationFrameDurations.Count; k ++){
					t.attackAnimationFrameDurations[k] = t.attackRetryTimer / t.spritesAttacking.Count / 2;
				}
				
			}
		}
		
		yield return null;
	}
	/// <summary>
	/// Loads a type's images by its technical name. The shadow falls back to the shadow it already
	/// had, and the UI-size sprite falls back to the main sprite just loaded. Unless
	/// noFrameAnimation is set, attack frames (up to 2) load for mobile attackers and move frames
	/// (up to 8) for any mobile type. A frame list is null when its first frame does not load.
	/// </summary>
	void ImportOneThingImagesWithoutCalculatingAnimationsYet(ThingType t){
		if (t != null && t.name != "A thing" && general.loadGraphicsDegree > 0){
			t.sprite = LoadImg(t.technicalName, t.sprite, t.pivot);
			t.shadowSprite = LoadImg(t.technicalName + "_shadow", t.shadowSprite, t.shadowPivot);
			t.spriteSizeFixedForUI = LoadImg("size_fixed_for_ui/" + t.technicalName, t.sprite, t.pivot);
			
			if (t.canAttack > 0 && t.isMobile > 0 && t.noFrameAnimation <= 0){
				t.spritesAttacking = LoadListOfSprites("", t.technicalName + "_att", t.pivot, 3, 2, 0);
				
				t.spritesAttackingShadow = LoadListOfSprites("", t.technicalName + "_att_shadow", t.shadowPivot, 3, 2, 0);
			}
			
			
			if (t.isMobile > 0 && t.noFrameAnimation <= 0){
				t.spritesMoving = LoadListOfSprites("", t.technicalName + "_move", t.pivot, 3, 8, 0);  // (8)
				t.spritesMovingShadow = LoadListOfSprites("", t.technicalName + "_move_shadow", t.shadowPivot, 3, 8, 0);
					
			}

		}
	}

	/// <summary>
	/// Loads a UI sprite from img/ui/&lt;technicalName&gt; for each race that has none yet, except
	/// the race named GhostRace, and for each named game mode. A failed load only logs a warning.
	/// </summary>
	IEnumerator ImportMonsterHuntRaceGamemodeImages (){
		if (general.loadGraphicsDegree < 0){
			yield return null;
		}
		
		foreach (Race r in races){
			if (r.name != "GhostRace" && r.sprite == null){
				string filePath = "ui/" + r.technicalName;
				r.sprite = LoadImg(filePath, null, new Vector2(.5f, 0.5f) );
				if (!r.sprite) {
					UnityEngine.Debug.LogWarning("Sprite " + filePath + " null");
				}
			}
		}
		foreach (GameMode gm in gameModes){
			if (gm.name != ""){
				string filePath = "ui/" + gm.technicalName; //not jpg becausethat removes alpha
				gm.sprite = LoadImg(filePath, null, new Vector2(.5f, 0.5f) );
				if (!gm.sprite) {
					UnityEngine.Debug.LogWarning("Sprite " + filePath + " null");
				}
			}
		}
		
		yield return null;
	}
	/// <summary>
	/// Sets the gold icon, loads the two explosion animations (up to 8 frames, with five-digit
	/// frame numbers) and builds uniform frame-end tables for explosions, flames and freezing. The
	/// small explosion uses a lower pivot than the large one.
	/// </summary>
	IEnumerator ImportIconAndMiscImages (){

		if (general.loadGraphicsDegree < 0){
			yield return null;
		}
		
		resourceTypes[0].icon = iconGold;

		explosionSplash = LoadListOfSprites("ingame_extras", "explosion_splash", new Vector2(.5f, .5f), 4, 8, 0);
		explosionSplashFrameEndTimes = CreateUniformFrameEndTimes(50);
		explosionSplashSmall = LoadListOfSprites("ingame_extras", "explosion_splash_small", new Vector2(.5f, .35f), 4, 8, 0);
		explosionSplashSmallFrameEndTimes = CreateUniformFrameEndTimes(75);
		
		flameFrameEndTimes = CreateUniformFrameEndTimes(40);
		freezeFrameEndTimes = CreateUniformFrameEndTimes(80);
		yield return null;
	}
	
	/// <summary>
	/// Loads numbered frames. The name is folder/type (or type alone when folder is empty), then
	/// "_" and nrOfLeadingZeros zeros, then the frame number. With 3 zeros and type "x_move", the
	/// frames are x_move_0000, x_move_0001 and so on; the zeros are fixed, so frame 10 would be
	/// x_move_00010. Loading stops at the first frame that does not load. A negative zero count
	/// also leaves out the underscore. Returns null, not an empty list, when frame 0 does not load.
	/// </summary>
	public List <Sprite> LoadListOfSprites (string folder, string type,Vector2 pivot, int nrOfLeadingZeros, int numberOfFrames = 10, int custom = 0){
		
		List <Sprite> list = new List <Sprite>();
		
		Sprite sprite;
		
		string filePathAndName = "";
		if (folder != ""){
			filePathAndName = folder + "/" + type;
		}else{
			filePathAndName = type;
		}
		if (nrOfLeadingZeros >= 0){
			filePathAndName += "_";
			for (int h = 0; h < nrOfLeadingZeros; h++){
				filePathAndName += "0";
			}
		}
		for (int f = 0; f < numberOfFrames; f ++) {
			sprite = LoadImg(filePathAndName + f.ToString(), (null), pivot);
			if (sprite == null) {
				break;
			}else {
				list.Add(sprite);
			}
		}
		if (list.Count <= 0){
			if (Application.isEditor == true){

				UnityEngine.Debug.LogError("Sprites missing or typo: " + folder + " / " + type);
			}
			return null;
		}
		return list;
	}
	
	/// <summary>
	/// Loads img/&lt;filePath&gt; from a Resources folder and wraps the whole texture in a sprite
	/// with the given pivot. Returns defaultSprite, which may be null, when no texture is found.
	/// Each successful call creates a new Sprite object.
	/// </summary>
	public Sprite LoadImg (string filePath, Sprite defaultSprite,Vector2 pivot){
		
		Texture2D spriteTexture = Resources.Load<Texture2D> ("img/" + filePath);
		
		
		if (spriteTexture != null) {
			Sprite sprite = Sprite.Create (spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), pivot);
			if (sprite != null) {
				return sprite;
			}
		}
		return defaultSprite;
	}
	/// <summary>
	/// Like LoadImg, but for every texture under img/&lt;filePath&gt;; returns an empty list when
	/// none are found.
	/// </summary>
	public List <Sprite> LoadImgResourcesAll (string filePath, Vector2 pivot){
		
		List <Texture2D> spriteTextures = new List<Texture2D>(Resources.LoadAll<Texture2D> ("img/" + filePath));
		List <Sprite> sprites = new List <Sprite>();
		foreach (Texture2D t in spriteTextures){
			
			if (t != null) {
				Sprite spx = Sprite.Create (t, new Rect(0, 0, t.width, t.height), pivot);
				if (spx != null) {
					sprites.Add ( spx );
				}
			}
		}
		return sprites;
	}
	
	/// <summary>
	/// Returns 20 cumulative end times, frame n ending at n times the base: a base of 50 gives 50,
	/// 100, ..., 1000.
	/// </summary>
	List <int> CreateUniformFrameEndTimes (int frameBaseDuration){
		List <int> withdurations = new List <int>{};
		withdurations.Add (frameBaseDuration);
		for (int f = 1; f < 20; f ++) {
			withdurations.Add ( (f+1) * frameBaseDuration);
		}
		return withdurations;
	}
	/// <summary>
	/// Has no body; CreateAndUpdateTexts also calls defineRaces.UpdateRaceTexts.
	/// </summary>
	void UpdateRaceTexts (){
	}
	
	
	/// <summary>
	/// For each race it collects AI-recommended races, resets the lock to its default, sorts the
	/// recruit list by uiOrder, and logs an error if the race has no starting things. It then picks
	/// the local race using general.defaultRaceId as a position in races, so that value must be in
	/// range.
	/// </summary>
	void RaceMiscAutomaticValues (){
		
		//sort in GenerateMap
		foreach (Race r in races){
			if (r.recommendedForAI > 0){
				racesRecommendedForAI.Add (r);
			}
			r.unLockable.locked = r.unLockable.lockedByDefault;
			
			if (r.recruitList.Count > 0){
				r.recruitList.Sort( delegate(ThingType a, ThingType b) {return a.uiOrder.CompareTo(b.uiOrder); }); 
			}
			if (r.startThings.Count <= 0){
				Debug2.LogError(r.name + ": race needs to have at least 1 starting thing");
			}
		}
		general.locallySelectedRace = races[general.defaultRaceId];
	}
	/// <summary>
	/// Creates two game modes, World at index 0 and Battle at index 1, each with a new UnLockable.
	/// Battle is activated as the starting mode before its fields are filled in, on the same
	/// object.
	/// </summary>
	void CreateGameModes (){
		for (int i = 0; i < 2; i ++){
			GameMode gm = new GameMode(i);
			gameModes.Add (gm);
			gm.unLockable =new UnLockable("", 0);
		}
		general.ActivateGameMode (gameModes[1]);
		
		
		gameModes[0].name = "World";
		gameModes[0].technicalName = "full_conquest";
		gameModes[0].description = "Conquer all the circles to win";
		gameModes[0].hasOverWorld = 1;
		
		
		gameModes[1].name = "Battle";
		gameModes[1].technicalName = "battle";
		gameModes[1].description = "One battle";
		
	}
	
	void UpdateGameModeAutomaticValues (){
		foreach(GameMode s in gameModes){
			s.unLockable.locked = s.unLockable.lockedByDefault;
		}
	}
	private void UpdateGameModeUnlockTexts (){
		foreach(GameMode s in gameModes){
			s.unLockable.RefreshUnlockDescription();
		}
	}
	
	private void UpdateAIDifficultyUnlockTexts (){
		foreach(AIDifficultyLevel s in aiDifficultyLevels){
			s.unLockable.RefreshUnlockDescription();
		}
	}
	
	/// <summary>
	/// Creates six difficulty levels at indices 0..5. Extreme, Nightmare and Impossible each take
	/// aiDifficultyLevels[id - 1] as their unlock requirement, which uses id as a position.
	/// </summary>
	void CreateAIDifficultyLevels (){
		for (int i = 0; i < 6; i ++){
			AIDifficultyLevel gm = new AIDifficultyLevel(i);
			aiDifficultyLevels.Add (gm);
			gm.unLockable =new UnLockable("", 0);
		}
		
		
		AIDifficultyLevel gm2 = aiDifficultyLevels[0];
		gm2.name = "Easy";
		gm2.description = "Recommended if you are new to strategy games or don't want it to be too intense.";
		// Easy's bonus offsets the multiplayer start gold so that the two sum to 120: with
		// startGoldMultiplayer 300 the bonus is -180.
		gm2.bonusResources = -general.startGoldMultiplayer +120;
		gm2.earliestSurrender = 15;
		gm2.aiWorldProfitFactor =500;
		gm2.strengthFloorDivider =  45;
		gm2.minNumberOfCirclesAtFirstAttack = 5;
		gm2.attackCooldownMaxStart = 5;
		
		gm2 = aiDifficultyLevels[1];
		gm2.name = "Normal";
		gm2.description = "Recommended setting if you have played some strategy games before.";
		gm2.bonusResources = 0;
		gm2.aiWorldProfitFactor =1000;
		gm2.strengthFloorDivider =  20;
		gm2.attackCooldownMaxStart = 4;
		
		gm2 = aiDifficultyLevels[2];
		gm2.name = "Hard";
		gm2.description = "Recommended if you have a lot of experience with strategy games or want more of a challenge.";
		gm2.bonusResources = 300;
		gm2.aiWorldProfitFactor =1500;
		gm2.strengthFloorDivider =  12;
		
		
		gm2 = aiDifficultyLevels[3];
		gm2.name = "Extreme";
		gm2.description = "Recommended for anyone who found the game too easy";
		gm2.bonusResources = 500;
		gm2.aiWorldProfitFactor =3000;
		gm2.strengthFloorDivider =  6;
		gm2.unLockable.unlockAIDifficultyLevel = aiDifficultyLevels[gm2.id - 1];
		gm2.minNumberOfCirclesAtFirstAttack = 2;
		
		gm2 = aiDifficultyLevels[4];
		gm2.name = "Nightmare";
		gm2.description = "It's a nightmare to win but you might enjoy the challenge.";
		gm2.bonusResources = 750;
		gm2.aiWorldProfitFactor =6000;
		gm2.strengthFloorDivider =  5;
		// Only Nightmare and Impossible are locked by default. PostProcessAIDifficulties locks
		// them now, and AIDifficultyLevelsAutomaticValues later resets every level's lock to this
		// default.
		gm2.unLockable.lockedByDefault = 1;
		gm2.unLockable.unlockAIDifficultyLevel = aiDifficultyLevels[gm2.id - 1];
		gm2.minNumberOfCirclesAtFirstAttack = 0;
		
		
		gm2 = aiDifficultyLevels[5];
		gm2.name = "Impossible";
		gm2.description = "Might literally be impossible but the bravest among us will try until they succeed.";
		gm2.bonusResources = 1000;
		gm2.aiWorldProfitFactor =9000;
		gm2.strengthFloorDivider =  3;
		gm2.unLockable.lockedByDefault = 1;
		gm2.unLockable.unlockAIDifficultyLevel = aiDifficultyLevels[gm2.id - 1];
		gm2.minNumberOfCirclesAtFirstAttack = 0;
		
		
		// defaultAIDifficulty is used as a position in the list and must be 0..5.
		general.selectedAIDifficulty = aiDifficultyLevels[general.defaultAIDifficulty];
		PostProcessAIDifficulties();
	}
	
	void PostProcessAIDifficulties (){
		
		foreach(AIDifficultyLevel s in aiDifficultyLevels){
			if (s.unLockable.lockedByDefault > 0){
				s.unLockable.locked = 1;
			}
		}
	}
	void AIDifficultyLevelsAutomaticValues (){
		
		foreach(AIDifficultyLevel s in aiDifficultyLevels){
			s.unLockable.locked = s.unLockable.lockedByDefault;
		}
	}
	
	void UpdateAIDifficultyLevelUnlockTexts (){
		foreach(AIDifficultyLevel s in aiDifficultyLevels){
			s.unLockable.RefreshUnlockDescription();
		}
	}
	
	void UpdateMonsterHuntUnlockTexts (){
		
		foreach(MonsterHuntType s in monsterHuntTypes){
			s.unLockable.RefreshUnlockDescription();
		}
	}
	

	/// <summary>
	/// Creates a single map size at index 0, with 2 area rounds and one quest giver;
	/// PostProcessMapSize names it "2". general.defaultMapSize must therefore be 0.
	/// </summary>
	void CreateMapSizes (){
		int index = -1;
		MapSize ms;
		for (int i = 0; i < 1; i ++){
			ms = new MapSize(i);
			mapSizes.Add (ms);
			ms.unLockable =new UnLockable("", 0);
		}
		
		index ++;
		ms = mapSizes[index];
		ms.areaRounds = 2;
		ms.questGiversMaxCount = 1;
		general.selectedMapSize = mapSizes[general.defaultMapSize];
		
		if (Application.isEditor == true){
			general.selectedMapSize = mapSizes[general.defaultMapSize];
		}
		PostProcessMapSize();
	}
	
	void PostProcessMapSize (){
		
		foreach(MapSize s in mapSizes){
			s.name = s.areaRounds.ToString();
		}
	}
	void MapSizesAutomaticValues (){
		
		foreach(MapSize s in mapSizes){
			s.unLockable.locked = s.unLockable.lockedByDefault;
		}
	}
	
	private void UpdateMapSizesUnlockTexts (){
		foreach(MapSize s in mapSizes){
			s.unLockable.RefreshUnlockDescription();
		}
	}
	/// <summary>
	/// Creates one player type per allowed player, named by its index. The first nine get fixed
	/// names, so maxAllowedPlayersNumberEver must be at least 9.
	/// </summary>
	void CreatePlayerTypes (){
		for (int i = 0; i < general.maxAllowedPlayersNumberEver; i ++){
			playerTypes.Add (new PlayerType(i, i.ToString()));
		}
		
		playerTypes[0].name = "Passive";
		playerTypes[1].name = "Invaders";
		playerTypes[2].name = "Barbarians";
		playerTypes[3].name = "Bandits";
		playerTypes[4].name = "Imperialists";
		playerTypes[5].name = "The Tyranny";
		playerTypes[6].name = "Cult";
		playerTypes[7].name = "Rebels";
		playerTypes[8].name = "Wildlings";
	}
	
	void CreateSteamAchievementIcons(){
		//this is not very safe or clean way of declaring them but its what i have time for at the moment
		steamAchievementIcons.Add( LoadImg("achievements/provincial_expander", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/imperial_tactician", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/imperial_expert_tactician", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/imperial_wizard_tactician", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/masterful_strategist", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/world_conqueror", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/novice_emperor", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/imperial_blood", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/wise_emperor", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/resilient_emperor", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/ultimate_emperor", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/the_world_is_not_too_big_for_us", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/innovator", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/industrialist", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/taste_collector", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/gold_miner", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/rainbow_guard", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/economic_warfare", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/great_wall", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/worker_army", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/pumpkin_patience", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/military_career", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/standardised_warfare", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/sharpshooter_army", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/the_flying_axe_strategy", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/elite_force_strategy", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/healer_community", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/special_forces_strategy", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/wizard_war_council", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/necromancer_pact", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/undead_army", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/dragon_tamer", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/mushroom_magic", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/goblin_hero", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/goblin_army", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/ghost_army", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/vampiric_tendencies", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/vampire_lord", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/vampire_king", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/legendary_vampire", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/zombie_slayer", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/vampire_slayer", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/darkness_confronter", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/death_rights_protector", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/true_healer", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/gold_collector", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/gold_piler", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/gold_hoarder", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/humble_beginnings", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/considerable_renown", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/wealth_collection_specialist", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/wild_wealth", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/greed_management_lord", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_maugor_the_monster", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_sudogar_the_sorcerer", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_arg_the_anger_lord", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_reeker_the_red_dragon", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_ron_the_rebel_king", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_geld_zom_the_ghastly", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_morgana_the_mother_of_monsters", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_gruff_the_goblin_general", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_voltaire_the_vicious_vampire", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_hur_the_hungry_dragon", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_neu_morg_the_master_necromancer", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/defeated_mahu_the_mad_dragon", null, new Vector2(.5f, .5f) ) );
		steamAchievementIcons.Add( LoadImg("achievements/haunted_pumpkin", null, new Vector2(.5f, .5f) ) );
	}
	/// <summary>
	/// Unlocks every still-locked race except the one at position 0, plus every difficulty level
	/// and every monster hunt, then saves.
	/// </summary>
	public void UnLockLockables (){
		
		for (int i = 1; i < races.Count; i ++){
			if (races[i].unLockable.locked > 0){
				general.UnlockRace (races[i]);
			}
		}
		
		foreach(AIDifficultyLevel s in aiDifficultyLevels){
			general.UnlockAiDifficultyLevel(s);
		}
		
		foreach(MonsterHuntType s in monsterHuntTypes){
			general.UnLockMonsterHunt(s);
		}
		
		general.SaveUnlockedStatusesAndProgress(1);
	}
	
	private void ValidateThingStats (){ //check dam and hp are not smaller than 1000
		
		foreach (ThingType t in thingTypes){
			if (t != null){
				// Also flags an unSpawnDelay of 1000 or more.
				if (t.damage < 1000 || t.hp < 1000 || t.unSpawnDelay >= 1000){
					Debug2.LogError(t.name + " stats validation failed: dam, hp, or sth like that missmatch");
				}
				
				// Each type is compared only with the types before it: the inner loop stops on
				// reaching itself or at the first match. A shared technical name is therefore
				// reported once for each later duplicate, and placeholders named a_thing are
				// exempt.
				if (t.technicalName != "a_thing"){
					foreach (ThingType t2 in thingTypes){
						if (t == t2){
							break;
						}
						if (t2.technicalName == t.technicalName){
							Debug2.LogError(t.name + "(" + t.id + ")"
							+ "  techical name is same as: " + 
							t2.technicalName  + "(" + t2.id + ")" + " an not placeholder-technical-name");
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Nulls each thing type whose DLC check fails and keeps positions. Entries that are already
	/// null stay null, because the check returns 0 for null.
	/// </summary>
	public void RemoveThingTypesWithDLCsInstalled (){
		for (int i = 0, count1 = thingTypes.Count; i < count1; i ++){
			
			ThingType ttype = thingTypes[i];
			if (CheckThingTypeDLCRequirements (ttype) <= 0){
				thingTypes[i] = null;
			}
		}
	}
	
	public void RemoveTerrainTypesWithDLCsInstalled (){
		for (int i = 0, count1 = terrainTypes.Count; i < count1; i ++){
			TerrainType ttype = terrainTypes[i];
			if (CheckTerrainTypeDLCRequirements (ttype) <= 0){
				terrainTypes[i] = null;
			}
		}
	}
	/// <summary>
	/// Removes in place; the index advances only when the current race is kept.
	/// </summary>
	public void RemoveRaceOptionsWithDLCsInstalled (){
		
		int i = 0; 
		while (i < races.Count){
			Race r = races[i];
			if (CheckRaceDLCRequirements (r) <= 0){
				races.RemoveAt(i);
			}else{
				i++;
			}
		}
	}
	
	
	/// <summary>
	/// Returns 1 if the thing type needs no DLC or any of its DLCs is applicable. Returns 0 if none
	/// is applicable or the type is null.
	/// </summary>
	public int CheckThingTypeDLCRequirements (ThingType ttype){
		if (ttype == null){
			return 0;
		}
		if (ttype.inDLCs.Count <= 0){
			return 1;
		}
		foreach (DLCType d in ttype.inDLCs){
			
			if (manageDLCs.CheckDLCApplicability (d) > 0){
				return 1;
			}
		}
		return 0;
	}
	
	public int CheckTerrainTypeDLCRequirements (TerrainType ttype){
		
		if (ttype == null){
			return 0;
		}
		if (ttype.inDLCs.Count <= 0){
			return 1;
		}
		foreach (DLCType d in ttype.inDLCs){
			if (manageDLCs.CheckDLCApplicability (d) > 0){
				return 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Same rule as for thing types, but without a null check on the race.
	/// </summary>
	public int CheckRaceDLCRequirements (Race trace){
		if (trace.inDLCs.Count <= 0){
			return 1;
		}
		foreach (DLCType d in trace.inDLCs){
			if (manageDLCs.CheckDLCApplicability (d) > 0){
				return 1;
			}
		}
		return 0;
	}
	
	
	/// <summary>
	/// Logs, in one message, the id and name of each non-placeholder thing type below a fixed id.
	/// </summary>
	void LogAllThingNamesWithID (){
		
		string s = "";
		foreach (ThingType t in thingTypes){
			if (t.name != "A thing" && t.id < 313 ){
				s += "\n" +  t.id + "Xy" + t.name;
			}
		}
		
		UnityEngine.Debug.Log(s);
	}
	
	/// <summary>
	/// Returns the thing type at position id. An out-of-range id gives null, logged only in the
	/// editor. It can also return null for a type nulled by DLC filtering.
	/// </summary>
	public ThingType TryGetThingType (int id){
		if (id < 0 || id >= thingTypes.Count){
			if (Application.isEditor == true){
				UnityEngine.Debug.LogError("TryGetThingType: id = " + id + " out of range, count = " + thingTypes.Count );
			}
			return null;
		}else{
			return thingTypes[id];
		}
	}
	
	/// <summary>
	/// Gives each type a new random key and returns a new list sorted by that key. The input list
	/// keeps its order, but the randomValue of its shared ThingType objects is overwritten. Types
	/// with equal keys come out in no set order.
	/// </summary>
	public List <ThingType> RandomizeToNewThingTypeList (List <ThingType> list1){
		foreach (ThingType t in list1){
			t.randomValue = general.rnd.Range ("RandomizeThingTypeList", 0, 1000);
		}
		List <ThingType> list2 = new List <ThingType>();
		list2.AddRange (list1);
		list2.Sort(delegate(ThingType s1, ThingType s2) {return s1.randomValue.CompareTo(s2.randomValue); });
		return list2;
	}
}
