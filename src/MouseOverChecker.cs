/*
 * Tints a sprite while the mouse's world position lies inside a polygon collider whose paths are
 * rebuilt from a sprite's physics shapes. Init must run first to get the UI manager;
 * GetMouseOverStatus then stores a hit flag that Update reads each frame to choose the color.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseOverChecker : MonoBehaviour
{
    /// <summary>
    /// Set only by GetMouseOverStatus, so Update keeps the sprite white until that method is
    /// called.
    /// </summary>
    private int isMouseOver;
    public PolygonCollider2D polygonCollider2D;
    public SpriteRenderer spriteRenderer;
    public Color mouseOverColor;
    private ManageUI manageUI;
    private Thing thing;

    public void Init(General general)
    {
        this.manageUI = general.manageUI;
        thing = GetComponent<Thing>();
    }

    private void Update()
    {
        if (isMouseOver > 0)
        {
            spriteRenderer.color = mouseOverColor;
            return;
        }
        spriteRenderer.color = Color.white;
    }

    public int GetMouseOverStatus()
    {
        // Early returns give 0 without changing the flag, so the last stored result still drives
        // the tint.
        if(this.manageUI == null)
        {
            if (Application.isEditor)
            {
                Debug.LogError("Manageui null, probably need to call Init");
            }
            return 0;
        }
        if(polygonCollider2D == null)
        {
            return 0;
        }
        if (polygonCollider2D.OverlapPoint(manageUI.mouseWorldPosVector2))
        {
            isMouseOver = 1;
        }
        else
        {
            isMouseOver = 0;
        }
        return isMouseOver;
    }

    public void RefreshPolygonColliderWithSprite(Sprite sprite)
    {
        UpdatePolygonCollider(this.polygonCollider2D, sprite);
    }

    private void UpdatePolygonCollider(PolygonCollider2D polygonCollider, Sprite sprite)
    {
        polygonCollider.enabled = true;
        // One collider path per physics shape; a sprite with no shapes leaves zero paths and only
        // logs an error.
        polygonCollider.pathCount = sprite.GetPhysicsShapeCount();
        List<Vector2> path = new List<Vector2>();
        int sum = 0;
        if(polygonCollider.pathCount <= 0)
        {
            Debug.LogError(thing.thingType.technicalName+" pathcount: "+ polygonCollider.pathCount);
        }
        for (int i = 0; i < polygonCollider.pathCount; i++)
        {
            // Cleared so each path holds only the points of shape i.
            path.Clear();
            sprite.GetPhysicsShape(i, path);
            polygonCollider.SetPath(i, path.ToArray());
            sum += path.Count;
        }
    }
}
