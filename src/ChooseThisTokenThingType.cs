/*
 * Shows one creature type on the token assigning screen, with a count of its tokens, a selection
 * marker and a tooltip. Update runs every frame. It recounts tokens and resyncs the marker with
 * tokenAssigningUI.selectedThingType. It then either disables the button and shows a hint, or
 * enables it and shows the buyable tooltip. Click shows this type's tokens for the selected player
 * and moves the marker here.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class ChooseThisTokenThingType : MonoBehaviour
{
    public Image image;
    public ThingType thingType;
    public RectTransform rectTransform;
    public GameObject tokensPanel;
    public Text tokensText;
    public GameObject selectedObject;


    Button button;
    General general;
    ManageUI manageUI;
    TokenAssigningUI tokenAssigningUI;

    public void Init(ThingType thingType)
    {
        this.thingType=thingType;

        GameObject manager=GameObject.Find("Manager");
        this.general=manager.GetComponent<General>();
        this.manageUI=manager.GetComponent<ManageUI>();
        this.tokenAssigningUI=manager.GetComponent<TokenAssigningUI>();

        button = GetComponent<Button>();

        // The fixed-size UI sprite is preferred, with the normal sprite as a fallback when none is
        // set.
        image.sprite=thingType.spriteSizeFixedForUI;
        if(image.sprite==null)
        {
            image.sprite=thingType.sprite;   
        }

        RefreshSelectedStatus();
    }

    public void Click()
    {
        if(tokenAssigningUI!=null && thingType!=null && general!=null)
        {
            tokenAssigningUI.ShowOneThingTypeTokens(tokenAssigningUI.selectedPlayer,thingType);
            if(general.loadSounds>0)
            {
                general.manageSound.PlayCreatureResponse(thingType,thingType.thingSoundSet.selected);
            }

            // Every object tagged ChooseThingTypeForTokens is cleared first, so only this one
            // stays marked.
            List<GameObject> tokenOptions = new List<GameObject>(GameObject.FindGameObjectsWithTag("ChooseThingTypeForTokens"));

            foreach(GameObject tokenOption in tokenOptions)
            {
                ChooseThisTokenThingType chooseThisTokenThingType=tokenOption.GetComponent<ChooseThisTokenThingType>();
                chooseThisTokenThingType.selectedObject.SetActive(false);
            }
            this.selectedObject.SetActive(true);
        }
    }

    void Update()
    {
        if(manageUI==null || thingType==null){return;}

        // The badge counts non-null tokens on the type itself plus those on each of its abilities.
        // For example, 1 on the type and 2 on an ability shows 3, and a total of 0 hides the
        // panel.
        int tokenCount=thingType.tokenList.CountNonNulls();
        foreach(Ability ability in thingType.abilities)
        {
            tokenCount+=ability.tokenList.CountNonNulls();
        }
        
        if(tokenCount>0)
        {
            this.tokensPanel.SetActive(true);
            this.tokensText.text=tokenCount.ToString();
        }
        else
        {
            this.tokensPanel.SetActive(false);
        }

        // The hover rect is centred on the transform position. At (400,300) with size 80x60 it
        // spans x 360 to 440 and y 270 to 330, and it is tested against the mouse position.
        Rect rect=new Rect(this.transform.position.x-0.5f*rectTransform.rect.width,this.transform.position.y-0.5f*rectTransform.rect.height,rectTransform.rect.width,rectTransform.rect.height);

        // Resyncing every frame keeps the marker correct when the selection changes elsewhere.
        RefreshSelectedStatus();
        
        // If no token has been equipped yet, the selected player is locally controlled and has no
        // single player win, the button is disabled. Hovering then shows the equip-a-token hint
        // instead of the buyable tooltip.
        if(general.tokenAssigningUI.hasEquippedAnyTokens<=0 && general.tokenAssigningUI.selectedPlayer!=null && general.tokenAssigningUI.selectedPlayer.isLocallyControlledPlayer>0 && general.manageProgressSaving.HasWonAnySinglePlayerGames()<=0)
        {
            this.button.interactable=false;    
            string s=general.localizationManager.dictionary["menus_tip_equip_one_token_before"];
                
            if(rect.Contains(Input.mousePosition))
            {
                manageUI.ShowToolTip(this.transform.position.x-0.5f*rectTransform.rect.width,this.transform.position.y-0.5f*rectTransform.rect.height, s, 0);
            }
        }
        else
        {
            this.button.interactable=true;  
            if(rect.Contains(Input.mousePosition) && manageUI.battleUITemporarilyHidden<=0)
            {
                manageUI.ShowToolTipForBuyables(this.transform.position.x-0.5f*rectTransform.rect.width,this.transform.position.y-0.5f*rectTransform.rect.height,thingType,null);
            }
        }
    }

    void RefreshSelectedStatus()
    {
        if(general.tokenAssigningUI.selectedThingType==this.thingType)
        {
            selectedObject.SetActive(true);
        }
        else
        {
            selectedObject.SetActive(false);
        }

    }
    
}
