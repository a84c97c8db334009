/*
 * Draws a straight line between two world circles at their positions at Init time; later movement
 * is not followed.
 */
using UnityEngine;

public class CircleConnectionLine : MonoBehaviour
{
    WorldCircle c1, c2;
    LineRenderer lineRenderer;

    public void Init(WorldCircle c1, WorldCircle c2)
    {
        this.c1 = c1;
        this.c2 = c2;
        if (c1 == null || c2 == null)
        {
            Debug.LogError("CircleConnectionLine.init: nulls: c1 = " + c1 + " c2 = " + c2);
            return;
        }

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetPositions(new Vector3[] { c1.transform.position, c2.transform.position });
    }
}
