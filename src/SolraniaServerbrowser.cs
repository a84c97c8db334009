/*
 * Fills the open-match list from the Solrania server browser and picks a server when the player
 * creates a game. RequestServerListRegular and GetServerForCreateGame both send a query and hand
 * the reply to OnServerResult. OnServerResult updates serversLocal and has ManageLobbyLines add,
 * refresh, filter or prune the UI lines. During creation, StartCreateGame starts an empty-server
 * query, and UpdateCreatingGameAutoChoose, which counts frame time, joins the lowest-ping suitable
 * server every two seconds. Tried servers are remembered in serversWeveAttemptedToCreateOn until
 * CancelCreating clears them. Both query coroutines wait until the Solrania environment ID is set.
 */
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solrania;
using Debug = UnityEngine.Debug;

public class SolraniaServerbrowser : MonoBehaviour 
{
	string prefix = "solrania: ";
	/// <summary>
	/// Known servers, shared by the browser list and the create-game choice.
	/// </summary>
	public List<SteamLobbyListEntryLocal> serversLocal = new List<SteamLobbyListEntryLocal>();
	/// <summary>
	/// Servers already joined during the current create attempt; later picks skip them.
	/// </summary>
	public List<SteamLobbyListEntryLocal> serversWeveAttemptedToCreateOn = new List<SteamLobbyListEntryLocal>();
	/// <summary>
	/// 1 after an error-free reply and 0 after an invalid_result or Error_401 error; other errors
	/// leave it unchanged.
	/// </summary>
	public int serverBrowserWasAvailableLastQuery;

	string serverId;
	int needsToRegister;
	int needsToUnregister;
	int isRegistered;
	float callCoolDown;
	float callCoolDownMax;
	public string testFilterString;
	public int isCreatingSolraniaGame;
	int isAlreadyCreatingGame;
	/// <summary>
	/// Seconds until the next auto-choose pass.
	/// </summary>
	public float creatingAutoChooseTimer;
	float creatingAutoChooseTimerMax;
	/// <summary>
	/// Seconds until the create-issue popup may appear.
	/// </summary>
	public float timerBeforeShowIssuePopup;
	float timerBeforeShowIssuePopupMax;
	/// <summary>
	/// Set while scanning candidates; together they choose which message the issue popup shows.
	/// </summary>
	public int hasFoundOfficialServerWithSameBuild;
	public int hasFoundEmptyOfficialServer;
	CreatingServerIssueType issueToShow;

	General general;
	ManageUI manageUI;
	NATTNetworkManager nattNetworkManager;
	SteamManager steamManager;
	SteamLobbyData steamLobbyData;
	Net net;
	ManageLobbyLines manageLobbyLines;
	LocalizationManager localizationManager;
	Dictionary<string, string> dict;
	public SolraniaLogin solraniaLogin;
	PingManager pingManager;

	void Start() {
		this.general = GetComponent<General>();
		this.manageUI = GetComponent<ManageUI>();
		this.solraniaLogin = GetComponent<SolraniaLogin>();
		this.pingManager = GetComponent<PingManager>();
		this.nattNetworkManager = GetComponent<NATTNetworkManager>();
		this.net = GetComponent<Net>();
		this.manageLobbyLines = GetComponent<ManageLobbyLines>();
		this.localizationManager = GetComponent<LocalizationManager>();
		this.dict = localizationManager.dictionary;
		// SteamManager is found by GameObject name, not on this object.
		this.steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>();
		this.steamLobbyData = GetComponent<SteamLobbyData>();
		this.callCoolDownMax = 1;

		// Timer periods in seconds: 2 between auto-choose passes and 7 before the issue popup.
		this.creatingAutoChooseTimerMax = 2f;
		this.timerBeforeShowIssuePopupMax = 7f;
		
		// create an ID of some kind for this server:
		this.serverId = "Solrania " + UnityEngine.Random.Range(0, 2147483646);
	}

