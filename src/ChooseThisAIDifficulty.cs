/*
 * Renders one selectable AI difficulty button. Init fills its label, lock overlay, tooltip and
 * win/loss counts from the given level, and highlights it if it is the selected difficulty. After
 * Init, LateUpdate keeps the button's interactability in step with ManageUI. Click sets the
 * difficulty unless it is locked, and RefreshSelection swaps the background between the selected
 * sprite and the one the button started with.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseThisAIDifficulty : MonoBehaviour
{
    public Text text;
    public Text textShadow;
    private AIDifficultyLevel aIDifficultyLevel;

    public GameObject lockedObject;

    public GameObject victoryCountsObject;
    public Text victoryCountsText;

    public ToolTipShower toolTipShower;

    public Image backImage;
    public Sprite selectedSprite;
    private Sprite initialSprite;

    public Button button;

    private General general;

    private int initDone;

    public void Init(AIDifficultyLevel aIDifficultyLevel, General general)
    {
        this.aIDifficultyLevel = aIDifficultyLevel;
        this.general = general;

        text.text = aIDifficultyLevel.name;
        textShadow.text = text.text;

        // The lock overlay and unlock-hint tooltip show only when the level is locked and ManageUI
        // reports the button as interactable. Otherwise the plain description becomes the tooltip
        // and the overlay is hidden.
        if(aIDifficultyLevel.unLockable.locked > 0
            && general.manageUI.GetInteractabilityOfButton(1, 1) > 0)
        {
            lockedObject.SetActive(true);
            string toolTipText = aIDifficultyLevel.unLockable.unLockDescription;
            string countText = general.manageUI.GetVictoryCountTextShort(aIDifficultyLevel.victoryCounts);
            if(countText != "")
            {
                toolTipText += "\n" + countText;
            }
            toolTipShower.tipText = toolTipText;
        }
        else
        {
            toolTipShower.tipText = aIDifficultyLevel.description;
            lockedObject.SetActive(false);
        }

       // The count badge appears once there is at least one win or loss.
       if(aIDifficultyLevel.victoryCounts.wins > 0 || aIDifficultyLevel.victoryCounts.losses > 0)
        {
            victoryCountsObject.SetActive(true);
            victoryCountsText.text = general.manageUI.GetVictoryCountTextShort(aIDifficultyLevel.victoryCounts);
        }
        else
        {
            victoryCountsObject.SetActive(false);
        }

        // The original sprite is saved before RefreshSelection may replace it, so deselecting can
        // restore it.
        initialSprite = backImage.sprite;
        RefreshSelection();

        initDone = 1;
    }

    private void LateUpdate()
    {
        // Does nothing until Init has supplied general.
        if(initDone <= 0)
        {
            return;
        }
        if(general.manageUI.GetInteractabilityOfButton(1, 1) > 0)
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }
    }

    public void Click()
    {
        if(aIDifficultyLevel.unLockable.locked > 0)
        {
            return;
        }

        general.manageUI.SetAiDifficultyAndSendToServerIfApplicable(aIDifficultyLevel);
    }

    public void RefreshSelection()
    {
        // Compares by reference with the difficulty stored in General.
        if (general.selectedAIDifficulty == aIDifficultyLevel)
        {
            backImage.sprite = selectedSprite;
        }
        else
        {
            backImage.sprite = initialSprite;
        }
    }
}
