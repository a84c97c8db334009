/*
 * Drives one race choice button. Init fills name, background, lock state and win/loss count from a
 * Race and takes the first start thing's type as the figure to animate. Click selects the race
 * unless it is locked, clearing the selected marker on every object with the same tag, then hands
 * the race to ManageUI and the network settings sender. Update cycles the figure's moving sprites
 * every 0.1 seconds, backwards while hovered and forwards otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceButton : MonoBehaviour
{
    public Race race;

    private ThingType thingType;

    public Image image;

    public Image shadowImage;

    public Text nameText;

    public GameObject lockedObject;

    public GameObject victoryCountObject;

    public Text victoryCountText;

    public GameObject selectedObject;

    public Image terrainImage;

    private ToolTipShower toolTipShower;

    private PopButtonOnHover popButtonOnHover;

    private int frame;

    private float frameDuration;

    private float frameDurationMax;

    private ManualAnimation manualAnimation;

    private General general;

    public void Init(Race race)
    {
        this.race = race;
        toolTipShower = GetComponent<ToolTipShower>();
        popButtonOnHover = GetComponent<PopButtonOnHover>();
        GameObject gameObject = GameObject.Find("Manager");
        general = gameObject.GetComponent<General>();
        nameText.text = race.name;
        frameDurationMax = 0.1f;
        frameDuration = frameDurationMax;
        // startThings[0] is expected to be the leader; with no start things the figure stays null
        // and Update never animates.
        if (race.startThings.Count <= 0)
        {
            Debug.LogError((object)"Race button needs race.startthings[0] to be leader");
        }
        thingType = race.startThings.Count > 0 ? race.startThings[0].thingType : null;
        terrainImage.sprite = race.chooseRaceBackground;
        // Locked buttons hide the win/loss count and explain in the tooltip: the localized demo
        // text when isDemo is set, else the race's unlock description.
        if (IsLocked() > 0)
        {
            lockedObject.SetActive(value: true);
            victoryCountObject.SetActive(value: false);
            if (general.isDemo > 0)
            {
                toolTipShower.tipText = general.localizationManager.dictionary["menus_not_available_in_beta"];
            }
            else
            {
                toolTipShower.tipText = race.unLockable.unLockDescription;
            }
        }
        else
        {
            lockedObject.SetActive(value: false);
            // The count is shown only after at least one win or loss.
            if (race.victoryCounts.wins > 0 || race.victoryCounts.losses > 0)
            {
                victoryCountObject.SetActive(value: true);
                victoryCountText.text = general.manageUI.GetVictoryCountTextShort(race.victoryCounts);
            }
            else
            {
                victoryCountObject.SetActive(value: false);
            }
        }
        if (race == general.locallySelectedRace)
        {
            SetActiveVisual();
        }
    }

    public void Click()
    {
        // A locked race only plays the refusal sound, plus a toast at the mouse in demo mode, and
        // changes no selection.
        if (IsLocked() > 0)
        {
            general.manageSound.PlayCantSound();
            if (general.isDemo > 0)
            {
                general.manageUI.ShowToast(general.localizationManager.dictionary["menus_not_available_in_beta"], Input.mousePosition, 0f);
            }
            return;
        }
        general.manageSound.PlaySoundOnScreen(general.manageSound.clickSound, 0, 0, 0, 1f);
        if (thingType != null && general.loadSounds > 0)
        {
            general.manageSound.PlayCreatureResponse(thingType, thingType.thingSoundSet.selected);
        }
        // Every object sharing this button's tag must carry a RaceButton, since each is reset to
        // passive before this one is marked.
        List<GameObject> list = new List<GameObject>(GameObject.FindGameObjectsWithTag(base.tag));
        foreach (GameObject item in list)
        {
            item.GetComponent<RaceButton>().SetPassiveVisual();
        }
        SetActiveVisual();
        general.manageUI.ActivateRaceAndShowDescription(race);
        general.net.SendNewSettingsInMultiplayerIfNeeded(1);
    }

    private void Update()
    {
        // With no figure, or a graphics degree below 1, the current sprite is left as it is.
        if (thingType == null || general.loadGraphicsDegree < 1)
        {
            return;
        }
        if (popButtonOnHover.isHover > 0)
        {
            // Hover counts frameDuration up and steps back one frame each time it passes 0.1
            // seconds, keeping the remainder; at about 60 updates a second that is one step every
            // six or seven updates.
            frameDuration += Time.deltaTime;
            if (frameDuration > frameDurationMax)
            {
                frameDuration -= frameDurationMax;
                frame--;
                if (frame < 0)
                {
                    // Wrapping below zero jumps to the last index present in both the sprite and
                    // shadow lists.
                    frame = Mathf.Min(thingType.spritesMoving.Count - 1, thingType.spritesMovingShadow.Count - 1);
                }
                image.sprite = thingType.spritesMoving[frame];
                shadowImage.sprite = thingType.spritesMovingShadow[frame];
            }
        }
        else
        {
            frameDuration -= Time.deltaTime;
            if (frameDuration <= 0f)
            {
                frameDuration += frameDurationMax;
                frame++;
                // Forward play wraps to 0 as soon as either list would run out, keeping both lists
                // in step.
                if (frame >= thingType.spritesMoving.Count || frame >= thingType.spritesMovingShadow.Count)
                {
                    frame = 0;
                }
                image.sprite = thingType.spritesMoving[frame];
                shadowImage.sprite = thingType.spritesMovingShadow[frame];
            }
        }
    }

    public void SetActiveVisual()
    {
        selectedObject.SetActive(value: true);
    }

    public void SetPassiveVisual()
    {
        selectedObject.SetActive(value: false);
    }

    private int IsLocked()
    {
        // In demo mode every race with id 1 or higher counts as locked, leaving lower ids open.
        if (race.unLockable.locked > 0 || (general.isDemo > 0 && race.id >= 1))
        {
            return 1;
        }
        return 0;
    }
}
