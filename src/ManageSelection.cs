/*
 * Keeps the local player's selection as a list that holds at most one thing: the only Add happens
 * right after the list is cleared. Selection changes are queued as requests on manageMatch and
 * applied later by ApplySelectionModifyByOneRequest, which acts only for the locally controlled
 * player. Selecting updates the thing's visuals, the button group, the stats panel and the reply
 * sound. Update measures how long the local player has gone without one of their own things
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManageSelection : MonoBehaviour {

	void Awake () {
		general = GetComponent<General> ();
		manageMatch = GetComponent<ManageMatch> ();
		manageOrders = GetComponent<ManageOrders>();
		manageUI = GetComponent<ManageUI>();
		manageSound = GetComponent<ManageSound> ();
		Reset ();
	}

	/// <summary>
	/// The timer grows by frame time and drops back to 0 on any frame where a selected thing
	/// belongs to the local player.
	/// </summary>
	void Update () {
		//only for statistics for players for when you dont select something for some long time and need reminding about it
		if (general.battleIsOngoing <= 0 || general.locallyControlledPlayer == null) {
			return;
		}

		timeWithoutSelectionOnLocalPlayerThings += Time.deltaTime;

		foreach( var t in locallySelectedThingsOnlyForRemoving) {
			if (manageMatch.ThingNotNull (t) > 0 && t.player == general.locallyControlledPlayer) {
				timeWithoutSelectionOnLocalPlayerThings = 0f;
				break;
			}
		}
	}
	public float timeWithoutSelectionOnLocalPlayerThings = 0f;

	/// <summary>
	/// Called from Awake, before content initialization, which is why the UI hiding in
	/// MarkAllThingsNotSelectedLocally is guarded.
	/// </summary>
	public void Reset() {
		MarkAllThingsNotSelectedLocally(1);
		locallySelectedThingsOnlyForRemoving.Clear ();
		timeWithoutSelectionOnLocalPlayerThings = 0f;
	}


	/// <summary>
	/// Single selection: everything else is deselected first, then this thing is marked and becomes
	/// the only list entry.
	/// </summary>
	public void MarkOnlyThingSelectedLocally(Thing t) {

		if (manageMatch.ThingIsNull (t) > 0) {
			return;
		}

		MarkAllThingsNotSelectedLocally (1);

		//mark current one as selected
		t.ShowSelection();
		t.selectedStatus = 1;
		t.newShiftMovesHaveBeenAddedSinceGotSelected = 0;
		t.RefreshShadowAndSprite ();
		// The button group is switched only when the thing owns one that differs from the active
		// group.
		if (t.thingType.ownsButtonGroup > 0 && manageUI.activeButtonsGroup != t.thingType.ownsButtonGroup) {
			manageUI.SwitchToButtonsGroup (t.thingType.ownsButtonGroup, t);
		}


		locallySelectedThingsOnlyForRemoving.Add (t);
		

		manageUI.ShowThingStatsAndCommands (t);


		//sounds
		if (t.thingType.thingSoundSet != null && t.thingType.thingSoundSet.selected != null && t.thingType.thingSoundSet.selected.Count > 0 && general.loadSounds > 0) {
			manageSound.PlayCreatureResponse (t.thingType, t.thingType.thingSoundSet.selected);
		}
	}

	void MarkThingNotSelectedLocally(Thing t, int refreshButtonsGroup)
	{
		if (manageMatch.ThingIsNull (t) > 0) {
			return;
		}

		// Visuals are hidden only for things still marked, so deselecting twice is harmless.
		if (t.selectedStatus != 0) {
			t.HideSelection ();
			t.selectedStatus = 0;
		}


		
		if (t == manageUI.lastThingToShowStatsFor) {
			manageUI.lastThingToShowStatsFor = null;
		}

		locallySelectedThingsOnlyForRemoving.Remove (t);
	}
	
	public void MarkAllThingsNotSelectedLocally(int refreshButtonsGroup = 1) {

		// Iterates backwards because MarkThingNotSelectedLocally removes the entry from this same
		// list. A forward loop would skip entries. The Clear afterwards also drops null entries
		// the loop passed over.
		for (int j = locallySelectedThingsOnlyForRemoving.Count - 1; j >= 0; j--) { 
			if (locallySelectedThingsOnlyForRemoving [j] != null) {
				MarkThingNotSelectedLocally (locallySelectedThingsOnlyForRemoving [j], 0);
			}
		}

		locallySelectedThingsOnlyForRemoving.Clear ();

		manageUI.lastThingToShowStatsFor = null;

		if (general != null && general.manageContent != null && general.manageContent.appInitializationDone > 0) {
			manageUI.HideThingStatsAndCommands ();
			manageUI.DestroyTextBubblesOfType (TextBubbleType.creatureReply);
		}
	}


	public void SelectAddOneWithRequest(Thing tthing, Player player) {
		if (manageMatch.ThingIsNull (tthing) > 0) {
			return;
		}
		manageMatch.selectionModifyByOneRequests.Add (new SelectionModifyByOneRequest (tthing, 1, 1, player));
	}

	/// <summary>
	/// The refresh runs before the selection changes. A request for another player's id does
	/// nothing, and a request whose thing is gone is dropped after the refresh.
	/// </summary>
	public void ApplySelectionModifyByOneRequest(SelectionModifyByOneRequest s) {

		if (general.locallyControlledPlayer != null && s.player.id == general.locallyControlledPlayer.id) {

			manageUI.RefreshButtonsGroupWithSelected (0, 0);

			if (manageMatch.ThingNotNull (s.thing) > 0) {
				if (s.addToSelection > 0) {
					MarkOnlyThingSelectedLocally (s.thing);
				}
				//remove selection request
				else {
					MarkThingNotSelectedLocally (s.thing, 0);
				}
			}
		}
	}

	public void SelectRemoveOneWithRequest(Thing tthing, int refreshButtonsGroup, Player player) {
		manageMatch.selectionModifyByOneRequests.Add (new SelectionModifyByOneRequest (tthing, 0, refreshButtonsGroup, player));
	}

	//is true if we have a selected transport whose cargo at i belongs to the transport's owner
	public int CanSelectCargo(Thing owningThing, int i = 0) {
		if (manageMatch.ThingIsNull (owningThing) > 0) {
			return 0;
		}

		Thing tr = FirstSelectedTransportWithStorage (owningThing.player);

		if (manageMatch.ThingIsNull (tr) > 0) {
			return 0;
		}

		if (manageMatch.ThingIsNull (tr.transportingThings [i]) > 0) {
			return 0;
		}

		if (tr.transportingThings [i].player != tr.player) {
			return 0;
		}

		return 1;
	}

	/// <summary>
	/// Returns the first selected thing when it carries at least one entry in transportingThings,
	/// else null. Both parameters are ignored.
	/// </summary>
	public Thing FirstSelectedTransportWithStorage(Player tplayer, int i = 0) {
		
		Thing t = GetFirstLocallySelectedThing ();
		if (manageMatch.ThingNotNull (t) > 0 && t.transportingThings.Count > 0) {
			return t;
		}
		
		return null;
	}
	/// <summary>
	/// List form of the same check, holding zero or one thing.
	/// </summary>
	public List<Thing> SelectedTransportsWithStorage(Player tplayer, int i = 0) {
		

		List<Thing> tList = new List<Thing> ();

		Thing t = GetFirstLocallySelectedThing ();
		if (manageMatch.ThingNotNull (t) > 0 && t.transportingThings.Count > 0) {
			tList.Add (t);
		}

		return tList;
	}

	public int NrOfLocallySelectedThings() {
		return locallySelectedThingsOnlyForRemoving.Count;
	}

	/// <summary>
	/// Returns the first non-null entry whenever a local player exists, without checking who owns
	/// it.
	/// </summary>
	public Thing GetFirstLocallySelectedThing () {
		//return it only if it's ours
		if (general.locallyControlledPlayer == null) {
			return null;
		}

		foreach(var t in locallySelectedThingsOnlyForRemoving) {
			if (t != null) {
				return t;
			}
		}
		
		return null;
	}
	
	List<Thing> locallySelectedThingsOnlyForRemoving = new List<Thing>();

	General general;
	ManageMatch manageMatch;
	ManageOrders manageOrders;
	ManageUI manageUI;
	ManageSound manageSound;
}
