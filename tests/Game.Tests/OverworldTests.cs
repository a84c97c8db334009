using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OverworldTests
{
	[Fact]
	public void NewWorldPassesATurnFightsOnACircleAndReturnsWithTheResult()
	{
		PlayerScene.Run(manager =>
		{
			General general = manager.GetComponent<General>();
			WorldManager world = manager.GetComponent<WorldManager>();
			void Run(params string[] commands) { foreach (string c in commands) Program.Run(manager, c); }

			// The single-player setup with the World game mode starts a new overworld; a turn passes.
			Run("frames 300", "click ManageUI.OpenSinglePlayerMenu", "click ManageUI.ShowSPMatchSetup", "click General.SetGameModeToNr 0",
				"click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 60", "click WorldTurnsManager.EndTurn", "frames 120");
			Assert.Equal(ViewID.world, general.viewID);
			Assert.Equal(2, manager.GetComponent<WorldTurnsManager>().worldTurn);

			// The selected thing is sent to the weakest hostile circle beside it: a click on that circle,
			// the tip about strong circles closed, a click again.
			Player me = general.locallyControlledPlayer;
			WorldCircle target = world.FindMyWorldThing().worldCircle.adjecentCircles.Where(c => c.player != me).OrderBy(c => c.GetPlayerStrength(c.player)).First();
			Run(FormattableString.Invariant($"mouse {target.transform.position.x} {target.transform.position.y}"), "key Mouse0",
				"click WorldFullScreenTipUI.Click", "frames 2", "key Mouse0", "frames 60");
			Assert.Equal(1, general.battleIsOngoing);
			Assert.Same(target, world.lastBattle.worldCircle);

			int gold = me.resources[0];
			for (int turn = 0; turn < 30 && general.battleIsOngoing > 0; turn++)
				Run("key Space", "frames 300");
			Assert.Equal(ViewID.world, general.viewID);
			Assert.Equal(1, world.battlesWon);
			Assert.Same(me, target.player);
			Assert.Same(target, world.FindMyWorldThing().worldCircle);
			Assert.True(me.resources[0] > gold);
			Assert.True(general.rewardsManager.tokenRewardMenu.activeSelf);
			Run("click RewardsManager.TakeReward 0");
			Assert.False(general.rewardsManager.tokenRewardMenu.activeSelf);
		}, 1);
	}
}
