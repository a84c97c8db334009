/*
 * Holds one match's configuration as a serializable value type: map, AI, seed, lockstep and
 * checksum settings, per-player data in separate arrays, lobby and server details, match series
 * counters and timing. Its only behavior is the constructor, which copies each argument into the
 * field of the same name, except lobbyTitle, which fills lobbyName.
 */
using System;
using UnityEngine;

/// <summary>
/// The attribute lets serializers that honor it, such as Unity's, write and read the struct's
/// public fields.
/// </summary>
[System.Serializable]
public struct GameSettings
{
    public int mapSizeId;
    public int activeAIDifficultyIndex;
    public int numberOfAIPlayers;
    public int multiplayerSeedIsFixed;
    public uint multiplayerSeed;
    public int gameStepsPerLockStepInitial;
    public int gameModeId;
    public int checkSumDetailLevel;
    /// <summary>
    /// Copying the struct copies the array references, not their elements, so all copies share the
    /// same arrays.
    /// </summary>
    public byte[] checkSumParameters;
    public uint hostPlayerNetIdValue;
    /// <summary>
    /// Each per-player array is stored separately; nothing here checks that their lengths match.
    /// </summary>
    public uint[] playerNetNetids;
    public int[] playerNetPlayerIds;
    public int[] playerNetRaceIds;
    public int[] playerNetTeams;
    public int[] playerNetHandicapFactors;
    public string[] playerNetDiscordNamesAndTags;
    public string[] playerNetNames;
    public ulong[] playerNetSteamIds;
    public int[] playerNetPvpRatings;
    public string[] playerNetDLCs;

    public int coopMode;
    public int mirrorMapMode;
    public int activePlayersAllVisible;
    public int testResources;
    public int selectedTerrainTypeSetId;
    public int raceChoiceType;
    public int oneOverWorldLifeMode;
    public int matchIsOngoing;
    public int gameSpeed;
    public uint playerNetIdOfDedicatedServer;
    public uint playerNetIdOfHasHostRights;
    public string password;
    public int dediServerCanHavePassword;
    public string lobbyName;
    public string mapName;
    public int multipleMatchesCurrent;
    public int multipleMatchesMax;
    public int popLimit;
    public byte cheatsAllowed;
    public int baseTime;
    public int unitTime;
    public int timeLimitEnabled;
    public int seeAIMoves;
    public ulong[] publishedItemIDS;


    /// <summary>
    /// The parameter order differs from the field order: playerNetNames, playerNetSteamIds and
    /// playerNetDiscordNamesAndTags come in a different sequence, so positional callers must follow
    /// the parameters. A default-constructed struct leaves every number zero and every array and
    /// string null.
    /// </summary>
    public GameSettings(int mapSizeId, int activeAIDifficultyIndex, int numberOfAIPlayers, int multiplayerSeedIsFixed, uint multiplayerSeed, int gameStepsPerLockStepInitial, int gameModeId, int checkSumDetailLevel, byte[] checkSumParameters, uint hostPlayerNetIdValue, uint[] playerNetNetids, int[] playerNetPlayerIds, int[] playerNetRaceIds, int[] playerNetTeams, int[] playerNetHandicapFactors, string[] playerNetNames, ulong[] playerNetSteamIds, string[] playerNetDiscordNamesAndTags, int[] playerNetPvpRatings, string[] playerNetDLCs, int coopMode, int mirrorMapMode, int activePlayersAllVisible, int testResources, int selectedTerrainTypeSetId, int raceChoiceType, int oneOverWorldLifeMode, int matchIsOngoing, int gameSpeed, uint playerNetIdOfDedicatedServer, uint playerNetIdOfHasHostRights, string password, int dediServerCanHavePassword, string lobbyTitle, string mapName, int multipleMatchesCurrent, int multipleMatchesMax, int popLimit, byte cheatsAllowed, int baseTime, int unitTime, int timeLimitEnabled, int seeAIMoves, ulong[] publishedItemIDS)
    {
        this.mapSizeId = mapSizeId;
        this.activeAIDifficultyIndex = activeAIDifficultyIndex;
        this.numberOfAIPlayers = numberOfAIPlayers;
        this.multiplayerSeedIsFixed = multiplayerSeedIsFixed;
        this.multiplayerSeed = multiplayerSeed;
        this.gameStepsPerLockStepInitial = gameStepsPerLockStepInitial;
        this.gameModeId = gameModeId;
        this.checkSumDetailLevel = checkSumDetailLevel;
        // Arrays are stored as given, not cloned, so later changes to the caller's arrays show up
        // in these settings.
        this.checkSumParameters = checkSumParameters;
        this.hostPlayerNetIdValue = hostPlayerNetIdValue;
        this.playerNetNetids = playerNetNetids;
        this.playerNetPlayerIds = playerNetPlayerIds;
        this.playerNetRaceIds = playerNetRaceIds;
        this.playerNetTeams = playerNetTeams;
        this.playerNetHandicapFactors = playerNetHandicapFactors;
        this.playerNetNames = playerNetNames;
        this.playerNetSteamIds = playerNetSteamIds;
        this.playerNetPvpRatings = playerNetPvpRatings;
        this.playerNetDLCs = playerNetDLCs;
        this.playerNetDiscordNamesAndTags = playerNetDiscordNamesAndTags;
        this.coopMode = coopMode;
        this.mirrorMapMode = mirrorMapMode;
        this.activePlayersAllVisible = activePlayersAllVisible;
        this.testResources = testResources;
        this.selectedTerrainTypeSetId = selectedTerrainTypeSetId;
        this.raceChoiceType = raceChoiceType;
        this.oneOverWorldLifeMode = oneOverWorldLifeMode;
        this.matchIsOngoing = matchIsOngoing;
        this.gameSpeed = gameSpeed;
        this.playerNetIdOfDedicatedServer = playerNetIdOfDedicatedServer;
        this.playerNetIdOfHasHostRights = playerNetIdOfHasHostRights;
        this.password = password;
        this.dediServerCanHavePassword = dediServerCanHavePassword;
        this.lobbyName = lobbyTitle;
        this.mapName = mapName;
        this.multipleMatchesCurrent = multipleMatchesCurrent;
        this.multipleMatchesMax = multipleMatchesMax;
        this.popLimit = popLimit;
        this.cheatsAllowed = cheatsAllowed;
        this.baseTime = baseTime;
        this.unitTime = unitTime;
        this.timeLimitEnabled = timeLimitEnabled;
        this.seeAIMoves = seeAIMoves;
        this.publishedItemIDS = publishedItemIDS;
    }
}
