/*
 * A full-screen tip panel: Init fills the image, text and button label, copies the label to its
 * shadow, and shows the small image only when a sprite is given. Both click handlers destroy the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldFullScreenTipUI : MonoBehaviour
{
	public Image image;

	public Text text;

	public GameObject smallImageObject;

	public Image smallImage;

	public Text buttonText;

	public Text buttonTextShadow;

	private General general;

	public void Init(Sprite sprite, string str, Sprite smallSprite, string buttonStr, General general)
	{
		// general is used only by ClickHideWorldTutorial, so Init must run before that handler.
		this.general = general;
		image.sprite = sprite;
		text.text = str;
		if (smallSprite != null)
		{
			smallImageObject.SetActive(true);
			smallImage.sprite = smallSprite;
		}
		else
		{
			smallImageObject.SetActive(false);
		}
		buttonText.text = buttonStr;
		buttonTextShadow.text = buttonText.text;
	}

	public void Click()
	{
		Object.Destroy(base.gameObject);
	}

	public void ClickHideWorldTutorial()
	{
		general.tutorialManager.hideWorldTutorial = 1;
		Click();
	}
}
