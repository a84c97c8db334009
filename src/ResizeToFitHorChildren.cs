/*
 * Each frame this sets this object's RectTransform width to fit the HorizontalLayoutGroup's active
 * children, keeping the height. The width is their summed widths plus the gaps between them, the
 * group's left and right offsets and an optional buffer. Refresh gathers the children and
 * ResizeBasedOnContentList does the arithmetic, so callers may pass their own list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Use this with a HorizontalLayoutGroup... to make sure the horizontalLayout also resizes with the changing number of children
/// </summary>
public class ResizeToFitHorChildren: MonoBehaviour {
    public HorizontalLayoutGroup horizontalLayoutGroup;
    void Update() {
        Refresh();
    }
    public void Refresh() {
        if (horizontalLayoutGroup == null) { return; }
        List<RectTransform> tlist = new List<RectTransform>();
        foreach (Transform item in horizontalLayoutGroup.transform) {
            if (item.gameObject.activeSelf) {
                tlist.Add(item.GetComponent<RectTransform>());
            }
        }
        tlist.Remove(horizontalLayoutGroup.GetComponent<RectTransform>());
        ResizeBasedOnContentList(tlist);
    }
    public void ResizeBasedOnContentList(List<RectTransform> tlist, int bufferAtRight = 0) {
        // Gaps exist only between items: three children with spacing 10 add 20, and an empty list
        // adds none.
        float spacingX = Mathf.Max(0, tlist.Count - 1) * horizontalLayoutGroup.spacing;
        float allWidths = 0;
        foreach (var item in tlist) {
            allWidths += item.rect.width;
        }

        RectTransform thisRT = horizontalLayoutGroup.GetComponent<RectTransform>();
        float paddingX = Mathf.Abs(thisRT.offsetMax.x) + Mathf.Abs(thisRT.offsetMin.x);
        float allWidthsPadded = spacingX + allWidths + paddingX + bufferAtRight;

        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(allWidthsPadded, rectTransform.rect.height);

    }
}
