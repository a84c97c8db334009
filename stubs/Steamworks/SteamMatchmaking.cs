// Stand-in for Steamworks.NET's SteamMatchmaking: lobbies with their data, members and chat kept in memory in this process.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public static class SteamMatchmaking
	{
		class Lobby
		{
			public ELobbyType type; public int max; public bool joinable = true;
			public List<CSteamID> members = new List<CSteamID>();
			public Dictionary<string, string> data = new Dictionary<string, string>();
		}

		static readonly Dictionary<ulong, Lobby> lobbies = new Dictionary<ulong, Lobby>();
		static readonly List<(CSteamID lobby, CSteamID user, byte[] body)> chat = new List<(CSteamID, CSteamID, byte[])>();
		static readonly List<(string key, string value, ELobbyComparison cmp)> filters = new List<(string, string, ELobbyComparison)>();
		static List<ulong> found = new List<ulong>();
		static ulong lastLobby = 109775240000000000;
		static int maxResults = 50;

		static Lobby Get(CSteamID id) => lobbies.TryGetValue(id.m_SteamID, out var l) ? l : null;

		static void Enter(ulong id, EChatRoomEnterResponse r) =>
			SteamAPI.Post(new LobbyEnter_t { m_ulSteamIDLobby = id, m_EChatRoomEnterResponse = (uint)r }, true);

		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			ulong id = ++lastLobby;
			var l = new Lobby { type = eLobbyType, max = cMaxMembers };
			l.members.Add(SteamUser.GetSteamID());
			lobbies[id] = l;
			SteamAPICall_t call = SteamAPI.Post(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id }, true);
			Enter(id, EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess);
			return call;
		}

		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			Lobby l = Get(steamIDLobby);
			CSteamID me = SteamUser.GetSteamID();
			var r = l == null ? EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist
				: l.members.Contains(me) ? EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess
				: !l.joinable ? EChatRoomEnterResponse.k_EChatRoomEnterResponseNotAllowed
				: l.members.Count >= l.max ? EChatRoomEnterResponse.k_EChatRoomEnterResponseFull
				: EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
			if (r == EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess && !l.members.Contains(me)) l.members.Add(me);
			return SteamAPI.Post(new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = (uint)r }, true);
		}

		// The last member out closes the lobby; otherwise ownership (the first member) passes on.
		public static void LeaveLobby(CSteamID steamIDLobby)
		{
			Lobby l = Get(steamIDLobby);
			if (l == null) return;
			l.members.Remove(SteamUser.GetSteamID());
			if (l.members.Count == 0) lobbies.Remove(steamIDLobby.m_SteamID);
		}

		internal static void LeaveAll()
		{
			foreach (ulong id in lobbies.Keys.ToList()) LeaveLobby(new CSteamID(id));
		}

		public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType) =>
			filters.Add((pchKeyToMatch, pchValueToMatch, eComparisonType));

		public static void AddRequestLobbyListResultCountFilter(int cMaxResults) => maxResults = cMaxResults;

		// Every lobby lives on this machine, so each distance already matches.
		public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter) { }

		public static SteamAPICall_t RequestLobbyList()
		{
			// Every comparison other than equal is treated here as not equal, while Steam's
			// ELobbyComparison also has ordered kinds such as less than.
			found = lobbies.Where(p => p.Value.type == ELobbyType.k_ELobbyTypePublic && p.Value.joinable && p.Value.members.Count > 0
				&& filters.All(f => (GetLobbyData(new CSteamID(p.Key), f.key) == f.value) == (f.cmp == ELobbyComparison.k_ELobbyComparisonEqual)))
				.Take(maxResults).Select(p => p.Key).ToList();
			filters.Clear();
			maxResults = 50;
			return SteamAPI.Post(new LobbyMatchList_t { m_nLobbiesMatching = (uint)found.Count }, true);
		}

		public static CSteamID GetLobbyByIndex(int iLobby) => iLobby >= 0 && iLobby < found.Count ? new CSteamID(found[iLobby]) : CSteamID.Nil;

		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) =>
			Get(steamIDLobby) is Lobby l && pchKey != null && l.data.TryGetValue(pchKey, out var v) ? v : "";

		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
		{
			if (!IsOwner(steamIDLobby) || string.IsNullOrEmpty(pchKey) || pchValue == null) return false;
			Get(steamIDLobby).data[pchKey] = pchValue;
			SteamAPI.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_ulSteamIDMember = steamIDLobby.m_SteamID, m_bSuccess = 1 }, true);
			return true;
		}

		static bool IsOwner(CSteamID lobby) => GetLobbyOwner(lobby) == SteamUser.GetSteamID();

		public static CSteamID GetLobbyOwner(CSteamID steamIDLobby) => Get(steamIDLobby)?.members.FirstOrDefault() ?? CSteamID.Nil;

		public static bool SetLobbyJoinable(CSteamID steamIDLobby, bool bLobbyJoinable)
		{
			if (!IsOwner(steamIDLobby)) return false;
			Get(steamIDLobby).joinable = bLobbyJoinable;
			return true;
		}

		public static int GetNumLobbyMembers(CSteamID steamIDLobby) => Get(steamIDLobby)?.members.Count ?? 0;

		public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
		{
			var m = Get(steamIDLobby)?.members;
			return m != null && iMember >= 0 && iMember < m.Count ? m[iMember] : CSteamID.Nil;
		}

		public static bool SendLobbyChatMsg(CSteamID steamIDLobby, byte[] pvMsgBody, int cubMsgBody)
		{
			CSteamID me = SteamUser.GetSteamID();
			if (Get(steamIDLobby)?.members.Contains(me) != true || pvMsgBody == null || cubMsgBody <= 0 || cubMsgBody > 4096) return false;
			chat.Add((steamIDLobby, me, pvMsgBody.Take(cubMsgBody).ToArray()));
			SteamAPI.Post(new LobbyChatMsg_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_ulSteamIDUser = me.m_SteamID, m_eChatEntryType = (byte)EChatEntryType.k_EChatEntryTypeChatMsg, m_iChatID = (uint)chat.Count - 1 }, true);
			return true;
		}

		public static int GetLobbyChatEntry(CSteamID steamIDLobby, int iChatID, out CSteamID pSteamIDUser, byte[] pvData, int cubData, out EChatEntryType peChatEntryType)
		{
			pSteamIDUser = CSteamID.Nil;
			peChatEntryType = EChatEntryType.k_EChatEntryTypeInvalid;
			if (iChatID < 0 || iChatID >= chat.Count || chat[iChatID].lobby != steamIDLobby || pvData == null) return 0;
			pSteamIDUser = chat[iChatID].user;
			peChatEntryType = EChatEntryType.k_EChatEntryTypeChatMsg;
			int n = System.Math.Min(System.Math.Min(cubData, pvData.Length), chat[iChatID].body.Length);
			System.Array.Copy(chat[iChatID].body, pvData, n);
			return n;
		}
	}
}
