/*
 * Draws a miniature of the map that the map importer currently holds. It sets a terrain image and
 * places mine, thing and start-location markers on a 21-cell grid inside thingsRectangle. Init
 * must run first, because it finds General on the Manager object. Each Refresh then destroys the
 * old markers and rebuilds them from the current map data, so it can be called again whenever the
 * selected map changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapPreview : MonoBehaviour
{
    public List<Sprite> terrainSprites = new List<Sprite>();
    public RectTransform thingsRectangle;
    public Image terrainImage;
    public GameObject minePreviewPref;
    public GameObject thingPreviewPref;
    public GameObject startLocationPreviewPref;
    public float miniOffX;
    public float miniOffY;
    General general;
    MapData map;

    public void Init()
    {
        var manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        Refresh();
    }

    public void Refresh()
    {
        map = general.mapImporter.currentMapData;

        // Old markers are removed before the null check, so a missing map leaves an empty preview.
        foreach (Transform child in thingsRectangle)
        {
            Destroy(child.gameObject);
        }

        if (map == null)
        {
            Debug.LogError("Mapdata null");
            return;
        }

        // A terrainID past the end of the sprite list is logged, and the previous terrain sprite
        // stays shown. The Clamp below also maps negative ids to the first sprite.
        if (map.terrainID > terrainSprites.Count - 1)
        {
            Debug.LogError("Map terraintype out of range: " + map.terrainID + " count: " + terrainSprites.Count);
        }
        else
        {
            terrainImage.sprite = terrainSprites[Mathf.Clamp(map.terrainID,0,terrainSprites.Count - 1)];
        }
       

        // The preview assumes a 21x21 grid. The marker prefabs also divide their scale by 21, so
        // the two must change together.
        int gridNr = 21;
        // Example: a rectangle 420 units wide gives cells 20 units across.
        float gridSize = thingsRectangle.rect.width / gridNr;
        // Both offsets are derived from the width, so the rectangle is treated as square. With
        // width 420 and zero mini offsets, gridX 10 lands at -210 + 10 * 20 = -10, just left of
        // centre.
        float rectOffX = (thingsRectangle.rect.width / 2) + miniOffX;
        float rectOffY = (thingsRectangle.rect.width / 2) + miniOffY;

        foreach (MineMD mineMD in map.mineMDs)
        {
            // Out-of-range mine type ids are clamped to the first or last mine type rather than
            // skipped.
            MineType mt = general.manageContent.mineTypes[Mathf.Clamp(mineMD.mineTypeID, 0, general.manageContent.mineTypes.Count - 1)];

            if (mt != null)
            {
                Vector2 pos = new Vector2(-rectOffX + (mineMD.gridX * gridSize), -rectOffY + (mineMD.gridY * gridSize));

                GameObject g = Instantiate(minePreviewPref, pos, Quaternion.identity, thingsRectangle);
                // The position is set again as localPosition because Instantiate treats pos as a
                // world position, even with a parent.
                g.transform.localPosition = pos;
                MinePreview mp = g.GetComponent<MinePreview>();
                mp.Init(mt,gridSize);
            }
        }

        foreach (ThingMD thingMD in map.thingMDs)
        {
            ThingType tt = general.manageContent.thingTypes[Mathf.Clamp(thingMD.thingTypeID, 0, general.manageContent.thingTypes.Count - 1)];
            if (tt != null)
            {
                Vector2 pos = new Vector2(-rectOffX + (thingMD.gridX * gridSize), -rectOffY + (thingMD.gridY * gridSize));

                GameObject g = Instantiate(thingPreviewPref, pos, Quaternion.identity, thingsRectangle);
                g.transform.localPosition = pos;
                ThingPreview tp = g.GetComponent<ThingPreview>();
                tp.Init(tt,gridSize);
            }
        }

        // Start locations need no type lookup, so every entry gets a marker.
        foreach (var startLocationMD in map.startLocationMDs)
        {
            Vector2 pos = new Vector2(-rectOffX + (startLocationMD.gridX * gridSize), -rectOffY + (startLocationMD.gridY * gridSize));

            GameObject g = Instantiate(startLocationPreviewPref, pos, Quaternion.identity, thingsRectangle);
            g.transform.localPosition = pos;
            StartLocationPreview sp = g.GetComponent<StartLocationPreview>();
            sp.Init(gridSize);
        }
    }
}
