/*
 * Displays one resource cost as an icon and a number. The number turns red when the locally
 * controlled player holds less of that resource than the price, and white otherwise. SetPrice
 * fills it in once, and Update repeats the colour check every frame so the colour follows the
 * player's spending.
 */
using UnityEngine;
using UnityEngine.UI;

public class PricePart : MonoBehaviour
{
    Text text;
    int price;
    ResourceType resourceType;
    Image image;
    General general;

    void Awake()
    {
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();

        text = transform.Find("Text").GetComponent<Text>();
        image = transform.Find("Image").GetComponent<Image>();
    }

    public void SetPrice(ResourceType resourceType, int price)
    {
        this.resourceType = resourceType;
        this.price = price;
        image.sprite = resourceType.icon;
        text.text = price.ToString();

        RefreshPriceColor();
    }

    void Update()
    {
        RefreshPriceColor();
    }

    void RefreshPriceColor()
    {
        // Until both General and a local player exist, the colour is left as it was.
        if (general != null && general.locallyControlledPlayer != null)
        {
            if (general.locallyControlledPlayer.resources[resourceType.id] < price)
            {
                text.color = general.manageUI.colorRedUI;
            }
            else
            {
                text.color = Color.white;
            }
        }
    }
}
