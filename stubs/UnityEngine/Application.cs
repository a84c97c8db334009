// Stand-in for UnityEngine.Application: data folders (the shipped Data folder beside the program; saves under GAME_DATA_DIR
// or a folder under the home), Quit ends the EngineLoop.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "rts-game");
				Directory.CreateDirectory(d);
				return d;
			}
		}
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static bool isEditor => false;
		public static bool isFocused => true;
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
		public static void Quit() => EngineLoop.QuitRequested = true;
	}
}
