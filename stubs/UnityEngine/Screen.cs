// Stand-in for UnityEngine.Screen, Resolution, Cursor, CursorMode and SystemInfo: a 1920x1080 display whose window
// size and full-screen flag hold what was set; the window size is kept in PlayerPrefs, as the engine's player keeps
// it for the next run.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		static Resolution R(int w, int h) => new Resolution { width = w, height = h };
		public static Resolution currentResolution => R(1920, 1080);
		public static Resolution[] resolutions => new[] { R(1280, 720), R(1280, 800), R(1366, 768), R(1600, 900), R(1920, 1080) };
		public static int width => PlayerPrefs.GetInt("Screenmanager Resolution Width", currentResolution.width);
		public static int height => PlayerPrefs.GetInt("Screenmanager Resolution Height", currentResolution.height);
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
			fullScreen = fullscreen;
		}
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static Texture2D current;
		public static Vector2 hotspot;
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; Cursor.hotspot = hotspot; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(
			SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}
}
