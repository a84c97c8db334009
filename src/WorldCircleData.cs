/*
 * Serializable snapshot of a WorldCircle, with references turned into ids or nested data objects
 * and enums stored as ints. The constructor reads a live circle, and WorldCircleLoading.Load
 * writes the snapshot back.
 */
using UnityEngine;

[System.Serializable]
public class WorldCircleData 
{
    public int permaID;
    public int terrainTypeId;
    public int playerID;
    public int discovered;
    public int halfDiscovered;
    public int contentCreated;

	public long circleStrength;

    public int attackDoolDown;

    public int guardGroupType;

    public int surrenderOfferedTimes;

    public int originalGuardDefeated; //area


    public string mapName;
    public int battleTypeId;

    public WorldThingData[] worldThingDatas;

    public TokenMapData[] tokenMapDatas;

    public TokenListData rewardTokenList;

    public VillageUpgradeData[] villageUpgradeDatas;

    //TMP for efficiency
    public int markedToHelpInBattle;
    public int questGiverWhoHelpsInBattleID;
    public int repCostOfHelpInBattle;

	/// <summary>
	/// The circle's terrainType, player, circleInArea, battleType and village are dereferenced
	/// without checks, so all must be non-null.
	/// </summary>
	public WorldCircleData(WorldCircle c)
	{
        permaID = c.permaID;
        terrainTypeId = c.terrainType.id;
        playerID = c.player.id;
        discovered = c.discovered;
        halfDiscovered = c.halfDiscovered;
        contentCreated = c.contentCreated;
        circleStrength = c.circleStrength;
        attackDoolDown = c.attackDoolDown;

        // The enum is stored as its int value, and Load casts it back to GuardGroupType.
        guardGroupType = (int)c.guardGroupType;
        surrenderOfferedTimes = c.surrenderOfferedTimes;
        originalGuardDefeated = c.circleInArea.originalGuardDefeated;

        mapName = c.mapName;
        battleTypeId = c.battleType.id;


        // The array keeps the list's length and indices, and null list entries stay null here.
        worldThingDatas = new WorldThingData[c.worldThings.Count];
        for (int i = 0; i < c.worldThings.Count; i++)
        {
            var thing = c.worldThings[i];
            if (thing != null)
            {
                worldThingDatas[i] = new WorldThingData(thing);
            }
        }

        // The index is the player id that Load uses. Maps that are null or have no tokens are left
        // as null slots rather than copied.
        tokenMapDatas = new TokenMapData[c.aiTokenMaps.Count];
        for (int i = 0; i < c.aiTokenMaps.Count; i++)
        {
            var tokenMap = c.aiTokenMaps[i];
            if (tokenMap != null)
            {
                if (tokenMap.HasAnyTokens() > 0)
                {
                    tokenMapDatas[i] = new TokenMapData(tokenMap);
                }
            }
        }



        rewardTokenList = new TokenListData(c.rewardTokenList);


        //TMP for efficiency
        markedToHelpInBattle = c.markedToHelpInBattle;
        // A value of -1 means no quest giver. The id is set only when markedToHelpInBattle is
        // positive and a quest giver exists. repCostOfHelpInBattle stays 0 when the circle is not
        // marked.
        questGiverWhoHelpsInBattleID = -1;
        if (markedToHelpInBattle > 0)
        {
            repCostOfHelpInBattle = c.repCostOfHelpInBattle;
            if (c.questGiverWhoHelpsInBattle != null)
            {
                questGiverWhoHelpsInBattleID = c.questGiverWhoHelpsInBattle.id;
            }
        }

        // Uses the same index-preserving pattern for village upgrades, with null entries left
        // null.
        villageUpgradeDatas  = new VillageUpgradeData[c.village.villageUpgrades.Count];
        for (int i = 0; i < c.village.villageUpgrades.Count; i++)
        {
            var vuType = c.village.villageUpgrades[i];
            if (vuType != null)
            {
                villageUpgradeDatas[i] = new VillageUpgradeData(vuType);
            }
        }

    }
}
