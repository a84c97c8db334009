/*
 * Drives the quest screens: a row of quest givers, the quests of one giver or of the local player,
 * a detail panel for one quest, and pop-ups for greetings, token hand-ins and reputation-loss
 * warnings. Shared state lives in selectedQuestGiver and selectedQuest. A null selectedQuestGiver
 * marks the player's own quest list as the current view, and ShowAList relies on that to redraw
 * whichever view is current after a change. Each Show method rebuilds its content by destroying
 * child objects and instantiating prefabs, and ShowOneQuest then fills the detail panel from
 * selectedQuest. Token quests take two steps: a check with askFirst set to 1 only opens a
 * confirmation menu, and the Give button repeats the search with askFirst 0 to consume one token.
 * Init has to run before the Show methods, because it is where every collaborator is fetched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A component that sits on the same GameObject as General, ManageUI, LocalizationManager,
/// TokenAssigningUI and QuestManager, and reaches each of them through GetComponent.
/// </summary>
public class QuestUI : MonoBehaviour
{


    /// <summary>
    /// Holds null while the player's own quest list is the current view; ShowAList, ToggleMyQuests
    /// and RejectSelectedQuest all branch on that null.
    /// </summary>
    public QuestGiver selectedQuestGiver;
    /// <summary>
    /// ShowOneQuest overwrites this with whatever it is given, null included, and
    /// HighLightSelectedQuestUIItem compares list rows against it by reference.
    /// </summary>
    public Quest selectedQuest;
    public GameObject questListMenu;

    /// <summary>
    /// Reputation needed with the selected giver before TryTradeWithQuestGiver opens that giver's
    /// market; Init overwrites any inspector value with 1.
    /// </summary>
    public int minReputationToUnlockQGMarket;

    public Transform questGiversContent;
    public GameObject questGiverPrefab;
    public GameObject questGiverPanel;
    public Text playerReputationText;
    public Text questGiverNameText;
    public Text questGiverDescriptionText;
    public Image questGiverPortrait;

    public GameObject questItemUIPrefab;
    public Transform questItemUIContent;
    int questItemUIHeight;

    public GameObject passedDeadlinesMessage;

    // quests menu
    public GameObject regularQuestsTitle;
    public GameObject regularQuestsBack;
    public Text questListTitleText;
    public GameObject questListBackObject;

    // debug
    public GameObject debugPanel;

    // quest overview
    public Text questTitle;
    public GameObject oneQuestOverview;
    public GameObject questObjectivePrefab;
    public Transform questObjectivesContent;
    public GameObject deadLineObject;
    public Text deadLineText;
    public GameObject buttonsNotStarted;
    public GameObject buttonsStarted;
    public GameObject buttonsLockedQuest;
    public Text titleLockedQuest;
    public GameObject buttonTryGiveQuestToken;
    public GameObject borrowTitle;
    public GameObject borrowContents;
    public GameObject borrowGoldObject;
    public Text borrowGoldText;
    public GameObject borrowTokensObject;
    public Transform borrowTokensContent;
    public GameObject rewardTitle;
    public GameObject rewardContents;
    public GameObject rewardGoldObject;
    public Text rewardGoldText;
    public GameObject rewardTokensObject;
    public Transform rewardTokensContent;
    public GameObject rewardLivesObject;
    public Text rewardLivesText;
    public Text rewardReputationText;
    public GameObject finishSuccessObject;
    public GameObject finishFailedObject;
    public GameObject reputationLossObject;
    public Text reputationLossText;
    public GameObject reputationGainObject;
    public Text reputationGainText;    
    public GameObject askTokensToCompleteMenu;
    public Image askTokensPortrait;
    public Text askTokensQGName;
    public Transform askTokensObjectiveContent;

    /// <summary>
    /// Set by ShowAskQuestItemsMenu so that the Give and Don't Give buttons, which take no
    /// arguments, know which quest to act on.
    /// </summary>
    Quest askTokensForQuest;    

    public GameObject questGiverGreetingMenu;
    public Text questGiverGreetingTitle;
    public Text questGiverGreetingText;
    public Text questGiverGreetingNameText;
    public Image questGiverGreetingLargePortrait;

    public GameObject reputationLossWarningMenu;
    public Text reputationLossWarningTitle;
    public Text reputationLossWarningText;
    public Text reputationLossWarningNameText;
    public Image reputationLossWarningLargePortrait;
    /// <summary>
    /// Target circle kept from ShowReputationLossWarningBeforeAttack until the player confirms in
    /// AttackFromRepLossWarning; CleanLastGame clears it.
    /// </summary>
    WorldCircle circleWereConsideringAttacking;

    General general;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    TokenAssigningUI tokenAssigningUI;
    QuestManager questManager;

    // set variables
    public void Init()
    {
        // Every collaborator comes from this same GameObject, so each one must be attached next to
        // this component; the fields stay null until Init runs.
        general = GetComponent<General>();
        manageUI = GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();
        tokenAssigningUI = GetComponent<TokenAssigningUI>();
        questManager = GetComponent<QuestManager>();
        questItemUIHeight = 64;
        minReputationToUnlockQGMarket = 1;
    }


    /// <summary>
    /// Drops the references left from the previous game, so the next game starts with nothing
    /// selected and no attack target waiting.
    /// </summary>
    public void CleanLastGame()
    {
        selectedQuestGiver = null;
        selectedQuest = null;
        circleWereConsideringAttacking = null;
    }


   void Update()
    {
        DebugInput();
    }


    /// <summary>
    /// Opens the menu on one giver's quests; a null or dead giver falls back to the player's own
    /// list.
    /// </summary>
    public void ShowQuestGiver(QuestGiver questGiver)
    {
        // The quest menu is refused in battle view: the error is logged and nothing is shown.
        if (general.viewID == ViewID.battle)
        {
            Debug.LogError("Shouldnt try to show questgiver during view=battle");
            return;
        }
        manageUI.HideAllMenus();
        questListMenu.SetActive(true);
        questGiverPanel.SetActive(true);
        passedDeadlinesMessage.SetActive(false);

        // The debug panel appears only while debugModeCE is above 0.
        if (general.debugModeCE > 0)
            debugPanel.SetActive(true);
        else
            debugPanel.SetActive(false);

        // A circle selection that is still in progress is cancelled before the menu takes over.
        if (general.managePowers.selectCircleMode != SelectCircleMode.none)
            general.managePowers.CancelSelectCircle();

        // selectedQuestGiver is assigned before RefreshQuestGiverOptions runs, so the new option
        // buttons highlight this giver.
        selectedQuestGiver = questGiver;
        RefreshQuestGiverOptions();

        if (questGiver == null || questGiver.dead > 0) // debug!
        {
            if (questGiver == null)
                Debug.LogError("ShowQuestList: can't show for questgiver=null");
            ShowMyQuestList();
        }
        else // show the regular quest we have
        {
            questGiverNameText.text = selectedQuestGiver.qGNames.name;
            if (general.debugModeCE > 0)
                questGiverNameText.text += " " + selectedQuestGiver.id.ToString(); // debug, which id

            questGiverDescriptionText.text = selectedQuestGiver.qGNames.description;
            questGiverPortrait.sprite = selectedQuestGiver.questGiverType.sprite;

            if (playerReputationText)
                playerReputationText.text = localizationManager.dictionary["menus_your_reputation"] + ": " + selectedQuestGiver.playerReputation.ToString();

            // This sorts the giver's own list in place by reputationToUnlock, ascending.
            // SelectQuestSmartly takes the first unlocked entry, so it ends up with the unlocked
            // quest that has the lowest requirement, and the giver's list keeps this order
            // afterwards.
            questGiver.questList.quests.Sort((x, y) => x.reputationToUnlock.CompareTo(y.reputationToUnlock));
            regularQuestsTitle.SetActive(true);
            regularQuestsBack.SetActive(true);
            ShowQuestList(questGiver.questList, questItemUIContent);
            // Runs after ShowQuestList so that the rows already exist when ShowOneQuest highlights
            // the selected one.
            SelectQuestSmartly(questGiver, questGiver.questList);            
            ShowOneQuest(selectedQuest);
        }
    }



    /// <summary>
    /// The current selection is kept only if it belongs to this giver and is not locked. Otherwise
    /// the first quest in list order whose PlayerLacksReputationForThis is 0 or less is taken, and
    /// selectedQuest stays null when every quest is locked.
    /// </summary>
    void SelectQuestSmartly(QuestGiver questGiver, QuestList tlist)
    {
        // select a quest smartly
        if (selectedQuest == null || selectedQuest.questGiver != questGiver || selectedQuest.PlayerLacksReputationForThis() > 0)
        {
            selectedQuest = null; // default no quest
            foreach (Quest q in tlist.quests)
            {
                if (q.PlayerLacksReputationForThis() <= 0)
                {
                    selectedQuest = q;
                    return;
                }
            }
        }
    }


   /// <summary>
   /// Rebuilds the row of giver buttons from a copy of questManager.questGivers, so sorting here
   /// leaves the manager's own order untouched.
   /// </summary>
   void RefreshQuestGiverOptions()
    {
        // Old options are found by tag, so every object tagged QuestGiverOption in the scene is
        // destroyed, wherever it sits.
        foreach (GameObject old in new List<GameObject>(GameObject.FindGameObjectsWithTag("QuestGiverOption"))) // destroy all quest givers
        {
            Destroy(old);
        }

        var shownQuestGivers = new List<QuestGiver>(questManager.questGivers);
        shownQuestGivers.Sort((x, y) => x.dead.CompareTo(y.dead));
        // The later sort, by locked, sets the final order and puts givers with lower locked
        // values, the unlocked ones, ahead of locked ones.
        shownQuestGivers.Sort((x, y) => x.locked.CompareTo(y.locked));         // show locked last

        foreach (QuestGiver qq in shownQuestGivers) // instantiate them in correct order
        {
            GameObject qGiverIU = Instantiate(questGiverPrefab, questGiversContent);
            ChooseThisQuestGiver chc = qGiverIU.GetComponent<ChooseThisQuestGiver>();
            chc.Init(qq);
        }

        // A second pass tells each option which giver is selected; it receives null while the own
        // list is shown.
        foreach (GameObject qoption in new List<GameObject>(GameObject.FindGameObjectsWithTag("QuestGiverOption"))) 
        {
            ChooseThisQuestGiver chc = qoption.GetComponent<ChooseThisQuestGiver>();
            chc.RefreshSelection(selectedQuestGiver);
        }
    }



    /// <summary>
    /// Shows the local player's quests with the giver panel hidden, and clears selectedQuestGiver
    /// so that ShowAList returns to this view.
    /// </summary>
    public void ShowMyQuestList()
    {
        if (general.viewID == ViewID.battle)
        {
            Debug.LogError("Shouldnt try to show my questlist during view=battle");
            return;
        }
        manageUI.HideAllMenus();
        questListMenu.SetActive(true);
        questGiverPanel.SetActive(false);
        passedDeadlinesMessage.SetActive(false);
        regularQuestsTitle.SetActive(true);
        regularQuestsBack.SetActive(true);

        selectedQuestGiver = null;
        RefreshQuestGiverOptions();

        if(general == null)
        {
            Debug.LogError("general null");
        }
        if (general.locallyControlledPlayer == null)
        {
            Debug.LogError("Localplayer null");
        }
        if (general.locallyControlledPlayer.questList == null)
        {
            Debug.LogError("localplayer.questlist null");
        }

        if (general.locallyControlledPlayer.questList.quests.Count > 0) // player started quests
        {
            regularQuestsTitle.SetActive(true);
            regularQuestsBack.SetActive(true);
            // Sorting only matters with two or more quests. The later sort, by finished, sets the
            // final order, so active quests with lower finished values come before finished ones.
            if (general.locallyControlledPlayer.questList.quests.Count > 1) // show the quest list in order
            {
                general.locallyControlledPlayer.questList.quests.Sort((x, y) => x.questGiver.id.CompareTo(y.questGiver.id));
                general.locallyControlledPlayer.questList.quests.Sort((x, y) => x.finished.CompareTo(y.finished));
            }
            ShowQuestList(general.locallyControlledPlayer.questList, questItemUIContent);
        }
        else // no active quest
        {
            regularQuestsTitle.SetActive(false);
            regularQuestsBack.SetActive(false);
        }

        // An existing selection is reused; otherwise the first quest in the player's list that is
        // not locked is selected.
        if (selectedQuest == null) // select a quest (in my list)
        {
            foreach (Quest q in general.locallyControlledPlayer.questList.quests)
            {
                if (q.PlayerLacksReputationForThis() <= 0)
                {
                    selectedQuest = q;
                    break;
                }
            }
        }
        // A selection carried over from a giver's view is dropped unless the player holds that
        // quest, so this view never details a quest from another list.
        if (selectedQuest != null && !general.locallyControlledPlayer.questList.quests.Contains(selectedQuest))
        {
            selectedQuest = null;
        }

        ShowOneQuest(selectedQuest); // could be null -> shows no quests text
    }


    /// <summary>
    /// Rebuilds the quest rows under contentParent and resizes the scroll area to fit them.
    /// </summary>
    public void ShowQuestList(QuestList questList, Transform contentParent)
    {
        foreach (Transform saveToggle in contentParent)
        {
            Destroy(saveToggle.gameObject);
        }

        // A null or empty list shows the come-back-later title, hides the back object and returns
        // before any resize, leaving no rows.
        if (questList == null || questList.quests.Count <= 0)
        {
            questListTitleText.text = localizationManager.dictionary["quests_come_back_later"];
            questListBackObject.SetActive(false);
            return;
        }
        questListTitleText.text = localizationManager.dictionary["quests_list_title"];
        questListBackObject.SetActive(true);

        int index = 0;
        foreach (Quest q in questList.quests)
        {
            index++;
            GameObject questUIObject = Instantiate(questItemUIPrefab, contentParent);
            QuestItemUI quitUI = questUIObject.GetComponent<QuestItemUI>();
            quitUI.Init(q);
        }
        RectTransform scrollRect = contentParent.parent.GetComponent<RectTransform>();
        // The height is a 100 base plus 56 for each row after the first: 1 quest gives 100 and 4
        // quests give 3*56+100 = 268. The width keeps the current rect width. The RectTransform
        // being resized belongs to contentParent's parent.
        scrollRect.sizeDelta = new Vector2(scrollRect.rect.width, (index - 1) * 56 + 100); //make sure it expands enough vertically after instantiation -> stretches as much as needed
    }


    /// <summary>
    /// Stores q as selectedQuest and fills the detail panel from it; a null q hides the whole panel
    /// and returns.
    /// </summary>
    public void ShowOneQuest(Quest q)
    {
        selectedQuest = q;

        if (selectedQuest == null)
        {
            oneQuestOverview.SetActive(false);
            return;
        }
        // else active
        oneQuestOverview.SetActive(true);

        if (questTitle)
            questTitle.text = q.name;

        // Old objective rows are destroyed before the new ones are instantiated under the same
        // parent.
        foreach (Transform saveToggle in questObjectivesContent)
        {
            Destroy(saveToggle.gameObject);
        }

        int index = 0;
        foreach (QuestObjective qo in q.questObjectives)
        {
            index++;
            GameObject qoGO = Instantiate(questObjectivePrefab, questObjectivesContent);
            QuestObjectiveUIItem qouiItem = qoGO.GetComponent<QuestObjectiveUIItem>();
            qouiItem.Init(qo);
        }
        RectTransform scrollRect = questObjectivesContent.parent.GetComponent<RectTransform>();
        // Same sizing rule as ShowQuestList, so a quest with 2 objectives gets 1*56+100 = 156.
        scrollRect.sizeDelta = new Vector2(scrollRect.rect.width, ((index - 1) * 56) + 100); //make sure it expands enough vertically after instantiation -> stretches as much as needed

        // rewards
        if (selectedQuest.borrowedGold > 0 || (selectedQuest.borrowedTokens != null && selectedQuest.borrowedTokens.CountNonNulls() > 0))
        {
            borrowContents.SetActive(true);
            borrowTitle.SetActive(true);
            if (selectedQuest.borrowedGold > 0)
            {
                borrowGoldObject.SetActive(true);
                borrowGoldText.text = selectedQuest.borrowedGold.ToString() + " (loan)";
            }
            else borrowGoldObject.SetActive(false);

            if (selectedQuest.borrowedTokens != null && selectedQuest.borrowedTokens.CountNonNulls() > 0)
            {
                borrowTokensObject.SetActive(true);
            }
            else borrowTokensObject.SetActive(false);
        }
        else
        {
            borrowContents.SetActive(false);
            borrowTitle.SetActive(false);
        }

        // Whether the reward section shows depends only on reward gold and reward tokens; the
        // reputation and lives lines are written only when it is shown.
        if (selectedQuest.rewardGold > 0 || (selectedQuest.rewardTokens != null && selectedQuest.rewardTokens.CountNonNulls() > 0))
        {
            rewardContents.SetActive(true);
            rewardTitle.SetActive(true);
            if (selectedQuest.rewardGold > 0)
            {
                rewardGoldObject.SetActive(true);
                rewardGoldText.text = "+" + selectedQuest.rewardGold.ToString() + " " + localizationManager.dictionary["resources_gold_name"];
            } else rewardGoldObject.SetActive(false);
            // reputation always until decide otherwise
            rewardReputationText.text = "+" + selectedQuest.reputationGainOnSuccess.ToString() + " " + localizationManager.dictionary["menus_reputation_points"];

            if (selectedQuest.rewardLives > 0)
            {
                rewardLivesObject.SetActive(true);
                rewardLivesText.text = "+" + selectedQuest.rewardLives.ToString() + " " + localizationManager.dictionary["other_life"];
            }
            else rewardLivesObject.SetActive(false);

            if (selectedQuest.rewardTokens != null && selectedQuest.rewardTokens.CountNonNulls() > 0)
            {
                rewardTokensObject.SetActive(true);
                // Reward tokens are drawn through tokenAssigningUI in the readOnly slot category,
                // with int.MaxValue passed as the last argument.
                tokenAssigningUI.ShowTokenList(selectedQuest.rewardTokens, tokenAssigningUI.tokenUISlotPrefab, rewardTokensContent, TokenUISlotCategory.readOnly, int.MaxValue);
            }
            else rewardTokensObject.SetActive(false);
        }
        else
        {
            rewardContents.SetActive(false);
            rewardTitle.SetActive(false);
        }

        // A negative deadlineMax marks a quest with no deadline; at 0 or more, deadlineRemaining
        // is passed through RTags1 into the remaining-days text.
        if (q.deadlineMax >= 0)
        {
            deadLineObject.SetActive(true);
            deadLineText.text = localizationManager.RTags1(localizationManager.dictionary["menus_remaining_days"], q.deadlineRemaining.ToString());
        }
        else deadLineObject.SetActive(false);

        // highlight the selected item in the choose menu, if visible
        HighLightSelectedQuestUIItem();

        // show finish status, accept button or no buttons
        if (selectedQuest.finished <= 0)    // active quest
        {
            // Every status object and button group is hidden first, and then exactly one of the
            // three button groups is switched back on below.
            finishSuccessObject.SetActive(false);
            finishFailedObject.SetActive(false);
            reputationLossObject.SetActive(false);
            reputationGainObject.SetActive(false);
            buttonsNotStarted.SetActive(false);
            buttonsStarted.SetActive(false);
            buttonsLockedQuest.SetActive(false);

            // A started quest shows its buttons even if reputation has since dropped below
            // reputationToUnlock, because the lock is checked only for quests not yet started.
            if (selectedQuest.started > 0)
            {
                // show buttons
                buttonsStarted.SetActive(true);
                // The hand-in button appears only for quests where IsBringTokenQuest returns more
                // than 0.
                if (selectedQuest.IsBringTokenQuest() > 0)
                    buttonTryGiveQuestToken.SetActive(true);
                else
                    buttonTryGiveQuestToken.SetActive(false);
            }
            else if (selectedQuest.PlayerLacksReputationForThis() > 0)
            {
                buttonsLockedQuest.SetActive(true);
                titleLockedQuest.text = localizationManager.RTags1(localizationManager.dictionary["quests_need_more_rep_title"], selectedQuest.reputationToUnlock.ToString());
            }
            else
            {
                buttonsNotStarted.SetActive(true);
            }
        }
        else       // finished   
        {
            // A finished quest gets neither the accept buttons nor the started buttons;
            // questResult decides which status and reputation objects appear.
            buttonsNotStarted.SetActive(false);
            buttonsStarted.SetActive(false);

            switch (q.questResult)
            {
                case QuestResult.succeeded:
                    finishSuccessObject.SetActive(true);
                    finishFailedObject.SetActive(false);
                    reputationLossObject.SetActive(false);
                    reputationGainObject.SetActive(true);
                    reputationGainText.text = "+" + q.reputationGainOnSuccess.ToString() + " reputation";
                    break;
                case QuestResult.failed:
                    finishSuccessObject.SetActive(false);
                    finishFailedObject.SetActive(true);
                    reputationLossObject.SetActive(true);
                    reputationLossText.text = "-" + q.reputationLossOnfailure.ToString() + " reputation";
                    reputationGainObject.SetActive(false);
                    break;
                default:
                    // Any other result is logged, and the status objects are left as they were.
                    Debug.LogError("Quest finished but result not handled: " + q.questResult.ToString());
                    break;
            }
        }
    }


    /// <summary>
    /// Selects the row whose quest is selectedQuest, compared by reference, and deselects every
    /// other row; rows are found by the QuestListItem tag across the whole scene.
    /// </summary>
    void HighLightSelectedQuestUIItem()
    {
        foreach (GameObject quitui in new List<GameObject>(GameObject.FindGameObjectsWithTag("QuestListItem")))
        {
            QuestItemUI quitUI = quitui.GetComponent<QuestItemUI>();
            if (quitUI.quest == selectedQuest)
            {
                quitUI.Select();
            }
            else
            {
                quitUI.DeSelect();
            }
        }
    }


    /// <summary>
    /// Starts the selected quest, redraws the current view, adds the quest to the local player's
    /// list and then checks at once whether a token can be handed in for it.
    /// </summary>
    public void AcceptSelectedQuest()
    {
        if (selectedQuest == null)
        {
            Debug.LogError("Accept: Selected quest null");
            return;
        }

        selectedQuest.StartQuest();
        ShowAList();

        general.locallyControlledPlayer.questList.TryAddQuest(selectedQuest, 0); // we will try to add it to local player anyway, so not sent to server on this one

        // StartQuest has already run, so the started test inside CheckToAskTokensForQuest passes,
        // and a bring-token quest whose token the player holds can open the hand-in menu straight
        // away.
        general.questUI.CheckToAskTokensForQuest(selectedQuest);
    }

    /// <summary>
    /// A started quest is failed first so that its failure outcome applies; the giver then records
    /// the rejection, and one replacement quest is generated for that giver.
    /// </summary>
    public void RejectSelectedQuest()
    {
        if (selectedQuest == null)
        {
            Debug.LogError("Reject: Selected quest null");
            return;
        }
        if (selectedQuest.questGiver == null)
        {
            Debug.LogError("Reject: selectedQuest.questGiver null");
            return;
        }

        if (selectedQuest.started > 0)
        {
            selectedQuest.FinishFail();
        }
        selectedQuest.questGiver.RejectQuest(selectedQuest);

        // generate a new one
        questManager.GenerateRegularQuests(selectedQuest.questGiver, 1);

        // In a giver's view the selection is cleared so that SelectQuestSmartly picks a new quest.
        // In the own list it is kept, and ShowMyQuestList drops it if the player no longer holds
        // it.
        if (selectedQuestGiver != null)
        {
            selectedQuest = null;
        }
        ShowAList();
    }

    /// <summary>
    /// Redraws whichever view is current, using a null selectedQuestGiver as the sign that the own
    /// list is open.
    /// </summary>
    void ShowAList()
    {
        if (selectedQuestGiver != null)
            ShowQuestGiver(selectedQuestGiver);
        else
            ShowMyQuestList();
    }

    /// <summary>
    /// Reuses the selected giver, or else takes the first one with locked at 0 or less; with none
    /// of either it shows the own list, and afterwards it looks through the player's quests for a
    /// pending hand-in.
    /// </summary>
    public void ShowQuestGiverIfAnyUnlocked()
    {
        if(selectedQuestGiver == null)
        {
            foreach (QuestGiver qg in questManager.questGivers)
            {
                if (qg.locked <= 0)
                {
                    selectedQuestGiver = qg;
                    break;
                }
            }
        }
        if (selectedQuestGiver != null)
            ShowQuestGiver(selectedQuestGiver);
        else
            ShowMyQuestList();

        CheckToAskTokensForQuestsStoppingAtFirst();
    }


    public void AskBetterRewards()
    {
        if (selectedQuest == null)
        {
            Debug.LogError("Accept: Selected quest null");
            return;
        }
        if (selectedQuest.questGiver == null)
        {
            Debug.LogError("Reject: selectedQuest.questGiver null");
            return;
        }

        Debug.Log("Improve rewards here");
    }

    /// <summary>
    /// Changes the selected giver's reputation by 50, passing int.MaxValue as the second argument,
    /// then redraws so that the reputation text and lock states update.
    /// </summary>
    public void IncreaseRep()
    {
        if (selectedQuestGiver != null)
        {
            selectedQuestGiver.ChangePlayerRep(50, int.MaxValue);
            ShowAList();
        }
        else Debug.LogError("selected questgiver null");
    }

    /// <summary>
    /// Same as IncreaseRep, but subtracts 50.
    /// </summary>
    public void DecreaseRep()
    {
        if (selectedQuestGiver != null)
        {
            selectedQuestGiver.ChangePlayerRep(-50, int.MaxValue);
            ShowAList();
        }
        else Debug.LogError("selected questgiver null");
    }

    /// <summary>
    /// Finishes the selected quest as a success and redraws; a null selection is ignored without
    /// any log.
    /// </summary>
    public void SucceedSelectedQuest()
    {
        if (selectedQuest == null)
        {
            return;
        }
        selectedQuest.FinishSuccess();
        ShowAList();
    }


    /// <summary>
    /// Finishes the selected quest as a failure and redraws; a null selection is ignored without
    /// any log.
    /// </summary>
    public void FailSelectedQuest()
    {
        if (selectedQuest == null)
        {
            return;
        }
        selectedQuest.FinishFail();
        ShowAList();
    }



    /// <summary>
    /// The message is switched on after ShowMyQuestList, because that call hides it.
    /// </summary>
    public void ShowMyQuestsAndPassedDeadlineMessage()
    {
        ShowMyQuestList();
        passedDeadlinesMessage.SetActive(true);
    }


    public void HideQuestGiverView()
    {
        questListMenu.SetActive(false);
    }


    /// <summary>
    /// If the selected giver is null or dead, the first giver that is both unlocked and alive
    /// becomes selected and is shown; if there is none, nothing is shown and the selection is left
    /// as it was.
    /// </summary>
    public void ShowSelectedQuestGiver()
    {
        if (selectedQuestGiver != null && selectedQuestGiver.dead <= 0)
        {
            ShowQuestGiver(selectedQuestGiver);
            return;
        }
        else // the selected one is dead, find one that is alive and take it as selected
        {
            foreach (QuestGiver qg in questManager.questGivers)
            {
                if (qg.locked <= 0 && qg.dead <= 0)
                {
                    selectedQuestGiver = qg;
                    ShowQuestGiver(selectedQuestGiver);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Needs at least one quest giver, because indexing an empty list throws.
    /// </summary>
    public void ShowFirstQuestGiver()
    {
        ShowQuestGiver(questManager.questGivers[0]);
    }


    // ============================================================================================
    // ================================ debug input / shortcuts ===================================
    // ============================================================================================
    void DebugInput()
    {
        if (general == null) return;
    }

    /// <summary>
    /// Closes the menu only while it is open on the own list; from a giver's view, this switches to
    /// the own list instead.
    /// </summary>
    public void ToggleMyQuests()
    {
        if (questListMenu.activeSelf && selectedQuestGiver == null)
            HideQuestGiverView();
        else
            ShowMyQuestList();
    }



    /// <summary>
    /// Frees each quest's objective circles before the list is cleared, empties the rejected list
    /// and generates numberOfRegularQuests fresh quests for the selected giver.
    /// </summary>
    public void NewQuestsForSelectedQuestGiver()
    {
        if (selectedQuestGiver == null) return;

        foreach (Quest q in selectedQuestGiver.questList.quests)
        {
            q.FreeAllObjectivesCircles();
        }

        selectedQuestGiver.questList.quests.Clear();
        selectedQuestGiver.rejectedQuests.quests.Clear();
        questManager.GenerateRegularQuests(selectedQuestGiver, questManager.numberOfRegularQuests);

        ShowQuestGiver(selectedQuestGiver);
    }


    /// <summary>
    /// A return of 1 means the hand-in menu has opened and askTokensForQuest points at that quest;
    /// breaking there stops a later quest from overwriting it.
    /// </summary>
    public void CheckToAskTokensForQuestsStoppingAtFirst()
    {
        foreach (Quest q in general.locallyControlledPlayer.questList.quests) // ask for tokens of one quest at a time
        {
            if (CheckToAskTokensForQuest(q) > 0)
                break;
        }
    }

    /// <summary>
    /// Returns 0 without looking at tokens while the quest is postponed, not started, or finished.
    /// For example, Don't Give pressed on turn 10 stores 12, so the check is skipped on turn 11 (12
    /// &gt; 11) and runs again on turn 12.
    /// </summary>
    public int CheckToAskTokensForQuest(Quest q)
    {
        if (q.dontCheckForTokenQuestCompletionBeforeDay > general.worldTurnsManager.worldTurn || q.started <= 0 || q.finished > 0)
            return 0;

        return TryCompleteTokenQuest(q, 1);


    }

    /// <summary>
    /// Opens the hand-in menu for q and records q for the Give and Don't Give buttons; only the
    /// first objective is drawn, and a quest with no objectives closes the menu again.
    /// </summary>
    public void ShowAskQuestItemsMenu(Quest q, QuestGiver qg) // uses types of objective stuff
    {
        if (q == null || qg == null)
        {
            Debug.LogError("ShowAskQuestItemsMenu nulls: quest=" + q + " questGiver=" + qg);           
            return;
        }

        askTokensToCompleteMenu.SetActive(true);
        askTokensForQuest = q;
        askTokensPortrait.sprite = qg.questGiverType.sprite;
        askTokensQGName.text = qg.qGNames.name;

        if (q.questObjectives.Count <= 0)
        {
            Debug.LogError("Quest objectives count not > 0");
            askTokensToCompleteMenu.SetActive(false);
            return;
        }
        // With several objectives the error is logged, and only the first one is still shown.
        if (q.questObjectives.Count > 1)
        {
            Debug.LogError("Multi objective quests not handled");
        }
        
        QuestObjective qobjective = q.questObjectives[0];

        foreach (Transform saveToggle in askTokensObjectiveContent)
        {
            Destroy(saveToggle.gameObject);
        }

        GameObject qoGO = Instantiate(questObjectivePrefab, askTokensObjectiveContent);
        QuestObjectiveUIItem qouiItem = qoGO.GetComponent<QuestObjectiveUIItem>();
        qouiItem.Init(qobjective);       
    }


    /// <summary>
    /// Closes the menu and runs the search with askFirst 0, which consumes one matching token and
    /// adds one to the objective's progress; the giver view is refreshed if it is open on a giver.
    /// </summary>
    public void GiveTokensToCompleteQuest() // give questObjectivge completed
    {
        askTokensToCompleteMenu.SetActive(false);

        if (askTokensForQuest != null)
        {
            if (TryCompleteTokenQuest(askTokensForQuest, 0) > 0)
            {
                if (questListMenu.activeSelf && selectedQuestGiver != null)
                    ShowSelectedQuestGiver(); // update menu, show a quest of it

                return;
            }
        }
        else
        {
            Debug.LogError("GiveTokensToCompleteQuest: askTokensForQuest null");

        }              
    }


    public void DontGiveTokensToCompleteQuest()
    {
        if (askTokensForQuest != null)
        {
            // Postpones the automatic check by two world turns; see CheckToAskTokensForQuest for
            // how that day is compared.
            askTokensForQuest.dontCheckForTokenQuestCompletionBeforeDay = general.worldTurnsManager.worldTurn + 2;
        }
        askTokensToCompleteMenu.SetActive(false);
    }


    /// <summary>
    /// Manual hand-in from the detail panel: askFirst 1 opens the confirmation menu, and a toast
    /// appears when no matching token is found anywhere.
    /// </summary>
    public void TryCompleteSelectedTokenQuest()
    {
        if (selectedQuest != null &&  selectedQuest.finished <= 0)
        {
            if (TryCompleteTokenQuest(selectedQuest, 1) <= 0)
                manageUI.ShowToast(localizationManager.dictionary["world_make_sure_have_token"], Input.mousePosition, 0);
        }
    }

    /// <summary>
    /// Goes through the bring-token objectives in order. For each one it searches availableTokens
    /// first, then the store that matches the objective's token category: world tokens, the token
    /// lists of thing types, or the token lists of abilities. The first match returns 1, so one
    /// call acts on at most one token; 0 means nothing matched.
    /// </summary>
    public int TryCompleteTokenQuest(Quest q, int askFirst)
    {
        Player p = general.locallyControlledPlayer;
        
        foreach (QuestObjective qo in q.questObjectives)
        {

            if (qo.questObjectiveCategory == QuestObjectiveCategory.bringTokenType)
            {
                // own tokens
                for (int iit = p.availableTokens.tokens.Count - 1; iit >= 0; iit--)
                { 
                    if (iit >= p.availableTokens.tokens.Count) continue; // assigned it away!

                    if (TryProgressQuestObjectiveWithToken(qo, p.availableTokens.tokens[iit], p.availableTokens, askFirst) > 0)
                        return 1;
                }

                // own world tokens separate from player
                if (qo.tokenType.tokenCategory == TokenCategory.world)
                {                    
                    for (int ii = p.worldTokens.tokens.Count - 1; ii >= 0; ii--)
                    {
                        if (ii >= p.worldTokens.tokens.Count) continue; // assigned it away!

                        if (TryProgressQuestObjectiveWithToken(qo, p.worldTokens.tokens[ii], p.worldTokens, askFirst) > 0)
                            return 1;
                    }
                }
                else if (qo.tokenType.tokenCategory == TokenCategory.thingType)
                {
                    foreach (ThingType tt in p.thingTypes)
                    {
                        for (int tii = tt.tokenList.tokens.Count; tii >= 0; tii--)
                        {
                            if (tii >= tt.tokenList.tokens.Count) continue; // assigned it away!

                            if (TryProgressQuestObjectiveWithToken(qo, tt.tokenList.tokens[tii], tt.tokenList, askFirst) > 0)
                                return 1;
                        }
                    }
                }
                else if (qo.tokenType.tokenCategory == TokenCategory.ability)
                {
                    foreach (Ability ability in p.abilities) 
                    {
                        for (int i = ability.tokenList.tokens.Count - 1; i >= 0; i--)
                        {
                            if (i >= ability.tokenList.tokens.Count) continue; // assigned it away!

                            if (TryProgressQuestObjectiveWithToken(qo, ability.tokenList.tokens[i], ability.tokenList, askFirst) > 0)
                                return 1;
                        }
                    }
                }
            }           
        }

        return 0;
    }

    /// <summary>
    /// A token matches when it is non-null, its level is at least tokenLevel and its tokenType
    /// equals the objective's. With askFirst above 0 it only opens the menu for the objective's
    /// quest and consumes nothing; otherwise it adds 1 to the objective and removes the token from
    /// tokenList. Both cases return 1.
    /// </summary>
    public int TryProgressQuestObjectiveWithToken(QuestObjective qo, Token t, TokenList tokenList, int askFirst)
    {
        if (t != null && t.level >= qo.tokenLevel && t.tokenType == qo.tokenType)
        {
            if (askFirst > 0)
                ShowAskQuestItemsMenu(qo.quest, qo.quest.questGiver);
            else
            {
                qo.AddAmountDone(1);
                tokenList.RemoveToken(t, 1);
            }
            return 1;
        }
        return 0;
    }


    /// <summary>
    /// Makes qg the selected giver so that the greeting's buttons act on it, and builds the text
    /// from three localized paragraphs separated by blank lines; a sound plays only while
    /// loadSounds is above 0.
    /// </summary>
    public void ShowQuestGiverGreeting(QuestGiver qg)
    {
        if (qg == null)
        {
            Debug.LogError("ShowQuestGiverGreeting: qg null");
            return;
        }
        selectedQuestGiver = qg;
        questGiverGreetingMenu.SetActive(true);
        // show this questgivers portrait
        questGiverGreetingLargePortrait.sprite = qg.questGiverType.spriteLarge;
        questGiverGreetingNameText.text = qg.qGNames.name + "\n(" + qg.qGNames.countryName + ")";
        string text = localizationManager.RTags1(localizationManager.dictionary["quests_greetings_from_x"], qg.qGNames.countryName) + "\n\n";
        text += localizationManager.dictionary["quests_greeting_trade"] + "\n\n";
        text += localizationManager.dictionary["quests_greeting_threat"] + "\n\n";
        questGiverGreetingText.text = text;

        if(general.loadSounds > 0)
            general.manageSound.PlaySoundOnScreenRandom(qg.questGiverType.thingType.thingSoundSet.ready, 0, 0);
    }


    /// <summary>
    /// Closes the greeting and opens the quests of the giver that the greeting selected.
    /// </summary>
    public void ShowQuestsOfQuestGiver()
    {
        questGiverGreetingMenu.SetActive(false);
        ShowQuestGiver(selectedQuestGiver);
    }

    public void CloseQuestGiverGreeting()
    {
        questGiverGreetingMenu.SetActive(false);
    }

    /// <summary>
    /// Opens the quest view first if it is hidden. The market needs playerReputation of at least
    /// minReputationToUnlockQGMarket: at the value 1 that Init sets, reputation 0 shows a toast and
    /// reputation 1 opens the market.
    /// </summary>
    public void TryTradeWithQuestGiver()
    {
        if (selectedQuestGiver == null)
            return;

        if (!questListMenu.activeSelf)
            ShowQuestGiver(selectedQuestGiver);
        
        if (selectedQuestGiver.playerReputation >= minReputationToUnlockQGMarket)
            general.manageTokenMarket.ShowTokenMarketMenu(selectedQuestGiver.tokenMarket);
        else
            manageUI.ShowToast(localizationManager.dictionary["quests_need_more_rep_to_trade"], Input.mousePosition, 0);        
    }

    /// <summary>
    /// Stores the giver and the target circle for the confirm button; the parameter shares the
    /// field's name, so the assignment uses this.
    /// </summary>
    public void ShowReputationLossWarningBeforeAttack(QuestGiver qg, WorldCircle circleWereConsideringAttacking)
    {
        
        if(qg == null)
        {
            Debug.LogError("ShowReputationLossWarningBeforeAttack: qg null");
            return;
        }
        selectedQuestGiver = qg;
        this.circleWereConsideringAttacking = circleWereConsideringAttacking;

        reputationLossWarningMenu.SetActive(true);
        // show this questgivers portrait
        reputationLossWarningLargePortrait.sprite = qg.questGiverType.spriteLarge;
        reputationLossWarningNameText.text = qg.qGNames.name + "\n(" + qg.qGNames.countryName + ")";
        
    }


    /// <summary>
    /// A toast appears only when the giver type's threats text has content.
    /// </summary>
    public void ReviewQuestGiverThreats()
    {
        if(selectedQuestGiver == null)
        {
            Debug.LogError("ReviewQuestGiverThreats: selectedQuestgiver null");
            return;
        }

        string t = selectedQuestGiver.questGiverType.GetThreatsString();
        if (t != "")
        {            
            manageUI.ShowToast(t, Input.mousePosition, 0);
        }
    }

    /// <summary>
    /// Closes the warning and moves the local player's thing to the stored circle; when no circle
    /// is stored, it only closes.
    /// </summary>
    public void AttackFromRepLossWarning()
    {
        reputationLossWarningMenu.SetActive(false);

        if(circleWereConsideringAttacking != null)
        {
            general.worldManager.MoveLocalPlayerThingToCircle(circleWereConsideringAttacking);
        }
    }

    /// <summary>
    /// Only closes the warning; the stored circle stays until it is replaced or CleanLastGame runs.
    /// </summary>
    public void DontAttackOnRepLossWarning()
    {
        reputationLossWarningMenu.SetActive(false);
    }

}