	public IEnumerator RequestServerListRegular() {
        while (Solrania.Context.Def.EnvID == "") {
            yield return null;
        }

		ServerBrowserQueryIn query = new ServerBrowserQueryIn(1000, 0, "", "", "", null);
		if (general.selectedRegion != null) {
			// The region is sent as the re parameter when one is selected.
			query.Params["re"] = new Variant(general.selectedRegion.solraniaName);
		}

		// Filters apply only outside debug mode. With all show options off, the string becomes
		// notempty,nopw,sameregion,playerslessthan4.
		if (general.debugModeCE <= 0) {
			query.Filter = "notempty";
			if (general.showPasswordGames <= 0) {
				query.Filter += ",nopw";
			}
			if (general.showGamesInOtherRegions <= 0) {
				query.Filter += ",sameregion";
			}
			if (general.showFullGames <= 0) {
				query.Filter += ",playerslessthan4";
			}
		}
		
		yield return ApiServerbrowser.Query(query, null).Run(new ApiServerbrowser.QueryDelegate(OnServerResult));
	}

	private void OnError(string error) {
		if (error != null) {
			Debug.Log("ServerBrowser Error:" + error);
		}
	}

	/// <summary>
	/// Handles both browser queries and the create-game query; entries are merged into serversLocal
	/// by solrania ID rather than rebuilt.
	/// </summary>
	private void OnServerResult(ServerBrowserQueryOut result, string error) {
		// An empty list before this reply marks the first results, which trigger a one-time sort
		// by region below.
		int firstTimeResults = 0;
		if (this.serversLocal.Count <= 0) 
		{
			firstTimeResults = 1;
		}
		
		OnError(error);
		// Error_401 triggers a new login; both it and invalid_result mark the browser unavailable.
		if (error != null && error != "") {
			if (error.Contains("invalid_result")) {
				this.serverBrowserWasAvailableLastQuery = 0;
			}
			if (error.Contains("Error_401")) {
				solraniaLogin.Login();
				this.serverBrowserWasAvailableLastQuery = 0;
			}
		} else 
		{
			this.serverBrowserWasAvailableLastQuery = 1;
		}

		List<ServerBrowserStateOut> solraniaLobbies;
		// A null or empty reply gives an empty list, so only the refresh and pruning below run.
		if (result != null && result.Results != null && result.Results.Count > 0) {
			solraniaLobbies = new List<ServerBrowserStateOut>(result.Results);
		}
		else {
			solraniaLobbies = new List<ServerBrowserStateOut>();
		}

		// Matching is a linear search per result: existing entries are updated in place, and new
		// ones are created with CSteamID.Nil.
		foreach (ServerBrowserStateOut s in solraniaLobbies) {
			SteamLobbyListEntryLocal thisLobbyEntry = null;
			foreach (SteamLobbyListEntryLocal le in this.serversLocal) {
				if (le == null) {
					continue;
				}

				if (le.solraniaId == s.ID) {
					thisLobbyEntry = le;
					break;
				}
			}
						    
            if (thisLobbyEntry != null) {
				UpdateServerLocalFromServerList(thisLobbyEntry, s);
			}
			else {
				// The section title is created lazily with the first new server.
				if (this.manageLobbyLines.titleServers == null) {
					this.manageLobbyLines.titleServers = this.manageLobbyLines.CreateTitleInList(this.dict["menus_open_matches"] + ":", LobbyListEntryType.server);
				}
				thisLobbyEntry = new SteamLobbyListEntryLocal(CSteamID.Nil, s.ID, "", LobbyListEntryType.server);
				this.serversLocal.Add(thisLobbyEntry);
				UpdateServerLocalFromServerList(thisLobbyEntry, s);
			}
		}

		// Each entry gets a UI line if it has none and passes the filter; entries that already
		// have a line are refreshed.
		foreach (SteamLobbyListEntryLocal le in this.serversLocal) {
			if (le.joinThisLobbyLine == null) {
				if (this.manageLobbyLines.LocalEntryMatchesFilter(le) > 0) {
					this.manageLobbyLines.CreateUILine(le, LobbyListEntryType.server);
				}
			} else {
				le.joinThisLobbyLine.Refresh(le);
			}
		}

		// Entries are allowed three list-refresh periods without an update before removal.
		this.manageLobbyLines.DeleteLinesAndLocalEntriesThatHaveNotBeenUpdated(this.serversLocal, this.manageLobbyLines.serverLines, this.manageLobbyLines.updateLobbiesTimerMax * 3f);
		this.manageLobbyLines.DeleteOnlyUILinesThatDontMatchFilter(this.serversLocal, this.manageLobbyLines.serverLines);

		if (firstTimeResults > 0)
        {
			manageLobbyLines.SetLobbyLineSortCriteriaAndReSort(LobbyLineSortCriteria.region, LobbyLineSorting.descending);
		}
    }




