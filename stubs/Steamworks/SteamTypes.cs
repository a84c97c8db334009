// Stand-in for Steamworks.NET's handle and id structs, callback structs and enums (the members the game reads).
namespace Steamworks
{
	/// <summary>
	/// The record struct makes m_SteamID, and the single value of each handle type below, a
	/// settable property, whereas Steamworks.NET declares it as a public field; this matters to
	/// code that passes it by ref or finds it by reflection.
	/// </summary>
	public record struct CSteamID(ulong m_SteamID)
	{
		public static readonly CSteamID Nil = default;
		public static explicit operator ulong(CSteamID id) => id.m_SteamID;
		public static explicit operator CSteamID(ulong id) => new CSteamID(id);
		public override string ToString() => m_SteamID.ToString();
	}

	public record struct AppId_t(uint m_AppId)
	{
		public static explicit operator uint(AppId_t id) => id.m_AppId;
		public override string ToString() => m_AppId.ToString();
	}

	public record struct CGameID(ulong m_GameID)
	{
		public CGameID(AppId_t app) : this(app.m_AppId) { }
		public static explicit operator ulong(CGameID id) => id.m_GameID;
		public override string ToString() => m_GameID.ToString();
	}

	public record struct PublishedFileId_t(ulong m_PublishedFileId)
	{
		public static explicit operator ulong(PublishedFileId_t id) => id.m_PublishedFileId;
		public override string ToString() => m_PublishedFileId.ToString();
	}

	public record struct SteamAPICall_t(ulong m_SteamAPICall)
	{
		public override string ToString() => m_SteamAPICall.ToString();
	}

	public record struct UGCUpdateHandle_t(ulong m_UGCUpdateHandle)
	{
		public override string ToString() => m_UGCUpdateHandle.ToString();
	}

	/// <summary>
	/// These two keep the record's own ToString, which prints the type and member names around the
	/// number, unlike Steamworks.NET, whose handle types print the number alone.
	/// </summary>
	public record struct SteamLeaderboard_t(ulong m_SteamLeaderboard);
	public record struct SteamLeaderboardEntries_t(ulong m_SteamLeaderboardEntries);

	public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank, m_nScore; }
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct LeaderboardScoreUploaded_t { public byte m_bSuccess, m_bScoreChanged; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore, m_nGlobalRankNew; }
	public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; public CSteamID m_steamIDUser; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; public uint m_nCurProgress, m_nMaxProgress; }
	public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; }
	public struct SubmitItemUpdateResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
	public struct RemoteStorageSubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
	public struct DownloadItemResult_t { public AppId_t m_unAppID; public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; }
	public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
	public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; public uint m_EChatRoomEnterResponse; }
	public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
	public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby, m_ulSteamIDMember; public byte m_bSuccess; }
	public struct LobbyChatMsg_t { public ulong m_ulSteamIDLobby, m_ulSteamIDUser; public byte m_eChatEntryType; public uint m_iChatID; }

	public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidParam = 8, k_EResultFileNotFound = 9, k_EResultAccessDenied = 15 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1, k_ELeaderboardDataRequestFriends = 2 }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone = 0, k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }
	public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }
	public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1, k_ERemoteStoragePublishedFileVisibilityPrivate = 2 }
	[System.Flags]
	public enum EItemState { k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateInstalled = 4, k_EItemStateDownloading = 16 }
	public enum EItemUpdateStatus { k_EItemUpdateStatusInvalid = 0, k_EItemUpdateStatusCommittingChanges = 5 }
	public enum ELobbyType { k_ELobbyTypePrivate = 0, k_ELobbyTypeFriendsOnly = 1, k_ELobbyTypePublic = 2, k_ELobbyTypeInvisible = 3 }
	public enum ELobbyComparison { k_ELobbyComparisonEqual = 0, k_ELobbyComparisonNotEqual = 3 }
	public enum ELobbyDistanceFilter { k_ELobbyDistanceFilterClose, k_ELobbyDistanceFilterDefault, k_ELobbyDistanceFilterFar, k_ELobbyDistanceFilterWorldwide }
	public enum EChatEntryType { k_EChatEntryTypeInvalid = 0, k_EChatEntryTypeChatMsg = 1 }
	public enum EChatRoomEnterResponse { k_EChatRoomEnterResponseSuccess = 1, k_EChatRoomEnterResponseDoesntExist = 2, k_EChatRoomEnterResponseNotAllowed = 3, k_EChatRoomEnterResponseFull = 4 }
}
