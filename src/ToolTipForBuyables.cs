/*
 * Fills a tooltip panel for a buyable thing type. UpdateContentAndSize builds stat rows for the
 * public thingType under contentGroup, passing the token along, and then resizes the panel to fit
 * those rows. Awake collects the manager components, so it must run before any update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipForBuyables : MonoBehaviour
{
    General general;
    ManageContent manageContent;
    ManageHotkeys manageHotkeys;
    ManageStatsRows manageStatsRows;
    ManageUI manageUI;
    LocalizationManager localizationManager;

    public Text titleText;
    public GameObject contentGroup;
    public Text descriptionText;
    public ThingType thingType;

    public RectTransform toolTipRT;
    ResizeToFitVertChildren resizeToFitVertChildren;

    void Awake()
    {
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageContent = manager.GetComponent<ManageContent>();
        manageHotkeys = manager.GetComponent<ManageHotkeys>();
        manageStatsRows = manager.GetComponent<ManageStatsRows>();
        manageUI = manager.GetComponent<ManageUI>();
        localizationManager = manager.GetComponent<LocalizationManager>();

        toolTipRT = GetComponent<RectTransform>();
        resizeToFitVertChildren = GetComponent<ResizeToFitVertChildren>();
    }

    public void UpdateContentAndSize(Token token)
    {
        // With no thingType set, both the content and the size are left unchanged.
        if (thingType != null)
        {
            List<RectTransform> rts = manageStatsRows.ShowThingTypeStats(thingType, contentGroup.transform, titleText, 0, 1, 1, token);
            resizeToFitVertChildren.ResizeBasedOnContentList(rts, 10);
        }
    }
}
