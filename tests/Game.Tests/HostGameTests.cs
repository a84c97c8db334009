using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// A host in this process and a second player program in another, each played through the player's commands as a
// person plays them; they meet over loopback on a free port, set through the game's port setting.
public class HostGameTests
{
	[Fact]
	public void HostAndASecondPlayerProgramPlayAMatchOverLoopback()
	{
		PlayerScene.Run(manager =>
		{
			Net net = manager.GetComponent<Net>();
			int port = PlayerScene.FreePort();
			manager.GetComponent<General>().defaultPort = port;
			using var second = new SecondPlayer();
			try
			{
				foreach (string command in new[] { "frames 300", "click ManageUI.ShowRacesMenu 1", "click NATTNetworkManager.StartToAutoCreatingNatMatch", "frames 10" })
					Program.Run(manager, command);
				second.Send("frames 300", "click NATTNetworkManager.JoinByIPAndPortComboString 127.0.0.1:" + port);
				// Both setups list both players; the host can't start before the second is ready, which it becomes by
				// picking its race (the orcs).
				Until(manager, () => Show(manager).Contains("nameText: Second"));
				Assert.Contains("nameText: Player", Show(manager));
				second.Shows(manager, "nameText: Player", "nameText: Second");
				// The second picks team 3 and a handicap of 60% in its slot, which the host's setup shows; the host's co-op
				// shows on both (the slots' co-op label in place of the team), then the match is PvP again.
				second.Send("click PlayerSlot#2.teamDD.set_value 3", "click PlayerSlot#2.handicapDD.set_value 2");
				Until(manager, () => Show(manager).Contains("Label: Team 3") && Show(manager).Contains("Label: 60%"));
				Program.Run(manager, "click ManageUI.coopToggle.set_isOn true");
				second.Shows(manager, "MPGameName: Co-op", "teamCoopText: Co-op");
				Program.Run(manager, "click ManageUI.coopToggle.set_isOn false");
				Program.Run(manager, "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0");
				Assert.Equal(net.startingGameCountDownOffValue, net.startingGameCountDown);
				second.Send("click PlayerSlot#2.SelectRace", "click RaceButton#2.Click", "click ManageUI.ShowMPMatchSetup");
				Until(manager, () => Show(manager).Contains("raceText: Orc"));
				Program.Run(manager, "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0");
				// The battle opens on both; the second buys a goblin beside its king (tile 3, 3) and each ends its turn.
				Until(manager, () => manager.GetComponent<General>().battleIsOngoing > 0);
				second.Shows(manager, "victoryConditionsText: Defeat all hostile kings to win");
				second.Send("key Escape", "click ThingButton#1.Click", "mouse 5 1.5", "frames 2", "key Mouse0", "key Mouse1", "frames 2", "key Space");
				Program.Run(manager, "key Escape");
				Program.Run(manager, "key Space");
				Until(manager, () => net.currentLockStepId == 1 && Show(manager).Contains("phaseText: Give orders"));
				// The goblin stands on both maps: pointed at and clicked, both show its panel with the same health.
				foreach (string command in new[] { "mouse 5 1.5", "frames 2", "key Mouse0", "frames 2" })
					Program.Run(manager, command);
				string health = Regex.Match(Show(manager), @"Name: Goblin\n(?s:.*?)\n(Text: \d+ / \d+)\n").Groups[1].Value;
				Assert.NotEqual("", health);
				second.Shows(manager, "phaseText: Give orders");
				second.Send("mouse 5 1.5", "frames 2", "key Mouse0", "frames 2");
				second.Shows(manager, "phaseText: Give orders", "Name: Goblin", health);
				// The next turn advances the lockstep on both, with the checksums of both rounds alike.
				second.Send("key Space");
				Program.Run(manager, "key Space");
				Until(manager, () => net.currentLockStepId == 2 && Show(manager).Contains("phaseText: Give orders"));
				Assert.Equal(0, net.checkSumMissMatches);
				// The second player's chat shows on the host; its surrender is the host's victory and its defeat. Each
				// leaving the battle gets the match's XP, the host at its victory, the second at its surrender.
				second.Send("click ManageChat.SendChatMessage Hello host");
				Until(manager, () => Show(manager).Contains("Second: </color>Hello host"));
				second.Send("click General.QuitOrSurrenderBattle");
				Until(manager, () => Show(manager).Contains("ScoreBig: Victory!"));
				Assert.Contains("Victory in multiplayer. +50 experience points rewarded!", Show(manager));
				second.Shows(manager, "ScoreBig: Defeat!");
				// Both go back to the setup, the second first (which marks it ready again), then the host, whose start
				// opens a second match.
				second.Send("click ManageUI.FromStatsToMPSetup");
				Until(manager, () => net.playerNets.Exists(pn => pn != net.myPlayerNet && pn.isReadyToStart > 0));
				Program.Run(manager, "click ManageUI.FromStatsToMPSetup");
				Program.Run(manager, "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 0");
				Until(manager, () => manager.GetComponent<General>().battleIsOngoing > 0);
				second.Shows(manager, "victoryConditionsText: Defeat all hostile kings to win");
				// The second leaves the running match: its start menu's level bar holds the XP of both matches it lost.
				// The host leaves its lobby and hosts no more, so the second's join is refused.
				second.Send("click ManageUI.QuitThisLobbyAndMatchSetup");
				second.Shows(manager, "text: 40 / 100");
				Program.Run(manager, "click ManageUI.QuitThisLobbyAndMatchSetup");
				second.Send("click NATTNetworkManager.JoinByIPAndPortComboString 127.0.0.1:" + port);
				Until(manager, () => second.Output.Contains("ClientDisconnected due to error: Connection refused"));
				Assert.DoesNotContain("Checksum missmatch", second.Output);
			}
			finally
			{
				net?.ResetNetGame();
			}
		});
	}

