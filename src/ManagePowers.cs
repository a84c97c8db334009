/*
 * Lets the player spend reputation with the selected quest giver on favors ("powers"). Every menu
 * reads the giver from QuestUI.selectedQuestGiver, so that must stay set across each flow.
 * TryApplyPower checks use limits, one-life mode and reputation. It then either applies an instant
 * effect and charges at once, or opens a second step that charges later: the token upgrade list,
 * the specific-token search, or circle selection on the world map. The circle flow runs
 * StartSelectingCircleToHelpInBattle, TrySelectCircle, then ConfirmSelectCircle, which reads
 * selectedPowerType and lookingAtWorldCircle stored by the earlier steps. After the battle,
 * RestoreOrCleanHelpCircleAfterBattle undoes the helper's diplomacy and position changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class ManagePowers : MonoBehaviour
{   
    //AskFavorMenu
    public GameObject askFavorMenu;
    public Text askFavorQGName;
    public Image askFavorQGPortrait;  
    public Text askFavorReputationText;
    public GameObject chooseFavorTypePrefab;
    public Transform chooseFavorTypeContent;
    /// <summary>
    /// Set by TryApplyPower before it dispatches, cleared by RecreateOneOfEachToken, and read by
    /// ConfirmSelectCircle to decide which effect a confirmed circle gets.
    /// </summary>
    public PowerType selectedPowerType;

    public GameObject chooseTokenToUpgradeMenu;
    public Transform chooseTokenToUpgradeContent;
    public Text chooseTokenToUpgradeReputationText;

    public GameObject askForSpecificTokenMenu;
    public Transform askForSpecificTokenContent;
    public Text askForSpecificTokenReputationText;
    public InputField askForSpecificTokenFilterInput;
    /// <summary>
    /// Catalogue holding one token for each token type in use, built by RecreateOneOfEachToken; the
    /// specific-token search filters this list instead of creating tokens each time.
    /// </summary>
    public TokenList oneOfEachToken;
    public Scrollbar askForSpecificTokenScrollBar;

    /// <summary>
    /// none hides the world selection panel; askHelp is the only mode RefreshSelectCircleUI fills
    /// in.
    /// </summary>
    public SelectCircleMode selectCircleMode;
    public GameObject selectCircleWorldPanel;
    public Text selectCircleTitle;
    public Text selectCircleReputationText;
    public Image selectCircleQGPortrait;
    /// <summary>
    /// Circle chosen in TrySelectCircle and waiting in the confirm dialog; ConfirmSelectCircle
    /// refuses to run while it is null.
    /// </summary>
    WorldCircle lookingAtWorldCircle;

    public GameObject confirmSelectCircleMenu;
    public Text confirmSelectCircleTitle;
    public Text confirmSelectCircleDescription;
    public Text confirmSelectCircleRepCost;
    public Text confirmSelectCircleYourRep;
    public Image confirmSelectCircleQuestGiverPortrait;


    General general;
    ManageContent manageContent;
    ManageUI manageUI;
    QuestUI questUI;
    LocalizationManager localizationManager;
    TokenAssigningUI tokenAssigningUI;
    WorldManager worldManager;

    /// <summary>
    /// Caches sibling components on the same GameObject; it must run before any other method here,
    /// since they all dereference these fields.
    /// </summary>
    public void Init()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        manageUI = GetComponent<ManageUI>();
        questUI = GetComponent<QuestUI>();
        tokenAssigningUI = GetComponent<TokenAssigningUI>();
        worldManager = GetComponent<WorldManager>();
        localizationManager = GetComponent<LocalizationManager>();
    }
    /// <summary>
    /// Rebuilds the token catalogue for the new content and leaves any circle-selection mode, which
    /// also hides the world panel.
    /// </summary>
    public void NewGame()
    {
        RecreateOneOfEachToken();
        CancelSelectCircle();
    }
    public void RecreateOneOfEachToken()
    {
        // Capacity equals the number of token types, so one token per type always fits even though
        // null and unused types are skipped.
        oneOfEachToken = new TokenList("one_of_each", manageContent.tokenTypes.Count, general, TokenCategory.any, null);
        oneOfEachToken.cantRemoveTokens = 1;
        selectedPowerType = null;

        

        foreach (TokenType tt in manageContent.tokenTypes)
        {
            if (tt != null)
            {
                // Types with notUsed above zero are excluded, so they can never be asked for as a
                // favor.
                if (tt.notUsed <= 0)
                {
                    // The second argument is the level, as TryGainTokenWithFavor passes
                    // token.level there, so each catalogue entry is level 1.
                    oneOfEachToken.AddToken(general.manageTokens.CreateToken(tt, 1, -1), 0);
                }
            }
        }
    }
    public void ShowAskFavorMenu()
    {
        // Without a selected giver there is no name, portrait or power list to show; the error is
        // logged only in the editor.
        QuestGiver qg = questUI.selectedQuestGiver;
        if (qg == null)
        {
            if (Application.isEditor)
            {
                Debug.LogError("Selected questgiver null");
            }
            return;
        }

        askFavorQGName.text = qg.qGNames.name;
        askFavorQGPortrait.sprite = qg.questGiverType.sprite;
        askFavorReputationText.text = localizationManager.dictionary["menus_your_reputation"] + ": " + qg.playerReputation;

        askFavorMenu.SetActive(true);

        // Only children tagged AskFavorOption are removed, so the content's other children, such
        // as whatever sits at index 0, survive. Destroy is deferred to the end of the frame, so
        // the old options still count as siblings while the new ones are inserted.
        foreach (Transform child in chooseFavorTypeContent)
        {
            if (child.tag == "AskFavorOption")
            {
                Destroy(child.gameObject);
            }
        }
        
       
        // Walking backwards and inserting each option at sibling index 1 keeps the list order. For
        // powers [A, B, C], C goes to 1, then B pushes it down, then A, giving A, B, C after the
        // child at index 0.
        for (int i = qg.questGiverType.powerTypes.Count - 1; i >= 0; i--)
        {
            PowerType pt = qg.questGiverType.powerTypes[i];
            GameObject powerObj = Instantiate(chooseFavorTypePrefab, chooseFavorTypeContent);
            powerObj.transform.SetSiblingIndex(1);
            powerObj.GetComponent<ChooseThisFavor>().Init(pt, qg, general);
        }
    }
    /// <summary>
    /// Returns to the quest giver view only when a giver is still selected; otherwise the menu just
    /// closes.
    /// </summary>
    public void CloseAskFavorMenu()
    {
        askFavorMenu.SetActive(false);
        if (questUI.selectedQuestGiver != null)
        {
            questUI.ShowSelectedQuestGiver();
        }
    }
    /// <summary>
    /// Checks run in this order: nulls, remaining uses, one-life mode, then reputation. Instant
    /// powers charge reputation and spend a use here. The three menu-based powers charge nothing
    /// here; their own confirm methods price each token or circle.
    /// </summary>
    public void TryApplyPower(PowerType p, QuestGiver qg)
    {
        if (p == null || qg == null)
        {
            Debug.LogError("TryApplyPower: nulls. qg = " + qg + " powerType = " + p);
            return;
        }
        // A maxUses of -1 means unlimited, so the remaining-uses check is skipped entirely.
        if (p.maxUses != -1)
        {
            if (qg.GetRemainingPowerUsesFor(p) <= 0)
            {
                general.manageSound.PlayCantSound();
                manageUI.ShowToast(localizationManager.dictionary["powers_cant_do_so_many_times"], Input.mousePosition);
                return;
            }
        }
        // Gaining lives is refused in one-life mode even when the player can afford it.
        if (p.id == (int)PowerID.alterLives)
        {
            if (general.oneOverWorldLifeMode > 0)
            {
                general.manageSound.PlayCantSound();
                manageUI.ShowToast(localizationManager.dictionary["powers_cant_gain_life_in_one_life_mode"], Input.mousePosition);
                return;
            }
        }

        

        // The price is floored at 1, so a power whose GetPrice returns 0 or less still needs and
        // costs 1 reputation.
        int price = Mathf.Max(1, p.GetPrice());
        if (qg.playerReputation >= price)
        {
            // Stored before the switch so the circle flow can later tell which power it is
            // completing.
            selectedPowerType = p;
            switch (p.id)
            {
                case (int)PowerID.alterMoney:
                    // p.amount is added as is, so its sign decides whether money is given or
                    // taken.
                    general.locallyControlledPlayer.resources[0] += p.amount;
                    qg.ChangePlayerRep(-price);
                    qg.TrySpendPowerUses(p);                    
                    ShowFavorGranted(p, price);
                    break;
                case (int)PowerID.alterLives:
                    general.locallyControlledPlayer.overworldLives += p.amount;
                    qg.ChangePlayerRep(-price);
                    qg.TrySpendPowerUses(p);                    
                    ShowFavorGranted(p, price);
                    break;
                case (int)PowerID.alterReputation:
                    // Every other quest giver's reputation shifts by the amount; the paying giver
                    // is skipped by id and only loses the price through ChangePlayerRep below.
                    foreach (QuestGiver qgOther in general.questManager.questGivers)
                    {
                        if (qgOther != null)
                        {
                            if (qgOther.id != qg.id)
                            {
                                qgOther.playerReputation += p.amount;
                            }
                        }
                    }
                    qg.ChangePlayerRep(-price);
                    qg.TrySpendPowerUses(p);
                    ShowFavorGranted(p, price);
                    break;
                case (int)PowerID.rerollMarket:
                    // Rerolls every row of every token market, skipping null markets and rows.
                    foreach (TokenMarket tm in general.manageTokenMarket.tokenMarkets)
                    {
                        if (tm != null)
                        {
                            foreach(TokenMarketRow tmr in tm.tokenMarketRows)
                            {
                                if(tmr!=null)
                                {
                                    tmr.ReRoll();
                                }
                            }
                        }
                    }
                    qg.ChangePlayerRep(-price);
                    qg.TrySpendPowerUses(p);                    
                    ShowFavorGranted(p, price);
                    break;
                // These three cases open a further menu; selectedPowerType stays set, but no
                // reputation or use is spent until the player picks a token or circle.
                case (int)PowerID.changeTokenLevel:
                    ShowChooseTokenToUpgradeMenu();
                    break;
                case (int)PowerID.controlTokenTypes:
                    ShowAskForSpecificTokenMenu();
                    break;
                case (int)PowerID.moveAndAttackWithCircles:
                    StartSelectingCircleToHelpInBattle();
                    break;

                // An unknown power id costs nothing; only the refusal sound plays, and the log
                // appears only in the editor.
                default:
                    general.manageSound.PlayCantSound();
                    if (Application.isEditor)
                    {
                        Debug.LogError("ApplyPower: Powertype not handled: " + p.id + " " + p.techName);
                    }
                    break;
            }
        }
        else
        {
            general.manageSound.PlayCantSound();
            // RTags2 fills the message's two tags with the player's name and the price that was
            // not reached.
            general.manageUI.ShowToast(localizationManager.RTags2(localizationManager.dictionary["powers_need_more_reputation"], general.localPlayerName, "" + price), Input.mousePosition);
        }
    }
    /// <summary>
    /// Shows what was granted and how much reputation it cost, then rebuilds the ask-favor menu.
    /// That also reactivates the menu and updates its reputation text.
    /// </summary>
    public void ShowFavorGranted(PowerType p, int price)
    {
        String s = localizationManager.RTags1(localizationManager.dictionary["powers_favor_granted"], p.GetDescription(localizationManager));
        s += " " + localizationManager.RTags1(localizationManager.dictionary["powers_reputation_spent"], "" + price);
        general.manageUI.ShowToast(s, Input.mousePosition);
        general.managePowers.ShowAskFavorMenu();
    }
    /// <summary>
    /// Same as ShowFavorGranted, but the toast names the token received instead of the power's
    /// description.
    /// </summary>
    public void ShowFavorGrantedGetToken(PowerType p, int price, Token t)
    {
        String s = localizationManager.RTags1(localizationManager.dictionary["powers_favor_granted_get_token"], t.tokenType.GetEpicName());
        s += " " + localizationManager.RTags1(localizationManager.dictionary["powers_reputation_spent"], "" + price);
        general.manageUI.ShowToast(s, Input.mousePosition);
        general.managePowers.ShowAskFavorMenu();
    }    
    /// <summary>
    /// Gathers every upgradable token the local player owns: available tokens, each ability's
    /// tokens and each thing type's tokens. Null slots are skipped.
    /// </summary>
    public void ShowChooseTokenToUpgradeMenu()
    {
        // No local player means nothing to upgrade; it returns silently without opening the menu.
        Player localPlayer = general.locallyControlledPlayer;
        if (localPlayer == null)
        {
            return;
        }
        if (questUI.selectedQuestGiver == null)
        {
            Debug.LogError("ShowChooseTokenToUpgradeMenu: selectedquestgiver null");
            return;
        }
        chooseTokenToUpgradeMenu.SetActive(true);
        chooseTokenToUpgradeReputationText.text = localizationManager.dictionary["menus_your_reputation"] + ": " + questUI.selectedQuestGiver.playerReputation;

        foreach (Transform child in chooseTokenToUpgradeContent)
        {
            Destroy(child.gameObject);
        }
        // Tokens are collected first so the TokenList below can be created with an exact capacity.
        List<Token> ts = new List<Token>();
        foreach (Token t in localPlayer.availableTokens.tokens)
        {
            if (t != null)
            {
                ts.Add(t);
            }
        }
        foreach (Ability a in localPlayer.abilities)
        {
            foreach (Token t in a.tokenList.tokens)
            {
                if (t != null)
                {
                    ts.Add(t);
                }
            }
        }
        foreach (ThingType pgtt in localPlayer.thingTypes)
        {
            foreach (Token t in pgtt.tokenList.tokens)
            {
                if (t != null)
                {
                    ts.Add(t);
                }
            }
        }
        TokenList tl = new TokenList("choose_upgrade", ts.Count, general, TokenCategory.any, localPlayer);
        foreach (Token t in ts)
        {
            tl.AddToken(t, 0);
        }


        // Each slot is shown with the favorUpgradeThisToken category, which marks the list as the
        // upgrade-by-favor choice.
        general.tokenAssigningUI.ShowTokenList(tl, general.tokenAssigningUI.tokenUISlotPrefab, chooseTokenToUpgradeContent, TokenUISlotCategory.favorUpgradeThisToken);
    }
    public void CloseChooseTokenToUpgrade()
    {
        chooseTokenToUpgradeMenu.SetActive(false);
    }
    /// <summary>
    /// Cost is the token's GetPrice(1000, 0) scaled by tokensPerUpgrade as a percent, with integer
    /// division. For example, 250 * 40 / 100 = 100. There is no floor of 1 here, so 2 * 40 / 100
    /// gives 0.
    /// </summary>
    public int GetUpgradeTokenRepCost(Token token)
    {
        if (token == null)
        {
            return 0;
        }

        return token.GetPrice(1000, 0) * general.tokensPerUpgrade / 100;
    }
    /// <summary>
    /// Uses the same formula as GetUpgradeTokenRepCost, so asking for a token costs what upgrading
    /// it would.
    /// </summary>
    public int GetAskSpecificTokenRepPrice(Token token)
    {
        if (token == null)
        {
            return 0;
        }

        return token.GetPrice(1000, 0) * general.tokensPerUpgrade / 100;
    }
    /// <summary>
    /// Upgrades one token for reputation and then recalculates only the stats its category affects.
    /// </summary>
    public void TryUpgradeTokenWithFavor(Token token)
    {
        if (token == null)
        {
            return;
        }
        if (questUI.selectedQuestGiver == null)
        {
            Debug.LogError("TryUpgradeTokenWithFavor: selectedquestgiver null");
            return;
        }
        // The max-level check comes before pricing, so a maxed token never costs anything.
        if (token.level >= token.tokenType.maxLevel)
        {
            manageUI.ShowToast(localizationManager.dictionary["tokens_max_level_reached"], Vector3.zero);
            general.manageSound.PlayCantSound();
            return;
        }
        int price = GetUpgradeTokenRepCost(token);
        if (questUI.selectedQuestGiver.playerReputation >= price)
        {
            questUI.selectedQuestGiver.ChangePlayerRep(-price);
            // Spends a use of the power at index 5 of the content power list, the same entry
            // passed to ShowFavorGranted below.
            questUI.selectedQuestGiver.TrySpendPowerUses(general.manageContent.powerTypes[5]);            
            token.UpgradeNoCalcStats();
            // After UpgradeNoCalcStats, stats are refreshed here per category: abilities and thing
            // types share one recalculation, and recruits use another.
            if (token.tokenType.tokenCategory == TokenCategory.ability || token.tokenType.tokenCategory == TokenCategory.thingType)
            {
                general.locallyControlledPlayer.CalcStatsForThingTypesAndAbilities();
            }
            if (token.tokenType.tokenCategory == TokenCategory.recruit)
            {
                general.locallyControlledPlayer.CalcStatsWithRecruitTokens();
            }
            // Rebuilds the list while it is open so the new level and reputation appear.
            if (chooseTokenToUpgradeMenu.activeSelf == true)
            {
                ShowChooseTokenToUpgradeMenu();
            }
            ShowFavorGranted(manageContent.powerTypes[5], price);
        }
        else
        {
            general.manageSound.PlayCantSound();
            general.manageUI.ShowToast(localizationManager.RTags2(localizationManager.dictionary["powers_need_more_reputation"], general.localPlayerName, "" + price), Input.mousePosition);
        }
    }
    /// <summary>
    /// Clears the filter without firing its change listeners, focuses the field so typing goes
    /// straight in, then fills the list once.
    /// </summary>
    public void ShowAskForSpecificTokenMenu()
    {
        askForSpecificTokenMenu.SetActive(true);
        askForSpecificTokenFilterInput.SetTextWithoutNotify("");
        askForSpecificTokenFilterInput.Select();
        RefreshAskForSpecificTokenSearchResults();
    } 
    /// <summary>
    /// Rebuilds the search results from the catalogue, matching the trimmed, lower-cased filter
    /// against each type's full name.
    /// </summary>
    public void RefreshAskForSpecificTokenSearchResults()
    {
        if (questUI.selectedQuestGiver == null)
        {
            Debug.LogError("RefreshAskForSpecificTokenSearchResults: selectedQuestGiver null");
            return;
        }
        askForSpecificTokenReputationText.text = localizationManager.dictionary["menus_your_reputation"] + ": " + questUI.selectedQuestGiver.playerReputation;
        foreach (Transform child in askForSpecificTokenContent)
        {
            Destroy(child.gameObject);
        }
        // Capacity equals the token type count, enough because the catalogue holds at most one
        // token per type.
        TokenList tl = new TokenList("ask_specific", manageContent.tokenTypes.Count, general, TokenCategory.any, null);
        
        string filter = "";
        if(askForSpecificTokenFilterInput!=null)
        {
            filter = askForSpecificTokenFilterInput.text;
        }
        // An empty filter matches everything, since Contains("") is true. A filter of " Fire "
        // becomes "fire" and matches any full name containing it in any case.
        filter = filter.Trim().ToLower();

        foreach (Token t in oneOfEachToken.tokens)
        {
            if (t != null)
            {
                if (t.tokenType.notUsed <= 0)
                {
                    // Recruit tokens are never offered here, even though the catalogue contains
                    // them.
                    if (t.tokenType.tokenCategory != TokenCategory.recruit)
                    {
                        if (t.tokenType.GetFullName().ToLower().Contains(filter) == true)
                        {
                            tl.AddToken(t, 0);
                        }
                    }
                }
            }
        }
        tokenAssigningUI.ShowTokenList(tl, tokenAssigningUI.tokenUISlotPrefab, askForSpecificTokenContent, TokenUISlotCategory.favorAskForSpecificToken);
        // For a vertical scrollbar, value 1 is the top, so each new search starts at the first
        // result.
        askForSpecificTokenScrollBar.value = 1;//scroll to top
    }
    public void ResetAskSpecificTokenFilter()
    {
        askForSpecificTokenFilterInput.SetTextWithoutNotify("");
        RefreshAskForSpecificTokenSearchResults();
    }
    public void CloseAskForSpecificTokenMenu()
    {
        askForSpecificTokenMenu.SetActive(false);
    }
    /// <summary>
    /// Gives the player a new token of the chosen catalogue entry's type and level, paid with
    /// reputation.
    /// </summary>
    public void TryGainTokenWithFavor(Token token)
    {
        if (token == null)
        {
            return;
        }
        if (questUI.selectedQuestGiver == null)
        {
            Debug.LogError("TryUpgradeTokenWithFavor: selectedquestgiver null");
            return;
        }
        int price = GetAskSpecificTokenRepPrice(token);
        if (questUI.selectedQuestGiver.playerReputation >= price)
        {
            // A fresh token is created, so the chosen catalogue entry itself is left in the
            // catalogue.
            Token newToken = general.manageTokens.CreateToken(token.tokenType, token.level, -1);
            if (newToken != null)
            {
                // Reputation and the use are spent only when AddToken returns above zero;
                // otherwise the inventory-full message shows and nothing is charged.
                if(general.locallyControlledPlayer.availableTokens.AddToken(newToken, 1) > 0)
                {
                    questUI.selectedQuestGiver.ChangePlayerRep(-price);
                    questUI.selectedQuestGiver.TrySpendPowerUses(general.manageContent.powerTypes[7]);
                    // Unity objects convert to false when unassigned or destroyed, so the label is
                    // updated only if it still exists.
                    if (askForSpecificTokenReputationText)
                    {
                        askForSpecificTokenReputationText.text = localizationManager.dictionary["menus_your_reputation"] + ": " + questUI.selectedQuestGiver.playerReputation;
                    }
                    ShowFavorGrantedGetToken(manageContent.powerTypes[5], price, newToken);
                }
                else
                {
                    string s = localizationManager.dictionary["menus_inventory_full"] + " " + localizationManager.dictionary["menus_inventory_full_please_sell_or_equip"];
                    manageUI.ShowToast(s, Input.mousePosition);
                }
            }
            else
            {
                Debug.LogError("TryGainTokenWithFavor: newtoken creation failed, null");
            }            
        }
        else
        {
            general.manageSound.PlayCantSound();
            general.manageUI.ShowToast(localizationManager.RTags2(localizationManager.dictionary["powers_need_more_reputation"], general.localPlayerName, "" + price), Input.mousePosition);
        }
    }
    /// <summary>
    /// Passed to CancelHelpInBattle when a new helper circle replaces old ones; the after-battle
    /// cleanup passes 0 instead.
    /// </summary>
    const int unleashAnger = 1;
    /// <summary>
    /// Enters circle selection and hides the favor and quest list menus so the world map can be
    /// clicked.
    /// </summary>
    public void StartSelectingCircleToHelpInBattle()
    {
        if (questUI.selectedQuestGiver == null)
        {
            Debug.LogError("StartSelectingCircleToHelpInBattle: qg null");
            return;
        }
        selectCircleMode = SelectCircleMode.askHelp;
        askFavorMenu.SetActive(false);
        general.questUI.questListMenu.SetActive(false);
        RefreshSelectCircleUI();
    }
    /// <summary>
    /// Refreshes the badges of all discovered circles whatever the mode, then shows the panel only
    /// for a handled mode with a selected giver.
    /// </summary>
    void RefreshSelectCircleUI()//thingwindow open / close
    {
        QuestGiver qg = questUI.selectedQuestGiver;
        foreach (WorldCircle worldCircle in general.worldManager.worldCircles)
        {
            if (worldCircle != null)
            {//refresh all around, so that there won't be weird ghosting around
                if (worldCircle.discovered > 0)
                {
                    worldCircle.RefreshCircleBadgeContentDontCreateNew();
                }
            }
        }
        // Leaving the mode or losing the giver hides the panel; the badge refresh above has
        // already run.
        if (selectCircleMode == SelectCircleMode.none || qg == null)
        {
            selectCircleWorldPanel.SetActive(false);
            return;
        }
        selectCircleWorldPanel.SetActive(true);
        if (selectCircleMode == SelectCircleMode.askHelp)
        {
            selectCircleTitle.text = localizationManager.dictionary["powers_select_circle_help_world_title"];
            selectCircleReputationText.text = "" + qg.playerReputation;
            selectCircleQGPortrait.sprite = qg.questGiverType.sprite;
        }
        else
        {
            Debug.LogError("Select circle mode not handled: " + selectCircleMode);
        }
    }
    public void CancelSelectCircle()
    {     
        selectCircleMode = SelectCircleMode.none;
        RefreshSelectCircleUI();
    }
    /// <summary>
    /// The cost is the circle owner's strength divided by 500, at least 1. Strength 1800 gives 3,
    /// and strength 499 gives 0, which clamps to 1.
    /// </summary>
    public int GetAskCircleForHelpReputationCost(WorldCircle wc)//trytselectcircle, circle text
    {
        if (wc == null)
        {
            if (Application.isEditor)
            {
                Debug.LogError("GetAskCircleForHelpReputationCost: wc null");
            }
            return 0;
        }
        return (int)Mathf.Clamp(wc.GetPlayerStrength(wc.player) / 500, 1, int.MaxValue);
    }

    /// <summary>
    /// Checks affordability before opening the confirm dialog. Nothing is spent here; the circle is
    /// only remembered.
    /// </summary>
    public void TrySelectCircle(WorldCircle wc)
    {
        QuestGiver qg = questUI.selectedQuestGiver;
        if (qg == null)
        {
            Debug.LogError("ShowConfirmationToSelectCircle: qg null");
            return;
        }
        int price = general.managePowers.GetAskCircleForHelpReputationCost(wc);
        if (qg.playerReputation < price)
        {
            manageUI.ShowToast(localizationManager.RTags2(localizationManager.dictionary["powers_need_more_reputation"], general.localPlayerName, "" + price), Input.mousePosition);
            return;
        }
        lookingAtWorldCircle = wc;
        confirmSelectCircleMenu.SetActive(true);
        
        confirmSelectCircleTitle.text = localizationManager.dictionary["powers_select_circle_help_battle"];

        string desc = "";
        desc += "* " + localizationManager.dictionary["powers_select_circle_help_battle_tip4"];
        desc += "\n\n*" + localizationManager.dictionary["powers_select_circle_help_battle_tip1"];

        confirmSelectCircleDescription.text = desc;
        confirmSelectCircleRepCost.text = localizationManager.dictionary["menus_reputation_cost"] + ": " + price;
        confirmSelectCircleYourRep.text = localizationManager.dictionary["menus_your_reputation"] + ": " + questUI.selectedQuestGiver.playerReputation;
        confirmSelectCircleQuestGiverPortrait.sprite = qg.questGiverType.sprite;
    }
    /// <summary>
    /// Re-checks all state, since the dialog may have stayed open while things changed. The price
    /// is recalculated from the circle's current strength.
    /// </summary>
    public void ConfirmSelectCircle()
    {
       
        if (selectCircleMode == SelectCircleMode.none)
        {
            Debug.LogError("ConfirmSelectCircle: mode none");
            return;
        }
        if (lookingAtWorldCircle == null)
        {
            Debug.LogError("ConfirmSelectCircle: lookingAtWorldCircle null");
            return;
        }
        QuestGiver qg = questUI.selectedQuestGiver;
        if (qg == null)
        {
            Debug.LogError("ConfirmSelectCircle: qg null");
            return;
        }
        if(selectedPowerType == null)
        {
            Debug.LogError("ConfirmSelectCircle: selected powertype null");
            return;
        }
        
        // The dialog closes before the price check, so if reputation fell below the new price,
        // nothing happens and no message is shown.
        confirmSelectCircleMenu.SetActive(false);
        int price = general.managePowers.GetAskCircleForHelpReputationCost(lookingAtWorldCircle);
        if (qg.playerReputation >= price)
        {
            qg.ChangePlayerRep(-price);
            // Spends a use of the power at index 0 of the content power list.
            qg.TrySpendPowerUses(general.manageContent.powerTypes[0]);
            if (selectedPowerType.id == (int)PowerID.moveAndAttackWithCircles)
            {
                // Every circle's help mark is cancelled first, so after this step only the newly
                // chosen circle is marked.
                foreach (WorldCircle worldCircle in general.worldManager.worldCircles)
                {
                    if (worldCircle != null)
                    {
                        worldCircle.CancelHelpInBattle(unleashAnger);//release anger circles when new one gets in
                    }
                }
                lookingAtWorldCircle.MarkToHelpInNextBattle(qg, price);                
                // ShowFavorGranted reopens the favor menu. The next steps then leave selection
                // mode, close that menu, which shows the giver, and finally hide the giver view,
                // returning to the map.
                ShowFavorGranted(selectedPowerType, price);
                CancelSelectCircle();
                CloseAskFavorMenu();
                questUI.HideQuestGiverView();
            }
            else
            {
                Debug.LogError("ConfirmSelectCircle: selectedPowerType not handled: " + selectedPowerType.techName);
            }
            

        }
    }
    public void CloseConfirmSelectCircle()
    {
        confirmSelectCircleMenu.SetActive(false);
    }
    /// <summary>
    /// Returns the first circle in world order that is marked to help and has a helping giver, or
    /// null when there is none.
    /// </summary>
    public WorldCircle GetFirstHelpCircle()//battlemanager
    {
        foreach (WorldCircle wc in worldManager.worldCircles)
        {
            if (wc != null)
            {
                if (wc.markedToHelpInBattle > 0)
                {
                    if (wc.questGiverWhoHelpsInBattle != null)
                    {
                        return wc;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Undoes the help arrangement recorded in WorldManager after a battle, then clears those
    /// records.
    /// </summary>
    public void RestoreOrCleanHelpCircleAfterBattle()
    {

        WorldCircle helpC = worldManager.lastBattleHelpCircle;
        WorldCircle battleWC = worldManager.lastBattle.worldCircle;
        // No helper in the last battle means nothing to restore.
        if (helpC == null)
        {
            return;
        }
        if (battleWC == null)
        {
            Debug.LogError("RestoreOrCleanHelpCircleAfterBattle: helpC not null but battleCircle null");
            return;
        }        
        if (general.locallyControlledPlayer != null)
        {//Rediplomatize
            // Restores both directions of diplomacy between the helper and the local player to the
            // values saved before the battle, then recolours players to match.
            worldManager.lastBattleHelpPlayer.diplomacy[general.locallyControlledPlayer.id] = worldManager.lastBattleHelpPlayerOldDiplomacy;
            general.locallyControlledPlayer.diplomacy[worldManager.lastBattleHelpPlayer.id] = worldManager.lastBattleLocalPlayerDiplomacyTowardsHelper;//in case a ceasfire or something else changed it during battle
            general.manageColorSchemes.RefreshAllPlayersColors();
        }
        else
        {
            Debug.LogError("RestoreOrCleanHelpCircleAfterBattle: Localplayer null");
        }

        // The helper's strength is recalculated at the battle circle; above zero means some of its
        // forces remain there.
        battleWC.CalcPlayerStrength(helpC.player, 1);
        if (battleWC.GetPlayerStrength(helpC.player) > 0)
        {
            // Surviving forces and content go back from the battle circle to the helper's own
            // circle.
            worldManager.MoveAllThingsAndContent(battleWC, helpC, helpC.player);//if they won or draw. helper player won't remain attacker.. Well only if destination end up being battle

            // The loop runs backwards because tokens are removed from this list inside it. Tokens
            // recorded in lastBattleHelperCircleTokens stay with the helper; the rest move to the
            // battle circle.
            for (int i = helpC.rewardTokenList.tokens.Count - 1; i >= 0; i--)//clean unclaimed rewards, move to battle
            {
                Token t = helpC.rewardTokenList.tokens[i];
                if (t != null)
                {
                    if (worldManager.lastBattleHelperCircleTokens.Contains(t) == false)//don't return converted creatures, they have already changed to... plunder? or just trash? Currently plunder
                    {
                        battleWC.rewardTokenList.AddToken(t, 1);
                        helpC.rewardTokenList.RemoveToken(t, 1);

                        if (Application.isEditor)
                        {
                            Debug.Log("Returned: " + t.ToStringCustom());
                        }
                    }
                }
            }
        }
        // Reward visuals are rebuilt on both circles whether or not any tokens moved.
        battleWC.ReCreateRewardTokenVisuals();
        helpC.ReCreateRewardTokenVisuals();//clear return tokens too

        // Cancels with 0 here, where a new helper selection passes unleashAnger.
        helpC.CancelHelpInBattle(0);//To end teleportation state of player color fx too        
        helpC.RefreshCircleBadgeContentDontCreateNew();//To end border

        helpC.RefreshThingVisualPositionsInstantly();

        // Clearing these makes later calls return early at the helper check; both diplomacy
        // records fall back to neutral.
        worldManager.lastBattleHelpPlayer = null;
        worldManager.lastBattleHelpCircle = null;
        worldManager.lastBattleHelpPlayerOldDiplomacy = (int)Diplomacy.neutral;
        worldManager.lastBattleLocalPlayerDiplomacyTowardsHelper = (int)Diplomacy.neutral;
    }
}
