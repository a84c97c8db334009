/*
 * Forwards a pointer click to whichever chat is linked, so clicking the area selects that chat.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChatSelectorOnClick : MonoBehaviour, IPointerClickHandler
{
    public ChatInputField chatInputField;
    public SteamLobbyChat steamLobbyChat;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The in-game field takes precedence when both are linked.
        if(chatInputField != null)
        {
            chatInputField.BecomeSelected();
        }
        else if(steamLobbyChat != null)
        {
            steamLobbyChat.BecomeSelected();
        }
    }
}
