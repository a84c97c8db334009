/*
 * Shows one multiplayer region and applies it when selected. SelectThisRegion sets the region on
 * General and hides the region menu. It then returns to settings if the menu was opened from
 * there; otherwise it shows the lobby list and starts creating a game.
 */
using UnityEngine.UI;
using UnityEngine;

public class ChooseThisRegion : MonoBehaviour
{
    public Text text;
    public Image backImage;
    public Sprite activeSprite;
    Sprite initialSprite;
    MPRegion mPRegion;
    General general;
    ManageUI manageUI;

    public void Init(MPRegion mPRegion, General general)
    {
        this.mPRegion=mPRegion;
        this.general=general;
        this.manageUI=general.manageUI;

        this.initialSprite=this.backImage.sprite;
        
        
        // The display name is used when it is not empty; otherwise the technical name is shown.
        if(mPRegion!=null && mPRegion.name!=null && mPRegion.name!="")
        {
            text.text=mPRegion.name;
        }
        else
        {
            text.text=mPRegion.technicalName;
        }
        
    }

    public void SelectThisRegion()
    {
        general.SetRegion(mPRegion);

        if(manageUI.regionMenuWasEnteredFromSettings>0)
        {
            manageUI.regionMenu.SetActive(false);
            manageUI.ShowSettingsMenu();
        }
        else
        {
            manageUI.regionMenu.SetActive(false);
            manageUI.ShowLobbyList();
            general.solraniaServerbrowser.StartCreateGame();
        }
    }
    

    void MarkSelected()
    {
        this.backImage.sprite = activeSprite;
    }

    public void MarkNotSelected()
    {
        this.backImage.sprite = initialSprite;
    }
    
}
