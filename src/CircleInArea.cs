/*
 * Builds the adjacency graph between world circles. Each circle links to others within
 * connectDistance, first inside its own area and then across area borders. Links are stored on
 * both sides. A circle that links to a circle in another area becomes an area guard and shows the
 * guard visual.
 */
using UnityEngine;

public class CircleInArea : MonoBehaviour
{
    public WorldCircle wc;
    General general;
    AreaGenerator areaGenerator;
    public Area area;
    float connectDistance;
    public GameObject circleConnectionLinePrefab;
    public int isAreaGuard = 0, //1 - true
                originalGuardDefeated = 0; // 1 - true

    public void Init(Area area, General general)
    {
        this.general = general;
        areaGenerator = general.areaGenerator;
        this.area = area;
        // Distance scales with the world's visual scale: a scale of 2 gives 2.5 units.
        connectDistance = 1.25f * general.worldManager.worldVisualScale;
        wc = GetComponent<WorldCircle>();
    }

    public void ConnectInsideArea()
    {
        foreach (WorldCircle c in area.worldCircles)
        {
            if (Vector2.Distance(transform.position, c.transform.position) <= connectDistance
                && c.permaID != wc.permaID)
            {
                ConnectToCircle(c);
            }
        }
    }

    public void ConnectAreasToEachOtherByCircles()
    {
        foreach(WorldCircle c1 in general.worldManager.worldCircles)
        {
            if(c1.circleInArea.area.id != area.id &&
                Vector2.Distance(transform.position, c1.transform.position) <= connectDistance
                && c1.permaID != wc.permaID)
            {
                ConnectToCircle(c1);
            }
        }
    }

    /// <summary>
    /// Skips the link if either side already lists the other, so repeated calls add no duplicates.
    /// Only the circle this runs on becomes the guard, not c.
    /// </summary>
    public void ConnectToCircle(WorldCircle c)
    {
        if (wc.adjecentCircles.Contains(c) == false && c.adjecentCircles.Contains(wc) == false)
        {
            wc.adjecentCircles.Add(c);
            c.adjecentCircles.Add(wc);

            if (c.circleInArea.area.id != area.id)
            {
                BecomeConnectionGuard();
            }
        }
    }

    public void BecomeConnectionGuard()
    {
        isAreaGuard = 1;
        wc.ShowAreaGuardVisual();

    }
}