	public void UpdateTitleServersWithLocalization()
	{
		if (this.manageLobbyLines != null && this.manageLobbyLines.titleServers != null)
		{
			this.manageLobbyLines.titleServers.text = this.dict["menus_open_matches"] + ":";
		}
	}

	private void UpdateServerLocalFromServerList(SteamLobbyListEntryLocal le, ServerBrowserStateOut s) {
		le.solraniaId = s.ID;
		// The name falls back to the ID. An ID-named server with no players shows the localized
		// empty-server name; playerCount is set below, so this check uses the count from the
		// previous update.
		le.name = TryGetString(s.Params, steamLobbyData.nameKey, s.ID);
		if (le.name == le.solraniaId && le.playerCount <= 0) {
			le.name = this.localizationManager.dictionary["server_empty_server"];
		}
		// A missing port uses defaultPort; an unparsable one gives 0 (see TryGetIntFromString).
		le.port = TryGetIntFromString(s.Params, steamLobbyData.portKey, general.defaultPort);
		le.publicIp = s.ClientAddr;
		le.isChatLobby = "";
		le.matchIsOngoing = TryGetString(s.Params, steamLobbyData.matchIsOngoingKey);
		le.buildNumber = TryGetString(s.Params, steamLobbyData.buildNumberKey);
		le.coop = TryGetString(s.Params, steamLobbyData.coopKey);
		le.pvpRating = TryGetIntFromString(s.Params, steamLobbyData.pvpRatingForThisLobbyKey, general.defaultPvpRating);
		le.playerCount = s.UsersCur;
		le.password = TryGetString(s.Params, steamLobbyData.passwordKey);
		le.regionString = TryGetString(s.Params, steamLobbyData.regionKey);
		CreateRegionsFromRegionStringAndUpdateNameWithRegonInfo(le);

		le.ownedDLCs = "";
		// Max keeps this timestamp from moving backwards.
		le.appRuntimeOnLastUpdating = Mathf.Max(le.appRuntimeOnLastUpdating, general.appRunTime);

		// Stores a finished ping result, then starts a new measurement if none is done or running.
		manageLobbyLines.SaveMeasuredPingIfDone(le);
		manageLobbyLines.StartMeasuringPingIfNotMeasuredOrMeasuringAtm(le);
	}

	public void CreateRegionsFromRegionStringAndUpdateNameWithRegonInfo(SteamLobbyListEntryLocal le)
    {
		// Adds every region whose solrania name occurs in the entry's region string; an empty
		// string adds none because allowIfUndefined is 0.
		for (int i = 0; i < general.regionManager.regions.Count; i++)
        {
			if (RegionMatchesSelectedRegionOrIsUndefined(le, general.regionManager.regions[i], 0) > 0)
            {
				le.mpRegions.Add(general.regionManager.regions[i]);
			}
        }

		// Outside the selected region, the first matched region's name is appended, giving for
		// example "Name  - Region". When called from UpdateServerLocalFromServerList, the name was
		// just reassigned from the parameters, so the suffix does not pile up.
		if (RegionMatchesSelectedRegionOrIsUndefined(le, general.selectedRegion, 0) <= 0)
        {
			if (le.mpRegions.Count > 0 && le.mpRegions[0] != null)
            {
				le.name = le.name + "  - " + le.mpRegions[0].name;
			}
			
		}
    }

