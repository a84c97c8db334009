// Stand-in for Steamworks.NET's SteamUserStats: the local user's stats, achievements and leaderboards kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public static class SteamUserStats
	{
		class Board { public string name; public List<LeaderboardEntry_t> rows = new List<LeaderboardEntry_t>(); }

		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		static readonly Dictionary<string, uint> unlocked = new Dictionary<string, uint>();
		static readonly List<string> unstored = new List<string>();
		static readonly List<Board> boards = new List<Board>();
		static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();
		internal static bool received;

		static ulong Game => (ulong)new CGameID(SteamUtils.GetAppID());

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.on) return false;
			received = true;
			SteamAPI.Post(new UserStatsReceived_t { m_nGameID = Game, m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.GetSteamID() }, true);
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			// Any non-empty name gives true once stats are received, with 0 for an unknown one;
			// Steam returns false for a stat the app does not define.
			stats.TryGetValue(pchName, out pData);
			return received && !string.IsNullOrEmpty(pchName);
		}

		public static bool SetStat(string pchName, int nData)
		{
			// Any non-empty name is accepted, where Steam fails for a stat the app does not
			// define.
			if (!received || string.IsNullOrEmpty(pchName)) return false;
			stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved) => GetAchievementAndUnlockTime(pchName, out pbAchieved, out _);

		public static bool GetAchievementAndUnlockTime(string pchName, out bool pbAchieved, out uint punUnlockTime)
		{
			pbAchieved = unlocked.TryGetValue(pchName ?? "", out punUnlockTime);
			return received && !string.IsNullOrEmpty(pchName);
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			// Only name and hidden are answered: name gives back the API name and every other key
			// an empty string, while Steam returns the display text set up for the app.
			return pchKey == "name" ? pchName : pchKey == "hidden" ? "0" : "";
		}

		public static bool SetAchievement(string pchName)
		{
			if (!received || string.IsNullOrEmpty(pchName)) return false;
			if (!unlocked.ContainsKey(pchName))
			{
				unlocked[pchName] = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				unstored.Add(pchName);
			}
			return true;
		}

		public static bool StoreStats()
		{
			if (!received) return false;
			foreach (string a in unstored) SteamAPI.Post(new UserAchievementStored_t { m_nGameID = Game, m_rgchAchievementName = a }, true);
			unstored.Clear();
			SteamAPI.Post(new UserStatsStored_t { m_nGameID = Game, m_eResult = EResult.k_EResultOK }, true);
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!received) return false;
			stats.Clear();
			if (bAchievementsToo) { unlocked.Clear(); unstored.Clear(); }
			return true;
		}

		// Boards are made on first find, sorted by descending score.
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			int i = boards.FindIndex(b => b.name == pchLeaderboardName);
			if (i < 0 && !string.IsNullOrEmpty(pchLeaderboardName)) { boards.Add(new Board { name = pchLeaderboardName }); i = boards.Count - 1; }
			return SteamAPI.Post(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)(i + 1)), m_bLeaderboardFound = (byte)(i < 0 ? 0 : 1) });
		}

		static Board Get(SteamLeaderboard_t h) => h.m_SteamLeaderboard > 0 && h.m_SteamLeaderboard <= (ulong)boards.Count ? boards[(int)h.m_SteamLeaderboard - 1] : null;

		static void Rank(Board b)
		{
			var sorted = b.rows.OrderByDescending(r => r.m_nScore).ToList();
			for (int i = 0; i < sorted.Count; i++) { var r = sorted[i]; r.m_nGlobalRank = i + 1; sorted[i] = r; }
			b.rows = sorted;
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Board b = Get(hSteamLeaderboard);
			// The score details are dropped here, while Steam keeps them with the entry.
			var res = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
			if (b != null)
			{
				CSteamID me = SteamUser.GetSteamID();
				int i = b.rows.FindIndex(r => r.m_steamIDUser == me);
				bool keep = eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && i >= 0 && b.rows[i].m_nScore >= nScore;
				if (!keep && (i < 0 || b.rows[i].m_nScore != nScore))
				{
					if (i >= 0) b.rows.RemoveAt(i);
					b.rows.Add(new LeaderboardEntry_t { m_steamIDUser = me, m_nScore = nScore });
					Rank(b);
					res.m_bScoreChanged = 1;
				}
				res.m_bSuccess = 1;
				res.m_nGlobalRankNew = b.rows.Find(r => r.m_steamIDUser == me).m_nGlobalRank;
			}
			return SteamAPI.Post(res);
		}

		static SteamAPICall_t Download(SteamLeaderboard_t h, IEnumerable<LeaderboardEntry_t> rows)
		{
			downloads.Add(rows.ToArray());
			return SteamAPI.Post(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboard = h, m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)downloads.Count), m_cEntryCount = downloads[^1].Length });
		}

		// Global ranges are 1-based ranks; around-user ranges are offsets from the user's rank (none when the user has no entry).
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			var rows = Get(hSteamLeaderboard)?.rows ?? new List<LeaderboardEntry_t>();
			CSteamID me = SteamUser.GetSteamID();
			int mine = rows.Find(r => r.m_steamIDUser == me).m_nGlobalRank;
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
			{
				if (mine == 0) return Download(hSteamLeaderboard, new LeaderboardEntry_t[0]);
				nRangeStart += mine;
				nRangeEnd += mine;
			}
			else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
				return Download(hSteamLeaderboard, rows.Where(r => r.m_steamIDUser == me));
			return Download(hSteamLeaderboard, rows.Where(r => r.m_nGlobalRank >= nRangeStart && r.m_nGlobalRank <= nRangeEnd));
		}

		public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
		{
			var users = prgUsers.Take(cUsers).ToList();
			return Download(hSteamLeaderboard, (Get(hSteamLeaderboard)?.rows ?? new List<LeaderboardEntry_t>()).Where(r => users.Contains(r.m_steamIDUser)));
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, ref LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			ulong h = hSteamLeaderboardEntries.m_SteamLeaderboardEntries;
			var rows = h > 0 && h <= (ulong)downloads.Count ? downloads[(int)h - 1] : null;
			bool ok = rows != null && index >= 0 && index < rows.Length;
			// pDetails is never filled here, while Steam copies the entry's details into it.
			pLeaderboardEntry = ok ? rows[index] : default;
			return ok;
		}
	}
}
