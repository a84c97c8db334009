/*
 * Serializable snapshot of one WorldThing: its circle's permaID, its quest giver's id (-1 when it
 * has none) and a ThingData built from the thing's permaId and refreshed from it. A missing circle
 * or thing, or a refresh left at refreshDone 0 or below, is logged and the field keeps its
 * default.
 */
using UnityEngine;

[System.Serializable]
public class WorldThingData 
{
	public int worldCirclePermaId;
	public int questGiverID;
	public ThingData thingData;

	public WorldThingData (WorldThing t)
	{
		if (t.worldCircle != null) {
			worldCirclePermaId = t.worldCircle.permaID;
		} else {
			Debug.LogError ("New WorldThingData: worldthing.worldCircle null");
		}

		if (t.questGiver != null) {
			questGiverID = t.questGiver.id;
		}
		else {
			questGiverID = -1;
		}

		if (t.thing != null) {
			thingData = new ThingData (t.thing.permaId);
			thingData.RefreshWithThing (t.thing);
			if (thingData.refreshDone <= 0) 
			{
				Debug.LogError ("saving:WorldThingData.thingdata.refreshDone = " + thingData.refreshDone);
			}
		} else {
			Debug.LogError ("New WorldThingData: worldthing.thing null");
		}
	}
}
