using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Starts Steam once for the whole run (the first instance lives on, later ones destroy themselves),
/// pumps its callbacks every frame and holds the game's leaderboards, one per LeaderBoardID.
/// </summary>
public class SteamManager : MonoBehaviour
{
	private static SteamManager instance;

	public bool m_bInitialized;

	public ulong mySteamIdUlong;

	// Filled from the Steam avatar picture; stays null while the user has none.
	public Sprite myAvatar;

	// Above 0 the lobby code logs every lobby data change.
	public int steamLogLevel;

	public List<LeaderBoardCustom> leaderboardCustoms = new List<LeaderBoardCustom>();

	public static bool Initialized
	{
		get { return instance != null && instance.m_bInitialized; }
	}

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			Debug.LogError("SteamAPI.Init() failed");
			return;
		}
		mySteamIdUlong = SteamUser.GetSteamID().m_SteamID;
	}

	private void Start()
	{
		CreateLeaderboards();
	}

	private void Update()
	{
		if (m_bInitialized)
		{
			SteamAPI.RunCallbacks();
		}
	}

	private void OnDestroy()
	{
		if (instance != this)
		{
			return;
		}
		instance = null;
		if (m_bInitialized)
		{
			SteamAPI.Shutdown();
		}
		m_bInitialized = false;
	}

	/// <summary>
	/// Made once Steam is up: ratings (names starting with "rating") rate by Elo, the quickest single player
	/// victory keeps the lowest turn count, every other board sums its uploads. Boards after pvpLosses have no
	/// localized names and stay hidden from players.
	/// </summary>
	private void CreateLeaderboards()
	{
		if (!m_bInitialized || leaderboardCustoms.Count > 0)
		{
			return;
		}
		foreach (LeaderBoardID id in System.Enum.GetValues(typeof(LeaderBoardID)))
		{
			string name = id.ToString();
			int rating = name.StartsWith("rating") ? 1 : 0;
			int scoreMode = rating > 0 ? 2 : (id == LeaderBoardID.sPNormalWinTurn ? 0 : 1);
			LeaderBoardCustom lb = new LeaderBoardCustom((int)id, name, scoreMode, scoreMode == 1 ? 1 : 0, 0, id <= LeaderBoardID.pvpLosses ? 1 : 0);
			if (id == LeaderBoardID.sPNormalWinTurn)
			{
				lb.keepMaxOrMinScore = KeepMaxOrMinScore.keepMin;
			}
			lb.maxScoreToShow = int.MaxValue;
			leaderboardCustoms.Add(lb);
		}
		ManageUI manageUI = GameObject.Find("Manager").GetComponent<ManageUI>();
		if (manageUI.selectedLeaderBoard == null)
		{
			manageUI.selectedLeaderBoard = leaderboardCustoms[0];
		}
	}

	public LeaderBoardCustom GetLeaderboardById(LeaderBoardID id)
	{
		CreateLeaderboards();
		foreach (LeaderBoardCustom lb in leaderboardCustoms)
		{
			if (lb.id == (int)id)
			{
				return lb;
			}
		}
		return null;
	}

	/// <summary>
	/// The last known ranked pvp rating, or the game's default rating while none is known.
	/// </summary>
	public int GetMyPvpRatingOrInitialScore()
	{
		LeaderBoardCustom lb = GetLeaderboardById(LeaderBoardID.ratingPvp);
		if (lb != null && lb.myOldScore > 0)
		{
			return lb.myOldScore;
		}
		return GameObject.Find("Manager").GetComponent<General>().defaultPvpRating;
	}

	public void UpdateLeaderBoardNamesAndDropDownWithLocalizations()
	{
		CreateLeaderboards();
		GameObject manager = GameObject.Find("Manager");
		Dictionary<string, string> dict = manager.GetComponent<LocalizationManager>().dictionary;
		foreach (LeaderBoardCustom lb in leaderboardCustoms)
		{
			string s;
			if (dict != null && dict.TryGetValue("leaderboards_stat_name_" + lb.id, out s))
			{
				lb.statNamePublic = s;
			}
			if (dict != null && dict.TryGetValue("leaderboards_stat_description_" + lb.id, out s))
			{
				lb.statDescriptionPublic = s;
			}
		}
		manager.GetComponent<ManageUI>().UpdateLeaderBoardDropDown();
	}
}
