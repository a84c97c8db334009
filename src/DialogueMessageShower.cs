/*
 * Displays one dialogue message. Init fills the portrait, text and name, then finds the "Manager"
 * object to decide whether the back button shows. The button handlers forward to DialogueManager,
 * so Init must run first to set the references they use.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueMessageShower : MonoBehaviour
{
    public Image image;
    public Text text;
    public Text personNameText;
    public GameObject previousMessageButton;

    private General general;
    private DialogueManager dialogueManager;

    public void Init(Sprite sprite, string personName, string str)
    {
        if (sprite != null)
        {
            image.sprite = sprite;
        }
        else
        {
            // A null sprite hides the portrait instead of showing an empty image.
            image.gameObject.SetActive(false);
        }

        text.text = str;
        personNameText.text = personName;

        GameObject managerx = GameObject.Find("Manager");
        general = managerx.GetComponent<General>();
        dialogueManager = managerx.GetComponent<DialogueManager>();
        if(dialogueManager.PreviousMessageExists() <= 0)
        {
            previousMessageButton.SetActive(false);
        }
    }

    public void Click()
    {
        dialogueManager.NextMessage();
    }

    public void SkipDialogue()
    {
        dialogueManager.ClearDialogue();
        // Skipping ends the whole sequence at once, so the match is unpaused here rather than by
        // NextMessage.
        general.manageMatch.UnPause();
    }

    public void PreviousMessage()
    {
        dialogueManager.PreviousMessage();
    }
}
