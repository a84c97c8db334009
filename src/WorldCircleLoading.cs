/*
 * Restores the WorldCircle on the same GameObject from a WorldCircleData snapshot, and Init must
 * run before Load to fetch that component. Load clears the circle's things, then reapplies
 * terrain, owner, discovery, guard and battle fields, reward tokens, AI token maps and things. It
 * checks each id against the lists in General and skips out-of-range ones, sometimes with an error
 * log. It finishes by refreshing strength, badges and thing positions, then rebuilding village
 * upgrades.
 */
using System.Linq;
using UnityEngine;

public class WorldCircleLoading : MonoBehaviour
{
	private WorldCircle wc;

	public void Init()
    {
        wc = this.GetComponent<WorldCircle>();
    }

	public void Load(WorldCircleData d, General general) 
	{
        var cm = general.manageContent;

        // Existing things are removed first, so recreated things do not stack on the old ones.
        wc.RemoveAllThings();

        wc.permaID = d.permaID;

        if (d.terrainTypeId >= 0 && d.terrainTypeId < cm.terrainTypes.Count)
        {
            wc.RefreshWithTerrainType(cm.terrainTypes[d.terrainTypeId]);
        }
        else
        {
            Debug.LogError("WorldCircleLoading.Load: terrainTypeId out of range: " + d.terrainTypeId);
        }


        // An out-of-range player id leaves the current owner unchanged and logs nothing.
        if (d.playerID >= 0 && d.playerID < general.players.Count)
        {
            wc.ChangeOwnerTo(general.players[d.playerID]);
        }

        wc.contentCreated = d.contentCreated; 

        // A half-discovered circle is discovered on the secondary layer. The undiscovered case is
        // handled only after things are recreated.
        if (d.discovered > 0)
        {
            if (d.halfDiscovered > 0)
            {
                wc.DiscoverAsSecondaryLayer(0);
            }
            else
            {
                wc.Discover(0);
            }
           	
        }

        wc.circleStrength = d.circleStrength;
        wc.attackDoolDown = d.attackDoolDown;

        wc.guardGroupType = (GuardGroupType)d.guardGroupType;
        wc.surrenderOfferedTimes = d.surrenderOfferedTimes;
        wc.circleInArea.originalGuardDefeated = d.originalGuardDefeated;

        // The area guard visual is hidden once the original guard is marked defeated.
        if (wc.circleInArea.originalGuardDefeated > 0)
        { 
            wc.HideAreaGuardVisual();
        }

        wc.mapName = d.mapName;

        if (d.battleTypeId >= 0 && d.battleTypeId < general.manageContent.battleTypes.Count)
        {
            wc.battleType = general.manageContent.battleTypes[d.battleTypeId];
        }

        // The saved list is loaded into the circle's existing list, with the restored owner passed
        // along.
        wc.rewardTokenList = general.worldSaving.LoadTokenList(d.rewardTokenList, wc.rewardTokenList, wc.player);
        wc.ReCreateRewardTokenVisuals();


        // Index i is a player id. Slots past the current player count are logged and skipped, and
        // null slots are passed to LoadTokenMap unchanged.
        for (int i = 0; i < d.tokenMapDatas.Length; i++)
        {
            if (i < general.players.Count)
            { 
                var player = general.players[i];
                wc.aiTokenMaps[i] = general.worldSaving.LoadTokenMap(d.tokenMapDatas[i], wc.aiTokenMaps[i]);
            }
            else
            {
                Debug.LogError("WorldCircleLoading.Load: Player id for aitokens out of range: " + i);
            }
        }

      


		for (int i = 0; i < d.worldThingDatas.Length; i++)
        {
			
            var wtd = d.worldThingDatas[i];

			if (wtd != null)
			{
                if (wtd.thingData.playerId >= 0 && wtd.thingData.playerId < general.players.Count)
                {
                    var player = general.players[wtd.thingData.playerId];
                    if (wtd.thingData.thingTypeId >= 0 && wtd.thingData.thingTypeId < general.manageContent.thingTypes.Count)
                    {
                        var ttype = cm.thingTypes[wtd.thingData.thingTypeId];
                        // The thing is created in this circle with fixed arguments. Its saved
                        // state is then applied in two steps: general thing data first, then
                        // world-specific data.
                        var thing = general.generateMap.CreateThing(0, 0, ttype, player, wc, 1, 0, 0, 0, 0, 0, -1, 0);
                        general.saving.ApplyThingDataToThing(thing, d.worldThingDatas[i].thingData);

                        general.saving.ApplyWorldThingDataToWorldThing(thing.worldThing, d.worldThingDatas[i]);
                    }
                }
			}
		}

        if (d.discovered <= 0)
        {
			wc.UnDiscover();
		}

        //careful with this if now multiple wcs having this!!!

        if (d.markedToHelpInBattle > 0)
        {
            // The help-in-battle fields are restored only when the quest giver is found. Otherwise
            // they keep their current values and an error is logged.
            if (d.questGiverWhoHelpsInBattleID > -1)
            {
                var qg = general.questManager.FindQuestGiverById(d.questGiverWhoHelpsInBattleID);
                if (qg != null)
                {
                    wc.markedToHelpInBattle = d.markedToHelpInBattle;
                    wc.repCostOfHelpInBattle = d.repCostOfHelpInBattle;
                    wc.questGiverWhoHelpsInBattle = qg;
                }
                else
                {
                    Debug.LogError("LoadCircle: markedToHelpInBattle but cant find qg with id: " + d.questGiverWhoHelpsInBattleID);
                }
            }
            else
            {
                Debug.LogError("LoadCircle: markedToHelpInBattle but qgID not set, d.questGiverWhoHelpsInBattleID = " + d.questGiverWhoHelpsInBattleID);
            }
        }


        //This was needed when loading circle from a newly started game. Without, on circles tokens were not seen
        wc.needsTorefreshStrengthOfPlayers.Add(wc.player);
        // The owner is queued so RefreshStrengthOfQuedPlayers recomputes its strength. Badges and
        // thing positions then refresh from the restored state.
        wc.RefreshStrengthOfQuedPlayers();
        wc.ReCreateCircleBadge();
        wc.CreateOrDestroyQuestGiverLocationBadge();
        wc.RefreshThingVisualPositionsTween();

        var village = wc.village;

        //ClearVillageUpgrades
        village.villageUpgrades.Clear();


        // Upgrades are recreated from their type and saved level. Null entries and out-of-range
        // type ids are dropped, so saved indices are not preserved.
        for (int i = 0; i < d.villageUpgradeDatas.Length; i++)
        {
            VillageUpgradeData vuData = d.villageUpgradeDatas[i];

            if (vuData != null)
            {
                if (vuData.villageUpgradeTypeID >= 0 && vuData.villageUpgradeTypeID < cm.villageUpgradeTypes.Count)
                {
                    var vuType = cm.villageUpgradeTypes[vuData.villageUpgradeTypeID];

                    var vu = village.CreateVillageUpgrade(vuType);
                    vu.level = vuData.level;
                }
            }


        }

        // Upgrade visuals are refreshed once, after all upgrades exist.
        village.RefreshUpgradeVisuals();

    }
}
