/*
 * Fills one row of the ability stats list with text, an optional icon and an optional highlight.
 */
using UnityEngine;
using UnityEngine.UI;


public class AbilityStatsRow : MonoBehaviour {
  public Text text;
  public Image image;
  public GameObject imageObject;
  public GameObject highlightObject;

  public void Init(string str, Sprite sprite, int highlight)
  {
    text.text = str;
    // A null sprite hides the icon object instead of clearing the image. A highlight value above 0
    // turns the highlight on.
    if(sprite != null)
    {
      image.sprite = sprite;
    }
    else
    {
      imageObject.SetActive(false);
    }
    if(highlight > 0)
    {
      highlightObject.SetActive(true);
    }
    else
    {
      highlightObject.SetActive(false);
    }
  }
}
