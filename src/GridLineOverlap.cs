/*
 * Lists the grid cells a straight line passes through between two cells. It walks a fixed-point
 * pointer from the start cell's centre toward the target and records the cell under it after each
 * step. Coordinates are scaled by accuracy (1000 per cell), so a step can cover part of a cell
 * using only integers, and general.CalcGridPos maps a scaled point back to a cell. OnEnable must
 * run first, because it sets accuracy and the General and ManageMovement references.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridLineOverlap : MonoBehaviour
{
    V2Int start;
    V2Int target;
    int accuracy;
    General general;
    ManageMovement manageMovement;

    private void OnEnable()
    {
        general = GetComponent<General>();
        manageMovement = GetComponent<ManageMovement>();

        start = new V2Int(manageMovement.mapSizeGrids / 2, manageMovement.mapSizeGrids / 3);
        target = new V2Int(manageMovement.mapSizeGrids - manageMovement.mapSizeGrids / 3, manageMovement.mapSizeGrids -1);

        accuracy = 1000;
    }


    public List<V2Int> GetGridPositionsOnLine(V2Int start, V2Int target)
    {

        List<V2Int> returnList = new List<V2Int>();

        // The pointer starts at the cell centre, so cell (2,3) becomes (2500,3500).
        V2Int pointerPos = new V2Int( start.x * accuracy + accuracy/2, start.y * accuracy + accuracy/2);
        V2Int gridPos = general.CalcGridPos(pointerPos);

        V2Int gridPosSnapped = new V2Int(gridPos.x, gridPos.y);

        V2Int delta = new V2Int(target.x - start.x, target.y - start.y);
        delta = V2Int.ATimesIntB(delta, accuracy);

        // A zero-length line returns an empty list, without even the target, and this keeps the
        // divisions below from dividing by zero.
        if (delta.GetMagnitudeAssumingNoCoordinateChanges() <= 0) return returnList;

        // Each step is the scaled delta times accuracy over its magnitude. For delta (3000,0) with
        // a magnitude of 3000, the step is (1000,0), one cell per iteration.
        int xDirection = accuracy * delta.x / delta.GetMagnitudeAssumingNoCoordinateChanges();
        int yDirection = accuracy * delta.y / delta.GetMagnitudeAssumingNoCoordinateChanges();


        // Caps the walk at mapSizeGrids squared steps, so a pointer that never comes near the
        // target still stops.
        int counter = manageMovement.mapSizeGrids * manageMovement.mapSizeGrids;

        while (counter > 0)
        {
            counter--;

            // The pointer moves before anything is recorded, so the start cell is added only if a
            // step lands back in it.
            pointerPos.x += xDirection;
            pointerPos.y += yDirection;

            gridPos = general.CalcGridPos(pointerPos);

            returnList.Add(gridPos);

            // Stops once the cell is the target or a direct neighbour (Manhattan distance of 1 or
            // less). The target is appended after the loop either way.
            if (Mathf.Abs(gridPos.x - target.x) + Mathf.Abs(gridPos.y - target.y) <= 1)
            {
                break;
            }
        }

        returnList.Add(new V2Int(target.x, target.y));

        // Removes any entry that also appears at another index, scanning from the end. Only the
        // first occurrence of each cell survives and order is kept, so [A,B,A] becomes [A,B].
        for (int i = returnList.Count -1; i>=0 ; i--)
        {
            V2Int v1 = returnList[i];

            for (int i2 = returnList.Count - 1; i2 >= 0; i2--)
            {
                V2Int v2 = returnList[i2];
                if (i != i2 && v1.x == v2.x && v1.y == v2.y)
                {
                    returnList.RemoveAt(i);
                    break;
                }
            }
        }


        return returnList;


    }

    /// <summary>
    /// Returns 1 when both coordinates lie in 0..mapSizeGrids-1 and 0 otherwise.
    /// </summary>
    int GridPointIsInGrid(V2Int gridPos)
    {
        if (gridPos.x < 0 || gridPos.y < 0 || gridPos.x >= manageMovement.mapSizeGrids || gridPos.y >= manageMovement.mapSizeGrids)
        {
            return 0;
        }

        return 1;
    }
}
