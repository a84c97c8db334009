/*
 * Fills an ability tooltip with the ability's name and, when a UI slot index is given, the
 * localized hotkey bound to that slot; an index of -1 or an unbound key leaves the hotkey line
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityToolTip : MonoBehaviour
{
    public Text text;
    public Text hotkeyText;
    public Ability ability;
    public GameObject content;

    public void Refresh(Ability a, int uiIndex, General general)
    {
        text.text = a.name;

        if (uiIndex != -1)
        {
            KeyCode hotkey = general.manageHotkeys.GetHotkey(ManageHotkeys.HotkeyCategory.thingCommands, "ability_"+uiIndex);
            if (hotkey != KeyCode.None)
            {
                string hotkeyString = hotkey.ToString();
                // Removing "Alpha" shortens digit key names, so KeyCode.Alpha3 is shown as "3".
                hotkeyText.text = general.localizationManager.dictionary["hotkeys_hotkey"] + ": " + hotkeyString.Replace("Alpha", "");
            }
            else
            {
                hotkeyText.text = "";
            }
        }
        else {
            hotkeyText.text = "";
        }
    }
    

    
}
