/*
 * Runs the lobby chat panel. ReceiveMessage keeps a capped history, rebuilds one rich-text block
 * for chatText and counts unread messages while the panel is closed. OnSubmitCustom hands typed
 * text to SteamLobbyManager.SendChat. Opening, closing and focus follow ManageChat's selectedChat,
 * and Update drops the selection a few frames after the input field loses focus. Init fills the
 * component references that every other method here uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SteamLobbyChat : MonoBehaviour
{

    private General general;
    private Net net;
    private ManageUI manageUI;
    private ManageLobbyLines manageLobbyLines;
    private SteamManager steamManager;
    private LocalizationManager localizationManager;
    private ManageChat manageChat;
    private SteamLobbyData steamLobbyData;
    private SteamLobbyManager steamLobbyManager;

    public Text chatText;
    public Text membersListText;
    public InputField inputField;
    public GameObject steamChatPanel;

    public Text notificationText;
    public Sprite spriteNoNotification;
    public Sprite spriteHasNotification;
    public Image notificationButtonImage;
    public Scrollbar scrollbar;

    public RectTransform steamChatContentRT;
    private List<ChatMessage> chatMessages = new List<ChatMessage>();

    /// <summary>
    /// Consecutive frames this chat stayed selected while its input field was not focused; it
    /// resets whenever focus returns or another chat is selected.
    /// </summary>
    public int framesWithoutFocusButBeingTheSelectedChat = 0;
    
    private int unreadMessages = 0;

    public string myNameColorHex;

    /// <summary>
    /// Set to 128 in Init; both the stored list and the rendered text are limited to this many
    /// messages.
    /// </summary>
    private int maxMessagesInHistory;

    public void Init()
    {
        general = GetComponent<General>();
        net = GetComponent<Net>();
        manageUI = GetComponent<ManageUI>();
        manageLobbyLines = GetComponent<ManageLobbyLines>();
        steamLobbyData = GetComponent<SteamLobbyData>();
        steamLobbyManager = GetComponent<SteamLobbyManager>();

        GameObject obj = GameObject.Find("SteamManager");
        if (obj != null)
        {
            steamManager = obj.GetComponent<SteamManager>();
        }

        localizationManager = GetComponent<LocalizationManager>();
        manageChat = GetComponent<ManageChat>();

        maxMessagesInHistory = 128;
        UpdateChatWithCurrentMessages();

        // An empty or unset color falls back to manageUI.colorHappyGreenHex for the local player's
        // name.
        if (myNameColorHex == "" || myNameColorHex == null)
        {
            myNameColorHex = manageUI.colorHappyGreenHex;
        }

        // The panel starts closed; Hide also draws the notification state, which is blank at this
        // point.
        Hide();
    }

    private void Update()
    {
        //press esc to close chat
        if (manageChat.selectedChat == ChatType.steamLobbyChat && Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }

        // Allows a grace period of three frames: the fourth unfocused frame in a row (counter 4 >
        // 3) deselects the chat, so a focus loss of up to three frames keeps it selected.
        if (HasFocus() <= 0 && manageChat.selectedChat == ChatType.steamLobbyChat)
        {
            framesWithoutFocusButBeingTheSelectedChat++;
            if (framesWithoutFocusButBeingTheSelectedChat > 3)
            {
                manageChat.SelectChat(ChatType.none);
                return;
            }
        }
        else
        {
            framesWithoutFocusButBeingTheSelectedChat = 0;
        }
    }

    public void ToggleChatPanel()
    {
        if (steamChatPanel.activeSelf)
        {
            Hide();
        }
        else
        {
            // During a battle, the other chat input is hidden before this panel takes focus.
            if (general.battleIsOngoing > 0)
            {
                general.manageChat.HideChatInput();
            }

            // Opening the panel counts as reading everything, so the unread count goes back to
            // zero.
            unreadMessages = 0;
            steamChatPanel.SetActive(true);
            scrollbar.value = 0;
            BecomeFocused();

            UpdateChatWithCurrentMessages();
        }
    }

    private void BecomeFocused()
    {
        inputField.Select();
        inputField.ActivateInputField();

        manageChat.SelectChat(ChatType.steamLobbyChat);
    }

    public void BecomeSelected()
    {
        manageChat.SelectChat(ChatType.steamLobbyChat);
    }

    public void Hide()
    {
        steamChatPanel.SetActive(false);
        RefreshNotificationsVisual();

        //no chat is focused
        if (manageChat.selectedChat == ChatType.steamLobbyChat)
        {
            manageChat.SelectChat(ChatType.none);
        }
    }



    private void UpdateChatWithCurrentMessages()
    {
        // Example: 3 messages give three lines of text but a content height of max(3,10)*18 = 180,
        // and 40 messages give 720. Each sender name is colored by comparing it with the local
        // player's name, so another player with the same name gets the local color.
        float lineHeight = 18.0f;

        int linesMax = maxMessagesInHistory;

        string s = "";

        int nlines = 0;
        for (int i = Mathf.Max(0,chatMessages.Count - linesMax); i < chatMessages.Count; i++)
        {
            ChatMessage chatMessage = chatMessages[i];


            if (chatMessage.playerName == general.localPlayerName)
            {
                s += "<color=#" + myNameColorHex + ">";
            }
            else
            {
                s += "<color=#" + manageUI.colorYellowUIHex + ">";
            }
            s += chatMessage.playerName + "</color>: " + chatMessage.text;


            // The newline goes only between lines, so the text never ends with an empty line.
            if (i < chatMessages.Count - 1)
            {
                s += "\n";
            }

            nlines++;
        }

        if(chatText)
        {
            chatText.text = s;
        }

        nlines = Mathf.Max(nlines, 10);

        steamChatContentRT.sizeDelta = new Vector2(0, nlines * lineHeight);
    }

    private void RefreshNotificationsVisual()
    {
        if (unreadMessages > 0)
        {
            if (notificationText)
            {
                notificationText.text = "" + unreadMessages;
            }
            if (notificationButtonImage)
            {
                notificationButtonImage.sprite = spriteHasNotification;
            }
        }
        else
        {
            if (notificationText)
            {
                notificationText.text = "";
            }
            if (notificationButtonImage)
            {
                notificationButtonImage.sprite = spriteNoNotification;
            }
        }
    }

    public void OnSubmitCustom()
    {
        // Acts only when Enter was pressed this frame, so a call without that key sends nothing.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            string s = inputField.text.Trim();

            // Text that is empty after trimming and CleanChatText is not sent, but the field is
            // refocused anyway. Sent text is not added to chatMessages here.
            s = general.manageChat.CleanChatText(s, 0);

            if (s.Length > 0)
            {
                steamLobbyManager.SendChat(s);
                // SetTextWithoutNotify clears the field without firing its change events.
                inputField.SetTextWithoutNotify("");
            }

            BecomeFocused();
        }
    }

    /// <summary>
    /// Returns 1 or 0 instead of a bool; Update treats 0 or less as unfocused.
    /// </summary>
    public int HasFocus()
    {
        if (inputField.isFocused)
        {
            return 1;
        }

        return 0;
    }

    public void ReceiveMessage(ChatMessage ch)
    {
        chatMessages.Add(ch);   

        // Each call adds exactly one message, so removing one oldest entry keeps the count at no
        // more than 128.
        if (chatMessages.Count > maxMessagesInHistory)
        {
            chatMessages.RemoveAt(0);
        }

        UpdateChatWithCurrentMessages();

        if (!steamChatPanel.activeSelf)
        {
            unreadMessages++;
            RefreshNotificationsVisual();
        }

    }
}
