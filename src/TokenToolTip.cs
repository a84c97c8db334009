/*
 * Fills a token tooltip from a token and the slot it sits in: names, a description box sized to
 * its text, a price line chosen by the slot's category, and a line for the change the token makes
 * to a thing's price. Sections with nothing to show are deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokenToolTip : MonoBehaviour
{
    public GameObject epicNameObject;
    public Text epicNameText;
    public Text descriptiveNameText;

    public GameObject priceObject;
    public Text priceText;

    public GameObject favorPriceObject;
    public Text favorPriceText;

    public GameObject creaturePriceIncreaseObject;
    public Text creaturePriceIncreaseText;

    public GameObject descriptionObject;
    public Text descriptionText;
    public RectTransform descriptionRT;

    General general;
    LocalizationManager localizationManager;

    public void Refresh(Token t, TokenUISlot s, General general)
    {
        // Returns without touching anything when either argument is null, so the previous contents
        // stay shown.
        if (t == null || s == null)
        {
            return;
        }
        TokenType tt = t.tokenType;
        this.general = general;
        this.localizationManager = general.localizationManager;
        // The epic name line appears only for a non-empty epic name.
        if (tt.epicName != "")
        {
            epicNameObject.SetActive(true);
            epicNameText.text = tt.epicName;
        }
        else
        {
            epicNameObject.SetActive(false);
        }
        descriptiveNameText.text = tt.name;

        string td = t.GetDescriptionWithLevels(localizationManager);
        if (td != "")
        {
            descriptionObject.SetActive(true);
            // The preferred height is measured with the text's current generation settings and
            // applied as the new height, keeping the width, so longer descriptions get a taller
            // box.
            TextGenerator textGenerator = new TextGenerator();
            TextGenerationSettings tga = descriptionText.GetGenerationSettings(descriptionText.GetComponent<RectTransform>().rect.size);
            float preferredHeight = textGenerator.GetPreferredHeight(td, tga);
            descriptionText.text = td;
            RectTransform rt = descriptionText.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rt.rect.width, preferredHeight);
        }
        else
        {
            descriptionObject.SetActive(false);
        }

        // Both price lines are hidden first and the switch turns on at most one; slot categories
        // other than the three below show none.
        priceObject.SetActive(false);
        favorPriceObject.SetActive(false);
        
        switch (s.tokenUISlotCategory)
        {
            case TokenUISlotCategory.buyThis:
                priceObject.SetActive(true);
                priceText.text = localizationManager.dictionary["other_price_followed_by_resource_amounts"]
                    + ": " + s.GetPriceString(out _);
                break;
            case TokenUISlotCategory.favorAskForSpecificToken:
                favorPriceObject.SetActive(true);
                favorPriceText.text = localizationManager.dictionary["other_price_followed_by_resource_amounts"]
                    + ": " + general.managePowers.GetAskSpecificTokenRepPrice(t);
                break;
            case TokenUISlotCategory.favorUpgradeThisToken:
                favorPriceObject.SetActive(true);
                favorPriceText.text = localizationManager.dictionary["other_price_followed_by_resource_amounts"]
                    + ": " + general.managePowers.GetUpgradeTokenRepCost(t);
                break;
        }


        // Thing type tokens always show this line; ability tokens show it only when thingPriceAdd
        // is nonzero.
        if (tt.tokenCategory == TokenCategory.thingType || (tt.tokenCategory == TokenCategory.ability && tt.thingPriceAdd != 0))
        {
            creaturePriceIncreaseObject.SetActive(true);
            // A negative thingPriceAdd selects the reduction text and anything else the add text,
            // so a thing type token with thingPriceAdd 0 uses the add text.
            if (tt.thingPriceAdd < 0)
            {
                creaturePriceIncreaseText.text = localizationManager.RTags1(localizationManager.dictionary["tokens_description_thing_price_reduction"],
                    t.CalcThingPriceChange().ToString());
            }
            else
            {
                creaturePriceIncreaseText.text = localizationManager.RTags1(localizationManager.dictionary["tokens_description_thing_price_add_short"],
                    t.CalcThingPriceChange().ToString());
            }
        }
        else
        {
            creaturePriceIncreaseObject.SetActive(false);
        }
    }
}
