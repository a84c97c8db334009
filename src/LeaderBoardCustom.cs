/*
 * Wraps one Steam leaderboard. The constructor starts an asynchronous find, and the find callback
 * stores the handle, marks the board initialized and asks General to refresh scores. Every
 * download request ends in one shared callback, which rebuilds the LeaderBoardLocal list, caches
 * the local user's score in myOldScore and copies entries onto matching players. UpdateScore
 * derives a new score from myOldScore, uploads it, and the upload callback triggers another
 * download so the cache follows the server.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardCustom
{
	private General general;

	private ManageUI manageUI;

	public string s_leaderboardName = "";

	/// <summary>
	/// One CallResult per request kind; every download method shares m_downLoadResult, so all
	/// download replies land in OnLeaderboardDownLoadResult.
	/// </summary>
	private CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();

	private CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>();

	private CallResult<LeaderboardScoresDownloaded_t> m_downLoadResult = new CallResult<LeaderboardScoresDownloaded_t>();

	public int id;

	/// <summary>
	/// Set by the find callback; until then UpdateScore and the download methods return without
	/// calling Steam.
	/// </summary>
	public bool leaderboard_initialized;

	/// <summary>
	/// Selects UpdateScore's mode: 1 adds the increase to the stored total, 2 treats the score as
	/// an ELO rating, and any other value keeps the larger or smaller of old and new, per
	/// keepMaxOrMinScore.
	/// </summary>
	public int scoreIsAddedOnTopOfExistingScore;

	public KeepMaxOrMinScore keepMaxOrMinScore;

	public int scoreIsShownWithKMB;

	public int visibleToPlayers;

	/// <summary>
	/// KeepBest when the constructor's scoreMethodKeepBest is positive, otherwise ForceUpdate,
	/// where the uploaded value replaces the server entry.
	/// </summary>
	private ELeaderboardUploadScoreMethod s_leaderboardMethod;

	private SteamLeaderboard_t s_currentLeaderboardHandle;

	public LeaderBoardLocal leaderBoardLocal;

	public string statNamePublic;

	public string statDescriptionPublic;

	public int scoreTotalForAllEntries;

	public int tooBigScoresCount;

	/// <summary>
	/// Becomes 1 after the first download reply without failure and is never reset here;
	/// UpdateScore uses it to tell a not-yet-fetched zero from a real one.
	/// </summary>
	public int scoresHaveBeenDownloadedAtLeastOnceSuccessfully;

	/// <summary>
	/// The local user's score as last downloaded or computed; zero means unknown, and UpdateScore
	/// then first looks it up in the cached entries.
	/// </summary>
	public int myOldScore;

	public int opponentScore;

	public int maxScoreToShow;

	public int minScoreToShow;

	/// <summary>
	/// InitLeaderboard runs after the name is assigned, because the Steam find request uses it.
	/// </summary>
	public LeaderBoardCustom(int id, string name, int scoreIsAddedOnTopOfExistingScore, int scoreIsShownWithKMB = 1, int scoreMethodKeepBest = 0, int visibleToPlayers = 1)
	{
		this.id = id;
		s_leaderboardName = name;
		this.scoreIsAddedOnTopOfExistingScore = scoreIsAddedOnTopOfExistingScore;
		keepMaxOrMinScore = KeepMaxOrMinScore.keepMax;
		this.scoreIsShownWithKMB = scoreIsShownWithKMB;
		this.visibleToPlayers = visibleToPlayers;
		InitLeaderboard();
		statNamePublic = "";
		statDescriptionPublic = "";
		minScoreToShow = int.MinValue;
		if (scoreMethodKeepBest > 0)
		{
			s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
		}
		else
		{
			s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate;
		}
	}

	public void InitLeaderboard()
	{
		GameObject gameObject = GameObject.Find("Manager");
		general = gameObject.GetComponent<General>();
		manageUI = gameObject.GetComponent<ManageUI>();
		SteamAPICall_t hAPICall = SteamUserStats.FindLeaderboard(s_leaderboardName);
		m_findResult.Set(hAPICall, OnLeaderboardFindResult);
		// The local list is registered with General at once, so it exists, empty, before any
		// download arrives.
		leaderBoardLocal = new LeaderBoardLocal(s_leaderboardName);
		general.leaderboards.Add(leaderBoardLocal);
	}

	private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
	{
		_ = pCallback.m_bLeaderboardFound;
		s_currentLeaderboardHandle = pCallback.m_hSteamLeaderboard;
		// This flag unblocks uploads and downloads; General is then asked to download and refresh
		// scores.
		leaderboard_initialized = true;
		general.DownloadAndRefreshLeaderBoardScores();
	}

	public void UpdateScore(int scoreIncrease, int victoryDefeatOrTie = 0)
	{
		if (!leaderboard_initialized)
		{
			Debug.Log("Can't upload to the leaderboard because isn't loadded yet");
			return;
		}
		if (Application.isEditor)
		{
			Debug.Log("Updating score for leaderboard " + s_leaderboardName + " with score/scoreincrease: " + scoreIncrease + " victoryordefeat: " + victoryDefeatOrTie);
		}
		if (myOldScore == 0)
		{
			CSteamID sid = SteamUser.GetSteamID();
			foreach (LeaderBoardEntryLocal entry in leaderBoardLocal.entries)
			{
				if (entry.steamId.m_SteamID == sid.m_SteamID)
				{
					myOldScore = entry.score;
					break;
				}
				Debug.Log("Did not find myoldscore in leaderboard entries for leaderboard: " + statNamePublic);
			}
		}
		switch (scoreIsAddedOnTopOfExistingScore)
		{
		case 1:
			// Without one successful download a zero score may only mean "not fetched yet", so no
			// total is uploaded rather than overwriting the stored sum with this increase alone.
			if (myOldScore <= 0 && scoresHaveBeenDownloadedAtLeastOnceSuccessfully <= 0)
			{
				Debug2.LogError("Not updating summed score for leaderboard " + s_leaderboardName + " because myoldscore <= 0 and scores have not been downloaded successfully at least once");
				return;
			}
			myOldScore += scoreIncrease;
			break;
		case 2:
		{
			// Players without a rating, and the opponent fallback, count as 1000.
			int defaultElo = 1000;
			if (myOldScore <= 0)
			{
				if (scoresHaveBeenDownloadedAtLeastOnceSuccessfully > 0)
				{
					myOldScore = defaultElo;
				}
				else
				{
					Debug2.LogError("Not updating ELO for player " + general.localPlayerName + " because myoldscore <= 0 and scores have not been downloaded successfully at least once");
					return;
				}
			}
			opponentScore = defaultElo;
			int enemyScoreSummed = 0;
			int enemyCount = 0;
			int friendlyCount = 0;
			// Only other human players on a setup team count; the local player, AI players and a
			// dedicated server host are skipped. Diplomacy of zero or less toward the local player
			// makes an enemy.
			for (int i = general.firstPlayerIdThatsHumanOrAI; i < general.players.Count; i++)
			{
				Player player = general.players[i];
				if (player == null || player.isHumanPlayer <= 0 || player == general.locallyControlledPlayer || (player.playerNet != null && player.playerNet.isDedicatedServerHost > 0))
				{
					continue;
				}
				if (player.teamDuringSetup > 0)
				{
					if (player.diplomacy[general.locallyControlledPlayer.id] <= 0)
					{
						enemyCount++;
						int score = player.GetLeaderBoardScore(id);
						if (score <= 0)
						{
							score = defaultElo;
						}
						enemyScoreSummed += score;
						Debug.Log("Found opponent: " + player.id + " " + player.name + " score: " + player.GetLeaderBoardScore(id) + " using score: " + score);
					}
					else
					{
						friendlyCount++;
					}
				}
			}
			// Enemy ratings are averaged with integer division: 1100 and 1250 give 2350 / 2 =
			// 1175.
			if (enemyScoreSummed > 0 && enemyCount > 0)
			{
				opponentScore = enemyScoreSummed / enemyCount;
			}
			else
			{
				opponentScore = defaultElo;
			}
			// weWon is always 1 here, so the change is 32 times the chance of losing: equal
			// ratings give (int)(32 * 0.5) = 16, and 1200 against 1000 gives expectation ≈ 0.76
			// and (int)(32 * 0.24) = 7.
			int newScoreChange = CalculateELOScoreChange(myOldScore, opponentScore, 1);
			// -1 is a defeat and subtracts that same change; 1 is a victory; any other value, such
			// as 0, leaves the rating unchanged. A victory with no counted friends multiplies the
			// gain by the enemy count, so beating two equal-rated enemies adds 32.
			if (victoryDefeatOrTie != -1)
			{
				if (victoryDefeatOrTie == 1)
				{
					if (friendlyCount <= 0)
					{
						newScoreChange *= Mathf.Max(1, enemyCount);
					}
					myOldScore += newScoreChange;
					Debug.Log("Victory: scorechange +: " + newScoreChange);
				}
			}
			else
			{
				myOldScore = Mathf.Max(0, myOldScore - newScoreChange);
				Debug.Log("Defeat: scorechange -" + newScoreChange);
			}
			// ELO ratings stay within 1 to 50000, so a rating never falls to the zero that marks
			// an unknown score.
			myOldScore = Mathf.Clamp(myOldScore, 1, 50000);
			break;
		}
		default:
			if (keepMaxOrMinScore == KeepMaxOrMinScore.keepMax)
			{
				myOldScore = Mathf.Max(myOldScore, scoreIncrease);
			}
			else
			{
				myOldScore = Mathf.Min(myOldScore, scoreIncrease);
			}
			break;
		}
		myOldScore = Mathf.Clamp(myOldScore, 0, 2147483645);
		if (Application.isEditor)
		{
			Debug.Log("starting to upload myOldScore(" + myOldScore + ") to steam leaderboard(" + s_leaderboardName + ")");
		}
		SteamAPICall_t hAPICall = SteamUserStats.UploadLeaderboardScore(s_currentLeaderboardHandle, s_leaderboardMethod, myOldScore, null, 0);
		m_uploadResult.Set(hAPICall, OnLeaderboardUploadResult);
	}

	private int CalculateELOScoreChange(int playerOneRating, int playerTwoRating, int weWon)
	{
		return (int)(32 * (weWon - ExpectationToWin(playerOneRating, playerTwoRating)));
	}

	private double ExpectationToWin(int playerOneRating, int playerTwoRating)
	{
		// Logistic expectation for player one: 0.5 at equal ratings, approaching 1 as player one's
		// rating exceeds player two's.
		return 1f / (1f + Mathf.Pow(10f, (float)(playerTwoRating - playerOneRating) / 400f));
	}

	private void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
	{
		if (failure)
		{
			Debug2.LogError("Uploading leaderboard score failed for: " + s_leaderboardName);
		}
		// Scores are downloaded again whether or not the upload failed.
		general.DownloadAndRefreshLeaderBoardScores();
	}

	public void DownloadScoresAroundCurrentUserOrTopScoresIfNoCurrentUserSore()
	{
		if (leaderboard_initialized)
		{
			SteamAPICall_t hAPICall;
			// With a known score, fetch from 5 ranks above to 25 below the user; otherwise fetch
			// the global range 0 to 50.
			if (myOldScore > 0)
			{
				int nRangeStart = -5;
				int nRangeEnd = 25;
				hAPICall = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboardHandle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, nRangeStart, nRangeEnd);
			}
			else
			{
				hAPICall = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboardHandle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, 50);
			}
			m_downLoadResult.Set(hAPICall, OnLeaderboardDownLoadResult);
		}
	}

	public void DownloadScoresTop(int count)
	{
		if (!leaderboard_initialized)
		{
			if (Application.isEditor && general != null && general.manageContent != null && general.manageContent.appInitializationDone > 0)
			{
				Debug.LogError(statNamePublic + " Can't download the leaderboard scores because leaderboard isn't loadded yet");
			}
		}
		else
		{
			SteamAPICall_t hAPICall = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboardHandle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, count);
			m_downLoadResult.Set(hAPICall, OnLeaderboardDownLoadResult);
		}
	}

	public void DownloadMyScore()
	{
		if (!leaderboard_initialized)
		{
			Debug.Log("Can't download the leaderboard score for myplayer because leaderboard isn't loadded yet: " + s_leaderboardName);
			return;
		}
		// The shared callback updates myOldScore when the returned entry is the local user's.
		CSteamID[] userList = new CSteamID[1]
		{
			SteamUser.GetSteamID()
		};
		SteamAPICall_t hAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(s_currentLeaderboardHandle, userList, 1);
		m_downLoadResult.Set(hAPICall, OnLeaderboardDownLoadResult);
	}

	public void DownloadCertainPlayerScores(List<Player> tplayers)
	{
		// Works on a copy, so removing null players or those without a positive Steam id leaves
		// the caller's list untouched.
		List<Player> players = new List<Player>(tplayers);
		if (!leaderboard_initialized)
		{
			Debug2.LogError("Can't download the leaderboard score for players in lobby because leaderboard isn't loadded yet: " + s_leaderboardName);
			return;
		}
		if (players.Count <= 0)
		{
			Debug2.LogError("DownloadCertainPlayerScore list is empty");
			return;
		}
		int i = 0;
		while (i < players.Count)
		{
			if (players[i] == null || players[i].steamId <= 0)
			{
				players.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
		if (players.Count <= 0)
		{
			Debug.Log("Not downloading leaderboard scores because p-s count <= 0");
			return;
		}
		CSteamID[] userList = new CSteamID[players.Count];
		for (int j = 0; j < players.Count; j++)
		{
			userList[j] = new CSteamID(players[j].steamId);
		}
		SteamAPICall_t hAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(s_currentLeaderboardHandle, userList, userList.Length);
		m_downLoadResult.Set(hAPICall, OnLeaderboardDownLoadResult);
	}

	private void OnLeaderboardDownLoadResult(LeaderboardScoresDownloaded_t pCallback, bool failure)
	{
		if (failure)
		{
			Debug2.LogError("Failed to download leaderboard score: " + s_leaderboardName);
		}
		else
		{
			scoresHaveBeenDownloadedAtLeastOnceSuccessfully = 1;
		}
		// Entries and totals are cleared on every reply, failed or not, so the list mirrors only
		// the latest reply.
		leaderBoardLocal.entries.Clear();
		tooBigScoresCount = 0;
		scoreTotalForAllEntries = 0;
		LeaderboardEntry_t leaderBoardEntry = default(LeaderboardEntry_t);
		for (int i = 0; i < pCallback.m_cEntryCount; i++)
		{
			SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, ref leaderBoardEntry, null, 0);
			string name = "Anon";
			// The local user's entry takes the own persona name and refreshes myOldScore.
			if (leaderBoardEntry.m_steamIDUser == SteamUser.GetSteamID())
			{
				name = SteamFriends.GetPersonaName();
				myOldScore = leaderBoardEntry.m_nScore;
			}
			else
			{
				name = SteamFriends.GetFriendPersonaName(leaderBoardEntry.m_steamIDUser);
			}
			LeaderBoardEntryLocal leaderBoardEntryLocal = new LeaderBoardEntryLocal(leaderBoardEntry.m_nGlobalRank, leaderBoardEntry.m_steamIDUser, name, leaderBoardEntry.m_nScore);
			leaderBoardLocal.entries.Add(leaderBoardEntryLocal);
			scoreTotalForAllEntries += leaderBoardEntry.m_nScore;
			if (leaderBoardEntryLocal.score > maxScoreToShow)
			{
				tooBigScoresCount++;
			}
			if (general.manageContent.appInitializationDone <= 0 || general.players.Count <= 0)
			{
				continue;
			}
			int playerFoundCountInEntries = 0;
			// Once the app is initialized and players exist, each player whose Steam id matches
			// gets this entry under this board's id, replacing any earlier one.
			foreach (Player player in general.players)
			{
				if (player != null && player.steamId == leaderBoardEntryLocal.steamId.m_SteamID)
				{
					playerFoundCountInEntries++;
					if (player.leaderBoardScores.ContainsKey(id))
					{
						player.leaderBoardScores[id] = leaderBoardEntryLocal;
					}
					else
					{
						player.leaderBoardScores.Add(id, leaderBoardEntryLocal);
					}
				}
			}
			// The multiplayer setup screen is redrawn only when a player matched and that screen
			// is open outside the start menu.
			if (playerFoundCountInEntries > 0 && !manageUI.startMenu.activeSelf && manageUI.multiStep1Menu.activeSelf)
			{
				manageUI.RefreshMPSetup(0, 0);
			}
		}
		if (manageUI.selectedLeaderBoard == this)
		{
			manageUI.ShowLeaderBoardResults(manageUI.selectedLeaderBoard, manageUI.leaderboardResultsText, "");
		}
		// Board id 0 also feeds the loading screen: shown in the editor or when more than five
		// entries came back, labelled with the localized stat name or a fixed fallback; otherwise
		// the text is emptied.
		if (id == 0 && manageUI.loadingScreenTopScoresRightText != null)
		{
			if (Application.isEditor || (leaderBoardLocal != null && leaderBoardLocal.entries.Count > 5))
			{
				string text = "Pvp rating";
				string key = "leaderboards_stat_name_0";
				if (general.localizationManager.dictionary != null && general.localizationManager.dictionary.ContainsKey(key))
				{
					text = general.localizationManager.dictionary[key];
				}
				manageUI.ShowLeaderBoardResults(this, manageUI.loadingScreenTopScoresRightText, text + ":");
			}
			else
			{
				manageUI.loadingScreenTopScoresRightText.text = "";
			}
		}
	}
}
