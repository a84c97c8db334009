/*
 * Shows the intro panel of a match with the map title and victory conditions. Enabling it pauses a
 * match that has at most one human player and fills in the text. Dismissing it by click or Escape
 * unpauses, hides the panel and starts the opening camera move. The managers come from the scene
 * object named Manager in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroText : MonoBehaviour
{
    ManageMatch manageMatch;
    public Text mapTitle;
    public Text victoryConditionsText;

    General general;
    ManageChat manageChat;
    LocalizationManager localizationManager;
    TutorialManager tutorialManager;

    void Awake()
    {
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageChat = manager.GetComponent<ManageChat>();
        localizationManager = manager.GetComponent<LocalizationManager>();
        tutorialManager = manager.GetComponent<TutorialManager>();
        manageMatch = manager.GetComponent<ManageMatch>();
    }

    
    public void Click()
    {
        // UnPause runs even when OnEnable did not pause, as with two or more human players.
        manageMatch.UnPause();

        gameObject.SetActive(false);

        if (general.locallyControlledPlayer == null)
        {
            Debug2.LogError("Localycontrolledplayer null");
        }
        
        // The camera move runs only when some active non-observer player exists; otherwise only an
        // error is logged.
        if(general.FirstNonObserverActivePlayer() != null)
        {
            general.manageUI.cameraMoves.ZoomAndPanForGameStart();            
        }
        else
        {
            Debug2.LogError("Intro click: No active non-observer player exists");
        }

    }

    private void Update()
    {
        if (manageChat.IsTypingChat() <= 0 && (Input.GetKeyDown(KeyCode.Escape)))
        {
            // Sets ManageUI's escapeRePressDelay to 0.25 in the same frame that Escape closes this
            // panel.
            GameObject.Find("Manager").GetComponent<ManageUI>().escapeRePressDelay = .25f;
            Click();
        }
    }

    void OnEnable()
    {
        // Does nothing, neither pausing nor filling text, until General and its localization
        // manager are available.
        if (general == null || general.localizationManager == null) return;

        if (general.humanPlayersNr <= 1)
        {
            manageMatch.Pause();
        }

        RefreshText();
    }



    public void RefreshText()
    {
        if (general.mapImporter == null || general.mapImporter.selectedMapStorage == null) return;

        string t1 = "";
        // The title is the map folder name with underscores turned to spaces and upper-cased, so
        // "green_valley" gives "GREEN VALLEY".
        mapTitle.text = general.mapImporter.selectedMapStorage.directoryInfo.Name.Replace('_', ' ').ToUpper();

        if (t1 != "")
        {
            t1 += "\n\n";
        }

        List<string> nonStandardVictoryConditions = manageMatch.GetNonStandardVictoryConditionsStrings();
        // With no special conditions, the standard all-kings victory text is shown.
        if (nonStandardVictoryConditions.Count <= 0)
        {
            nonStandardVictoryConditions.Add(localizationManager.dictionary["victory_all_kings"]);
        }

        // Conditions are joined by the localized "or" on a line of its own: A, then the "or" line,
        // then B.
        for (int i = 0; i < nonStandardVictoryConditions.Count; i++)
        {
            t1 += nonStandardVictoryConditions[i];
            if (i < nonStandardVictoryConditions.Count - 1)
            {
                t1 += "\n" + localizationManager.dictionary["victory_or"] + "\n";
            }
        }

        victoryConditionsText.text = t1;
    }
}
