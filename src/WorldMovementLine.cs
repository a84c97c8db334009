/*
 * Draws a line from a start point to a world target, either as the LineRenderer's own two-point
 * straight line or, when a BezierLine component sits on the same object, by handing both end
 * points to it. The target can come from a circle, a raw V2Int position, or the first order in a
 * list. Integer world positions are turned into Unity coordinates by dividing by 1000 and
 * multiplying by worldManager.worldVisualScale. Init must run before any other call, since every
 * method uses the components it caches.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMovementLine : MonoBehaviour
{
	LineRenderer lr;
	/// <summary>
	/// Scratch position filled by UpdateWithFirstTargetFromMultipleTargets; in UpdateWithTargetPos
	/// the parameter of the same name hides it.
	/// </summary>
	V2Int targetPos = new V2Int(0, 0);
	public Gradient initialGradient;
	public Gradient errorGradient;
	BezierLine bezierLine;

	General general;
	ManageMovement manageMovement;
	WorldManager worldManager;

	/// <summary>
	/// Looks up the scene object named "Manager" for the shared managers and takes the LineRenderer
	/// and optional BezierLine from this object.
	/// </summary>
	public void Init()
	{
		GameObject GO = GameObject.Find ("Manager");
		general = GO.GetComponent<General> ();
		manageMovement = GO.GetComponent<ManageMovement> ();
		worldManager = GO.GetComponent<WorldManager> ();
		lr = GetComponent<LineRenderer> ();
		bezierLine = GetComponent<BezierLine> ();
	}
	public void Hide()
	{
		lr.enabled = false;
	}

	/// <summary>
	/// newCircle is target here, can be null
	/// </summary>
	/// <param name="newCircle">New circle.</param>
	/// <param name="ability">Ability.</param>
	/// <param name="v3Start">V 3 start.</param>
	public void UpdateWithTargetCircle(WorldCircle myCircle, WorldCircle newCircle, Ability ability, Vector3 v3Start)
	{
		// A null target hides the line instead of drawing to a stale position.
		if (newCircle != null)
		{
				// set pos directly
				UpdateWithTargetPos(newCircle.currentPos, v3Start);
		}
		else
		{
			lr.enabled = false;
		}
	}

	/// <summary>
	/// Example: targetPos.x = 2500 with worldVisualScale 2 gives 2500 / 1000 * 2 = 5 Unity units; z
	/// is left at 0.
	/// </summary>
	public void UpdateWithTargetPos(V2Int targetPos, Vector3 v3Start)
	{
		if (targetPos != null)
		{
			lr.enabled = true;


		if (bezierLine == null)
		{
			lr.SetPosition (0, v3Start);

			lr.positionCount = 2;


			lr.SetPosition (lr.positionCount - 1, new Vector3(targetPos.x/1000f * worldManager.worldVisualScale, targetPos.y/1000f * worldManager.worldVisualScale));
			}
			else
			{
				bezierLine.SetPositions (v3Start, new Vector3 (targetPos.x/1000f * worldManager.worldVisualScale, targetPos.y/1000f * worldManager.worldVisualScale));
			}


		}
		else
		{
			lr.enabled = false;
		}
	}

	/// <summary>
	/// Only the first order in tlist is drawn, and only when its orderType equals onlyOrderType and
	/// its i2 id resolves to a circle.
	/// </summary>
	public void UpdateWithFirstTargetFromMultipleTargets(WorldCircle myPos, List<Order> tlist, int onlyOrderType, Vector3 v3Start)
	{
		// Hides the line and stops when there is nothing to draw from or to.
		if (tlist == null || tlist.Count <= 0 || myPos == null)
		{
			lr.enabled = false;
			return;
		}
		lr.enabled = true;

		if (bezierLine == null)
		{
			// Starts from one point so the point count only reaches 2 when a target circle is
			// found; otherwise the line has just the start point.
			lr.positionCount = 1;
			lr.SetPosition (0, v3Start);
			for (int i = 0; i < 1; i++)
			{
				Order o = tlist [i];
				if (o != null && o.orderType == onlyOrderType) {
					WorldCircle c = worldManager.GetCircleWithId (o.i2);
					if (c != null) {
						lr.positionCount++;
						targetPos.x = c.currentPos.x;
						targetPos.y = c.currentPos.y;
						
						lr.SetPosition (lr.positionCount - 1, new Vector3(targetPos.x/1000f * worldManager.worldVisualScale, targetPos.y/1000f * worldManager.worldVisualScale));


					}
				}
			}
		}
		else
		{
			Order o = tlist[0];
			if (o != null && o.orderType == onlyOrderType) {
				WorldCircle c = worldManager.GetCircleWithId (o.i2);
				if (c != null) {
					lr.positionCount++;
					targetPos.x = c.currentPos.x;
					targetPos.y = c.currentPos.y;
					
					bezierLine.SetPositions (v3Start, new Vector3 (targetPos.x/1000f * worldManager.worldVisualScale, targetPos.y/1000f * worldManager.worldVisualScale));
					
					
				}
			}
		}
	}

	/// <summary>
	/// Both gradients are assigned to the LineRenderer, so they show on the straight line.
	/// </summary>
	public void SetColorsInitial ()
	{
		lr.colorGradient = initialGradient;
	}

	public void SetColorsError ()
	{
		lr.colorGradient = errorGradient;
	}

	public void Remove()
	{
	}
}
