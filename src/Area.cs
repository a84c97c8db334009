/*
 * Represents one region of the world map, which owns a set of WorldCircles. GenerateAreaCircles
 * runs once per area: it places circles either in rings around the centre or at positions from
 * authored map data. It then links them inside the area and across areas, marks the goal circle
 * and asks the quest manager for quest givers. Treasure and hostile flags can be set after
 * generation. AreaData saves the area's state, and Load restores it, generates circles if the save
 * says they existed, and rebuilds the badge.
 */
using System.Collections.Generic;
using UnityEngine;

public class Area
{
    public int id;
    public float xx;
    public float yy;
    public int roundMax;
    public TerrainType terrainType;

    public int round;
    public int idInRound;
    public int generated;
    public List<WorldCircle> worldCircles = new List<WorldCircle>();
    public List<Area> adjecentAreas = new List<Area>();
    General general;
    AreaGenerator ag;
    public AreaObject areaObject;

    public int isStartArea;
    public int isGoalArea;
    public int isTreasureArea;
    public int isLegendaryTreasureArea;
    public int isHostileArea;

    public Player spawnPlayer;

    public AreaBadge areaBadge;

    public AreaMapData areaMapData;

    /// <summary>
    /// Caches the area generator from general, so general must already have one when an area is
    /// built; roundMax is fixed at 2 here.
    /// </summary>
    public Area(int id, float xx, float yy, int round, int idInRound, Player spawnPlayer, TerrainType terrainType, General general, AreaMapData areaMapData) {
        this.id = id;
        this.xx = xx;
        this.yy = yy;
        this.terrainType = terrainType;
        this.general = general;
        this.round = round;
        this.idInRound = idInRound;
        this.spawnPlayer = spawnPlayer;
        this.areaMapData = areaMapData;
        ag = general.areaGenerator;

        roundMax = 2;
    }

    /// <summary>
    /// Circles are created through the world manager with a running circleIdInArea, so ids inside
    /// one area count up from 0 in creation order.
    /// </summary>
    public void GenerateAreaCircles() {
        // A second call only logs an error, so circles are never created twice for the same area.
        if (generated > 0) {
            Debug.LogError("GenerateAreaCircles: Already generated");
            return;
        }
        generated = 1;
        int circleIdInArea = 0;

        // Without authored circle data the layout is procedural, and roundMax is used only on this
        // branch.
        if (areaMapData == null || areaMapData.circleMapDatas == null) {
            //create circles in rounds around the centre

            general.worldManager.CreateCircle(xx, yy, this, circleIdInArea); ; //centre
            circleIdInArea++;
            for (int i = 1; i <= roundMax; i++) {
                // Ring i gets round(2πi) circles, which keeps spacing near ag.w: with roundMax 2,
                // ring 1 has 6 at distance w and ring 2 has 13 at distance 2w, for 20 circles with
                // the centre.
                int maxPerRound = Mathf.RoundToInt(i * Mathf.PI * 2f);
                float distFromCentre = i * ag.w;
                for (int px = 0; px < maxPerRound; px++) {
                    // Angles are in degrees, offset by the shared worldRotation, so each ring in
                    // ring 1 is 60° apart.
                    float angle = ag.worldRotation + (360f / maxPerRound) * px;
                    // The sine term is added to y and the cosine term to x, so angle 0 places the
                    // circle at (xx + dist, yy).
                    float xOff = distFromCentre * Mathf.Sin(angle * Mathf.PI / 180f);
                    float yOff = distFromCentre * Mathf.Cos(angle * Mathf.PI / 180f);
                    general.worldManager.CreateCircle(xx + yOff, yy + xOff, this, circleIdInArea);
                    circleIdInArea++;
                }
            }
        }
        else {
            if (Application.isEditor) {
                Debug.Log("Create area circles based on mapdata here");
            }
            foreach (CircleMapData cmd in areaMapData.circleMapDatas) {
                // Authored coordinates are multiplied by worldVisualScale before use, so map data
                // is stored in unscaled units.
                general.worldManager.CreateCircle(cmd.xx * general.worldManager.worldVisualScale, cmd.yy * general.worldManager.worldVisualScale, this, circleIdInArea);
                circleIdInArea++;
            }
        }

        //make connections
        foreach (WorldCircle wc in worldCircles) {
            // Every circle's in-area links are made in this loop before any circle's cross-area
            // links are attempted in the next one.
            wc.circleInArea.ConnectInsideArea();
        }
        foreach (WorldCircle wc in worldCircles) {
            wc.circleInArea.ConnectAreasToEachOtherByCircles();
        }
        // The first entry of worldCircles becomes the goal circle and is highlighted.
        if (general.areaGenerator.goalArea == this) { //caches the goal circle
            general.worldManager.goalCircle = worldCircles[0];
            general.worldManager.goalCircle.ShowGoalHighLight();
        }
        general.questManager.GenerateQuestGivers(this);
    }

