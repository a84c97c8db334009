using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			manager.GetComponent<General>().defaultPort = port;
			using var second = new SecondPlayer();
			try
			{
				foreach (string command in new[] { "frames 300", "click ManageUI.ShowRacesMenu 1", "click NATTNetworkManager.StartToAutoCreatingNatMatch", "frames 10" })
					Program.Run(manager, command);
				second.Send("frames 300", "click NATTNetworkManager.JoinByIPAndPortComboString 127.0.0.1:" + port);
				// Both setups list both players.
				Until(manager, () => Show(manager).Contains("nameText: Second"));
				Assert.Contains("nameText: Player", Show(manager));
				second.Shows(manager, "nameText: Player", "nameText: Second");
				// The host starts, the battle opens on both, each ends its turn and the lockstep advances on both.
				Program.Run(manager, "click Net.CheckToStartGameOrSendStartGameRequestAsHostRightsPlayer 1");
				Until(manager, () => manager.GetComponent<General>().battleIsOngoing > 0);
				second.Shows(manager, "victoryConditionsText: Defeat all hostile kings to win");
				second.Send("key Escape", "key Space");
				Program.Run(manager, "key Escape");
				Program.Run(manager, "key Space");
				Until(manager, () => net.currentLockStepId == 1 && Show(manager).Contains("phaseText: Give orders"));
				second.Shows(manager, "phaseText: Give orders");
				second.Send("key Space");
				Program.Run(manager, "key Space");
				Until(manager, () => net.currentLockStepId == 2 && Show(manager).Contains("phaseText: Give orders"));
				Assert.Equal(0, net.checkSumMissMatches);
				// The second player's chat shows on the host; its surrender is the host's victory and its defeat.
				second.Send("click ManageChat.SendChatMessage Hello host");
				Until(manager, () => Show(manager).Contains("Second: </color>Hello host"));
				second.Send("click General.QuitOrSurrenderBattle");
				Until(manager, () => Show(manager).Contains("ScoreBig: Victory!"));
				second.Shows(manager, "ScoreBig: Defeat!");
				Assert.DoesNotContain("Checksum missmatch", second.Output);
			}
			finally
			{
				net?.ResetNetGame();
			}
		});
	}

	// Runs the host's frames in real time, as the player does while no command comes, until done.
	static void Until(GameObject manager, Func<bool> done, int seconds = 60)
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
