/*
 * A UI row for sending gold to one player. Init stores the player, shows its name in the given
 * colour, links three MainMenuButtons back to this row, and labels the relationship from the local
 * player's view. ClearInputs resets the gold field to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendResourceLine : MonoBehaviour
{
    public InputField goldInput;
    public Text nameText;
    public Text alliedText;
    public MainMenuButtons increaseGold;
    public MainMenuButtons decreaseGold;
    public MainMenuButtons sendButton;
    public Player player;
    General general;

    private void Awake()
    {
        general = GameObject.Find("Manager").GetComponent<General>();
    }

    public void Init(Player p, Color c)
    {
        player = p;
        if (p != null)
        {
            nameText.text = p.name;
        }
        nameText.color = c;
        increaseGold.sendResourceLine = this;
        decreaseGold.sendResourceLine = this;
        sendButton.sendResourceLine = this;
        string rel = "";
        // The label stays empty for a null player or when there is no local player. A diplomacy
        // value above zero counts as allied, and zero or below counts as hostile.
        if (p != null && general != null && general.locallyControlledPlayer != null)
        {
            if (general.locallyControlledPlayer.diplomacy[p.id] > 0)
            {
                rel = general.localizationManager.dictionary["menus_ally"];
                alliedText.color = general.manageUI.colorHappyGreen;
            }
            else
            {
                rel = general.localizationManager.dictionary["menus_hostile"];
                alliedText.color = general.manageUI.colorOrangeUI;
            }
        }
        alliedText.text = rel;
    }

    public void ClearInputs()
    {
        goldInput.text = "0";
    }
}
