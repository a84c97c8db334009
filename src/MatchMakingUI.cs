/*
 * Runs each frame while the first multiplayer setup menu is open. During a ranked opponent search
 * it covers the lobby settings. Until a game has started with the current matchmaking, it also
 * shows a full cover with the player's rating and either waiting or starting text. Init must be
 * called to fetch the sibling components; until then manageUI is null and Update does nothing.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class MatchMakingUI : MonoBehaviour
{
    General general;
    Net net;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    SolraniaMatchMaking solraniaMatchMaking;
    public GameObject rankedSettingsCover;
    public GameObject rankedFullMPSetupCover;
    public Text rankedFullCoverText;

    public void Init()
    {
        general = GetComponent<General>();
        net = GetComponent<Net>();
        manageUI = GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();
        solraniaMatchMaking = GetComponent<SolraniaMatchMaking>();
    }

    private void Update()
    {
        if(manageUI == null)
        {
            return;
        }
        if(manageUI.multiStep1Menu.activeSelf == true)
        {
            // Ranked search locks the settings; outside ranked search both covers are hidden.
            if(general.isFindOpponentRanked > 0)
            {
                rankedSettingsCover.SetActive(true);
                // Once a game has started with the current matchmaking, the full cover is hidden
                // while the settings cover stays.
                if(solraniaMatchMaking.gamesStartedWithCurrentMatchMaking <= 0)
                {
                    rankedFullMPSetupCover.SetActive(true);
                    string str = localizationManager.RTags1(localizationManager.dictionary["lobbies_your_rank_x"], (general.steamManager.GetMyPvpRatingOrInitialScore().ToString() ?? "")) + "\n";
                    // A countdown equal to its off value means no game start is under way yet.
                    if (net.startingGameCountDown == net.startingGameCountDownOffValue)
                    {
                        str += localizationManager.dictionary["lobbies_waiting_to_connect"];
                    }
                    else
                    {
                        str += rankedFullCoverText.text = localizationManager.dictionary["lobbies_starting_game"];
                        
                    }
                    // The composed text replaces whatever the label held before.
                    rankedFullCoverText.text = str;
                }
                else
                {
                    rankedFullMPSetupCover.SetActive(false);
                }
            }
            else
            {
                rankedFullMPSetupCover.SetActive(false);
                rankedSettingsCover.SetActive(false);
            } 
        }
    }
}
