/*
 * Shows its visual object only while General's current view is the world view. Without Init,
 * general stays null and Refresh hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestGiverLocationBadge : MonoBehaviour{
    WorldCircle worldCircle;
    public GameObject visualObject;
    General general;
    public void Init(WorldCircle worldCircle){
        this.worldCircle=worldCircle;
        general=GameObject.Find("Manager").GetComponent<General>();
    }
    public void Refresh(){
        if(general && general.viewID==ViewID.world){
            visualObject.SetActive(true);
        }else{
            visualObject.SetActive(false);
        }
    }
}