	[Fact]
	public void JoiningWhereNothingListensEndsInTheDisconnectWithItsError()
	{
		PlayerScene.Run(manager =>
		{
			int port = PlayerScene.FreePort();
			TextWriter errors = Console.Error;
			var log = new StringWriter();
			Console.SetError(log);
			try
			{
				Program.Run(manager, "frames 300");
				// An empty address, like a refused connection, ends in the disconnect with its error.
				Program.Run(manager, "click NATTNetworkManager.JoinByIPAndPortComboString");
				Until(manager, () => log.ToString().Contains("ClientDisconnected due to error"));
				Program.Run(manager, "click NATTNetworkManager.JoinByIPAndPortComboString 127.0.0.1:" + port);
				Until(manager, () => log.ToString().Contains("ClientDisconnected due to error: Connection refused"));
			}
			finally { Console.SetError(errors); }
			Assert.Null(manager.GetComponent<NATTNetworkManager>().client);
			Assert.Null(manager.GetComponent<Net>().myPlayerNet);
		});
	}


	// Runs this process's frames in real time, as the player does while no command comes, until done.
	static void Until(GameObject manager, Func<bool> done, int seconds = 120)
	{
		for (Stopwatch w = Stopwatch.StartNew(); !done(); Thread.Sleep(15))
		{
			Assert.True(w.Elapsed.TotalSeconds < seconds, "timed out");
			Program.Run(manager, "frames 1");
		}
	}

	static string Show(GameObject manager)
	{
		TextWriter console = Console.Out;
		var screen = new StringWriter();
		Console.SetOut(screen);
		try { Program.Run(manager, "show"); }
		finally { Console.SetOut(console); }
		return screen.ToString();
	}

	// The player program in another process with a data folder and a Steam user of its own, fed through its input.
	sealed class SecondPlayer : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

		public SecondPlayer()
		{
			var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.Environment["GAME_DATA_DIR"] = data;
			start.Environment["STEAM_USER_ID"] = "76561198000000002";
			start.Environment["STEAM_USER_NAME"] = "Second";
			process = Process.Start(start);
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public string Output { get { lock (output) return output.ToString(); } }

		public void Send(params string[] commands)
		{
			foreach (string command in commands)
				process.StandardInput.WriteLine(command);
			process.StandardInput.Flush();
		}

		// Looks at its screen (`show`) every second, while the host runs, until one look shows all the texts.
		public void Shows(GameObject manager, params string[] texts)
		{
			int from = 0;
			Stopwatch asked = null;
			Until(manager, () =>
			{
				if (asked != null && Array.TrueForAll(texts, Output.Substring(from).Contains))
					return true;
				if (asked == null || asked.ElapsedMilliseconds > 1000)
				{
					from = Output.Length;
					Send("show");
					asked = Stopwatch.StartNew();
				}
				return false;
			});
		}

		public void Dispose()
		{
			if (!process.HasExited)
			{
				Send("quit");
				if (!process.WaitForExit(20000))
					process.Kill(true);
			}
			process.Dispose();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
	}
}
