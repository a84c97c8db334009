/*
 * Talks to a remote match database over HTTP. It posts a summary of each finished multiplayer
 * match, downloads recent match history and turns it into lobby-list entries, posts ban entries,
 * and downloads the ban list that hides accounts from leaderboards. Each upload sends its JSON in
 * the query string together with a hash of that JSON plus SecretKey. Requests run as coroutines,
 * so historyMatchDatas and banDatas fill in some frames after the call. OnEnable must run first,
 * because it sets the endpoints, the key and the list of known test lobby words.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;

public class MatchDB : MonoBehaviour
{
    /// <summary>
    /// Appended to the JSON before hashing on every upload. The key itself is never placed in a
    /// request.
    /// </summary>
    string SecretKey;
    public string PostResultURL;
    public string GetHistoryURL;
    public string PostBanEntryURL;
    public string GetBanEntriesURL;
    public string CheckBanStatusURL;
    General general;
    Net net;
    ManageUI manageUI;

    /// <summary>
    /// Seconds left before GetMatchHistory may send another request. Update counts it down.
    /// </summary>
    float getMatchHistoryCoolDown;
    public List<MatchData> historyMatchDatas = new List<MatchData>();
    public List<SteamLobbyListEntryLocal> historyLocalEntries = new List<SteamLobbyListEntryLocal>();
    /// <summary>
    /// Sent to the server as the limit parameter of the history request.
    /// </summary>
    public int historyLinesMaxCount;
    /// <summary>
    /// Lowercase substrings that mark a lobby title as a test match. They are compared against the
    /// lowercased title.
    /// </summary>
    List<string> knownMatchNamesListLowerCase = new List<string>();

    public List<BanData> banDatas = new List<BanData>();

    private void OnEnable()
    {
        // General, Net and ManageUI must sit on the same GameObject as this component.
        general = GetComponent<General>();
        net = GetComponent<Net>();
        manageUI = GetComponent<ManageUI>();

        SecretKey = "YOUR_SECRET_KEY";
        knownMatchNamesListLowerCase.Add("studiotests");
        knownMatchNamesListLowerCase.Add("studiotests2");
        knownMatchNamesListLowerCase.Add("studiotests3");
        knownMatchNamesListLowerCase.Add("stdtests3");
        knownMatchNamesListLowerCase.Add("stdtests2");
        knownMatchNamesListLowerCase.Add("studiogames");
        historyLinesMaxCount = 100;
        PostResultURL = "http://matchdb.example/matchdbcet/AddMatchHistoryEntry.php?";
        // The limit is baked into the URL here, so changing historyLinesMaxCount later does not
        // change the requests.
        GetHistoryURL = "http://matchdb.example/matchdbcet/GetMatchHistoryEntries.php?limit=" + historyLinesMaxCount.ToString();
        PostBanEntryURL = "http://matchdb.example/matchdbcet/AddBanEntry.php?";
        GetBanEntriesURL = "http://matchdb.example/matchdbcet/GetBanEntries.php";
        CheckBanStatusURL = "http://matchdb.example/matchdbcet/CheckBanStatus.php?";
    }
    // Start is called before the first frame update
    void Start()
    {
        // The ban list is fetched once at startup, and nothing here fetches it again.
        StartCoroutine(GetBanEntries());
    }
    void Update()
    {
        if(getMatchHistoryCoolDown > 0)
        {
            getMatchHistoryCoolDown -= Time.deltaTime;
        }

        // Editor-only debug shortcut: with debugModeCE on, pressing P posts the current match.
        if (Application.isEditor && general.debugModeCE > 0)
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                CheckToPostMatchData();
            }
        }
    }

    public void CheckToPostMatchData()
    {
        // Only the host or server of a multiplayer game posts, and only while no test script is
        // running.
        if (general.isMP > 0 && net.LocalPlayerHasHostRightsOrIsServer() > 0 && general.manageTestScripts.testScriptStarted <= 0)
        {
            // The arrays are sized by humanPlayersNr. The loop stops once that many humans are
            // filled, so it never writes past the end.
            string[] humannames = new string[general.humanPlayersNr];
            int[] humanratings = new int[general.humanPlayersNr];
            int[] humanleaderids = new int[general.humanPlayersNr];
            int[] humanteams = new int[general.humanPlayersNr];

            int humanCount = 0;
            foreach (var p in general.players)
            {
                if(p.isHumanPlayer > 0)
                {
                    humannames[humanCount] = p.name;
                    int pvpRating = p.GetLeaderBoardScore(0);
                    // Players with no leaderboard score yet are recorded at 1200.
                    if(pvpRating <= 0)
                    {
                        pvpRating = 1200;
                    }
                    humanratings[humanCount] = pvpRating;
                    humanleaderids[humanCount] = p.race.id;
                    humanteams[humanCount] = p.teamDuringSetup;
                    humanCount += 1;
                    if(humanCount >= general.humanPlayersNr)
                    {
                        break;
                    }
                }
            }
            // The id falls between 0 and int.MaxValue - 1, because the integer form of
            // Random.Range excludes its maximum.
            ulong matchId = (ulong)UnityEngine.Random.Range(0, int.MaxValue);
            
            string titleForUI = manageUI.ComposeMatchTitleForUI(1);
            // Lobbies whose title contains a known test word are skipped. In the editor every
            // match is posted.
            if (StringContainsWordsFromKnownList(titleForUI) <= 0 || Application.isEditor)
            {
                // The start time is the local clock at posting time, formatted by the current
                // culture.
                var matchData = new MatchData(matchId, titleForUI, System.DateTime.Now.ToString() ?? "", general.gameMode.id, general.manageTestScripts.testScriptStarted, general.humanPlayersNr, general.selectedAIDifficulty.id, general.selectedMapSize.id, humannames, humanratings, humanleaderids, humanteams, general.coopMode);
                StartCoroutine(PostMatchDataCoRoutine(matchData));
            }
        }
    }

    IEnumerator PostMatchDataCoRoutine(MatchData data)
    {
        string json = JsonUtility.ToJson(data);
        string hash = SecurityUtil.Md5Sum(json + SecretKey);
        // The hash covers the unescaped JSON plus the key. The JSON itself is URL-escaped into the
        // matchdata parameter, and the POST body is empty.
        string url = PostResultURL + "matchdata=" + UnityWebRequest.EscapeURL(json) + "&hash=" + hash;
        using (UnityWebRequest postRequest = UnityWebRequest.Post(url, ""))
        {
            yield return postRequest.SendWebRequest();
            // Any response body is treated as an error message. An empty body counts as success
            // unless the request itself reported an error.
            if (postRequest.downloadHandler.text != "")
            {
                Debug.LogError("Match DB response error: " + postRequest.downloadHandler.text);
            }
            else
            {
                if(postRequest.error != null)
                {
                    print("POST failed: " + postRequest.error);
                }
            }
        }
    }

    public void GetMatchHistory()
    {
        // Calls within five seconds of the last accepted call are ignored.
        if(getMatchHistoryCoolDown <= 0)
        {
            getMatchHistoryCoolDown = 5;
            StartCoroutine(GetMatchHistoryCoRoutine());
        }
    }

    IEnumerator GetMatchHistoryCoRoutine()
    {
        using (UnityWebRequest getRequest = UnityWebRequest.Get(GetHistoryURL))
        {
            yield return getRequest.SendWebRequest();
            if (getRequest.error != null)
            {
                print("GET failed: " + getRequest.error);
            }
            else
            {
                if(getRequest != null)
                {
                    if(getRequest.downloadHandler != null)
                    {
                        string jsonStr = getRequest.downloadHandler.text;

                        // Turns a trailing ",]" into "]" so JsonUtility can parse the Items array.
                        // For example, [a,b,] becomes [a,b].
                        jsonStr = jsonStr.Replace(",]", "]");
                        if (jsonStr != "")
                        {
                            var res = new List<MatchData>(JSONHelper.FromJson<MatchData>(jsonStr));
                            // An empty result leaves the previous history untouched.
                            if(res.Count > 0)
                            {
                                historyMatchDatas.Clear();
                                historyMatchDatas.AddRange(res);
                            }
                        }
                        else
                        {
                            Debug.Log("GetMatchHistory: Json null");
                        }
                    }
                    else
                    {
                        Debug.LogError("getRequestNull.downloadHandler null");
                    }
                }
                else
                {
                    Debug.LogError("getRequestNull");
                }
            }
        }
    }

    /// <summary>
    /// Builds historyLocalEntries from at most the first 500 downloaded matches. It first takes one
    /// match per distinct lobby title, then appends the remaining matches that are not test
    /// lobbies. The result is capped at maxCountToReturn and added in reverse order.
    /// </summary>
    public void RefreshHistoryLocal(int maxCountToReturn)
    {
        if(maxCountToReturn <= 0)
        {
            Debug.LogError("MatchHistoryInSortedFilteredList: count <= 0");
        }

        var temp1 = Mathf.Min(500,historyMatchDatas.Count);
        List<MatchData> temp = new List<MatchData>();
        for (int i = 0; i < temp1; i++)
        {
            temp.Add(historyMatchDatas[i]);
        }

        List<MatchData> matchDataSorted = new List<MatchData>();

        List<string> lobbyNamesAdded = new List<string>();
        // Walks backwards so that RemoveAt never shifts indexes still to be visited. For each
        // title, the match kept is the one nearest the end. Example: titles A, B, A keep index 2
        // (A) and index 1 (B), and leave index 0 in temp.
        for (int i = temp.Count -1; i >= 0; i--)
        {
            var matchData = temp[i];
            string matchTitle = matchData.lobbyname;
            if (!lobbyNamesAdded.Contains(matchTitle))
            {
                lobbyNamesAdded.Add(matchTitle);
                matchDataSorted.Add(matchData);
                temp.RemoveAt(i);
            }
        }
        // Second pass: leftover duplicates are appended unless their title contains a known test
        // word. The first pass applies no such filter.
        for (int i = temp.Count -1; i >= 0; i--)
        {
            var matchData = temp[i];
            string matchTitle = matchData.lobbyname;
            if (StringContainsWordsFromKnownList(matchTitle) <= 0)
            {
                matchDataSorted.Add(matchData);
                temp.RemoveAt(i);
            }
        }

        // Example: maxCountToReturn 10 with 25 sorted matches removes entries 10 to 24. With only
        // 6 matches nothing is removed.
        maxCountToReturn = Mathf.Min(maxCountToReturn, matchDataSorted.Count);
        matchDataSorted.RemoveRange(maxCountToReturn, matchDataSorted.Count - maxCountToReturn);

        historyLocalEntries.Clear();
        // Iterating from the end makes the last kept match the first entry in historyLocalEntries.
        for (int i = matchDataSorted.Count - 1; i >= 0; i--)
        {
            var hEntry = matchDataSorted[i];
            // History entries have no lobby, so CSteamID.Nil stands in as their id.
            var entry = new SteamLobbyListEntryLocal(CSteamID.Nil, hEntry.lobbyname,"",LobbyListEntryType.history);
            historyLocalEntries.Add(entry);
            // The mode suffixes are stripped after the entry is added. The list holds the same
            // object, so it sees the change.
            entry.name = entry.name.Replace(" - PvP", "");
            entry.name = entry.name.Replace(" - Co-Op", "");
            entry.matchIsOngoing = "1";
            entry.isHistoricalMatch = 1;
            if(hEntry.humanleaderids != null)
            {
                // The player count is taken from the number of leader ids recorded for the match.
                entry.playerCount = hEntry.humanleaderids.Length;
            }
        }
    }

    /// <summary>
    /// Returns 1 if the lowercased string contains any known word, otherwise 0.
    /// </summary>
    public int StringContainsWordsFromKnownList(string str)
    {
        foreach (var word in knownMatchNamesListLowerCase)
        {
            if (str.ToLower().Contains(word))
            {
                return 1;
            }
        }
        return 0;
    }

    BanData CreateBanDataAndSendBan(string steamIdString, string bandescription)
    {
        // A new ban starts now. Both endtimemp and endtimelb are DateTime.MaxValue, so the ban has
        // no end. The data is returned at once, before the upload finishes.
        var data = new BanData(steamIdString, bandescription, System.DateTime.Now, System.DateTime.MaxValue, System.DateTime.MaxValue);
        StartCoroutine(PostBanEntry(data));    
        return data;
    }

    IEnumerator PostBanEntry(BanData banData)
    {
        // Uses the same signing as match uploads: a hash of the JSON plus the key, with the JSON
        // escaped into the bandata parameter.
        string json = JsonUtility.ToJson(banData);
        string hash = SecurityUtil.Md5Sum(json + SecretKey);
        string url = PostBanEntryURL + "bandata=" + UnityWebRequest.EscapeURL(json) + "&hash=" + hash;
        Debug.Log("Posting bandata: " + banData.ToStringCustom());
        Debug.Log(url);
        using (UnityWebRequest postRequest = UnityWebRequest.Post(url, ""))
        {
            yield return postRequest.SendWebRequest();
            Debug.Log("post downloadhandler: " + postRequest.downloadHandler.data);
            if (postRequest.downloadHandler.text != "")
            {
                Debug.LogError("Ban DB response error: " + postRequest.downloadHandler.text);
            }
            else
            {
                if (postRequest.error != null)
                {
                    print("POST failed: " + postRequest.error);
                }
                else
                {
                    Debug.Log("Success adding new match history entry");
                }
            }
        }
    }

    IEnumerator GetBanEntries()
    {
        using (UnityWebRequest getRequest = UnityWebRequest.Get(GetBanEntriesURL))
        {
            yield return getRequest.SendWebRequest();
            if (getRequest.error != null)
            {
                print("GET failed: " + getRequest.error);
            }
            else
            {
                if (getRequest != null)
                {
                    if (getRequest.downloadHandler != null)
                    {
                        // Applies the same trailing-comma cleanup as the history download.
                        string jsonStr = getRequest.downloadHandler.text.Replace(",]", "]");
                        if (jsonStr != "")
                        {
                            banDatas.Clear();
                            // The whole ban list is replaced on each successful download.
                            banDatas = new List<BanData>(JSONHelper.FromJson<BanData>(jsonStr));
                        }
                        else
                        {
                            Debug.Log("Getbans: Json null");
                        }
                    }
                    else
                    {
                        Debug.LogError("Getbans.downloadHandler null");
                    }
                }
                else
                {
                    Debug.LogError("getRequestNull");
                }
            }
        }
    }

    /// <summary>
    /// Compares each ban's steamid string with the entry's id converted to text. Returns 1 on the
    /// first match and 0 otherwise. Ban end times are not consulted.
    /// </summary>
    public int SteamIdIsBannedFromLeaderboardsShowing(LeaderBoardEntryLocal lel)
    {
        foreach (var ban in banDatas)
        {
            if(ban.steamid == lel.steamId.ToString())
            {
                return 1;
            }
        }
        return 0;
    }
}
