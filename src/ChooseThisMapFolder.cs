/*
 * Shows one map folder with its name, icon and tooltip, and highlights its background when it is
 * the importer's selected folder. Clicking selects the folder by its id cast to MapFolderID.
 */
using UnityEngine.UI;
using UnityEngine;

public class ChooseThisMapFolder : MonoBehaviour
{
    MapFolder mapFolder;
    public Text text;
    public Image iconImage;
    Image backImage;
    public ToolTipShower toolTipShower;
    public Sprite activeSprite;
    Sprite initialSprite;
    
    General general;

    public void Init(MapFolder mapFolder,General general)
    {
        this.mapFolder=mapFolder;
        this.general=general;

        text.text=mapFolder.name;
        iconImage.sprite=mapFolder.sprite;
        this.toolTipShower.tipText=mapFolder.description;

        this.backImage=GetComponent<Image>();
        initialSprite=iconImage.sprite;

        // This is a reference comparison, so only the same MapFolder instance counts as selected.
        if(general.mapImporter.selectedMapFolder==mapFolder)
        {
            this.backImage.sprite=this.activeSprite;
        }
    }

    public void Click()
    {
        general.mapImporter.SelectMapFolder((MapFolderID)mapFolder.id);
    }
}
