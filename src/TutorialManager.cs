/*
 * Runs the battle tutorial and the world tutorial. The battle tutorial is a list of TutorialTip
 * objects built from localized text. While the battle view is shown and the tutorial is enabled,
 * Update calls CheckConditions each frame. Each showable, uncompleted tip tests a game condition,
 * marks itself completed and calls ActivateTip for the next tip in a fixed chain. The chain runs
 * from buying creatures to winning the match, which restarts and disables it. ActivateTip rebuilds
 * the on-screen tip list through RefreshTutorialTipsUIList. The world tutorial shows full-screen
 * tips, each at most once per game, and toggles a shop hint every frame. Init must run first, and
 * CleanLastGame must fill the tip list before StartNewGame indexes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Each tip's id equals its list index at the time DefineTutorialTipsAndUpdateLocalization
    /// created it. ActivateTip finds tips by that id.
    /// </summary>
    List<TutorialTip> tutorialTips = new List<TutorialTip>();
    /// <summary>
    /// Records which full-screen world tips have already been shown in the current game.
    /// StartNewGame empties it.
    /// </summary>
    public List<WorldFullScreenTipID> worldTipIDsThatHaveBeenShown = new List<WorldFullScreenTipID>();

    General general;
    ManageMatch manageMatch;
    Net net;
    ManageContent manageContent;
    LocalizationManager localizationManager;
    ManagePhases managePhases;
    CameraMoves cameraMoves;
    QuestManager questManager;
    WorldTurnsManager worldTurnsManager;
    WorldUI worldUI;

    [HideInInspector]
    public int numberOfTutorialTips;
    public TutorialTipID activeTip;
    public int tutorialEnabled;
    /// <summary>
    /// RefreshWorldNonFullscreenTips reads this turn number. A value of 1 or less never delays the
    /// shop hint; a higher value hides the hint until five world turns later.
    /// </summary>
    public int lastTurnWhenBoughtTokenOrOpenedSmith;

    public GameObject tutorialTipPrefab;
    public GameObject tutorialTipsContent;
    public GameObject bottomBattleTipPanel;
    public Text bottomBattleText;
    public Text bottomBattleTextShadow;
    public GameObject endTurnBattleButtonObject;
    public GameObject speedPlusButtonObject;
    public GameObject speedMinusButtonObject;
    public int cameraHasMovedInBattle;
    public GameObject worldFullscreenTipsContent;
    public GameObject worldFullscreenTipPref;
    
    //World tutorial text
    public Sprite qgPortraitDecoration;
    public Sprite addWorkersDecoration;
    public Sprite farmerSprite;
    public Sprite tooStrongCircleSprite;
    public Sprite circleAttacksStartingSprite;
    public Sprite smithSprite;
    public Sprite goldSprite;

    public int hideWorldTutorial;
    public GameObject shopTipObject;

    public int goldSpendWarningAmont;

    /// <summary>
    /// Caches components from this GameObject and the main camera; the other methods rely on these
    /// references. The tutorial starts enabled, except in the editor, where it starts disabled.
    /// </summary>
    public void Init()
    {
        GameObject currentGameObject = gameObject;
        general = currentGameObject.GetComponent<General>();
        manageMatch = currentGameObject.GetComponent<ManageMatch>();
        net = currentGameObject.GetComponent<Net>();
        manageContent = currentGameObject.GetComponent<ManageContent>();
        localizationManager = currentGameObject.GetComponent<LocalizationManager>();
        managePhases = currentGameObject.GetComponent<ManagePhases>();
        cameraMoves = Camera.main.GetComponent<CameraMoves>();
        questManager = currentGameObject.GetComponent<QuestManager>();
        worldTurnsManager = currentGameObject.GetComponent<WorldTurnsManager>();
        worldUI = currentGameObject.GetComponent<WorldUI>();

        tutorialEnabled = 1;
        goldSpendWarningAmont = 300;
        if (Application.isEditor)
        {
            tutorialEnabled = 0;
        }        
    }

    /// <summary>
    /// Requires tutorialTips to hold at least one entry, because index 0 is made showable as the
    /// start of the chain. Otherwise the index throws.
    /// </summary>
    public void StartNewGame()
    {
        //world tutorial stuff
        hideWorldTutorial = 0;
        worldTipIDsThatHaveBeenShown.Clear();

        //battle tutorial tips
        foreach (TutorialTip item in tutorialTips)
        {
            item.Reset();
        }
        activeTip = TutorialTipID.buyCreatures;
        tutorialTips[0].canBeShown = 1;
        // A local player on team 0 during setup plays with the battle tutorial turned off.
        if (general.locallyControlledPlayer != null && general.locallyControlledPlayer.teamDuringSetup == 0)
        {
            DisableTutorial();
        }
        // A value of 1 lets the shop hint appear without waiting five turns.
        lastTurnWhenBoughtTokenOrOpenedSmith = 1;
        RefreshWorldNonFullscreenTips();
    }

    void Update()
    {
        //Tutotial battle
        if (manageContent.appInitializationDone > 0 && general.isInMainMenu <= 0 && general.locallyControlledPlayer != null)
        {
            if (general.viewID == ViewID.battle)
            {
                if (tutorialEnabled > 0)
                {
                    CheckConditions();
                }
                // The end-turn button and the speed buttons are forced visible or hidden every
                // frame, so they show only while their tip is the active one.
                if (activeTip == TutorialTipID.endTurn && tutorialEnabled > 0)
                {
                    endTurnBattleButtonObject.SetActive(true);
                }
                else
                {
                    endTurnBattleButtonObject.SetActive(false);
                }
                if (activeTip == TutorialTipID.gameSpeed && tutorialEnabled > 0)
                {
                    speedPlusButtonObject.SetActive(true);
                    speedMinusButtonObject.SetActive(true);
                }
                else
                {
                    speedPlusButtonObject.SetActive(false);
                    speedMinusButtonObject.SetActive(false);
                }
                // An empty string means no hint, and the panel is hidden. The hint appears during
                // order giving when the first selected Thing belongs to the local player and its
                // orderingMode is 0.
                string shiftMoveBottomParTipString = "";
                if (general.managePhases.phase == Phase.giveOrders)
                {
                    Thing activeThing = general.manageSelection.GetFirstLocallySelectedThing();
                    if (activeThing != null && activeThing.player.id == general.locallyControlledPlayer.id && activeThing.orderingMode == 0) 
                    {
                        shiftMoveBottomParTipString = general.localizationManager.dictionary["tutorial_shift_move_perma_tip"];
                    }
                }
                if (shiftMoveBottomParTipString != "")
                {
                    bottomBattleTipPanel.SetActive(true);
                    bottomBattleText.text = shiftMoveBottomParTipString;
                    // The shadow label mirrors the main label so both show the same text.
                    bottomBattleTextShadow.text = bottomBattleText.text;
                }
                else
                {
                    bottomBattleTipPanel.SetActive(false);
                }
            }

            //Tutotial world
            if (general.viewID == ViewID.world)
            {
                // The shop hint is re-evaluated every frame in the world view, so it reacts at
                // once to purchases, menus and phase changes.
                RefreshWorldNonFullscreenTips();
            }
        }
    }
  
    /// <summary>
    /// Iterates every tip in list order. A tip that ActivateTip enables during this pass is checked
    /// in the same pass if it comes later in the list, so two steps can complete in one frame.
    /// </summary>
    void CheckConditions()
    {

        foreach (TutorialTip item in tutorialTips)
        {
            if (item.completed <= 0 && item.canBeShown > 0)
            {
                Player locPlayer = general.locallyControlledPlayer;
                if (item.canBeShown > 0)
                {
                    switch ((TutorialTipID)item.id)
                    {
                        case TutorialTipID.buyCreatures:
                            {
                                item.canBeShown = 1;
                                if (locPlayer != null)
                                {
                                    // Completes as soon as the local player has at least one
                                    // placeholder in thingsBattle build orders
                                    // (thingPlaceHoldersBuild), that is, after a first purchase.
                                    if (locPlayer.thingPlaceHoldersBuild.Count > 0)
                                    {
                                        item.completed = 1;
                                        ActivateTip(TutorialTipID.endTurn);
                                    }
                                }
                                break;
                            }
                        case TutorialTipID.endTurn:
                            {
                                // Either phase means the turn has been ended, which is what this
                                // step waits for.
                                if (managePhases.phase == Phase.waitForOthers || managePhases.phase == Phase.action)
                                {
                                    item.completed = 1;
                                    ActivateTip(TutorialTipID.meleeAttacking);
                                }
                                break;
                            }
                        case TutorialTipID.meleeAttacking:
                            {
                                if (general.locallyControlledPlayer.kills > 0)
                                {
                                    item.completed = 1;
                                    ActivateTip(TutorialTipID.abilities);
                                }
                                break;
                            }
                        case TutorialTipID.abilities:
                            {
                                // Looks for any valid battle Thing of the local player with a
                                // Shoot order among its new orders. The foundit flag breaks the
                                // outer loop too, so the next tip is activated only once.
                                foreach (Thing item2 in general.locallyControlledPlayer.thingsBattle)
                                {
                                    if (manageMatch.ThingNotNull(item2) > 0)
                                    {
                                        int foundit = 0;
                                        foreach (Order newOrder in item2.thingOrders.newOrders)
                                        {
                                            if (newOrder.orderType == OrderType.Shoot) //Cast
                                            {
                                                item.completed = 1;
                                                ActivateTip(TutorialTipID.shiftOrders);
                                                foundit = 1;
                                                break;
                                            }
                                        }
                                        if (foundit > 0)
                                        { break; }
                                    }
                                }
                                break;
                            }
                        case TutorialTipID.shiftOrders:
                            {
                                foreach (Thing item2 in general.locallyControlledPlayer.thingsBattle)
                                {
                                    if (manageMatch.ThingNotNull(item2) > 0)
                                    {
                                        // More than one entry in ordersToApply means orders have
                                        // been queued one after another on a single Thing.
                                        if (item2.thingOrders.ordersToApply.Count > 1)
                                        {
                                            item.completed = 1;
                                            ActivateTip(TutorialTipID.gameSpeed);
                                        }
                                    }
                                }
                                break;
                            }
                        case TutorialTipID.gameSpeed:
                            {
                                // Any change from the single-player default speed, up or down,
                                // counts.
                                if (general.gameSpeed != general.defaultGameSpeedForSP)
                                {
                                    item.completed = 1;
                                    ActivateTip(TutorialTipID.zoomCamera);
                                }
                                break;
                            }
                        case TutorialTipID.zoomCamera:
                            {
                                // The camera must have moved more than 2 in the tutorial distance
                                // counter, and the game must be in the order-giving phase.
                                if (cameraMoves.cameraDistanceMovedTutorial > 2 && managePhases.phase == Phase.giveOrders)
                                {
                                    item.completed = 1;
                                    ActivateTip(TutorialTipID.autoSelectCanBeToggled);
                                    
                                }
                                break;
                            }
                        case TutorialTipID.autoSelectCanBeToggled:
                            {
                                // Completes when the auto-select-next-idle setting differs from
                                // its default, in either direction.
                                if (general.autoSelectNextIdleCreature != general.autoSelectNextIdleCreatureDefaultValue)
                                {
                                    item.completed = 1;
                                    ActivateTip(TutorialTipID.defeatAllToWin);
                                }
                                break;
                            }
                        case TutorialTipID.defeatAllToWin:
                            {
                                // At the end of the match, the chain is reset to its first tip, so
                                // it is ready if re-enabled later. The tutorial is then turned
                                // off, which hides the list.
                                if (manageMatch.matchIsFinished > 0)
                                {
                                    item.completed = 1;
                                    RestartTutorial();
                                    DisableTutorial();
                                }
                                break;
                            }
                        default:
                            if (Application.isEditor)
                            {
                                Debug.LogError("Tooltip not handled: " + (TutorialTipID)item.id);
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears every tip's flags and then activates the first tip through ActivateTip, which also
    /// plays the bubble sound and rebuilds the UI list.
    /// </summary>
    public void RestartTutorial()
    {
        foreach (TutorialTip item in tutorialTips)
        {
            item.Reset();
        }
        ActivateTip(TutorialTipID.buyCreatures);
    }

    public void RefreshTutorialTipsUIList()
    {
        // Existing entries are destroyed first so the list is rebuilt from scratch. Unity's
        // Destroy takes effect after the current frame, so iterating the children while destroying
        // them is fine.
        foreach (Transform item in tutorialTipsContent.transform)
        {
            Destroy(item.gameObject);
        }
        // With the tutorial disabled, the container is left empty.
        if (tutorialEnabled <= 0)
        {
            return;
        }
        foreach (TutorialTip item in tutorialTips)
        {
            // An entry is shown only for a tip that is activated, not completed and not hidden by
            // the player through TutorialTipUIItem.Hide.
            if (item.canBeShown > 0 && item.completed <= 0 && item.hidden <= 0)
            {
                GameObject tipUIGO = Instantiate(tutorialTipPrefab, tutorialTipsContent.transform);
                TutorialTipUIItem tipUI = tipUIGO.GetComponent<TutorialTipUIItem>();
                tipUI.Init(item);
            }
        }
    }

    public void CleanLastGame()
    {
        DefineTutorialTipsAndUpdateLocalization();
    }

    /// <summary>
    /// Rebuilds the list from the localization keys tutorial_tips_0 to tutorial_tips_{n-1}. For
    /// example, numberOfTutorialTips 9 gives tips with ids 0 to 8. All progress flags are lost. A
    /// missing key throws from the Dictionary indexer.
    /// </summary>
    public void DefineTutorialTipsAndUpdateLocalization()
    {
        tutorialTips.Clear();
        for (int i = 0; i < numberOfTutorialTips; i++)
        {
            tutorialTips.Add(new TutorialTip(i, localizationManager.dictionary["tutorial_tips_" + i.ToString()]));
        }
    }

    /// <summary>
    /// Builds three sections: new round, each frame and end of action. Section headers have no
    /// bullet, items are prefixed with "* ", and sections are separated by a blank line. Without
    /// expert mode, only bought_created, autocast, instant_spells, melee_attacks, units_die,
    /// mining, over_time_effects and spells_out_of_duration are listed. isExpert &gt; 0 adds the
    /// remaining items in their fixed positions.
    /// </summary>
    public string GetOrderOfThingsString(int isExpert)
    {
        string tipText = "";
        Dictionary<string, string> dictionary = localizationManager.dictionary;
        tipText += dictionary["order_new_round"] + "\n";
        tipText += "* " + dictionary["order_bought_created"] + "\n";
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_bought_overlap"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_regen"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_passive_income"] + "\n";
        }
        tipText += "* " + dictionary["order_autocast"] + "\n";
        tipText += "\n";
        tipText += dictionary["order_each_frame"] + "\n";
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_arrows_move"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_spells_that_cancel_orders"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_self_targeted_spells"] + "\n";
        }
        tipText += "* " + dictionary["order_instant_spells"] + "\n";
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_damage_and_heal_spells"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_list_wall_spawning"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_new_things_from_list"] + "\n";
        }

        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_units_move"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_units_move_overlap"] + "\n";
        }
        tipText += "* " + dictionary["order_melee_attacks"] + "\n";
        tipText += "* " + dictionary["order_units_die"] + "\n";
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_units_remove_excess_hp"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_loot"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_new_mines"] + "\n";
        }
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_new_arrows"] + "\n";
        }

        tipText += "\n";
        tipText += dictionary["order_end_of_action"] + "\n";
        tipText += "* " + dictionary["order_mining"] + "\n";
        tipText += "* " + dictionary["order_over_time_effects"] + "\n"; //Spells that start damaging over time, healing over time, buffing over time
        tipText += "* " + dictionary["order_spells_out_of_duration"] + "\n"; //Spells that run out of duration
        if (isExpert > 0)
        {
            tipText += "* " + dictionary["order_unspawn"] + "\n";
        }

        return tipText;
    }

    public void HideShowTutorialTips()
    {
        if (tutorialEnabled > 0)
        {
            // Toggles on tutorialEnabled, so one button can switch the battle tutorial on and off.
            DisableTutorial();
        }
        else
        {
            EnableTutorial();
        }
    }

    /// <summary>
    /// Rebuilds the entries on re-enable, because RefreshTutorialTipsUIList leaves the container
    /// empty while the tutorial is disabled.
    /// </summary>
    void EnableTutorial()
    {
        tutorialTipsContent.SetActive(true);
        tutorialEnabled = 1;
        RefreshTutorialTipsUIList();
    }

    /// <summary>
    /// Only hides the container and clears the flag. Existing entries stay, and Update stops
    /// checking conditions.
    /// </summary>
    public void DisableTutorial()
    {
        tutorialTipsContent.SetActive(false);
        tutorialEnabled = 0;
    }

    /// <summary>
    /// Searches linearly by id and acts only on the first match: the tip is made showable, the
    /// sound plays, activeTip changes and the UI list is rebuilt. If no tip has the id, nothing
    /// changes, and the error is logged only in the editor.
    /// </summary>
    void ActivateTip(TutorialTipID tid)
    {
        foreach (TutorialTip item in tutorialTips)
        {
            if(item.id == (int)tid)
            {
                item.canBeShown = 1;
                general.manageSound.PlaySoundOnScreen(general.manageSound.textBubbleSound, 0, 0, 0, 1);
                activeTip = tid;
                RefreshTutorialTipsUIList();
                return;
            }
        }
        if(Application.isEditor)
        {
            Debug.LogError("Cant find tip by id: "+ tid.ToString());
        }
    }

    /// <summary>
    /// Returns 1 after instantiating a tip and 0 otherwise. Each id is shown at most once until
    /// StartNewGame clears the record, and none is shown while hideWorldTutorial is above 0.
    /// </summary>
    public int ShowWorldFullScreenTipIfApplicable(WorldFullScreenTipID wid)
    {
        if (hideWorldTutorial >0)
        {
            return 0;
        }
        MonsterHuntType mht;
        QGNames qgN;
        if (worldTipIDsThatHaveBeenShown.Contains(wid))
        {
            return 0;
        }
        Sprite spriteDescription = null;
        string textDescription = "";
        Sprite spriteDecoration = null;
        string buttonText = "";
        switch (wid)
        {
            case WorldFullScreenTipID.introWithQG:
                mht = general.selectedMonsterHuntType;
                // Cases that lack data return 0 without recording the id, so a later call can
                // still show the tip.
                if (mht == null)
                { return 0; }
                spriteDescription = mht.questGiverType.sprite;
                // The name index is clamped into the list: an index of 5 with 3 names picks index
                // 2.
                qgN = mht.questGiverType.qGNames[Mathf.Clamp(mht.qgNameIndex, 0, mht.questGiverType.qGNames.Count - 1)];
                if (qgN == null)
                { return 0; }
                textDescription = localizationManager.RTags1(localizationManager.dictionary["world_tutorial_defeat_questgiver_x"], qgN.name) + "\n\n";
                textDescription += localizationManager.dictionary["world_tutorial_free_lands"];
                buttonText = localizationManager.dictionary["world_tutorial_button_to_battle"];
                spriteDecoration = qgPortraitDecoration;
                break;
            case WorldFullScreenTipID.tokens:
                // The image comes from the first non-null available token. If there is none, the
                // tip is skipped for now.
                Token token = general.locallyControlledPlayer.availableTokens.FindFirstNonNull();
                if (token == null)
                {
                    return 0;
                }
                spriteDescription = token.tokenType.sprite;
                textDescription = localizationManager.dictionary["world_tutorial_tokens_line_1"] + "\n\n";
                textDescription += localizationManager.dictionary["world_tutorial_tokens_line_2"];
                buttonText = localizationManager.dictionary["world_tutorial_equip_tokens"];
                break;
            case WorldFullScreenTipID.farmers:
                spriteDescription = farmerSprite;
                spriteDecoration = addWorkersDecoration;
                textDescription = localizationManager.dictionary["world_tutorial_farmers_line_1"];
                buttonText = localizationManager.dictionary["world_tutorial_manage_farms"];
                break;
            case WorldFullScreenTipID.tooStrongCirclePerhaps:
                spriteDescription = tooStrongCircleSprite;
                textDescription = localizationManager.dictionary["world_tutorial_too_strong_circle_1"] + " " + localizationManager.dictionary["world_tutorial_too_strong_circle_2"];
                buttonText = localizationManager.dictionary["world_tutorial_choose_battles"];
                break;
            case WorldFullScreenTipID.circleAttacksAreStarting:
                spriteDescription = circleAttacksStartingSprite;
                textDescription = localizationManager.dictionary["world_tutorial_circle_attacks_starting_1"] + "\n\n";
                textDescription += localizationManager.dictionary["world_tutorial_circle_attacks_starting_2"];
                buttonText = localizationManager.dictionary["world_tutorial_defend_your_lands_button"];
                break;
            case WorldFullScreenTipID.smithIntro:
                spriteDescription = smithSprite;
                textDescription = localizationManager.dictionary["world_tutorial_smith_intro_1"] + "\n\n";
                textDescription += localizationManager.dictionary["world_tutorial_smith_intro_2"];
                buttonText = localizationManager.dictionary["world_tutorial_use_smith_button"];
                break;
            case WorldFullScreenTipID.dontGoDownTo0Gold:
                spriteDescription = goldSprite;
                textDescription = localizationManager.dictionary["world_tutorial_manage_gold_carefully_1"] + "\n\n";
                textDescription += localizationManager.dictionary["world_tutorial_manage_gold_carefully_2"];
                buttonText = localizationManager.dictionary["world_tutorial_got_it"];
                break;
            default:
                Debug.LogError("not handled: " + wid.ToString());
                return 0;
        }
        GameObject tipGO = Instantiate(worldFullscreenTipPref, worldFullscreenTipsContent.transform);
        WorldFullScreenTipUI tip = tipGO.GetComponent<WorldFullScreenTipUI>();
        tip.Init(spriteDescription, textDescription, spriteDecoration, buttonText, general);

        // The id is recorded only once the tip has been instantiated.
        worldTipIDsThatHaveBeenShown.Add(wid);
        return 1;
    }

    public int AnyWorldFullScrenTipIsOpen()
    {
        // Any child under the container counts as an open full-screen tip.
        if (worldFullscreenTipsContent.transform.childCount > 0)
        {
            return 1;
        }
        
        return 0;
    }

    void RefreshWorldNonFullscreenTips()
    {
        // The shop hint needs all of these: the world order-giving phase, at most 2 tokens bought,
        // the world tutorial not hidden, a first resource of at least 1000, and no world menu
        // open.
        if( worldTurnsManager.worldPhase == WorldPhase.giveOrders && general.locallyControlledPlayer.worldStats.tokensBought <= 2 && 
            hideWorldTutorial <= 0 && general.locallyControlledPlayer.resources != null && general.locallyControlledPlayer.resources.Count > 0 && 
            general.locallyControlledPlayer.resources[0] >= 1000 && worldUI.AnyWorldMenuIsOpen() <= 0)
        {
            // The hint also waits five turns after the last token purchase or smith visit. A value
            // of 4 brings it back at world turn 9.
            if (lastTurnWhenBoughtTokenOrOpenedSmith <= 1 || worldTurnsManager.worldTurn >= lastTurnWhenBoughtTokenOrOpenedSmith + 5)
            {
                shopTipObject.SetActive(true);
                return;
            }
            
        }
        shopTipObject.SetActive(false);
    }

}
