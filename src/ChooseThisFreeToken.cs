/*
 * Shows one free token as a clickable card by drawing it through the shared token slot UI, and
 * passes clicks on to that slot. Click uses the slot that Init builds, so Init must have succeeded
 * first.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class ChooseThisFreeToken : MonoBehaviour
{
    public TokenAndPool tokenAndPool;
    public GameObject tokenListContent;

    public Text epicNameText; 
    public Text nameText; 

    TokenList tempTokenList;
    General general;
    TokenAssigningUI tokenAssigningUI;
    private TokenUISlot tokenUISlot;

    public void Init(TokenAndPool tokenAndPool,General general)
    {
        this.tokenAndPool=tokenAndPool;
        this.general=general;
        this.tokenAssigningUI=general.tokenAssigningUI;
        // A missing token or pool destroys the card before any slot is built.
        if(tokenAndPool==null || tokenAndPool.token==null || tokenAndPool.tokenPool==null){Destroy(this.gameObject);return;}


        // A one-entry temporary list lets ShowTokenList draw a single slot. Only the first
        // returned slot is kept, and it is bound to the real token and pool.
        tempTokenList=new TokenList("chooseThisFreeToken",1,general,TokenCategory.any);
        tempTokenList.AddToken(tokenAndPool.token,1);


        List<TokenUISlot> uiSlots = tokenAssigningUI.ShowTokenList(tempTokenList,tokenAssigningUI.tokenUISlotPrefab,tokenListContent.transform,TokenUISlotCategory.freeToken);
        this.tokenUISlot=uiSlots[0];
        this.tokenUISlot.tokenAndPool=this.tokenAndPool;
        this.tokenUISlot.popBiggerOnHover=0;

        // Recruit tokens show their plain name in the large text and leave the second line blank.
        if(tokenAndPool.token.tokenType.tokenCategory==TokenCategory.recruit)
        {
            epicNameText.text=tokenAndPool.token.tokenType.GetName();
            nameText.text="";
        }
        else
        {
            epicNameText.text=tokenAndPool.token.tokenType.GetEpicName();
            nameText.text=tokenAndPool.token.tokenType.GetName();
        }
    }

    public void Click()
    {
        tokenUISlot.LeftClick();
    }
}