    /// <summary>
    /// Passing 1 marks the treasure as legendary, and 0 leaves it ordinary.
    /// </summary>
    public void BecomeTreasureArea(int legendaryTreasureArea) { //after generation/revealed
        isTreasureArea = 1;
        this.isLegendaryTreasureArea = legendaryTreasureArea;
    }

    public void BecomeHostileArea() { //after generation/revealed
        isHostileArea = 1;
    }

    public void ReCreateBadge() {
        // Destroying the old badge's GameObject first keeps only one badge per area.
        if (areaBadge != null) {
            Object.Destroy(areaBadge.gameObject);
        }
        areaBadge = general.worldUI.CreateAreaBadge(this);
    }

    //is there any circle that is discovered but not half discovered: that means the players discovered a circle that is linked to this area
    public int AnyCirclesFullyDiscovered() {
        // Returns 1 as soon as one circle is discovered but not half discovered, and returns 0 for
        // an empty list.
        foreach (WorldCircle wc in worldCircles) {
            if (wc.discovered > 0 && wc.halfDiscovered <= 0) {
                return 1;
            }
        }
        return 0;
    }

    public void Load(AreaData ad) {
        this.isTreasureArea = ad.isTreasureArea;
        this.isLegendaryTreasureArea = ad.isLegendaryTreasureArea;
        this.isHostileArea = ad.isHostileArea;
        // The saved id is used directly as an index into general.players, so it must lie in
        // 0..Count-1; -1 from AreaData falls to the else branch.
        if (ad.spawnPlayerID >= 0 && ad.spawnPlayerID < general.players.Count) {
            this.spawnPlayer = general.players[ad.spawnPlayerID]; ;
        }
        else {
            Debug.LogError("Load game: area spawnplayerid out of range: " + ad.spawnPlayerID + " using red ai");
            // Falls back to the player one index past firstPlayerIdThatsHumanOrAI.
            this.spawnPlayer = general.players[general.firstPlayerIdThatsHumanOrAI + 1];
        }
        // Flags and spawn player are restored before generation, and circles are built only if the
        // save had them and this area does not yet.
        if (generated <= 0 && ad.generated > 0) {
            GenerateAreaCircles();
        }
        // The badge is rebuilt last so it reflects the loaded flags.
        ReCreateBadge();
    }
}

[System.Serializable]
public class AreaData
{
    public int id;
    public int generated;
    public int isTreasureArea;
    public int isLegendaryTreasureArea;
    public int isHostileArea;
    public int spawnPlayerID;
    /// <summary>
    /// Stores the spawn player by id, with -1 when there is none.
    /// </summary>
    public AreaData(Area a) {
        id = a.id;
        generated = a.generated;
        this.isTreasureArea = a.isTreasureArea;
        this.isLegendaryTreasureArea = a.isLegendaryTreasureArea;
        this.isHostileArea = a.isHostileArea;

        if (a.spawnPlayer != null) {
            spawnPlayerID = a.spawnPlayer.id;
        }
        else {
            spawnPlayerID = -1;
        }
    }
}

/// <summary>
/// Authored layout for an area; when circleMapDatas is non-null, Area uses it instead of the ring
/// layout.
/// </summary>
[System.Serializable]
public class AreaMapData
{
    public int id;
    public float xx;
    public float yy;
    public int roundMax;

    public int isStartArea;
    public int isGoalArea;
    public int isTreasureArea;
    public int isLegendaryTreasureArea;
    public int isHostileArea;

    public CircleMapData[] circleMapDatas;
}

[System.Serializable]
public class CircleMapData
{
    public int permaID;
    public int areaID;
    public float xx;
    public float yy;
}
