using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// This class handles almost everything about UI
/// </summary>
/// 
public partial class ManageUI : MonoBehaviour
{
    //creates a flying label, the label will be moving up and getting smaller until vanishing
    public FlyingLabel CreateFlyingLabel(int xx, int yy, string str, Color tcolor, FlyingLabelType flyingLabelType, float overWriteDuration = -1.0f, float fontSizeScale = 1.0f) // overwrite duration disabled if negative
    {
        // Only damage labels replace their predecessors. All other types accumulate in
        // flyingLabels until cleared or removed by the label itself.
        if (flyingLabelType == FlyingLabelType.damage)
        {
            ClearFlyingLabelsOfType(flyingLabelType); //remove old damage flying messages - to prevent stacking too many
        }


        flyingLabelsCreated++;
        // Random.Range with ints excludes the upper bound. So randomX lies in -250..249 and
        // randomY in 100..449 before any sign flip.
        int randomX = UnityEngine.Random.Range(-250, 250);
        int randomY = UnityEngine.Random.Range(100, 450);

        // Labels alternate above and below the point, odd counts up and even counts down. Two
        // labels made in a row therefore do not overlap even if their random offsets are close.
        if (flyingLabelsCreated % 2 == 0) // up or down
        {
            randomY = -randomY;
        }

        // Offsets are in thousandths of a world unit, then divided by 1000. For example xx=2000,
        // randomX=250 gives x = 2.25. The y term is also scaled by general.angleY / 1000, so an
        // angleY of 1000 leaves it unchanged.
        Vector3 flyingLabelWorldPos = new Vector3(
            (xx + randomX) / 1000.0f,
            ((yy + randomY) / 1000.0f) * general.angleY / 1000.0f,
            0);

        GameObject g;
        if(flyingLabelType == FlyingLabelType.resourceBattle) // special case with icon
        {
            g = Instantiate(prefFlyingLabelWithIcon, flyingLabelsGroup.transform);
        }
        else
        {
            g = Instantiate(prefFlyingLabel, flyingLabelsGroup.transform);
        }

        g.transform.localPosition = flyingLabelWorldPos;
        FlyingLabel f = g.GetComponent<FlyingLabel>();
        f.Init(str, tcolor, flyingLabelType, overWriteDuration, fontSizeScale);
        flyingLabels.Add(f);

        return f;

    }

    public void ClearFlyingLabelsOfType(FlyingLabelType flyingLabelType)
    {
        // This iterates backwards so that RemoveAt(i) does not shift indexes still to be visited.
        // Null entries are left in the list rather than pruned.
        for (int i = flyingLabels.Count - 1; i >= 0; i--)
        {
            FlyingLabel f = flyingLabels[i];

            if (f != null && f.flyingLabelType == flyingLabelType)
            {
                f.Remove();
                flyingLabels.RemoveAt(i);
            }
        }
    }


    public List<Thing> GetThingsUnderMouse() // there will also be things in mouseover history  that are not under mouse cursor but will show hover anyway
    {
        //return previously updated list from time this same update frame instead of duplicate calculating same thing
        if (thingsUnderMouseIsRefreshedThisUpdate == 1)
        {
            return lastThingsUnderMouse;
        }

        // The shared list is cleared and refilled in place. Callers holding the returned reference
        // see it change on the next refresh.
        lastThingsUnderMouse.Clear();
        thingsUnderMouseIsRefreshedThisUpdate = 1;

        if (currentCircle != null) // testing if the player is not just looking at the main menu screen etc
        {
            //add things to list if they have the mousecursor above them
            foreach (Thing t in currentCircle.things)
            {
                if (ThingIsUnderMouse(t) > 0)
                {
                    lastThingsUnderMouse.Add(t);
                }
            }
            //then sort the list to have highest positioned thing first because that is the one the player normally wants most of the time
            lastThingsUnderMouse.Sort(delegate (Thing t1, Thing t2) { return t2.transform.position.y.CompareTo(t1.transform.position.y); });
            localPlayerThingsUnderMouse = new List<Thing>(GetLocalPlayerThingsFromListOfThings(lastThingsUnderMouse));
            UpdateCursorWithThingsUnderMouse();
            return lastThingsUnderMouse;
        }
        else // if playing in a world map or in main menu ...
        {
            if (manageMatch.circles.Count > 0) // testing if there is even a Circle object created
            {
                //check whether each thing is close enough to the mouse cursor (within a given radius)
                foreach (Thing t in manageMatch.circles[0].things)
                {
                    // Without a battle circle, hit testing falls back to a plain distance check. A
                    // thing counts if it is within 500 position units of the mouse world position,
                    // regardless of its visual shape.
                    if (V2Int.Distance(t.currentPos, currentMouseWorldPos) < 500)
                    {
                        lastThingsUnderMouse.Add(t);
                    }
                }
                localPlayerThingsUnderMouse = new List<Thing>(GetLocalPlayerThingsFromListOfThings(lastThingsUnderMouse));
                UpdateCursorWithThingsUnderMouse();
                return lastThingsUnderMouse;
            }
            else
            {
                Debug.LogError("Circles count <= 0");
                // Callers must handle null here. ShowHideHoverOfThingUnderMouse reads .Count
                // directly and only avoids this path through its mapGenerationDone guard.
                return null;
            }
        }

    }

