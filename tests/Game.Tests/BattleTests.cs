using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	[Fact]
	public void SinglePlayerBattleAgainstTheAIRunsLockstepByLockstep()
	{
		PlayerScene.Run(manager =>
		{
			foreach (string command in new[] { "frames 300", "click ManageUI.OpenSinglePlayerMenu", "click ManageUI.ShowSPMatchSetup",
				"click General.SetGameModeToNr 1", "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 30", "key Escape",
				"key Space", "frames 300", "key Space", "frames 300", "key Space", "frames 300" })
				Program.Run(manager, command);

			Net net = manager.GetComponent<Net>();
			Assert.Equal(1, manager.GetComponent<General>().battleIsOngoing);
			Assert.Equal(3, net.currentLockStepId);
			Assert.True(net.gameStepId > 3, "game steps: " + net.gameStepId);
			AI[] ais = manager.GetComponent<ManageAI>().ais.ToArray();
			Assert.Equal(3, ais.Length);
			// The AIs bought units and sent them away from their start locations.
			Assert.All(ais, a => Assert.True(a.player.thingsBattle.Count > 1));
			Assert.Contains(ais.SelectMany(a => a.player.thingsBattle), t => V2Int.Distance(t.currentPos, t.player.startLocation) > 2000);
		});
	}
}
