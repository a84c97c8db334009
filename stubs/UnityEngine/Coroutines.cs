// Stand-in for the engine's coroutine types: yield instructions and the Coroutine handle that the EngineLoop steps.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_done;
		public bool isDone { get => m_done; protected internal set { if (m_done == value) return; m_done = value; if (value) completed?.Invoke(this); } }
		public float progress { get; protected internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
	}

	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				// Counts Time.unscaledTime, which holds still within a frame, whereas Unity's
				// version counts real time since startup.
				if (until < 0) until = Time.unscaledTime + waitTime;
				if (Time.unscaledTime < until) return true;
				until = -1f;
				return false;
			}
		}
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		int waitFrame, waitFixed;
		double until;

		internal bool Holds(IEnumerator e) => stack.Contains(e);
		internal bool WaitsFor(Coroutine c) => !done && wait == c && Time.frameCount > waitFrame;
		internal void Stop() { done = true; stack.Clear(); }

		internal bool Ready(Phase phase)
		{
			if (done) return false;
			switch (wait)
			{
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Phase.Fixed && EngineLoop.fixedSteps > waitFixed;
			}
			if (phase != Phase.Update || Time.frameCount <= waitFrame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= until;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				case CustomYieldInstruction y: return !y.keepWaiting;
				default: return true;
			}
		}

		// Runs until the next yield that has to wait.
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { done = true; EngineLoop.Finished(this); return; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; }
				else if (y is IEnumerator inner) { stack.Push(inner); continue; }
				else if (y is Coroutine c && c.done) continue;
				else if (y is AsyncOperation a && a.isDone) continue;
				wait = y;
				waitFrame = Time.frameCount;
				waitFixed = EngineLoop.fixedSteps;
				if (y is WaitForSeconds w) until = Time.time + w.m_Seconds;
				return;
			}
		}
	}
}