    // is the mouse cursor above a thing at this moment?
    int ThingIsUnderMouse(Thing t) //this function runs very often, also without any player interaction
    {
        //visually detected
        if (t.mouseOverChecker.GetMouseOverStatus() > 0)
        {
            return 1;
        }


        return 0;
    }

    /// <summary>
    /// Despite the name, no ownership filter is applied. The only test is manageMatch.ThingNotNull,
    /// and a null input gives null.
    /// </summary>
    private List<Thing> GetLocalPlayerThingsFromListOfThings(List<Thing> tthings) // keeps only the things that are not null
    {
        if (tthings == null)
        {
            return null;
        }

        List<Thing> things = new List<Thing>();

        foreach (Thing t in tthings)
        {
            if (manageMatch.ThingNotNull(t) > 0)
            {
                things.Add(t);
            }
        }

        return things;
    }

    //checks whether a specific thing is clicked
    public int ThingIsClicked(Thing myThing, KeyCode mouseButton, int onlyLocalPlayerThings = 0)
    {
        // GetKeyDown is true only in the frame the button goes down. Holding the button never
        // counts as a click.
        if (!Input.GetKeyDown(mouseButton))
        {
            return 0;
        }

        // This refreshes or reuses the per-frame lists, so the two loops below compare against
        // this frame's hit results.
        GetThingsUnderMouse();
        if (onlyLocalPlayerThings > 0)
        {
            foreach (Thing t in localPlayerThingsUnderMouse)
            {
                if (t == myThing)
                {
                    return 1;
                }
            }
        }
        else
        {
            foreach (Thing t in lastThingsUnderMouse)
            {
                if (t == myThing)
                {
                    return 1;
                }
            }
        }

        return 0;
    }

    //this is called from getthingsundermose because that is often updated. may not catch all changes
    private void UpdateCursorWithThingsUnderMouse()
    {
        // With nothing under the mouse the cursor is left untouched. The cursor therefore keeps
        // whatever it last showed until something is hovered again.
        if (lastThingsUnderMouse != null && lastThingsUnderMouse.Count > 0)
        {
            int cursorOverThingToAttackExists = 0;
            int cursorShouldBeAttack = 0;
            foreach (Thing t in lastThingsUnderMouse)
            {
                if (manageMatch.ThingNotNull(t) > 0 && t.CanBeFoughtByPlayer(general.locallyControlledPlayer) > 0)
                {
                    cursorOverThingToAttackExists = 1;
                    break;
                }
            }
            // Finding any fightable thing is not enough. The first locally selected thing must
            // also belong to the local player and have canAttack > 0 before the attack cursor is
            // shown.
            if (cursorOverThingToAttackExists > 0) // can be attacked in general but not necessarily by the specific tool field thing. its unit gets tested in next if statement
            {
                Thing firstSelectedThing = manageSelection.GetFirstLocallySelectedThing();
                if (manageMatch.ThingNotNull(firstSelectedThing) > 0 && firstSelectedThing.player == general.locallyControlledPlayer && firstSelectedThing.thingType.canAttack > 0)
                    cursorShouldBeAttack = 1;
            }
            if (cursorShouldBeAttack > 0 && cursorOverThingToAttackExists > 0) // both conditions need apply to show attack cursor
            {
                manageCursors.SetCursorAttack();
            }
            else // rules do not apply to show attack cursor = than show default cursor
            {
                // The cursor is only reset when cursorType is 0. Any other cursor type set
                // elsewhere is kept.
                if (manageCursors.cursorType == 0) // dont reset cursor when the selected thing is a builder
                {
                    manageCursors.SetCursorDefault();
                }
            }
        }
    }

    //this is used for position calculation when something with variable length string wants to be in the middle of the text
    private int GetNumberOfLineEndings(string str)
    {
        // This counts lines rather than line endings: "a\nb" gives 2 and an empty string gives 1.
        return str.Split('\n').Length;
    }

