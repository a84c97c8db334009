using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;


public class ManageAnalytics : MonoBehaviour
{   
    private General general;
    private ManageMatch manageMatch;
    private ManageContent manageContent;
    private Net net;
    private string deviceId;
    private int onEnableDone;


    private void Awake()
    {
        general = GetComponent<General>();
        manageMatch = GetComponent<ManageMatch>();
        manageContent = GetComponent<ManageContent>();
        net = GetComponent<Net>();
        deviceId = SystemInfo.deviceUniqueIdentifier;

        #if UNITY_ANALYTICS
        Analytics.SetUserId(deviceId);
        #endif

        onEnableDone = 1;
    }


    private void Start()
    {
        StartApplication();
    }


    private void StartApplication()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("applicationStart", new Dictionary<string, object>
        {
            { "user id", deviceId }
        });
        ShowErrorsFromResultIfAny(result, "StartApplication");
        #endif
    }


    public void FindOpponentStart()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("FindOpponentStart", new Dictionary<string, object>
        {
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "FindOpponentStart");
        #endif
    }


    public void LobbyCreateTry()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("LobbyCreateTry", new Dictionary<string, object>
        {
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LobbyCreateTry");        
        #endif
    }


    public void LobbyCreateSuccess()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("LobbyCreateSuccess", new Dictionary<string, object>
        {
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LobbyCreateSuccess");        
        #endif
    }


    public void LobbyJoinTry()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("LobbyJoinTry", new Dictionary<string, object>
        {
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LobbyJoinTry");                
        #endif
    }


    public void LobbyJoinSuccess()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("LobbyJoinSuccess", new Dictionary<string, object>
        {
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LobbyJoinSuccess");        
        #endif
    }


    public void LobbyLeave()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("LobbyLeaveOnPlayersIntent", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "mapSize", general.selectedMapSize.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "lastAiNumber", general.numberOfAIPlayers },
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LobbyLeave");        
        #endif
    }


    public void GameStart()
    {
        if(general.isMP > 0 && net.playerNets.Count > 0 && net.LocalPlayerHasHostRightsOrIsServer() <= 0)
            return;
        
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("levelStart", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "leader", general.locallySelectedRace.id },
            { "mapSize", general.selectedMapSize.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "lastAiNumber", general.numberOfAIPlayers },
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LevelStart");
        #endif
    }


    public void LevelEndMetaStats()
    {
        if(general.isMP > 0 && net.playerNets.Count > 0 && net.LocalPlayerHasHostRightsOrIsServer() <= 0)
            return;
        
        int highestPlayerPopulationPeak = 0;

        foreach(Player player in general.players)
        {
            if(player.isHumanPlayer > 0)
            {
                if(player.populationPeak > highestPlayerPopulationPeak)
                    highestPlayerPopulationPeak = player.populationPeak;
            }
        }

        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("LevelEndMetaStats", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "mapSize", general.selectedMapSize.id },
            { "worldPopulationPeak", manageMatch.worldPopulationPeak },
            { "playerPopulationPeak", highestPlayerPopulationPeak },
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LevelEndMetaStats");        
        #endif
    }


    public void LevelLost()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("levelLost", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "leader", general.locallySelectedRace.id },
            { "mapSize", general.selectedMapSize.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "user id", deviceId },
            { "levelDuration", manageMatch.levelDuration / 1000 },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LevelLost");
        #endif
    }


    public void LevelWon()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("levelWon", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "leader", general.locallySelectedRace.id },
            { "mapSize", general.selectedMapSize.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "user id", deviceId },
            { "levelDuration", manageMatch.levelDuration / 1000 },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LevelWon");
        #endif
    }


    public void LevelQuitted()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("levelQuitted", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "mapSize", general.selectedMapSize.id },
            { "levelDuration", manageMatch.levelDuration / 1000 },
            { "NaBelow100", net.timeSpentWithNABelow100 },
            { "NaOver100", net.timeSpentWithNAOver100 },
            { "NaOver200", net.timeSpentWithNAOver200 },
            { "NaOver300", net.timeSpentWithNAOver300 },
            { "NaOver500", net.timeSpentWithNAOver500 }
        });
        ShowErrorsFromResultIfAny(result, "LevelQuitted");
        #endif
    }


    public void LevelSaved()
    {
        if(general.isMP > 0 && net.playerNets.Count > 0 && net.LocalPlayerHasHostRightsOrIsServer() <= 0)
            return;
        
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("levelSaved", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "leader", general.locallySelectedRace.id },
            { "mapSize", general.selectedMapSize.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "user id", deviceId },
            { "levelDuration", manageMatch.levelDuration / 1000 },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LevelSaved");
        #endif
    }


    public void LevelLoaded()
    {
        if(general.isMP > 0 && net.playerNets.Count > 0 && net.LocalPlayerHasHostRightsOrIsServer() <= 0)
            return;
        
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("levelLoaded", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "leader", general.locallySelectedRace.id },
            { "mapSize", general.selectedMapSize.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "user id", deviceId },
            { "levelDuration", manageMatch.levelDuration / 1000 },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "LevelLoaded");
        #endif
    }


    private void OnApplicationQuit()
    {
        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent("applicationQuit", new Dictionary<string, object>
        {
            { "humansNr", general.humanPlayersNr },
            { "gamemode", general.gameMode.technicalName },
            { "isCoop", general.coopMode },
            { "leader", general.locallySelectedRace.id },
            { "mapSize", general.selectedMapSize.id },
            { "appRuntime", general.appRunTime / 1000f },
            { "lastLevelDuration", manageMatch.levelDuration / 1000 },
            { "user id", deviceId },
            { "version", general.buildNumber }
        });
        ShowErrorsFromResultIfAny(result, "OnApplicationQuit");
        #endif
    }


    private void ShowErrorsFromResultIfAny(AnalyticsResult result, string eventName)
    {
        if(Application.isEditor)
            return;
        
        if(result != AnalyticsResult.Ok && general.loadGraphicsDegree > 0)
            Debug.LogError("Analytics result: " + result.ToString() + " event: " + eventName);
    }


    public void SendSteamAchievementToAnalytics(AchievementID achievementID)
    {
        if(onEnableDone < 0)
            return;

        if(manageContent == null || manageContent.appInitializationDone <= 0)
            return;
        
        string eventName = "sa_" + achievementID;

        #if UNITY_ANALYTICS
        AnalyticsResult result = Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "leader", general.locallySelectedRace.id },
            { "lastAiDifficulty", general.selectedAIDifficulty.id },
            { "totalPlayTimeMinutes", general.totalPlayTimeMinutes },
            { "version", general.buildNumber }
        });

        ShowErrorsFromResultIfAny(result, eventName);
        #endif
    }
}
