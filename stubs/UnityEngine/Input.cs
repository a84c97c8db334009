// Stand-in for UnityEngine.Input: keys, mouse and axes, fed from outside (the player or a test) through the public setters below.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), once = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		/// <summary>
		/// An axis not set this frame reads 0 here, where Unity throws an ArgumentException for an
		/// axis name not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

		// Feeding: a press lasts one frame; SetKey holds a key until released; an axis value lasts one frame.
		public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); once.Add(key); }
		public static void SetKey(KeyCode key, bool pressed) { if (!pressed) { held.Remove(key); once.Remove(key); } else if (held.Add(key)) down.Add(key); }
		public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);
		public static void ClickMouse(int button) => PressKey(KeyCode.Mouse0 + button);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		internal static void EndFrame() { down.Clear(); foreach (KeyCode k in once) held.Remove(k); once.Clear(); axes.Clear(); }
		internal static void Reset() { EndFrame(); held.Clear(); mousePosition = Vector3.zero; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