    public void ShowHideInGameOverLay() //minus inGameOverLayTimer
    {
        // net.dTime is treated as milliseconds here, matching the ms timers set in
        // ShowInGameOverlay. For example, the saved overlay's 800 lasts 0.8 s.
        inGameOverLayTimer -= net.dTime;

        if (inGameOverLayTimer < 0)
        {
            //hide
            inGameOverlay.SetActive(false);
        }
    }

    public void ShowInGameOverlay(InGameOverLay newOverlay)
    {
        activeInGameOverlay = newOverlay;
        string overlayText = "";
        // The 1000 ms default applies to any overlay value not listed in the switch. Such an
        // overlay shows an empty text.
        int timer = 1000;

        switch (activeInGameOverlay)
        {
            case InGameOverLay.savedOverlay:
                overlayText = dict["other_saved"] + "!";
                timer = 800;
                break;
            case InGameOverLay.loadingOverlay:
                overlayText = dict["other_loading"] + "...";
                timer = 500;
                break;
            case InGameOverLay.pauseOverlay:
                // The pause overlay gets 5000 ms, longer than the pause should last. It is
                // expected to be hidden through HideInGameOverlay rather than by expiry.
                timer = 5000; //5 seconds is longer than the pause should last, but we are hiding manually
                overlayText = dict["menus_pause"];

                break;
            case InGameOverLay.recoveringFromDesyncOverlay:
                overlayText = dict["other_recovering_from_desync"] + "...";
                timer = 500;
                break;
        }

        inGameOverlay.SetActive(true);
        inGameOverLayTimer = timer;
        inGameOverlayText.text = overlayText;
        UpdateInGameOverlayTextWithTimers();
    }

    public void UpdateInGameOverlayTextWithTimers()
    {
        if (activeInGameOverlay == InGameOverLay.pauseOverlay)
        {
            if (AutoQuitAppliesInThisGame() > 0)
            {
                string toolTip = dict["menus_pause"];

                //always show self countown - because that is the desired app behaviour
                toolTip += "\n" + localizationManager.RTags1(dict["server_auto_quitting_in"], GetTimeString(Mathf.Max(0, (int)(autoQuitTimer * 1000.0f)))); // as ms

                inGameOverlayText.text = toolTip;

            }
        }
    }

    public void HideInGameOverlay()
    {
        //hide
        inGameOverlay.SetActive(false);
        // Setting the timer to -1 keeps ShowHideInGameOverLay from reactivating anything. That
        // method only hides the overlay once the timer is below zero.
        inGameOverLayTimer = -1;
    }

    //returns whether something was clicked - currently used for preventing clicks on buttons to also glbally cancel selection
    public int ClickedOnAButtonOrUI()
    {
        // Any active object tagged "Button" under the mouse counts as a click on UI. The hit test
        // uses the object's own rect in local space.
        foreach (GameObject g in new List<GameObject>(GameObject.FindGameObjectsWithTag("Button"))) //keep second list instance. iterating over gameobject array while also modifying it creates problems
        {
            if (g.GetComponent<RectTransform>().rect.Contains(g.transform.InverseTransformPoint(Input.mousePosition)))
            {
                return 1;
            }
        }

        // These two panels are tested explicitly, since their area is not covered by tagged
        // buttons. Inactive panels are skipped inside the helper.
        if (ClickedInsideGameObjectWithRectTransform(mutePlayersMenu) > 0 || ClickedInsideGameObjectWithRectTransform(sendResourcesPanel) > 0)
        {
            return 1;
        }
        return 0;
    }

    private int ClickedInsideGameObjectWithRectTransform(GameObject g)
    {
        if (g.activeSelf)
        {
            RectTransform rc = g.GetComponent<RectTransform>();
            if (rc.rect.Contains(rc.transform.InverseTransformPoint(Input.mousePosition)))
                return 1;
        }

        return 0;
    }

    private void UpdateMovingHere()
    {
        // movingHereDelay is in seconds while dTime is in ms, hence the division by 1000.
        movingHereDelay = movingHereDelay - (net.dTime / 1000.0f); //in seconds
        // The scale stays at 1 until the last half second, then shrinks linearly to 0. For
        // example, 0.25 s left gives a scale of 0.5.
        float n = Mathf.Min(1.0f, 2 * movingHereDelay);
        movingHereObject.transform.localScale = new Vector3(n, n, n);
        if (movingHereDelay <= 0)
        {
            //hide
            movingHereObject.SetActive(false);
        }
    }

