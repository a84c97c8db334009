/*
 * Serializable record of one ban: the account id string, a description, a start time and two end
 * times (endtimemp and endtimelb).
 */
using System;
using UnityEngine;

[Serializable]
public class BanData
{
    [SerializeField]
    public string steamid;
    [SerializeField]
    public string bandescription;
    [SerializeField]
    public System.DateTime starttime;
    [SerializeField]
    public System.DateTime endtimemp;
    [SerializeField]
    public System.DateTime endtimelb;
    public BanData(string steamid, string bandescription, System.DateTime starttime, System.DateTime endtimemp, System.DateTime endtimelb)
    {
        this.steamid = steamid;
        this.bandescription = bandescription;
        this.starttime = starttime;
        this.endtimemp = endtimemp;
        this.endtimelb = endtimelb;
    }

    /// <summary>
    /// Joins the five fields with single spaces. Each DateTime uses its default ToString, so the
    /// date format follows the current culture. Used for log output.
    /// </summary>
    public string ToStringCustom()
    {
        return steamid + " " + bandescription + " " + starttime.ToString() + " " + endtimemp.ToString() + " " + endtimelb.ToString();
    }
}