	/// <summary>
	/// A missing key returns defaultValue; a present value that fails int.TryParse returns 0.
	/// Example: "27015" gives 27015, "x" gives 0.
	/// </summary>
	int TryGetIntFromString(Dictionary<string, Variant> d, string key, int defaultValue = 0)
	{
		if (!d.ContainsKey(key)) {
			return defaultValue;
		} else {
			int result = defaultValue;
			if (int.TryParse(d[key].GetString(), out result)) {
				return result;
			} else {
				return 0;
			}
		}
	}

	string TryGetString(Dictionary<string, Variant> d, string key, string defaultValue = "")
	{
		// A missing key returns defaultValue; otherwise the Variant's string form is returned.
		if (!d.ContainsKey(key)) {
				return defaultValue;
			} else {
				return d[key].GetString();
			}
	}

	/// <summary>
	/// Only adds lines for entries that now match and have none; it removes nothing.
	/// </summary>
	public void CheckToCreateLobbyLinesOnFilterChange()
	{
		foreach (SteamLobbyListEntryLocal entry in serversLocal)
        {
			if (entry == null)
				continue;

			if (this.manageLobbyLines.LocalEntryMatchesFilter(entry) > 0 && entry.joinThisLobbyLine == null) 
			{
				this.manageLobbyLines.CreateUILine(entry, LobbyListEntryType.server);
			}
		}
	}

    public void StartCreateGame()
    {
		// Called with a zero age allowance, and all pings are removed, before the empty-server
		// query repopulates serversLocal.
		manageLobbyLines.DeleteLinesAndLocalEntriesThatHaveNotBeenUpdated(this.serversLocal, this.manageLobbyLines.serverLines, 0f);
		pingManager.RemoveAllPings();

		this.isCreatingSolraniaGame = 1;
		// Zero, so the first auto-choose pass runs at once.
		creatingAutoChooseTimer = 0f;
		StartCoroutine(GetServerForCreateGame());
		manageUI.creatingOnServersPopup.SetActive(true);
		timerBeforeShowIssuePopup = timerBeforeShowIssuePopupMax;
		hasFoundOfficialServerWithSameBuild = 0;
		hasFoundEmptyOfficialServer = 0;
		issueToShow = CreatingServerIssueType.none;
	}

	public void CancelCreating()
    {
		// Clearing the tried list lets a later attempt reuse those servers.
		this.isCreatingSolraniaGame = 0;
		this.isAlreadyCreatingGame = 0;
		this.ClearListOfServersWeveAttemptedToCreateOn();
		manageUI.HideCreatingServerPopup();
	}

	public IEnumerator GetServerForCreateGame()
	{
		while (Solrania.Context.Def.EnvID == "")
		{
			yield return null;
		}

		// Asks only for empty servers; the reply goes through OnServerResult like the regular
		// queries.
		ServerBrowserQueryIn query = new ServerBrowserQueryIn(150, 0, "", "", "", null);
		query.Params["param1"] = new Variant("test1");
		query.Filter = "empty";

		yield return ApiServerbrowser.Query(query, null).Run(new ApiServerbrowser.QueryDelegate(OnServerResult));
	}

	public int CheckIfNeedAnotherServerForCreating()
	{
		// More than two PlayerNets: leave and restart creating, returning 0. Otherwise creating is
		// cancelled and 1 is returned.
		if (net.playerNets.Count > 2)
		{
			this.manageUI.QuitLobbyOrNotifyOfQuittingAndThenQuit(0);
			this.StartCreateGame();
			return 0;
		} else
		{
			this.CancelCreating();
			return 1;
		}
	}

	void ClearListOfServersWeveAttemptedToCreateOn()
    {
		serversWeveAttemptedToCreateOn.Clear();
    }

