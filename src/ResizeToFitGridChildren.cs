/*
 * Each frame this sets this object's RectTransform height to fit the rows a GridLayoutGroup needs
 * for its child count. The height adds the spacing between rows and the grid's top and bottom
 * offsets, and is capped at maxHeight when that is positive. The width is kept.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Use this with a GridLayoutGroup... to make sure the gridLayout also resizes with the changing number of children
/// </summary>
public class ResizeToFitGridChildren: MonoBehaviour {
    public GridLayoutGroup gridLayout;
    public int childrenPerRow;
    public float maxHeight;

    void Update() {
        if (childrenPerRow <= 0) {
            // A value of zero or less would divide by zero in Refresh, so it is forced to 1.
            childrenPerRow = 1;
            Debug.LogError("please set childrenPerRow in inspector");
        }

        if (gridLayout == null) {
            Debug.LogError("please assign gridLayoutGroup in inspector");
        }
        Refresh();
    }
    public void Refresh() {
        if (gridLayout == null) { return; }
        // Integer division rounds the row count up: 7 children at 3 per row gives 1 + 6/3 = 3
        // rows, and zero children still gives one row because -1/3 truncates to 0.
        int rows = 1 + (gridLayout.transform.childCount - 1) / childrenPerRow;
        
        float spacingY = Mathf.Max(0, rows - 1) * gridLayout.spacing.y;
        float height = rows * gridLayout.cellSize.y;

        RectTransform thisRT = gridLayout.GetComponent<RectTransform>();
        float paddingY = Mathf.Abs(thisRT.offsetMax.y) + Mathf.Abs(thisRT.offsetMin.y);
        
        float allHeights = spacingY + height + paddingY;
        if (maxHeight > 0) {
            allHeights = Mathf.Min(allHeights, maxHeight);
        }

        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, allHeights);
    }
}
