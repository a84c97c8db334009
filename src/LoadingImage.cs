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
    /// The loop does not stop at the first sprite, so the image ends on the last usable sprite and
    /// the sound plays once per usable sprite.
    /// </summary>
    public void SwitchImage()
    {
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            // Starts from the last shown index so successive calls move through the list; the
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
            lastId = num;
            if (general.soundSetting > 0 && general.loadSounds > 0)
            {
                general.manageSound.PlaySoundOnScreenRandom(general.manageSound.arrowFlySounds, 0, 0);
            }
        }
    }
}
