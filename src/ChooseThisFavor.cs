/*
 * Sets up one favor card for a power offered by a quest giver, and passes clicks to
 * general.managePowers.TryApplyPower. Init must run before Click, because it stores the power,
 * quest giver and General that Click uses. If the power or quest giver is null, the card logs an
 * error and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseThisFavor : MonoBehaviour
{
    // ---Setup
    public PowerType powerType;
    public QuestGiver questGiver;
    public Text text;
    public GameObject priceObject;
    public Text priceText;
    public Text usesRemainingText;
    public Image image;
    public Image backImage;

    Button button;
    General general;
    LocalizationManager localizationManager;

    public void Init(PowerType powerType, QuestGiver questGiver, General general)
    {
        this.general = general;
        this.localizationManager = general.localizationManager;
        this.button=GetComponent<Button>();
        if(powerType!=null && questGiver!=null)
        {
            this.powerType=powerType;
            this.questGiver=questGiver;

            int price=powerType.GetPrice();
            // ------ Texts
            text.text=powerType.GetDescription(localizationManager);            
            image.sprite=powerType.sprite;
            // A price of zero hides the price badge rather than showing 0.
            if(price!=0)
            {
                priceText.text=price.ToString();
            }
            else 
            {
                priceObject.SetActive(false);
            }

            // A maxUses of -1 means unlimited uses, so no remaining count is shown.
            if(powerType.maxUses!=-1)
            {
                usesRemainingText.text=localizationManager.RTags1(localizationManager.dictionary["powers_uses_count"],questGiver.GetRemainingPowerUsesFor(powerType).ToString());
            }
            else
            {
                usesRemainingText.text="";
            }

            // The card turns grey in three cases: its uses are used up, it is the power with id 2
            // while oneOverWorldLifeMode is positive, or reputation is below the price. For
            // example, reputation 3 against a price of 5 greys it. Only the colour changes, and
            // Click still calls TryApplyPower.
            if
            (
                (powerType.maxUses!=-1 && questGiver.GetRemainingPowerUsesFor(powerType)<=0)
                ||
                (powerType.id==2 && general.oneOverWorldLifeMode>0)
                ||
                (questGiver.playerReputation<price)
            )
            {
                this.backImage.color=Color.gray;
            }
            else
            {
                this.backImage.color=Color.white;
            }
        }
        else
        {
            Debug.LogError("ChooseThisFavor init: nulls: QG: "+questGiver+" powerType: "+powerType);
            Destroy(this.gameObject);
        }
        
    }

    public void Click()
    {
        general.managePowers.TryApplyPower(this.powerType,this.questGiver);
    }  
}
