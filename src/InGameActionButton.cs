/*
 * Runs one action button in the in-game command bar. Init sets the button's type, its owning Thing
 * and player, the check mark and the hotkeys. Update handles hover scaling, tooltips, the enabled
 * state and hotkey presses each frame. Every press, by mouse or hotkey, goes through Click, which
 * for type 0 returns the UI to buttons group 0. Awake registers the button in
 * manageUI.inGameActionButtons. While the match is paused, Update and Click do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ManageHotkeys;

public class InGameActionButton : MonoBehaviour
{
    public int type;
    public int furtherType;

    public List<int> prices = new List<int>();

    public GameObject imageObject;
    public Image image; // note: this is only used by the client
    public Button button; // note: this is only used by the client
    public Image buttonImage; // note: this is only used by the client
    List<KeyCode> hotkeys = new List<KeyCode>();

    public GameObject checkMark;
    public string toolTip;

    public Thing owningThing; // note: this is only used by the client
    public Player owningPlayer;

    InGameActionButton inGameActionButton;
    Dictionary<string, string> dict;

    GameObject manager;
    General general;
    ManageContent manageContent;
    ManageMatch manageMatch;
    ManageOrders manageOrders;
    ManageUI manageUI;
    ManageHotkeys manageHotkeys;
    ManageChat manageChat;
    ManageSelection manageSelection;
    LocalizationManager localizationManager;

    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageContent = manager.GetComponent<ManageContent>();
        manageMatch = manager.GetComponent<ManageMatch>();
        manageOrders = manager.GetComponent<ManageOrders>();
        manageUI = manager.GetComponent<ManageUI>();
        manageHotkeys = manager.GetComponent<ManageHotkeys>();
        manageChat = manager.GetComponent<ManageChat>();
        manageSelection = manager.GetComponent<ManageSelection>();
        localizationManager = manager.GetComponent<LocalizationManager>();

        // GetComponent returns this same component, and that is what gets registered at the end of
        // Awake.
        inGameActionButton = GetComponent<InGameActionButton>();
        buttonImage = GetComponent<Image>();
        image = imageObject.GetComponent<Image>();
        button = GetComponent<Button>();

        owningThing = null;

        manageUI.inGameActionButtons.Add(inGameActionButton);
    }

    public void Init(int ttype, Thing towningThing, int tfurtherType, int showCheckMark = 0)
    {
        type = ttype;
        owningThing = towningThing;
        furtherType = tfurtherType;

        // For an upgrade (type 6) with no further type, the owning Thing's type id is used
        // instead.
        if (type == 6 && furtherType <= 0) //upgrade
        {
            if (owningThing != null)
            {
                furtherType = owningThing.thingType.id;
            }
            else
            {
                Debug2.LogError("Creating actionbutonn for upgrade: further type <= 0");
            }
        }

        // With no owning Thing, the button belongs to the local player.
        if (manageMatch.ThingIsNull(owningThing) > 0)
        {
            owningPlayer = general.locallyControlledPlayer;

        }
        else
        {
            owningPlayer = owningThing.player;
        }

        // Replaces the initial empty list with null, so anything reading prices after Init must
        // handle null.
        prices = null;

        if (showCheckMark > 0)
        {
            checkMark.SetActive(true);
        }
        else
        {
            checkMark.SetActive(false);
        }

        dict = general.localizationManager.dictionary;


        // Cleared first, so a repeated Init does not keep hotkeys from the previous call.
        hotkeys.Clear();
        // Type 0 is the back button: it shows backSprite and responds to both the build menu
        // hotkey and Escape.
        if (ttype == 0) //Buildings
        {
            image.sprite = manageUI.backSprite;
            hotkeys.Add(manageHotkeys.GetHotkey(HotkeyCategory.mainMenu, "menu_basic_build"));
            
            hotkeys.Add(KeyCode.Escape);
        }
    }

    /// <summary>
    /// Wraps the text from GetHotkeysString in brackets with a leading space, and returns an empty
    /// string when that text is empty.
    /// </summary>
    string CreateHotKeyStringIfAppropriate()
    {
        string hotkeyString = manageHotkeys.GetHotkeysString(hotkeys);
        if (hotkeyString != "")
        {
            return " (" + hotkeyString + ")";
        }
        return "";
    }

    public void Update()
    {
        if (manageMatch.isPaused != 0) return;

        // A square of buttonSize centred on the button's position is tested against
        // Input.mousePosition, so both are treated as screen pixels.
        Rect hoverRect = new Rect(transform.position.x - 0.5f * manageUI.buttonSize, transform.position.y - 0.5f * manageUI.buttonSize, manageUI.buttonSize, manageUI.buttonSize);
        if (hoverRect.Contains(Input.mousePosition))
        {

            // While the battle UI is temporarily hidden, hovering shows no tooltip and keeps the
            // normal scale.
            if (manageUI.battleUITemporarilyHidden <= 0)
            {
                if (toolTip != "")
                {
                    manageUI.ShowToolTip(transform.position.x - 0.5f * manageUI.buttonSize, transform.position.y - 0.5f * manageUI.buttonSize, toolTip);
                }

                transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
            }
            else
            {
                transform.localScale = new Vector3(1.00f, 1.00f, 1.00f);
            }
        }

        if (type == 0)
        {
            // The back button is disabled while group 0 is already active.
            if (manageUI.activeButtonsGroup == 0)
            {
                MakeInactive();
            }
            else
            {
                MakeActive();
            }
        }

        if (manageChat.IsTypingChat() <= 0)
        {
            // Each matching key press calls Click, so two of these hotkeys pressed in the same
            // frame click twice.
            foreach (KeyCode k in hotkeys)
            {
                if (Input.GetKeyDown(k))
                {
                    Click();
                }
            }
        }


    }

    void MakeActive()
    {
        button.interactable = true;
        image.color = Color.white;
    }

    void MakeInactive()
    {
        button.interactable = false;
        image.color = Color.gray;
    }

    public void Click()
    {
        if (manageMatch.isPaused != 0) return;

        general.manageSound.PlaySoundOnScreen(general.manageSound.clickSound, 0, 0, 0);

        // Falls back to General's reference if ManageUI was not found on the Manager object in
        // Awake.
        if (manageUI == null)
        {
            manageUI = general.manageUI;
        }


        if (type == 0)
        {
            manageUI.SwitchToButtonsGroup(0, null);
        }
    }




}
