/*
 * Serializable plain-data records describing one map: MapData holds map-wide settings, win and
 * lose conditions and arrays of mine, start-location, player and thing records, each placed by
 * grid coordinates. The records hold no logic of their own and are filled by constructors or
 * direct field assignment.
 */
using System;
using UnityEngine;

[Serializable]
public class MapData {
    public ulong publishedFileID;
    public string name = "";
    public string authorName;
    public int size; //this value is the width. Everything on the map is square so we can just use width
    public int terrainID;
    public int winAfterRounds;
    public int loseAfterRounds;
    public int winIfGoldAtLeast;
    public int winIfMineAllMines;
    public int winIfKillHostileLeaders;
    public int winIfMoveLeaderToGrid;
    public int winGridPosX;
    public int winGridPosY;
    public MineMD[] mineMDs;
    public StartLocationMD[] startLocationMDs;
    public PlayerMD[] playerMDs;
    public ThingMD[] thingMDs;

    /// <summary>
    /// Only authorName gets a default here; the four record arrays stay null until assigned, so
    /// readers must handle null as well as empty arrays.
    /// </summary>
    public MapData() {
        authorName = "Anonymous";
    }
}

[Serializable]
public class MineMD {
    public int gridX;
    public int gridY;
    public int mineTypeID;

    /// <summary>
    /// Values are stored as given, with no range check against MapData.size.
    /// </summary>
    public MineMD(int gridX, int gridY, int mineTypeID) {
        this.gridX = gridX;
        this.gridY = gridY;
        this.mineTypeID = mineTypeID;
    }
}

[Serializable]
public class ThingMD {
    public int gridX;
    public int gridY;
    public int thingTypeID;
    public int playerID;

    public ThingMD(int gridX, int gridY, int thingTypeID, int playerID) {
        this.gridX = gridX;
        this.gridY = gridY;
        this.thingTypeID = thingTypeID;
        this.playerID = playerID;
    }
}

[Serializable]
public class StartLocationMD {
    public int gridX;
    public int gridY;
    public int playerID;

    public StartLocationMD(int gridX, int gridY, int playerID) {
        this.gridX = gridX;
        this.gridY = gridY;
        this.playerID = playerID;
    }
}

[Serializable]
public class PlayerMD {
    public int playerID;
    public RaceID raceID;
    public int team;
    public int spawnTurn;
    public int noRecruiting;
    public int startGold;
    public ControllerID controllerID;

    /// <summary>
    /// Unlike the other record types, PlayerMD has only a parameterless constructor, so it is built
    /// empty and filled field by field.
    /// </summary>
    public PlayerMD() { }
}

public class MapFromFile : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
