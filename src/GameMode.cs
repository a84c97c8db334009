/*
 * A data record for one game mode; the constructor sets only the id, a minimum of one human player
 * and zero victory counts.
 */
using UnityEngine;

public class GameMode
{
	public int id;

	public string name;

	public string technicalName;

	public string description;

	public Sprite sprite;

	public UnLockable unLockable;

	public VictoryCounts victoryCounts;

	public int minHumanPlayersNr;

	public int coopNotAllowed;

	public int defaultTerrainTypeSetId;

	/// <summary>
	/// Read as a flag: when it is above zero, ManageIngamePlayerInfos clears the in-battle player
	/// list.
	/// </summary>
	public int hasOverWorld;

	public GameMode(int id)
	{
		this.id = id;
		minHumanPlayersNr = 1;
		victoryCounts = new VictoryCounts(0, 0);
	}
}
