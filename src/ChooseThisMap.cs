/*
 * Shows one map directory in the map chooser, with its name and a highlight sprite. Clicking
 * clears the highlight on every MapOption-tagged object and highlights this one. It then asks the
 * map importer to select the map and, on success, updates coop mode, the map preview and the
 * multiplayer settings.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class ChooseThisMap : MonoBehaviour
{
    public Text text;
    public Image image;
    string str;
    public MapStorage mapStorage;
    public Sprite spriteSelected;
    Sprite spriteInitial;

    General general;

    public void Init(MapStorage mapStorage)
    {
        this.mapStorage=mapStorage;

        GameObject manager=GameObject.Find("Manager");
        this.general=manager.GetComponent<General>();

        // The prefab sprite is saved before any highlighting so that MarkNotSelected can restore
        // it.
        this.spriteInitial=this.image.sprite;
        

        if(mapStorage!=null)
        {
            // For example, a folder named dark_forest is shown as DARK FOREST.
            text.text=mapStorage.directoryInfo.Name.Replace("_"," ").ToUpper();
            // Matches on the full directory path, not on the MapStorage instance.
            if(general.mapImporter.selectedMapStorage.directoryInfo.FullName==mapStorage.directoryInfo.FullName)
            {
                this.MarkSelected();
            }
        }
        else
        {
            text.text="-";
            Debug.LogError("Mapdirectory null");
        }
    }

    public void Click()
    {
        List<GameObject> mapOptions = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapOption"));
        foreach(GameObject mapOption in mapOptions)
        {
            ChooseThisMap chooseThisMap=mapOption.GetComponent<ChooseThisMap>();
            if(chooseThisMap)
            {
                chooseThisMap.MarkNotSelected();   
            }
        }

        // The highlight is set before SelectMap, so it stays even when SelectMap returns 0 or
        // less.
        MarkSelected();
        int success=general.mapImporter.SelectMap(mapStorage);
        if(success>0)
        {
            // Coop mode follows the newly selected map: 1 for a coop map, 0 otherwise.
            if(general.mapImporter.SelectedMapIsCoopMap()>0)
            {
                general.SetCoopMode(1,1);   
            }
            else
            {
                general.SetCoopMode(0,1);   
            }
            general.manageUI.ShowMapPreview(general.mapImporter.chooseMapMapPrevieParent);
            general.net.SendNewSettingsInMultiplayerIfNeeded(0);
        }
        
    }

    public void MarkNotSelected()
    {
        this.image.sprite = spriteInitial;
    }

    void MarkSelected()
    {
        this.image.sprite = spriteSelected;
    }
}
