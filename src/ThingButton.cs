/*
 * Drives one shop button that lets the local player pick a ThingType to place. Awake caches
 * managers from the object tagged Manager, and Init must then be called to set the icon, a
 * possible hint arrow and the hotkey. Each Update shows a tooltip while hovered, fires Click on
 * the hotkey, recolours the button by affordability and recruit room, and swaps the icon for a
 * cancel mark while this type is being placed. Click either hands this type to
 * manageUI.creatingThing or clears it, so a second click on the same button cancels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ThingButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ThingType thingType;
    public GameObject imageObject;
    public Image image;
    public Button button;
    public Image buttonImage;
    public GameObject cancelObject;
    public GameObject tutorialHighLight;
    public GameObject recruitLimitObject;
    public Text recruitLimitText;
    public Color colorNotInteractable;
    /// <summary>
    /// Set to 1 by OnPointerEnter and 0 by OnPointerExit; Update reads it for the tooltip and the
    /// slight enlargement.
    /// </summary>
    int isHover;
    GameObject g;
    General general;
    ManageMatch manageMatch;
    ManageUI manageUI;
    ManageHotkeys manageHotkeys;
    ManageChat manageChat;
    ManageSelection manageSelection;
    LocalizationManager localizationManager;
    TileMapManager tileMapManager;

    /// <summary>
    /// Each Init call appends the hotkey for the given type; Update fires Click for every key in
    /// the list pressed this frame.
    /// </summary>
    List<KeyCode> hotkeys = new List<KeyCode>();

    void Awake()
    {
        g = GameObject.FindGameObjectWithTag("Manager");
        general = g.GetComponent<General>();
        manageMatch = general.manageMatch;
        manageUI = g.GetComponent<ManageUI>();
        manageHotkeys = g.GetComponent<ManageHotkeys>();
        manageChat = g.GetComponent<ManageChat>();
        manageSelection = g.GetComponent<ManageSelection>();
        localizationManager = g.GetComponent<LocalizationManager>();
        tileMapManager = g.GetComponent<TileMapManager>();
        image = imageObject.GetComponent<Image>();
        button = GetComponent<Button>();
        buttonImage = GetComponent<Image>();

    }
    private void OnEnable()
    {
        // Recolours as soon as the button appears rather than waiting for the next Update.
        RefreshAvailability();
    }
    public void Init(ThingType tthingType)
    {
        thingType = tthingType;
        // A UI-specific sprite is preferred; the battle sprite is the fallback.
        if(thingType.spriteSizeFixedForUI != null)
        {
            image.sprite = thingType.spriteSizeFixedForUI;
        }
        else { 
            image.sprite = thingType.sprite;
        }
        // The hint arrow is shown only for the type with id 1 at lock step id 1 or less, and not
        // while a save is loading.
        if (IsFirstBuyableButton()>0 && general.net.currentLockStepId <= 1)
        {
            manageUI.ApplyHintArrow(gameObject);
        }
        hotkeys.Add(manageHotkeys.GetHotkeyForThingType(thingType));
    }    
    void Update()
    {
        if (manageMatch == null || manageMatch.isPaused != 0) { return; }
        if (isHover > 0)
        {
            if (manageUI.battleUITemporarilyHidden <= 0)
            {
                // The tooltip is anchored at the button position moved left and down by half the
                // button size.
                manageUI.ShowToolTipForBuyables(transform.position.x - 0.5f * manageUI.buttonSize, transform.position.y - 0.5f * manageUI.buttonSize, thingType);
                transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }
        // Hotkeys are ignored while chat is being typed or either Ctrl key is held, so typing and
        // Ctrl shortcuts do not trigger a purchase.
        if (manageChat.IsTypingChat() <= 0 && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
        {
            foreach (KeyCode hotkey in hotkeys)
            {
                if (Input.GetKeyDown(hotkey))
                {
                    Click();
                }
            }
        }
        RefreshAvailability();
        if (manageUI.creatingThing != null && manageUI.creatingThing.thingType == thingType)
        {
            cancelObject.SetActive(true);
            imageObject.SetActive(false);
        }
        else
        {
            cancelObject.SetActive(false);
            imageObject.SetActive(true);
        }
        UpdateTutorial();
    }
    void UpdateTutorial()
    {
        // The highlight appears when the tutorial is on, no tip is showing and a placement object
        // exists with no type chosen yet.
        if (general.tutorialManager.tutorialEnabled > 0
            && general.tutorialManager.activeTip == TutorialTipID.none
            && manageUI.creatingThing != null && manageUI.creatingThing.thingType == null

            )
        {
            tutorialHighLight.SetActive(true);
        }
        else
        {
            tutorialHighLight.SetActive(false);
        }
    }
    public void RefreshAvailability()
    {
        // Does nothing until the type, the players and the local player are known.
        if (thingType == null || general.players.Count <= 0||general.locallyControlledPlayer==null) { return; }
        int toBuyResult = general.locallyControlledPlayer.HasRecruitSpaceFor(thingType);
        // Full colour only when the player can pay for one and still has recruit room; otherwise
        // the button is tinted and the icon greyed.
        if (general.locallyControlledPlayer.HasResourcesToBuy(thingType, 1, 1) == 1 && toBuyResult > 0)
        {
            buttonImage.color = Color.white;
            image.color = Color.white;
        }
        else
        {
            buttonImage.color = colorNotInteractable;
            image.color = Color.gray;
        }
        if (general.gameMode.hasOverWorld > 0)
        {
            recruitLimitObject.SetActive(true);
            // A negative recruit result is shown as 0, e.g. -2 displays "0".
            recruitLimitText.text = Mathf.Max(0, toBuyResult).ToString() ;
        }
        else
        {
            recruitLimitObject.SetActive(false);
        }
    }
    public void Click()
    {
        if (manageMatch.isPaused != 0) { return; }

        manageUI.RemoveAllHintArrows();

        general.manageSound.PlaySoundOnScreen(general.manageSound.clickSound);

        // With a placement object holding another type, this type replaces it if there is room and
        // gold; otherwise a toast explains why and placement is cleared. Clicking the type already
        // chosen falls to the else branch and clears it.
        if (manageUI.creatingThing != null && manageUI.creatingThing.thingType != thingType)
        {
            if( general.locallyControlledPlayer.HasRecruitSpaceFor(thingType)>0)
            { 
                if (general.locallyControlledPlayer.HasResourcesToBuy(thingType, 1, 1) == 1)
                {
                    manageSelection.MarkAllThingsNotSelectedLocally();
                    manageUI.creatingThing.thingType = thingType;
                    tileMapManager.RefreshMapToBuild(thingType);
                }
                else
                {
                    general.manageSound.PlayCantSound();
                    manageUI.ShowToast(localizationManager.dictionary["other_need_more_gold"], transform.position + new Vector3(100, 0));
                    if (manageUI.creatingThing != null)
                    {
                        manageUI.creatingThing.Clear();
                    }
                }
            }
            else
            {
                manageUI.ShowToast(localizationManager.dictionary["other_max_number_reached"], transform.position + new Vector3(100, 0));
                general.manageSound.PlayCantSound();
                if (manageUI.creatingThing != null)
                {
                    manageUI.creatingThing.Clear();
                }
            }                
        }
        else
        {
            if (manageUI.creatingThing != null)
            {
                manageUI.creatingThing.Clear();
            }
        }

    }
    /// <summary>
    /// Returns 1 for the type with id 1 unless a save is loading, 0 otherwise.
    /// </summary>
    int IsFirstBuyableButton()
    {
        if (general.saving.loadingIsInProgress <= 0 && thingType.id==1)
        {
            return 1;
        }
        return 0;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isHover = 0;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHover = 1;
    }
}
