/*
 * Connects the game to Steam stats, achievements, owned DLCs and language. OnEnable registers
 * handlers for three Steam callbacks and unlocks the start achievement. Each frame, Update waits
 * until Steam is enabled and initialized, then does three one-time steps: it grants installed
 * DLCs, reads the game language and requests the user's stats. After that it writes three counters
 * and commits them whenever the store flag is set. UnlockAchievement and OnGameStateChange only
 * change local state and raise that flag. OnUserStatsReceived marks stats valid, re-sets this
 * session's unlocks and loads flags, display strings and counters, and OnUserStatsStored calls it
 * again to resync after a rejected store.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;


public class SteamGameContent : MonoBehaviour
{
    public General general;
    public ManageContent manageContent;
    public ManageDLCs manageDLCs;

    /// <summary>
    /// Every id accepted by UnlockAchievement this session. It blocks repeat unlocks and is
    /// replayed to Steam in OnUserStatsReceived, so an unlock made before stats arrive is not lost.
    /// </summary>
    public List<AchievementID> thisSessionAchievedAchievementIds = new List<AchievementID>();

    /// <summary>
    /// The Steam API name of each entry is its enum value's ToString(), so enum member names must
    /// match the names registered with Steam. Names and descriptions start empty and are filled
    /// from Steam's display attributes in OnUserStatsReceived.
    /// </summary>
    public Achievement_t[] m_Achievements = {

        new Achievement_t(AchievementID.START_APP, "", ""),
        new Achievement_t(AchievementID.LOADING_DONE, "", ""),

        new Achievement_t(AchievementID.START_OW_GAME, "", ""),
        new Achievement_t(AchievementID.START_OW_BATTLE, "", ""),
        new Achievement_t(AchievementID.WIN_1_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.WIN_5_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.WIN_20_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.WIN_50_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.WIN_100_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.LOSE_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.LOSE_10_OW_BATTLE_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.LOSE_50_OW_BATTLE_IN_SAME_GAME, "", ""),

        new Achievement_t(AchievementID.BUY_1_TOKEN, "", ""),
        new Achievement_t(AchievementID.BUY_5_TOKENS_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.BUY_25_TOKENS_IN_SAME_GAME, "", ""),

        new Achievement_t(AchievementID.EQUIP_1_ABILITY_TOKEN, "", ""),
        new Achievement_t(AchievementID.EQUIP_1_THING_TOKEN, "", ""),
        new Achievement_t(AchievementID.EQUIP_1_WORLD_TOKEN, "", ""),

        new Achievement_t(AchievementID.SELL_TOKEN, "", ""),
        new Achievement_t(AchievementID.SELL_10_TOKENS_IN_SAME_GAME, "", ""),

        new Achievement_t(AchievementID.UPGRADE_TOKEN_TO_2, "", ""),
        new Achievement_t(AchievementID.UPGRADE_TOKEN_TO_3, "", ""),
        new Achievement_t(AchievementID.UPGRADE_TOKEN_TO_5, "", ""),


        new Achievement_t(AchievementID.START_1_QUEST_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.START_3_QUEST_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.START_10_QUEST_IN_SAME_GAME, "", ""),

        new Achievement_t(AchievementID.COMPLETE_1_QUEST_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.COMPLETE_3_QUEST_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.COMPLETE_10_QUEST_IN_SAME_GAME, "", ""),
        new Achievement_t(AchievementID.COMPLETE_25_QUEST_IN_SAME_GAME, "", ""),

        new Achievement_t(AchievementID.FINISH_OW_GAME, "", ""),
        new Achievement_t(AchievementID.FINISH_OW_GAME_EASY, "", ""),
        new Achievement_t(AchievementID.FINISH_OW_GAME_NORMAL, "", ""),
        new Achievement_t(AchievementID.FINISH_OW_GAME_HARD, "", ""),
        new Achievement_t(AchievementID.FINISH_OW_GAME_EXTREME, "", ""),
        new Achievement_t(AchievementID.FINISH_OW_GAME_NIGHTMARE, "", ""),
        new Achievement_t(AchievementID.FINISH_OW_GAME_IMPOSSIBLE, "", ""),
      
        new Achievement_t(AchievementID.START_OW_GAME_EASY, "", ""),
        new Achievement_t(AchievementID.START_OW_GAME_NORMAL, "", ""),
        new Achievement_t(AchievementID.START_OW_GAME_HARD, "", ""),
        new Achievement_t(AchievementID.START_OW_GAME_EXTREME, "", ""),
        new Achievement_t(AchievementID.START_OW_GAME_NIGHTMARE, "", ""),
        new Achievement_t(AchievementID.START_OW_GAME_IMPOSSIBLE, "", ""),


        new Achievement_t(AchievementID.EQUIP_1_RECRUIT_TOKEN, "", ""),
    };



    /// <summary>
    /// Set from the app id in OnEnable. Each callback handler compares against it so that results
    /// for other game ids are ignored.
    /// </summary>
    private CGameID m_GameID;
    /// <summary>
    /// Becomes true once RequestCurrentStats returns true; while it is false, Update asks again
    /// every frame.
    /// </summary>
    private bool m_bRequestedStats;
    /// <summary>
    /// Set only by a successful OnUserStatsReceived. Until then Update skips evaluating and
    /// storing, and OnGameStateChange ignores every state.
    /// </summary>
    private bool m_bStatsValid;
    /// <summary>
    /// Raised by UnlockAchievement and by a finished game, and cleared in Update only when
    /// StoreStats returns true. Several changes in one frame therefore go out in a single store.
    /// </summary>
    private bool m_bStoreStats;
    private float m_flGameFeetTraveled;
    /// <summary>
    /// Holds Time.time, in seconds, from the last game start; the duration is measured from it.
    /// </summary>
    private float m_ulTickCountGameStart;
    private double m_flGameDurationSeconds;
    /// <summary>
    /// These three counters are read from and written to the Steam stats NumGames, NumWins and
    /// NumLosses; the feet and speed fields stay local.
    /// </summary>
    private int m_nTotalGamesPlayed;
    private int m_nTotalNumWins;
    private int m_nTotalNumLosses;
    private float m_flTotalFeetTraveled;
    private float m_flMaxFeetTraveled;
    private float m_flAverageSpeed;

    /// <summary>
    /// Kept in fields so the registrations created in OnEnable stay referenced for the component's
    /// lifetime.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Counts frames in which Update found Steam not initialized. Only the first three are logged,
    /// and the count stops at int.MaxValue so incrementing cannot overflow.
    /// </summary>
    public int steamNotYetInitiatedErrors;

    /// <summary>
    /// Zero means not yet done; Update sets it to 1 on first use. Awake resets this one, but not
    /// dLCsAsked.
    /// </summary>
    public int steamLanguageAsked;
    public int dLCsAsked;
    /// <summary>
    /// Holds only the result for the last DLC checked in the loop.
    /// </summary>
    public bool testDLCCheckResult;
    public string steamLanguage;

    /// <summary>
    /// The three components must sit on the same GameObject; if General is missing, Update fails on
    /// its first line.
    /// </summary>
    private void Awake()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        manageDLCs = GetComponent<ManageDLCs>();
        steamLanguageAsked = 0;
    }

    private void OnEnable()
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogWarning("Steammanger not initialized");
            return;
        }

        // If Steam was not initialized above, none of these callbacks are registered, so
        // OnUserStatsReceived never runs and m_bStatsValid stays false.
        m_GameID = new CGameID(SteamUtils.GetAppID());
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;
        Debug.Log("Appid: " + SteamUtils.GetAppID().ToString());
        // This runs before stats can have arrived; the id is kept in the session list and set
        // again in OnUserStatsReceived.
        UnlockAchievement(AchievementID.START_APP);
    }

    private void Update()
    {
        // A steamEnabled of zero or less turns off all Steam work, including committing stats.
        if (general.steamEnabled <= 0)
            return;
        if (!SteamManager.Initialized)
        {
            if(steamNotYetInitiatedErrors< int.MaxValue)
            {
                steamNotYetInitiatedErrors++;
                if(steamNotYetInitiatedErrors <= 3)
                {
                    Debug.Log("Steammanager not initiated");
                }
            }
            
            return;
        }

        // Runs once. Each DLC whose app id Steam reports as installed is passed to GainDLC; DLCs
        // that are not installed are left untouched, not removed.
        if(dLCsAsked <= 0)
        {
            dLCsAsked = 1;
            
            foreach (DLCType possibleDLC in manageDLCs.dlcsAll)
            {
                uint appid = possibleDLC.appIDUInt;

                AppId_t appidS = new AppId_t(appid);

                bool success = false;

                if (SteamManager.Initialized)
                {
                    
                    success = (SteamApps.BIsDlcInstalled(appidS));
                    testDLCCheckResult = success;
                }

                if (success)
                {
                    manageDLCs.GainDLC(possibleDLC.id);
                }
            }
        }

        if(steamLanguageAsked <= 0)
        {
            steamLanguageAsked = 1;
            if (SteamManager.Initialized)
            {
                steamLanguage = SteamApps.GetCurrentGameLanguage();
            }
        }


        if (!m_bRequestedStats)
        {
            // Is Steam loaded? If not we can't get stats.
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }
            // Request user stats.
            bool bSuccess = SteamUserStats.RequestCurrentStats();
            // A false return leaves the flag unset, so the request is retried next frame.
            m_bRequestedStats = bSuccess;
        }

        // If the stats aren't available do noting
        if (!m_bStatsValid)
            return;

        if(general.locallyControlledPlayer!=null)
        {
            // Evaluate achievements
            foreach (Achievement_t achievement in m_Achievements)
            {
                if (achievement.m_bAchieved)
                    continue;
                switch (achievement.m_eAchievementID)
                {
                    default:
                        break;
                }
            }
        }

        // Store stats in the Steam database if necessary
        if (m_bStoreStats)
        {
            // already set any achievements in UnlockAchievement
            // set stats
            SteamUserStats.SetStat("NumGames", m_nTotalGamesPlayed);
            SteamUserStats.SetStat("NumWins", m_nTotalNumWins);
            SteamUserStats.SetStat("NumLosses", m_nTotalNumLosses);
            
            bool success = SteamUserStats.StoreStats();
            // If this failed, we never sent anything to the server, try
            // again later.
            m_bStoreStats = !success;
        }
    }

    /// <summary>
    /// Adds to the current game's distance. A start state resets it to zero, and a win or loss
    /// folds it into the total and maximum.
    /// </summary>
    public void AddDistanceTraveled(float flDistance)
    {
        m_flGameFeetTraveled += flDistance;
    }

    /// <summary>
    /// Ignored until stats are valid, so a win or loss reported earlier is not counted. A state
    /// with numeric value 0 starts a game. A winner or loser state ends it. Example: a start at
    /// Time.time 100 and a win at 160 gives a duration of 60, adds one game and one win, and raises
    /// the store flag.
    /// </summary>
    public void OnGameStateChange(EClientGameState eNewState)
    {
        if (!m_bStatsValid)
            return;

        if ((int)eNewState == 0)
        {
            m_flGameFeetTraveled = 0;
            m_ulTickCountGameStart = Time.time;
        }
        else if (eNewState == EClientGameState.k_EClientGameWinner || eNewState == EClientGameState.k_EClientGameLoser)
        {
            m_nTotalGamesPlayed++;
            if (eNewState == EClientGameState.k_EClientGameWinner)
                m_nTotalNumWins++;
            else
                m_nTotalNumLosses++;

            m_flTotalFeetTraveled += m_flGameFeetTraveled;
            if (m_flGameFeetTraveled > m_flMaxFeetTraveled)
                m_flMaxFeetTraveled = m_flGameFeetTraveled;

            m_flGameDurationSeconds = Time.time - m_ulTickCountGameStart;

            // Done with the game. Save the stats.
            m_bStoreStats = true;
        }
    }

    /// <summary>
    /// Checks run in this order: Steam initialized, not already unlocked this session, and cheats
    /// off outside the editor. The id is recorded before Steam is asked, so a second call for it is
    /// a no-op even if Steam is not yet ready.
    /// </summary>
    public void UnlockAchievement(AchievementID id)
    {
        if (!SteamManager.Initialized)
            return;

        if (thisSessionAchievedAchievementIds.Contains(id))
            return;

        if(general.cheatsAllowed > 0 && !Application.isEditor)
        {
            return;
        }

        thisSessionAchievedAchievementIds.Add(id);

        Achievement_t achievement = FindAchievementById(id);
        achievement.m_bAchieved = true;

        bool bFirstSteamUnlock = false;
        uint unTime = 0;


        // The out flag receives whether Steam already reports the achievement as achieved.
        // Analytics is sent only when it is false, including when the call itself fails.
        SteamUserStats.GetAchievementAndUnlockTime(achievement.m_eAchievementID.ToString(), out bFirstSteamUnlock, out unTime);
        

        //handle analytics once per achievement-id
        if (!bFirstSteamUnlock)
        {
            GetComponent<ManageAnalytics>().SendSteamAchievementToAnalytics(id);
        }


        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }


    //-----------------------------------------------------------------------------
    // Purpose: Called when SteamUserStats is fully loaded
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");
                m_bStatsValid = true;

                // Steam refuses achievements set before the stats have arrived: those of this session are set now.
                foreach (AchievementID id in thisSessionAchievedAchievementIds)
                {
                    SteamUserStats.SetAchievement(id.ToString());
                }

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // GetAchievement writes the achieved flag straight into the entry. Display
                    // strings are loaded only when the name is known to Steam.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID +
                                "\nIs it registered in the Steam Partner site?");
                    }
                }

                // load stats
                SteamUserStats.GetStat("NumGames", out m_nTotalGamesPlayed);
                SteamUserStats.GetStat("NumWins", out m_nTotalNumWins);
                SteamUserStats.GetStat("NumLosses", out m_nTotalNumLosses);
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }


    //-----------------------------------------------------------------------------
    // Purpose: Result from Set / StoreStats
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - some failed to validate");
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID; ;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }


    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A max progress of zero means a full unlock rather than a progress update; only
            // progress updates are logged.
            if (pCallback.m_nMaxProgress != 0)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    /// <summary>
    /// ResetAllStats(true) clears achievements as well as stats, and RequestCurrentStats leads to a
    /// reload through OnUserStatsReceived. The session list is kept, so ids unlocked this session
    /// are set again on that reload.
    /// </summary>
    public void ResetSteamAchievements()
    {
        Debug.Log("Resetting steam achievements...");
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.RequestCurrentStats();
        OnGameStateChange(EClientGameState.k_EClientGameActive);
    }

    public void Render()
    {
    }
    /// <summary>
    /// Linear search over m_Achievements. Never returns null: when no entry matches, the first
    /// entry is returned.
    /// </summary>
    public Achievement_t FindAchievementById(AchievementID id)
    {
        foreach (Achievement_t achievement in m_Achievements)
        {
            if (achievement.m_eAchievementID == id)
            {
                return achievement;
            }
        }
        return m_Achievements[0];
    }



    void OnLobbyMatchList(LobbyMatchList_t pLobbyMatchList, bool bIOFailure)
    {
    }

    private void LobbyStuff()
    {
        SteamMatchmaking.RequestLobbyList();
    }
} //class

/// <summary>
/// Per-achievement state shared with SteamGameContent. Each entry starts unachieved with the given
/// name and description, and these are overwritten in OnUserStatsReceived once Steam answers.
/// </summary>
public class Achievement_t
{
    public AchievementID m_eAchievementID;
    public string m_strName;
    public string m_strDescription;
    public bool m_bAchieved;
    /// <summary>
    /// Not assigned anywhere in this class.
    /// </summary>
    public Sprite sprite;

    public Achievement_t(AchievementID achievementID, string name, string desc)
    {
        m_eAchievementID = achievementID;
        m_strName = name;
        m_strDescription = desc;
        m_bAchieved = false;
    }
}
