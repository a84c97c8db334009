/*
 * Saves and restores the whole game. Save rebuilds the data lists from live objects with
 * RefreshAllDatas, copies them into a GameState with settings, camera, player data and the
 * lockstep history, and can write it to disk with BinaryFormatter under the persistent saves
 * folder. Load works the other way: it destroys every savable object, applies settings, recreates
 * players, then loads either world data and quests or a battle, then the step history and camera.
 * The order matters because battle things take their owner from general.players and link to other
 * things by index into battleThings. Maps are handled separately as JSON, GameStates can be turned
 * into bytes and back, and auto-save names cycle through a fixed number of slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Saving : MonoBehaviour
{
	[SerializeField]
    public int loadingIsInProgress = 0;
	[SerializeField]
    public int debugLastAction;

	[Header("Data")]
    public List<ThingData> thingDatas = new List<ThingData>();
    public List<CircleData> circleDatas = new List<CircleData>();
    public List<MineData> mineDatas = new List<MineData>();
    public List<ArrowData> arrowDatas = new List<ArrowData>();
    public List<PlayerData> playerDatas = new List<PlayerData>();

    /// <summary>
    /// Filled by GetListOfSaveGames. It holds only the top-level files of saveGameDirectory, so the
    /// prebattle subfolder's save is not listed.
    /// </summary>
    public FileInfo[] saveFileInfos;

    public string fNameToSave;
    public string saveGameDirectory;
    public string quickSaveGameName;
    public string preBattleSaveFname;
    public string preBattleSaveSubFolder;
    /// <summary>
    /// Auto-save slot counter; GetAutoSaveGameName keeps it in the range 1..autoSaveIndexMax.
    /// </summary>
    public int autoSaveIndex;
    public int autoSaveIndexMax;
    /// <summary>
    /// Update lowers this each frame while it is zero or more, so it settles just below zero.
    /// </summary>
    public float autoSaveCoolDown = 0;
    public float autoSaveCoolDownMax;

    [Header("Cache")]

    private General general;
    private ManageContent manageContent;
    private ManageMatch manageMatch;
    private Net net;
    private GenerateMap generateMap;
    public List<string> lastSaveThingStrings = new List<string>();
    public List<string> loadedThingStrings = new List<string>();
    public GameState gameStateWereLoadingWhenGameIsNotOngoing;

    private void Awake()
    {
        // All collaborators are looked up on this same GameObject, so Saving must share it with
        // General, ManageContent, ManageMatch, Net and GenerateMap.
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        manageMatch = GetComponent<ManageMatch>();
        net = GetComponent<Net>();
        generateMap = GetComponent<GenerateMap>();

        loadingIsInProgress = 0;
        debugLastAction = 0;

        // Gives "<persistentDataPath>/cloud/Saves". On a first run the folder does not exist yet,
        // so the next call returns -1 and leaves saveFileInfos null until it is called again.
        saveGameDirectory = Application.persistentDataPath + "/cloud" + "/Saves";
        GetListOfSaveGames();
        quickSaveGameName = "Quick-Save.sav";
        preBattleSaveFname = "prebattle.sav";
        preBattleSaveSubFolder = "prebattle";
        autoSaveIndexMax = 10;
        autoSaveCoolDownMax = 60;
        CheckToCreateDirectory( saveGameDirectory );
        // Subfolder used by SavePreBattle. Save recreates only the root folder, so this one has to
        // exist from here on.
        CheckToCreateDirectory(saveGameDirectory + "/" + preBattleSaveSubFolder);
    }

    /// <summary>
    /// Creates the folder if it is missing, then checks again. If it still is not there, only an
    /// error is logged and the caller carries on.
    /// </summary>
    void CheckToCreateDirectory(string dir)
	{
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        if (!Directory.Exists(dir))
        {
            Debug2.LogError("Directory not exist and failed to create: " + dir);
            return;
        }
    }
	void Update()
	{
		if (autoSaveCoolDown >= 0)
		{
			autoSaveCoolDown -= Time.deltaTime;
		}
    }

    public void SavePreBattle()
    {
        // Writes "<saves>/prebattle/prebattle.sav" with no toast and replaces the previous
        // pre-battle save each time.
        Save(general.saving.preBattleSaveFname, 1, 0, preBattleSaveSubFolder + "/");
    }

    /// <summary>
    /// Returns null only when saving is refused: in overworld modes it is allowed only in world
    /// view. Otherwise it returns the built GameState even when saveToFile is 0. subFolderAndDash
    /// must end in "/", e.g. "prebattle/" gives "&lt;saves&gt;/prebattle/&lt;name&gt;".
    /// </summary>
    public GameState Save(string fnameWithoutDirectory, int saveToFile = 1, int showToast = 1, string subFolderAndDash = "" )
	{
        if(general.gameMode.hasOverWorld > 0 && general.viewID != ViewID.world)
		{
            general.manageUI.ShowToast(general.localizationManager.dictionary["menus_can_save_in_world_view"], Vector3.zero, 0);
            return null;
        }

        fnameWithoutDirectory = general.ClearFileName(fnameWithoutDirectory);
        string fPathToSaveTo = saveGameDirectory + "/" + subFolderAndDash + fnameWithoutDirectory;
        
        Debug.Log("Saving as: " + fPathToSaveTo);

        GameState gs = new GameState();

        // Must run before TransferDataToGameState, which copies from the lists this call rebuilds.
        RefreshAllDatas();
        TransferDataToGameState(gs);

        if (saveToFile > 0)
		{
            // Only the root saves folder is recreated here. A folder named in subFolderAndDash
            // must already exist, or File.Create throws DirectoryNotFoundException.
            if (!Directory.Exists(saveGameDirectory))
            {
                Directory.CreateDirectory(saveGameDirectory);
            }

            if (Directory.Exists(saveGameDirectory))
            {
                BinaryFormatter bf = new BinaryFormatter();

                // A save with the same name is replaced.
                if (File.Exists(fPathToSaveTo))
                {
                    Debug.Log("Deleting file to overwrite: " + fPathToSaveTo);
                    File.Delete(fPathToSaveTo);
                }

                FileStream file = File.Create(fPathToSaveTo);
                // Serializes the whole GameState object graph, so every type it reaches has to be
                // [Serializable].
                bf.Serialize(file, gs);
                file.Close();

                Debug.Log("Successfully saved as " + fPathToSaveTo);

                if (showToast > 0)
                {
                    general.manageUI.ShowToast(general.localizationManager.dictionary["other_saved"], Vector3.zero, 0);
                }
            }
            else
            {
                Debug2.LogError("Saving game: Savegame directory not exist and could not be created. Probably no write access, can't save to file.");
            }
            // Reported whenever saveToFile is positive.
            general.manageAnalytics.LevelSaved();
        }
        return gs;
    }

    /// <summary>
    /// Refused only in an overworld battle view. This is looser than Save, which requires world
    /// view. Returns null on refusal, when the saves folder is missing, or on a
    /// SerializationException or SecurityException. tpathToLoad is a full path used as given, and
    /// other exceptions, such as a missing file from File.Open, reach the caller.
    /// </summary>
    public GameState LoadGameStateFromFile(string tpathToLoad)
	{
        if(general.gameMode.hasOverWorld > 0 && general.viewID == ViewID.battle)
		{
            general.manageUI.ShowToast(general.localizationManager.dictionary["menus_can_load_in_world_view"], Vector3.zero, 0);
            return null;
        }

        if (!Directory.Exists(saveGameDirectory))
        {
            Debug.LogWarning("Load: Saves directory not existing");
            return null;
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(tpathToLoad, FileMode.Open);
        GameState gs = null;
        try
        {
            gs = (GameState)bf.Deserialize(file);
        }
        catch (SerializationException e)
        {
            Debug2.LogError("Load from file: SerializationException. Most likely a savegame from old version of the game: " + e.Message);
            file.Close();
            return null;
        }
        catch (System.Security.SecurityException e)
        {
            Debug2.LogError("LoadFromFile: no permission to load file: " + e.Message);
            file.Close();
            return null;
        }
        file.Close();
        return gs;
    }

    /// <summary>
    /// Runs the restore in a fixed order: clear the old game, settings, achievements, players, then
    /// world or battle, then step history, net readiness and camera.
    /// </summary>
    public void Load(GameState licensedCopyOfgs)
	{
		Debug.Log("------Loading..");
        loadingIsInProgress = 1;
        general.noMoreIntro = 1;
        net.dontSaveReplay = 1;

        // The previous game and net state are reset before anything is rebuilt, so no old object
        // survives next to the loaded ones.
        general.CleanLastGame();
        general.net.ResetNetGame(0);

        DestroyEverythingSavable();
        LoadGameSettings(licensedCopyOfgs.gameSettings);
        general.achievementManager.LoadData(licensedCopyOfgs.achievementManagerData);
        // LoadBattle later takes each thing's owner from general.players[playerId], so players
        // have to exist first.
        LoadPlayers(ref licensedCopyOfgs.playerDatas, licensedCopyOfgs); //should come before battle and world loading

        if (general.gameMode.hasOverWorld > 0)
        {
            general.worldSaving.LoadWorldData(licensedCopyOfgs.worldData); //should come after players and before battle
            LoadPlayerQuests(licensedCopyOfgs);
        }
        else
        {
            LoadBattle(licensedCopyOfgs.battleData);
        }

        LoadGamestepHistory(licensedCopyOfgs);

        // Runs only after the battle or world and the step history are in place.
        foreach (PlayerNet pn in net.playerNets)
        {
            pn.RestorePlayerNetReadinessAfterLoadOrRestart();
        }

		general.cameraDistance = licensedCopyOfgs.cameraDistance;
		Camera.main.orthographicSize = general.cameraDistance;
		Camera.main.transform.position = new Vector3(licensedCopyOfgs.cameraX, licensedCopyOfgs.cameraY, licensedCopyOfgs.cameraZ);
		general.cameraMoves.cameraDistanceTarget = -1.0f;
		general.managePowers.CancelSelectCircle();

		// Cleared before ReEnterRestartingBattleIfApplicable, so that call sees loading as
		// finished.
		loadingIsInProgress = 0;
		Debug.Log("Successfully loaded");

        general.worldManager.ReEnterRestartingBattleIfApplicable();
    }

    /// <summary>
    /// Matches saved player i to general.players[i], so LoadPlayers must already have created at
    /// least as many players as were saved.
    /// </summary>
    void LoadPlayerQuests(GameState licensedCopyOfgs)
    {
        for (int i = 0; i < licensedCopyOfgs.playerDatas.Count; i++)
        {
            Player p = general.players[i];
            p.questList.LoadDataSeekingReferences(licensedCopyOfgs.playerDatas[i].questList); //should come after worldload and after playerload, because it seeks references
            p.permaQuestList.LoadDataSeekingReferences(licensedCopyOfgs.playerDatas[i].permaQuestList); //should come after worldload and after playerload, because it seeks references
        }
    } 

    void ClearListsOfDatas()
	{
		thingDatas.Clear();
		circleDatas.Clear();
        arrowDatas.Clear();
        playerDatas.Clear();
        mineDatas.Clear();
    }

    /// <summary>
    /// Object.Destroy only takes effect at the end of the frame, so the managers' lists are cleared
    /// at once to keep the destroyed objects out of anything rebuilt in the same frame.
    /// </summary>
    void DestroyEverythingSavable()
    {
        general.manageUI.CleanAllCreatedBattleUI();
        general.manageUI.creatingThing.thingType = null; //setting this to null means we will re-create it from scratch next update and not rely on the old version 
        ClearListsOfDatas();

        List<GameObject> gos;

        gos = new List<GameObject>(GameObject.FindGameObjectsWithTag("Thing"));
        if (gos.Count <= 0)
            Debug.Log("Destroying things. Things count: " + gos.Count);

        for (int i = 0; i < gos.Count; i++)
        {
            Destroy(gos[i]);
        }
        // The thing, circle, arrow and dropped-weapon lists are emptied right after their tagged
        // objects are queued for destruction.
        manageMatch.battleThings.Clear();

        gos = new List<GameObject>(GameObject.FindGameObjectsWithTag("Circle"));
        for (int i = 0; i < gos.Count; i++)
        {
            Destroy(gos[i]);
        }
        manageMatch.circles.Clear();

        gos = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
        for (int i = 0; i < gos.Count; i++)
        {
            Destroy(gos[i]);
        }
        manageMatch.arrows.Clear();

        gos = new List<GameObject>(GameObject.FindGameObjectsWithTag("DroppedWeapon"));
        for (int i = 0; i < gos.Count; i++)
        {
            Destroy(gos[i]);
        }
        manageMatch.droppedWeapons.Clear();

        // locallyControlledPlayer stays null until LoadPlayers recreates the players.
        general.players.Clear();
        general.locallyControlledPlayer = null;
    }
    
    void RefreshAllDatas() // Creates a datum of each data type, copying the current game data (like ThingData, CircleData and so on).
    {
        // In the first pass, thing data is keyed by permaId, while circle, arrow, player and mine
        // data are keyed by their index in the live lists. Mine data gets its contents in its
        // constructor.
        ClearListsOfDatas();
        for (int i = 0; i < manageMatch.battleThings.Count; i++)
        {
            thingDatas.Add(new ThingData(manageMatch.battleThings[i].permaId));
        }
        for (int i = 0; i < manageMatch.circles.Count; i++)
        {
            circleDatas.Add(new CircleData(i));
        }
        for (int i = 0; i < manageMatch.arrows.Count; i++)
        {
            arrowDatas.Add(new ArrowData(i));
        }
        for (int i = 0; i < general.players.Count; i++)
        {
            playerDatas.Add(new PlayerData(i));
        }        
        for (int i = 0; i < manageMatch.mines.Count; i++)
        {
            mineDatas.Add(new MineData(i, manageMatch.mines[i]));
        }

        //part 2 deals with datas own contents

        foreach (ThingData td in thingDatas)
        {
            td.RefreshFromBattleThing();
        }
        foreach (CircleData cd in circleDatas)
        {
            cd.Refresh();
        }
        foreach (ArrowData ad in arrowDatas)
        {
            ad.Refresh();
        }
        foreach (PlayerData pd in playerDatas)
        {
            pd.Refresh();
        }

        // A thing datum whose refreshDone is not positive is only logged here. LoadBattle later
        // skips creating that thing.
        foreach (ThingData td in thingDatas)
        {
            if (td.refreshDone <= 0)
            {
                Debug.LogError("RefreshAllDatas td.refreshDone = " + td.refreshDone);
            }
        }
    }
    
    /// <summary>
    /// Exactly one of gs.worldData and gs.battleData is set. LoadPlayers uses battleData being
    /// non-null to spot a battle save.
    /// </summary>
    void TransferDataToGameState(GameState gs)
    {
        gs.gameSettings = general.CreateGameSettings();
        gs.achievementManagerData = new AchievementManagerData(general.achievementManager);

        gs.cameraDistance = general.cameraDistance;
        gs.cameraX = Camera.main.transform.position.x;
        gs.cameraY = Camera.main.transform.position.y;
        gs.cameraZ = Camera.main.transform.position.z;

        // Reads locallyControlledPlayer.id directly, so a local player must be assigned before
        // saving.
        gs.localControlledPlayerId = general.locallyControlledPlayer.id;
        if (manageMatch.monsterOwnerPlayer == null)
        {
            // -1 stands for "no monster owner".
            gs.monsterOwnerPlayerId = -1;
        }
        else
        {
            gs.monsterOwnerPlayerId = manageMatch.monsterOwnerPlayer.id;
        }
        // Stores the shared playerDatas list itself, not a copy as CreateBattleData makes. The
        // list in a returned GameState is the same object that the next RefreshAllDatas clears.
        gs.playerDatas = playerDatas;

        // Copies the net's current history entries into the GameState's own list.
        gs.gameStepsWithNextLockstepHistory.AddRange(net.gameStepsWithNextLockstepHistory);

        if (general.gameMode.hasOverWorld > 0)
        {          
            gs.worldData = general.worldSaving.CreateWorldData();
        }
        else
        {
            gs.battleData = CreateBattleData();
        }
    }

    /// <summary>
    /// Copies the scratch lists into new lists, so clearing them on a later save does not empty
    /// this BattleData. The data objects inside are shared.
    /// </summary>
    BattleData CreateBattleData()
	{
        BattleData d = new BattleData();
        d.levelDuration = manageMatch.levelDuration;
        d.mapSizeGrids = general.manageMovement.mapSizeGrids;
        d.currentGameStepId = net.gameStepId;
        d.currentLockStepId = net.currentLockStepId;
        d.lastAssignedThingPermaId = manageMatch.lastAssignedThingPermaId;
        d.thingDatas = new List<ThingData>(thingDatas);
        d.circleDatas = new List<CircleData>(circleDatas);
        d.mineDatas = new List<MineData>(mineDatas);
        return d;
    }
    
	/// <summary>
	/// Restores a non-overworld battle: counters first, then circles, movement grid, mines and
	/// things, and only then each thing's saved state. The last steps restart AIs and put the match
	/// into the giveOrders phase.
	/// </summary>
	void LoadBattle(BattleData d)
	{
        manageMatch.levelDuration = d.levelDuration;
        net.gameStepId = d.currentGameStepId; //we don't set this correctly but we must set it before applying ApplyThingDataToThing
        net.currentLockStepId = d.currentLockStepId;
        // Restored before any thing is created, so new things continue the saved permaId sequence.
        manageMatch.lastAssignedThingPermaId = d.lastAssignedThingPermaId;
        if (Application.isEditor)
            Debug.Log("LOADBATTLEDATA  manageMatch.lastAssignedThingPermaId: " + manageMatch.lastAssignedThingPermaId);

        net.BattleStartedOrWasLoaded(); //Afterwards we need to potentially restart net (ie. replay) to get there

        int i;
        for (i = 0; i < d.circleDatas.Count; i++)
        {
            // A null entry falls back to terrain type 0, e.g. terrainTypeId 3 with a null slot
            // uses terrainTypes[0]. An id outside the list throws.
            TerrainType tt = manageContent.terrainTypes[d.circleDatas[i].terrainTypeId];
            if (tt == null)
            {
                tt = manageContent.terrainTypes[0];
            }
            generateMap.CreateCircle(d.circleDatas[i].id, d.circleDatas[i].x, d.circleDatas[i].y, tt, d.circleDatas[i].difficulty, 1);
        }

        // Second pass over all circles by index i. It assumes CreateCircle appended circles to
        // manageMatch.circles in circleDatas order.
        for (i = 0; i < d.circleDatas.Count; i++)
        {
            manageMatch.circles[i].terrainType = manageContent.terrainTypes[d.circleDatas[i].terrainTypeId];
        }

        // Restarted with the saved grid size once circles exist and before mines and things are
        // placed.
        general.manageMovement.Restart(d.mapSizeGrids);

        for (i = 0; i < d.mineDatas.Count; i++)
        {
            MineData mData = d.mineDatas[i];
            // The stored integer is cast straight to MineID.
            generateMap.CreateMine(mData.x, mData.y, (MineID)mData.mineTypeId);
        }

        for (i = 0; i < d.thingDatas.Count; i++)
        {
            ThingData td = d.thingDatas[i];
            if (d != null)
            {
                if (td.refreshDone > 0)
                {
                    Circle c = manageMatch.circles[0];
                    WorldCircle wc = null;
                    if (Application.isEditor && general.gameMode.hasOverWorld > 0)
					{
						Debug.LogError("Worldcircle not implemented");
                    }
                    // The owner is general.players[playerId], which is why players are loaded
                    // first. wc stays null here.
                    generateMap.CreateThing(d.thingDatas[i].x, d.thingDatas[i].y, manageContent.thingTypes[d.thingDatas[i].thingTypeId], general.players[d.thingDatas[i].playerId], wc, 1, 0, 0, 0, 0, 0, -1);
                }
                else
                {
                    Debug.LogError("td.refreshDone = " + td.refreshDone);
                }
            }
        }

        //NOW we can load because we must wait to become battlethings first
        for (i = 0; i < d.thingDatas.Count; i++)
        {
            // Pairs battleThings[i] with thingDatas[i], assuming CreateThing appended things in
            // saved order. Thing data refers to other things by battleThings index and by permaId,
            // so every thing must exist before any data is applied.
            ApplyThingDataToThing(manageMatch.battleThings[i], d.thingDatas[i]);
        }

        foreach (Circle c in manageMatch.circles)
        {
            c.ShowVisualsOfCirclesAndCircleThings();
        }

        general.manageAI.StartAIs();
        general.mapGenerationDone = 1;
        general.battleIsOngoing = 1;
        // A loaded battle always resumes in the giveOrders phase.
        general.managePhases.SetPhaseTo(Phase.giveOrders);
        general.manageAI.EndOfActionPhaseForAIs(); //needed for autocalcing resources
        general.manageAnalytics.LevelLoaded();
        net.Log("Loading battle done. lstep: " + net.currentLockStepId + " gstep: " + net.gameStepId + " last rnd range: " + general.rnd.lastRandomRange, 0);
    }

    void LoadGamestepHistory(GameState d)
    {
        // Replaces the net's history with a copy of the saved entries, not merging them.
        net.gameStepsWithNextLockstepHistory.Clear();
        net.gameStepsWithNextLockstepHistory.AddRange(d.gameStepsWithNextLockstepHistory);
    }
    

	/// <summary>
	/// Restores one thing's runtime state. Links to other things use battleThings indices (poison,
	/// burn, spawned things), where a negative value means none, or permaIds (effect caster,
	/// followed thing), where -1 means none. The movement list is appended to, so the thing is
	/// expected to be newly created.
	/// </summary>
	public void ApplyThingDataToThing(Thing t, ThingData d)
	{
        t.facingDirection = d.facingDirection;
        t.visualRotation = d.visualRotation;
        t.visualScale = d.visualScale;
        t.targetVisualScale = d.targetVisualScale;
        t.coolDown = d.coolDown;
		int i;
		for (i = 0; i < d.movementListX.Count; i++)
		{
			// movementListY is indexed by the X list's count, so it needs at least as many
			// entries.
			t.movementList.Add(new V2Int(d.movementListX[i], d.movementListY[i]));
		}
		t.moveAgainToTargetTimer = d.moveAgainToTargetTimer;
		if (d.lastThingThatAppliedPoisonId >= 0)
		{
			// The saved id is an index into battleThings, valid only if things were recreated in
			// saved order.
			t.lastThingThatAppliedPoison = manageMatch.battleThings[d.lastThingThatAppliedPoisonId];
		}
		if (d.lastThingThatAppliedBurnId >= 0)
		{
			t.lastThingThatAppliedBurn = manageMatch.battleThings[d.lastThingThatAppliedBurnId];
		}
		if (d.isKing == 1)
		{
			t.MakeKing();
		}
        t.beingKnockedBack = d.beingKnockedBack;
        t.knockBackTargetPos = new V2Int(d.knockBackTargetPosX, d.knockBackTargetPosY);
        t.spawnLockStep = d.spawnLockStep;
        for (i = 0; i < d.noTargetSpawnedThingsIds.Count; i++)
        {
            // Negative ids are skipped with a warning instead of indexing battleThings.
            if (d.noTargetSpawnedThingsIds[i] >= 0)
            {
                t.noTargetSpawnedThings.Add(manageMatch.battleThings[d.noTargetSpawnedThingsIds[i]]);
            }
            else
            {
                Debug.LogWarning("noTargetSpawnedThingsIds [k] < 0, meaning we saved a reference to a thing that existed before saving but doesn't exist after loading");
            }
        }

        t.certainPosIsSet = d.certainPosIsSet;
        if (t.certainPosIsSet > 0)
        {
            t.certainPos = new V2Int(d.certainPosX, d.certainPosY);
        }
        t.permaId = d.permaId; //needs to come before ally and summoner relations
        int td;
        td = d.playerThatAppliedBurnOrPoisonId;
        if (td >= 0)
        {
            t.playerThatAppliedBurnOrPoison = general.players[td];
        }

        t.lastLevelDurationWhereWeWereNotIdle = d.lastLevelDurationWhereWeWereNotIdle;
        t.hp = d.hp;
        // Always starts a new recorder for the thing's player and type. Saved counters are copied
        // only when statRecorderData exists, so older data keeps zeroed counters.
        t.statRecorder = new StatRecorder(t.player, t.thingType);
        if (d.statRecorderData != null)
        {
            t.statRecorder.survivedUntilGameEnd = d.statRecorderData.survivedUntilGameEnd;
            t.statRecorder.kills = d.statRecorderData.kills;
            t.statRecorder.resourcesEarnedEver = d.statRecorderData.resourcesEarnedEver;
            t.statRecorder.healedAmount = d.statRecorderData.healedAmount;
            t.statRecorder.thingsSpawnedCount = d.statRecorderData.thingsSpawnedCount;
            t.statRecorder.abilitiesCast = d.statRecorderData.abilitiesCast;
        }
        t.neutralWillNotJoinOtherCircles = d.neutralWillNotJoinOtherCircles;
        // Applied only when positive, so a saved 0 leaves the thing's own unSpawnDelay and icon
        // untouched.
        if (d.unSpawnDelay > 0)
        {
            t.unSpawnDelay = d.unSpawnDelay;
            t.UpdateUnSpawnIcon();
        }
        
        foreach (ArrowCountCooldownData ad in d.arrowCountDatas)
		{
            // Ability ids outside manageContent.abilities, or pointing to null, are skipped. They
            // are logged only in the editor.
            if (ad.abilityID >= 0 && ad.abilityID < manageContent.abilities.Count)
			{
                Ability a = manageContent.abilities[ad.abilityID];
                if (a != null)
                {
                    t.shooting.SetOrAddAbilityArrows(a, ad.count);
                    t.shooting.SetOrAddAbilityCooldown(a, ad.coolDown);
                }
                else
                {
                    if(Application.isEditor)
                        Debug.LogError("Ability null: " + ad.abilityID);
                }
            }
            else
            {
                if (Application.isEditor)
                    Debug.LogError("Ability id out of range: " + ad.abilityID);
            }
        }

        foreach (AbilityEffectData ae in d.abilityEffectDatas)
        {
            if (ae.abilityID >= 0 && ae.abilityID < manageContent.abilities.Count)
            {
                Ability a = manageContent.abilities[ae.abilityID];
                if (a != null)
                {
                    Thing cThing = null;
                    // The caster is looked up by permaId. -1 leaves it null, and the effect is
                    // gained at the thing's current position with the saved remaining duration.
                    if (ae.castingThingPermaID > -1)
                    {
                        cThing = manageMatch.FindThingByPermaId(ae.castingThingPermaID);
                    }
                    t.GainAbilityEffect(a, cThing, t.currentPos, ae.duration);
                }
                else
                {
                    if (Application.isEditor)
                        Debug.LogError("Ability null: " + ae.abilityID);
                }
            }
            else
            {
                if (Application.isEditor)
                    Debug.LogError("Ability id out of range: " + ae.abilityID);
            }
        }

        // Following is restored only if the followed permaId still resolves to a thing and the
        // saved ability id is in range.
        if (d.followingPermaID > -1)
        {
            Thing followingThing = manageMatch.FindThingByPermaId(d.followingPermaID);
            if (followingThing != null)
            {
                if (d.followingAbilityID >= 0 && d.followingAbilityID < manageContent.abilities.Count)
                {
                    t.movement.StartFollowing(followingThing.movement, manageContent.abilities[d.followingAbilityID]);
                }
                else
                {
                    Debug.LogError("Load: thing.followingabilityid out of range: " + d.followingAbilityID + " manageContent.abilities.Count: " + manageContent.abilities.Count);
                }
            }
        }
    }
	/// <summary>
	/// -1 means no quest giver. Other ids outside questGivers, or pointing to null, are ignored
	/// with no log, and a valid one replaces any giver already set.
	/// </summary>
	public void ApplyWorldThingDataToWorldThing(WorldThing wt, WorldThingData d)
    {
        if (d.questGiverID != -1)
        {
            if (d.questGiverID >= 0 && d.questGiverID < general.questManager.questGivers.Count)
            {
                QuestGiver qg = general.questManager.questGivers[d.questGiverID];
                if (qg != null)
                {
                    if (Application.isEditor)
                        if (wt.questGiver != null)
                        {
                            Debug.Log("wt questgiver (" + wt.questGiver.technicalName + ") overwritten to: " + qg.technicalName);
                        }

                    wt.SetQuestGiver(qg);
                }
            }
        }
    }

    void LoadGameSettings(GameSettings gameSettings)
	{
        // Settings are applied before the seed is reset with ResetSetSeed(0).
        general.ApplyGameSettings(gameSettings, 1);
        general.ResetSetSeed(0);
    }
	
	/// <summary>
	/// Rebuilds general.players from scratch and maps saved entry i to players[i]. It runs the
	/// settings pass, PostProcessPlayers, the absolute values, battle history padding and, in
	/// overworld modes, token lists and stat recalculation.
	/// </summary>
	public void LoadPlayers(ref List<PlayerData> playerDatas, GameState licensedCopyOfGs) //Load data into real players //also used in world scenes
	{
        general.CreatePlayers();
        general.UpdateWhoControlsWhatPlayer();
        
        int i;
		for (i = 0; i < playerDatas.Count; i++) //we load settings first and then match, because few matchsettings come from gameSettings, so we prioritize those
		{
			Player p = general.players[i];
			p.teamDuringSetup = playerDatas[i].teamDuringSetup;
			p.handicapFactor = playerDatas[i].handicapFactor;
            // raceId must be a valid index into manageContent.races.
            p.race = manageContent.races[playerDatas[i].raceId];
        }
        general.PostProcessPlayers();

        i = 0;
        for (i = 0; i < playerDatas.Count; i++) //rest of stuff can be loaded after match and room settings loads, because we want some of the numbers to be saved as absolute numbers and not depend on recalculations of factors
        {
            Player p = general.players[i];
            // Loops over every current resource type, so each saved resources array needs at least
            // that many entries.
            for (int k = 0; k < manageContent.resourceTypes.Count; k++)
            {
                p.SetResources(k, playerDatas[i].resources[k]);
            }
            p.resourcesHarvestedEver = playerDatas[i].resourcesHarvestedEver;
            // Saved checksums are appended to the freshly created player's list.
            p.checkSums.AddRange(playerDatas[i].checkSums);
            p.actionCountForApm = playerDatas[i].actionCountForApm;
            p.kills = playerDatas[i].kills;
            p.overworldLives = playerDatas[i].overworldLives;
            if (playerDatas[i].hasBeenDefeated > 0)
            {
                manageMatch.MarkPlayerDefeated(p, 1, 0, 0);
            }

            // Only the local player takes saved world stats. A missing copy is logged only in the
            // editor and only in overworld modes.
            if(p == general.locallyControlledPlayer)
			{
                if(playerDatas[i].localPlayerWorldStats != null)
				{
                    p.worldStats = playerDatas[i].localPlayerWorldStats;
                }
                else
				{
                    if (general.gameMode.hasOverWorld > 0 && Application.isEditor)
					{
                        Debug.LogError("Load: playerDatas[" + i + "].localPlayerWorldStats null");
                    }
				}
			}
        }

        // Pads per-step records so each player has at least as many checksums as currentGameStepId
        // and order lists as currentLockStepId. For example, 100 saved checksums with
        // currentGameStepId 120 gain 20 nulls. Players below firstPlayerIdThatsHumanOrAI are left
        // alone.
        if (licensedCopyOfGs.battleData != null)
        {
            for (i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; i++)
            {
                Player p = general.players[i];
                while (p.checkSums.Count < licensedCopyOfGs.battleData.currentGameStepId)
                {
                    p.checkSums.Add(null);
                }
            }

            for (i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; i++)
            {
                Player p = general.players[i];
                while (p.orderLists.Count < licensedCopyOfGs.battleData.currentLockStepId)
                {
                    p.orderLists.Add(new OrderList());
                }
            }
        }

        if (general.gameMode.hasOverWorld > 0)
        {
            for (i = 0; i < playerDatas.Count; i++)
            {
                Player p = general.players[i];
                PlayerData pd = playerDatas[i];

                // LoadTokenList's return value replaces each list.
                p.availableTokens = general.worldSaving.LoadTokenList(pd.availableTokens, p.availableTokens, p);
                p.worldTokens = general.worldSaving.LoadTokenList(pd.worldTokens, p.worldTokens, p); //can only be done after we have worldRoomData
                p.recruitTokens = general.worldSaving.LoadTokenList(pd.recruitTokens, p.recruitTokens, p);

                // Saved list k belongs to p.thingTypes[k]. Extra saved lists past the end are
                // logged and dropped, and null types are skipped.
                for (int k = 0; k < pd.thingTypeTokenLists.Length; k++)
                {
                    int kStored = k;
                    if (k >= 0 && k < p.thingTypes.Count)
                    {
                        ThingType thty = p.thingTypes[k];
                        if (thty != null)
                        {
                            thty.tokenList = general.worldSaving.LoadTokenList(pd.thingTypeTokenLists[k], thty.tokenList, p);
                            // Back-reference from the returned list to its thing type.
                            thty.tokenList.thingType = thty;
                        }
                    }
                    else
                    {
                        Debug.LogError("LoadPlayers: thingTypeIndex out of range: " + kStored + " for player " + p.id + " p.thingtypes.count: " + p.thingTypes.Count);
                    }
                }

                for (int k = 0; k < pd.abilityTokenLists.Length; k++)
                {
                    int kStored = k;
                    if (k >= 0 && k < p.abilities.Count)
                    {
                        Ability a = p.abilities[k];
                        if (a != null)
                        {
                            a.tokenList = general.worldSaving.LoadTokenList(pd.abilityTokenLists[k], a.tokenList, p);
                            a.tokenList.ability = a;
                        }
                    }
                    else
                    {
                        Debug.LogError("LoadPlayers: abilityIndex out of range: " + kStored + " for player " + p.id + " p.Abilitys.count: " + p.abilities.Count);
                    }
                }
            }
            // Runs only after every player's tokens are loaded. It recalculates stats for each
            // non-empty token list and then the recruit-token stats.
            foreach (Player p in general.players)
            {
                foreach (ThingType thty in p.thingTypes)
                {
                    if (thty != null && thty.tokenList != null && thty.tokenList.CountNonNulls() > 0)
                    {
                        thty.tokenList.TriggerCalcStatsInParents();
                    }
                }

                foreach (Ability a in p.abilities)
                {
                    if (a != null && a.tokenList != null && a.tokenList.CountNonNulls() > 0)
                    {
                        a.tokenList.TriggerCalcStatsInParents();
                    }
                }

                p.CalcStatsWithRecruitTokens();
            }
        }
    }

	/// <summary>
	/// Returns -1 when the saves folder is missing, or else the number of top-level files of any
	/// kind, which are also stored in saveFileInfos.
	/// </summary>
	public int GetListOfSaveGames()
	{
		if (!Directory.Exists(saveGameDirectory))
		{
            return -1;
        }

        DirectoryInfo info = new DirectoryInfo(saveGameDirectory);
		saveFileInfos = info.GetFiles();
        return saveFileInfos.Length;
    }

    /// <summary>
    /// tpath is a full path used as given. File.Delete does not throw for a file that does not
    /// exist.
    /// </summary>
    public void DeleteSaveGame(string tpath)
    {
        if (!Directory.Exists(saveGameDirectory))
        {
            Debug.LogWarning("Saves directory not existing, can't delete savegame at " + tpath);
            return;
        }
        Debug.Log("Deleting savegame: " + tpath);
        File.Delete(tpath);
    }

    /// <summary>
    /// Writes general.map as JSON into a folder of its own name under the map editor directory,
    /// where MapImporter lists maps. fileId is 1 once the file is written, else 0. The save the
    /// workshop uploader waits for starts its upload.
    /// </summary>
    public void SaveMap(out int fileId)
    {
        // Set before any return, because an out parameter must be assigned on every path.
        fileId = 0;
        MapData map = general.map;
        if (map == null || string.IsNullOrEmpty(map.name))
        {
            return;
        }
        try
        {
            // Gives "<editorMapDirectory>/<name>/<name>.json", e.g. name "Island" gives
            // ".../Island/Island.json". Only an IOException is caught.
            string dir = general.mapImporter.editorMapDirectory + "/" + map.name;
            CheckToCreateDirectory(dir);
            File.WriteAllText(dir + "/" + map.name + ".json", JsonUtility.ToJson(map, true));
            fileId = 1;
        }
        catch (IOException e)
        {
            Debug.LogError("SaveMap failed: " + e.Message);
            return;
        }
        // The upload flag is one-shot: it is cleared before StartUpload, so only this save
        // triggers an upload.
        if (general.workshopItemUploader.uploadNextSavedMapToSteam > 0)
        {
            general.workshopItemUploader.uploadNextSavedMapToSteam = 0;
            general.workshopItemUploader.StartUpload();
        }
    }

    /// <summary>
    /// Makes the map saved in that folder of the map editor directory the current map, and lets
    /// the workshop uploader update the item it was published as. Failures leave general.map.
    /// </summary>
    public void LoadMap(string folderName)
    {
        // Expects SaveMap's layout, with the folder and file named alike.
        string path = general.mapImporter.editorMapDirectory + "/" + folderName + "/" + folderName + ".json";
        if (!File.Exists(path))
        {
            Debug.LogError("LoadMap: no map at " + path);
            return;
        }
        MapData map = JsonUtility.FromJson<MapData>(File.ReadAllText(path));
        if (map == null)
        {
            Debug.LogError("LoadMap: invalid map at " + path);
            return;
        }
        // The map is replaced first, then the uploader's published id is reset before being set
        // from the loaded map's publishedFileID.
        general.map = map;
        general.workshopItemUploader.ResetPublishedFiledID();
        general.workshopItemUploader.TrySetLoadedMapIDAndCurrentItem(map.publishedFileID, map);
    }
    
    /// <summary>
    /// Uses the same BinaryFormatter format as save files. RestoreGameStateFromBytes reverses it
    /// without catching exceptions.
    /// </summary>
    public byte[] BytesFromGameState(GameState gameState)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            bf.Serialize(ms, gameState);
            byte[] ret = ms.ToArray();
            ms.Close();
            return ret;
        }
    }

    public GameState RestoreGameStateFromBytes(byte[] data)
    {
        MemoryStream memStream = new MemoryStream(data);
        BinaryFormatter binForm = new BinaryFormatter();
        GameState gameState = (GameState)binForm.Deserialize(memStream);
        return gameState;
    }

	/// <summary>
	/// Cycles through slots 1..autoSaveIndexMax, so at most that many auto-saves exist and the
	/// oldest slot is overwritten. With index 10 and max 10, the next name is "Auto-save-1.sav".
	/// </summary>
	public string GetAutoSaveGameName()
	{
        autoSaveIndex++;
        if(autoSaveIndex > autoSaveIndexMax)
        {
            autoSaveIndex = 1;
        }
        return "Auto-save-" + autoSaveIndex + ".sav";
    }
}

/// <summary>
/// Root object written by BinaryFormatter. Save sets either battleData or worldData, and Load
/// branches on gameMode, not on which one is set.
/// </summary>
[Serializable]
public class GameState
{
    public GameSettings gameSettings;
    public AchievementManagerData achievementManagerData;
    public int localControlledPlayerId;
    public int monsterOwnerPlayerId;
    public float cameraDistance;
    public float cameraX;
    public float cameraY;
    public float cameraZ;
    public BattleData battleData;
    public WorldData worldData;

    public string selectedCampaign = "";
    public string selectedScenario = "";
    public List<int> gameStepsWithNextLockstepHistory = new List<int>();
    public List<int> gameStepsPerLockstepForReplay = new List<int>();

    public List<int> dTimeForReplay = new List<int>();

    //not saved:
    //  achievements
    //  seed
    //  graphics/audio/gameplay scrollpozes/settings
    //  hud/tooltip UI and buttons states
    //  objectives
    //  currentlocksteps' targetedThings and mousePositions
    //  lockstepTimePassedSince... timers
    //  camera movement targets
    //  list of all saved games
    //  guiScript, manageMovement, manageMatch, manageMap, rnd, manageUI, general...
    //  PlayerNetDebug and its contents
    //
    //  Transform.localScales of things

    public List<PlayerData> playerDatas = new List<PlayerData>();
}

/// <summary>
/// Battle snapshot built by CreateBattleData and read by LoadBattle. LoadPlayers also uses its step
/// ids to pad per-step player records.
/// </summary>
[Serializable]
public class BattleData
{
	[Header("Match/game/battle")]
	public int levelDuration;
	[Header("Map")]
	public int mapSizeGrids;
    [Header("Experience")]
    [Header("Other checks")]
    public int certainVictoryDelay; // after Victory condition is met e.g. king killed, this represents a few seconds we still want to wait before actually ending to allow last minute efforts like trying to kill that king that's returned back to life from zero hp thanks to revivability forever ability
    public int victoryCondition;
    [Header("Synchronization")]
    public int currentGameStepId;
    public int currentLockStepId;
    public int lastAssignedThingPermaId;
    public List<ThingData> thingDatas = new List<ThingData>();
    public List<CircleData> circleDatas = new List<CircleData>();
    public List<MineData> mineDatas = new List<MineData>();
}
