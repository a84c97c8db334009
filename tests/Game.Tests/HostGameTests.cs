using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HostGameTests
{
	[Fact]
	public void HostGameWithASecondPlayerRunsLockstepByLockstepWithTheOrdersOfBoth()
	{
		PlayerScene.Run(manager =>
		{
			Net net = manager.GetComponent<Net>();
			try
			{
				// The host picks its race for a multiplayer match and creates it; the second player connects by IP.
				foreach (string command in new[] { "frames 300", "click ManageUI.ShowRacesMenu 1", "click NATTNetworkManager.StartToAutoCreatingNatMatch", "frames 10",
					"click NATTNetworkManager.JoinByIPAndPortComboString localhost:" + manager.GetComponent<General>().defaultPort, "frames 10" })
					Program.Run(manager, command);
				Assert.Equal(2, net.playerNets.Count);
				PlayerNet pn2 = net.playerNets.Find(pn => pn != net.myPlayerNet);
				Assert.False(pn2.isLocalPlayer);
				// The second player's client sends its name and readiness; the host starts the battle.
				pn2.CallCmdSetPlayerInfo("Second", 0, -1, 1000, "", 0, "", 1);
				foreach (string command in new[] { "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0", "frames 300", "key Escape" })
					Program.Run(manager, command);
				Player p1 = net.PlayerFromPlayerNet(net.myPlayerNet), p2 = net.PlayerFromPlayerNet(pn2);
				ThingType spearman = p2.race.recruitList[0];
				Assert.Equal(1, manager.GetComponent<ManageTestScripts>().BuyThings(p1.race.recruitList[0], 1));
				for (int round = 0; round < 3; round++)
				{
					Program.Run(manager, "key Space");
					Program.Run(manager, "frames 60");
					Assert.Equal(round, net.currentLockStepId);
					Thing king = p2.GetFirstAliveKing();
					List<Order> orders = round > 0 ? new List<Order>() : new List<Order> { new Order(round + 1, (int)pn2.netId.Value, (byte)p2.id, OrderType.buy, spearman.id, 0, 99, king.currentPos.x, king.currentPos.y, null) };
					pn2.SendOrders(net.currentLockStepId, orders, p2.id);
					Program.Run(manager, "frames 300");
				}
				Assert.Equal(3, net.currentLockStepId);
				Assert.Contains(p1.thingsBattle, t => t.thingType.name == p1.race.recruitList[0].name);
				Assert.Contains(p2.thingsBattle, t => t.thingType.name == spearman.name);
			}
			finally
			{
				net?.ResetNetGame();
			}
		});
	}
}
