/*
 * Drives the token market screen for the locally controlled player, who pays and is paid in
 * resources[0]. The component keeps every market, and the first one, created by NewGame, is the
 * basic market. Opening a market first applies the player's world-token modifiers. It then shows
 * the player's inventory and up to the market's row and column limits of stock, with the seller
 * taken from a matching quest giver. Update keeps the sell button and discount text current each
 * frame while the menu is open. World-turn and discovery events are forwarded to every market.
 * Init must run before Update, since Update reads the fetched components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManageTokenMarket : MonoBehaviour
{
    //general
    public GameObject tokenMarketMenu;
    public Transform playerInventoryContent;

    //rows
    public GameObject tokenMarketRowUIPrefab;
    public Transform tokenMarketRowsContent;

    //buttons
    public Button sellButton;
    public Text sellButtonText;

    //discount
    public Text discountText;
    public Text discountSmallText;
    public GameObject staleMarketMessageObject;

    //seller
    public Image sellerPortrait;
    public Text sellerName;
    public GameObject backToQuestGiverObject;
    public Sprite basicMarketSellerPortrait;

    /// <summary>
    /// Market ids are their index at creation, so tokenMarkets[0] is the basic market after
    /// NewGame.
    /// </summary>
    public List<TokenMarket> tokenMarkets = new List<TokenMarket>();
    public TokenMarket selectedMarket;

    private General general;
    private ManageContent mg;
    private ManageUI manageUI;
    private ManageSound manageSound;
    private TokenAssigningUI tokenAssigningUI;
    private LocalizationManager localizationManager;

    /// <summary>
    /// rowsMax and maxColumns are set in Init. Every market generates rowsMax rows sized to
    /// maxColumns, and both values also cap the row and column bonuses from world tokens.
    /// </summary>
    public int rowsMax;
    public int maxColumns;

    public void Init()
    {
        general = GetComponent<General>();
        mg = GetComponent<ManageContent>();
        manageUI = GetComponent<ManageUI>();
        manageSound = GetComponent<ManageSound>();
        tokenAssigningUI = GetComponent<TokenAssigningUI>();
        localizationManager = GetComponent<LocalizationManager>();

        rowsMax = 7;
        maxColumns = 5;
    }

    private void Update()
    {
        // Skips the per-frame refresh until the local player and its resources exist.
        if (general.locallyControlledPlayer == null || general.locallyControlledPlayer.resources == null || general.locallyControlledPlayer.resources.Count <= 0)
            return;

        if (!tokenMarketMenu.activeSelf || selectedMarket == null)
            return;

        if (sellButton)
        {
            if (tokenAssigningUI.selectedTokenUISlot != null && tokenAssigningUI.selectedTokenUISlot.token != null)
            {
                sellButton.interactable = true;
                // The sell price uses the same factors as TrySellFromSelectedSlot, so the label
                // matches what selling pays, apart from that method's minimum of 1 gold.
                int price = tokenAssigningUI.selectedTokenUISlot.token.GetPrice(general.tokenSellPriceFactor * general.locallyControlledPlayer.handicapFactor / 1000);
                sellButtonText.text = localizationManager.RTags1(localizationManager.dictionary["menus_sell_for_x"], general.manageUI.NumbersToKilosMegasBillions(price));

            }
            else
            {
                sellButton.interactable = false;
                sellButtonText.text = localizationManager.dictionary["menus_sell"];
            }
        }

        if (discountText && discountSmallText)
        {
            if (selectedMarket.discountTurnsRemaining > 0)
            {
                // A factor of 1000 means full price. The subtraction and division are integer
                // arithmetic, so a factor of 700 shows as 30 percent off.
                float bonusPercent = (1000 - selectedMarket.discountPriceFactor) / 10;
                discountText.text = localizationManager.dictionary["menus_sale"] + ": -" + bonusPercent.ToString() + "% (" + localizationManager.RTags1(localizationManager.dictionary["menus_x_days_duration"], selectedMarket.discountTurnsRemaining.ToString());
                // The column index is stored zero-based and shown one-based.
                discountSmallText.text = localizationManager.RTags1(localizationManager.dictionary["menus_in_column_x"], (selectedMarket.discountColumnIndex + 1).ToString()) ;
            }
            else
            {
                discountText.text = "";
                discountSmallText.text = "";
            }
        }
    }
    public void NewGame()
    {
        tokenMarkets.Clear();
        // Creates the basic market with 5 starting rows and 3 starting columns. Clearing first
        // makes its id 0.
        CreateNewTokenMarket("basic", 5, 3);
        selectedMarket = tokenMarkets[0];
    }
    public TokenMarket CreateNewTokenMarket(string techName, int startRows, int startColumns)
    {
        // The id is the current list count, so ids stay equal to list positions as long as markets
        // are only appended.
        TokenMarket tm = new TokenMarket(tokenMarkets.Count, general, techName, startRows, startColumns);
        tokenMarkets.Add(tm);
        // Fills every row with stock and sets a full-price, no-discount, 10-turn-fresh state.
        tm.ResetAndFill();
        return tm;
    }
    public void ShowBasicTokenMarketMenu()
    {
        // Requires at least one market, as after NewGame.
        ShowTokenMarketMenu(tokenMarkets[0]);
    }
    public void ShowTokenMarketMenu(TokenMarket tm)
    {
        if(tm == null)
        {
            Debug.LogError("ShowTokenMarketMenu: tm null");
            return;
        }

        selectedMarket = tm;
        // Recomputes rows, columns and reroll price from the starting values before any UI is
        // built, so the row limit below reflects current world tokens.
        selectedMarket.ApplyTokensBeforeOpeningMarket();
        tokenAssigningUI.selectedPlayer = general.locallyControlledPlayer;
        manageUI.HideAllMenus();
        tokenMarketMenu.SetActive(true);
        // Clearing the selection makes Update disable the sell button until a token is picked
        // again.
        tokenAssigningUI.selectedTokenUISlot = null;

        QuestGiver qg = FindQuestGiverByMarket(selectedMarket);
        if(qg!= null)
        {
            backToQuestGiverObject.SetActive(true);
            sellerPortrait.sprite = qg.questGiverType.spriteLarge;
            sellerName.text = qg.qGNames.name;
        }
        else
        {
            backToQuestGiverObject.SetActive(false);
            sellerPortrait.sprite = basicMarketSellerPortrait;
        }

        tokenAssigningUI.ShowTokenList(general.locallyControlledPlayer.availableTokens, tokenAssigningUI.tokenUISlotPrefab, playerInventoryContent, TokenUISlotCategory.regular, int.MaxValue);

        // Only row objects tagged TokenMarketRowUI are destroyed, so any other children of the
        // content stay.
        foreach (Transform t in tokenMarketRowsContent)
        {
            if (t.tag == "TokenMarketRowUI")
                Destroy(t.gameObject);
        }

        int nrSpawned = 0;
        foreach (TokenMarketRow tmr in selectedMarket.tokenMarketRows)
        {
            // Each row refreshes its data before its UI is built, and its list is shown using the
            // market's current column count.
            tmr.Refresh();
            GameObject go = Instantiate(tokenMarketRowUIPrefab, tokenMarketRowsContent);
            TokenMarketRowUI tmrUI = go.GetComponent<TokenMarketRowUI>();
            tmrUI.Init(tmr);
            tokenAssigningUI.ShowTokenList(tmr.tokenList, tokenAssigningUI.tokenUISlotPrefab, tmrUI.tokenUISlotsContent, TokenUISlotCategory.buyThis, selectedMarket.columns);
            nrSpawned++;
            // New rows take sibling positions 0, 1, 2 and so on, placing them ahead of any
            // untagged children.
            go.transform.SetSiblingIndex(nrSpawned - 1);
            // The market holds rowsMax rows, but only the first rows entries are shown. With 5
            // rows, rows 6 and 7 stay hidden.
            if (nrSpawned >= selectedMarket.rows)
                break;
        }

        if(selectedMarket.turnsBeforeStale > 0)
        {
            staleMarketMessageObject.SetActive(false);
        }
        else
        {
            staleMarketMessageObject.SetActive(true);
        }
    }
    /// <summary>
    /// Matches by market id and returns the first quest giver found, or null for markets without
    /// one, such as the basic market.
    /// </summary>
    private QuestGiver FindQuestGiverByMarket(TokenMarket tm)
    {
        foreach (QuestGiver qg in general.questManager.questGivers)
        {
            if (qg.tokenMarket != null && qg.tokenMarket.id == tm.id)
                return qg;
        }
        return null;
    }
    public void HideTokenMarketMenu()
    {
        tokenMarketMenu.SetActive(false);
    }    
    /// <summary>
    /// Returns 1 when a purchase goes ahead or the token-level choice popup is opened, and 0 on
    /// every refusal. Gold is checked here and spent only through BuyAssumingHasGold.
    /// </summary>
    public int TryBuyFromSlot(TokenUISlot tokenUISlot)
    {
        if(tokenUISlot == null)
        {
            Debug.LogError("TryBuyFromSlot: TokenUISlot null");
            return 0;
        }

        if(tokenUISlot.token == null)
        {
            return 0;
        }

        if(selectedMarket == null)
        {
            Debug.LogError("TryBuy: Selected market null");
            return 0;
        }

        // Refuses the purchase before any price is checked if the inventory has no empty slot.
        if(general.locallyControlledPlayer.availableTokens.HasAnyEmptySlots() <= 0)
        {
            string message = localizationManager.dictionary["menus_inventory_full"] + " " +  localizationManager.dictionary["menus_inventory_full_please_sell_or_equip"];
            manageUI.ShowToast(message, Input.mousePosition);
            return 0;
        }

        Token t = tokenUISlot.token;

        int price = t.GetPrice();
        // The discounted price applies only when the slot reports that the discount covers it.
        if (tokenUISlot.DiscountApplies() > 0)
            price = t.GetPrice(selectedMarket.discountPriceFactor);


        if (general.locallyControlledPlayer.resources[0] >= price)
        {
            // When buying would leave gold at or below the tutorial threshold and the tutorial
            // shows its tip, the purchase is dropped so the player sees the tip first.
            if (general.locallyControlledPlayer.resources[0] - price <= general.tutorialManager.goldSpendWarningAmont &&
                general.tutorialManager.ShowWorldFullScreenTipIfApplicable(WorldFullScreenTipID.dontGoDownTo0Gold) > 0)
            {
                return 0;
            }

            if (general.allTokensShop.allTokensShopMenu.activeSelf)
            {
                // In the all-tokens shop a fresh copy is created instead of taking the slot's
                // token, and no seller list is passed, so the shop's stock is not reduced. If
                // levels can be chosen, the popup takes over and no gold is spent here.
                List<TokenTypeLevelPrice> tokenTypeLevelListToSmith = general.allTokensShop.ListTokenTypeLevelsToSmith(t);
                if (tokenTypeLevelListToSmith != null && tokenTypeLevelListToSmith.Count > 0)
                {
                    general.managePopups.ShowTokenSmithTokenLevelChoice(tokenUISlot, tokenTypeLevelListToSmith);
                }
                else
                {
                    Token newToken = general.manageTokens.CreateToken(t.tokenType, t.level, -1);
                    if (newToken != null)
                    {
                        BuyAssumingHasGold(null, newToken, price);
                        general.allTokensShop.CheckToRefreshAfterBuyingToken(newToken);
                    }
                }
            }
            else
            {
                BuyAssumingHasGold(tokenUISlot.tokenList, t, price);
            }

            // Rebuilds the market view so the bought token moves from the rows to the inventory
            // display.
            if (tokenMarketMenu.activeSelf)
            {
                ShowTokenMarketMenu(selectedMarket);
            }
            return 1;
        }
        else
        {
            general.manageSound.PlayCantSound();
            return 0;
        }        
    }
    /// <summary>
    /// Performs a purchase without checking gold, so callers must confirm the player can afford it.
    /// It deducts the price, moves the token, updates stats, achievements and the tokenopedia, then
    /// saves progress.
    /// </summary>
    public void BuyAssumingHasGold(TokenList sellerTokenList, Token t, int price)
    {
        if (Application.isEditor)
            Debug.Log("Buyassuming");

        general.locallyControlledPlayer.resources[0] -= price;

        general.locallyControlledPlayer.availableTokens.AddToken(t, 1);
        // A null list means the token was created rather than taken from stock, so there is
        // nothing to remove.
        if (sellerTokenList != null)
        {
            sellerTokenList.RemoveToken(t, 1);
        }

        general.manageTokens.CheckOnPlayerGainToken(t);

        general.locallyControlledPlayer.worldStats.tokensBought++;
        general.locallyControlledPlayer.worldStats.tokensCollected++;
        general.achievementManager.CheckOnBuyToken();
        manageSound.PlaySoundOnScreen(manageSound.marketTokenBuy);

        general.tokenopedia.GainToTokenopedia(t.tokenType);

        general.SaveUnlockedStatusesAndProgress(0);
        manageUI.ShowToast(localizationManager.RTags1(localizationManager.dictionary["world_token_x_bought"], t.tokenType.GetEpicName()), Vector3.zero);
        // Records the world turn of this purchase for the tutorial manager.
        general.tutorialManager.lastTurnWhenBoughtTokenOrOpenedSmith = general.worldTurnsManager.worldTurn;

    }
    public void TrySellFromSelectedSlot()
    {
        if (tokenAssigningUI.selectedTokenUISlot == null)
        {
            return;
        }

        if (tokenAssigningUI.selectedTokenUISlot.token == null)
        {
            Debug.Log("Can't sell, empty slot");
            return;
        }

        Token tok = tokenAssigningUI.selectedTokenUISlot.token;
        // Clamped to between 1 and 1073741823, so a sale always pays at least 1 gold.
        int price = Mathf.Clamp(tok.GetPrice(general.tokenSellPriceFactor * general.locallyControlledPlayer.handicapFactor / 1000), 1, 1073741823);
        general.locallyControlledPlayer.resources[0] += price;
        // The token and price were read into locals first, because refreshing the market view
        // below sets the selected slot to null.
        tokenAssigningUI.selectedTokenUISlot.tokenList.RemoveToken(tok);

        // Refreshes whichever view is showing, either the market or the token assigning menu.
        if (tokenMarketMenu.activeSelf)
        {
            ShowTokenMarketMenu(selectedMarket);
        }
        else if (tokenAssigningUI.isActiveAndEnabled)
        {
            tokenAssigningUI.ShowSameTokenAssigningMenu();
        }

        general.locallyControlledPlayer.worldStats.tokensSold++;
        general.locallyControlledPlayer.worldStats.goldFromTokensSold += price;
        general.achievementManager.CheckOnSellToken();

        manageSound.PlaySoundOnScreen(manageSound.marketTokenSell);
    }
    public void EndWorldTurn()
    {
        foreach(TokenMarket tm in tokenMarkets)
        {
            tm.EndWorldTurn();
        }
    }
    /// <summary>
    /// Each discovery adds every market's per-discovery turns to its freshness counter, which can
    /// bring a stale market back to restocking.
    /// </summary>
    public void CircleWasDiscovered()
    {
        foreach(TokenMarket tm in tokenMarkets)
        {
            tm.turnsBeforeStale += tm.turnsBeforeStalePerDiscovery;
        }
    }
    public void ToggleTokenMarket()
    {
        if (tokenMarketMenu.activeSelf)
        {
            HideTokenMarketMenu();
            return;
        }

        // Opens the currently selected market, which must not be null, or ShowTokenMarketMenu logs
        // an error.
        ShowTokenMarketMenu(selectedMarket);
    }
}
