/*
 * Sets sprite draw order from world height, so a lower y gives a higher sortingOrder and draws in
 * front. The optional houses sprite is placed 4 orders above the terrain sprite.
 */
using UnityEngine;

public class WorldCircleTerrainVisualObject : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public SpriteRenderer housesSpriteRenderer;

    public void RefreshSortingOrders()
    {
        //Create sorting order:
        int yWP = Mathf.FloorToInt(-this.transform.position.y * 10);
        int layerWhenOrderOfTheseLayersDoesNotMatter = 2;

        this.spriteRenderer.sortingOrder = yWP;

        if (this.housesSpriteRenderer)
        {
            this.housesSpriteRenderer.sortingOrder = yWP + 2 * layerWhenOrderOfTheseLayersDoesNotMatter;
        }
    }
}
