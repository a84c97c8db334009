/*
 * A resource mine on the battle map. Init places it on the 1000-unit grid, moves it to the nearest
 * free cell if another mine already sits there, and copies the resource total from its mine type.
 * Each DoProduction call pays gold to the first mining-capable thing standing on it, adjusted by
 * the owner's handicap. In overworld games payments drain the mine until it removes itself. Update
 * shows a hover tooltip and switches the tutorial highlight.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mine : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public MineType mineType;
    /// <summary>
    /// Position in thousandths of a world unit; gridPos is the cell derived from it by
    /// general.CalcGridPos.
    /// </summary>
    public V2Int currentPos;
    public V2Int gridPos;
    public MouseOverChecker mouseOverChecker;
    public int totalResources;
    General general;
    ManageMatch manageMatch;
    ManageUI manageUI;
    ManageMovement manageMovement;
    LocalizationManager localizationManager;
    public GameObject gainGoldEffect;
    public GameObject tutorialHighLight;

    public void Init(int gridX, int gridY, MineType mineType)
    {
        this.mineType = mineType;
        spriteRenderer.sprite = mineType.sprite;
        var manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageMatch = manager.GetComponent<ManageMatch>();
        manageUI = manager.GetComponent<ManageUI>();
        manageMovement = manager.GetComponent<ManageMovement>();
        localizationManager = manager.GetComponent<LocalizationManager>();

        // Grid coordinates are scaled by 1000 into internal units and then snapped.
        SetCurrentPos(gridX * 1000, gridY * 1000);
        currentPos = general.SnapToGrid1000(currentPos);
        gridPos = general.CalcGridPos(currentPos);

        // Runs after gridPos is set, so the search starts from the mine's own cell.
        JumpToUnReservedGridPos(gridPos);

        mouseOverChecker.Init(general);
        totalResources = mineType.totalResources;
    }

    void SetCurrentPos(int xx, int yy)
    {
        currentPos = new V2Int(xx, yy);
        var posX = currentPos.x / 1000f;
        // Y is also scaled by angleY / 1000, which flattens the map vertically. Example: y 5000
        // with angleY 700 gives 5 * 700 / 1000 = 3.5.
        float posY = (currentPos.y / 1000f * general.angleY / 1000.0f);
        transform.position = new Vector2(posX, posY);
    }

    public void DoProduction()
    {
        // Only things in circles[0] are checked, and only the first one within half a cell of the
        // mine is paid.
        foreach (Thing thing in manageMatch.circles[0].things)
        {
            if (manageMatch.ThingNotNull(thing) > 0 && thing.thingType.canMine > 0 && V2Int.Distance(currentPos,thing.currentPos) < general.cellSize / 2)
            {
                // Pays the production rate, limited by what is left. Example: production 50 with
                // 30 remaining pays 30.
                var goldToGain = Mathf.Clamp(totalResources, 0, mineType.production);
                // handicapFactor is in thousandths, and integer division rounds down. Example:
                // factor 800 turns 50 gold into 40.
                var handicapApplied = (goldToGain * thing.player.handicapFactor / 1000);
                thing.player.GainResource(0, handicapApplied);
                thing.player.battleStats.goldFromMines += handicapApplied;

                if (general.gameMode.hasOverWorld > 0) //infinite mining in pvp games to avoid stallmates
                {
                    // The remaining total drops by the amount before handicap, not by what the
                    // player received.
                    totalResources -= goldToGain;
                }

                //add to gain this turn nr
                var futureGold = Mathf.Clamp(totalResources, 0, ((mineType.production * thing.player.handicapFactor) / 1000));
                // The projected income is the handicapped rate capped by what remains, so an empty
                // mine adds 0.
                thing.player.nextTurnIncome += futureGold;
                thing.lastTurnMining = handicapApplied;

                //effects
                if (thing.player == general.locallyControlledPlayer)
                {
                    manageUI.CreateFlyingLabel(currentPos.x, currentPos.y, "+" + handicapApplied.ToString(), general.manageContent.resourceTypes[0].color, FlyingLabelType.resourceBattle, manageUI.resourceLabelDuration, 1.0f);
                    Instantiate(gainGoldEffect, transform.position, Quaternion.identity, general.generateMap.thingsGroup.transform);
                }

                // A mine with resources left stops after one payer. An empty mine is taken out of
                // the match and destroyed.
                if (totalResources > 0)
                {
                    break;
                }
                Remove();
                break;
            }
        }
    }

    void Update()
    {
        // Does nothing while paused or before Init has set manageUI.
        if(manageMatch.isPaused > 0 || manageUI == null)
        {
            return;    
        }

        // The tooltip shows only when the mouse is over the mine and no menu, UI element or thing
        // is under the cursor.
        if (mouseOverChecker.GetMouseOverStatus() > 0 && manageUI.AnyInGameMenuOrWorldMenuIsOpen() <= 0 && general.graphicRaycastManager.AnythingIsUnderRayForBattleView() <= 0 && manageUI.GetThingsUnderMouse().Count <= 0)
        {
            // The displayed gain uses the local player's handicap, not that of whoever mines it.
            int resourceGain = (mineType.production * general.locallyControlledPlayer.handicapFactor) / 1000;
            string txt =localizationManager.RTags2(localizationManager.dictionary["stats_mine_gold_description"], mineType.name, resourceGain.ToString() ?? "");
            if (general.gameMode.hasOverWorld > 0)
            {
                txt += " (" + localizationManager.RTags1(localizationManager.dictionary["stats_mine_gold_remaining"], totalResources.ToString() ?? "") + ")";
            }
            manageUI.ShowToolTipFromWorldPoint(currentPos.x, currentPos.y, txt);
        }
        //tutorial stuff
        if(general.gameMode.hasOverWorld > 0 && manageMatch.winIfMineAllMines > 0)
        {
            // In overworld games where the player must take every mine, the highlight stays on
            // until a thing sits on the mine whose owner has a positive diplomacy entry for the
            // local player.
            var thingOnTop = GetThingOnTop();
            if(manageMatch.ThingNotNull(thingOnTop) > 0 && thingOnTop.player.diplomacy[general.locallyControlledPlayer.id] > 0)
            {
                tutorialHighLight.SetActive(false);
            }

            else
            {
                tutorialHighLight.SetActive(true);
            }
        }
        else if(general.tutorialManager.tutorialEnabled > 0 && general.tutorialManager.activeTip == TutorialTipID.moveOnMines) 
        {
            // Otherwise the highlight shows only while the tutorial's move-on-mines tip is active.
            tutorialHighLight.SetActive(true);
        }
        else
        {
            tutorialHighLight.SetActive(false);
        }
        
    }

    public void Remove()
    {
        // Leaves manageMatch.mines before being destroyed, so later loops over the mine list do
        // not reach it.
        manageMatch.mines.Remove(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// If another mine lies within 100 units of the given cell, searches squares of growing radius
    /// around it and moves to the first free cell. If no cell is free, the mine stays where it is.
    /// </summary>
    void JumpToUnReservedGridPos(V2Int aroundGridPos)
    {
        if (manageMatch.MineExistsAtPos(V2Int.ATimesIntB(aroundGridPos, 1000), 100, this) <= 0)
        {
            return;
        }

        V2Int gridPos2 = new V2Int(0, 0);

        // Radius 0 rechecks the start cell, and each larger square rechecks its inner cells too.
        // Cells are tried by x offset first, then by y offset.
        for (int iRadius = 0; iRadius < manageMovement.mapSizeGrids; iRadius++)
        {
            for (var i = -iRadius; i <= iRadius; ++i)
            {
                for (var j = -iRadius; j <= iRadius; ++j)
                {
                    gridPos2.x = (aroundGridPos.x + i);
                    gridPos2.y = (aroundGridPos.y + j);

                    // Skips cells outside the map and also the last row and column, index
                    // mapSizeGrids - 1.
                    if (gridPos2.x >= 0 && gridPos2.x < (manageMovement.mapSizeGrids - 1) && gridPos2.y >= 0 && gridPos2.y < (manageMovement.mapSizeGrids - 1))
                    {
                        if (manageMatch.MineExistsAtPos(V2Int.ATimesIntB(gridPos2, 1000), 100, this) <= 0)
                        {
                            SetCurrentPos(gridPos2.x * 1000, gridPos2.y * 1000);
                            gridPos = general.CalcGridPos(currentPos);
                            return;
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Returns the first live battle thing whose currentMine is this mine, or null if there is
    /// none.
    /// </summary>
    public Thing GetThingOnTop()
    {
        foreach (Thing thing in manageMatch.battleThings)
        {
            if(manageMatch.ThingNotNull(thing) > 0)
            {
                if(thing.currentMine == this)
                {
                    return thing;
                }
            }
        }

        return null;
    }
}
