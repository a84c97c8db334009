// Stand-in for UnityEngine.Time: clocks advanced by EngineLoop.RunFrame with a fixed frame step.
using System.Diagnostics;

namespace UnityEngine
{
	/// <summary>
	/// Time moves only when RunFrame runs, never by the wall clock, except realtimeSinceStartup.
	/// Inside a fixed step, time and deltaTime give the fixed values.
	/// </summary>
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static float m_deltaTime, m_unscaledDeltaTime;
		internal static double m_time, m_unscaledTime, m_fixedTime;
		internal static bool inFixedStep;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : m_deltaTime;
		public static float unscaledDeltaTime => m_unscaledDeltaTime;
		public static float time => (float)(inFixedStep ? m_fixedTime : m_time);
		public static float unscaledTime => (float)m_unscaledTime;
		public static float fixedTime => (float)m_fixedTime;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
		internal static void Reset() { m_deltaTime = m_unscaledDeltaTime = 0; m_time = m_unscaledTime = m_fixedTime = 0; inFixedStep = false; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
	}
}
