/*
 * Drives the idle-unit button, which shows the local player's idle-thing count. Clicking it or
 * pressing Q jumps to the next idle unit through ManageUI and plays a click sound when sound is
 * enabled. Awake caches the managers from the Manager object, and OnEnable builds the tooltip once
 * app content has loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using static ManageHotkeys;

public class IdleWorkerButton : MonoBehaviour
{
    public Text idleCountText;
    ToolTipShower toolTipShower;

    int tooltipInitDone;

    KeyCode hotkey;

    General general;
    ManageUI manageUI;
    ManageChat manageChat;
    LocalizationManager localizationManager;

    void Awake()
    {
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        manageChat = manager.GetComponent<ManageChat>();
        localizationManager = general.localizationManager;

        toolTipShower = GetComponent<ToolTipShower>();

        hotkey = KeyCode.Q;
    }

    private void OnEnable()
    {
       

        // tooltipInitDone makes this run only once. If the button is enabled before
        // appInitializationDone, the tooltip stays unset until a later enable.
        if (tooltipInitDone <= 0 && general != null && general.manageContent != null && general.manageContent.appInitializationDone > 0)
        {
            tooltipInitDone = 1;
            string text = localizationManager.dictionary["other_idle_units_description"] + " (" + hotkey.ToString() + ")";
            // Tutorial tip 9 is appended in green only when its key exists; the description key is
            // read without a check.
            if (localizationManager.dictionary.ContainsKey("tutorial_tips_" + (9).ToString()))
            {
                text += "\n<color=#" + manageUI.colorHappyGreenHex + ">" + localizationManager.dictionary["tutorial_tips_" + (9).ToString()] + "</color>";
            }
            toolTipShower.tipText = text;
        }
    }

    private void Update()
    {
        if (general.locallyControlledPlayer == null) return;

        // Q is ignored while chat is being typed or when there are no idle things.
        if (general.locallyControlledPlayer.idleThings.Count > 0 && manageChat.IsTypingChat() <= 0 && Input.GetKeyDown(hotkey))
        {
            Click();            
        }
    }

    public void Refresh()
    {
        // Assumes a local player exists; the null check in Update does not cover this method.
        idleCountText.text = general.locallyControlledPlayer.idleThings.Count.ToString();
    }

    public void Click()
    {
        manageUI.GoToNextIdleUnit(1, general.manageSelection.GetFirstLocallySelectedThing());

        if(general.soundSetting > 0 && general.loadSounds > 0) general.manageSound.PlaySoundOnScreen(general.manageSound.clickSound, 0, 0, 0);
    }
}