    public void ApplyHintArrow(GameObject tgameobject)
    {

        //creating arrow and referencing it:
        GameObject arrow = (GameObject)Instantiate(prefHintArrow, Vector3.zero, Quaternion.identity);
        arrow.transform.SetParent(tgameobject.transform);
        arrow.transform.localPosition = Vector3.zero;
        // Translate moves in the arrow's own space after parenting. This places it 280 units below
        // the target's origin.
        arrow.transform.Translate(new Vector3(0, -280, 0));
        arrow.transform.localScale = new Vector3(hintArrowScaleScreen, hintArrowScaleScreen, hintArrowScaleScreen);
        arrow.transform.rotation = Quaternion.identity; //0,0,0,0

        // The arrows are tracked here so RemoveAllHintArrows can destroy every one. The list is
        // cleared only after all destroys have been issued.
        hintArrowObjects.Add(arrow); //save for removal later

    }

    public void RemoveAllHintArrows()
    {
        for (int i = hintArrowObjects.Count - 1; i >= 0; i--)
        {
            Destroy(hintArrowObjects[i]);
        }
        hintArrowObjects.Clear();
    }

    // requires a local sum of prices of everything needed like. a list: prices is: [0] = 5, [1] = 15, etc
    public int HasResourcesForThisAction(List<int> prices, Player tplayer, int priceFactor = 1000, int ignoreLocallySpentResource = 0)
    {
        //testing if has enough resources for this action
        for (int k = 0; k < manageContent.resourceTypes.Count; k++)
        {
            // priceFactor is in thousandths, so 1000 means full price. For example, a price of 15
            // with factor 500 needs 7 in integer division. prices and resources must have at least
            // as many entries as resourceTypes.
            if (tplayer.resources[k] - (ignoreLocallySpentResource <= 0 && tplayer == general.locallyControlledPlayer ? GetLocallySpentResourceAmount(k) : 0) < prices[k] * priceFactor / 1000)
            {
                return 0;
            }
        }
        return 1;
    }

    private void ShowHideHoverOfThingUnderMouse()
    {
        if (manageMatch.isPaused > 0)
        {
            //dont show hovering if paused
            return;
        }

        if (general.mapGenerationDone <= 0)
        {
            //dont show hovering if map generation is not done yet, to avoid nulls in calls
            return; // in some cases (like when the game is hosted over a LAN ip), a hovering thing may be found before there is an actual Circle created.
        }

        List<Thing> things = GetThingsUnderMouse();
        if (things.Count > 0)
        {
            for (int i = 0; i < things.Count; i++)
            {
                // testing if in the same time has already hloated on top of an enemy/else. then this redundant hover pointer should be removed later. dirty fix

                if (things[i].hasBeenDestroyed <= 0)
                {

                    things[i].hoverStatus = 1;

                    // remove hovering from things that already had a pointer there
                    for (int h = 0; h < hoveringHistory.Count; h++)
                    {
                        if (manageMatch.ThingNotNull(hoveringHistory[h]) > 0 && hoveringHistory[h] != things[i])
                        {
                            hoveringHistory[h].hoverStatus = 0;
                        }
                    }

                    // After this, hoveringHistory holds just the currently hovered thing.
                    hoveringHistory.Clear();
                    hoveringHistory.Add(things[i]);


                    // Only the first non-destroyed thing, the highest one after the sort, gets
                    // hover. Every other history entry loses hover before it is replaced.
                    return; //instead of applying to all. we should apply first found only! - enemies are put first and show easier actions.
                }
            }
        }
        else
        {
            //remove hover from all. no responsibility to find the reason for hovering empty becomes now. this is slightly slower but the standard case of empty is faster before this is enough.
            //this removes old visible hovering arrow pointers when you have moved away from them. potentially will also later on fix that hovering may be shallowly shown after killing a hover thing.
            for (int i = 0; i < hoveringHistory.Count; i++)
            {
                if (manageMatch.ThingNotNull(hoveringHistory[i]) > 0)
                {
                    hoveringHistory[i].hoverStatus = 0;
                }
            }
        }

    }

    public void UpdateResourceShowing()
    {
        if (general.locallyControlledPlayer != null && general.locallyControlledPlayer.resources.Count > 0)
        {
            int amount_;
            // In direct battles the shown gold is clamped at 0. With an overworld it may go
            // negative after locally spent amounts are subtracted.
            amount_ = Mathf.Max(0, general.locallyControlledPlayer.resources[0] - GetLocallySpentResourceAmount(0));
            if (general.gameMode.hasOverWorld > 0)
            {
                amount_ = general.locallyControlledPlayer.resources[0] - GetLocallySpentResourceAmount(0);
            }

            goldText.text = amount_.ToString();
            goldTextShadow.text = goldText.text;
            
            string roundString = net.currentLockStepId.ToString();
            // The "current / limit" form, for example "12 / 40", appears only in overworld games
            // that have a turn limit.
            if(general.selectedAIDifficulty.battleTurnLimit > 0 && general.gameMode.hasOverWorld > 0)
            {
                roundString += " / " + general.selectedAIDifficulty.battleTurnLimit;
            }
            roundText.text = roundString;
            roundTextShadow.text = roundText.text;
        }
    }

