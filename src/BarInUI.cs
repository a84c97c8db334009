/*
 * Draws a value against its maximum by scaling barFront on x by value / valueMax, and hides the
 * whole bar through barBack when it is full or negative. The long and int overloads follow the
 * same steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarInUI : MonoBehaviour
{
    public RectTransform barBack;
    public RectTransform barFront;
    public Text text;
    public Image frontImage;

    /// <summary>
    /// At or above valueMax the bar hides and returns before the text is updated. With
    /// dontHideWhenFull set, the value is clamped to valueMax and the bar stays visible at full
    /// width.
    /// </summary>
    public void UpdateBar(long value, long valueMax, int dontHideWhenFull = 0, int showValue = 1) // For stats
    {
        if (barBack == null)
        {
            return;
        }
        if (value >= valueMax)
        {
            if (dontHideWhenFull <= 0)
            {
                barBack.gameObject.SetActive(false);
                return;
            }
            else
            {
                value = valueMax;
            }
        }
        // A value of 30 against 120 scales the front to 0.25; negative values hide the bar.
        if (value <= valueMax)
        {
            if (value >= 0 && !float.IsNaN(value) && !float.IsNaN(valueMax))
            {
                barBack.gameObject.SetActive(true);
                barFront.transform.localScale = new Vector3(1f * value / valueMax, barFront.transform.localScale.y, barFront.transform.localScale.z);
            }
            else
            {
                barBack.gameObject.SetActive(false);
            }
        }
        // The text shows the clamped value, such as 120 / 120 after a larger value was clamped.
        if (showValue > 0 && text != null)
        {
            text.text = value.ToString() + " / " + valueMax.ToString();
        }
    }

    /// <summary>
    /// Same steps as the long overload, for int stats.
    /// </summary>
    public void UpdateBar(int value, int valueMax, int dontHideWhenFull = 0, int showValue = 1) // For stats
    {
        if (barBack == null)
        {
            return;
        }
        if (value >= valueMax)
        {
            if (dontHideWhenFull <= 0)
            {
                barBack.gameObject.SetActive(false);
                return;
            }
            else
            {
                value = valueMax;
            }
        }
        if (value <= valueMax)
        {
            if (value >= 0 && !float.IsNaN(value) && !float.IsNaN(valueMax))
            {
                barBack.gameObject.SetActive(true);
                barFront.transform.localScale = new Vector3(1f * value / valueMax, barFront.transform.localScale.y, barFront.transform.localScale.z);
            }
            else
            {
                barBack.gameObject.SetActive(false);
            }
        }
        if (showValue > 0 && text != null)
        {
            text.text = value.ToString() + " / " + valueMax.ToString();
        }
    }

    public void SetColor(Color newColor)
    {
        frontImage.color = newColor;
    }
    public void Hide()
    {
        barBack.gameObject.SetActive(false);
    }
}
