using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    /// <summary>
    /// Scrolls to the top of a vertical scroll rect.
    /// </summary>
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        // Normalized y of 1 is the top edge; x is set to 0 as well.
        scrollRect.normalizedPosition = new Vector2(0, 1);
    }

    /// <summary>
    /// Scrolls to the bottom of a vertical scroll rect.
    /// </summary>
    public static void ScrollToBottom(this ScrollRect scrollRect)
    {
        // Normalized y of 0 is the bottom edge.
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }
}
