/*
 * Serializable snapshot of one circle's data. Refresh copies the position and terrain type id from
 * the live Circle, found through the Manager object by indexing manageMatch.circles with this id.
 * Ids must therefore match positions in that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CircleData 
{
	public int id;
    public int x;
    public int y;
    public int isVisible;
    public List<int> connectedCirclesIds = new List<int>();
    public List<int> connectedCircleDirections = new List<int>();
    public List<int> connectionsIds = new List<int>();
    public int contentIsCreated;
    public int reUnDiscoverTimer;
    public List<int> hasBeenOwnedByPlayers=new List<int>();
    public int terrainTypeId;
    public int difficulty;
    public int ownerId;
    public List<int> maxThingsToSpawn=new List<int>();
    public List<int> thingsToSpawnCooldowns=new List<int>();
    public List<int> aiLastBattleEndedLockStepIds=new List<int>();

    public CircleData(int tid) 
    {
		// Only the id is set; every other field keeps its default until it is assigned.
		this.id = tid;
	}

    public void Refresh()
    {
        ManageMatch manageMatch=GameObject.Find("Manager").GetComponent<General>().manageMatch;
        Circle c=manageMatch.circles[this.id];
        this.x=manageMatch.circles[this.id].currentPos.x;
        this.y=manageMatch.circles[this.id].currentPos.y;
        this.terrainTypeId=c.terrainType.id;
    }
}