    public void ActivateRaceAndShowDescription(Race r)
    {
        if (r == null)
        {
            Debug.LogWarning("Trying to activate race null");
            return; // happens every time a player hovers a faction avatar because race has not been created yet.
        }

        general.locallySelectedRace = r;

        string descriptionText = "";

        if (r.description != "")
        {
            descriptionText += r.description + "\n\n";
        }
        descriptionText += localizationManager.dictionary["stats_race_recruits_list"]+": <color=#" + colorYellowUIHex + ">" + r.GetRecruitsString() + "</color>";
        if(r.victoryCounts.wins > 0 || r.victoryCounts.losses > 0)
        {
            descriptionText += "\n" + GetVictoryCountDescription(r.victoryCounts);
        }

        raceDescriptionText.text = descriptionText;
    }

    public void UpdateRaceAvatars()
    {
        foreach (MainMenuButtons mmb in raceAvatars)
        {
            if (mmb != null && mmb.isActiveAndEnabled)
            {
                mmb.imageObjectImage.sprite = general.locallySelectedRace.sprite;
                mmb.toolTip = general.locallySelectedRace.name + " (click to change)";
            }
        }
    }

    public void SetStartMenuAndLogoActive(bool state)
    {
        startMenu.SetActive(state);
    }

    ThingType GetThingTypeFromScore(int tscore)
    {
        //score
        int baseScore = 80; // score 80 ( set in highscores should be the min required to reach rank 0. below that everything is rank 0)
        // Scores at or below 80 give rank 0. Above that, the rank is the first index i with cube
        // root of (score - 80) <= i. For example, score 88 gives cube root 2, so index 2.
        if (tscore <= baseScore)
        {
            // This early return does not update tempRankIndex, which keeps its previous value.
            return manageContent.thingTypesForRankOrder[0];
        }
        for (int i = 0; i < manageContent.thingTypesForRankOrder.Count; i++)
        {
            if (Mathf.Pow(tscore - baseScore, 1 / 3.0f) <= i) // cube root function what determines the rank also determines how long gameplay is expected to last to reach that rank
            {
                tempRankIndex = i;
                return manageContent.thingTypesForRankOrder[i];
            }
        }

        // If the score exceeds every rank, rank 0 is returned, not the last one.
        tempRankIndex = 0; //right now 0
        return manageContent.thingTypesForRankOrder[0];
    }

