/*
 * Runs a token shop that splits tokens into six categories, each one after the first cleared by
 * buying a token from the category before it. Init must run first: it fetches the sibling
 * components and fills the category list, whose positions every enum cast here indexes into.
 * Opening the menu rebuilds the category buttons and shows the selected category's tokens, sorted
 * by price. Buying through the popup creates and purchases a token, then either unlocks categories
 * and rebuilds the menu or just redraws the current view. NewGame, Load, LockAll and UnlockAll set
 * the per-category locked values that AllTokensShopData saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllTokensShop : MonoBehaviour
{
    public List<Sprite> categorySprites = new List<Sprite>();

    public GameObject allTokensShopMenu;

    public Transform categoriesContent;
    public GameObject categoryPrefab;
    public GameObject categoryListTitlePrefab;
    public List<TokenShopCategory> tokenShopCategories = new List<TokenShopCategory>();
    public Transform tokensContent;
    public InputField filterInputField;
    public GameObject debugPanel;

    public TokenShopCategory selectedTokenShopCategory;
    /// <summary>
    /// Cast to int and used as a list index, so this enum value must be a valid position in
    /// tokenShopCategories.
    /// </summary>
    private TokenShopCategoryID defaultCategoryID;

    private General general;
    private TokenAssigningUI tokenAssigningUI;
    private ManageUI manageUI;
    private ManageContent manageContent;
    private ManagePowers managePowers;
    private LocalizationManager localizationManager;

    public void Init()
    {
        general = GetComponent<General>();
        tokenAssigningUI = GetComponent<TokenAssigningUI>();
        manageContent = GetComponent<ManageContent>();
        manageUI = GetComponent<ManageUI>();
        managePowers = GetComponent<ManagePowers>();
        localizationManager = GetComponent<LocalizationManager>();

        // Define has to run before the selection below, since an empty list would throw on
        // indexing.
        Define();
        defaultCategoryID = TokenShopCategoryID.abilityFriendly;
        selectedTokenShopCategory = tokenShopCategories[(int)defaultCategoryID];
    }

    private void Define()
    {
        // Ids 0 to 5 equal their list positions, which PostProcess, Load and the enum casts all
        // rely on.
        for (int i = 0; i < 6; i++) {
            tokenShopCategories.Add(new TokenShopCategory(i));
        }

        int id = 0;
        TokenShopCategory t;

        // Each block takes the next index, so the order of these blocks decides which id each name
        // gets.
        t = tokenShopCategories[id];
        t.name = "General";
        t.lockedByDefault = 0;
        id++;

        t = tokenShopCategories[id];
        t.name = "Friendly";
        id++;

        t = tokenShopCategories[id];
        t.name = "Hostile";
        id++;

        t = tokenShopCategories[id];
        t.name = "Recruits";
        id++;

        t = tokenShopCategories[id];
        t.name = "Creature stats";
        id++;

        t = tokenShopCategories[id];
        t.name = "World";

        PostProcess();
    }

    private void PostProcess()
    {
        foreach (TokenShopCategory tsCat in tokenShopCategories) {
            // For example, "Creature stats" becomes "creature stats"; Trim removes only leading
            // and trailing spaces.
            tsCat.technicalName = tsCat.name.Trim().ToLower();
            // Sprites pair up by id; if there are too few, the error is logged and the category's
            // sprite stays null.
            if (tsCat.id < categorySprites.Count) {
                tsCat.sprite = categorySprites[tsCat.id];
            } else {
                Debug.LogError("Please add more allTokenShop category sprites. t.id=" + tsCat.id + " count=" + categorySprites.Count);
            }

            // Category 0 gets no unlockCategory, and category n points to n - 1, so "Friendly" (1)
            // points to "General" (0).
            if (tsCat.id - 1 >= 0) {
                TokenShopCategory unlockCat = tokenShopCategories[tsCat.id - 1];
                tsCat.unlockCategory = unlockCat;
            }
        }
    }

    /// <summary>
    /// Restores every category's default lock state and the default selection for a fresh game.
    /// </summary>
    public void NewGame()
    {
        foreach (TokenShopCategory tsCat in tokenShopCategories) {
            tsCat.locked = tsCat.lockedByDefault;
        }

        selectedTokenShopCategory = tokenShopCategories[(int)defaultCategoryID];
    }

    public void ShowAllTokensShop()
    {
        // Records the current world turn on the tutorial manager before the menus are hidden and
        // the smith intro tip is considered.
        general.tutorialManager.lastTurnWhenBoughtTokenOrOpenedSmith = general.worldTurnsManager.worldTurn;
        manageUI.HideAllMenus();
        general.tutorialManager.ShowWorldFullScreenTipIfApplicable(WorldFullScreenTipID.smithIntro);
        allTokensShopMenu.SetActive(true);
        tokenAssigningUI.selectedPlayer = general.locallyControlledPlayer;
        if (filterInputField) {
            filterInputField.SetTextWithoutNotify("");
            filterInputField.Select();
        }

        // Shows the category that was selected before, so reopening the menu keeps the last
        // choice.
        ShowTokensForCategory(((TokenShopCategoryID)selectedTokenShopCategory.id));

        // Destroy is deferred to the end of the frame, so the old buttons still exist while the
        // new ones are added.
        foreach (Transform tr in categoriesContent)
            Destroy(tr.gameObject);
        // Only these three categories get buttons, in this order.
        CreateCategory(TokenShopCategoryID.abilityFriendly);
        CreateCategory(TokenShopCategoryID.abilityHostile);
        CreateCategory(TokenShopCategoryID.thing);
        if (general.debugModeCE > 0) {
            debugPanel.SetActive(true);
        } else {
            debugPanel.SetActive(false);
        }
    }

    private void CreateTitle(string str)
    {
        GameObject catGO = Instantiate(categoryListTitlePrefab, categoriesContent);
        Text catText = catGO.GetComponent<Text>();
        catText.text = str;
    }

    private void CreateCategory(TokenShopCategoryID tokenShopCategoryID)
    {
        // Out-of-range enum values are clamped to the nearest valid index, for example 9 becomes 5
        // with six categories.
        int id = Mathf.Clamp((int)tokenShopCategoryID, 0, tokenShopCategories.Count - 1);
        TokenShopCategory tsCat = tokenShopCategories[id];
        GameObject catGO = Instantiate(categoryPrefab, categoriesContent);
        ChooseThisAllTokensShopCategory ctatsc = catGO.GetComponent<ChooseThisAllTokensShopCategory>();
        ctatsc.Init(tsCat, general);
    }

    public void ShowTokensForCategory(TokenShopCategoryID tsc)
    {
        // Without the one-of-each token list or a local player, it logs and returns, leaving the
        // previous list on screen.
        if (managePowers.oneOfEachToken == null || general.locallyControlledPlayer == null) {
            Debug.LogError("Nulls: managePowers.oneOfEachToken = " + managePowers.oneOfEachToken + " localplayer: " + general.locallyControlledPlayer);
            return;
        }
        // The selection uses the clamped index, but the filter below compares against the
        // unclamped tsc.
        int id = Mathf.Clamp((int)tsc, 0, tokenShopCategories.Count - 1);
        selectedTokenShopCategory = tokenShopCategories[id];

        TokenList tokensInCategory = new TokenList("allTokensShop", manageContent.tokenTypes.Count, general);
        foreach (Token t in managePowers.oneOfEachToken.tokens) {
            if (t == null)
                continue;
            if (t.tokenType.tokenShopCategoryID != tsc)
                continue;
            // Recruit tokens are listed only when their race id matches the local player's race
            // id.
            if (t.tokenType.tokenCategory == TokenCategory.recruit) {
                if ((int)t.tokenType.recruitTokenType.raceID != general.locallyControlledPlayer.race.id) {
                    continue;
                }
            }

            tokensInCategory.AddToken(t);
        }
        tokensInCategory.RemoveNullsAndReduceSlots();

        // Sorts ascending by GetPrice(1000, 0), so the cheapest token comes first.
        if (tokensInCategory.tokens.Count > 0)
            tokensInCategory.tokens.Sort(delegate (Token pn1, Token pn2) { return pn1.GetPrice(1000, 0).CompareTo(pn2.GetPrice(1000, 0)); });
        tokenAssigningUI.ShowTokenList(tokensInCategory, tokenAssigningUI.tokenUISlotWithNamePrefab, tokensContent, TokenUISlotCategory.buyThis);
    }

    public void RefreshCurrentView()
    {
        // Redraws the selected category, for example after a purchase that unlocked nothing.
        ShowTokensForCategory((TokenShopCategoryID)(selectedTokenShopCategory.id));
    }

    public void CloseAllTokensShop()
    {
        allTokensShopMenu.SetActive(false);
    }

    /// <summary>
    /// Clears the text without raising the field's change event, then calls the handler directly
    /// once.
    /// </summary>
    public void ResetFilter()
    {
        if (filterInputField) {
            filterInputField.SetTextWithoutNotify("");
            OnFilterChange();
        }
    }

    public void OnFilterChange()
    {
    }

    /// <summary>
    /// Restores the default lock states and rebuilds the whole menu, which also makes it visible.
    /// </summary>
    public void LockAll()
    {
        foreach (TokenShopCategory tsCat in tokenShopCategories) {
            tsCat.locked = tsCat.lockedByDefault;
        }
        ShowAllTokensShop();
    }

    public void UnlockAll()
    {
        foreach (TokenShopCategory tsCat in tokenShopCategories) {
            tsCat.locked = 0;
        }
        ShowAllTokensShop();
    }

    /// <summary>
    /// Returns 1 when any category's unlockCategory matches the bought token's category and 0
    /// otherwise, null included. For example, buying a category 1 token clears locked on category
    /// 2. It reports a match, not a change, so it returns 1 even when that category was already
    /// unlocked.
    /// </summary>
    public int CheckToUnlockShopCategoryFromBoughtToken(Token t)
    {
        if (t == null)
            return 0;

        int wasUnlocked = 0;
        foreach (TokenShopCategory tsCat in tokenShopCategories) {
            if (tsCat.unlockCategory == null)
                continue;
            if (tsCat.unlockCategory.id == (int)t.tokenType.tokenShopCategoryID) {
                tsCat.locked = 0;
                wasUnlocked = 1;
            }
        }

        if (wasUnlocked > 0) {
            ShowAllTokensShop();
        }

        return wasUnlocked;
    }

    public void Load(AllTokensShopData d)
    {
        // Copies saved values by index up to the shorter list, so categories beyond the saved
        // count keep their current lock state.
        for (int i = 0; i < Mathf.Min(tokenShopCategories.Count, d.tokenShopCategoryLockedStatuses.Count); i++) {
            TokenShopCategory tsCat = tokenShopCategories[i];
            if (tsCat != null)
                tsCat.locked = d.tokenShopCategoryLockedStatuses[i];
        }
    }

    /// <summary>
    /// Returns null when the player, resources or token is missing, and otherwise lists the levels
    /// that resources[0] can pay for, stopping at the first it can't. The loop stops below
    /// maxLevel, so with maxLevel 4 only levels 1 to 3 are candidates. If level 1 is too dear, the
    /// list comes back empty.
    /// </summary>
    public List<TokenTypeLevelPrice> ListTokenTypeLevelsToSmith(Token t)
    {
        if (general.locallyControlledPlayer == null || general.locallyControlledPlayer.resources == null || t == null)
            return null;

        List<TokenTypeLevelPrice> ttls = new List<TokenTypeLevelPrice>();
        TokenType tt = t.tokenType;

        int price = tt.GetPriceAtLevel(1, 1000);
        if (general.locallyControlledPlayer.resources[0] >= price) {
            TokenTypeLevelPrice t2 = new TokenTypeLevelPrice(tt, 1);
            t2.price = price;
            ttls.Add(t2);
            for (int i = 2; i < t.tokenType.maxLevel; i++) {
                price = tt.GetPriceAtLevel(i, 1000);
                if (general.locallyControlledPlayer.resources[0] < price) {
                    break;
                }
                t2 = new TokenTypeLevelPrice(tt, i);
                t2.price = price;
                ttls.Add(t2);
            }
        }

        return ttls;
    }

    public void BuyTokenFromPopup(TokenTypeLevelPrice ttl, TokenUISlot tui)
    {
        if (ttl == null || tui == null || general.locallyControlledPlayer == null)
            return;

        // Checks the price again at the moment of buying, since the player's resources may have
        // changed since the popup was filled.
        if (general.locallyControlledPlayer.resources[0] >= ttl.tokenType.GetPriceAtLevel(ttl.level,1000)) {
            Token ct2 = general.manageTokens.CreateToken(ttl.tokenType, ttl.level, -1);
            if (ct2 != null) {
                // Pays the newly created token's own GetPrice(1000, 0), not the price stored in
                // ttl.
                general.manageTokenMarket.BuyAssumingHasGold(null, ct2, ct2.GetPrice(1000, 0));
                CheckToRefreshAfterBuyingToken(ct2);
            }
        }
    }

    public void CheckToRefreshAfterBuyingToken(Token duplicate)
    {
        // Acts only while the menu is open: an unlock rebuilds the whole menu, otherwise only the
        // current view is redrawn, so the list refreshes once.
        if (general.allTokensShop.allTokensShopMenu.activeSelf) {
            if (general.allTokensShop.CheckToUnlockShopCategoryFromBoughtToken(duplicate) <= 0) {
                general.allTokensShop.RefreshCurrentView();
            }
        }
    }
}
