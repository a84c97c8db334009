/*
 * Fills the hover tooltip for a world circle with its strength, attack countdown, battle type and
 * reward tokens. Circles owned by the locally controlled player return at once and keep the
 * previous contents.
 */
using UnityEngine.UI;
using UnityEngine;

public class CircleToolTip : MonoBehaviour
{
    public Text strengthText;
    public GameObject attackingObject;
    public Text attackingText;
    public Text battleTypeText;
    public GameObject rewardsObject;
    public Text rewardsLabelText;
    public GameObject circleRewardLinePref;
    public GameObject circleRewardLinesContent;

    public void Refresh(WorldCircle c, General general)
    {
        Player player = c.player;
        ManageUI manageUI = general.manageUI;
        LocalizationManager localizationManager = general.localizationManager;

        Vector3 screenPosition = Camera.main.WorldToScreenPoint(c.toolTipLocation.transform.position);

        // This early return leaves every field as the last refresh set it.
        if (player == general.locallyControlledPlayer)
        {
            return;
        }   

        //show only strength of non controlled circles. our ones we know anyway.

        long circleStrength = c.GetPlayerStrength(player);

        // Zero strength shows the "not guarded" text and leaves the attack line in its previous
        // state.
        if (circleStrength > 0)
        {
            // Same rule as the badge: strength divided by strengthDivider, shown as at least 1.
            string kilos = manageUI.NumbersToKilosMegasBillions(
            Mathf.Max(1, circleStrength / general.strengthDivider));
            strengthText.text = localizationManager.dictionary["other_strength"]+ ": " + kilos;

            if (c.attackDoolDown > -1)
            {
                attackingObject.SetActive(true);

                // The countdown is wrapped in a rich-text color tag using the red UI hex.
                attackingText.text = "<color=#" + manageUI.colorRedUIHex + ">"
                    + localizationManager.RTags1(localizationManager.dictionary["world_attacking_in"], c.attackDoolDown.ToString())
                    + "</color>";
            }
            else
            {
                attackingObject.SetActive(false);
            }
        }
        else
        {
            strengthText.text = localizationManager.dictionary["other_not_guarded"];
        }

        if (c.battleType != null)
        {
            battleTypeText.text = localizationManager.dictionary["world_battle_type"] + ": " + c.battleType.name;
        }
        else
        {
            battleTypeText.text = "";
        }

        // Reward rows are rebuilt each refresh, and null slots are skipped. The section is hidden
        // when there is no list or every slot is empty.
        if(c.rewardTokenList != null && c.rewardTokenList.CountNonNulls() > 0)
        {
            rewardsObject.SetActive(true);
            rewardsLabelText.text = localizationManager.dictionary["world_rewards_list"];
            foreach (Transform child in circleRewardLinesContent.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Token t in c.rewardTokenList.tokens)
            {
                if(t != null)
                {
                    GameObject line = Instantiate(circleRewardLinePref, circleRewardLinesContent.transform);
                    CircleRewardLine l = line.GetComponent<CircleRewardLine>();
                    l.Init(t, general);
                }
            }

        }
        else
        {
            rewardsObject.SetActive(false);
        }
    }

}
