using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a thing type's UI sprite on the loading screen.
/// </summary>
public class LoadingImage : MonoBehaviour
{
    private ManageContent manageContent;

    private General general;

    private Image image;

    private int lastId;

    private void Awake()
    {
        GameObject gameObject = GameObject.Find("Manager");
        general = gameObject.GetComponent<General>();
        manageContent = gameObject.GetComponent<ManageContent>();
        image = GetComponent<Image>();
    }

    /// <summary>
    /// The loop stops at the first usable sprite, so the image shows that sprite and the sound
    /// plays once.
    /// </summary>
    public void SwitchImage()
    {
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            // Starts after the last shown index so successive calls move through the list; the
            // modulo keeps the index in range.
            int num = (i + lastId) % manageContent.thingTypes.Count;
            if (num >= manageContent.thingTypes.Count)
            {
                num = 0;
            }
            ThingType thingType = manageContent.thingTypes[num];
            if (!(thingType.spriteSizeFixedForUI != null))
            {
                continue;
            }
            image.sprite = thingType.spriteSizeFixedForUI;
            lastId = num + 1;
            if (general.soundSetting > 0 && general.loadSounds > 0)
            {
                general.manageSound.PlaySoundOnScreenRandom(general.manageSound.arrowFlySounds, 0, 0);
            }
            break;
        }
    }
}
