/*
 * Raycasts the mouse position against the UI raycaster gr, so callers can tell whether the pointer
 * is over a UI graphic. After Init, Update refreshes the results each frame in battle and world
 * views.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;  //EventSystem
using UnityEngine.UI;

public class GraphicRaycastManager : MonoBehaviour
{
	public GraphicRaycaster gr;
	private int initDone = 0;
	List<RaycastResult> results = new List<RaycastResult>();
	private General general;

	public void Init()
	{
		general = GetComponent<General>();	
		initDone = 1;
	}

	private void Update()
	{
		if (initDone > 0 && general.isInMainMenu <= 0)
		{
			if (general.viewID == ViewID.battle || general.viewID == ViewID.world)
			{
				GetResults();
			}
		}
	}

	private void GetResults()
	{
		PointerEventData pointerEventData = new PointerEventData(null);
		pointerEventData.position = Input.mousePosition;

		results = new List<RaycastResult>();

		gr.Raycast(pointerEventData, results);
	}

	/// <summary>
	/// Raycasts anew on each call, so the answer is current even outside Update's view checks.
	/// Returns 1 on any hit and 0 otherwise.
	/// </summary>
	public int AnythingIsUnderRayForBattleView()
	{
		GetResults();

		if (results.Count > 0)
		{
			return 1;
		}

		return 0;
	}
}
