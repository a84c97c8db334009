/*
 * Draws a curved line between two points as a quadratic Bézier whose control point is raised above
 * their midpoint.
 */
using UnityEngine;

public class BezierLine : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public Vector3 p0, p2;
    public ViewID showInViewID;
    public float offY;

    private General general;

    private void OnEnable()
    {
        lineRenderer = GetComponent<LineRenderer>();
        GameObject man = GameObject.Find("Manager");
        general = man.GetComponent<General>();

        if (offY == 0)
        {
            // An unset offset of 0 becomes 3.
            offY = 3;
        }
    }

    public void SetPositions(Vector3 newP0, Vector3 newP2)
    {
        p0 = newP0;
        p2 = newP2;

        // The points are stored even when drawing is skipped for a view mismatch; ViewID.none
        // shows the line in every view.
        if (general == null || (general.viewID != showInViewID && showInViewID != ViewID.none))
        {
            return;
        }

        if (p0.x == p2.x && p0.y == p2.y && p0.z == p2.z)
        {
            return;
        }

        // The control point is the midpoint raised by offY / 2: p0 (0,0,0), p2 (4,0,0) and offY 3
        // give (2,1.5,0), and the curve's middle sample peaks at y 0.75.
        Vector3 p1 = p0 + p2;
        p1.y += offY;

        Vector3 p3 = 0.5f * p1;

        DrawQuadraticBezierCurve(p0, p3, p2);
    }

    private void Update()
    {

    }

    void DrawQuadraticBezierCurve(Vector3 point0, Vector3 point1, Vector3 point2)
    {
        lineRenderer.positionCount = 200;
        float t = 0f;
        Vector3 B = new Vector3(0, 0, 0);
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            B = (1 - t) * (1 - t) * point0 + 2 * (1 - t) * t * point1 + t * t * point2;
            lineRenderer.SetPosition(i, B);
            t += (1 / (float)lineRenderer.positionCount);
        }
    }
}
