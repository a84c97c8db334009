/*
 * Switches a RectTransform's height between 200 and 90% of the screen resolution height, with both
 * bounds set on each enable.
 */
using UnityEngine;

public class ScrollViewReziser : MonoBehaviour
{
    private RectTransform rt;
    private float minHeight;
    private float maxHeight;

    void OnEnable()
    {
        rt = GetComponent<RectTransform>();
        minHeight = 200;
        maxHeight = Screen.currentResolution.height * 0.9f;
    }

    public void Toggle()
    {
        // Any height short of the maximum expands, and only a full-height view collapses.
        if (rt.rect.height < maxHeight)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, maxHeight);
        }
        else
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, minHeight);
        }
    }
}
