/*
 * Drives one chat input field. It keeps keyboard focus on the field while its chat type is the
 * selected one, and on Enter it either runs a cheat command or sends the text through ManageChat.
 * Cheat commands are recognized only when debug mode or cheats are enabled. The count and player
 * commands store settings that a later spawn command uses, and the lobbyres pair change the lobby
 * test resources. Ordinary text is subject to a rate limit, and /mute or /block open the mute menu
 * instead. All managers come from the scene object named Manager in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using System;

public class ChatInputField : MonoBehaviour
{
    public ChatType chatType;

    private InputField inputField;
    private ManageContent manageContent;
    private ManageChat manageChat;
    private General general;
    private ManageUI manageUI;

    /// <summary>
    /// Units spawned per spawn cheat, from 1 to 2000. CleanLastGameStuff resets it to 1.
    /// </summary>
    private int spawnCount;
    /// <summary>
    /// Owner for spawned units, chosen with the player cheat; null means one is picked at spawn
    /// time. CleanLastGameStuff leaves it as is.
    /// </summary>
    private Player spawnPlayer;
    
    private void Awake()
    {
        GameObject go = GameObject.Find("Manager");

        manageChat = go.GetComponent<ManageChat>();
        general = go.GetComponent<General>();
        manageUI = go.GetComponent<ManageUI>();
        manageContent = go.GetComponent<ManageContent>();

        inputField = GetComponent<InputField>();
        spawnCount = 1;
        spawnPlayer = null;
    }

    private void OnEnable()
    {
        // Skips focusing while the app is still initializing.
        if (manageContent.appInitializationDone > 0)
        {
            GetFocus();
        }
    }

    public void CleanLastGameStuff()
    {
        spawnCount = 1;
    }

    /// <summary>
    /// Unity doesn't copy the original select behaviour on mobile
    /// which lets you press enter in the input field to send the message
    /// so we do this
    /// </summary>
    private void GetFocus()
    {
        inputField.Select();
        inputField.ActivateInputField();
        // The limit is reapplied on each focus, so it follows the current chatMaxLength.
        inputField.characterLimit = manageChat.chatMaxLength;
        manageChat.SelectChat(chatType);
    }

    void Update()
    {
        // Takes focus back on every frame it was lost while this chat type is selected, unless
        // ManageChat reports an exception to auto-claiming focus.
        if (manageChat.selectedChat == chatType
            && manageChat.ChatFocusAutoClaimExceptions() <= 0
            && inputField.isFocused == false)
        {
            GetFocus();
        }
    }

    public void CustomOnSubmit()
    {
        if(manageContent.appInitializationDone > 0)
        {
            // Acts only when Enter was pressed this frame, so other ways of ending the edit do
            // nothing here.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))//Won't work on mobile
            {
                general.manageUI.ResetAutoQuitTimer();//chat typing is not registerd on all platforms
                string text = inputField.text;

                // Stays 1 unless the rate limit holds the message back, in which case the typed
                // text is kept for a retry.
                int resetInputField = 1;
                if (text.Length > 0)
                {

                    //Handle cheats
                    if (CheatsEnabled() > 0 && text == "lobbyres" && general.battleIsOngoing <= 0
                        && general.net.hostPlayerNet != null
                        && general.net.LocalPlayerHasHostRightsOrIsServer() > 0)
                    {
                        // Works only outside battle, with a host player present and with host or
                        // server rights. It sets the shared test resources to 10000 below the
                        // allowed maximum and pushes the settings to everyone or to the server.
                        general.testResources = general.maxResourceAmountEverAllowed - 10000;
                        general.net.SendNewSettingsToEveryoneOrToServer();
                    }
                    //Handle cheats
                    else if (CheatsEnabled() > 0 && text == "lobbyres0" && general.battleIsOngoing <= 0)
                    {
                        // lobbyres0 zeroes the test resources and pushes the settings the same
                        // way, without the host check.
                        general.testResources = 0;
                        general.net.SendNewSettingsToEveryoneOrToServer();
                    }
                    else if (CheatsEnabled() > 0 && text.StartsWith("count ") && general.battleIsOngoing > 0)
                    {
                        // Substring(5) keeps the leading space, which int.TryParse accepts. For
                        // example, count 50 sets 50 and count 5000 is clamped to 2000, while zero,
                        // negative or unparsable values leave the count unchanged.
                        string spnCntStr = text.Substring(5);
                        int spnCntTry = 0;
                        int.TryParse(spnCntStr, out spnCntTry);
                        if (spnCntTry > 0)
                        {
                            spawnCount = Mathf.Clamp(spnCntTry, 1, 2000);
                        }
                    }
                    else if (CheatsEnabled() > 0 && text.StartsWith("player ") && general.battleIsOngoing > 0)
                    {
                        // An unparsable number parses as 0, so it targets players[0]. An index
                        // outside the list, or a player that fails validation, leaves the previous
                        // choice in place.
                        string spnPlrStr = text.Substring(6);
                        int spnPlrTry = 0;
                        int.TryParse(spnPlrStr, out spnPlrTry);
                        if (spnPlrTry >= 0 && spnPlrTry < general.players.Count
                            && ValidatePlayerToBeSpawnPlayer(general.players[spnPlrTry]) > 0)
                        {
                            spawnPlayer = general.players[spnPlrTry];
                            Debug.Log("Spawnplayer: " + spawnPlayer.id);
                        }
                    }
                    else if (CheatsEnabled() > 0 && text.StartsWith("spawn ") && general.battleIsOngoing > 0)
                    {
                        //ai and humans have the same spawn option
                        Player pl = spawnPlayer;
                        // Without a stored spawn player, uses the local player if valid, otherwise
                        // the first valid player from firstPlayerIdThatsHumanOrAI upward.
                        if (pl == null)
                        {
                            if (ValidatePlayerToBeSpawnPlayer(general.locallyControlledPlayer) > 0)
                            {
                                pl = general.locallyControlledPlayer;
                            }
                            else
                            {
                                for (int i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; i++)
                                {
                                    if (ValidatePlayerToBeSpawnPlayer(general.players[i]) > 0)
                                    {
                                        pl = general.players[i];
                                        break;
                                    }
                                }
                            }
                        }
                        if (pl == null)
                        {
                            // With no valid player at all, this returns before the field is
                            // cleared or the chat input is hidden.
                            return;
                        }

                        Circle circleUpdateAttackTargets = general.manageMatch.circles[0];
                        if (manageUI.currentCircle != null)
                        {
                            circleUpdateAttackTargets = manageUI.currentCircle;
                        }
                        // Parsed the same way as count: spawn 12 gives type index 12, and
                        // unparsable text gives index 0.
                        string str = text.Substring(5);
                        int temp = 0;
                        int.TryParse(str, out temp);
                        // Outside the editor, only type indexes up to 312 can be spawned; in the
                        // editor any index in the table is allowed.
                        int tMax = Mathf.Min(312, (general.manageContent.thingTypes.Count - 1));
                        if (Application.isEditor)
                        {
                            tMax = (general.manageContent.thingTypes.Count - 1);
                        }
                        if (temp >= 0 && temp <= tMax)
                        {
                            ThingType thingTypeToSpawn = general.manageContent.thingTypes[temp];
                            if (thingTypeToSpawn.name != "A thing")
                            {
                                Debug.Log("Spawning for player: " + pl.id + " " + spawnCount + "x " + thingTypeToSpawn.technicalName);
                                V2Int tpos1000 = general.manageUI.mouseWorldPosGrid1000;
                                // Spawns at the mouse grid position in 1000-scale units. If there
                                // is none or it lies outside the grid, it uses the player's first
                                // living king, otherwise the map centre; for example, 64 grids
                                // gives (32000, 32000).
                                if(tpos1000 == null || general.manageMovement.Pos1000OutsideGrid(tpos1000) > 0)
                                {
                                    Thing kng = pl.GetFirstAliveKing();
                                    if(general.manageMatch.ThingNotNull(kng) > 0)
                                    {
                                        tpos1000 = kng.currentPos;
                                    }
                                    else
                                    {
                                        tpos1000 = new V2Int(general.manageMovement.mapSizeGrids / 2 * 1000, general.manageMovement.mapSizeGrids / 2 * 1000);
                                    }
                                }
                                // The spawn is queued as an order through ManageOrders, passing
                                // both the local player and the chosen owner.
                                general.manageOrders.AddOrderSpawn(general.locallyControlledPlayer, pl, thingTypeToSpawn, tpos1000, spawnCount);
                            }
                        }
                    }
                    else
                    {
                        // /mute and /block open the mute menu when no start countdown is running
                        // or the match has run for over a second. Otherwise they fall through to
                        // the rate-limit check and are sent as chat.
                        if ((text.StartsWith("/mute") || text.StartsWith("/block"))
                            && (general.net.startingGameCountDown == general.net.startingGameCountDownOffValue
                            || general.net.matchLengthInUnityTime > 1f))
                        {
                            manageUI.ShowMutePlayersMenu();
                        }
                        else if (manageChat.chatMessageRateLimitRemaining > 0)
                        {
                            // Each sent message uses one unit of ManageChat's remaining allowance.
                            // At zero, the text stays in the field and a localized notice is added
                            // to the local chat only.
                            manageChat.SendChatMessage(text, null, ChatRecipent.chosen);
                            manageChat.chatMessageRateLimitRemaining--;
                        }
                        else
                        {
                            resetInputField = 0;
                            string rateLimitText = general.localizationManager.dictionary["server_you_are_rate_limited"];
                            manageChat.AddChatMessageLocally(rateLimitText);
                        }
                    }
                }

                if (resetInputField > 0)
                {
                    inputField.text = "";
                }

                // Outside the main menu the input closes after any Enter, and ManageChat gets a
                // two-frame ignoreEnterToOpenChatFrames count.
                if (general.isInMainMenu <= 0)
                {
                    manageChat.HideChatInput();
                    manageChat.ignoreEnterToOpenChatFrames = 2;
                }
            }
        }
    }

    /// <summary>
    /// Cheats count as enabled when either the debug flag or the cheats-allowed setting is above 0.
    /// </summary>
    private int CheatsEnabled()
    {
        if(general.debugModeCE > 0)
        {
            return 1;
        }
        if(general.cheatsAllowed > 0)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Rejects null players, and networked players that lack game state or are the dedicated server
    /// host. Players without a playerNet pass.
    /// </summary>
    private int ValidatePlayerToBeSpawnPlayer(Player p)
    {
        if(p == null || (p.playerNet != null && (p.playerNet.hasGameState <= 0 || p.playerNet.isDedicatedServerHost > 0)))
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Only marks this chat type as selected. Update then gives the field focus on the next frame
    /// it is unfocused.
    /// </summary>
    public void BecomeSelected()
    {
        manageChat.SelectChat(chatType);
    }
}
