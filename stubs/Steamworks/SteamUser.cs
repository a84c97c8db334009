// Stand-in for Steamworks.NET's SteamUser, SteamFriends, SteamUtils and SteamApps for the one local user.
using System.Collections.Generic;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID() => new CSteamID(SteamAPI.userId);
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() => SteamAPI.userName ?? "";

		// Only the local user is known here; Steam names anyone else it knows nothing of "[unknown]".
		public static string GetFriendPersonaName(CSteamID steamIDFriend) => steamIDFriend == SteamUser.GetSteamID() ? GetPersonaName() : "[unknown]";

		// There is no overlay to open: the page is only logged.
		public static void ActivateGameOverlayToWebPage(string pchURL) => UnityEngine.Debug.Log("Steam overlay (none here): " + pchURL);
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() => new AppId_t(SteamAPI.appId);
	}

	public static class SteamApps
	{
		static readonly HashSet<uint> installedForTests = new HashSet<uint>();

		public static string GetCurrentGameLanguage() => SteamAPI.language ?? "english";

		// Nothing is owned: only a test's own call marks a DLC as installed.
		public static bool BIsDlcInstalled(AppId_t appID) => installedForTests.Contains(appID.m_AppId);

		internal static void SetDlcInstalledForTests(AppId_t appID, bool installed)
		{
			if (installed) installedForTests.Add(appID.m_AppId); else installedForTests.Remove(appID.m_AppId);
		}
	}
}
