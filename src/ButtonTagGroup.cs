/*
 * Makes buttons that share a Unity tag act as a group in which only the activated one shows its
 * active sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// this script sets the sprite to a certain sprite when activated, and it deactivates all other sprites that have the same tag.
/// </summary>
public class ButtonTagGroup : MonoBehaviour
{
    private string myTag;
    private Image image;
    public Sprite activeSprite;
    private Sprite initialSprite;


    public void Awake()
    {
        image = GetComponent<Image>();
        if (image != null)
        {
            initialSprite = image.sprite;
        }
        else
        {
            Debug.LogError("Awake: Image null");
        }
        // The tag is read once here; changing it later does not change the grouping.
        myTag = this.gameObject.tag;
        if (myTag == null || myTag == "")
        {
            Debug.LogError("Taggroup: mytag empty or null");
        }
    }

    public void ActivateOnlyThis()
    {
        if (image == null)
        {
            Debug.LogError("Click: Image null");
            return;
        }
        if (myTag == null || myTag == "")
        {
            Debug.LogError("Mytag empty or null");
            return;
        }

        List<GameObject> objectsOfTag = new List<GameObject>(GameObject.FindGameObjectsWithTag(myTag));

        foreach (GameObject g in objectsOfTag)
        {
            // Every object with the tag, this one included, must carry this component, and each
            // gets this object's initialSprite rather than its own.
            g.GetComponent<ButtonTagGroup>().image.sprite = initialSprite;
        }
        // Applied after the loop, so this button ends up active even though the loop reset it too.
        image.sprite = activeSprite;
    }
}
