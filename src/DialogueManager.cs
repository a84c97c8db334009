/*
 * Runs a linear sequence of dialogue messages held in dialogueMessages, showing one at a time as a
 * prefab instance under dialogueMessagesParent. Init caches sibling components and must run before
 * Update, which reads mc. The Return key, or the shower's buttons, step through the list with
 * NextMessage and PreviousMessage, and both route through ShowMessage, which pauses the match.
 * Stepping past the last message clears the panel and unpauses. currentMessage is the shared
 * cursor: its position in the list decides what comes next.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueManager : MonoBehaviour
{
    public GameObject dialogueMessagePref;
    public Transform dialogueMessagesParent;
    public List<DialogueMessage> dialogueMessages = new List<DialogueMessage>();

    public DialogueMessage currentMessage;

    private General general;
    private ManageContent mc;
    private ManageMatch manageMatch;

    public void Init()
    {
        general = GetComponent<General>();
        mc = GetComponent<ManageContent>();
        manageMatch = GetComponent<ManageMatch>();

        ClearDialogue();
    }

    void Update()
    {
        // Input is ignored until the app has finished initializing.
        if (mc.appInitializationDone <= 0)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            NextMessage();
        }
    }

    public void NewLevel()
    {
        ClearDialogue();
    }

    public void ShowMessage(DialogueMessage dm)
    {
        // ClearDialogue also resets currentMessage to null, so it must come before the assignment
        // below.
        ClearDialogue();

        // When the editor skip flag is set, nothing is shown and the match is not paused, so
        // currentMessage stays null.
        if (general.skipMatchIntroAndDialogueInEditor <= 0)
        {
            manageMatch.Pause();

            dialogueMessagesParent.gameObject.SetActive(true);
            currentMessage = dm;
            DialogueMessageShower messageShower = Instantiate(dialogueMessagePref, dialogueMessagesParent).GetComponent<DialogueMessageShower>();
            Debug.LogError("Not impl");
        }
    }
    public void ClearDialogue()
    {
        currentMessage = null;
        foreach (Transform child in dialogueMessagesParent)
        {
            Destroy(child.gameObject);
        }

        dialogueMessagesParent.gameObject.SetActive(false);
    }

    public void NextMessage()
    {
        if (currentMessage != null)
        {
            // DialogueMessage is a class, so IndexOf matches by reference and finds only the first
            // occurrence of this exact object.
            int index = dialogueMessages.IndexOf(currentMessage);
            if (index > -1) //if its in the list
            {
                // Example: with three messages and the cursor at index 1, this shows index 2. At
                // index 2 it falls to the else branch, which closes the panel and unpauses the
                // match.
                if (index < dialogueMessages.Count - 1)
                {
                    ShowMessage(dialogueMessages[index + 1]);
                }
                else
                {
                    ClearDialogue();
                    manageMatch.UnPause();
                }
            }
            else
            {
                // A cursor that is no longer in the list restarts the dialogue at the first
                // message.
                if (dialogueMessages.Count > 0)
                {
                    ShowMessage(dialogueMessages[0]);
                }
            }
        }
        else
        {
            if (dialogueMessages.Count > 0)
            {
                ShowMessage(dialogueMessages[0]);
            }
            else
            {
                // With nothing to show, it still clears, so the panel stays hidden.
                ClearDialogue();
            }
        }
    }

    public void PreviousMessage()
    {
        if(PreviousMessageExists() > 0)
        {
            int index = dialogueMessages.IndexOf(currentMessage);
            // PreviousMessageExists guarantees the index is at least 1, so index - 1 is valid.
            ShowMessage(dialogueMessages[index - 1]);
        }
    }

    public int PreviousMessageExists()
    {
        if (currentMessage != null)
        {
            int index = dialogueMessages.IndexOf(currentMessage);
            // The check index > 0 excludes both the first message and -1, which means the message
            // is not in the list.
            if (index > 0 && dialogueMessages[index] != null)
            {
                return 1;
            }
        }
        return 0;
    }

    public int DialogueIsOngoing()
    {
        // Unity destroys objects at the end of the frame, so right after ClearDialogue this can
        // still return 1 within the same frame.
        if(dialogueMessagesParent.transform.childCount > 0)
        {
            return 1;
        }
        return 0;
    }
}

[System.Serializable] //does no show up in inspector without this flag
public class DialogueMessage
{
    public Speaker speaker;
    public string message;

    public DialogueMessage(Speaker speaker, string message)
    {
        // The warning appears only in the editor; a null speaker is still stored.
        if (Application.isEditor && speaker == null)
        {
            Debug.LogError("speaker null : " + message);
        }

        this.speaker = speaker;
        this.message = message;
    }
}
