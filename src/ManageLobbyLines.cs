using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ManageLobbyLines : MonoBehaviour
{
	private string lastAppliedLobbyFilter;

	public List<JoinThisLobby> lobbyLines;
	public List<JoinThisLobby> serverLines;
	public List<JoinThisLobby> historyLines;

	public Text titleLobbies;
	public Text titleServers;
	public Text titleHistory;

	private Dictionary<string, string> dict;

	private General general;
	private ManageUI manageUI;
	private Net net;
	private MatchDB matchDB;
	private ManageContent manageContent;
	private SteamManager steamManager; // find after waiting a few frames at start after initalized
	private SteamLobbyChat steamLobbyChat;
	private SteamLobbyData steamLobbyData;
	private LocalizationManager localizationManager;
	private NATTNetworkManager nattNetworkManager;
	private SolraniaServerbrowser solraniaServerbrowser;
	private PingManager pingManager;


	//internal
	private GameObject steamLobbiesListContent;

	//prefabs
	public GameObject joinThisSteamLobbyPrefab;
	public Sprite lobbyLineOpen;
    public Sprite lobbyLineClosed;

	//for filtering
	private InputField lobbyFilterInput;

	//manual init
	[Header("Manual init")]
	public GameObject titleInListPrefab;
	public Text refreshingLobbyListText;
	public ScrollRect lobbyListScrollRect;

	//For refreshing of lobby list
	public float updateLobbiesTimer;
	public float updateLobbiesTimerMax;

	public LobbyLineSortCriteria lobbyLineSortCriteria;
	public LobbyLineSorting lobbyLineSorting;
	public int sortingDisabled;
	
	public void Init()
    {
        general = GetComponent<General>();
        manageUI = GetComponent<ManageUI>();
        net = GetComponent<Net>();
        matchDB = GetComponent<MatchDB>();
        manageContent = GetComponent<ManageContent>();
        localizationManager = GetComponent<LocalizationManager>();
        nattNetworkManager = GetComponent<NATTNetworkManager>(); 
		solraniaServerbrowser = GetComponent<SolraniaServerbrowser>();
		pingManager = GetComponent<PingManager>();

        lobbyFilterInput = GameObject.Find("LobbyFilterInput").GetComponent<InputField>();
		steamLobbiesListContent = GameObject.Find("SteamLobbiesListContent");

		updateLobbiesTimerMax = 4.0f;
		// The first refresh happens half a second after start instead of waiting the full 4-second
		// interval.
		updateLobbiesTimer = 0.5f;
		lobbyLineSortCriteria = LobbyLineSortCriteria.region;
		lobbyLineSorting = LobbyLineSorting.descending;
	}


    void Start()
    {
		dict = localizationManager.dictionary;
		steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>();
	}

    void Update()
    {
        CreateHistoryLobbyLinesIteratively();
		RequestLobbyLists();
		solraniaServerbrowser.UpdateCreatingGameAutoChoose();

		UpdatePingForUILines();

		if (manageContent.appInitializationDone > 0 && refreshingLobbyListText)
		{
			refreshingLobbyListText.text = localizationManager.RTags1(localizationManager.dictionary["menus_refreshing_lobbylist_in_x_seconds"], Mathf.FloorToInt(updateLobbiesTimer).ToString());
		}
	}

    private void RequestLobbyLists() // we do it here so that different versions of the solrania game in their OnDestroyOrQuit does not cause the other ones to start requesting.
    {
        if(!manageUI.startMenu.activeSelf || general.solraniaEnabled <= 0)
        {
            return;
        }
        
		// An empty string means no join is pending. Requests also stop while we hold a network
		// player, so the list is left alone while in a lobby.
		if (nattNetworkManager.natMatchWithDataToJoin == "" && net.myPlayerNet == null) // if we are not waiting for lobby list data to join a lobby, also dont request when in a lobby.
        {
			RefreshLobbyListText();

            // The countdown is frozen while the password menu is open, so no refresh replaces the
            // list under it.
            if (manageUI.getPasswordMenu.activeSelf)
                return;
            

            updateLobbiesTimer -= Time.deltaTime;
            if (updateLobbiesTimer <= 0)
            {
				// Clearing sortingDisabled here means a filter change blocks resorting only until
				// the next refresh.
				sortingDisabled = 0; // We are refreshing anew, so we should be free to resort. to avoid filter to disable it and then have upper part of lobby lines being empty while new ones are searched for
				updateLobbiesTimer = updateLobbiesTimerMax;
                manageUI.ChangeCreatureImageRandomly();

				// Only one of the two requests starts per refresh, and which one depends on
				// whether a game is being created.
				if (solraniaServerbrowser.isCreatingSolraniaGame <= 0)
                {
					solraniaServerbrowser.StartCoroutine(solraniaServerbrowser.RequestServerListRegular());
				}
                else
                {
					solraniaServerbrowser.StartCoroutine(solraniaServerbrowser.GetServerForCreateGame());
				}
			}
            
		}
	}

	private void RefreshLobbyListText()
    {
		if (manageContent.appInitializationDone <= 0)
			return;
		if (manageUI.mpAutoRefreshLobbyListText == null)
			return;
		string intString = "";
		// This gives the number of dashes per remaining second, so a full countdown is always
		// about 30 dashes. With the 4.0 s max, maxSize = 7 and 4 s gives 28 dashes. Timers under
		// 7.5 s keep maxSize above zero.
		int maxSize = Mathf.FloorToInt(30 / updateLobbiesTimerMax);
		// The loop rounds the fractional product up, so 0.1 s with maxSize 7 still draws one dash.
		for (int i = 0; i < updateLobbiesTimer * maxSize; i++)
			intString += "-";
		string text = general.localizationManager.dictionary["menus_auto_refresh_list"] + ": " + Mathf.Ceil(updateLobbiesTimer).ToString() + " " + intString;

		text = text + "\n" + general.localizationManager.dictionary["menus_auto_refresh_sound"];
		manageUI.mpAutoRefreshLobbyListText.text = text;
    }

	public int LocalEntryMatchesFilter(SteamLobbyListEntryLocal le)
    {
		// Outside debug mode, server entries (nonempty solraniaId) with no players are hidden whatever
		// the filter is. Entries with an empty solraniaId skip this rule.
		if (general.debugModeCE <= 0 && le.solraniaId != "" && le.playerCount <= 0)
			return 0;
		// A null filter means no filter was ever applied, so every entry that got past the
		// empty-server rule is shown.
		if (lastAppliedLobbyFilter == null)
			return 1;

		// The filter matches if it is part of the name, part of the localized mode word ("coop" or
		// "pvp"), or if the name is null.
		string filter = lastAppliedLobbyFilter.ToLower().Trim();
		// Filter lobby name
		if (le.name == null || lastAppliedLobbyFilter == null || lastAppliedLobbyFilter == "" || le.name.ToLower().Contains(filter))
			return 1;
		// Filter coop or pvp
		if (le.coop == "1")
        {
			// Coop is detected only by the exact string "1"; any other value is filtered as pvp.
			if (localizationManager.dictionary["menus_coop"].ToLower().Contains(filter))
				return 1;
        }
        else
        {
			if (localizationManager.dictionary["menus_pvp"].ToLower().Contains(filter))
				return 1;
		}
		return 0;
	}

    public void StartHistoryLineCreating()
    {
        matchDB.RefreshHistoryLocal(matchDB.historyLinesMaxCount);

        if(titleHistory == null)
        {
            titleHistory = CreateTitleInList(dict["menus_recently_started_matches"] + ":", LobbyListEntryType.history);
        }
    }
    public void UpdateTitleHistoryWithCurrentLocalization()
    {
		if (titleHistory != null)
		{
			titleHistory.text = dict["menus_recently_started_matches"] + ":";
        }
    }
    private void UpdateHeight()
    {
        int titleCount = 3; // only history, lobby, and server titles

		int newHeight = (lobbyLines.Count + serverLines.Count + historyLines.Count + titleCount) * 45; // 45 = height of one lobby entry



		steamLobbiesListContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);
    }

    // Creates up to createPerUpdate history lobby lines per frame
    private void CreateHistoryLobbyLinesIteratively(int createPerUpdate = 20)
    {
		if (!manageUI.startMenu.activeSelf)
			return;

		int createdThisUpdate = 0;
        // Once createPerUpdate lines are made, the method returns, and the next frame carries on.
        // Entries that already have a line are skipped, so each frame only picks up entries still
        // missing one.
        for (int i = matchDB.historyLocalEntries.Count - 1; i >= 0; i--) // iterate backwards so that newest match is first in list
        {
			SteamLobbyListEntryLocal le = matchDB.historyLocalEntries[i];

			// buttonline null because since it filters out the game only if the unity object is no longer active in the scene (lobby only destroys after 30 minutes but wont add to the list)
			if (LocalEntryMatchesFilter(le) > 0 && le.joinThisLobbyLine == null)
			{
				CreateUILine(le, LobbyListEntryType.history);
				createdThisUpdate++;
				if (createdThisUpdate >= createPerUpdate)
					return;
			}
        }
    }

	
    // Creates one lobby line
	public JoinThisLobby CreateUILine(SteamLobbyListEntryLocal le, LobbyListEntryType ttype)
    {
        if(steamLobbiesListContent == null) // Should no longer occur since mslserverbrowser should always be active
        {
            Debug.LogError("steamLobbiesListContent null");
            return null;
        }

        GameObject joinThisSteamLobbyObject = Instantiate(joinThisSteamLobbyPrefab, Vector2.zero, Quaternion.identity, steamLobbiesListContent.transform);
		if (joinThisSteamLobbyObject != null)
		{
            JoinThisLobby joinThisLobby = joinThisSteamLobbyObject.GetComponent<JoinThisLobby>();

			joinThisLobby.Init(le, general);


            // Case types without a branch keep 9999, which SetSiblingIndex clamps to the last
            // position.
            int siblingIndex = 9999;
            switch (ttype)
            {
                case LobbyListEntryType.lobby:
					// Lobby lines go after the server title and all server lines, then after the
					// existing lobby lines. With 3 servers and 2 lobbies the new line gets index
					// 6.
					siblingIndex = serverLines.Count + 1 + lobbyLines.Count;
					lobbyLines.Add(joinThisLobby);
                    break;
                case LobbyListEntryType.server:
					// The +1 skips the server title at index 0, so a new server line is placed
					// straight after the title and ahead of older server lines.
					siblingIndex = serverLines.Count + 1;
					serverLines.Add(joinThisLobby);
					break;
                case LobbyListEntryType.history:
					// History lines go after the server title and server lines, the lobby title
					// and lobby lines, then the history title. The trailing +1 lands past existing
					// history lines. For example, 3 servers, 2 lobbies and 4 history lines give
					// 3+1+2+1+4+1 = 12.
					siblingIndex = serverLines.Count + 1 + lobbyLines.Count + 1 + historyLines.Count + 1;
					historyLines.Add(joinThisLobby);
					break;
                default:
                    break;
            }
			joinThisSteamLobbyObject.transform.SetSiblingIndex(siblingIndex);
			
			UpdateUILine(le);
			UpdateHeight();

			// Set scrollrect to automatically scroll up and down to the edge of list if nearing edge
			FixScrollRectScroll fs = joinThisSteamLobbyObject.GetComponent<FixScrollRectScroll>();
			if (fs != null && lobbyListScrollRect != null)
			{
				fs.mainScroll = lobbyListScrollRect;
			}

			return joinThisLobby;
		}
		return null;
    }
	    

    public void UpdateUILine(SteamLobbyListEntryLocal le)
    {
        // Max keeps the last-updated time from going backwards.
        // DeleteLinesAndLocalEntriesThatHaveNotBeenUpdated removes entries by this time.
        le.appRuntimeOnLastUpdating = Mathf.Max(le.appRuntimeOnLastUpdating, general.appRunTime);

		if (le.joinThisLobbyLine != null)
        {
			le.joinThisLobbyLine.Refresh(le);
		}
	}

	public void MoveInParentBeforeTitleHistory(JoinThisLobby m) // used by matchDB at least
	{
		if(titleHistory)
			m.transform.SetSiblingIndex(titleHistory.transform.parent.GetSiblingIndex()-1);
	}

    public void DeleteLinesAndLocalEntriesThatHaveNotBeenUpdated(List<SteamLobbyListEntryLocal> tlist, List<JoinThisLobby> buttonList, float timerMax)
    {
        for (int i = tlist.Count - 1; i >= 0; i--)
        {
            SteamLobbyListEntryLocal le = tlist[i];
            // An entry expires once timerMax seconds have passed since its last update. Iterating
            // backwards keeps the RemoveAt indices valid.
            if (le.appRuntimeOnLastUpdating + timerMax <= general.appRunTime)
            {
				tlist.RemoveAt(i);
                if(le.joinThisLobbyLine != null)
                {
					buttonList.Remove(le.joinThisLobbyLine);
					Destroy(le.joinThisLobbyLine.gameObject);
				}
			}
        }
    }

    // When the lobby filter text is reduced this will make any lobby line that no longer matches the filter be deleted.
    public void DeleteOnlyUILinesThatDontMatchFilter(List<SteamLobbyListEntryLocal> tlist, List<JoinThisLobby> buttonList)
    {
        for (int i = tlist.Count - 1; i >= 0; i--) 
        {
            SteamLobbyListEntryLocal le = tlist[i];
            if (LocalEntryMatchesFilter(le) <= 0 && le.joinThisLobbyLine != null)
            {
				buttonList.Remove(le.joinThisLobbyLine);
				Destroy(le.joinThisLobbyLine.gameObject);
			}
        }
    }

    public void DeleteAllUILines(List<SteamLobbyListEntryLocal> tlist, List<JoinThisLobby> buttonsList)
    {
        for (int i = tlist.Count - 1; i >= 0; i--)
        {
            SteamLobbyListEntryLocal le = tlist[i];
            tlist.RemoveAt(i);
			if (le.joinThisLobbyLine != null)
			{
				buttonsList.Remove(le.joinThisLobbyLine);
				Destroy(le.joinThisLobbyLine.gameObject);
			}
		}
    }

	public Text CreateTitleInList(string str, LobbyListEntryType ttype)
    {
		int siblingIndex = 0;
		switch (ttype)
		{
			case LobbyListEntryType.lobby:
				// The lobby title takes the index just after the server lines, counting on the
				// server title to fill index 0.
				siblingIndex = serverLines.Count; // if lobby list empty, servers list will not show in list, so this will work at all times
				break;
			case LobbyListEntryType.server:
				siblingIndex = 0;
				break;
			case LobbyListEntryType.history:
				// The history title sits after the server title, the server lines and the lobby
				// lines. This matches the history-line formula in CreateUILine minus the history
				// part.
				siblingIndex = serverLines.Count + 1 + lobbyLines.Count;
				break;
			default:
				break;
		}

		GameObject titlePrefab = Instantiate(titleInListPrefab, Vector2.zero, Quaternion.identity, steamLobbiesListContent.transform);
		Text t = titlePrefab.transform.Find("Text").GetComponent<Text>();
		t.text = str;
		t.alignment = TextAnchor.MiddleLeft;

		titlePrefab.transform.SetSiblingIndex(siblingIndex);

		return t;
	}

    JoinThisLobby FindLobbyLineForLocalEntry(SteamLobbyListEntryLocal le)
    {
        foreach (JoinThisLobby m in lobbyLines)
        {
            if (m.le.steamId == le.steamId)
            {
                return m;
            }
        }
        return null;
    }


    /// <summary>
    /// Temporarily disables sorting when backspacing for not messy looking when refreshing
    /// </summary>
    /// <param name="evenIfFilterHasNotChanged">Used by LocalizationManager when changing language, we need to refresh the search results with the new language for matchesname filter</param>
    public void UpdateLobbyListBasedOnNewFilter(int evenIfFilterHasNotChanged = 0)
    {
		string newFilterRaw = lobbyFilterInput.text;
		string newFilter = newFilterRaw.ToLower().Trim();

		// A language change forces reapplying even an unchanged filter, because the coop and pvp
		// words it matches are localized.
		if (newFilter != lastAppliedLobbyFilter || evenIfFilterHasNotChanged > 0)
		{
			// Sorting is paused only when the filter gets shorter (for example, backspacing).
			// Longer filters still sort.
			if (lastAppliedLobbyFilter != null && newFilter != null && newFilter.Length < lastAppliedLobbyFilter.Length)
			{
				DisableSortingTemporariliy();
			}
			lastAppliedLobbyFilter = newFilter;

			// Lines are deleted before new ones are requested, so lines that no longer match are
			// gone before matching ones are created.
			DeleteLobbyLinesThatDontMatchFilter();
			solraniaServerbrowser.CheckToCreateLobbyLinesOnFilterChange();
		}
	}

	private void DeleteLobbyLinesThatDontMatchFilter()
	{
		//Get rid of lobby lines in UI that don't match the new filter, but keep the local entries.
		DeleteOnlyUILinesThatDontMatchFilter(matchDB.historyLocalEntries, historyLines);

		DeleteOnlyUILinesThatDontMatchFilter(solraniaServerbrowser.serversLocal, serverLines);
	}

	public void ResetLobbyFilter()
    {
		lastAppliedLobbyFilter = "";
		if (lobbyFilterInput)
			lobbyFilterInput.text = "";

		DisableSortingTemporariliy();
	}

    void DisableSortingTemporariliy()
	{
		sortingDisabled = 1;
	}

	public int CheckToJoinLobbyAndShowToasts(SteamLobbyListEntryLocal le, Transform buttonTrans)
    {
        if(le == null)
        {
			Debug.LogError("Le null");
            return 0;
        }

        Vector3 toastPos = Vector3.zero;
        if(buttonTrans != null)
            toastPos = buttonTrans.position;

        // The checks run in order: player cap, started match, then build number. Only the first
        // failing check shows a toast, and any failure returns 0.
        if (le.playerCount >= general.maxHumanPlayers)
        {
            string toastString = dict["menus_player_cap_reached"];
            manageUI.ShowToast(toastString, toastPos, 0);
            return 0;
        }
        else if (le.matchIsOngoing == "1")
        {
            string toastString = dict["menus_match_has_started"];
            manageUI.ShowToast(toastString, toastPos, 0);
            return 0;
        }

        else if (le.buildNumber != "" && le.buildNumber != general.buildNumber) // only steam-mode lobby lines have buildNumber right now, so first part is just to make this readable
        {
            string toastString = dict["menus_different_version_lobby_line"] + " ("+le.buildNumber+")";

            if (general.steamEnabled > 0)
            {
                toastString += ". " + dict["menus_different_version_maybe_restart_steam"];
            }
                
            manageUI.ShowToast(toastString, toastPos, 0);
            return 0;
        }

        return 1;
    }

	// Saves finished ping measurements and refreshes the lines that have a measured ping
	private void UpdatePingForUILines()
    {
		if (manageUI.startMenu.activeSelf)
		{
			foreach (SteamLobbyListEntryLocal l in solraniaServerbrowser.serversLocal)
			{
				SaveMeasuredPingIfDone(l);

				if (l.pingCustomHasBeenDone > 0 && l.joinThisLobbyLine != null)
				{
					l.joinThisLobbyLine.Refresh(l);
				}
			}
		}
	}

	//Save the measured ping if measured
	public void SaveMeasuredPingIfDone(SteamLobbyListEntryLocal le)
    {
		if (le.pingCustom != null && le.pingCustom.ping != null && le.pingCustom.ping.isDone)
		{
			// Max with 1 keeps a recorded ping of at least 1, so a measured 0 cannot be mistaken
			// for "not measured".
			le.pingLastRecorded = Mathf.Max(1, le.pingCustom.ping.time);
			le.pingCustomHasBeenDone = 1;
		}
	}

	// Start measuring ping if not measured or measuring at the moment
	public void StartMeasuringPingIfNotMeasuredOrMeasuringAtm(SteamLobbyListEntryLocal le)
    {
		if (le.pingCustomHasBeenDone <= 0)
		{
			// A new ping starts only when none exists or the last one was killed, so one host
			// never has two pings running.
			if (le.pingCustom == null || le.pingCustom.hasBeenKilled > 0)
			{
				string ip = le.publicIp;
				// Odd send counts use the internal address when there is one. Sends 0, 2, 4 go to
				// the public IP and 1, 3, 5 to the internal IP.
				if (le.pingsSent % 2 == 1 &&  le.internalIpV4 != null && le.internalIpV4 != "") // if there's an internalip we do 50% of the pings on it, (0 is public, 1 is internal, 2 is public again etc)
				{
					ip = le.internalIpV4; 
				}
				le.pingCustom = null;
				le.pingCustom = pingManager.TryStartNewPing(ip);
				// pingsSent goes up only when a ping actually starts, so a refused start retries
				// the same address next time.
				if (le.pingCustom != null)
					le.pingsSent++;
			}
		}
	}

    public void UpdateWithLocalization()
    {
		UpdateTitleHistoryWithCurrentLocalization();
		solraniaServerbrowser.UpdateTitleServersWithLocalization();
	}

	public void SetLobbyLineSortCriteriaAndReSort(LobbyLineSortCriteria c, LobbyLineSorting s)
    {
		lobbyLineSortCriteria = c;
		lobbyLineSorting = s;
		ReSortLobbyLines();
    }

	private void ReSortLobbyLines()
    {
        if (sortingDisabled > 0) // Temporarily disable if changing filter, so e.g. if you filter away all lobbies
        {
            return;
        }
		switch (lobbyLineSortCriteria)
		{
			case LobbyLineSortCriteria.ping:
				solraniaServerbrowser.serversLocal.Sort((le1, le2) => le1.GetSortingPing().CompareTo(le2.GetSortingPing()));
				break;
			case LobbyLineSortCriteria.mode:
				// The arguments are swapped here, so mode sorts in descending order while the
				// other criteria sort ascending. lobbyLineSorting is not read here.
				solraniaServerbrowser.serversLocal.Sort((le1, le2) => le2.GetSortingCoopMode().CompareTo(le1.GetSortingCoopMode()));
				break;
			case LobbyLineSortCriteria.players:
				solraniaServerbrowser.serversLocal.Sort((le1, le2) => le1.GetSortingPlayerCount().CompareTo(le2.GetSortingPlayerCount()));
				break;
			case LobbyLineSortCriteria.region: // this is by best ping for a region that the host has, since each entry can have many pings on the same line based on many regions (case1) and server list doesn't have 1 line for each game + selected region.
				solraniaServerbrowser.serversLocal.Sort((le1, le2) => le1.GetSortingRegion(general.selectedRegion).CompareTo(le2.GetSortingRegion(general.selectedRegion)));
				break;
			default:
				break;
		}

		// Sibling order in parent gameobject content view should correspond with sortingOrder of the jointhislobby line (which basically corresponds with index in le list)
		int lineNumber = 0; // lines can be already destroyed (due to filter) so we use this variable for correct lobby line number / order.

		foreach (SteamLobbyListEntryLocal le in solraniaServerbrowser.serversLocal)
		{
			if (LocalEntryMatchesFilter(le) > 0)
			{
				lineNumber++;
				le.sortingOrder = lineNumber;
			}
		}

		for (int i = 0; i < solraniaServerbrowser.serversLocal.Count; i++)
		{
			SteamLobbyListEntryLocal le = solraniaServerbrowser.serversLocal[i];
			if (le.joinThisLobbyLine != null)
			{
                int correctOrderNr = le.sortingOrder;
				// Orders start at 1, leaving index 0 for the server title.
				le.joinThisLobbyLine.transform.SetSiblingIndex(correctOrderNr);
			}
		}
		// Started matches are moved last, so they end up next to the history title whatever the
		// sort.
		foreach (SteamLobbyListEntryLocal le in solraniaServerbrowser.serversLocal)
		{
            if(le.matchIsOngoing == "1" && le.joinThisLobbyLine != null) // Always show started/started lobbies first, and be ready to join them before creating new game
            {
				MoveInParentBeforeTitleHistory(le.joinThisLobbyLine);
            }
		}
	}
}
