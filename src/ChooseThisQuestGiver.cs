/*
 * Shows one quest giver in the quest list in one of three states: dead, locked or normal. It also
 * has a selection marker and a background that changes when reputation is negative. Click opens
 * the quest giver only when it exists, is alive and is unlocked. RefreshSelection takes the
 * currently selected quest giver and updates the marker and background.
 */
using UnityEngine.UI;
using UnityEngine;

public class ChooseThisQuestGiver : MonoBehaviour
{
    public Image image; 
    public Text text; 
    public Text textShadow;
    public GameObject lockedObject;

    public GameObject deadObject;

    public Image backgroundImage;
    public GameObject selectedObject;
    Sprite initialBackgroundSprite;
    public Text deadText;
    public Text deadTextShadow;

    public Text reputationText;
    public Sprite backgroundNegRep;

    public QuestGiver questGiver;

    General general;

    public void Init(QuestGiver questGiver)
    {
        this.questGiver=questGiver;

        GameObject manager=GameObject.Find("Manager");
        this.general=manager.GetComponent<General>();

        this.initialBackgroundSprite=this.backgroundImage.sprite;
        
        if(questGiver!=null)
        {
            // Dead takes precedence over locked. In both of those states the portrait, name and
            // reputation are left as they are in the prefab.
            if(questGiver.dead>0)
            {
                deadObject.SetActive(true);

                // The dead label is the short name followed by the localized dead tag in brackets.
                deadText.text=questGiver.qGNames.shortName+" ("+general.localizationManager.dictionary["quests_questgiver_dead"]+")";
                deadTextShadow.text=deadText.text;
            }
            else
            {
                deadObject.SetActive(false);
                

                if(questGiver.locked>0)
                {
                    this.lockedObject.SetActive(true);
                }
                else
                {
                    this.lockedObject.SetActive(false);
                    deadObject.SetActive(false);
                    this.image.sprite=questGiver.questGiverType.sprite;
                    text.text=questGiver.qGNames.shortName;
                    this.reputationText.text=questGiver.playerReputation.ToString();
                }
            }
        }
        else
        {
            Debug.LogError("ChooseThisQuestGiver: Questgiver null");
            text.text="-";
        }
        
        // The shadow copies whatever text ended up as, including the "-" fallback.
        textShadow.text=text.text;
    }

    public void Click()
    {
        if(questGiver==null || questGiver.locked>0 || questGiver.dead>0){return;}

        general.questUI.ShowQuestGiver(questGiver);
    }

    public void RefreshSelection(QuestGiver selectedQuestGiver)
    {
        if(this.questGiver==selectedQuestGiver)
        {
            this.selectedObject.SetActive(true);
        }
        else
        {
            this.selectedObject.SetActive(false);
        }
        
        // Reputation 0 still uses the normal background; only values below zero switch to
        // backgroundNegRep.
        if(this.questGiver.playerReputation>=0)
        {
            this.backgroundImage.sprite=initialBackgroundSprite;
        }
        else
        {
            this.backgroundImage.sprite=backgroundNegRep;
        }
    }
    
}
