/*
 * Tracks which Steam lobby this peer is in and carries that lobby's text chat in both directions.
 * Start registers the enter and chat callbacks only when Steam is initialized; without Steam,
 * currentLobby stays null and SendChat does nothing. A successful enter sets currentLobby.
 * Incoming chat from any other lobby is ignored, and accepted messages are decoded as UTF-8 and
 * handed to SteamLobbyChat with the sender's persona name.
 */
using System.Text;
using Steamworks;
using UnityEngine;

/// <summary>
/// The Steam lobby this player has entered (told by Steam's lobby enter callback) and the lobby's text chat, which
/// SteamLobbyChat shows.
/// </summary>
public class SteamLobbyManager : MonoBehaviour
{
	public CSteamID? currentLobby;
	public string joinedSteamLobbyName = "";
	SteamLobbyChat steamLobbyChat;
	/// <summary>
	/// The callbacks are kept in fields so they stay referenced for as long as this component
	/// lives.
	/// </summary>
	Callback<LobbyEnter_t> lobbyEnter;
	Callback<LobbyChatMsg_t> lobbyChatMsg;

	void Start()
	{
		steamLobbyChat = GetComponent<SteamLobbyChat>();
		if (SteamManager.Initialized)
		{
			lobbyEnter = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
			lobbyChatMsg = Callback<LobbyChatMsg_t>.Create(OnLobbyChatMsg);
		}
	}

	void OnLobbyEnter(LobbyEnter_t e)
	{
		// A failed enter leaves currentLobby unchanged.
		if (e.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
		{
			currentLobby = new CSteamID(e.m_ulSteamIDLobby);
		}
	}

	void OnLobbyChatMsg(LobbyChatMsg_t m)
	{
		if (currentLobby == null || currentLobby.Value.m_SteamID != m.m_ulSteamIDLobby)
		{
			return;
		}
		byte[] data = new byte[4096];
		int n = SteamMatchmaking.GetLobbyChatEntry(currentLobby.Value, (int)m.m_iChatID, out CSteamID user, data, data.Length, out EChatEntryType type);
		if (n > 0 && type == EChatEntryType.k_EChatEntryTypeChatMsg)
		{
			steamLobbyChat.ReceiveMessage(new ChatMessage(-1, SteamFriends.GetFriendPersonaName(user), Encoding.UTF8.GetString(data, 0, n), 0, Time.realtimeSinceStartup));
		}
	}

	public void SendChat(string text)
	{
		if (currentLobby == null || currentLobby == CSteamID.Nil)
		{
			return;
		}
		byte[] data = Encoding.UTF8.GetBytes(text);
		SteamMatchmaking.SendLobbyChatMsg(currentLobby.Value, data, data.Length);
	}
}
