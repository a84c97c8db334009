using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static void Run(GameObject manager, params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(manager, command);
	}

	[Fact]
	public void PersonBuysAndMovesInASinglePlayerBattleAgainstTheAI()
	{
		PlayerScene.Run(manager =>
		{
			Run(manager, "frames 300", "click ManageUI.OpenSinglePlayerMenu", "click RaceButton#2.Click", "click ManageUI.ShowSPMatchSetup",
				"click General.SetGameModeToNr 1", "click General.SetNumberOfAIPlayersToNr 1", "click ManageUI.ShowAdvancedMatchSetup",
				"click ManageUI.seeAIMovesToggle.set_isOn true", "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 30", "key Escape");
			General general = manager.GetComponent<General>();
			ManageUI ui = manager.GetComponent<ManageUI>();
			Player me = general.locallyControlledPlayer;
			Assert.Equal(1, general.battleIsOngoing);
			Assert.Same(manager.GetComponent<ManageContent>().races[1], me.race);
			Assert.Equal(me.race.startThings[0].thingType.id, me.thingsBattle.Single().thingType.baseThingType.id);
			Assert.Equal(2, general.players.Count(p => p.thingsBattle.Count > 0));
			// The player list shows only the two players in the battle.
			Assert.Equal(2, Object.FindObjectsOfType<PlayerInGameInfo>().Length);
			int gold = int.Parse(ui.goldText.text);

			// Two creatures bought beside the king (the buy mode ends with a right click), then the
			// goblin is selected by clicking it and sent two tiles away.
			Run(manager, "click ThingButton#1.Click", "mouse 16 2", "frames 2", "key Mouse0", "click ThingButton#2.Click", "mouse 18 2",
				"frames 2", "key Mouse0", "key Mouse1", "frames 2");
			ThingType[] bought = Object.FindObjectsOfType<ThingButton>().Take(2).Select(b => b.thingType).ToArray();
			Assert.Equal(gold - bought[0].prices[0] - bought[1].prices[0], int.Parse(ui.goldText.text));
			// The AI's orders are seen (the advanced setup's choice): its units show their movement lines.
			Player ai = manager.GetComponent<ManageAI>().ais.Single().player;
			Run(manager, "key Space", "frames 300");
			Assert.Contains(Object.FindObjectsOfType<MovementLine>(), line => line.GetComponentInParent<Thing>().player == ai);
			Run(manager, "mouse 16 2", "frames 2", "key Mouse0", "frames 10", "mouse 14 3.5", "frames 2", "key Mouse0");
			// With the ordered goblin selected again (not idle), the idle units button selects an idle unit.
			Run(manager, "frames 10", "mouse 5 8", "frames 2", "key Mouse1", "frames 10", "mouse 16 2", "frames 2", "key Mouse0", "frames 10",
				"click IdleWorkerButton.Click");
			Assert.Contains(manager.GetComponent<ManageSelection>().GetFirstLocallySelectedThing(), me.idleThings);
			Run(manager, "key Space", "frames 300", "click StatsManager.ShowBattleStats");
			// Two turns ended: the stats count two rounds, and the rounds' regeneration left no unit above its maximum health.
			Assert.Contains("Round: 2\n", manager.GetComponent<StatsManager>().battleStatsText.text);
			Assert.All(general.players.SelectMany(p => p.thingsBattle), t => Assert.True(t.hp <= t.hpMax, t.hp + " / " + t.hpMax));
			Thing first = me.thingsBattle.Single(t => t.thingType == bought[0]);
			Assert.Contains(me.thingsBattle, t => t.thingType == bought[1]);
			Assert.Equal(new[] { 14000, 7000 }, new[] { first.currentPos.x, first.currentPos.y });
			// The AI bought units and sent them away from its start location; the stats' player choice shows its stats.
			Assert.True(ai.thingsBattle.Count > 1);
			Assert.Contains(ai.thingsBattle, t => V2Int.Distance(t.currentPos, ai.startLocation) > 2000);
			Run(manager, "click StatsManager.battleStatsPlayerDropDown.set_value 1");
			Assert.StartsWith(ai.name + "\n", manager.GetComponent<StatsManager>().battleStatsText.text);

			// After the battle the stats count its score once in the total; the player choice shows the AI's.
			Run(manager, "click General.QuitOrSurrenderBattle", "frames 400");
			Assert.True(general.score > 0);
			Assert.EndsWith(": " + general.score, ui.scoreSmallText.text);
			Run(manager, "click StatsManager.gameEndStatsDropDown.set_value 1");
			Assert.StartsWith(ai.name + "\n", GameObject.Find("FinishedStatsGeneral").GetComponent<UnityEngine.UI.Text>().text);
		});
	}

	[Fact]
	public void AWinShowsWhatItUnlocked()
	{
		PlayerScene.Run(manager =>
		{
			Run(manager, "frames 300", "click ManageUI.OpenSinglePlayerMenu", "click RaceButton#2.Click", "click ManageUI.ShowSPMatchSetup",
				"click General.SetGameModeToNr 1", "click General.SetNumberOfAIPlayersToNr 1", "click General.SetAIDifficultyToNr 3",
				"click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 30", "key Escape",
				"click ManageMatch.DeleteAllHostilesInCurrentBattle", "key Space", "frames 300");
			ManageUI ui = manager.GetComponent<ManageUI>();
			Assert.StartsWith("Victory!", ui.scoreBigText.text);
			// The unlocked menu lists the next AI difficulty, now unlocked.
			string unlocked = ui.unlockedMenu.GetComponentInChildren<MainMenuButtons>().text.text;
			Assert.Contains(manager.GetComponent<ManageContent>().aiDifficultyLevels, a => a.name == unlocked && a.unLockable.locked == 0);
		});
	}
}
