/*
 * Finds map folders on disk, parses a chosen map's JSON into MapData and builds a match from it.
 * Init creates the folder list and the directories, then scans each folder's subdirectories, the
 * editor folder and installed Steam Workshop items into MapStorage lists; any subdirectory holding
 * at least one file counts as one map. SelectMap parses that map's first file into currentMapData
 * through LoadMapPart1FromFile. LoadMapPart3 runs later, once general.players is filled: it copies
 * win conditions, creates terrain, mines and things, and hands out start locations and pre-placed
 * things. The choose-map menu and overworld battles read the same lists, and overworld battles
 * pick maps by name through SelectMapForWorldCircle.
 */
using UnityEngine;

using System.IO;
using System.Collections.Generic;
using Steamworks;

public class MapImporter : MonoBehaviour
{
    /// <summary>
    /// Init overwrites the four directory fields, so values set in the inspector are replaced.
    /// mapsDirectory and worldMapDirectory are relative paths, which .NET resolves against the
    /// process working directory.
    /// </summary>
    public string mapsDirectory;
    public string worldMapDirectory;
    public string editorMapDirectory;
    public string campaignMapDirectory;

    General general;
    ManageContent mg;
    GenerateMap gm;
    ManageMatch manageMatch;
    ManageMovement manageMovement;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    WorldManager worldManager;

    /// <summary>
    /// The map that SelectMap, the switch methods and Init last chose. LoadMapPart1FromFile reads
    /// from it.
    /// </summary>
    public MapStorage selectedMapStorage;

    /// <summary>
    /// Rebuilt from scratch by every GetListOfAllMultiplayerMaps call. It holds the three PvP and
    /// co-op folders, editor maps and downloaded maps, each tagged with its MapFolderID.
    /// </summary>
    public List<MapStorage> multiMapStorages = new List<MapStorage>();
    public List<MapStorage> worldMapStorages = new List<MapStorage>();
    /// <summary>
    /// Subset of multiMapStorages from the standard PvP folder whose names are on the fixed ranked
    /// list.
    /// </summary>
    public List<MapStorage> rankedPvpMapStorages = new List<MapStorage>();
    public List<MapStorage> currentCampaignMapStorages = new List<MapStorage>();

    public string defaultMPMapName;
    public MapStorage defaultMPMapStorage;

    /// <summary>
    /// Indexed directly by (int)MapFolderID elsewhere, so each folder's position in this list must
    /// equal its id.
    /// </summary>
    public List<MapFolder> mpMapFolders = new List<MapFolder>();
    /// <summary>
    /// Needs at least three sprites. Init gives entries 0, 1 and 2 to the standard PvP, special PvP
    /// and co-op folders in that order.
    /// </summary>
    public List<Sprite> mapFolderSprites = new List<Sprite>();

    /// <summary>
    /// Holds the last parsed map. GetMapDataFromMapStorage replaces it on every successful parse,
    /// even when the parsed map is not the selected one.
    /// </summary>
    public MapData currentMapData;

    public BattleType selectedBattleType;
    public MapFolder selectedMapFolder;

    public GameObject coopDisclaimerPref;

    public GameObject chooseMapMenu;
    public GameObject chooseMapContent;
    public GameObject chooseThisMapPrefab;
    public GameObject chooseMapFolderPrefab;
    public Transform chooseMapFolderContent;

    public GameObject mapPreviewPref;
    public Transform chooseMapMapPrevieParent;
    public Transform multiSetupMenuMapPreviewParent;

    /// <summary>
    /// Must run before any other method here, because the component references it fills are used
    /// throughout. SelectMapFolder needs mpMapFolders filled, and CheckAndCreateDirectory needs
    /// manageUI for its error toasts.
    /// </summary>
    public void Init()
    {
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();
        gm = GetComponent<GenerateMap>();
        manageMatch = GetComponent<ManageMatch>();
        manageMovement = GetComponent<ManageMovement>();
        manageUI = GetComponent<ManageUI>();
        worldManager = GetComponent<WorldManager>();
        localizationManager = GetComponent<LocalizationManager>();
        mpMapFolders.Clear();
        mpMapFolders.Add(new MapFolder((int)MapFolderID.pvpStandard, "pvp_standard", "Standard PvP", "Play against other humans in a reasonably balanced environment.", mapFolderSprites[0]));
        mpMapFolders.Add(new MapFolder((int)MapFolderID.pvpSpecial, "pvp_special", "Special PvP", "Play against other humans in special situations. There is no guarantee that all factions are equally powerful on these maps.", mapFolderSprites[1]));
        mpMapFolders.Add(new MapFolder((int)MapFolderID.coop, "coop", "Co-op", "Team up with other humans and play against computer opponents in special challenge scenarios.", mapFolderSprites[2]));
        SelectMapFolder(MapFolderID.pvpStandard);

        mapsDirectory = "maps";
        worldMapDirectory = "maps/world";
        campaignMapDirectory = "maps/campaign";
        editorMapDirectory = Application.persistentDataPath + "/cloud/map_editor";
        defaultMPMapName = "astonishment";

        // Each folder's techName becomes a subfolder of maps. For example, pvp_standard gives
        // maps/pvp_standard, which is the path that DefineDefaultMapProperty and the ranked list
        // search.
        foreach (MapFolder mf in mpMapFolders)
        {
            CheckAndCreateDirectory(mapsDirectory + "/" + mf.techName, "maps");
        }

        string cloudPath = Application.persistentDataPath + "/cloud";
        CheckAndCreateDirectory(cloudPath, "cloud");

        CheckAndCreateDirectory(editorMapDirectory, "map_editor");

        // Scanning happens after the directories exist, so a fresh install finds empty folders
        // instead of logging missing ones. The multiplayer scan also fills defaultMPMapStorage and
        // the ranked list.
        GetListOfAllMultiplayerMaps();
        GetWorldMapStorages();

        if (multiMapStorages != null)
        {
            if (multiMapStorages.Count > 0)
            {
                // Defaults the selection to the first scanned map. This only sets the field and
                // parses nothing; currentMapData stays as it was until SelectMap or
                // LoadMapPart1FromFile runs.
                selectedMapStorage = multiMapStorages[0];
            }
            else
            {                
                Debug.LogError("Maps folder (" + mapsDirectory + "/" + selectedMapFolder.techName + ") empty or not existing");
            }
        }
        else
        {
            Debug.LogError("mapimporter awake: Fileinfos null!");
        }
    }
    /// <summary>
    /// Resets how often each world map was picked, which SelectMapForWorldCircle uses to prefer
    /// unused maps. It only does this when the game mode has an overworld.
    /// </summary>
    public void NewGame()
    {

        if (general.gameMode.hasOverWorld > 0)
        {
            foreach (MapStorage mapStorage in worldMapStorages)
            {
                if (mapStorage != null)
                {
                    mapStorage.spawnedThisGameCount = 0;
                }
            }
        }

    }

