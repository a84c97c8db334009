using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OverworldTests
{
	[Fact]
	public void NewWorldPassesATurnFightsOnACircleReturnsWithTheResultAcceptsAQuestAndFightsAgainWithItsFarmsGold()
	{
		PlayerScene.Run(manager =>
		{
			General general = manager.GetComponent<General>();
			WorldManager world = manager.GetComponent<WorldManager>();
			void Run(params string[] commands) { foreach (string c in commands) Program.Run(manager, c); }

			// The single-player setup with the World game mode starts a new overworld; a turn passes.
			Run("frames 300", "click ManageUI.OpenSinglePlayerMenu", "click ManageUI.ShowSPMatchSetup", "click General.SetGameModeToNr 0",
				"click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 60", "click WorldTurnsManager.EndTurn", "frames 300");
			Assert.Equal(ViewID.world, general.viewID);
			Assert.Equal(2, manager.GetComponent<WorldTurnsManager>().worldTurn);

			// The selected thing is sent to the weakest hostile circle beside it that borders another
			// area: a click on that circle, the tip about strong circles closed, a click again.
			Player me = general.locallyControlledPlayer;
			WorldCircle target = world.FindMyWorldThing().worldCircle.adjecentCircles.Where(c => c.player != me
				&& c.adjecentCircles.Any(n => n.circleInArea.area != c.circleInArea.area)).OrderBy(c => c.GetPlayerStrength(c.player)).First();
			Run(FormattableString.Invariant($"mouse {target.transform.position.x} {target.transform.position.y}"), "key Mouse0",
				"click WorldFullScreenTipUI.Click", "frames 2", "key Mouse0", "frames 60");
			Assert.Equal(1, general.battleIsOngoing);
			Assert.Same(target, world.lastBattle.worldCircle);
			// The battle's screen shows the battle's gold, not the world's top bar.
			Assert.DoesNotContain(manager.GetComponent<WorldUI>().goldText, UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>());

			int gold = me.resources[0];
			for (int turn = 0; turn < 30 && general.battleIsOngoing > 0; turn++)
				Run("key Space", "frames 300");
			Assert.Equal(ViewID.world, general.viewID);
			Assert.Equal(1, world.battlesWon);
			Assert.Same(me, target.player);
			Assert.Same(target, world.FindMyWorldThing().worldCircle);
			Assert.True(me.resources[0] > gold);
			// The back to world key leaves the reward menu open, as its back button does.
			Run("key Alpha1");
			Assert.True(general.rewardsManager.tokenRewardMenu.activeSelf);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.name == "VictoryConditionText");
			Run("click RewardsManager.TakeReward 0");
			Assert.False(general.rewardsManager.tokenRewardMenu.activeSelf);
			// The world statistics count the battle and the gold it earned.
			Run("key I");
			string stats = manager.GetComponent<StatsManager>().battleStatsText.text;
			Assert.Contains("Fought: 1\n", stats);
			Assert.DoesNotContain("Total gold earned: 0\n", stats);
			Run("click StatsManager.HideBattleStatsMenu");

			// The next turn the quest giver met beyond the border has quests: the quests button lists
			// them, a second one is chosen and accepted; closing the menu hides its list.
			QuestUI questUI = manager.GetComponent<QuestUI>();
			Run("click WorldTurnsManager.EndTurn", "frames 120", "click QuestUI.ShowSelectedQuestGiver");
			Assert.True(questUI.selectedQuestGiver.questList.quests.Count > 1);
			Assert.Equal(questUI.selectedQuestGiver.questList.quests.Count, UnityEngine.Object.FindObjectsOfType<QuestItemUI>().Length);
			Run("click QuestItemUI#2.Click", "click QuestUI.AcceptSelectedQuest");
			Assert.Equal(1, questUI.selectedQuest.started);
			Assert.Contains(questUI.selectedQuest, me.questList.quests);
			Run("click QuestUI.HideQuestGiverView");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<QuestItemUI>());
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<QuestObjectiveUIItem>());

			// A farm bought on an owned circle pays its gold when the next battle starts; the leader
			// that came back from the first battle is listed once in the second.
			Run("click VillageUpgradeButton#1.Click");
			int production = general.manageVillages.GetTotalCircleProfit();
			Assert.True(production > 0);
			gold = me.resources[0];
			WorldCircle next = world.FindMyWorldThing().worldCircle.adjecentCircles.Where(c => c.player != me).OrderBy(c => c.GetPlayerStrength(c.player)).First();
			Run(FormattableString.Invariant($"mouse {next.transform.position.x} {next.transform.position.y}"), "key Mouse0", "frames 60");
			Assert.Equal(1, general.battleIsOngoing);
			Assert.Equal(gold + production, me.resources[0]);
			Assert.Equal(me.thingsBattle.Distinct().Count(), me.thingsBattle.Count);
			// Its stats start empty: the world's totals add each battle's own.
			Assert.Equal(0, me.battleStats.killsPerThingType.Sum());
		}, 1);
	}
}
