/*
 * Drives one player row in the match setup screen. Init caches the Player, its PlayerNet and the
 * managers found on the "Manager" object, then Refresh redraws the name, race, team, handicap and
 * rank. Refresh also hides the kick button when the local user may not kick, and disables the
 * controls when the local user may not edit this row. The dropdown handlers convert the selected
 * index back to a team or handicap value and write it to the Player. When the row belongs to the
 * locally controlled player, they also copy the value into General, then ask Net to send the new
 * settings. Init must run before any other member, because every member uses the cached
 * references.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerSlot:MonoBehaviour{
    public Button nameButton;
    public Button openRaceMenuButton;
    public Dropdown teamDD;
    public Dropdown handicapDD;
    public Button kickButton;
    public Text teamCoopText;
    public ToolTipShower rankToolTipShower;
    public GameObject rankObject;
    public Image rankImage;
    /// <summary>
    /// Set to 200 in Init, so dropdown index i stands for handicap factor 1000 minus 200 times i:
    /// 1000, 800, 600, 400 and 200 for indices 0 to 4.
    /// </summary>
    int handicapStep;
    public Text nameText;
    public ToolTipShower nameToolTipShower;
    public Text raceText;
    public Image raceImage;
    public ToolTipShower raceToolTipShower;
    General general;
    Net net;
    ManageContent manageContent;
    ManageUI manageUI;
    LocalizationManager localizationManager;
    Dictionary<string, string> dict;
    Player player;
    PlayerNet playerNet;
    int index;

    public int testRating;

    /// <summary>
    /// Needs a GameObject named "Manager" carrying General, Net, ManageContent, LocalizationManager
    /// and ManageUI, and ends by drawing the row.
    /// </summary>
    public void Init(int i, Player player, PlayerNet playerNet){
        index=i;
        this.player=player;
        this.playerNet=playerNet;
        GameObject manager=GameObject.Find("Manager");
        general=manager.GetComponent<General>();
        net=manager.GetComponent<Net>();
        manageContent=manager.GetComponent<ManageContent>();
        localizationManager=manager.GetComponent<LocalizationManager>();
        manageUI=manager.GetComponent<ManageUI>();
        handicapStep=200;
        dict=localizationManager.dictionary;
        Refresh();
    }

    public void Refresh(){
        if(player==null){
            Debug.LogError("Refresh playerSlot: Player null");
            return;
        }
        RefreshName();
        RefreshRace();
        RefreshTeam();
        RefreshHandicap();
        RefreshRank();
        // Hides the kick button in single player, on the host's row and on one's own row, and for
        // any local user without host or server rights.
        if(general.isMP<=0 || playerNet==net.hostPlayerNet || playerNet==net.myPlayerNet || net.LocalPlayerHasHostRightsOrIsServer()<=0){
            kickButton.gameObject.SetActive(false);
        }
        if(InteractionNotAllowed()>0){
            SetInteractability(false);
        }
    }

    void SetInteractability(bool b){
        nameButton.interactable=b;
        openRaceMenuButton.interactable=b;
        if(b){
            openRaceMenuButton.image.color=openRaceMenuButton.colors.normalColor;
        }else{
            openRaceMenuButton.image.color=openRaceMenuButton.colors.disabledColor;
        }
        GameObject obj=openRaceMenuButton.gameObject;
        obj.SetActive(false);
        obj.SetActive(true);//Refresh tooltip text
        teamDD.interactable=b;
        handicapDD.interactable=b;
    }
    
    /// <summary>
    /// Returns 1 when this row is not the local player's, during ranked opponent search, or while
    /// the start countdown differs from its off value; otherwise it returns 0. Refresh and each
    /// handler use it as their guard.
    /// </summary>
    int InteractionNotAllowed(){
        if(playerNet==null || playerNet!=net.myPlayerNet){
            return 1;
        }
        if(general.isFindOpponentRanked>0){
            return 1;
        }
        if(net.startingGameCountDown!=net.startingGameCountDownOffValue){
            return 1;
        }
        return 0;
    }

    void RefreshRace(){
        raceText.text=player.race.name;
        raceImage.sprite=player.race.spriteSmall;
        // The tooltip shows the race name in the UI yellow through a rich text color tag, followed
        // by the race's recruits text.
        raceToolTipShower.tipText="<color=#"+manageUI.colorYellowUIHex+">"+player.race.name+"</color> - "+player.race.GetRecruitsString();
    }

    void RefreshTeam(){
        // In coop mode the row shows fixed text instead of the team dropdown and skips building
        // the options.
        if(general.coopMode>0){
            teamCoopText.gameObject.SetActive(true);
            teamDD.gameObject.SetActive(false);
            return;
        }else{
            teamCoopText.gameObject.SetActive(false);
        }
        // Index 0 is the observer entry, so the first human or AI id maps to index 1. For example,
        // with a first id of 2, team 2 becomes 1 and team 4 becomes 3.
        int teamValue=player.teamDuringSetup - general.firstPlayerIdThatsHumanOrAI+1;//Otherwise invalid yellow text in value. value needs to match index
        List<string> dropDownStrings=new List<string>();
        dropDownStrings.Add(dict["server_observer_short"]);
        // Adds one numbered team option per player whose id is at or above the first human or AI
        // id, numbered from 1.
        foreach(Player p in general.players){
            if(p.id>=general.firstPlayerIdThatsHumanOrAI){
                int number=p.id-general.firstPlayerIdThatsHumanOrAI+1;
                dropDownStrings.Add(dict["menus_team"]+" "+number.ToString());
            }
        }
        manageUI.UpdateDropDownOptions(teamDD,dropDownStrings,0);
        if(teamDD.value!=teamValue){
            // A team below the first human or AI id would give a negative index, so the observer
            // entry is selected and the caption turns red.
            if(teamValue<0){
                teamValue=0;
                teamDD.captionText.color=Color.red;
            }
            teamDD.value=teamValue;
        }
    }
   
    void RefreshHandicap(){
        // Inverts the handicap mapping after clamping to 200..1000. For example, 800 gives
        // (800-1000)/-200 = 1, and 700 gives -300/-200 = 1 through integer truncation. A factor of
        // 100 is clamped to 200 and gives 4.
        int v=(Mathf.Clamp(player.handicapFactor,handicapStep,1000)-1000)/-handicapStep;
        if(handicapDD.value!=v){
            handicapDD.value=v;
        }
    }

    void RefreshName(){
        if(playerNet!=null){
            string s=player.name;
            // Debug mode prefixes the network id and appends the player id, the Steam id and, when
            // recorded, the last RPC ping.
            if(general.debugModeCE>0){
                s=((int)(player.playerNet.netId.Value)).ToString()+": "+s;
                s+=" pid: "+player.id.ToString();
                s+=" Sid: "+player.steamId.ToString();
                if(player.playerNet.lastPingByRPCTime>0){
                    s+=" rpcping: "+player.playerNet.lastPingByRPCTime.ToString();
                }
            }
            nameText.text=s;
            // A host sees other players' names in gray until they are ready, while the host's own
            // row is always colored; a non-host always sees the player's color.
            if(net.LocalPlayerHasHostRightsOrIsServer()>0){
                if(playerNet.isReadyToStart>0 || playerNet==net.hostPlayerNet){
                    nameText.color=player.colorScheme.color;
                }else{
                    nameText.color=Color.gray;
                }
            }else{
                nameText.color=player.colorScheme.color;
            }
            string hover="";
            // The leaderboard score only appears in the tooltip when it is positive, and the
            // Discord name is added only when not empty.
            int x=player.GetLeaderBoardScore();
            if(x>0){
                hover+=" ("+x.ToString()+") ";
            }
            if(player.playerNet.discordNameAndTag!=""){
                hover+=dict["menus_discord_name"]+": "+player.playerNet.discordNameAndTag;
            }
            nameToolTipShower.tipText=hover;
        }else{
            nameText.text="-";
        }
    }

    /// <summary>
    /// Returns 1 in single player or when this row's PlayerNet is the local one, otherwise 0.
    /// </summary>
    int ThisPlayerSlotIsControllableByMe(Player p){
        if(general.isMP<=0){
            return 1;
        }
        if(net.myPlayerNet!=null && player.playerNet==net.myPlayerNet){
            return 1;
        }
        return 0;
    }
    
    void RefreshRank(){
        if(player==null){
            return;
        }
        // The rank object is always shown, but its sprite and tooltip only change when a rank is
        // found and the score is positive.
        rankObject.SetActive(true);
        int rankScore=player.GetLeaderBoardScore();
        Rank rank=manageContent.defineRanks.GetRank(rankScore);
        if(rank!=null && rankScore>0){
            rankImage.sprite=rank.sprite;
            rankToolTipShower.tipText=localizationManager.RTags1(localizationManager.dictionary["ranks_rank"],rank.name)+" ("+rankScore+")";
        }
    }

    public void SelectRace(){
        if(InteractionNotAllowed()>0){
            return;
        }
        // Opens the races menu and hides the multiplayer step-one menu behind it.
        manageUI.ShowRacesMenu(1);
        manageUI.multiStep1Menu.SetActive(false);
    }
    
    public void ChangeTeamFromDropDown(Dropdown dropdown){
        if(InteractionNotAllowed()>0){
            return;
        }
        if(playerNet!=null){
            int newTeam=0;
            // A positive index maps back to a team. For example, with a first id of 2, index 1
            // gives team 2 and index 3 gives team 4; index 0 leaves newTeam at 0.
            if(dropdown.value>0){
                newTeam=dropdown.value+general.firstPlayerIdThatsHumanOrAI - 1; //-1 => val 0 = Obs (team -1); val 1 = Team 0; ...
            }
            Player tempPlayer=net.PlayerFromPlayerNet(playerNet);
            if(tempPlayer!=null){
                if(tempPlayer.teamDuringSetup!=newTeam){
                    // Settings are written and sent only when the team actually changes; for the
                    // locally controlled player, General's selected team is updated too.
                    if(tempPlayer==general.locallyControlledPlayer){
                        general.locallySelectedTeam=newTeam;
                    }                
                    tempPlayer.teamDuringSetup=newTeam;
                    general.net.SendNewSettingsInMultiplayerIfNeeded();
                }
            }else{
                Debug2.LogError("ChangeTeamFromDropDown: player null");
            }
        }else{
            Debug2.LogError("ChangeTeamFromDropDown: playerNet null");
        }
    }

    public void ChangeHandiCapFromDropDown(){
        if(InteractionNotAllowed()>0){
            return;
        }
        Player tempPlayer=net.PlayerFromPlayerNet(player.playerNet);
        int handicap=1000-handicapDD.value*handicapStep;//1000-800-600-... down to 200
        // For example, index 2 gives 1000-400 = 600; the clamp keeps the result within 200..1000
        // even if the dropdown has more than five options.
        handicap=Mathf.Clamp(handicap,handicapStep,1000);
        if(player.handicapFactor!=handicap){
            if(player==general.locallyControlledPlayer){
                general.locallySelectedHandicapFactor=handicap;
            }
            player.handicapFactor=handicap;
            general.net.SendNewSettingsInMultiplayerIfNeeded();
        }
    }

    public void Kick(){
        if(playerNet!=null){
            if(net.LocalPlayerHasHostRightsOrIsServer()>0){
                // The kick goes through the local player's network command, carrying the target's
                // network id.
                net.myPlayerNet.CallCmdKickPlayer(playerNet.netId);
            }
        }
    }
}
