/*
 * Serializable summary of one multiplayer match, uploaded to and downloaded from the match
 * database. JsonUtility reads and writes these lowercase field names as JSON keys, so renaming a
 * field breaks the exchange. The four human arrays are parallel: index i of names, ratings, leader
 * ids and teams describes the same player.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchData
{
    [SerializeField]
    public ulong matchid;
    [SerializeField]
    public string lobbyname;
    [SerializeField]
    public string starttime;
    [SerializeField]
    public int gamemode;
    /// <summary>
    /// Holds the test script flag at upload time; posting happens only while it is 0.
    /// </summary>
    [SerializeField]
    public int istest;
    [SerializeField]
    public int humanplayersnr;
    [SerializeField]
    public int difficultyid;
    [SerializeField]
    public int mapsizeid;
    [SerializeField]
    public string[] humannames;
    [SerializeField]
    public int[] humanratings;
    /// <summary>
    /// The history view uses the length of this array as the match's player count.
    /// </summary>
    [SerializeField]
    public int[] humanleaderids;
    [SerializeField]
    public int[] humanteams;
    /// <summary>
    /// Copied from general.coopMode.
    /// </summary>
    [SerializeField]
    public int coop;

    public MatchData(ulong matchid, string lobbyName, string starttime, int gameModeId, int istest, int humanPlayersNr, int difficultyId, int mapSizeId, string[] humannames, int[] humanratings, int[] humanleaderids, int[] humanteams, int coop)
    {
        this.matchid = matchid;
        this.lobbyname = lobbyName;
        this.starttime = starttime;
        this.gamemode = gameModeId;
        this.istest = istest;
        this.humanplayersnr = humanPlayersNr;
        this.difficultyid = difficultyId;
        this.mapsizeid = mapSizeId;
        this.humannames = humannames;
        this.humanratings = humanratings;
        this.humanleaderids = humanleaderids;
        this.humanteams = humanteams;
        this.coop = coop;
    }
}
