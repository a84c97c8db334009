/*
 * Shows one market row's price band and reroll cost and handles its reroll button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokenMarketRowUI : MonoBehaviour
{


    public Transform tokenUISlotsContent;
    public Text text;
    public TokenMarketRow tokenMarketRow;
    public Text reRollPriceText;

    General general;
    TokenAssigningUI tokenAssigningUI;
    ManageTokenMarket manageTokenMarket;

    /// <summary>
    /// Gets General, TokenAssigningUI and ManageTokenMarket from the object named Manager; it must
    /// run before ReRoll, and the labels are set only here.
    /// </summary>
    public void Init(TokenMarketRow tokenMarketRow)
    {
        this.tokenMarketRow = tokenMarketRow;
        GameObject managerObject = GameObject.Find("Manager");
        general = managerObject.GetComponent<General>();
        tokenAssigningUI = managerObject.GetComponent<TokenAssigningUI>();
        manageTokenMarket = managerObject.GetComponent<ManageTokenMarket>();
        text.text = general.manageUI.NumbersToKilosMegasBillions(tokenMarketRow.minPrice) + " - " + general.manageUI.NumbersToKilosMegasBillions(tokenMarketRow.maxPrice);
        reRollPriceText.text = tokenMarketRow.thisRowReRollPrice.ToString();
    }

    public void ReRoll()
    {
        if (tokenMarketRow.TryBuyReRoll() > 0)
        {
            // On success the selected market's menu is shown again.
            manageTokenMarket.ShowTokenMarketMenu(manageTokenMarket.selectedMarket);
        }
        else
        {
            Debug.Log("Not enough resources to reroll");
        }
    }
}