    /// <summary>
    /// Returns the first storage whose folder name equals directoryName exactly and whose full path
    /// contains subDirectory once backslashes are turned into slashes. For example, subDirectory
    /// maps/pvp_standard with name astonishment matches a folder ending in
    /// maps/pvp_standard/astonishment. It returns null when nothing matches.
    /// </summary>
    public MapStorage FindMapStorage(string subDirectory, string directoryName, List<MapStorage> tlist)
    {
        foreach (MapStorage ms in tlist)
        {
            if (ms.directoryInfo.Name == directoryName && ms.directoryInfo.FullName.Replace("\\", "/").Contains(subDirectory.Replace("\\", "/")))
            {
                return ms;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns 1 after storing the selection, parsing its file and refreshing the map info UI. A
    /// null storage returns 0 and leaves the selection unchanged.
    /// </summary>
    public int SelectMap(MapStorage ms)
    {
        if (ms == null)
        {
            Debug.LogError("Selectmap: mapdirectory null");
            return 0;
        }
        selectedMapStorage = ms;
        LoadMapPart1FromFile();
        manageUI.UpdateSelectedMapInfo();

        return 1;
    }
    
    /// <summary>
    /// Each check returns null with its own log line: no storage, no files, a missing folder, a
    /// missing first file, or a null parse result. Only fileInfos[0] is read, so a map folder's
    /// first listed file must be its JSON.
    /// </summary>
    public MapData GetMapDataFromMapStorage(MapStorage ts)
    {
        if (ts == null)
        {
            Debug.LogError("Selected map directory null");
            return null;
        }
        if (ts.fileInfos.Count <= 0 || ts.fileInfos[0] == null)
        {
            Debug.LogError("Selected map directory first file not found");
            return null;
        }
        string mapPath = ts.directoryInfo.FullName;
        if (!Directory.Exists(mapPath))
        {
            Debug.LogError("map directory does not exist:" + mapPath);
            return null;
        }
        string pathToSelectedMapFile = ts.directoryInfo.FullName + "/" + ts.fileInfos[0].Name;
        if (!File.Exists(pathToSelectedMapFile))
        {
            Debug.LogError("Map file doesn't exist! path: " + pathToSelectedMapFile);
            return null;
        }

        StreamReader reader = new StreamReader(pathToSelectedMapFile);
        string json = reader.ReadToEnd();
        if (Application.isEditor)
        {
            Debug.Log("Load: " + pathToSelectedMapFile + "\n");
        }

        reader.Close();
        // JsonUtility maps JSON fields onto the serializable MapData fields by name. Fields absent
        // from the file keep their defaults.
        currentMapData = JsonUtility.FromJson<MapData>(json);
        if (currentMapData == null)
        {
            Debug.LogError("Unable to load map, invalid JSON: " + pathToSelectedMapFile);
            return null;
        }
        // A map with no start locations is only logged and still returned. LoadMapPart3 then falls
        // back to generated positions for players who are on a team.
        if(currentMapData.startLocationMDs.Length == 0)
        {
            Debug.LogError("GetMapDataFromMapStorage: startLocationMDs length = 0");
        }
        return currentMapData;
    }

    /// <summary>
    /// Returns 1 when selectedMapStorage parsed into currentMapData and 0 otherwise. It is the step
    /// that must come before LoadMapPart3.
    /// </summary>
    public int LoadMapPart1FromFile()
    {
        currentMapData = GetMapDataFromMapStorage(selectedMapStorage);
        if (currentMapData == null)
        {
            return 0;
        }

        return 1;
    }
    /// <summary>
    /// Builds the match from currentMapData in a fixed order. It sets win conditions, creates
    /// terrain, resets movement to the map size, creates mines and things, then assigns start
    /// locations and ownership. Finally it moves the circle and rebuilds pathfinding. Things must
    /// exist before start locations are assigned, because assignment hands pre-placed things to
    /// players. It returns 0 if the map data, GenerateMap or ManageContent is missing.
    /// </summary>
    public int LoadMapPart3()
    {
        if (currentMapData == null || gm == null || mg == null)
        {
            Debug.LogError("Loadmap3: nulls . map: " + currentMapData + " gm: " + gm + " mc: " + mg);
            return 0;
        }

        manageMatch.winIfGold = currentMapData.winIfGoldAtLeast;
        manageMatch.winAfterRounds = currentMapData.winAfterRounds;
        manageMatch.loseAfterRounds = currentMapData.loseAfterRounds;
        manageMatch.winIfMineAllMines = currentMapData.winIfMineAllMines;
        manageMatch.winIfKillHostileLeaders = currentMapData.winIfKillHostileLeaders;
        manageMatch.winIfMoveLeaderToGrid = currentMapData.winIfMoveLeaderToGrid;
        manageMatch.winGridPos = new V2Int(currentMapData.winGridPosX, currentMapData.winGridPosY);
        // Keeps a separate copy of the round limit for the post-battle info.
        manageMatch.winAfterRoundsForPostBattleInfo = manageMatch.winAfterRounds;

        if (manageMatch.winIfMoveLeaderToGrid > 0)
        {
            general.generateMap.CreateFlag(manageMatch.winGridPos);
        }

        // Terrain priority: the map's own id, raised to 0 if negative, is replaced by the
        // overworld circle's terrain when this is a world battle. Any id past the end of
        // terrainTypes falls back to 0. For example, id 5 with three terrain types becomes 0.
        int mapTerrainTypeID = currentMapData.terrainID;
        if(mapTerrainTypeID < 0)
        {
            mapTerrainTypeID = 0;
        }
        if (manageMatch.worldBattle != null && manageMatch.worldBattle.worldCircle != null)
        {
            mapTerrainTypeID = manageMatch.worldBattle.worldCircle.terrainType.id;
        }
        if(mapTerrainTypeID > mg.terrainTypes.Count - 1)
        {
            mapTerrainTypeID = 0;
        }

        gm.CreateCircle(0, 0, 0, mg.terrainTypes[mapTerrainTypeID], 1000, 0);
        gm.FindMapCentrePos();

        // Movement is reset to the map size before things are created, presumably so that the
        // created things land in a grid of the right size.
        manageMovement.Restart(currentMapData.size);
        if (currentMapData.mineMDs != null)
        {
            foreach (MineMD mdata in currentMapData.mineMDs)
            {
                gm.CreateMine(mdata.gridX, mdata.gridY, (MineID)mdata.mineTypeID);
            }
        }

        if (currentMapData.thingMDs != null)
        {
            foreach (ThingMD td in currentMapData.thingMDs)
            {
                if (td.thingTypeID >= 0 && td.thingTypeID < mg.thingTypes.Count)
                {
                    // The map-file player id serves directly as an index into general.players
                    // after zero and negative ids are turned into 0. Ids at or past the player
                    // count skip the thing without a log line.
                    int ptemp = MapEditorPlayerIdToPlayer(td.playerID);
                    if (ptemp < general.players.Count)
                    {
                        Player player = general.players[ptemp];
                        if (player != null)
                        {
                            ThingType ttemp = player.FindThingTypeByBaseThingType(mg.thingTypes[td.thingTypeID]);
                            if (ttemp != null)
                            {
                                // Grid coordinates from the file become world units by multiplying
                                // by cellSize. For example, grid 4 with cellSize 10 becomes 40.
                                Thing t = gm.CreateThing(td.gridX * general.cellSize, td.gridY * general.cellSize, ttemp, player, manageMatch.GetWorldCircle(), 0, 0, 0, 0, 0, 0, -1, 0);
                                if(t != null)
                                {
                                    // Records the file's player id so that the start-location step
                                    // can later hand this thing to whichever player receives that
                                    // id's start location.
                                    t.mapFilePlayerID = td.playerID;
                                    t.prePlacedOnMap = 1;
                                }
                                else
                                {
                                    Debug.LogError("LoadMapPart3: CreateThing result null: " + ttemp.technicalName + " at " + td.gridX + "; " + td.gridY);
                                }
                            }
                            else
                            {
                                Debug.LogError("No p.tt, ThingMD.thingTypeID=" + td.thingTypeID);
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("thingDataMaps: Thingtype id out of range: " + td.thingTypeID);
                }
            }
        }

        // Clears every start location first, because the assignment helpers only pick players
        // whose startLocation is still null.
        foreach (Player p in general.players)
        {
            p.startLocation = null;
        }
        if (currentMapData.startLocationMDs != null)
        {
            //part 3 of 3 - Give the start locations to the players and the pre-placed units to the start location players
            if (general.coopMode <= 0)  
            {
                GiveStartLocationsPvp();
            }
            else
            {
                GiveStartLocationsCoop();
            }

            //give more start locations if map is not designed (when there are no prepositioned units) and not enough startlocationID specifics are there
            int teamersWithoutStartLocCounter = 0;
            foreach (Player p in general.players)
            {
                if (p.id >= general.firstPlayerIdThatsHumanOrAI && p.teamDuringSetup > 0 && p.startLocation == null)
                {
                    teamersWithoutStartLocCounter++;
                    int xFactor = 1;
                    int yFactor = 1;

                    if (teamersWithoutStartLocCounter % 2 == 0)
                    {
                        xFactor = -1;
                    }
                    if (teamersWithoutStartLocCounter % 4 < 2)
                    {
                        yFactor = -1;
                    }

                    int xCoord = (manageMovement.mapSizeGrids / 2) + (xFactor * teamersWithoutStartLocCounter);
                    int yCoord = (manageMovement.mapSizeGrids / 2) + (yFactor * teamersWithoutStartLocCounter);

                    V2Int vtemp = new V2Int(xCoord * general.cellSize, yCoord * general.cellSize);
                    vtemp = general.ClampToMap1000(vtemp);

                    p.startLocation = new V2Int(vtemp.x, vtemp.y);
                }
                else if (p.startLocation == null)
                {
                    // Players who are not on a team, or whose id is below
                    // firstPlayerIdThatsHumanOrAI, get (0, 0) so that no player is left with a
                    // null start location.
                    p.startLocation = new V2Int(0, 0);
                }
            }

            //destroy prepositioned things that don't belong to any player (found no player with required startLocationID)
            for (int a = manageMatch.battleThings.Count - 1; a >= 0; a--)
            {
                Thing t = manageMatch.battleThings[a];
                if (t.prePlacedOnMap > 0 && t.mapFilePlayerID > 0 && t.prePlacedThingHasBeenGivenToPlayer <= 0)
                {
                    t.MarkForBeingDestroyed(null, null, 0);
                }
            }

            #region ASSIGN PRE-SPAWNED THINGS TO RIGHT PLAYER FOR OVERWORLD
            //VERY IMPORTANT! assign the correct players to prepositioned things in overworld!
            if (general.gameMode.hasOverWorld > 0)
            {
                //List of starting locations that can be used by AI spread
                List<V2Int> allStartLocations = new List<V2Int>();
                foreach (StartLocationMD sd in currentMapData.startLocationMDs)
                {
                    // The same grid-to-world conversion as for things, without the circle offset
                    // that the PvP random branch adds.
                    allStartLocations.Add(new V2Int(sd.gridX * general.cellSize, sd.gridY * general.cellSize));
                }
                if(allStartLocations.Count > 0)
                {
                    V2Int locallyControlledPlayerStartingPos = general.locallyControlledPlayer.startLocation;
                    // Removes only the first start location equal to the locally controlled
                    // player's one. The remaining locations are handed as copies to each non-human
                    // player.
                    for (int i = allStartLocations.Count - 1; i >= 0; i--)
                    {
                        if (allStartLocations[i].x == locallyControlledPlayerStartingPos.x && allStartLocations[i].y == locallyControlledPlayerStartingPos.y)
                        {
                            allStartLocations.RemoveAt(i);
                            break;
                        }
                    }
                    foreach (Player p in general.players)
                    {
                        if (p.isHumanPlayer <= 0)
                        {
                            p.aiStartLocationListForSpread = new List<V2Int>(allStartLocations);
                        }
                    }
                }
                else
                {
                    Debug.LogError("NotMet: allStartLocations.Count > 0");
                }


                // Picks the first non-human player with an id of at least
                // firstPlayerIdThatsHumanOrAI whose diplomacy value toward the local player is 0
                // or less and who took part in worldManager.lastBattle. Pre-placed things are
                // reassigned to that player.
                Player p1 = null;
                foreach (Player p in general.players)
                {
                    if (p.id >= general.firstPlayerIdThatsHumanOrAI && p.isHumanPlayer <= 0 && p.diplomacy[general.locallyControlledPlayer.id] <= 0 && worldManager.lastBattle.players.Contains(p))
                    {
                        p1 = p;
                        break;
                    }
                }

                // Despite its name, this list holds the id of every player in lastBattle. Things
                // they own are not reassigned.
                List<int> humanPlayerIds = new List<int>();

                foreach (Player hplayer in worldManager.lastBattle.players)
                {
                    humanPlayerIds.Add(hplayer.id);
                }

                if (p1 != null)
                {
                    for (int i = 0; i < manageMatch.battleThings.Count; i++)
                    {
                        Thing t = manageMatch.battleThings[i];

                        //if thing is owneed by npc, isn't a dragon and player thats in that overworld isn't owned by a human then give this thing to the right player
                        if (manageMatch.ThingNotNull(t) > 0 && t.player.id != p1.id && t.thingType.alwaysForOwner == -1 && !humanPlayerIds.Contains(t.player.id))
                        {
                            t.ChangePlayerTo(p1);
                        }
                    }
                }
                else
                {
                    Debug.LogError("Loadmappart3: didnt find a hostile AI. Can't assign pre-placed units to right player");
                }
            }
            #endregion
        }
        // Shifts the first circle by half the map size minus 10.5 on both axes. For example, size
        // 21 gives no shift and size 31 gives (5, 5). Pathfinding points are rebuilt afterwards,
        // once all things are placed.
        Circle circle01 = manageMatch.circles[0];
        float xdif1 = -10.5f + currentMapData.size / 2f;
        float ydif1 = xdif1;
        circle01.transform.Translate(new Vector3(xdif1, ydif1));
        general.aStar.CreatePointMapWithAllAdjecentNeighbours();

        return 1;
    }

    /// <summary>
    /// The branch depends on whether the map has pre-placed things. Without any, start locations
    /// are shuffled and each eligible player takes the last remaining one, offset by the first
    /// circle's position. Players left over when locations run out keep null. With things,
    /// locations are given in file order to the next player without one, and each location's things
    /// go to that player.
    /// </summary>
    void GiveStartLocationsPvp()
    {
        if (currentMapData.thingMDs.Length == 0)
        {
            List<V2Int> allStartLocations = new List<V2Int>();
            foreach (StartLocationMD sd in currentMapData.startLocationMDs)
            {
                allStartLocations.Add(new V2Int(sd.gridX * general.cellSize, sd.gridY * general.cellSize));
            }
            allStartLocations.Sort(
                delegate (V2Int s1, V2Int s2)
                {
                    // The comparer ignores its arguments and compares two draws from general.rnd
                    // keyed by this component's name.
                    return general.rnd.Range(name, 0, 100).CompareTo(general.rnd.Range(name, 0, 100));
                }
            );

            foreach (Player p in general.players)
            {
                if (p.id >= general.firstPlayerIdThatsHumanOrAI)
                {
                    // Dedicated server hosts get no start location, since they are not playing.
                    if (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0)
                    {
                        int randomStartLocIndex = allStartLocations.Count - 1;

                        if (randomStartLocIndex >= 0)
                        {
                            V2Int positionShift = V2Int.APlusB(manageMatch.circles[0].currentPos, allStartLocations[randomStartLocIndex]);
                            p.startLocation = positionShift;
                            allStartLocations.RemoveAt(allStartLocations.Count - 1);
                        }
                    }
                }
            }

        }
        else
        {
            foreach (StartLocationMD sd in currentMapData.startLocationMDs)
            {
                Player p = FindNextPlayerWithNoStartLocationWhoPlays(ControllerID.humanOrAI);
                if (p != null)
                {
                    V2Int positionShift = new V2Int(sd.gridX * general.cellSize, sd.gridY * general.cellSize);
                    p.startLocation = positionShift;
                    foreach (Thing t in manageMatch.battleThings)
                    {
                        if (t.mapFilePlayerID != -1)
                        {
                            if (t.mapFilePlayerID == sd.playerID)
                            {
                                t.ChangePlayerTo(p);
                                t.prePlacedThingHasBeenGivenToPlayer = 1;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Splits start locations by the controller type of their player entry: onlyHuman goes only to
    /// humans, onlyAI only to AI, and any other value to both lists. Humans choose first, and each
    /// location a human takes is removed from the AI list. For example, A (onlyHuman), B (other)
    /// and C (onlyAI) give humans [A, B] and AI [B, C]. One human takes A and AI keeps [B, C]; two
    /// humans take A and B and AI keeps [C].
    /// </summary>
    void GiveStartLocationsCoop()
    {
        //split startlocations based on their player type
        List<StartLocationMD> humanStarts = new List<StartLocationMD>();
        List<StartLocationMD> aiStarts = new List<StartLocationMD>();

        foreach (StartLocationMD sd in currentMapData.startLocationMDs)
        {
            PlayerMD pd = FindPlayerDataForStartLocation(sd);

            if(pd != null)
            {
                switch (pd.controllerID)
                {
                    case ControllerID.onlyHuman:
                        humanStarts.Add(sd);
                        break;
                    case ControllerID.onlyAI:
                        aiStarts.Add(sd);
                        break;
                    default:
                        aiStarts.Add(sd);
                        humanStarts.Add(sd);
                        break;
                }
            }
            else
            {
                // A start location whose playerID has no matching player entry is left out of both
                // lists, so no one receives it.
                Debug.LogError("GiveStartLocationsCoop: playerdata for startlocation.playerid: " + sd.playerID + " null");
            }
        }
        LogRemainingStartLocations(humanStarts, aiStarts, "After listing startlocations");

        //give the start locations to players who have one on this map
        foreach (StartLocationMD sd in humanStarts)
        {
            // When no human is left, p is null and the location remains in aiStarts, so an AI can
            // still take it.
            Player p = FindNextPlayerWithNoStartLocationWhoPlays(ControllerID.onlyHuman);
            if (p != null)
            {
                V2Int positionShift = new V2Int(sd.gridX * general.cellSize, sd.gridY * general.cellSize);
                p.startLocation = positionShift;

                if (aiStarts.Contains(sd))
                {
                    aiStarts.Remove(sd);
                }

                foreach (Thing t in manageMatch.battleThings)
                {
                    if (t.mapFilePlayerID != -1)
                    {
                        if (t.mapFilePlayerID == sd.playerID)
                        {
                            t.ChangePlayerTo(p);
                            t.prePlacedThingHasBeenGivenToPlayer = 1;
                        }
                    }
                }
            }
        }
        LogRemainingStartLocations(humanStarts, aiStarts, "after giving to humans");

        foreach (StartLocationMD sd in aiStarts)
        {
            Player p = FindNextPlayerWithNoStartLocationWhoPlays(ControllerID.onlyAI);
            if (p != null)
            {
                V2Int positionShift = new V2Int(sd.gridX * general.cellSize, sd.gridY * general.cellSize);
                p.startLocation = positionShift;

                foreach (Thing t in manageMatch.battleThings)
                {
                    if (t.mapFilePlayerID != -1)
                    {
                        if (t.mapFilePlayerID == sd.playerID)
                        {
                            t.ChangePlayerTo(p);
                            t.prePlacedThingHasBeenGivenToPlayer = 1;
                        }
                    }
                }
            }
        }
        LogRemainingStartLocations(humanStarts, aiStarts, "after giving to AIs");

    }

    /// <summary>
    /// Writes two debug log entries listing each location's player id and grid position for the
    /// human and AI lists.
    /// </summary>
    void LogRemainingStartLocations(List<StartLocationMD> humanStarts, List<StartLocationMD> aiStarts, string prefix)
    {
        string s = prefix + " humanStarts (" + humanStarts.Count + "):\n";
        foreach (StartLocationMD sd in humanStarts)
        {
            s += sd.playerID + " " + sd.gridX + "; " + sd.gridY + "\n";
        }
        Debug.Log(s);

        s = "aistarts (" + aiStarts.Count + "):\n";
        foreach (StartLocationMD sd in aiStarts)
        {
            s += sd.playerID + " " + sd.gridX + "; " + sd.gridY + "\n";
        }
        Debug.Log(s);
    }

    /// <summary>
    /// Returns the first player entry in the map file with the same playerID, or null.
    /// </summary>
    PlayerMD FindPlayerDataForStartLocation(StartLocationMD sd)
    {
        foreach (PlayerMD pd in currentMapData.playerMDs)
        {
            if (sd.playerID == pd.playerID)
            {
                return pd;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares every pair of battle things. When two distinct things (by permaId) share an exact
    /// position and neither is destroyed, it marks thing2, the inner loop's thing. The marked
    /// things are removed only by the DestroyThingsBasedOnRequests call after the loops.
    /// </summary>
    public void DeleteThingsWithOverlappingPositions()  // Delete overlapping map thingMDs that may be saved in the file
    {
        for (int i = manageMatch.battleThings.Count - 1; i >= 0; i--)
        {
            Thing thing1 = manageMatch.battleThings[i];
            for (int i2 = manageMatch.battleThings.Count - 1; i2 >= 0; i2--)
            {
                Thing thing2 = manageMatch.battleThings[i2];
                if (thing1.currentPos.x  == thing2.currentPos.x && thing1.currentPos.y == thing2.currentPos.y && thing1.hasBeenDestroyed <= 0 && thing2.hasBeenDestroyed <= 0 && thing1.permaId != thing2.permaId)
                {
                    if (Application.isEditor)
                    {
                        Debug.Log("destroying overlapping " + thing2.thingType.technicalName);
                    }
                    thing2.MarkForBeingDestroyed(null, null, 0);
                }
            }

        }
        manageMatch.DestroyThingsBasedOnRequests();
    }

    /// <summary>
    /// Walks general.players in order and returns the first on a team who is not a dedicated server
    /// host, has no start location yet, and fits the filter. humanOrAI accepts anyone, onlyHuman
    /// needs isHumanPlayer and onlyAI needs isAIPlayer. Returns null if none fits.
    /// </summary>
    Player FindNextPlayerWithNoStartLocationWhoPlays(ControllerID controllerID)
    {
        foreach (Player p in general.players)
        {
            if (p.id >= general.firstPlayerIdThatsHumanOrAI && p.teamDuringSetup > 0)
            {
                if (p.playerNet == null || p.playerNet.isDedicatedServerHost <= 0)
                {
                    if (p.startLocation == null)
                    {
                        if (controllerID == ControllerID.humanOrAI || (controllerID == ControllerID.onlyHuman && p.isHumanPlayer > 0) || (controllerID == ControllerID.onlyAI && p.isAIPlayer > 0))
                        {
                            return p;
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Clamps file player ids to at least 0: -1 becomes 0 and 3 stays 3.
    /// </summary>
    int MapEditorPlayerIdToPlayer(int tid)
    {
        if (tid > 0)
        {
            return tid;
        }
        else
        {
            return 0;
        }
    }

    //For main multiplayer maps
    public void GetListOfAllMultiplayerMaps()
    {
        // Clearing first makes each call a full rescan. MapStorage objects from earlier calls are
        // not reused.
        multiMapStorages.Clear();

        foreach (MapFolder mf in mpMapFolders)
        {
            string path = mapsDirectory + "/" + mf.techName;
            AddListOfMapsFromDirectory(path, ref multiMapStorages, (MapFolderID)mf.id);
        }
        AddListOfMapsFromDirectory(editorMapDirectory, ref multiMapStorages, MapFolderID.editor);
        // Installed workshop items are listed as downloaded maps, as the downloader adds them.
        if (SteamManager.Initialized)
        {
            PublishedFileId_t[] items = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
            SteamUGC.GetSubscribedItems(items, (uint)items.Length);
            foreach (PublishedFileId_t item in items)
            {
                ulong sizeOnDisk;
                string folder;
                uint timestamp;
                if (SteamUGC.GetItemInstallInfo(item, out sizeOnDisk, out folder, 259, out timestamp))
                {
                    CreateMapStorageForOneDirectory(new DirectoryInfo(folder), ref multiMapStorages, MapFolderID.downloaded);
                }
            }
        }
        // The default and ranked lists are searched in the freshly built multiMapStorages, so both
        // must be rebuilt after the scan.
        DefineDefaultMapProperty();
        ListRankedPvpMapsBasedOnMultiMapStorages();
    }
    public void GetWorldMapStorages()
    {
        worldMapStorages.Clear();
        AddListOfMapsFromDirectory(worldMapDirectory, ref worldMapStorages, MapFolderID.world);
    }

    /// <summary>
    /// Each immediate subdirectory of searchDirPath is one candidate map; deeper levels are not
    /// searched. A missing search directory is logged and adds nothing.
    /// </summary>
    void AddListOfMapsFromDirectory(string searchDirPath, ref List<MapStorage> mapStorageList, MapFolderID mapFolderID)
    {
        if (!Directory.Exists(searchDirPath))
        {
            Debug.LogError("Get list of maps: core map directory not exist: " + searchDirPath);
            return;
        }
        DirectoryInfo searchDir = new DirectoryInfo(searchDirPath);
        if (searchDir != null)
        {
            DirectoryInfo[] dirs = searchDir.GetDirectories();
            if (dirs != null)
            {
                foreach (DirectoryInfo dir in dirs)
                {                    
                    CreateMapStorageForOneDirectory(dir, ref mapStorageList, mapFolderID);
                }
            }
        }
        else
        {
            Debug.LogError("Getlistofmaps: info null (mapdirectory: " + searchDirPath);
        }
    }
    /// <summary>
    /// Adds a MapStorage for dir only when it holds at least one file, and returns it. An empty
    /// folder returns null and is logged only in the editor.
    /// </summary>
    public MapStorage CreateMapStorageForOneDirectory(DirectoryInfo dir, ref List<MapStorage> mapStorageList, MapFolderID mapFolderID)
    {
        MapStorage p = null;
        List<FileInfo> allfiles = new List<FileInfo>(dir.GetFiles());

        if (allfiles != null)
        {
            if (allfiles.Count > 0)
            {
                p = new MapStorage(dir, allfiles, mapFolderID);
                mapStorageList.Add(p);
            }
            else if (Application.isEditor)
            {
                //maps auto generated by map editor are nt listed. Maps created by hand are listed
                Debug.Log("Empty map directory: " + dir.Name + " " + dir.FullName);  //count 0
            }
        }
        else
        {
            Debug.LogError("Maps folder.fileinfos = null at " + dir.Name);
        }        

        return p;
    }
    /// <summary>
    /// Looks for the default map only in the standard PvP folder. If it is not found,
    /// defaultMPMapStorage becomes null, and SwitchToDefaultMPMap then logs instead of switching.
    /// </summary>
    void DefineDefaultMapProperty()
    {
        if (defaultMPMapName == null || defaultMPMapName == "")
        {
            Debug.LogError("Default mpnam name null or emtpy string");
            return;
        }
        string path = mapsDirectory + "/" + mpMapFolders[(int)MapFolderID.pvpStandard].techName;

        defaultMPMapStorage = FindMapStorage(path, defaultMPMapName, general.mapImporter.multiMapStorages);

        if (defaultMPMapStorage == null)
        {
            Debug.LogError("Default multiplayer map (" + defaultMPMapName + ") not found in directory: " + path + " OR the directory does not contain files");
        }
    }
    /// <summary>
    /// Falls back to the default map when nothing is selected or the selection is not in the
    /// current multiplayer list, such as after a world map was used.
    /// </summary>
    public void SwitchToDefaultMPMapIfNotMultiMapSelected()
    {
        if (selectedMapStorage == null || !multiMapStorages.Contains(selectedMapStorage))
        {
            SwitchToDefaultMPMap();
        }
    }
    /// <summary>
    /// Only sets the field. Unlike SelectMap, it neither parses the map into currentMapData nor
    /// refreshes the UI.
    /// </summary>
    public void SwitchToDefaultMPMap()
    {
        if (defaultMPMapStorage != null)
        {
            selectedMapStorage = defaultMPMapStorage;
        }
        else
        {
            Debug.LogError("Select default map: default map is null. Did not assign");
        }
    }

    public void SwitchToRandomRankedMap()
    {
        if (rankedPvpMapStorages == null || rankedPvpMapStorages.Count <= 0)
        {
            Debug.LogError("Ranked maps not found");
            SwitchToDefaultMPMap();
            return;
        }

        // Shuffles a copy so the ranked list itself keeps its order. The first non-null entry goes
        // through SelectMap, which parses it and updates the UI.
        List<MapStorage> mapStorageList = new List<MapStorage>(rankedPvpMapStorages);
        mapStorageList.Sort(delegate (MapStorage s1, MapStorage s2)
        {
            return Random.value.CompareTo(Random.value);
        }
        );

        foreach (MapStorage ms in mapStorageList)
        {
            if (ms != null)
            {
                SelectMap(ms);
                break;
            }
        }
    }
    /// <summary>
    /// Returns 1 if the folder exists or was created, and 0 otherwise. An IOException is shown as a
    /// toast. If the folder is still missing after the attempt, a second, localized toast naming
    /// the folder and path follows.
    /// </summary>
    public int CheckAndCreateDirectory(string fullPath, string name)
    {
        if (!Directory.Exists(fullPath))
        {
            try
            {
                Directory.CreateDirectory(fullPath);
            }
            catch (IOException ex)
            {
                manageUI.ShowToast(ex.Message, Vector3.zero, 0);
            }

            if (!Directory.Exists(fullPath))
            {
                // localizationManager is assigned in Init before any folder is created.
                string s = localizationManager.RTags1(localizationManager.dictionary["menus_cant_create_folder"], name);
                s += ": " + fullPath;
                manageUI.ShowToast(s, Vector3.zero, 0);
                return 0;
            }
        }
        return 1;
    }
    /// <summary>
    /// Adds a freshly downloaded map straight into multiMapStorages and selects it, without a full
    /// rescan. A folder with no files is only logged.
    /// </summary>
    public void AddDownloadedMapStorage(WSDownloadItemData w)
    {
        DirectoryInfo dir = new DirectoryInfo(w.fullPath);
        MapStorage ms = CreateMapStorageForOneDirectory(dir, ref multiMapStorages, MapFolderID.downloaded);
        if(ms != null)
        {
            Debug.Log("AddDownloadedMapStorage: ms created! Fullname: " + ms.directoryInfo.FullName);
            SelectMap(ms);
        }
        else
        {
            Debug.LogError("Creating MapStorage failed for DownloadItem: " + w.fullPath);
        }
    }

    /// <summary>
    /// The listed names are folder names searched only under the standard PvP folder. A name not
    /// found there is logged and skipped, so the ranked list can be shorter than seven.
    /// </summary>
    void ListRankedPvpMapsBasedOnMultiMapStorages()
    {
        rankedPvpMapStorages.Clear();

        List<string> rankedMapNames = new List<string>();
        rankedMapNames.Add("astonishment");      //The names are being checked from multiMapStorages
        rankedMapNames.Add("asymmetric_line");
        rankedMapNames.Add("in_position");
        rankedMapNames.Add("super_close");
        rankedMapNames.Add("reverse");
        rankedMapNames.Add("orc_bank");
        rankedMapNames.Add("unbreakable_cross");

        foreach (string n in rankedMapNames)
        {
            string path = mapsDirectory + "/" + mpMapFolders[(int)MapFolderID.pvpStandard].techName;
            MapStorage newRankedMS = FindMapStorage(path, n, multiMapStorages);
            if(newRankedMS != null)
            {
                rankedPvpMapStorages.Add(newRankedMS);
            }
            else
            {
                Debug.LogError("ListRankedPvpMapsBasedOnMultiMapStorages: Didn't find map in " + path + ": " + n);
            }
        }
    }

    /// <summary>
    /// Returns a map folder name, not a storage, for an overworld battle. A battle type with no map
    /// names falls back to the first battle type's first name, or an empty string. Circles with at
    /// most ten world things use the small-map names when there are any; for example, eight things
    /// use mapNamesSmall. The final line falls back to the first battle type's first name.
    /// </summary>
    public string SelectMapForWorldCircle(WorldCircle c)
    {
        List<string> possibleMaps = new List<string>();
        
        if (c.battleType.mapNames.Count <= 0)
        {
            Debug.LogError("cid " + c.permaID + " battletype: " + c.battleType.technicalName + " c.battleType.mapNames.Count <= 0");
            if(general.manageContent.battleTypes[0].mapNames.Count > 0)
            {
                return general.manageContent.battleTypes[0].mapNames[0];
            }
            else
            {
                return "";
            }
        }
        if (c.battleType.mapNamesSmall.Count > 0 && c.worldThings.Count <= 10)
        {
            possibleMaps.AddRange(c.battleType.mapNamesSmall);
        }
        else
        {
            possibleMaps.AddRange(c.battleType.mapNames);
        }        

        if (possibleMaps.Count > 0)
        {
            List<MapStorage> allPossibleMapStorages = new List<MapStorage>();

            foreach (string s in possibleMaps)
            {
                MapStorage tempMS = FindMapStorage(worldMapDirectory, s, worldMapStorages);
                if (tempMS != null)
                {
                    allPossibleMapStorages.Add(tempMS);
                    // tempStr keeps the name this storage was found under so that it can be
                    // returned after sorting.
                    tempMS.tempStr = s;
                }
            }

            if (allPossibleMapStorages.Count > 0)
            {
                //select least spawned this game
                foreach (MapStorage ms in allPossibleMapStorages)
                {
                    // Each candidate gets a random key. Sorting by that key, then by
                    // spawnedThisGameCount, puts a least-used map first, with the random key meant
                    // to vary which one among maps with equal counts. The chosen map's count is
                    // increased, so the next call prefers another map until NewGame resets the
                    // counts.
                    ms.tempValue = general.rnd.Range("selectmapforwc", 0, 1000);
                }
                allPossibleMapStorages.Sort(
                    delegate (MapStorage pn1, MapStorage pn2)
                    {
                        return pn2.tempValue.CompareTo(pn1.tempValue);
                    }
                );
                allPossibleMapStorages.Sort(
                    delegate (MapStorage pn1, MapStorage pn2)
                    {
                        return pn1.spawnedThisGameCount.CompareTo(pn2.spawnedThisGameCount);
                    }
                );

                allPossibleMapStorages[0].spawnedThisGameCount += 1;
                return allPossibleMapStorages[0].tempStr;
            }
        }

        return general.manageContent.battleTypes[0].mapNames[0];
    }

    /// <summary>
    /// Stores the folder and, if the choose-map menu is open and app initialization is done,
    /// rebuilds the menu to show that folder's maps.
    /// </summary>
    public void SelectMapFolder(MapFolderID mapFolderID)
    {
        if((int)mapFolderID < 0 || (int)mapFolderID >= mpMapFolders.Count)
        {
            Debug.LogError("SelectMapFolder: out of range: " + mapFolderID);
        }
        selectedMapFolder = mpMapFolders[(int)mapFolderID];

        if(chooseMapMenu.activeSelf && general.manageContent.appInitializationDone > 0)
        {
            OpenChooseMapMenu();
        }
    }

    /// <summary>
    /// Rescans all maps, then rebuilds the map entries for the selected folder and the folder
    /// buttons. Unity's Destroy is deferred to the end of the frame, which is why old children can
    /// be destroyed while their transforms are being iterated.
    /// </summary>
    public void OpenChooseMapMenu()
    {
        chooseMapMenu.SetActive(true);
        manageUI.multiStep1Menu.SetActive(false);

        GetListOfAllMultiplayerMaps();

        foreach (Transform child in chooseMapContent.transform)
        {
            Destroy(child.gameObject);
        }
        int length = multiMapStorages.Count;
        for (int i = 0; i < length; i++)
        {
            MapStorage ms = multiMapStorages[i];
            if (ms != null)
            {
                // A null folder shows all maps; the special PvP folder also shows editor and downloaded maps.
                if (selectedMapFolder == null || selectedMapFolder.id == (int)ms.mapFolderID || (selectedMapFolder.id == (int)(MapFolderID.pvpSpecial) && (ms.mapFolderID == MapFolderID.editor || ms.mapFolderID == MapFolderID.downloaded)))
                {
                    GameObject obj = Instantiate(chooseThisMapPrefab, chooseMapContent.transform);
                    ChooseThisMap ta = obj.GetComponent<ChooseThisMap>();
                    ta.Init(ms);
                }
            }
        }
        manageUI.ShowMapPreview(chooseMapMapPrevieParent);

        foreach (Transform child in chooseMapFolderContent)
        {
            Destroy(child.gameObject);
        }
        // Co-op folders also get a disclaimer entry among the map entries.
        if (selectedMapFolder.id == (int)MapFolderID.coop)
        {
            Instantiate(coopDisclaimerPref, chooseMapContent.transform);
        }
        foreach (MapFolder mapFolder in mpMapFolders)
        {
            GameObject obj = Instantiate(chooseMapFolderPrefab, chooseMapFolderContent);
            ChooseThisMapFolder ta = obj.GetComponent<ChooseThisMapFolder>();
            ta.Init(mapFolder, general);
        }
    }
    /// <summary>
    /// Returns 1 when the selected map came from the co-op folder, and 0 otherwise, including when
    /// nothing is selected.
    /// </summary>
    public int SelectedMapIsCoopMap()
    {
        if(selectedMapStorage != null && selectedMapStorage.mapFolderID == MapFolderID.coop)
        {
            return 1;
        }
        return 0;
    }
}
