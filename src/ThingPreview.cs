/*
 * Map preview marker for a thing, scaled to the cell size divided by 21.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThingPreview : MonoBehaviour
{
    public Image image;
    public ThingType thingType;

    public void Init(ThingType thingType, float scale)
    {
        this.thingType = thingType;
        var s = scale / 21f;
        transform.localScale = new Vector3(s, s, s);
        // Prefers the type's UI-specific sprite. Because Unity overloads equality, a destroyed
        // sprite also counts as missing and falls back to the normal sprite.
        if (thingType.spriteSizeFixedForUI != null)
        {
            image.sprite = thingType.spriteSizeFixedForUI; //use fixed sprite if available for ui
        }
        else
        {
            image.sprite = thingType.sprite;  
        }

    }
}
