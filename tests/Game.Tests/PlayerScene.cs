using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;

// Runs a test on the scene the player builds, started where the README runs it (the repository
// root, beside the shipped maps) with a data folder of its own.
public static class PlayerScene
{
	// afterRestart, when given, runs on the scene of a second start on the same data folder, after
	// the first has quit as the player does.
	public static void Run(Action<GameObject> test, int seed = 0, Action<GameObject> afterRestart = null, [CallerFilePath] string source = "")
	{
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		string cwd = Environment.CurrentDirectory, oldData = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(source), "..", "..");
		try
		{
			EngineLoop.Reset();
			if (seed != 0)
				UnityEngine.Random.InitState(seed);
			test(Program.BuildScene());
			if (afterRestart != null)
			{
				EngineLoop.Shutdown();
				EngineLoop.Reset();
				afterRestart(Program.BuildScene());
			}
		}
		finally
		{
			EngineLoop.Reset();
			Environment.CurrentDirectory = cwd;
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldData);
			Directory.Delete(data, true);
		}
	}

	// A loopback port where nothing listens now.
	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
