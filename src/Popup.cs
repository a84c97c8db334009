/*
 * Places a popup at the mouse and closes it on Escape, or on a left or right click that lands
 * while none of its options reports hover.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup:MonoBehaviour{
    public Transform contentParent;
    public Text text;
    int titleHeight;
    int itemHeight;
    int totalHeight;
    int width;

public List<NumberOfCastsOption> numberOfCastsOptions=new List<NumberOfCastsOption>();
public List<ChooseTokenLevelOption> chooseTokenLevelOptions=new List<ChooseTokenLevelOption>();
int lifeTimeFrames;
int autoDestroyStarted;
int autoDestroyAfterFrames;
Rect fullRect;
    
    public void Init(string str, int itemCount){
        text.text=str;
        itemHeight=60;
        titleHeight=52;
        autoDestroyAfterFrames=60;
        width=180;//it should be really based on text height too, if text height is larger than width. but this works too
        // For example, 3 items give a height of 52+180 = 232.
        totalHeight=titleHeight+itemCount*itemHeight;
        float x=Mathf.Clamp(Input.mousePosition.x,width/2,Screen.width - width/2);
        // The clamps keep the whole box on screen: x stays half the width from each side, and y
        // stays at least totalHeight, since the box extends downward from y.
        float y=Mathf.Clamp(Input.mousePosition.y,totalHeight,Screen.height);
        transform.position=new Vector3(x,y,transform.position.z);
        fullRect=new Rect(x-width/2,y-totalHeight,width,totalHeight);
    }
    
    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape)){
            Destroy(gameObject);
        }
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)){
            int somethingHover=0;
            // Both option lists must be filled by the creator; with both lists empty, any click
            // closes the popup.
            foreach(NumberOfCastsOption n in numberOfCastsOptions){
                if(n.isHover>0){
                    somethingHover=1;
                    break;
                }   
            }
            foreach(ChooseTokenLevelOption c in chooseTokenLevelOptions){
                if(c.isHover>0){
                    somethingHover=1;
                    break;
                }               
            }
            if(somethingHover<=0){
                Destroy(gameObject);
            }            
        }
    }
}
