/*
 * Tracks progress counters for the current game and turns them into achievement unlocks. Init
 * caches the General and ManageContent components on the same GameObject. The Check and
 * RecordAndCheck methods then compare this class's counters, or the local player's worldStats,
 * against fixed thresholds and call steamGameContent.UnlockAchievement for each tier reached.
 * Lower tiers are requested again every time a check passes. CleanLastGame zeroes the counters,
 * and they round-trip through the serializable AchievementManagerData: its constructor captures
 * them and LoadData restores them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class AchievementManager : MonoBehaviour {
    private General general;
    private ManageContent manageContent;

    /// <summary>
    /// Battle counts are read by the win and lose checks but are not incremented anywhere in this
    /// class.
    /// </summary>
    public int battlesWonThisGame;
    public int battlesLostThisGame;

    /// <summary>
    /// Incremented by RecordAndCheckTokenSwapInUI, one counter per token category.
    /// </summary>
    public int abilityTokensEquippedThisGame;
    public int thingTokensEquippedThisGame;
    public int worldTokensEquippedThisGame;
    public int recruitTokensEquippedThisGame;

    /// <summary>
    /// Highest token level passed to RecordAndCheckOnUpgradeToken; within a game it only rises.
    /// </summary>
    public int tokenUpgradeMaxLevel;
    /// <summary>
    /// Must run before the checks; until it does, general is null and the guarded methods return at
    /// once.
    /// </summary>
    public void Init()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();

    }
    void Update()
    {
        
    }

    /// <summary>
    /// Zeroes every per-game counter so a new game starts its tiers from nothing.
    /// </summary>
    public void CleanLastGame()
    {
        battlesWonThisGame = 0;
        battlesLostThisGame = 0;

        abilityTokensEquippedThisGame = 0;
        thingTokensEquippedThisGame = 0;
        worldTokensEquippedThisGame = 0;
        recruitTokensEquippedThisGame = 0;

        tokenUpgradeMaxLevel = 0;
    }

    /// <summary>
    /// Pairs with the AchievementManagerData constructor, so a counter added to one must be added
    /// to the other or it will not survive saving and loading.
    /// </summary>
    public void LoadData(AchievementManagerData a)
    {
        CleanLastGame();

        battlesWonThisGame = a.battlesWonThisGame;
        battlesLostThisGame = a.battlesLostThisGame;

        abilityTokensEquippedThisGame = a.abilityTokensEquippedThisGame;
        thingTokensEquippedThisGame = a.thingTokensEquippedThisGame;
        worldTokensEquippedThisGame = a.worldTokensEquippedThisGame;
        recruitTokensEquippedThisGame = a.recruitTokensEquippedThisGame;

        tokenUpgradeMaxLevel = a.tokenUpgradeMaxLevel;
    }
    /// <summary>
    /// Writes the current counters to the Unity console.
    /// </summary>
    public void Log()
    {
        Debug.Log("battlesWonThisGame: " + battlesWonThisGame);
        Debug.Log("battlesLostThisGame: " + battlesLostThisGame);

        Debug.Log("abilityTokensEquippedThisGame: " + abilityTokensEquippedThisGame);
        Debug.Log("thingTokensEquippedThisGame: " + thingTokensEquippedThisGame);
        Debug.Log("worldTokensEquippedThisGame: " + worldTokensEquippedThisGame);

        Debug.Log("tokenUpgradeMaxLevel: " + tokenUpgradeMaxLevel);
    }

    /// <summary>
    /// Tiers are tested separately, so 20 wins unlocks the 20, 5 and 1 tiers in one call; nothing
    /// unlocks outside overworld game modes.
    /// </summary>
    public void CheckAchievementsOnWinBattle()
    {
        if(general == null || general.steamGameContent == null)
        {
            return;
        }
        if (general.gameMode.hasOverWorld > 0)
        {
            if (battlesWonThisGame >= 50)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.WIN_50_OW_BATTLE_IN_SAME_GAME);
            }
            if (battlesWonThisGame >= 20)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.WIN_20_OW_BATTLE_IN_SAME_GAME);
            }
            if (battlesWonThisGame >= 5)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.WIN_5_OW_BATTLE_IN_SAME_GAME);
            }
            if (battlesWonThisGame >= 1)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.WIN_1_OW_BATTLE_IN_SAME_GAME);
            }
        }
    }

    /// <summary>
    /// Same pattern with 1, 10 and 50 losses; 12 losses unlocks the 1 and 10 tiers.
    /// </summary>
    public void CheckAchievementsOnLoseBattle()
    {
        if (general == null || general.steamGameContent == null)
        {
            return;
        }
        if (general.gameMode.hasOverWorld > 0)
        {
            if (battlesLostThisGame >= 50)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.LOSE_50_OW_BATTLE_IN_SAME_GAME);
            }

            if (battlesLostThisGame >= 10)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.LOSE_10_OW_BATTLE_IN_SAME_GAME);
            }

            if (battlesLostThisGame >= 1)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.LOSE_OW_BATTLE_IN_SAME_GAME);
            }
        }
    }

    /// <summary>
    /// Reads tokensBought from the local player's worldStats rather than from a counter here; 5
    /// bought unlocks the 1 and 5 tiers.
    /// </summary>
    public void CheckOnBuyToken()
    {
        if (general == null || general.steamGameContent == null)
        {
            return;
        }
        if (general.gameMode.hasOverWorld > 0)
        {
            if (general.locallyControlledPlayer.worldStats.tokensBought >= 1)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.BUY_1_TOKEN);
            }
            if (general.locallyControlledPlayer.worldStats.tokensBought >= 5)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.BUY_5_TOKENS_IN_SAME_GAME);
            }
            if (general.locallyControlledPlayer.worldStats.tokensBought >= 25)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.BUY_25_TOKENS_IN_SAME_GAME);
            }
        }
    }

    /// <summary>
    /// Uses the local player's tokensSold, with tiers at 1 and 10.
    /// </summary>
    public void CheckOnSellToken()
    {
        if (general == null || general.steamGameContent == null)
        {
            return;
        }
        if (general.gameMode.hasOverWorld > 0)
        {
            if (general.locallyControlledPlayer.worldStats.tokensSold >= 1)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.SELL_TOKEN);
            }
            if (general.locallyControlledPlayer.worldStats.tokensSold >= 10)
            {
                general.steamGameContent.UnlockAchievement(AchievementID.SELL_10_TOKENS_IN_SAME_GAME);
            }
        }
    }

    /// <summary>
    /// Counts a move only when the token crosses between lists with different techName values, so
    /// rearranging inside one list counts nothing; categories other than the four listed are
    /// ignored.
    /// </summary>
    public void RecordAndCheckTokenSwapInUI(TokenUISlot previous, TokenUISlot next, Token tokenThatMovedToNext)
    {
        if(previous != null && next != null && tokenThatMovedToNext != null)
        {
            if (previous.tokenList.techName != next.tokenList.techName)
            {
                switch (tokenThatMovedToNext.tokenType.tokenCategory)
                {
                    case TokenCategory.ability:
                        {
                            abilityTokensEquippedThisGame += 1;
                            general.steamGameContent.UnlockAchievement(AchievementID.EQUIP_1_ABILITY_TOKEN);
                        }
                        break;
                    case TokenCategory.thingType:
                        {
                            thingTokensEquippedThisGame += 1;
                            general.steamGameContent.UnlockAchievement(AchievementID.EQUIP_1_THING_TOKEN);
                        }
                        break;
                    case TokenCategory.world:
                        {
                            worldTokensEquippedThisGame += 1;
                            general.steamGameContent.UnlockAchievement(AchievementID.EQUIP_1_WORLD_TOKEN);
                        }
                        break;
                    case TokenCategory.recruit:
                        {
                            recruitTokensEquippedThisGame += 1;
                            general.steamGameContent.UnlockAchievement(AchievementID.EQUIP_1_RECRUIT_TOKEN);
                        }
                        break;
                }
            }

        }
    }

    /// <summary>
    /// Mathf.Max keeps the best level seen, so upgrading to 3 and later to 2 keeps 3; level 4
    /// unlocks the 2 and 3 tiers, and level 5 also unlocks the 5 tier.
    /// </summary>
    public void RecordAndCheckOnUpgradeToken(Token t)
    {
        if (general == null || general.steamGameContent == null || t == null)
        {
            return;
        }

        tokenUpgradeMaxLevel = Mathf.Max(tokenUpgradeMaxLevel, t.level);
        if (tokenUpgradeMaxLevel >= 2)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.UPGRADE_TOKEN_TO_2);
        }

        if (tokenUpgradeMaxLevel >= 3)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.UPGRADE_TOKEN_TO_3);
        }

        if (tokenUpgradeMaxLevel >= 5)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.UPGRADE_TOKEN_TO_5);
        }
    }

    /// <summary>
    /// Unlike the battle and token checks, this does not test for overworld mode; tiers are 1, 3
    /// and 10 quests started.
    /// </summary>
    public void CheckOnStartQuest()
    {
        if (general == null || general.steamGameContent == null)
        {
            return;
        }

        if (general.locallyControlledPlayer.worldStats.questsStarted >= 1)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.START_1_QUEST_IN_SAME_GAME);
        }
        if (general.locallyControlledPlayer.worldStats.questsStarted >= 3)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.START_3_QUEST_IN_SAME_GAME);
        }
        if (general.locallyControlledPlayer.worldStats.questsStarted >= 10)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.START_10_QUEST_IN_SAME_GAME);
        }
    }

    /// <summary>
    /// Tiers are 1, 3, 10 and 25 completed quests from the local player's worldStats.
    /// </summary>
    public void CheckOnQuestComplete()
    {
        if (general == null || general.steamGameContent == null)
        {
            return;
        }

        if(general.locallyControlledPlayer.worldStats.questsCompleted >= 1)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.COMPLETE_1_QUEST_IN_SAME_GAME);
        }
        if (general.locallyControlledPlayer.worldStats.questsCompleted >= 3)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.COMPLETE_3_QUEST_IN_SAME_GAME);
        }
        if (general.locallyControlledPlayer.worldStats.questsCompleted >= 10)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.COMPLETE_10_QUEST_IN_SAME_GAME);
        }
        if (general.locallyControlledPlayer.worldStats.questsCompleted >= 25)
        {
            general.steamGameContent.UnlockAchievement(AchievementID.COMPLETE_25_QUEST_IN_SAME_GAME);
        }
    }

    /// <summary>
    /// Always unlocks the general start achievement, then one more for difficulty ids 0 to 5; any
    /// other id adds nothing.
    /// </summary>
    public void CheckOnOverworldGameStart()
    {
        if(general == null || general.steamGameContent == null || general.gameMode.hasOverWorld <= 0)
        {
            return;
        }

        general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME);

        switch (general.selectedAIDifficulty.id) 
        {
            case 0:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME_EASY);
                }
                break;
            case 1:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME_NORMAL);
                }
                break;
            case 2:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME_HARD);
                }
                break;
            case 3:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME_EXTREME);
                }
                break;
            case 4:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME_NIGHTMARE);
                }
                break;
            case 5:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.START_OW_GAME_IMPOSSIBLE);
                }
                break;
        }
    }

    /// <summary>
    /// Finishing at a difficulty unlocks that tier and every lower one, so id 3 unlocks easy,
    /// normal, hard and extreme; an id outside 0 to 5 unlocks only the general finish achievement.
    /// </summary>
    public void CheckOnOverworldGameWon()
    {
        if (general == null || general.steamGameContent == null || general.gameMode.hasOverWorld <= 0)
        {
            return;
        }

        general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME);

        switch (general.selectedAIDifficulty.id)
        {
            case 0:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EASY);
                }
                break;
            case 1:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EASY);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NORMAL);
                }
                break;
            case 2:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EASY);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NORMAL);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_HARD);
                }
                break;
            case 3:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EASY);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NORMAL);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_HARD);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EXTREME);
                }
                break;
            case 4:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EASY);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NORMAL);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_HARD);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EXTREME);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NIGHTMARE);
                }
                break;
            case 5:
                {
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EASY);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NORMAL);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_HARD);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_EXTREME);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_NIGHTMARE);
                    general.steamGameContent.UnlockAchievement(AchievementID.FINISH_OW_GAME_IMPOSSIBLE);
                }
                break;
        }
    }
}

/// <summary>
/// Serializable snapshot of the AchievementManager counters, used to save them and to restore them
/// through LoadData.
/// </summary>
[System.Serializable]
public class AchievementManagerData
{
    public int battlesWonThisGame;
    public int battlesLostThisGame;

    public int abilityTokensEquippedThisGame;
    public int thingTokensEquippedThisGame;
    public int worldTokensEquippedThisGame;
    public int recruitTokensEquippedThisGame;

    public int tokenUpgradeMaxLevel;
    /// <summary>
    /// Copies the seven counters at the moment of construction; later changes to the manager are
    /// not reflected in this snapshot.
    /// </summary>
    public AchievementManagerData(AchievementManager a)
    {
        battlesWonThisGame = a.battlesWonThisGame;
        battlesLostThisGame = a.battlesLostThisGame;

        abilityTokensEquippedThisGame = a.abilityTokensEquippedThisGame;
        thingTokensEquippedThisGame = a.thingTokensEquippedThisGame;
        worldTokensEquippedThisGame = a.worldTokensEquippedThisGame;
        recruitTokensEquippedThisGame = a.recruitTokensEquippedThisGame;

        tokenUpgradeMaxLevel = a.tokenUpgradeMaxLevel;
    }
}
