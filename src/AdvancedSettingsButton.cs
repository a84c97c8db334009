/*
 * Sets this button's Image to defaultSprite when General.GetAdvancedSettignsThatAreNotDefault
 * returns an empty string and to activeSprite otherwise, rechecking on every enable and looking up
 * the components only while either cached reference is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvancedSettingsButton : MonoBehaviour
{
    private General general;
    private Image image;
    public Sprite defaultSprite;
    public Sprite activeSprite;

    void OnEnable()
    {
        if (general == null || image == null)
        {
            image = GetComponent<Image>();
            general = GameObject.Find("Manager").GetComponent<General>();
        }
        if (general != null)
        {
            if ("" == general.GetAdvancedSettignsThatAreNotDefault())
            {
                image.sprite = defaultSprite;
            }
            else
            {
                image.sprite = activeSprite;
            }
        }
    }
}