    public void UpdateLanguageMenu()
    {
        localizationMenu.SetActive(true);
        settingsMenu.SetActive(false);

        //remove old contents
        foreach (Transform t in localizationOptionsContent.transform)
        {
            Destroy(t.gameObject);
        }

        general.localizationManager.FindLocalizationOptions();
        int c = general.localizationManager.localizationOptions.Count;

        for (int i = 0; i < c; i++)
        {
            GameObject b = (GameObject)Instantiate(loadThisLocalizationPrefab, Vector2.zero, Quaternion.identity);
            b.transform.SetParent(localizationOptionsContent.transform, false);
            MainMenuButtons m = b.GetComponent<MainMenuButtons>();
            m.associatedFname = general.localizationManager.localizationOptions[i].fname;
            b.GetComponent<LoadThisLocalization>().Init(m.associatedFname, general.localizationManager.localizationOptions[i].name, general);

            if (m.text != null)
            {
                string btext = general.localizationManager.localizationOptions[i].name;
                m.text.text = btext;
            }
            else
            {
                Debug.LogWarning("Localization option doesnt have texts");
            }

        }

        //set size of scroll view content
        localizationOptionsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, c * 45);
    }

    public void CloseLocalizationMenu()
    {
        localizationMenu.SetActive(false);
        settingsMenu.SetActive(true);
    }

    public void ShowUnlockedMenu()
    {
        if (Application.isEditor) // warning spam
        {
            Debug.Log("ShowUnlockedMenu: recentlyunlockeditemcount: " + general.recentlyUnlockedItems.Count);
        }

        if(general.soundSetting>0)
            manageSound.PlaySoundOnScreen(manageSound.circleGetSound);

        unlockedMenu.SetActive(true);

        //remove old contents
        foreach (Transform t in unlockedItemsContent.transform)
        {
            Destroy(t.gameObject);
        }

        int count_ = general.recentlyUnlockedItems.Count;
        for (int i = 0; i < count_; i++)
        {
            GameObject unlockedItemInstance = (GameObject)Instantiate(unlockedItemPrefab, Vector2.zero, Quaternion.identity);
            unlockedItemInstance.transform.SetParent(unlockedItemsContent.transform, false);

            unlockedItemInstance.GetComponent<MainMenuButtons>().UpdateWithUnlockedItemData(general.recentlyUnlockedItems[i]);
        }
        // Recently unlocked items are consumed here, so a second call shows an empty list.
        general.recentlyUnlockedItems.Clear();

        // Each unlocked item is 182 units tall in the content height.
        unlockedItemsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, count_ * 182);

        // Toggling the parent off and on makes the layout rebuild. A scrollbar value of 1 then
        // starts the view at the top.
        unlockedItemsContent.transform.parent.gameObject.SetActive(false);
        unlockedItemsContent.transform.parent.gameObject.SetActive(true);
        UnLockedItemsScrollbar.value = 1.0f;
    }

    private void HideBattleUI()
    {
        battleUITemporarilyHidden = 1;
        // A zero x scale hides the UI without deactivating it, so its state and references stay
        // alive.
        inGameUI.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f); //can be restored with 1.-x values as is used now anyway
    }
    public void ShowBattleUI()
    {
        battleUITemporarilyHidden = 0;
        inGameUI.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The last argument forces a rebuild of the buttons group, since the inspected thing may
        // have changed while the UI was hidden.
        SwitchToButtonsGroup(activeButtonsGroup, activeButtonsGroupOwner, 1); // forcing because something may have changed the inspected thing (eg. world camera abilities)
    }
    private void HideWorldUI()
    {
        worldUITemporarilyHidden = 1;
        general.worldUI.worldUIObject.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f); //can be restored with 1.-x values as is used now anyway
        general.worldUI.topLeftWorldPanel.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

        //destroy circle badges so they dont stick around
        foreach (WorldCircle w in worldManager.worldCircles)
        {
            if (w != null && w.discovered > 0)
            {
                w.RefreshCircleBadgeContentDontCreateNew(); //this destroys without recreating
            }
        }
    }
    public void ShowWorldUI()
    {
        worldUITemporarilyHidden = 0;
        general.worldUI.worldUIObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f); //can be restored with 1.-x values as is used now anyway
        general.worldUI.topLeftWorldPanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        //recreate circle badges so they reappear
        foreach (WorldCircle w in worldManager.worldCircles)
        {
            if (w != null && w.discovered > 0)
            {
                w.ReCreateCircleBadge();
            }
        }
    }

    // normal localization updating is done by refreshui. this function exists because refreshui updates are presently disabled during games and missing languages can appear in mid-game which should at least be visible after game is finished. sometimes this function is also called manually because its too expensive to leave running all the time
    public void RefreshLocalizationSensitiveUI()
    {
        // The components are copied into new lists before iterating, and null entries are skipped.
        foreach (ToolTipShower ts in new List<ToolTipShower>(canvas.transform.GetComponentsInChildren<ToolTipShower>())) //recreating lists this way should avoid some null reference errors that may come from iterating over a list while also using coroutines
        {
            if (ts != null)
                ts.UpdateFromDictionary();
        }
        foreach (LocalizedText lt in new List<LocalizedText>(canvas.transform.GetComponentsInChildren<LocalizedText>())) //new list fixes nulls
        {
            if (lt != null)
                lt.UpdateFromDictionary();
        }

        general.steamManager.UpdateLeaderBoardNamesAndDropDownWithLocalizations();

        // Toggling this button refreshes its localized text, but only when it is already visible.
        if (createUserReportInMenuButton.activeSelf) // weird hack. sometimes gets the wrong localization on start from dict otherwise
        {
            createUserReportInMenuButton.SetActive(false);
            createUserReportInMenuButton.SetActive(true);
        }

        manageLobbyLines.UpdateWithLocalization();

        difficultyNameAtGameStart = general.selectedAIDifficulty.name;

        if (messageToDeveloperText)
            messageToDeveloperText.text = localizationManager.dictionary["menus_message_to_developer"];



    }

    // used for showing instant unlock and lock buttons if the debug version has that enabled.
    public void ShowHideLockUnlockOptions(GameObject parentObject)
    {
        // Find throws if the child "LockUnlockOptions" is missing, since .gameObject is read on a
        // null result.
        GameObject lockUnlockOptionsObject = parentObject.transform.Find("LockUnlockOptions").gameObject;

        if (general.debugModeCE > 0)
        {
            lockUnlockOptionsObject.SetActive(true);
        }
        else
        {
            lockUnlockOptionsObject.SetActive(false);
        }
    }

    public void PlayIntroVideo()
    {
        Debug.Log("Intro video not implemented");
    }

    public int AttackMoveKeyForLeftClickIsPressed()
    {
        // Either Control or Alt key on either side counts as the attack-move modifier.
        return (Input.GetKey(KeyCode.LeftControl) ||
                    Input.GetKey(KeyCode.RightControl) ||
                    Input.GetKey(KeyCode.LeftAlt) ||
                    Input.GetKey(KeyCode.RightAlt))
                    ? 1		//an early definition of attack move. this returns true in those cases
                    : 0;
    }

    public void RefreshSizeButtonsActivity()
    {
        List<GameObject> sizeButtons = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapSizeOption"));
        foreach (GameObject g in sizeButtons)
        {
            g.GetComponent<MainMenuButtons>().RefreshThisSizeButtonsActivity();
        }
    }
    public void RefreshUIScaleButtonsActivity()
    {
        List<GameObject> UIScaleButtons = new List<GameObject>(GameObject.FindGameObjectsWithTag("UIScaleOption"));
        foreach (GameObject g in UIScaleButtons)
        {
            g.GetComponent<MainMenuButtons>().RefreshThisUIScaleButtonsActivity();
        }
    }

    public void RefreshAiDifficultyButtonsActivity()
    {
        List<GameObject> difficultyButtons = new List<GameObject>(GameObject.FindGameObjectsWithTag("AiDifficultyOption"));
        foreach (GameObject g in difficultyButtons)
        {
            g.GetComponent<ChooseThisAIDifficulty>().RefreshSelection();
        }
    }

    public void RefreshAiNumberButtonsActivity()
    {
        List<GameObject> aiNumberButtons = new List<GameObject>(GameObject.FindGameObjectsWithTag("AiNumberOption"));
        foreach (GameObject g in aiNumberButtons)
        {
            g.GetComponent<MainMenuButtons>().RefreshThisAINumberOptionActivity();
        }
    }

    private GameObject InstantiateMainMenuButtonAndSetInteractability(GameObject pref)
    {
        // The prefab itself is changed temporarily, so the instance copies the computed
        // interactability. The prefab's original state is restored right after instantiating.
        bool oldInt = pref.GetComponent<Button>().interactable;
        MainMenuButtons mmb = pref.GetComponent<MainMenuButtons>();
        
        //the following allows potential getting of net basic references to avoid nulls in the following if-check
        if(mmb.net == null)
        {
            mmb.GetBasicReferences();
        }

        if (mmb.GetInteractability(mmb.onePlayerGamesOnly, mmb.serverOnlyInteraction, mmb.disableDuringGameStart, mmb.isPlayerSlotOptionForLocalPlayer) > 0)
        {
            mmb.SetAllElementsInteractability(true);
        }
        else
        {
            mmb.SetAllElementsInteractability(false);
        }
        GameObject g = (GameObject)Instantiate(pref, Vector2.zero, Quaternion.identity);
        mmb.SetAllElementsInteractability(oldInt);


        return g;
    }

    public void RefreshMapSizeOptions(GameObject container, int needsReset = 1)
    {

        //dont show map size in direct battle mode
        if (general.gameMode.hasOverWorld <= 0)
        {
            container.SetActive(false);
            mapSizeTitleWorld.SetActive(false);
            return;
        }
        else
        {
            container.SetActive(true);
            mapSizeTitleWorld.SetActive(true);
        }

        if (needsReset > 0)
        {
            // Note that container is already used above this null check.
            if (container != null)
            {
                foreach (Transform t in container.transform)
                {
                    Destroy(t.gameObject);
                }
            }

            for (int i = 0; i < manageContent.mapSizes.Count; i++)
            {
                GameObject c = InstantiateMainMenuButtonAndSetInteractability(mapSizeButtonPref);
                c.transform.SetParent(container.transform);
                MainMenuButtons m = c.GetComponent<MainMenuButtons>();

                m.nr = i;
                m.RefreshMapSizeButton();
            }
        }

        RefreshSizeButtonsActivity();

    }

    public void RefreshAIDifficultyOptions(GameObject container, int needReset)
    {
        if (needReset > 0)
        {
            // The old buttons are only cleared when aiDifficultyButtons is set. Otherwise new
            // buttons are appended to the old ones.
            if (aiDifficultyButtons != null)
            {
                foreach (Transform t in container.transform)
                {
                    Destroy(t.gameObject);
                }
            }

            for (int i = 0; i < manageContent.aiDifficultyLevels.Count; i++)
            {
                AIDifficultyLevel ai = manageContent.aiDifficultyLevels[i];

                // Each button is first parented to aiDifficultyButtons and then moved to
                // container.
                GameObject b = Instantiate(aiDifficultyButtonPref, aiDifficultyButtons.transform);
                b.transform.SetParent(container.transform);

                b.GetComponent<ChooseThisAIDifficulty>().Init(ai, general);

            }
        }

        RefreshAiDifficultyButtonsActivity();

    }

    //shows or hides from interaction depending on player type
    public void UpdateResolutionDropdownOptionsAndInteractability()
    {
        if (manageResolutions == null)
        {
            return;
        }

        // The resolution list is only shown in windowed mode. In fullscreen both the dropdown and
        // its label are hidden.
        if (general.fullScreenSetting <= 0)
        {
            resolutionDropDownObject.SetActive(true);
            resolutionDropDownLabelObject.SetActive(true);

            if (resolutionDropdown)
            {
                MainMenuButtons mmb = resolutionDropdown.GetComponent<MainMenuButtons>();

                resolutionDropdown.options.Clear();

                int cr = 0;

                //fill dropdown options
                for (int i = 0; i < manageResolutions.resolutionsV2.Count; i++)
                {
                    resolutionDropdown.options.Add(new Dropdown.OptionData(manageResolutions.resolutionsV2[i].x + "x" + manageResolutions.resolutionsV2[i].y));

                    if (Screen.width == manageResolutions.resolutionsV2[i].x &&
                        Screen.height == manageResolutions.resolutionsV2[i].y
                        )
                    {
                        // If no entry matches the current screen size, index 0 is selected.
                        cr = i;
                    }
                }

                // Toggling the dropdown's object refreshes its shown caption after the options
                // change.
                resolutionDropdown.gameObject.SetActive(false);
                resolutionDropdown.gameObject.SetActive(true);

                if (cr < resolutionDropdown.options.Count)
                {
                    resolutionDropdown.SetValueWithoutNotify(cr); // setting value directly would cause an unwanted onclick event
                }

                //interactable
                if (general.isInMainMenu > 0)
                {
                    resolutionDropdown.interactable = true;
                    if (mmb)
                    {
                        mmb.toolTip = "";
                    }
                }
                else
                {
                    // Resolution can only be changed from the main menu. During a game the
                    // dropdown is locked and its tooltip explains why.
                    resolutionDropdown.interactable = false;
                    if (mmb != null && dict != null)
                    {
                        mmb.toolTip = dict["option_disabled_during_game"];
                    }
                }
            }
        }
        else
        {
            resolutionDropDownObject.SetActive(false);
            resolutionDropDownLabelObject.SetActive(false);
        }
    }

    public void UpdateDropDownOptions(Dropdown d, List<string> newOptions, int refreshGameObject = 1)
    {
        if (d == null)
        {
            Debug2.LogError("UpdateDropDownOptions: dropdown null");
            return;
        }

        d.options.Clear();

        d.AddOptions(newOptions);

        if (refreshGameObject > 0)
        {
            // This off and on toggle refreshes what the dropdown shows. Pass 0 to skip it.
            d.gameObject.SetActive(false);
            d.gameObject.SetActive(true);
        }
    }

    public void ShowMPMatchSetup(int advertisingMessage = 0, int cleanLastGame = 1)
    {
        if (cleanLastGame > 0)
        {
            general.CleanLastGame();
        }
        general.pingManager.RemoveAllPings();

        multiStep1Menu.SetActive(true);
        startMenu.SetActive(false);
        lanConnectingMenu.SetActive(false);
        lanMenu.SetActive(false);
        connectByIPMenu.SetActive(false);
        advancedHostMenu.SetActive(false);
        confirmQuitAppMenu.SetActive(false);
        settingsMenu.SetActive(false);
        loadGameMenu.SetActive(false);
        networkStatusMenu.SetActive(false);
        creatingLanMenu.SetActive(false);


        RefreshMPSetup(1, 1);

        // The local IP is posted to chat only for a LAN host in direct battle mode. The flag is
        // then reset so the IP is posted once.
        if (lastHostedMatchWasLan > 0 && general.gameMode.hasOverWorld <= 0)
        {
            //show lan ip instead of empty chat
            manageChat.AddChatMessageLocally(dict["label_local_ip"] + ": " + nattNetworkManager.getLocalIPv4());
        }
        lastHostedMatchWasLan = 0;
    }
}
