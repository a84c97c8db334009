using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;

#if UNITY_2018_4_OR_NEWER
using UnityEngine.Networking;
#endif
using System.Net.Sockets;

public class ManageProgressSaving : MonoBehaviour
{
    string progressFilePath;
    General general;

    LocalizationManager localizationManager;
    ManageUI manageUI;
    ManageContent manageContent;
  

    public int unlockedNewRacesSinceLastGameStart = 0;
    public int unlockedNewMonsterHuntSinceLastGameStart = 0;
    
    private void OnEnable()
    {
        general = GetComponent<General>();
        manageUI = GetComponent<ManageUI>();
        localizationManager = GetComponent<LocalizationManager>();
        manageContent = GetComponent<ManageContent>();

        string cloudFolderName = "cloud";

        if (!Directory.Exists(Application.persistentDataPath + "/" + cloudFolderName))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + cloudFolderName);
        }
        if (!Directory.Exists(Application.persistentDataPath + "/" + cloudFolderName))
        {
            Debug2.LogError("Failed to create directory at: " + Application.persistentDataPath + " / " + cloudFolderName);
            progressFilePath = Application.persistentDataPath + "/progress.dat";
        }
        else
        {
            progressFilePath = Application.persistentDataPath + "/cloud/progress.dat";
        }    
        
    }
    
    public void SaveProgressToFile(SavedProgress s, int showToast)
    {
        try
        {
            string savedRaceJson = JsonUtility.ToJson(s, true);

            StreamWriter writer = new StreamWriter(progressFilePath, false);
            writer.Write(savedRaceJson);
            writer.Close();
        }
        catch (IOException)
        {
            Debug.LogError("saveprogresstofile: IO exception");
        }

        
        LogSavedProgress(s);
        if (showToast>0)
        {
            manageUI.ShowToast(localizationManager.dictionary["other_progress_saved"], Vector3.zero);
        }
    }
    public SavedProgress LoadProgressFromFile()
    {
        if (!File.Exists(progressFilePath))
        {
            Debug.Log("Progress file does not exist at:" + progressFilePath);
            return null;
        }

        StreamReader reader = new StreamReader(progressFilePath);
        if (reader == null)
        {
            Debug.LogError("LoadProgress: streamreader null");
            return null;
        }

        string fileString = "" + reader.ReadToEnd();
        reader.Close();


        try
        {
            SavedProgress s = JsonUtility.FromJson<SavedProgress>(fileString);

            if (s == null)
            {
                Debug2.LogError("Saved progress is null after creating from json");
                return s;
            }
            LogSavedProgress(s);

            return s;
        }
        catch (Exception)
        {
            Debug2.LogError("Loadprogressfromfile: try failed");
        }

        return null;

    }
    void LogSavedProgress(SavedProgress s)
    {
        if(Application.isEditor)
        {
        }
    }
    public void ClearAllProgress()
    {
        Debug.Log("All progress deleted");

        if (File.Exists(progressFilePath))
        {
            File.Delete(progressFilePath);
        }
    }
   
    public int GetTotalVictoryCount()
    {
        if (manageContent.gameModes.Count <= 0)
        {
            Debug2.LogError("Trying to GetTotalVictoryCount but managecontent.gamemodes.count <= 0");
            return 0;
        }

        int i = 0;
        foreach (GameMode gm in manageContent.gameModes)
        {
            i += gm.victoryCounts.wins;
        }
        return i;
    }
    public int HasWonOrLostAtLeastOnceAnyGameMode()
    {
        if (manageContent.gameModes.Count <= 0)
        {
            Debug2.LogError("Trying to GetTotalVictoryCount but managecontent.gamemodes.count <= 0");
            return 0;
        }

        

        foreach (GameMode gm in manageContent.gameModes)
        {
            if (gm.victoryCounts.wins > 0 || gm.victoryCounts.losses > 0)
            {
                return 1;
            }
        }
        return 0;
    }
    public void AddVictoryCounts()
    {
        general.locallySelectedRace.victoryCounts.wins += 1;
        general.gameMode.victoryCounts.wins += 1;
        general.selectedAIDifficulty.victoryCounts.wins += 1;
        if (general.gameMode.hasOverWorld > 0)
        {
            if (general.selectedMonsterHuntType != null)
            {                
                general.selectedMonsterHuntType.victoryCounts.wins += 1;
            }
        }
        general.SaveUnlockedStatusesAndProgress(0);
    }
    public void AddLossCounts()
    {
        general.locallySelectedRace.victoryCounts.losses += 1;
        general.gameMode.victoryCounts.losses += 1;
        general.selectedAIDifficulty.victoryCounts.losses += 1;
        if (general.gameMode.hasOverWorld > 0)
        {
            if (general.selectedMonsterHuntType != null)
            {
                general.selectedMonsterHuntType.victoryCounts.losses += 1;
            }
        }
        general.SaveUnlockedStatusesAndProgress(0);
    }
    public int HasWonAnySinglePlayerGames()
    {
        foreach (MonsterHuntType monsterHuntType in manageContent.monsterHuntTypes)
        {
            if (monsterHuntType != null)
            {
                if (monsterHuntType.victoryCounts != null)
                {
                    if (monsterHuntType.victoryCounts.wins > 0)
                    {
                        return 1;
                    }
                }
            }
        }
        return 0;
    }
}
