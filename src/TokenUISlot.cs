/*
 * Drives one clickable token cell in the token menus. It draws the token's sprite, category
 * background, level badge and a price or reputation cost, and it routes clicks by the slot's
 * category. Init must run first, because it stores the list, column index and category and looks
 * up the manager components that every other method uses; it then draws the token already held.
 * ShowToken redraws the cell whenever a token is placed or removed. Update runs each frame for
 * hover enlargement, live shop affordability, fit highlights in regular slots and hover tooltips.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TokenUISlot : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
    public Token token;
    public TokenList tokenList;
    /// <summary>
    /// Column position in the list; DiscountApplies compares it with the market's discounted
    /// column.
    /// </summary>
    public int index;
    public GameObject itemVisualGroup;
    public Image tokenImage;
    public TokenUISlotCategory tokenUISlotCategory;

    public GameObject levelObject;
    public Text levelText;
    /// <summary>
    /// 1 when marked selected and 0 otherwise; MarkSelected and MarkNotSelected write it, and
    /// IsSelected and the start-token toggle read it.
    /// </summary>
    public int selected;
    public GameObject tutorialHighLight;
    public RectTransform rectTransform;
    /// <summary>
    /// 1 while the pointer is over the slot, set by the pointer enter and exit handlers.
    /// </summary>
    public int isHover;
    public GameObject canBeUpgradedObject;
    public GameObject reputationPriceObject;
    public Text reputationPriceText;
    public Color fadedColor;

    ToolTipShower toolTipShower;

    public Image backImage;
    public Image backImageFill;
    public Sprite holeAny;
    public Sprite holeAbility;
    public Sprite fillAbility;
    public Sprite holeThing;
    public Sprite fillThing;
    public Sprite holeWorld;
    public Sprite fillWorld;
    public Sprite holeRecruit;
    public Sprite fillRecruit;
    public Sprite fillAbilitySelected;
    public Sprite fillThingSelected;
    public Sprite fillWorldSelected;
    public Sprite fillRecruitSelected;
    public GameObject priceTagObject;
    public Text priceText;
    public GameObject onDiscountObject;
    public Text discountText;
    public Image discountBackground;
    public Image priceTagBack;
    /// <summary>
    /// Price tag colour captured in Init and restored whenever the player can afford the price
    /// again.
    /// </summary>
    Color priceTagcolorInitial;
    public Color priceTagColorGrayed;
    public GameObject lockedObject;
    public GameObject tokenopediaTextObject;
    public Text tokenopediaText;

    public Transform popBiggerTransform;
    /// <summary>
    /// Scale captured in Init and restored once hover ends.
    /// </summary>
    Vector3 popBiggerInitialScale;
    /// <summary>
    /// A nonzero value enables hover enlargement; Init sets it to 1.
    /// </summary>
    public int popBiggerOnHover;
    public TokenAndPool tokenAndPool;
    public Text nameText;
    public Color badTokenColor;
    /// <summary>
    /// Set to white in Init and applied by ShowOkTokenColor.
    /// </summary>
    Color okTokenColor;

    General general;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    TokenAssigningUI tokenAssigningUI;
    ManageTokenMarket manageTokenMarket;

    /// <summary>
    /// Update returns early until tokenAssigningUI is assigned here, so the slot stays inert before
    /// this call.
    /// </summary>
    public void Init(TokenList tokenList, int index, TokenUISlotCategory tokenUISlotCategory)
    {
        this.tokenList = tokenList;
        this.index = index;
        this.tokenUISlotCategory = tokenUISlotCategory;

        toolTipShower = GetComponent<ToolTipShower>();
        // Every manager lookup below depends on a scene object named Manager.
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        localizationManager = manager.GetComponent<LocalizationManager>();
        tokenAssigningUI = manager.GetComponent<TokenAssigningUI>();
        manageTokenMarket = manager.GetComponent<ManageTokenMarket>();

        backImage = GetComponent<Image>(); //should also be on this object


        popBiggerOnHover = 1;
        okTokenColor = Color.white;
        // Redraws whatever token the field already holds. With null, it shows the empty background
        // for tokenList's expected category, which is why tokenList is assigned first.
        ShowToken(token);
        onDiscountObject.SetActive(false);
        // ShowToken never touches priceTagBack, so this captures the colour Update restores after
        // greying.
        priceTagcolorInitial = priceTagBack.color;

        // Links the slot to its parent scroll rect; see the early return in Update.
        GetComponent<FixScrollRectScroll>().FindScrollRect();

        // Captured last, and Update cannot scale before Init has set tokenAssigningUI.
        popBiggerInitialScale = popBiggerTransform.localScale;
    }

    /// <summary>
    /// Picks the empty-hole background for a category, falling back to holeAny for every other
    /// value, including TokenCategory.any.
    /// </summary>
    void UpdateBackgroundSprite(TokenCategory tc)
    {
        if      (tc == TokenCategory.thingType  ) backImage.sprite = holeThing;
        else if (tc == TokenCategory.world      ) backImage.sprite = holeWorld;
        else if (tc == TokenCategory.recruit    ) backImage.sprite = holeRecruit;
        else if (tc == TokenCategory.ability    ) backImage.sprite = holeAbility;
        else backImage.sprite = holeAny;

    }

    void Update()
    {
        if (tokenAssigningUI == null) //This is because scroll views sometimes call update before any initialization
        { //see FixScrollRectScroll
            return;
        }

        if (popBiggerOnHover > 0)
        {
            if (isHover > 0)
            {
                // Scales to a fixed 1.1 whatever the initial scale is; restoring only when x
                // differs avoids rewriting the scale every frame.
                float popValue = 1.1f;
                popBiggerTransform.localScale = new Vector3(popValue, popValue, popValue);
            }
            else
            {
                if (popBiggerTransform.localScale.x != popBiggerInitialScale.x) popBiggerTransform.localScale = popBiggerInitialScale;
            }
        }

        // For shop slots the price is recomputed every frame, so the affordability colours follow
        // the player's current amount in resource slot 0.
        if (tokenUISlotCategory == TokenUISlotCategory.buyThis && token != null)
        {
            // The price with factor 1000; the discount label shows this value as the original
            // amount.
            int priceadjusted = token.GetPrice(1000);

            // When this slot's column is discounted, the label shows the original and discounted
            // amounts on two lines, for example 1200 above 900. Its back turns green if slot 0
            // covers the discounted amount and red if not.
            if (DiscountApplies() > 0)
            {
                priceadjusted = token.GetPrice(manageTokenMarket.selectedMarket.discountPriceFactor);
                onDiscountObject.SetActive(true);
                discountText.text = manageUI.NumbersToKilosMegasBillionsMoreAccurate(token.GetPrice(1000)) + "\n" + 
                    manageUI.NumbersToKilosMegasBillionsMoreAccurate(priceadjusted);

                if (general.locallyControlledPlayer.resources[0] >= priceadjusted)
                {
                    discountBackground.color = general.manageUI.colorHappyGreen;
                }
                else
                {
                    discountBackground.color = general.manageUI.colorRedUI;
                }
            }
            else
            {
                onDiscountObject.SetActive(false);
            }

            // The tag is greyed when there is no local player or that player cannot pay the price,
            // which may be discounted.
            if (general.locallyControlledPlayer != null && general.locallyControlledPlayer.resources[0] >= priceadjusted)
            {
                priceTagBack.color = priceTagcolorInitial;
            }
            else
            {
                priceTagBack.color = priceTagColorGrayed;
            }
        }

        // Only regular slots in an open token menu whose list expects a specific category take
        // part; the slot is highlighted when the currently selected token could go here.
        if (tokenUISlotCategory == TokenUISlotCategory.regular &&
            tokenAssigningUI.tokensMenu.activeSelf &&
            tokenList != null &&
            tokenList.expectedTokenCategory != TokenCategory.any)
        {
            if (tokenAssigningUI.selectedTokenUISlot != null)
            {
                Token selectedToken = tokenAssigningUI.selectedTokenUISlot.token;

                // The category must match. Ability tokens also need the list's ability and a
                // positive IsApplicableToAbility result; other categories match on category alone.
                if (selectedToken != null && selectedToken.tokenType.tokenCategory == tokenList.expectedTokenCategory)
                {
                    if (selectedToken.tokenType.tokenCategory == TokenCategory.ability)
                    {
                        if (tokenList.ability != null && selectedToken.tokenType.abilityTokenType.IsApplicableToAbility(tokenList.ability) > 0)
                        {
                            ShowTutorialHighlight();
                        }
                        else
                        {
                            HideTutorialHighlight();
                        }
                    }
                    else
                    {
                        ShowTutorialHighlight();
                    }
                }
                else
                {
                    HideTutorialHighlight();
                }
            }
            else
            {
                HideTutorialHighlight();
            }
        }

        // While hovered, a non-recruit token gets the token tooltip only when the ToolTipShower
        // has no text of its own, so lock or unlock messages take priority. Recruit tokens get the
        // buyable tooltip for their base thing type.
        if (isHover > 0 && token != null)
        {
            
            if (toolTipShower.tipText == "" && token.tokenType.tokenCategory != TokenCategory.recruit)
            {
                tokenAssigningUI.ShowTokenToolTip(transform.position.x, transform.position.y, token, this);
            }
            
            if (token.tokenType.tokenCategory == TokenCategory.recruit)
            {
                // Recruit stats are hidden for tokenopedia entries that were never won, and never
                // shown for start-token choices.
                if (tokenUISlotCategory != TokenUISlotCategory.tokenopedia || token.tokenType.victoryCounts.wins > 0)
                {
                    if (tokenUISlotCategory != TokenUISlotCategory.selectStartToken)
                    {
                        // Anchored a quarter of the slot width to the right of its position and
                        // half its height below.
                        manageUI.ShowToolTipForBuyables(transform.position.x + rectTransform.rect.width / 4f, transform.position.y - rectTransform.rect.height / 2f,
                            token.tokenType.recruitTokenType.baseThingType, token);
                    }
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData d)
    {
        isHover = 1;
    }

    public void OnPointerExit(PointerEventData d)
    {
        isHover = 0;
    }

    /// <summary>
    /// Acts only for the local player. A click while selectedPlayer is unset claims it for the
    /// local player, and clicks while another player's tokens are being assigned are ignored. It
    /// then dispatches on the slot category; each handled category returns, and any other logs an
    /// error.
    /// </summary>
    public void LeftClick()
    {
        if (tokenAssigningUI.selectedPlayer == null)
        {
            tokenAssigningUI.selectedPlayer = general.locallyControlledPlayer;
        }
        else
        {
            if (tokenAssigningUI.selectedPlayer != general.locallyControlledPlayer)
            {
                return;
            }
        }
        HideTutorialHighlight();

        if (tokenUISlotCategory == TokenUISlotCategory.regular)
        {
            // Control plus left click behaves like a right click, which tries to unequip.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                RightClick();
            }
            else
            {
                tokenAssigningUI.SelectTokenUISlot(this);
            }


            return;
        }

        if (tokenUISlotCategory == TokenUISlotCategory.buyThis)
        {
            // The market manager receives the whole slot and handles the purchase.
            manageTokenMarket.TryBuyFromSlot(this);
            return;
        }

        if (tokenUISlotCategory == TokenUISlotCategory.reward)
        {
            // Empty reward slots ignore clicks.
            if (token != null)
            {
                tokenAssigningUI.SelectOneUISlotClick(this);
            }
            return;
        }

        // Start-token slots toggle. Clicking an unlocked, unselected slot clears every slot in the
        // rewards manager's start list and then marks itself, so only it stays selected there;
        // clicking a selected slot deselects it. A locked choice shows its unlock description as a
        // toast at the mouse.
        if (tokenUISlotCategory == TokenUISlotCategory.selectStartToken)
        {
            if (token != null)
            {
                UnLockable unL = token.tokenType.recruitTokenType.baseThingType.startRecruitUnlockable;

                // A locked value of zero or below counts as unlocked.
                if (unL.locked <= 0)
                {
                    if (selected <= 0)
                    {
                        foreach (TokenUISlot tUIS in general.rewardsManager.startTokenUISlots)
                        {
                            tUIS.MarkNotSelected();
                        }
                        MarkSelected();
                    }
                    else
                    {
                        MarkNotSelected();
                    }
                }
                else
                {
                    manageUI.ShowToast(unL.unLockDescription, Input.mousePosition);
                }

            }
            //don't call selectoneslick for this
            return;
        }
        

        if (tokenUISlotCategory == TokenUISlotCategory.favorUpgradeThisToken)
        {
            if (token != null)
            {
                general.managePowers.TryUpgradeTokenWithFavor(token);
            }
            return;
        }
        if (tokenUISlotCategory == TokenUISlotCategory.favorAskForSpecificToken)
        {
            if (token != null)
            {
                general.managePowers.TryGainTokenWithFavor(token);
            }
            return;
        }
        if (tokenUISlotCategory == TokenUISlotCategory.freeToken)
        {
            // Passes tokenAndPool rather than token to the free-tokens manager.
            general.freeTokensManager.ChooseThisFreeToken(tokenAndPool);
            return;
        }
        // Display-only categories ignore clicks.
        if (tokenUISlotCategory == TokenUISlotCategory.readOnly || tokenUISlotCategory == TokenUISlotCategory.tokenopedia)
        {
            return;
        }

        Debug.LogError("TokenUISlot.Click: category not handled: " + tokenUISlotCategory.ToString());
        return;

    }

    /// <summary>
    /// Unlike LeftClick, this does nothing unless selectedPlayer is already the local player, and
    /// only regular slots react, by trying to unequip.
    /// </summary>
    public void RightClick()
    {
        if (tokenAssigningUI.selectedPlayer != general.locallyControlledPlayer)
        {
            return;
        }
        HideTutorialHighlight();


        if (tokenUISlotCategory == TokenUISlotCategory.regular)
        {
            tokenAssigningUI.TryUnequipFromSlot(this);
        }
    }

	/// <summary>
	/// Restores the category's plain fill sprite and clears selected; with no token, only the flag
	/// changes.
	/// </summary>
	public void MarkNotSelected()
	{
        if (token != null)
        {
            if (token.tokenType.tokenCategory == TokenCategory.ability)
            {
                backImageFill.sprite = fillAbility;
            }
            else if (token.tokenType.tokenCategory == TokenCategory.thingType)
            {
                backImageFill.sprite = fillThing;
            }
            else if (token.tokenType.tokenCategory == TokenCategory.world)
            {
                backImageFill.sprite = fillWorld;
            }
            else if (token.tokenType.tokenCategory == TokenCategory.recruit)
            {
                backImageFill.sprite = fillRecruit;
            }
        }
		selected = 0;
	}

	/// <summary>
	/// Switches to the category's selected fill sprite and sets selected to 1; with no token, only
	/// the flag changes.
	/// </summary>
	public void MarkSelected()
	{
        if (token != null)
        {
            if (token.tokenType.tokenCategory == TokenCategory.ability)
            {
                backImageFill.sprite = fillAbilitySelected;
            }
            else if (token.tokenType.tokenCategory == TokenCategory.thingType)
            {
                backImageFill.sprite = fillThingSelected;
            }
            else if (token.tokenType.tokenCategory == TokenCategory.world)
            {
                backImageFill.sprite = fillWorldSelected;
            }
            else if (token.tokenType.tokenCategory == TokenCategory.recruit)
            {
                backImageFill.sprite = fillRecruitSelected;
            }
        }
		selected = 1;
	}

	public int IsSelected()
	{
		return selected;
	}

	/// <summary>
	/// Assigns the token and rebuilds every visual. It must be called again after the token, its
	/// level, a price or reputation changes, because the darkening applied here is not refreshed by
	/// Update.
	/// </summary>
	public void ShowToken (Token newToken)
	{
		token = newToken;

		if (token != null)
		{
			itemVisualGroup.SetActive(true);
            // Colours are reset first, since FadeDark below may darken the image and a previous
            // token's state must not carry over.
            ShowOkTokenColor();

			// Slots with a name label show the name; the others use the category hole background
			// instead.
			if (nameText)
			{
				nameText.text = token.tokenType.name;
			}
			else
			{
                UpdateBackgroundSprite(token.tokenType.tokenCategory);
			}

            token.GetDescriptionWithLevels(general.localizationManager);

            // All optional overlays start hidden, and the category branches below switch on only
            // what they need.
            priceTagObject.SetActive(false);
            tokenopediaTextObject.SetActive(false);
            lockedObject.SetActive(false);
            reputationPriceObject.SetActive(false);

            int repPrice = 0;

            QuestGiver currentQuestGiver = null;
            // Stays empty unless a branch sets it; empty text keeps ToolTipShower silent and lets
            // Update show the token tooltip.
            string tipText = "";

            if (tokenUISlotCategory == TokenUISlotCategory.buyThis)
            {
                priceTagObject.SetActive(true);
                int priceAdjusted = 0;
                priceText.text = GetPriceString(out priceAdjusted);
                
                // Darkens the token when slot 0 cannot cover the price returned through
                // priceAdjusted.
                if (general.locallyControlledPlayer.resources[0] < priceAdjusted)
                {
                    FadeDark();
                }
            }

			// A tokenopedia entry won at least once shows its win count and is highlighted if
			// first found in the current game; otherwise it shows the lock and the localized
			// unlock hint.
			if (tokenUISlotCategory == TokenUISlotCategory.tokenopedia)
			{
				if (token.tokenType.victoryCounts.wins > 0)
				{
					lockedObject.SetActive(false);
					tokenopediaTextObject.SetActive(true);
					tokenopediaText.text = token.tokenType.victoryCounts.wins.ToString();

					if (general.tokenopedia.currentGameNewlFoundTokenTypes.Contains(token.tokenType))
					{
						ShowTutorialHighlight();
					}
				}
				else
				{
					lockedObject.SetActive(true);
					tokenopediaTextObject.SetActive(false);
				}

			    if (token.tokenType.victoryCounts.wins <= 0)
			    {
			        tipText = localizationManager.dictionary["tokens_find_to_unlock"];
			    }
            }
            

			if (tokenUISlotCategory == TokenUISlotCategory.favorUpgradeThisToken)
			{
				reputationPriceObject.SetActive(true);
				repPrice = general.managePowers.GetUpgradeTokenRepCost(token);
				reputationPriceText.text = repPrice.ToString();

                currentQuestGiver = general.questUI.selectedQuestGiver;

                // Greyed when no quest giver is selected, the reputation falls short of the cost,
                // or the token is already at its max level.
                if (currentQuestGiver == null || (currentQuestGiver.playerReputation < repPrice || token.level >= token.tokenType.maxLevel))
                {
                    FadeDark();
                }
                
                
			}

			if (tokenUISlotCategory == TokenUISlotCategory.favorAskForSpecificToken)
			{
				reputationPriceObject.SetActive(true);
				repPrice = general.managePowers.GetAskSpecificTokenRepPrice(token);
                reputationPriceText.text = repPrice.ToString();

                currentQuestGiver = general.questUI.selectedQuestGiver;

                if (currentQuestGiver == null || (currentQuestGiver.playerReputation < repPrice))
                {
                    FadeDark();
                }




                
			}

            // Assigned before the category branch, which may overwrite it for recruit tokens.
            toolTipShower.tipText = tipText;

            tokenImage.sprite = token.tokenType.sprite;

			if (token.tokenType.tokenCategory == TokenCategory.ability)
			{
				backImageFill.sprite = fillAbility;
			}
			else if (token.tokenType.tokenCategory == TokenCategory.thingType)
			{
				backImageFill.sprite = fillThing;
			}
			else if (token.tokenType.tokenCategory == TokenCategory.world)
			{
				backImageFill.sprite = fillWorld;
			}
			else if (token.tokenType.tokenCategory == TokenCategory.recruit)
			{
                backImageFill.sprite = fillRecruit;
                    
				// For recruit tokens the tooltip is decided again. The tokenopedia keeps the
				// unlock hint for unwon types, and a locked start choice shows its unlock
				// description with the lock overlay; every other category clears it.
				if (tokenUISlotCategory == TokenUISlotCategory.tokenopedia)
				{
					if (token.tokenType.victoryCounts.wins <= 0)
					{
                        toolTipShower.tipText = localizationManager.dictionary["tokens_find_to_unlock"];
                    }
				}
				else if (tokenUISlotCategory == TokenUISlotCategory.selectStartToken)
				{
					UnLockable unL = token.tokenType.recruitTokenType.baseThingType.startRecruitUnlockable;
					if (unL.locked > 0)
					{
						lockedObject.SetActive(true);
						toolTipShower.tipText = unL.unLockDescription;
					}
				}
                else
                {
                    toolTipShower.tipText = "";
                }
			}
			else
			{
				// Reached for any category other than the four handled above.
				Debug.LogError("Token category has no default image: " + token.tokenType.tokenCategory.ToString());
			}

			// The level badge appears only from level 2 upwards.
			if (token.level > 1)
			{
				levelObject.SetActive(true);
				levelText.text = token.level.ToString();

			}
			else
			{
                levelObject.SetActive(false);
            }

			// The upgrade marker needs a non-null CanUpgradeSlot result and a human selected
			// player, so selectedPlayer is expected to be set whenever a token is shown.
			if (tokenAssigningUI.CanUpgradeSlot(this) != null && general.tokenAssigningUI.selectedPlayer.isHumanPlayer > 0)
			{
				canBeUpgradedObject.SetActive(true);
			}
			else
			{
				canBeUpgradedObject.SetActive(false);
			}


		}
		else
		{
			// Empty slots show the expected category's hole, so tokenList must be set even when
			// token is null.
			UpdateBackgroundSprite(tokenList.expectedTokenCategory);
			itemVisualGroup.SetActive(false);

			if (nameText)
			{
				nameText.text = "";
			}
		}
	}

	/// <summary>
	/// Returns the abbreviated price wrapped in a rich-text colour tag and passes the numeric price
	/// out. The tag is yellow when resource slot 0 covers the price and red otherwise; for example,
	/// 800 in slot 0 against a price of 1000 gives red. A token must be present.
	/// </summary>
	public string GetPriceString(out int price)
	{

		string priceString = "";

        price = token.GetPrice(1000);
		if (DiscountApplies() > 0)
		{
            price = token.GetPrice(manageTokenMarket.selectedMarket.discountPriceFactor);
		}

        priceString = manageUI.NumbersToKilosMegasBillionsMoreAccurate(price);
		if (general.locallyControlledPlayer.resources[0] >= price)
		{
			priceString = "<color=#" + general.manageUI.colorYellowUIHex + ">" + priceString + "</color>";
		}
		else
		{
			priceString = "<color=#" + general.manageUI.colorRedUIHex + ">" + priceString + "</color>";
		}
		return priceString;
	}

	/// <summary>
	/// Only tints the token image; the ShowOkTokenColor call in the next ShowToken undoes it.
	/// </summary>
	void FadeDark()
	{
        tokenImage.color = fadedColor;
	}

	/// <summary>
	/// Returns 1 only when the all-tokens shop menu is closed and the selected market has discount
	/// turns left on this slot's column. For example, discountColumnIndex 2 with 3 turns remaining
	/// discounts only the slot whose index is 2.
	/// </summary>
	public int DiscountApplies()
	{
        if (general.allTokensShop.allTokensShopMenu.activeSelf)
        {
            return 0;
        }
        else
        {
            if (manageTokenMarket.selectedMarket != null)
            {
                if (manageTokenMarket.selectedMarket.discountTurnsRemaining > 0)
                {
                    if (manageTokenMarket.selectedMarket.discountColumnIndex == index)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
	}

	public void ShowTutorialHighlight()
	{
		tutorialHighLight.SetActive(true);
	}

	public void HideTutorialHighlight()
	{
		tutorialHighLight.SetActive(false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Middle and other buttons are ignored.
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			LeftClick();
		}
		else if (eventData.button == PointerEventData.InputButton.Right)
		{
			RightClick();
		}
	}

    /// <summary>
    /// Tints both the fill background and the token image with badTokenColor; ShowOkTokenColor
    /// reverts them.
    /// </summary>
    public void ShowBadTokenColor()
    {
        if (backImage && tokenImage)
        {
            backImageFill.color = badTokenColor;
            tokenImage.color = badTokenColor;
        }
    }

    public void ShowOkTokenColor()
    {
        if (backImage && tokenImage)
        {
            backImageFill.color = okTokenColor;
            tokenImage.color = okTokenColor;
        }
    }
}
