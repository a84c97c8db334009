/*
 * Keeps the chat history for lobby and in-game chat and renders it into several UI text fields.
 * Init has to run before the first Update, because Update and every other method read the
 * components and scene objects it looks up. Outgoing text is cleaned and handed to the local
 * PlayerNet by SendChatMessage. Incoming or local messages go through AddReceivedChatMessageToLog,
 * which filters them, appends them and clears chatTextUpdated. That flag makes the next Update
 * rebuild the visible text from the tail of the list. Update also refills the send-rate budget
 * over time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ManageChat : MonoBehaviour
{
    /// <summary>
    /// Full history in arrival order; only CleanChatMessages empties it, and the views show just
    /// its last entries.
    /// </summary>
    private List<ChatMessage> chatMessages = new List<ChatMessage>();

    private Text chatLogTextLobby;
    public InputField chatInputMPSetup;
    public GameObject chatInputPanelIngame;

    private Text chatLogTextIngame;
    private Text chatLogShadowText1Ingame;
    private Text chatLogShadowText2Ingame;

    private GameObject chatBack;
    private int chatTipsShown = 0;


    /// <summary>
    /// Counted down by one per Update after app initialization until it reaches zero.
    /// </summary>
    public int ignoreEnterToOpenChatFrames;
    
    public int chatMessagesToShowInGameWhenInputOpen;
    public int chatMessagesToShowInGameWhenInputClosed;
    public int chatMessagesToShowLobby;
    private float chatMessageStayDurationInGame;

    /// <summary>
    /// 1 means the displayed text is current; new messages, CleanChatMessages and the per-second
    /// tick during battle set it to 0 so the next Update rebuilds.
    /// </summary>
    private int chatTextUpdated;

    public int chatMaxLength;

    private float oneSecondTimer;

    private GameObject chatLogContentLobby;
    private ScrollRect chatLogScrollRectLobby;


    private Text chatRecipentButtonText;
    private Text chatRecipentButtonTextShadow;
    public ChatRecipent chosenChatRecipent;

    private General general;
    private ManageContent manageContent;
    private Net net;
    private ManageUI manageUI;
    private LocalizationManager localizationManager;
    private ManageSound manageSound;

    /// <summary>
    /// Token bucket for sending: up to chatMessageRateLimitMaxBuffer tokens, one regained each time
    /// chatMessageRateLimitTimer runs out.
    /// </summary>
    public int chatMessageRateLimitRemaining;
    private int chatMessageRateLimitMaxBuffer;
    private float chatMessageRateLimitTimer;
    private float chatMessageRateLimitTimerMax;

    public ChatType selectedChat;


    /// <summary>
    /// GameObject.Find only returns active objects, so every named object must exist and be active
    /// when this runs, or the following GetComponent calls throw.
    /// </summary>
    public void Init()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        net = GetComponent<Net>();
        manageUI = GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();
        manageSound = GetComponent<ManageSound>();

        chatLogTextLobby = GameObject.Find("ChatLogLobby").GetComponent<Text>();
        chatLogContentLobby = GameObject.Find("ChatLogContentLobby");
        chatLogScrollRectLobby = GameObject.Find("ChatScrollView").GetComponent<ScrollRect>();

        GameObject chatRecipentButton = GameObject.Find("ChatRecipentButton");
        chatRecipentButtonText = chatRecipentButton.transform.Find("Text").GetComponent<Text>();
        chatRecipentButtonTextShadow = chatRecipentButton.transform.Find("TextShadow").GetComponent<Text>();

        GameObject obj = GameObject.Find("ChatLog");
        chatLogTextIngame = obj.GetComponent<Text>();
        obj = GameObject.Find("ChatLogShadow1");
        chatLogShadowText1Ingame = obj.GetComponent<Text>();
        obj = GameObject.Find("ChatLogShadow2");
        chatLogShadowText2Ingame = obj.GetComponent<Text>();

        chatBack = GameObject.Find("ChatBack");
        chatInputPanelIngame = GameObject.Find("ChatInputPanel");
        
        // Overlay shows 7 lines normally and 25 while typing; the lobby view shows up to 500.
        chatMessagesToShowInGameWhenInputOpen = 25;
        chatMessagesToShowInGameWhenInputClosed = 7;
        chatMessagesToShowLobby = 500;
        chatMessageStayDurationInGame = 10;

        chatMaxLength = 144;
        
        // With 5 tokens and 3 seconds per refill, an empty bucket takes about 15 seconds to fill
        // again.
        chatMessageRateLimitMaxBuffer = 5;
        chatMessageRateLimitTimerMax = 3.0f;
        chatMessageRateLimitRemaining = chatMessageRateLimitMaxBuffer;
        chatMessageRateLimitTimer = chatMessageRateLimitTimerMax;
    }


    void Update()
    {
        // Before initialization nothing runs, not even the frame counter or the rate-limit refill.
        if(manageContent.appInitializationDone <= 0)
            return;

        if(ignoreEnterToOpenChatFrames > 0)
            ignoreEnterToOpenChatFrames--;

        CountOneSecondTimer();
        
        // Automatic rebuilds happen only while the in-game log is active; otherwise the text
        // changes only through calls that force a rebuild.
        if(manageContent.appInitializationDone > 0 && chatLogTextIngame != null && chatLogTextIngame.gameObject.activeSelf)
            UpdateChatText();
        
        UpdateRateLimit();
    }


    /// <summary>
    /// During battle each second forces a rebuild, so messages older than
    /// chatMessageStayDurationInGame drop out of the closed overlay without any new message
    /// arriving.
    /// </summary>
    private void CountOneSecondTimer()
    {
        oneSecondTimer -= Time.deltaTime;

        if(oneSecondTimer <= 0)
        {
            oneSecondTimer = 1;

            if(general.battleIsOngoing > 0)
            {
                chatTextUpdated = 0;
            }
        }
    }


    /// <summary>
    /// When the timer has run out, it restarts at the full interval and adds one token, clamped to
    /// 0..5. Because the reset frame does not count down, each refill takes the interval plus one
    /// frame.
    /// </summary>
    private void UpdateRateLimit()
    {
        if(chatMessageRateLimitTimer > 0)
        {
            chatMessageRateLimitTimer -= Time.deltaTime;
            return;
        }

        chatMessageRateLimitTimer = chatMessageRateLimitTimerMax;
        chatMessageRateLimitRemaining = Mathf.Clamp(chatMessageRateLimitRemaining + 1, 0, chatMessageRateLimitMaxBuffer);
    }


    /// <summary>
    /// Forced rebuild so the overlay switches to the longer line count at once; the mute button is
    /// only useful with more than one human player.
    /// </summary>
    public void ShowChatInput()
    {
        chatInputPanelIngame.SetActive(true);
        chatBack.SetActive(true);
        UpdateChatRecipentButtonText();
        UpdateChatText(1);

        if(general.humanPlayersNr > 1)
            manageUI.mutePlayersButton.SetActive(true);
        else
            manageUI.mutePlayersButton.SetActive(false);
    }


    /// <summary>
    /// Forced rebuild so the overlay shrinks back to the short, time-filtered view.
    /// </summary>
    public void HideChatInput()
    {
        chatBack.SetActive(false);
        chatInputPanelIngame.SetActive(false);
        UpdateChatText(1);

        if(selectedChat == ChatType.inGame)
            SelectChat(ChatType.none);
    }


    /// <summary>
    /// Returns 1 if the in-game panel is open or either the lobby chat or the setup input has
    /// focus.
    /// </summary>
    public int IsTypingChat()
    {
        if(chatInputPanelIngame.activeSelf == true)
            return 1;

        if(general.steamLobbyChat.HasFocus() > 0)
            return 1;
        
        if(chatInputMPSetup && chatInputMPSetup.isFocused == true)
            return 1;

        return 0;
    }


    public void CleanChatMessages()
    {
        chatMessages.Clear();
        chatTextUpdated = 0;
        UpdateChatText();
    }


    /// <summary>
    /// With forceUpdate &gt; 0 the rebuild happens even when the text is already current.
    /// </summary>
    private void UpdateChatText(int forceUpdate=0)
    {
        if(chatTextUpdated > 0 && forceUpdate <= 0)
            return;

        chatTextUpdated = 1;

        int chatMessagesToShow = chatMessagesToShowLobby;

        if(general.isInMainMenu <= 0)
        {
            if(chatInputPanelIngame.activeSelf == true)
                chatMessagesToShow = chatMessagesToShowInGameWhenInputOpen;
            else
                chatMessagesToShow = chatMessagesToShowInGameWhenInputClosed;
        }

        string chatText = "";

        string shadowText = "";

        // Starts at the tail: with 30 messages and a limit of 7, i runs from 23 to 29.
        for(int i = Mathf.Max(0, chatMessages.Count - chatMessagesToShow); i < chatMessages.Count; i++)
        {
            ChatMessage message = chatMessages[i];

            // While a battle runs and the input is closed, a message shows only if it arrived less
            // than chatMessageStayDurationInGame ago, measured in general.appRunTime units.
            if(chatInputPanelIngame.activeSelf || general.battleIsOngoing <= 0 || general.appRunTime < message.receivedMomentAppRuntime + chatMessageStayDurationInGame)
            {
                // Only ids from 1 to players.Count-1 get a name prefix, so local messages with id
                // -1 and id 0 show bare text.
                if(message.playerId > 0 && message.playerId < general.players.Count)
                {
                    if(message.playerId <= general.players.Count - 1 && general.players[message.playerId] != null && message.playerName != "")
                    {
                        Player chattingPlayer = general.players[message.playerId];

                        // The name gets a rich-text colour tag for the main text and no tags for
                        // the shadow copies. CleanChatText strips < and > so message text cannot
                        // add tags of its own.
                        chatText = chatText + "<color=#" + chattingPlayer.colorScheme.hex + ">" + message.playerName + ": </color>";
                        shadowText = shadowText + message.playerName + ": ";
                    }

                    // The allies label is shown only if the sender's diplomacy value towards the
                    // local player is positive.
                    if(message.recipentId == 1)   //to allies
                    {
                        if(general.locallyControlledPlayer != null && general.players[message.playerId].diplomacy[general.locallyControlledPlayer.id] > 0)
                        {
                            chatText = chatText + "<color=#" + manageUI.colorYellowUIHex + ">" + localizationManager.dictionary["chat_recipents_allies"] + ": </color>";
                            shadowText = shadowText + localizationManager.dictionary["chat_recipents_allies"] + ": ";
                        }
                    }
                }
                
                chatText = chatText + message.text + "\n";
                shadowText = shadowText + message.text + "\n";
            }
        }

        if(chatLogTextIngame)
            chatLogTextIngame.text = chatText;

        if(chatLogShadowText1Ingame)
            chatLogShadowText1Ingame.text = shadowText;

        if(chatLogShadowText2Ingame)
            chatLogShadowText2Ingame.text = shadowText;

        if(chatLogTextLobby)
            chatLogTextLobby.text = chatText;


        // Measures the lobby text's preferred height in pixels. It then divides by the canvas
        // scale factor so the scroll content is sized in canvas units, and scrolls to the newest
        // line.
        TextGenerator textGen = new TextGenerator();

        TextGenerationSettings settings = chatLogTextLobby.GetGenerationSettings(chatLogTextLobby.rectTransform.rect.size);

        float height = textGen.GetPreferredHeight(chatLogTextLobby.text, settings);

        height = height / manageUI.canvasScaler.scaleFactor;

        chatLogContentLobby.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);

        ScrollChatToBottom();
    }


    /// <summary>
    /// Without p, the locally controlled player is used; if there is none, the id stays -1 and the
    /// name stays empty. The text is cut to chatMaxLength. Nothing is added locally here, and
    /// without myPlayerNet the message is not sent at all.
    /// </summary>
    public void SendChatMessage(string str, Player p=null, ChatRecipent newRecipent=ChatRecipent.chosen)
    {
        int id = -1;
        string playerName = "";

        if(p == null)
        {
            if(general.locallyControlledPlayer != null)
                p = general.locallyControlledPlayer;
            else
                id = -1;
        }

        if(p != null)
        {
            id = p.id;
            playerName = p.name;
        }
        
        if(newRecipent == ChatRecipent.chosen)
            newRecipent = chosenChatRecipent;

        ChatMessage chatMessage = new ChatMessage(id, playerName, CleanChatText(str, 0), (int)newRecipent);

        if(net.myPlayerNet != null)
            net.myPlayerNet.SendChatMessage(chatMessage);
    }


    /// <summary>
    /// ignoreLengthLimit affects only the text; the name is always cut to chatMaxLength. An
    /// ally-only message from a sender whose diplomacy towards the local player is 0 or less is
    /// dropped silently.
    /// </summary>
    public void AddReceivedChatMessageToLog(ChatMessage c, int ignoreLengthLimit=0)
    {
        c.text = CleanChatText(c.text, ignoreLengthLimit);
        c.playerName = CleanChatText(c.playerName, 0);

        if(c.recipentId == 1 && c.playerId >= 0 && c.playerId < general.players.Count && general.locallyControlledPlayer != null && general.players[c.playerId].diplomacy[general.locallyControlledPlayer.id] <= 0)
            return;

        Dictionary<string, string> dict = localizationManager.dictionary;

        c.receivedMomentAppRuntime = general.appRunTime;

        if(c.text != "")
        {
            chatMessages.Add(c);

            // The hotkey tip appears at most once per component instance, only during a running
            // battle after match time exceeds 1, and only when the triggering message came from
            // another player.
            if(chatTipsShown <= 0 && manageContent.appInitializationDone > 0 && general.battleIsOngoing > 0 && net.matchLengthInUnityTime > 1) //don't react to initial chat log
            {
                chatTipsShown++;

                if(general.locallyControlledPlayer != null && chatMessages[chatMessages.Count - 1].playerId != general.locallyControlledPlayer.id)
                    AddChatMessageLocally(dict["other_tip"] + ": " + localizationManager.RTags1(dict["chat_press_hotkey_to_chat1"], (KeyCode.Return).ToString()));
            }
            
            // Schedules a rebuild on the next Update instead of rebuilding here.
            chatTextUpdated = 0;

            if(general.soundSetting > 0 && general.loadSounds > 0)
                manageSound.PlaySoundOnScreen(manageSound.clickSound);
        }
        else
        {
            // Text that is empty after cleaning, for example text made only of line breaks, is
            // logged and not stored.
            Debug.Log("Received empty chat message from player with id : " + c.playerId);
        }
    }


    private void ScrollChatToBottom()
    {
        if(chatLogScrollRectLobby && chatLogScrollRectLobby.gameObject.activeSelf)
            chatLogScrollRectLobby.ScrollToBottom();
    }


    /// <summary>
    /// Builds a message with id -1 and recipient 0, so it shows without a name prefix, passes the
    /// ally filter and is never sent to the network. Length limit is skipped so long localized tips
    /// stay whole.
    /// </summary>
    public void AddChatMessageLocally(string str)
    {
        ChatMessage c = new ChatMessage(-1, general.localPlayerName, str, 0, general.appRunTime);
        AddReceivedChatMessageToLog(c, 1);
    }


    /// <summary>
    /// Truncates first and replaces afterwards, so the result can end up shorter than the limit:
    /// "a&lt;b&gt;" becomes "a b ". The triple-space replacement is a single pass, so six spaces
    /// become two. A non-positive chatMaxLength is reset to 144 before use.
    /// </summary>
    public string CleanChatText(string sourceStr, int ignoreLengthLimit=0)
    {
        string str = sourceStr;

        if(chatMaxLength <= 0)
            chatMaxLength = 144;

            
        if(ignoreLengthLimit <= 0)
            str = str.Substring(0, Mathf.Min(chatMaxLength, str.Length));

        str = str.Replace("\\", " ");
        str = str.Replace("<", " ");
        str = str.Replace(">", " ");
        str = str.Replace("   ", " ");
        str = str.Replace("\t", " ");
        str = str.Replace("\r", "");
        str = str.Replace("\n", "");
        str = str.Replace('\n', ' ');
        
        return str;
    }


    /// <summary>
    /// Returns 1 only during a battle after initialization, while none of the four listed menus is
    /// open.
    /// </summary>
    public int CanOpenInGameChatInThisView()
    {
        if(manageContent.appInitializationDone > 0 && general.battleIsOngoing > 0 && !manageUI.inGameMenu.activeSelf && !manageUI.settingsMenu.activeSelf && !manageUI.saveGameMenu.activeSelf && !manageUI.loadGameMenu.activeSelf)
            return 1;

        return 0;
    }
    

    /// <summary>
    /// Toggles between all and allies; any other recipient value is left unchanged but the label is
    /// still refreshed.
    /// </summary>
    public void SwitchToNextChatRecipent()
    {
        if(chosenChatRecipent == ChatRecipent.all)
            chosenChatRecipent = ChatRecipent.allies;
        else if(chosenChatRecipent == ChatRecipent.allies)
            chosenChatRecipent = ChatRecipent.all;

        UpdateChatRecipentButtonText();
    }


    /// <summary>
    /// Shadow text mirrors the main label; with a recipient other than all or allies both labels
    /// stay as they were.
    /// </summary>
    public void UpdateChatRecipentButtonText()
    {
        if(chosenChatRecipent == ChatRecipent.all)
        {
            if(chatRecipentButtonText != null)
            {
                chatRecipentButtonText.text = localizationManager.dictionary["chat_recipents_all"];

                if(chatRecipentButtonTextShadow != null)
                    chatRecipentButtonTextShadow.text = chatRecipentButtonText.text;
            }
        }
        else if(chosenChatRecipent == ChatRecipent.allies)
        {
            if(chatRecipentButtonText != null)
            {
                chatRecipentButtonText.text = localizationManager.dictionary["chat_recipents_allies"];

                if(chatRecipentButtonTextShadow != null)
                    chatRecipentButtonTextShadow.text = chatRecipentButtonText.text;
            }
        }
    }


    public void SetPlayerNetMuted(PlayerNet playerNet, int newValue)
    {
        playerNet.chatIsMuted = newValue;

        Debug.Log("Setting " + playerNet.netId + " muted = " + newValue);
    }


    public void SelectChat(ChatType newSelectedChat)
    {
        selectedChat = newSelectedChat;
    }


    /// <summary>
    /// Returns 1 while any of the listed menus or forms is open, otherwise 0.
    /// </summary>
    public int ChatFocusAutoClaimExceptions()
    {
        if(manageUI.AnyInGameMenuOrWorldMenuIsOpen() > 0)
            return 1;

        if(manageUI.setPasswordMenu != null && manageUI.setPasswordMenu.activeSelf)
            return 1;
        
        if(manageUI.startMenu.activeSelf)
            return 1;

        if(manageUI.userReportForm != null && manageUI.userReportForm.activeSelf)
            return 1;
        
        return 0;
    }
}
