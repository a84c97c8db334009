/*
 * Drives the overworld HUD each frame: it turns the mouse position into world coordinates, finds
 * the hovered circle, updates resource labels and shows or hides the top-left world menu buttons
 * and their notification counters. Init must run first, because Update does nothing until Init has
 * cached the sibling components. The other public methods are entry points for game flow and UI
 * buttons: they create badges and floating circle messages, open and close victory, surrender,
 * lost-life and turn-limit menus, and step back out of nested world menus. Per-game flags such as
 * victoryMessageShown and hostileAreaWarningShown make their menus appear once per game, and
 * CleanLastGame resets them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects General, ManageUI, LocalizationManager, ManageHotkeys and WorldManager components on the
/// same GameObject, because Init fetches them with GetComponent.
/// </summary>
public class WorldUI : MonoBehaviour {
    /// <summary>
    /// Areas queued for a discovery message; ShowQueuedAreaDiscoveredMessages handles only the
    /// first entry and then clears the whole list.
    /// </summary>
    public List<Area> discoveredMessagesForAreas = new List<Area>();
    /// <summary>
    /// Floating messages made by ShowCircleMessage; ClearCircleMessagesForCircle scans it from the
    /// end and calls Remove on the entries of one circle.
    /// </summary>
    public List<CircleMessage> circleMessages = new List<CircleMessage>();
    public Text debugText;
    public Text goldText;
    public ToolTipShower goldTooltip;
    public Text livesText;
    public Text dayText;
    public Text goldProductionText;
    public WorldCircle mouseWorldCircle;
    public GameObject worldUIObject;
    public GameObject topLeftWorldPanel;
    public GameObject worldInfoPanel;
    /// <summary>
    /// Stays 0 until Init finishes, and Update returns at once while it is 0.
    /// </summary>
    private int initDone = 0;
    public GameObject circleBadgePrefab;
    public Transform circleBadgesParent;
    public GameObject areaBadgePrefab;
    public Transform areaBadgesParent;
    public GameObject questGiverLocationBadgePrefab;
    public Button backToWorldButton;
    /// <summary>
    /// Latch: once the assign-tokens button has been shown, it stays visible for the rest of the
    /// game even with no tokens; CleanLastGame sets it back to 0.
    /// </summary>
    int assignTokensHasBeenVisible = 0;

    /// <summary>
    /// Mouse position in the integer world units used by circle positions; Update rebuilds it each
    /// frame from the camera position and worldVisualScale.
    /// </summary>
    public V2Int mouseWorldPos;
    public GameObject topLeftWorldButtonsObject;
    public GameObject backToWorldButtonObject;
    public GameObject marketButtonObject;
    public GameObject assignTokensButtonObject;
    public GameObject questsButtonObject;
    public GameObject livesObject;
    public GameObject tokensValueObject;
    public GameObject endTurnObject;
    public GameObject tokenNotificationobject;
    public Text tokenNotificationText;
    public GameObject questNotificationObject;
    public Text questNotificationText;
    public GameObject pointerArrowPref;
    public Transform pointerArrowsParent;
    /// <summary>
    /// Destroyed by UpdateWorldTargetPointer whenever the view is not the world view.
    /// </summary>
    private PointerArrow goalCirclePointerArrow;
    public GameObject worldWonMenu;
    /// <summary>
    /// Set by the victory menu methods so UpdateVictoryMessageCheck declares victory only once per
    /// game; reset in CleanLastGame.
    /// </summary>
    int victoryMessageShown = 0;
    int worldIntroShown = 0;
    public GameObject circlesSurrenderMenu;
    public Text circlesSurrenderText;
    public Vector2 mouseWorldPosVector2;
    public GameObject hostileAreaWarningMenu;
    /// <summary>
    /// Makes ShowHostileAreaWarning open its menu only the first time in a game.
    /// </summary>
    public int hostileAreaWarningShown = 0;
    public GameObject demoEndMenu;
    public GameObject lostLifeMenu;
    public Text lostLifeTitle;
    public Text lostLifeText;
    public GameObject lifeIconPrefab;
    public Transform lifeIconsContent;
    public GameObject victoryConditionsMenuOverworld;
    public Text victoryConditionsTextOverworld;
    public Text victoryConditionsTurnsLabelText;
    public GameObject circleToolTipObject;
    private CircleToolTip circleToolTip;
    /// <summary>
    /// Seconds left before the circle tooltip hides; equal to hideToolTipTimerOffValue while no
    /// countdown is running.
    /// </summary>
    private float hideToolTipTimer;
    /// <summary>
    /// Sentinel value (-9999) meaning the hide countdown is off.
    /// </summary>
    private float hideToolTipTimerOffValue;
    private float toolTipDuration;
    public GameObject turnLimitExceededInBattleMenu;
    public GameObject turnLimitExceededHeaderPanel;
    public GameObject leaderDiedHeaderPanel;
    public Image turnLimitExceededImage;
    public Text turnLimitExceededDescription;
    public GameObject turnLimitExceededLivesContent;
    public GameObject turnLimitExceededConfirmSurrenderMenu;
    /// <summary>
    /// Copy of the died argument from the last ShowTurnLimitExceededOrDiedOW call; above 0 means
    /// the leader died rather than the turn limit running out.
    /// </summary>
    public int lastTurnLimitMenuWasDied;

    General general;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    ManageHotkeys manageHotkeys;
    WorldManager worldManager;
    /// <summary>
    /// Must be called before any per-frame work happens; it caches the sibling components, finds
    /// the CircleToolTip and arms the tooltip timer values, then sets initDone.
    /// </summary>
    public void Init () {
        general = GetComponent<General> ();
        manageUI = GetComponent<ManageUI> ();
        localizationManager = GetComponent<LocalizationManager> ();
        manageHotkeys = GetComponent<ManageHotkeys> ();
        worldManager = GetComponent<WorldManager> ();

        if (circleToolTipObject != null) {
            
            circleToolTip = circleToolTipObject.GetComponent<CircleToolTip>();
        }
        else {
            Debug.LogError("Must have reference to CircleToolTip in scene");
        }
        // The tooltip hides 0.05 s after the last ShowCircleToolTip call, so a caller must keep
        // calling it every frame to hold it open.
        toolTipDuration = 0.05f;
        // Because hideToolTipTimer starts at 0, not at this sentinel, the first Update after Init
        // takes the hide branch once and then parks the timer here.
        hideToolTipTimerOffValue = -9999f;
        initDone = 1;
        // The demo end menu counts as an open world menu in AnyWorldMenuIsOpen, so it must start
        // inactive.
        if (demoEndMenu) {
            demoEndMenu.SetActive (false);
        }        
    }

    // Update is called once per frame
    void Update () {

        // Runs nothing before Init; the component references it needs are still null then.
        if (initDone <= 0) {
            return;
        }
        // Countdown: ShowCircleToolTip sets 0.05, and at 60 fps each frame takes about 0.0167, so
        // after about three frames the else branch hides the tooltip and turns the timer off.
        if (hideToolTipTimer != hideToolTipTimerOffValue) {
            if (hideToolTipTimer > 0f) {
                hideToolTipTimer -= Time.deltaTime;
            }
            else {
                hideToolTipTimer = hideToolTipTimerOffValue;
                HideCircleToolTip();
            }
        }


        // Camera.main projects the screen mouse into world space; z from the projection is dropped
        // by the Vector2 assignment.
        mouseWorldPosVector2 = Camera.main.ScreenToWorldPoint (Input.mousePosition);
        // Scales to integer units: with worldVisualScale 2 and a mouse x of 1.5, x becomes
        // round(1.5 * 1000 / 2) = 750.
        mouseWorldPos = new V2Int (Mathf.RoundToInt (mouseWorldPosVector2.x * 1000f / worldManager.worldVisualScale), Mathf.RoundToInt (mouseWorldPosVector2.y * 1000f / worldManager.worldVisualScale));
        // Called before the view check so the pointer arrow is removed even on frames where the
        // HUD hides and returns.
        UpdateWorldTargetPointer ();
        // Hides the HUD outside the world view, but only after app initialization; before that the
        // HUD stays as it is.
        if (general.viewID != ViewID.world && general.manageContent.appInitializationDone > 0) {
            Hide ();
            return;
        }

        // Re-shows the HUD when returning to the world view, since Hide deactivated it.
        if (!worldUIObject.activeSelf) {
            Show ();
        }

        // Everything below reads resources[0] and other data of the local player, so without a
        // player or resources the frame ends here.
        if (general.locallyControlledPlayer == null || general.locallyControlledPlayer.resources.Count <= 0) {
            return;
        }

        // Checked before menus and hover so a captured goal circle opens the victory menu on this
        // frame.
        UpdateVictoryMessageCheck ();

        UpdateWorldMenusHotkeys ();
        UpdateResourceTexts ();
        RefreshWorldMenuButtons ();
        // Hover handling and F10 only work when no world menu covers the map.
        if (AnyWorldMenuIsOpen () <= 0) {
            if (Input.GetKeyDown (KeyCode.F10)) {
                general.manageUI.ShowWorldInGameMenu ();
            }
            // Kept so the old circle's animation speed can be reset if the mouse has moved to
            // another circle or off all circles.
            WorldCircle previouslyHoveredWorldCircle = mouseWorldCircle;
            mouseWorldCircle = GetWorldCircleUnderMouse ();
            if (mouseWorldCircle != null) {
                mouseWorldCircle.ShowHoverTooltip ();
                // Circles owned by other players animate at their faster speed while hovered; own
                // circles keep their speed.
                if (mouseWorldCircle.player.id != general.locallyControlledPlayer.id) {
                    mouseWorldCircle.animationSpeed = mouseWorldCircle.animationSpeedFaster;
                }
                mouseWorldCircle.UpdateWorldThingAnimationsAndFlip ();

                // Response sounds play only with sounds loaded, no in-game or world menu open, and
                // a world thing of the local player selected.
                if (general.loadSounds > 0 && manageUI.AnyInGameMenuOrWorldMenuIsOpen () <= 0 && general.worldSelectionManager.AnyWorldThingIsSelectedForLocalPlayer () > 0) {
                    mouseWorldCircle.CheckToPlayResponseSound ();
                }
                // Resets hoverDuration on every circle except the hovered one, compared by
                // permaID.
                foreach (WorldCircle wc in worldManager.worldCircles) {
                    if (wc.permaID != mouseWorldCircle.permaID) {
                        wc.hoverDuration = 0f;                        
                    }
                }
            }
            // Also runs when nothing is hovered now, so the last hovered circle returns to speed 1
            // when the mouse leaves it.
            if (previouslyHoveredWorldCircle != null && previouslyHoveredWorldCircle != mouseWorldCircle) {
                previouslyHoveredWorldCircle.animationSpeed = 1f;
            }
        }
        // GetWorldDebugText returns an empty string unless debug mode is on, so the label is blank
        // in normal play.
        if (debugText) {
            debugText.text = GetWorldDebugText ();
        }
    }

    /// <summary>
    /// Slot 0 of resources is shown as gold: the label gets the abbreviated number and the tooltip
    /// the full value.
    /// </summary>
    void UpdateResourceTexts () {
        goldText.text = localizationManager.dictionary["resources_gold_name"] + ": " + manageUI.NumbersToKilosMegasBillionsMoreAccurate (general.locallyControlledPlayer.resources[0]);
        goldTooltip.tipText = localizationManager.dictionary["resources_gold_name"] + ": " + general.locallyControlledPlayer.resources[0].ToString();
        if (livesText) {
            livesText.text = localizationManager.dictionary["world_lives"] + ": " + general.locallyControlledPlayer.overworldLives.ToString ();
        }
        dayText.text = localizationManager.dictionary["world_day"] + ": " + general.worldTurnsManager.worldTurn.ToString ();
        if (goldProductionText) {
            // Shows the sum from GetTotalCircleProfit with a leading plus sign and no decimals.
            goldProductionText.text = localizationManager.dictionary["world_total_gold_per_battle"] + ": +" + manageUI.NumbersToKilosMegasBillionsNoDecimal (general.manageVillages.GetTotalCircleProfit ());
        }
    }

    /// <summary>
    /// Runs each frame; the top-left panel is shown when a world menu is open or any of the market,
    /// assign-tokens or quests buttons should show, and the back button can be pressed only while a
    /// menu is open.
    /// </summary>
    void RefreshWorldMenuButtons () {
        if (general.locallyControlledPlayer == null)
        {
            return;
        }
        if (AnyWorldMenuIsOpen () > 0 || MarketButtonVisible() > 0 || AssignTokensButtonVisible () > 0 || QuestsButtonVisible () > 0) {
            topLeftWorldButtonsObject.SetActive (true);
            if (AnyWorldMenuIsOpen () > 0) {
                backToWorldButton.interactable = true;
            }
            else {
                backToWorldButton.interactable = false;
            }
        }
        else {
            topLeftWorldButtonsObject.SetActive (false);
        }
        if (backToWorldButtonObject) {
            // Tooltips are rebuilt every frame, so a changed hotkey binding shows up at once.
            CreateWorldMenuTooltip (backToWorldButtonObject, "back_to_world", "tooltip_world_back_to_world");
        }

        if (marketButtonObject) {
            if (MarketButtonVisible() > 0) {
                marketButtonObject.SetActive(true);
                CreateWorldMenuTooltip (marketButtonObject, "smith", "tooltip_world_smith");
            }
            else {
                marketButtonObject.SetActive(false);
            }
        }
        if (assignTokensButtonObject) {
            if (AssignTokensButtonVisible() > 0) {
                assignTokensButtonObject.SetActive (true);
                CreateWorldMenuTooltip (assignTokensButtonObject, "equip", "tooltip_world_equip");
                // Sets the latch that AssignTokensButtonVisible reads, so the button stays visible
                // from here on.
                assignTokensHasBeenVisible = 1;
                // The badge number is the count of non-null entries in availableTokens; at 0 the
                // badge hides.
                int tokenNotifications = general.locallyControlledPlayer.availableTokens.CountNonNulls ();
                if (tokenNotifications > 0) {
                    tokenNotificationobject.SetActive (true);
                    tokenNotificationText.text = tokenNotifications.ToString ();
                }
                else {
                    tokenNotificationobject.SetActive (false);
                }
            }
            else {
                assignTokensButtonObject.SetActive (false);
            }
        }
        if (questsButtonObject) {
            if (QuestsButtonVisible() > 0) {
                questsButtonObject.SetActive (true);
                CreateWorldMenuTooltip (questsButtonObject, "quests", "tooltip_world_quests");
                // The quest badge count comes from GetNotificatioCount; at 0 the badge hides.
                int questNotifications = general.questManager.GetNotificatioCount ();
                if (questNotifications > 0) {
                    questNotificationObject.SetActive (true);
                    questNotificationText.text = questNotifications.ToString ();
                }
                else {
                    questNotificationObject.SetActive (false);
                }
            }
            else {
                questsButtonObject.SetActive (false);
            }
        }
        if (livesObject) {
            // Lives are shown only once at least one overworld battle has started.
            if (general.worldManager.battlesStarted > 0) {
                livesObject.SetActive (true);
            }
            else {
                livesObject.SetActive (false);
            }
        }
        if (tokensValueObject) {
            if (general.locallyControlledPlayer.PlayerHasAnyTokens () > 0) {
                tokensValueObject.SetActive (true);
            }
            else {
                tokensValueObject.SetActive (false);
            }
        }
        if (endTurnObject) {
            // End turn is hidden before the first battle and while the tokens, token market or
            // quest list menu is open.
            if (worldManager.battlesStarted <= 0 || general.tokenAssigningUI.tokensMenu.activeSelf || general.manageTokenMarket.tokenMarketMenu.activeSelf || general.questUI.questListMenu.activeSelf) {
                endTurnObject.SetActive (false);
            }
            else {
                endTurnObject.SetActive (true);
            }
        }
    }

    /// <summary>
    /// Builds a tooltip as the localized "menus_" + tipTextName text plus " (hotkey label: key)"
    /// when the key name is not empty; with no matching dictionary key the tooltip keeps its old
    /// text, and only the editor logs an error.
    /// </summary>
    void CreateWorldMenuTooltip(GameObject buttonObject, string hotkeyTechName, string tipTextName) {
        ToolTipShower tooltipshower = buttonObject.GetComponent<ToolTipShower> ();
        if (tooltipshower) {
            string hotkeyName = general.manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.world, hotkeyTechName).ToString ();
            if (hotkeyName != "") {
                hotkeyName = " (" + localizationManager.dictionary["hotkeys_hotkey"] + ": " + hotkeyName + ")";
            }
            string tipTextNameKey = "menus_" + tipTextName;
            if (localizationManager.dictionary.ContainsKey (tipTextNameKey)) {
                tooltipshower.tipText = localizationManager.dictionary[tipTextNameKey] + hotkeyName;
            }
            else if (Application.isEditor) {
                Debug.LogError ("No key in loc.dict: " + tipTextNameKey);
            }
        }
    }

    /// <summary>
    /// Returns 1 on the first token found, checking free tokens, then each ability's list, then
    /// each thing type's list; returns 0 when all are empty.
    /// </summary>
    int PlayerHasAnyTokens() {
        Player p = general.locallyControlledPlayer;
        if (p.availableTokens.HasAnyTokens() > 0) {
            return 1;
        }       
        foreach (Ability spell in p.abilities) {
            if (spell.tokenList.HasAnyTokens() > 0) {
                return 1;
            }
        }
        foreach (ThingType s in p.thingTypes) {
            if (s.tokenList.HasAnyTokens () > 0) {
                return 1;
            }
        }
        return 0;
    }

    void Show () {
        worldUIObject.SetActive (true);
        topLeftWorldPanel.SetActive (true);
    }

    void Hide () {
        worldUIObject.SetActive (false);
        topLeftWorldPanel.SetActive (false);
    }

    /// <summary>
    /// Divides as integers before scaling, so digits are cut, not rounded: 12345 gives 123 then
    /// 12.3; -1250 gives -12 then -1.2 since integer division truncates toward zero.
    /// </summary>
    float RoundToOneComa(int i1000) {
        return (float)(Mathf.FloorToInt((float)(i1000/100)))/10f;
    }

    public string GetWorldDebugText()
    {
        // Empty unless debug mode is on and a mouse world position exists.
        if (manageUI == null || manageUI.currentMouseOverWorldPos == null || general.debugModeCE <= 0)
        {
            return "";
        }
        string inside = "";
        if (mouseWorldCircle != null)
        {
            inside += "cid:" + mouseWorldCircle.permaID.ToString() + "\n";
            inside += "adjecents: " + mouseWorldCircle.adjecentCircles.Count.ToString() + "\n";
            inside += "aitokens of owner: " + mouseWorldCircle.aiTokenMaps[mouseWorldCircle.player.id].CountNonNullsThatFitInlist().ToString() + "\n";
            inside += "Circlestrength: " + mouseWorldCircle.circleStrength.ToString() + "\n";
            inside += "StrengthFloor (div): " + (worldManager.circleStrengthFloor / general.strengthDivider) + "\n";
            inside += mouseWorldCircle.mapName + "\n" ;
            inside += "areaID: " + mouseWorldCircle.circleInArea.area.id + "\n" ;
            inside += "c.terrain: " + mouseWorldCircle.terrainType.technicalName + "\n" ;
            if (mouseWorldCircle.battleType != null) {
                inside += "c.battletype: " + mouseWorldCircle.battleType.name + "\n" ;
            }
            if (mouseWorldCircle.player != null) {
                inside += "player: " + mouseWorldCircle.player.id + " " + mouseWorldCircle.player.name + "\n" ;
            }
        }
        // The mouse position line is always added, even when no circle is hovered.
        inside += manageUI.currentMouseOverWorldPos.ToStringCustom() + "\n";
        return inside;
    }
    
    /// <summary>
    /// Returns the first circle in worldCircles order whose position is within 500 units of the
    /// mouse, so with overlapping ranges the earlier circle wins; null when the mouse position is
    /// unknown or nothing is close.
    /// </summary>
    public WorldCircle GetWorldCircleUnderMouse () {
        if (manageUI.currentMouseOverWorldPos == null) {
            return null;
        }
        foreach (WorldCircle wc in worldManager.worldCircles) {
            if (V2Int.Distance(wc.currentPos, manageUI.currentMouseOverWorldPos) <= 500) {
                return wc;
            }
        }
        return null;
    }

    /// <summary>
    /// Resets per-game flags and destroys every child under both badge parents, which includes
    /// quest-giver badges and circle messages since those are also made under circleBadgesParent;
    /// Unity defers Destroy to the end of the frame, so looping over children while destroying them
    /// works.
    /// </summary>
    public void CleanLastGame () {
        assignTokensHasBeenVisible = 0;
        victoryMessageShown = 0;
        hostileAreaWarningShown = 0;
        foreach (Transform cb in circleBadgesParent) {
            Destroy (cb.gameObject);            
        }
        foreach (Transform cb in areaBadgesParent) {
            Destroy (cb.gameObject);            
        }
        CleanPointerArrows ();
        discoveredMessagesForAreas.Clear ();
        circleMessages.Clear();
    }

    /// <summary>
    /// Puts the badge at the world x and y of the circle's badgeLocation, used as a local position
    /// under circleBadgesParent, with z forced to 0.
    /// </summary>
    public CircleBadge CreateCircleBadge (WorldCircle c) {
        Vector3 v3 = new Vector3 (c.badgeLocation.position.x, c.badgeLocation.position.y, 0f);
        GameObject go = Instantiate (circleBadgePrefab, circleBadgesParent);
        CircleBadge cb = go.GetComponent<CircleBadge> ();
        go.transform.localPosition = v3;
        cb.Init (c);
        return cb;
    }

    /// <summary>
    /// Returns null without showing anything when the text equals the circle's last message, so
    /// repeating "+5" each frame shows it once; otherwise older messages of that circle are cleared
    /// first and the new one is placed at the circle's message anchor.
    /// </summary>
    public CircleMessage ShowCircleMessage(WorldCircle c, string str, Color color) {
        if (str == c.lastShowCircleMessage) {
            return null;
        }
        // Clearing also empties lastShowCircleMessage, and the new text is stored right after, so
        // the duplicate check applies from here on.
        ClearCircleMessagesForCircle(c);
        c.lastShowCircleMessage = str;
        Vector3 vect = new Vector3(c.circleMessagesContent.transform.position.x, c.circleMessagesContent.transform.position.y, 0f);
        GameObject go = Instantiate(c.circleMessagePref, vect, Quaternion.identity, circleBadgesParent);
        CircleMessage cm = go.GetComponent<CircleMessage>();
        cm.Init(c, str, color, general);
        circleMessages.Add(cm);
        return cm;
    }

    /// <summary>
    /// Resetting lastShowCircleMessage lets the same text be shown again after a clear; matching is
    /// by permaID.
    /// </summary>
    public void ClearCircleMessagesForCircle(WorldCircle c) {
        c.lastShowCircleMessage = "";
        for (int i = circleMessages.Count - 1; i >= 0; i--) {
            CircleMessage cm = circleMessages[i];
            if (c.permaID == cm.worldCircle.permaID) {
                cm.Remove();
            }
        }
    }

    /// <summary>
    /// Placed the same way as CreateCircleBadge and under the same parent, so CleanLastGame also
    /// removes these badges.
    /// </summary>
    public QuestGiverLocationBadge CreateQuestGiverLocationBadge (WorldCircle c) {
        Vector3 v3 = new Vector3 (c.badgeLocation.position.x, c.badgeLocation.position.y, 0f);
        GameObject go = Instantiate (questGiverLocationBadgePrefab, circleBadgesParent);
        QuestGiverLocationBadge cb = go.GetComponent<QuestGiverLocationBadge> ();
        go.transform.localPosition = v3;
        cb.Init (c);

        return cb;
    }

    /// <summary>
    /// Returns null when the area has no area object, so callers must handle a null badge.
    /// </summary>
    public AreaBadge CreateAreaBadge (Area a) {
        if (a.areaObject == null) {
            if (Application.isEditor) {
                Debug.Log ("Area object null");
            }
            return null;
        }
        Vector3 v3 = new Vector3 (a.areaObject.transform.position.x, a.areaObject.transform.position.y, 0f);
        GameObject go = Instantiate (areaBadgePrefab, areaBadgesParent);
        AreaBadge ab = go.GetComponent<AreaBadge> ();
        go.transform.localPosition = v3;
        ab.Init (a);

        return ab;
    }

    /// <summary>
    /// FindGameObjectsWithTag finds only active objects, so inactive badges are not refreshed here.
    /// </summary>
    public void Refresh () {

        List<GameObject> cBadges = new List<GameObject>(GameObject.FindGameObjectsWithTag("CircleBadge"));
        foreach (GameObject go in cBadges) {
            CircleBadge cb = go.GetComponent<CircleBadge> ();
            if (cb) {
                cb.RefreshContentAndVisibility ();
            }
        }
        List<GameObject> qBadges = new List<GameObject>(GameObject.FindGameObjectsWithTag("QuestGiverLocationBadge"));
        foreach (GameObject go in qBadges) {
            QuestGiverLocationBadge cb = go.GetComponent<QuestGiverLocationBadge> ();
            if (cb) {
                cb.Refresh ();
            }
        }
    }

    /// <summary>
    /// Closes one layer per call: nested power dialogs close first, and only when none is open do
    /// all menus close. The token reward, free tokens and start tokens menus block going back and
    /// must be finished through their own buttons.
    /// </summary>
    public void BackFromWorldMenus () {
        if (AnyWorldMenuIsOpen () <= 0) {
            return;
        }
        if (general.rewardsManager.tokenRewardMenu.activeSelf) {
            return;
        }
        if (general.managePowers.chooseTokenToUpgradeMenu.activeSelf) {
            general.managePowers.chooseTokenToUpgradeMenu.SetActive (false);
            return;
        }
        if (general.managePowers.askForSpecificTokenMenu.activeSelf) {
            general.managePowers.askForSpecificTokenMenu.SetActive (false);
            return;
        }
        if (general.managePowers.confirmSelectCircleMenu.activeSelf) {
            general.managePowers.CloseConfirmSelectCircle ();
            return;
        }
        if (general.managePowers.askFavorMenu.activeSelf) {
            general.managePowers.CloseAskFavorMenu ();
            return;
        }
        if (general.freeTokensManager.freeTokensMenu.activeSelf) {
            return;
        }
        if (general.rewardsManager.chooseStartTokensMenu.activeSelf) {
            return;
        }
        // After the full close: select the player's world thing, hide menus, show one queued area
        // message, then check quest token requests, in that order.
        worldManager.SelectMyWorldThing ();
        manageUI.HideAllMenus ();
        ShowQueuedAreaDiscoveredMessages ();
        general.questUI.CheckToAskTokensForQuestsStoppingAtFirst ();
    }

    /// <summary>
    /// Finds arrows by tag, so only active arrows are destroyed.
    /// </summary>
    private void CleanPointerArrows () {
        List<GameObject> gos = new List<GameObject>(GameObject.FindGameObjectsWithTag("PointerArrow"));
        foreach (GameObject go in gos) {
            Destroy (go);
        }
    }

    public PointerArrow CreatePointerArrow () {
        return Instantiate (pointerArrowPref, pointerArrowsParent).GetComponent<PointerArrow> ();
    }

    /// <summary>
    /// Only removes the goal arrow outside the world view.
    /// </summary>
    private void UpdateWorldTargetPointer () {
        if (general.viewID != ViewID.world) {
            if (goalCirclePointerArrow != null) {
                Destroy (goalCirclePointerArrow.gameObject);
            }
            return;
        }
    }

    void UpdateWorldMenusHotkeys () {
        // World hotkeys are ignored outside the world view or while a non-world in-game menu is
        // open.
        if (general.viewID != ViewID.world || manageUI.AnyInGameMenuBesidesWorldMenusIsOpen () > 0) {
            return;
        }
        if (AnyWorldMenuIsOpen () > 0) {
            if (Input.GetKeyDown (manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.world, "back_to_world"))) {
                BackFromWorldMenus ();
            }
        }
        // Each hotkey works only while its button would be visible, matching
        // RefreshWorldMenuButtons.
        if (MarketButtonVisible() > 0) {
            if (Input.GetKeyDown (manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.world, "smith"))) {
                general.allTokensShop.ShowAllTokensShop ();
            }
        }
        if (AssignTokensButtonVisible () > 0) {
            if (Input.GetKeyDown (manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.world, "equip"))) {
                general.tokenAssigningUI.ShowTokenAssigningMenuForLocalPlayer ();
            }
        }
        if (QuestsButtonVisible() > 0) {
            if (Input.GetKeyDown (manageHotkeys.GetHotkey (ManageHotkeys.HotkeyCategory.world, "quests"))) {
                general.questUI.ShowSelectedQuestGiver ();
            }
        }
    }

    /// <summary>
    /// Returns 1 in debug mode or while a world menu is open.
    /// </summary>
    int TopLeftButtonsVisible () { 
        if (general.debugModeCE > 0 || AnyWorldMenuIsOpen () > 0) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 if any world-level menu, dialog or full-screen tutorial tip is active; Update,
    /// RefreshWorldMenuButtons, the hotkeys and BackFromWorldMenus all gate on it.
    /// </summary>
    public int AnyWorldMenuIsOpen () {
        if (general.manageTokenMarket.tokenMarketMenu.activeSelf || general.tokenAssigningUI.tokensMenu.activeSelf || general.questUI.questListMenu.activeSelf
        || demoEndMenu.activeSelf || worldWonMenu.activeSelf || general.rewardsManager.tokenRewardMenu.activeSelf || circlesSurrenderMenu.activeSelf || hostileAreaWarningMenu.activeSelf || general.tokenopedia.tokenOpediaMenu.activeSelf || lostLifeMenu.activeSelf || general.statsManager.battleStatsMenu.active || general.questUI.askTokensToCompleteMenu.activeSelf || general.rewardsManager.chooseStartTokensMenu.activeSelf || general.questUI.questGiverGreetingMenu.activeSelf || general.questUI.reputationLossWarningMenu.activeSelf || general.managePowers.askFavorMenu.activeSelf || general.managePowers.askForSpecificTokenMenu.activeSelf || general.managePowers.confirmSelectCircleMenu.activeSelf || general.allTokensShop.allTokensShopMenu.activeSelf || general.battleLogManager.battleLogMenu.activeSelf || general.tutorialManager.AnyWorldFullScrenTipIsOpen() > 0 || general.freeTokensManager.freeTokensMenu.activeSelf) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// The market appears once battles have started, or always in debug mode.
    /// </summary>
    int MarketButtonVisible() {
        if (general.debugModeCE > 0 || worldManager.battlesStarted > 0) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Visible in debug mode, after it was once visible this game, or when the player owns any
    /// tokens.
    /// </summary>
    int AssignTokensButtonVisible () {
        if (general.debugModeCE > 0 || assignTokensHasBeenVisible > 0 || general.locallyControlledPlayer.PlayerHasAnyTokens() > 0) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Needs more than two unlocked quest givers: with three it returns 1 at the third, with two it
    /// returns 0; debug mode always shows it.
    /// </summary>
    int QuestsButtonVisible () {
        if (general.debugModeCE > 0) {
            return 1;
        }
        int qgs = 0;
        foreach (QuestGiver qg in general.questManager.questGivers) {
            if (qg.locked <= 0) {
                qgs += 1;
                if (qgs > 2) {
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Closes all menus, then selects the player's world thing.
    /// </summary>
    public void HideWorldIntro () {
        manageUI.HideAllMenus ();
        worldManager.SelectMyWorldThing ();
    }

    /// <summary>
    /// Setting victoryMessageShown stops UpdateVictoryMessageCheck from firing again while the menu
    /// is up.
    /// </summary>
    public void ShowWorldVictoryMenu () {
        manageUI.HideAllMenus ();
        worldWonMenu.SetActive (true);
        victoryMessageShown = 1;

        general.achievementManager.CheckOnOverworldGameWon();
    }

    /// <summary>
    /// Leaves the finished game by quitting the lobby and match setup after closing the menus.
    /// </summary>
    public void HideWorldVictoryMenu () {
        victoryMessageShown = 1;
        manageUI.HideAllMenus ();
        worldWonMenu.SetActive (false);
        manageUI.QuitThisLobbyAndMatchSetup ();
    }

    void UpdateVictoryMessageCheck () {
        // Victory is the local player owning the goal circle, compared by reference, and happens
        // once while victoryMessageShown is 0.
        if (victoryMessageShown <= 0 && worldManager.goalCircle != null && worldManager.goalCircle.player == general.locallyControlledPlayer) {
            DeclareOWGameVictory ();
        }
    }

    /// <summary>
    /// Order: count the victory, show the menu (which sets the once-only flag), post the score,
    /// unlock the monster hunt achievement, then unlock new content.
    /// </summary>
    public void DeclareOWGameVictory()
        {
        general.manageProgressSaving.AddVictoryCounts();
        ShowWorldVictoryMenu();

        // Posts the winning turn as the score only for difficulty id 1 or higher and from turn 1
        // on.
        if (general.selectedAIDifficulty.id >= 1 && general.worldTurnsManager.worldTurn >= 1) {
            general.steamManager.GetLeaderboardById(LeaderBoardID.sPNormalWinTurn).UpdateScore(general.worldTurnsManager.worldTurn);
            
        }
            
        if (general.selectedMonsterHuntType != null)
        {
            // Monster hunt ids 0 to 9 each map to their own achievement; other ids unlock none.
            switch (general.selectedMonsterHuntType.id)
            {
                case 0:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_0);
                    break;
                case 1:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_1);
                    break;
                case 2:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_2);
                    break;
                case 3:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_3);
                    break;
                case 4:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_4);
                    break;
                case 5:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_5);
                    break;
                case 6:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_6);
                    break;
                case 7:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_7);
                    break;
                case 8:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_8);
                    break;
                case 9:
                    general.steamGameContent.UnlockAchievement(AchievementID.WIN_MONSTER_HUNT_9);
                    break;
            }
        }

        
        general.UnLockNewContentFromGameVictory();
    }

    /// <summary>
    /// Fills the localized text with the local player's name and the number of surrendering
    /// circles.
    /// </summary>
    public void ShowCirclesOfferSurrenderedMenu() {
        circlesSurrenderMenu.SetActive(true);
        string offerString = localizationManager.RTags2 (localizationManager.dictionary["world_circles_surrender"], general.localPlayerName, worldManager.surrenderingWorldCircles.Count.ToString());
        circlesSurrenderText.text = offerString;
    }

    /// <summary>
    /// Gold: the battle-value amount plus bounty, scaled by handicapFactor per 1000 with integer
    /// division; 400 + 100 = 500 stays 500 at factor 1000 and becomes 400 at factor 800.
    /// </summary>
    public void AcceptCirclesSurrender() {
        circlesSurrenderMenu.SetActive(false);
        int gold = general.rewardsManager.CalcGoldAmountFromBattleValue(worldManager.surrenderersCombinedValue);
        gold += worldManager.surrenderersCombinedCreatureBounty;
        gold = gold * general.locallyControlledPlayer.handicapFactor / 1000;
        long tokenValue = general.rewardsManager.CalcTokenValueFromBattleValue(worldManager.surrenderersCombinedValue);
        
        List<Token> surrenderTokens = new List<Token>();
        foreach (WorldCircle wc in worldManager.surrenderingWorldCircles) {
            
            // Only circles of non-human players give up their tokens and ownership; the reward
            // below still counts every surrendering circle.
            if (wc.player.isHumanPlayer <= 0) {
                // Reward tokens are collected before DeleteAllTokens empties the list a few lines
                // down.
                foreach (Token t in wc.rewardTokenList.tokens) {
                    if (t != null) {
                        surrenderTokens.Add(t);
                    }
                }
                wc.DestroyAllThingsOf(wc.player);
                // Queues the old owner for a strength refresh and runs it before ownership passes
                // to the local player.
                wc.needsTorefreshStrengthOfPlayers.Add(wc.player);
                wc.RefreshStrengthOfQuedPlayers();
                wc.RefreshCircleBadgeContentDontCreateNew();
                wc.circleSurrenderedObject.SetActive(true);
                wc.rewardTokenList.DeleteAllTokens(1);
                wc.ReCreateRewardTokenVisuals();
                wc.ChangeOwnerTo(general.locallyControlledPlayer);
                wc.RefreshCircleBadgeContentDontCreateNew();
            }
        }
        // Capacity equals the number of collected tokens, so every one fits.
        TokenList surrenderTList = new TokenList("surrender", surrenderTokens.Count, general);
        foreach (Token t in surrenderTokens) {
            surrenderTList.AddToken(t);
        }
        general.rewardsManager.GiveReward(tokenValue, gold, 0, surrenderTList, worldManager.surrenderingWorldCircles.Count); 
    }

    public void DeclineCirclesSurrender() {
        circlesSurrenderMenu.SetActive(false);
    }

    /// <summary>
    /// Only the first queued area is handled; Clear drops any others.
    /// </summary>
    public void ShowQueuedAreaDiscoveredMessages() {
        if (discoveredMessagesForAreas.Count > 0) {
            Area a = discoveredMessagesForAreas[0];
            discoveredMessagesForAreas.Clear();
            if ( a.isHostileArea > 0) {
                ShowHostileAreaWarning();
            }
            // The area's first circle is discovered and its quest giver greets the player, but
            // only if it was not discovered before.
            WorldCircle wc = a.worldCircles[0];
            if (wc.discovered <= 0) {
                wc.Discover(1);
                general.questUI.ShowQuestGiverGreeting(wc.spawnQuestGiver);
                wc.RefreshStrengthOfQuedPlayers();
                wc.RefreshCircleBadgeContentDontCreateNew();
            }            
        }
    }

    /// <summary>
    /// Opens the hostile area warning only once per game.
    /// </summary>
    public void ShowHostileAreaWarning() {
        if (hostileAreaWarningShown <= 0) {
            hostileAreaWarningShown = 1;
            hostileAreaWarningMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Title depends on whether the last battle was a draw; the text shows remaining lives and that
    /// gold was restored.
    /// </summary>
    public void ShowLostLifeMenu() {
        lostLifeMenu.SetActive(true);
        if (worldManager.lastOverworldBattleWasDraw > 0) {
            lostLifeTitle.text = localizationManager.dictionary["world_battle_end_menu_title_draw"];//"Draw...";
        }
        else {
            lostLifeTitle.text = localizationManager.dictionary["world_lost_battle"];//"Battle Lost...";
        }
        string lostString = localizationManager.RTags1 (localizationManager.dictionary["world_lives_remaining"], general.locallyControlledPlayer.overworldLives.ToString());
        lostString += " " + localizationManager.dictionary["world_gold_restored_to"];
        lostLifeText.text = lostString;
        if (general.locallyControlledPlayer != null) {
            foreach (Transform s in lifeIconsContent ) {
                Destroy(s.gameObject);
            }        
            // At most 12 life icons are shown, whatever the life count.
            int liveIconsToInstantiate = Mathf.Min(general.locallyControlledPlayer.overworldLives, 12);
            for (int i = 0; i < liveIconsToInstantiate; i ++) {
                GameObject.Instantiate(lifeIconPrefab, lifeIconsContent);
            }
        }
    }

    public void HideVictoryConditionsMenu() {
        victoryConditionsMenuOverworld.SetActive(false);
    }

    public void HideCircleToolTip() {
        circleToolTipObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing for a null circle; each call refreshes the content and resets the hide timer,
    /// so it must be repeated each frame to stay visible.
    /// </summary>
    public void ShowCircleToolTip(float x, float y, WorldCircle c) {        
        if (c == null) {
            return;
        }
        circleToolTipObject.SetActive(true);
        circleToolTip.Refresh(c, general);
        hideToolTipTimer = toolTipDuration;
        float theXpos;
        float theYpos;
        float toolTipWidth = 350f;
        // Keeps the 350-wide tooltip inside the screen horizontally and at least 200 from the
        // bottom.
        theXpos = Mathf.Clamp(x, 0f, Screen.width - toolTipWidth);
        // With a 1920-wide screen, x = 1800 becomes 1570; y = 120 becomes 200.
        theYpos = Mathf.Clamp(y, 200f, Screen.height);
        Vector3 trans = new Vector3 (theXpos, theYpos, circleToolTipObject.transform.position.z);
        // Moves the tooltip by the difference between the target and its current position.
        Vector3 tranformation = trans - circleToolTipObject.transform.position;
        circleToolTipObject.transform.Translate(tranformation);
    }

    /// <summary>
    /// Needs a selected monster hunt, else it logs and returns. A died value above 0 shows the
    /// leader-died header; otherwise the turn-limit header with the quest giver's sprite and lore
    /// is shown.
    /// </summary>
    public void ShowTurnLimitExceededOrDiedOW(int died) {
            if (general.selectedMonsterHuntType == null) {
                Debug.LogError("ShowTurnLimitExceededOW: selectedmonsterhunt null");
                return;
            }
            lastTurnLimitMenuWasDied = died;
            turnLimitExceededInBattleMenu.SetActive(true);
            if (lastTurnLimitMenuWasDied > 0) {
                turnLimitExceededHeaderPanel.SetActive(false);
                leaderDiedHeaderPanel.SetActive(true);
            }
            else {
                turnLimitExceededHeaderPanel.SetActive(true);
                leaderDiedHeaderPanel.SetActive(false);
                turnLimitExceededImage.sprite = general.selectedMonsterHuntType.questGiverType.sprite;

                // qgNameIndex selects which of the quest giver type's names fills the lore text.
                QGNames qgName = general.selectedMonsterHuntType.questGiverType.qGNames[general.selectedMonsterHuntType.qgNameIndex];
                string descriptionGeneric1 = localizationManager.RTags1 (localizationManager.dictionary["world_retry_battle_lore_1"], qgName.name);
                string descriptionGeneric2 = "";
                descriptionGeneric2 = localizationManager.dictionary["world_retry_battle_lore_2"];
                string turnLimitExceededLongDesc = descriptionGeneric1 + " " + descriptionGeneric2;
                turnLimitExceededDescription.text = turnLimitExceededLongDesc;
            }
            foreach (Transform c in turnLimitExceededLivesContent.transform) {
                Destroy(c.gameObject);
            }
            // This menu shows up to 14 life icons, against 12 in the lost-life menu.
            for (int i = 0; i < Mathf.Min(general.locallyControlledPlayer.overworldLives, 14); i ++) {
                GameObject.Instantiate(lifeIconPrefab, turnLimitExceededLivesContent.transform);
            }
    }

    /// <summary>
    /// Closes the menu and restarts the battle through General.
    /// </summary>
    public void RetryBattle() {
        turnLimitExceededInBattleMenu.SetActive(false);
        general.RestartBattle();
    }

    /// <summary>
    /// Asks for confirmation before giving up instead of leaving at once.
    /// </summary>
    public void DontRetryBattleAfterTurnLimitExceeded()
    {
        turnLimitExceededConfirmSurrenderMenu.SetActive(true);
    }

     /// <summary>
     /// Confirming hands off to General to quit or surrender the battle.
     /// </summary>
     public void ConfirmDontRetry()
    {
        general.QuitOrSurrenderBattle();
    }

}
