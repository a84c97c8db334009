/*
 * TutorialTip holds one battle tip's text and its int flags, where values above 0 count as set;
 * TutorialManager reads and writes these flags. TutorialTipUIItem is the on-screen entry for one
 * tip. Hiding it sets the tip's hidden flag, so later list rebuilds leave that tip out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTip 
{
    public int id;
    public string text;
    public int canBeShown;
    public int completed;
    public int hidden;

    public TutorialTip(int id, string text)
    {
        this.id = id;
        this.text = text;
    }

    /// <summary>
    /// After a reset, the tip stays off screen until ActivateTip makes it showable again.
    /// </summary>
    public void Reset()
    {
        canBeShown = 0;
        completed = 0;
        hidden = 0;
    }
}

public class TutorialTipUIItem : MonoBehaviour
{
    public Text text;
    public TutorialTip tutorialTip;
    General general;

    public void Init(TutorialTip tutorialTip)
    {
        this.tutorialTip = tutorialTip;
        text.text = tutorialTip.text;
        GameObject managerGO;
        managerGO = GameObject.Find("Manager");
        general = managerGO.GetComponent<General>();
    }

    public void Hide()
    {
        tutorialTip.hidden = 1;
        Destroy(gameObject);
    }

    public void HideEntireTutorial() //Hides by button in popuptip
    {
        general.tutorialManager.DisableTutorial();
    }
}
