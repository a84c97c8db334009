/*
 * Keeps a 0/1 flag for whether any world thing owned by the local player is selected, recomputed
 * each frame in Update. AnyWorldThingIsSelectedForLocalPlayer returns that cached flag, and
 * DeselectAll clears the selection of every thing on every circle.
 */
using UnityEngine;

public class WorldSelectionManager : MonoBehaviour 
{
	General general;
	WorldManager worldManager;
	int anyWorldThingSelected;

	public void Init()
	{
		general = GetComponent<General>();
		worldManager = GetComponent<WorldManager>();
		DeselectAll ();
	}

	public void DeselectAll()
	{
		foreach (WorldCircle circle in worldManager.worldCircles)
		{
			foreach (WorldThing thing in circle.worldThings)
			{
				thing.DeSelect ();
			}
		}
		anyWorldThingSelected = 0;
	}

	// selected belongs to local player, not choosen by AI
	void Update()
	{
		// Reset first so the flag reads 0 whenever there is no local player or thing list.
		anyWorldThingSelected = 0;

		if (general.locallyControlledPlayer == null) {
			return;
		}

		if (general.locallyControlledPlayer.worldThings == null) {
			return;
		}
		foreach (WorldThing wth in general.locallyControlledPlayer.worldThings) 
		{
			if (wth != null && wth.selectedStatus > 0) 
			{
				// One selected thing is enough, so the scan stops there.
				anyWorldThingSelected = 1;
				return;
			}
		}
	}

	public int AnyWorldThingIsSelectedForLocalPlayer()
	{
					return anyWorldThingSelected;
	}
}
