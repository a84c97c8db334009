/*
 * UI row for one Challenge. Init looks up General and LocalizationManager on "Manager", fills the
 * description, multiplayer tag, progress bar and completed marker, then sets the ToolTipShower on
 * the same object to the XP reward, an optional multiplayer note and the remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeItem : MonoBehaviour
{
    public Text text;
    public BarInUI barInUI;
    public Text multiplayerText;
    public GameObject completedObject;
    public Color completedTextColor;

    Challenge challenge;
    General general;
    LocalizationManager localizationManager;
    public void Init(Challenge challenge)
    {
        this.challenge = challenge;
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        this.localizationManager = manager.GetComponent<LocalizationManager>();

        text.text = challenge.ToStringBeautiful(general);
        if (challenge.isMP > 0)
        {
            multiplayerText.text = localizationManager.dictionary["challenge_multiplayer_tag"];
        } else
        {
            multiplayerText.text = "";
        }
        // Fills the bar with count out of countMax.
        barInUI.UpdateBar(challenge.count, challenge.countMax, 1, 1);
        if (challenge.completed > 0)
        {
            completedObject.SetActive(true);
            text.color = completedTextColor;
        } else
        {
            completedObject.SetActive(false);
        }
        ToolTipShower toolTip = GetComponent<ToolTipShower>();
        string xpReward = "";
        // Wraps the reward in a rich-text color tag that uses the UI's yellow hex value.
        xpReward += "<color=#" + general.manageUI.colorYellowUIHex + ">" + localizationManager.RTags1(localizationManager.dictionary["challenge_xp_reward"], challenge.xpReward.ToString()) + "</color>";
        if (challenge.isMP > 0)
        {
            xpReward += "\n" + localizationManager.dictionary["challenge_multiplayer_description"];
        }
        // Adds the remaining-time text to the tooltip.
        xpReward += "\n" + challenge.GetDeadlineText(general);
        toolTip.tipText = xpReward;
    }
}
