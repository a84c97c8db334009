/*
 * Displays one player's in-game status panel: name, race avatar, series wins, income, king health
 * bar, done marker, rank icon and a tooltip with team and losses. Init must run first; it stores
 * the player, fetches the manager components from the "Manager" object and finds the matching
 * network entry, and until then Update returns early because player is null. After that, Update
 * redraws the panel every frame from the player's current state. RefreshRank maps the leaderboard
 * score to a rank sprite and tooltip, and Click opens the stats menu for this player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInGameInfo : MonoBehaviour
{
    public Image avatar;
    public GameObject defeatedObject;
    public GameObject rankobjectForDefeat;
    public Image rankImageForDefeat;
    public Text nameText;
    public Text nameShadowText;

    public Text goldText;
    public Text goldShadowText;

    public Text winsText;
    public Text winsShadowText;

    public BarInUI barInUI;

    public GameObject doneObject;


    public ToolTipShower rankToolTipShower;
    public ToolTipShower toolTipShower;
    public Image rankImage;
    /// <summary>
    /// When nonzero, this value replaces the real leaderboard score in RefreshRank, and in the
    /// editor it also makes Update refresh the rank every frame.
    /// </summary>
    public int testRating = 0;

    Player player;
    PlayerNet playerNet;
    General general;
    Net net;
    ManagePhases managePhases;
    ManageContent manageContent;
    LocalizationManager localizationManager;

    public void Init(Player player)
    {
        this.player = player;
        // With a null player the component stays unconfigured, so Update and RefreshRank both
        // return at once.
        if (player == null)
        {
            Debug.LogError("Player null");
            return;
        }
        GameObject managerGameObject = GameObject.Find("Manager");
        general = managerGameObject.GetComponent<General>();
        net = managerGameObject.GetComponent<Net>();
        managePhases = managerGameObject.GetComponent<ManagePhases>();
        manageContent = managerGameObject.GetComponent<ManageContent>();
        localizationManager = managerGameObject.GetComponent<LocalizationManager>();

        nameText.text = player.name;
        avatar.sprite = player.race.sprite;
        nameShadowText.text = nameText.text;
        if(barInUI != null)
        {
            barInUI.SetColor(player.colorScheme.color);
        }
        // playerNet stays null when no entry in net.playerNets matches, and the wins text then
        // shows "-".
        foreach(PlayerNet thisPlayerNet in net.playerNets)
        {
            if(player.playerNet == thisPlayerNet)
            {
                playerNet = thisPlayerNet;
                break;
            }
        }
        if (winsText)
        {
            if (playerNet != null)
            {
                winsText.text = playerNet.seriesPointsTotal.ToString();
            }
            else
            {
                winsText.text = "-";
            }
            winsShadowText.text = winsText.text;
        }
        // This call must come after the lookups above, because RefreshRank reads manageContent and
        // localizationManager.
        RefreshRank();
    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            return;
        }
        if (Application.isEditor && (testRating != 0))
        {
            RefreshRank();
        }
        // While the player is defeated, the rank is refreshed every frame so the defeat overlay's
        // rank image matches the main one.
        if (player.defeatedThisBattle > 0)
        {
            defeatedObject.SetActive(true);
            rankobjectForDefeat.SetActive(true);
            RefreshRank();
        }
        else
        {
            defeatedObject.SetActive(false);
            rankobjectForDefeat.SetActive(false);
        }
        if (player.defeatedThisBattle > 0)
        {
            goldText.text = "-%";
        }
        else
        {
            goldText.text = "+" + player.nextTurnIncome.ToString();
        }
        goldShadowText.text = goldText.text;
        Thing king = player.GetFirstAliveKing();
        // The bar follows the first king still alive and is hidden once none remains.
        if (barInUI != null && king != null)
        {
            barInUI.UpdateBar(king.hp, king.hpMax, 1, 0);
        }
        else if (barInUI != null)
        {
            barInUI.Hide();
        }

        // The done marker appears only with more than one human player, and then when any of these
        // holds: it is the action phase or a subset of it, the player is not human, or everyone
        // has this player's orders for the current lockstep id. The int results count as true when
        // above zero.
        if ((general.humanPlayersNr > 1)
            && ((managePhases.IsActionPhaseOrSubSet() > 0)
                || (player.isHumanPlayer <= 0)
                || ((player.playerNet != null)
                    && (net.EveryoneHasReceivedThisPlayersOrdersForLockstepId(player.playerNet.networkIndentity.netId, net.currentLockStepId) > 0))))
        {
            doneObject.SetActive(true);
        }
        else
        {
            doneObject.SetActive(false);
        }

        if (toolTipShower)
        {
            string toolTipText = localizationManager.dictionary["menus_team"] + ": " + player.teamDuringSetup.ToString() + "\n";
            toolTipText += "<color=#" + general.manageUI.colorYellowUIHex + ">" + general.localizationManager.RTags1(general.localizationManager.dictionary["stats_player_name_losses"], player.name) + ":</color>";
            string lossesStatsString = player.battleStats.GetLossesString(general.manageContent);
            // An empty losses string is replaced by the "no losses yet" line.
            if (lossesStatsString == "")
            {
                lossesStatsString = "\n" + localizationManager.dictionary["menus_no_losses_yet"];
            }
            toolTipShower.tipText = toolTipText + "\n" + lossesStatsString;
        }
    }

    void RefreshRank()
    {
        if (player == null)
        {
            return;
        }
        int leaderboardScore = player.GetLeaderBoardScore(0);
        if (testRating != 0)
        {
            leaderboardScore = testRating;
        }
        Rank rank = manageContent.defineRanks.GetRank(leaderboardScore);
        // With no matching rank, the previous sprite and tooltip remain. For example, a score of
        // 1500 gives a tooltip ending in " (1500)".
        if (rank != null)
        {
            rankImage.sprite = rank.sprite;
            rankToolTipShower.tipText = localizationManager.RTags1(localizationManager.dictionary["ranks_rank"], rank.name) + " (" + leaderboardScore + ")";
            if (rankImageForDefeat)
            {
                rankImageForDefeat.sprite = rank.sprite;
            }
        }
    }

    public void Click()
    {
        // The stats player is set before the menu opens, so the menu has its subject when it is
        // shown.
        general.statsManager.SetGameEndStatsPlayer(player);
        general.statsManager.ShowBattleOrWorldStatsMenu();
    }
}
