/*
 * Once per frame, after Update, this sets this object's RectTransform height to fit the
 * VerticalLayoutGroup's active direct children. The height is their summed heights plus the gaps
 * between them, the group's top and bottom offsets and an optional bottom buffer. It never drops
 * below minHeight when that is positive, and the width is kept. Nothing happens while the group's
 * object is inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Use this with a VertLayoutGroup... to make sure the vertLayout also resizes with the changing number of children
/// </summary>
public class ResizeToFitVertChildren: MonoBehaviour {
    public VerticalLayoutGroup verticalLayoutGroup;
    GameObject verticalLayoutGroupObject;
    public int minHeight;
    void LateUpdate() {
        Refresh();
    }

    public void Refresh() {
        if (verticalLayoutGroup == null || verticalLayoutGroup.gameObject == null || !verticalLayoutGroup.gameObject.activeSelf ) { return; }
        List<RectTransform> tlist = new List<RectTransform>();
        foreach (Transform item in verticalLayoutGroup.transform) {
            // Only active children count, so hiding an item shrinks the height on the next frame.
            if (item.gameObject.activeSelf && item.parent == verticalLayoutGroup.transform) {
                tlist.Add(item.GetComponent<RectTransform>());
            }
        }
        tlist.Remove(verticalLayoutGroup.GetComponent<RectTransform>());
        ResizeBasedOnContentList(tlist);
    }
    public void ResizeBasedOnContentList(List<RectTransform> tlist, int bufferAtBottom = 0) {
        float spacingX = Mathf.Max(0, tlist.Count - 1) * verticalLayoutGroup.spacing;
        float allHeights = 0;
        foreach (var item in tlist) {
            allHeights += item.rect.height;
        }

        RectTransform thisRT = verticalLayoutGroup.GetComponent<RectTransform>();
        float paddingX = Mathf.Abs(thisRT.offsetMax.y) + Mathf.Abs(thisRT.offsetMin.y);
        float allHeightsPadded = spacingX + allHeights + paddingX + bufferAtBottom;
        // A value of zero or less turns the floor off; with minHeight 200, a computed 150 becomes
        // 200.
        if (minHeight > 0) {
            allHeightsPadded = Mathf.Max(minHeight, allHeightsPadded);
        }

        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, allHeightsPadded);
    }
}