	public void UpdateCreatingGameAutoChoose()
    {
		if (isCreatingSolraniaGame <= 0)
        {
			return;
        }

		// After 7 s, the popup reports a full region if no empty region-matching server was seen,
		// or a version mismatch if empty ones exist but none on this build. Both flags come from
		// the passes so far.
		timerBeforeShowIssuePopup -= Time.deltaTime;
		if (timerBeforeShowIssuePopup <= 0)
        {
			if (hasFoundEmptyOfficialServer <= 0)
            {
				manageUI.ShowCreateServerIssuePopup(this.localizationManager.RTags1(this.localizationManager.dictionary["lobbies_official_full_in_region"], this.general.selectedRegion.name));
            } else if (hasFoundOfficialServerWithSameBuild <= 0)
            {
				manageUI.ShowCreateServerIssuePopup(this.localizationManager.dictionary["menus_different_version_maybe_restart_steam"]);
			}
        }

		creatingAutoChooseTimer -= Time.deltaTime;
		if (creatingAutoChooseTimer <= 0)
        {
			// Each pass runs every 2 s.
			creatingAutoChooseTimer = creatingAutoChooseTimerMax;
			Debug.Log("Creatinggame: serverslocal: " + this.serversLocal.Count);
			if (serversLocal.Count > 0)
            {
				List<SteamLobbyListEntryLocal> validServers = new List<SteamLobbyListEntryLocal>();
				foreach (SteamLobbyListEntryLocal le in this.serversLocal)
                {
					// Candidates must be untried and in the selected region; an undefined region
					// is rejected here.
					if (!serversWeveAttemptedToCreateOn.Contains(le) && RegionMatchesSelectedRegionOrIsUndefined(le, general.selectedRegion, allowIfUndefined: 0) > 0)
                    {
						// Empty servers set the found flags even before their ping is done, so the
						// popup message counts them. Only same-build, pinged ones become
						// candidates.
						if (le.playerCount <= 0)
                        {
							hasFoundEmptyOfficialServer = 1;
							if (le.buildNumber == general.buildNumber)
							{
								hasFoundOfficialServerWithSameBuild = 1;
								if (le.pingCustomHasBeenDone > 0)
								{
									validServers.Add(le);
								}
							}
						} else
                        {
							if (Application.isEditor)
							{
								if (le.playerCount > 0)
								{
									Debug.LogError("Creategame query got server with playercount : " + le.playerCount);
								}
							}
						}
					}
				}

				// Sorted by ascending ping, so index 0 is the fastest.
				validServers.Sort(delegate (SteamLobbyListEntryLocal le1, SteamLobbyListEntryLocal le2)
				{
					return le1.pingLastRecorded.CompareTo(le2.pingLastRecorded);
				});

				if (general.debugModeCE > 0)
				{
					foreach (SteamLobbyListEntryLocal le in validServers)
					{
						UnityEngine.Debug.Log("candidates: " + le.pingLastRecorded);
					}
				}

				if (validServers.Count > 0 && validServers[0] != null) {
					SteamLobbyListEntryLocal selectedLe = validServers[0];
					if (Application.isEditor)
                    {
						Debug.Log("Joining " + selectedLe.name + " " + selectedLe.solraniaId + " pingobject: " + selectedLe.pingLastRecorded);
					}
					// Marked as tried before joining, so a later pass picks a different server.
					serversWeveAttemptedToCreateOn.Add(selectedLe);
					manageUI.JoinLobbySkipPasswordAndBuildCheck(selectedLe);
					isCreatingSolraniaGame = 1;
				}
			}
        }
	}

	/// <summary>
	/// Returns allowIfUndefined when either region is unknown, otherwise 1 when the server's region
	/// string contains the solrania name, ignoring case.
	/// </summary>
	public int RegionMatchesSelectedRegionOrIsUndefined(SteamLobbyListEntryLocal le, MPRegion mPRegion, int allowIfUndefined)
	{
		if (le.regionString == null || le.regionString == "" || mPRegion == null) {
			return allowIfUndefined;
		} else {
			// Case-insensitive substring test: the region string "EU-West" contains the solrania
			// name "eu", giving 1.
			if (le.regionString.ToLower().Contains(mPRegion.solraniaName.ToLower()))
			{
				return 1;
			} else
			{
				return 0;
			}
		}
	}
}
