/*
 * Resizes this RectTransform by the HUD canvas scaler's scale factor on every enable, always
 * starting from the size recorded on first enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleWithUI : MonoBehaviour  //attach at any sprite must be scaled with hud. that sprite should be created NOT from ui but as 100x100 pixel sprite from image and then "pivot" set to something else if anchoring needed
{
    private RectTransform rt;
    private ManageUI manageUI;
    private int hasBeenScaledWithUI = 0;
    private float originalWidth;
    private float originalHeight;

    void OnEnable()
    {
        rt = GetComponent<RectTransform>();

        manageUI = GameObject.Find("Manager").GetComponent<ManageUI>();

        // Because the size is recorded only once, re-enabling never compounds the scaling: 100x100
        // at factor 1.5 stays 150x150.
        if (hasBeenScaledWithUI <= 0)
		{
            hasBeenScaledWithUI = 1;
            originalWidth = rt.rect.width;
            originalHeight = rt.rect.height;
		}

        if (manageUI.canvasScaler != null)
        {
            float newWidth = originalWidth * manageUI.canvasScaler.scaleFactor;
            rt.sizeDelta = new Vector2(newWidth, originalHeight * manageUI.canvasScaler.scaleFactor);
        }
    }
}
