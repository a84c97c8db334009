/*
 * Plays UI sounds for a button: a click sound chosen by clickSoundType, an extra page sound when
 * nextPage is set, and one hover sound per pointer entry. Clicks and hover entries are ignored
 * until the content manager reports app initialization done.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private General general;
    public int newView, nextPage;
    public ClickSoundType clickSoundType;

    private float hoverDuration = 0;
    private int hoverSoundPlayed = 0, isHover = 0;

    void Awake()
    {
        if (general == null)
        {
            GameObject man = GameObject.Find("Manager");
            general = man.GetComponent<General>();
        }
    }

    private void Update()
    {
        if (isHover > 0)
        {
            hoverDuration += Time.deltaTime;
            // The hover sound waits until the summed hover time exceeds twice the current frame
            // time, so a pointer that only passes over for a frame or two stays silent; it then
            // plays once until the next entry.
            if (hoverDuration > Time.deltaTime * 2 && hoverSoundPlayed <= 0)
            {
                hoverSoundPlayed = 1;
                general.manageSound.PlaySoundOnScreen(general.manageSound.hover);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (general.manageContent.appInitializationDone <= 0)
        {
            return;
        }

        if (general.manageContent.appInitializationDone <= 0)
        {
            return;
        }
        
        switch (clickSoundType)
        {
            case (ClickSoundType.basic):
                general.manageSound.PlaySoundOnScreen(general.manageSound.clickSound);
                break;
            case (ClickSoundType.major):
                general.manageSound.PlaySoundOnScreen(general.manageSound.clickMajor);
                break;
            case (ClickSoundType.none):
                break;
        }

        // Any positive nextPage adds the page sound on top of the click sound.
        if (nextPage > 0)
        {
            general.manageSound.PlaySoundOnScreen(general.manageSound.nextPageInMenu);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (general.manageContent.appInitializationDone <= 0)
        {
            return;
        }

        hoverDuration = 0;
        hoverSoundPlayed = 0;
        isHover = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving stops the timer; hoverSoundPlayed is only reset on the next entry.
        isHover = 0;
    }
}
