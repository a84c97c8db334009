/*
 * Renders one line of the lobby browser from a SteamLobbyListEntryLocal and handles clicks to join
 * it. Init links the entry and the line to each other and caches managers from General. Refresh
 * rebuilds the background, text, player count, mode, lock and ping, and can be called again when
 * the entry changes. Click runs several checks before handing the entry to
 * ManageUI.CheckToJoinLobby, with a half-second cooldown between accepted clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoinThisLobby : MonoBehaviour
{
    public Image lockImage;
    public Text text;
    public Text pingText;
    public Text coopText;
    public Text playerCountText;

    public Image unofficalWarrningImage;

    public Sprite spriteGreen;
    public Sprite spriteGray;
    public Sprite spriteRed;

    public Color colorFaded;

    public Image backImage;

    public SteamLobbyListEntryLocal le;

    float clickCooldownTimer;
    float clickCooldownTimerMax;


    General general;
    ManageUI manageUI;
    ManageLobbyLines manageLobbyLines;
    LocalizationManager localizationManager;

    public void Init(SteamLobbyListEntryLocal le, General general)
    {
        this.le = le;
        this.general = general;
        // Back-reference, so code holding the entry can reach its line.
        le.joinThisLobbyLine = this;

        manageUI = general.manageUI;
        manageLobbyLines = general.manageLobbyLines;
        localizationManager = general.localizationManager;

        clickCooldownTimerMax = .5f;

        Refresh(le);
    }

    private void Update()
    {
        if (clickCooldownTimer > 0) clickCooldownTimer -= Time.deltaTime;
    }

    public void Refresh(SteamLobbyListEntryLocal le)
    {
        // Reset first, so each Refresh starts from a white tint on the green sprite.
        backImage.color = Color.white;
        backImage.sprite = spriteGreen;

        // Background for live lobbies: a password gives red. Otherwise a different build gives
        // gray, and a match in progress overrides that with faded green. Historical matches are
        // always gray.
        if (le.isHistoricalMatch <= 0)
        {
            if (le.password != "")
            {
                backImage.sprite = spriteRed;
            }
            else
            {
                if(le.buildNumber != general.buildNumber) backImage.sprite = spriteGray;

                if (le.matchIsOngoing == "1")
                {
                    backImage.sprite = spriteGreen;
                    backImage.color = colorFaded;
                }
            }
        }
        else
        {
            backImage.sprite = spriteGray;
        }

        



        string textString = "";
        

        if (le.isHistoricalMatch <= 0)
        {
            text.color = Color.white;

            // A different build replaces the name with the localized version notice and the
            // lobby's build number; a blank name shows "-".
            if (le.buildNumber != general.buildNumber)
            {
                textString += general.localizationManager.dictionary["menus_different_version_lobby_line"] + " (" + le.buildNumber + ") ";
            }
            else if (le.name.Trim() == "")
            {
                textString += "-";
            }
            else
            {
                textString += le.name;
            }

            if (le.matchIsOngoing == "1")
            {
                textString += " (" + general.localizationManager.dictionary["menus_game_started"] + ")";

                // Ongoing lobbies are also repositioned in the list through ManageLobbyLines.
                general.manageLobbyLines.MoveInParentBeforeTitleHistory(this);
            }


            if (general.debugModeCE > 0)
            {
                textString += " " + le.publicIp + " port: " + le.port.ToString() + " ";
                // Debug mode appends the address and port, plus the entry's last update time minus
                // the app's current run time.
                textString += " tdelta: " + (le.appRuntimeOnLastUpdating - general.appRunTime).ToString();
            }
        }
        else
        {
            text.color = manageUI.colorLightGray;
            textString += le.name;
        }

        text.text = textString;


        
        // A count below 0 shows nothing. Historical matches show "n/n" only from 2 players up, and
        // live lobbies show the count over maxHumanPlayers, such as "3/8".
        if(le.playerCount > -1)
        {
            if (le.isHistoricalMatch > 0)
            {
                if (le.playerCount >= 2)
                {
                    playerCountText.text = le.playerCount.ToString() + "/" + le.playerCount.ToString();
                }
                else
                {
                    playerCountText.text = "";
                }
                
            }
            else
            {
                playerCountText.text = le.playerCount.ToString() + "/" + general.maxHumanPlayers.ToString();
            }
            
        }
        else
        {
            playerCountText.text = "";
        }

        // coop is a string: "1" means co-op, "0" means PvP, and anything else leaves the label
        // blank.
        if (le.coop == "1")
        {
            coopText.text = localizationManager.dictionary["menus_coop"];
        }
        else if (le.coop == "0")
        {
            coopText.text = localizationManager.dictionary["menus_pvp"];
        }
        else
        {
            coopText.text = "";
        }

        if (le.password != "")
        {
            lockImage.gameObject.SetActive(true);
        }
        else
        {
            lockImage.gameObject.SetActive(false);
        }

        unofficalWarrningImage.gameObject.SetActive(false); //Since matches are ranked, this is always false
        
        string pingString = "";
        // A ping of 0 or less leaves the text blank.
        if(le.pingLastRecorded > 0) pingString += le.pingLastRecorded.ToString();
        pingText.text = pingString;
    }

    public void Click()
    {
        // Editor debug shortcut: with Left Control held, opens a web page for this entry instead
        // of joining.
        if (Application.isEditor && general.debugModeCE > 0 && Input.GetKey(KeyCode.LeftControl) && le != null)
        {
            Application.OpenURL("https://zcp.solrania.io/orchestration/allocation/payloads/edit/?payloadId=" + le.solraniaId);
            return;

        }
        
        // Joining stops here when the ManageLobbyLines check returns 0 or less; that check shows
        // its own toasts.
        if ( manageLobbyLines.CheckToJoinLobbyAndShowToasts(le, transform) <= 0) return;

        if (le.isHistoricalMatch > 0)
        {
            manageUI.ShowToast(localizationManager.dictionary["menus_historical_match_open_lobbies_exist"], transform.position);
            return;
        }

        // A ranked matchmaking search in progress blocks joining a custom lobby.
        if (general.solraniaMatchMaking.inProgressOfMM > 0)
        {
            manageUI.ShowToast(localizationManager.dictionary["menus_cant_join_custom_game_while_searching_ranked"], Input.mousePosition);
            return;
        }

        if (CheckClickCooldown() > 0)
        {
            if (le != null)
            {
                manageUI.CheckToJoinLobby(le, transform);
            }
            else
            {
                Debug.LogError("Lobby list entry null");
            }

        }
    }

    /// <summary>
    /// Returns 1 and restarts the 0.5 s timer once it has run out, and returns 0 otherwise. Update
    /// counts the timer down, so a second click 0.2 s after an accepted one is ignored.
    /// </summary>
    int CheckClickCooldown()
    {
        if (clickCooldownTimer <= 0)
        {
            clickCooldownTimer = clickCooldownTimerMax;
            return 1;
        }
        return 0;
    }
    

}
