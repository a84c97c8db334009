/*
 * One level-and-price option in a token purchase popup. Init fills in the level, the localized
 * label, the abbreviated price and the sprite, or destroys the option when the level price or its
 * token type is missing. Click buys through allTokensShop.BuyTokenFromPopup and then hides all
 * popups. isHover tracks the pointer as 1 or 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChooseTokenLevelOption :MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public Text levelText;
    public Text levelLabelText;
    public Text priceText;
    public Image tokenImage;
    public int isHover;
    General general;
    public TokenTypeLevelPrice ttl;
    public TokenUISlot tui;

    public void Init(TokenTypeLevelPrice ttl,TokenUISlot tui,General general)
    {
        if(ttl==null || ttl.tokenType==null)
        {
            Destroy(this.gameObject);
            return;
        }

        this.ttl=ttl;
        this.tui=tui;
        this.general=general;

        this.levelText.text=ttl.level.ToString();
        this.levelLabelText.text=general.localizationManager.dictionary["stats_level"];
        this.priceText.text=general.manageUI.NumbersToKilosMegasBillionsMoreAccurate(ttl.price);
        this.tokenImage.sprite=ttl.tokenType.sprite;
    }

    public void Click()
    {
        if(ttl!=null && tui!=null)
        {
            general.allTokensShop.BuyTokenFromPopup(this.ttl,this.tui);   
        }
        // Popups close even when no purchase was attempted.
        general.manageUI.managePopups.HideAllPopups();
    }

    public void OnPointerEnter(PointerEventData d)
    {
        isHover=1;
    }
    public void OnPointerExit(PointerEventData d)
    {
        isHover=0;
    }
}
