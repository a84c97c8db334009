/*
 * Shows one monster hunt option with a portrait, lock overlay, victory badge and tooltip, and
 * makes it the current hunt when clicked. Selection is shared through
 * general.selectedMonsterHuntType. Init reads it to show the marker. Click clears the marker on
 * every MonsterOption-tagged object, marks itself and sets the hunt.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class ChooseThisMonsterHunt : MonoBehaviour
{
    public Image portrait; 
    MonsterHuntType monsterHuntType;

    public GameObject lockedObject;
    public GameObject selectedObject;
    public GameObject victoryCountObject;
    public Text victoryCountText;
    public ToolTipShower toolTipShower;

    General general;
    ManageUI manageUI;
    LocalizationManager localizationManager;

    public void Init(MonsterHuntType monsterHuntType,General general)
    {
        this.general=general;
        this.monsterHuntType=monsterHuntType;
        this.manageUI=general.manageUI;
        this.localizationManager=general.localizationManager;

        QuestGiverType questGiverType=monsterHuntType.questGiverType;

        // A locked hunt shows its unlock description as the tooltip instead of its name.
        if(monsterHuntType.unLockable.locked>0)
        {
            this.lockedObject.SetActive(true);
            toolTipShower.tipText=monsterHuntType.unLockable.unLockDescription;
        }
        else
        {
            // The tooltip is the name, then the description and the victory summary, each on a new
            // line when present. With an empty description and no games played, it is just the
            // name.
            QGNames names = questGiverType.qGNames[monsterHuntType.qgNameIndex];
            string str=names.name;
            if(names.description!="")
            {
                str=str+"\n"+names.description;
            }
            if(monsterHuntType.victoryCounts.wins>0 || monsterHuntType.victoryCounts.losses>0)
            {
                str=str+"\n"+ manageUI.GetVictoryCountDescription(monsterHuntType.victoryCounts);
            }
            toolTipShower.tipText=str;
            this.lockedObject.SetActive(false);
        }
        // The short victory badge is shown whenever any win or loss is recorded, whether the hunt
        // is locked or not.
        if(monsterHuntType.victoryCounts.wins>0 || monsterHuntType.victoryCounts.losses>0)
        {
            victoryCountObject.SetActive(true);
            victoryCountText.text=manageUI.GetVictoryCountTextShort(monsterHuntType.victoryCounts);
        }
        else
        {
            victoryCountObject.SetActive(false);
        }
        
        
        this.portrait.sprite=monsterHuntType.questGiverType.sprite;
        

        if(monsterHuntType==general.selectedMonsterHuntType)
        {
            MarkSelected();
        }
        else
        {
            MarkNotSelected();
        }
    }

    public void Click()
    {
        if(monsterHuntType==null)
        {
            return;
        }
        // A locked hunt only shows a toast at the mouse and keeps the current selection.
        if(monsterHuntType.unLockable.locked>0)
        {
            manageUI.ShowToast(monsterHuntType.unLockable.unLockDescription,Input.mousePosition);
            return;
        }

        // Every option is deselected first, so at most one tagged option shows the marker.
        List<GameObject> monsterOptions = new List<GameObject>(GameObject.FindGameObjectsWithTag("MonsterOption"));
        foreach(GameObject monsterOption in monsterOptions)
        {
            ChooseThisMonsterHunt chooseThisMonsterType=monsterOption.GetComponent<ChooseThisMonsterHunt>();
            chooseThisMonsterType.MarkNotSelected();
        }
        MarkSelected();
        general.SetMonsterHuntTo(monsterHuntType);
        
        // The confirm sound comes from the quest giver type's thing sound set.
        if(general.loadSounds>0)
        {
            general.manageSound.PlaySoundOnScreenRandom(monsterHuntType.questGiverType.thingType.thingSoundSet.confirm);
        }
    }
    
    void MarkSelected()
    {
        this.selectedObject.SetActive(true);
    }

    void MarkNotSelected()
    {
        this.selectedObject.SetActive(false);
    }
}
