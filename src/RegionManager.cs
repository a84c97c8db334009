/*
 * Keeps the list of online regions. Awake adds three fixed regions, plus a test region only inside
 * the editor, and UpdateWithLocalization later swaps each region's shown name for its localized
 * text.
 */
using System.Collections.Generic;
using UnityEngine;

public class RegionManager : MonoBehaviour
{
    public List<MPRegion> regions = new List<MPRegion>();

    private LocalizationManager localizationManager;

    private void Awake()
    {
        localizationManager = GetComponent<LocalizationManager>();
        regions.Add(new MPRegion("europe", "Europe"));
        regions.Add(new MPRegion("southeast_asia", "Asia"));
        regions.Add(new MPRegion("us", "US-Mid"));
        if (Application.isEditor)
        {
            MPRegion mPRegion = new MPRegion("TESTREGION EDITOR ONLY", "TESTREGION");
            mPRegion.isTest = 1;
            regions.Add(mPRegion);
        }
    }

    public void UpdateWithLocalization()
    {
        foreach (MPRegion region in regions)
        {
            // Key is "regions_" plus technicalName. When it is missing, the name stays at
            // solraniaName.
            if (localizationManager.dictionary.ContainsKey("regions_" + region.technicalName))
            {
                region.name = localizationManager.dictionary["regions_" + region.technicalName];
            }
            else if (region.isTest <= 0)
            {
                // Only regions without isTest report a missing key, so the editor-only test region
                // keeps its name silently.
                Debug.LogError((object)("no localized name for: regions_" + region.technicalName));
            }
        }
    }
}
