// Stand-in for the engine's player loop: the scene's objects, script messages, coroutines, Invoke timers, frame-end destruction, network messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Msg = UnityEngine.MonoBehaviour.Msg;

namespace UnityEngine
{
	/// <summary>
	/// RunFrame advances the clocks by a fixed frameDeltaTime. It then runs pending Starts, as many
	/// FixedUpdate steps as fit the scaled time, Update, coroutines, Invoke timers, Starts again,
	/// LateUpdate, a single OnGUI and end-of-frame coroutines. Last come due timed destroys, then
	/// the destroy queue until it stays empty, then the purge of dead entries. A script enabled
	/// during Update gets Start before LateUpdate of the same frame. Broadcasts reach only
	/// behaviours listed when the broadcast began. During LoadScene, Awake waits until build
	/// returns. Reset marks leftovers destroyed without calling OnDisable or OnDestroy.
	/// </summary>
	public static class EngineLoop
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double time; internal float repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static List<MonoBehaviour> sceneLoad;
		static bool sceneBuilding;
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<(Object obj, double time)> timedDestroys = new List<(Object, double)>();
		internal static int fixedSteps;

		public static float frameDeltaTime = 1f / 60f;
		public static bool QuitRequested { get; set; }

		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) RunFrame(); }

		public static void RunFrame()
		{
			Time.frameCount++;
			Time.m_unscaledDeltaTime = frameDeltaTime;
			Time.m_unscaledTime += frameDeltaTime;
			Time.m_deltaTime = frameDeltaTime * Time.timeScale;
			Time.m_time += Time.m_deltaTime;
			Networking.NetworkIdentity.UNetStaticUpdate();
			RunStarts();
			while (Time.fixedDeltaTime > 0 && Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time)
			{
				Time.m_fixedTime += Time.fixedDeltaTime;
				fixedSteps++;
				Time.inFixedStep = true;
				try { Broadcast(Msg.FixedUpdate); Resume(Coroutine.Phase.Fixed); }
				finally { Time.inFixedStep = false; }
			}
			Broadcast(Msg.Update);
			Resume(Coroutine.Phase.Update);
			RunInvokes();
			RunStarts();
			Broadcast(Msg.LateUpdate);
			Broadcast(Msg.OnGUI);
			Resume(Coroutine.Phase.EndOfFrame);
			foreach (var d in timedDestroys.Where(d => d.time <= Time.m_time).ToList()) { timedDestroys.Remove(d); QueueDestroy(d.obj, 0); }
			while (destroyQueue.Count > 0)
			{
				Object[] q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
			objects.RemoveAll(g => g.m_destroyed);
			behaviours.RemoveAll(b => b.m_destroyed);
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
		}

		// Called when the player ends: OnApplicationQuit for every script, then the settings are written.
		public static void Shutdown()
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b) Call(b, Msg.OnApplicationQuit);
			PlayerPrefs.Save();
		}

		// Empties the scene (tests); the objects left behind count as destroyed.
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingStart.Clear(); destroyQueue.Clear(); timedDestroys.Clear();
			fixedSteps = 0; QuitRequested = false;
			Time.Reset(); Input.Reset(); Resources.Reset();
		}

		// Scene change: everything not kept by DontDestroyOnLoad goes.
		public static void UnloadScene()
		{
			foreach (GameObject g in objects.ToArray()) if (g && g.transform.m_parent == null && !g.m_dontDestroy) DestroyNow(g);
		}

		internal static void Call(MonoBehaviour b, Msg msg)
		{
			MethodInfo m = b.Messages[(int)msg];
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator e && b.m_go.activeInHierarchy) StartRoutine(b, e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
		}

		static void Broadcast(Msg msg)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.m_live && b.m_started && !b.m_destroyed && b.Messages[(int)msg] != null) Call(b, msg);
			}
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] l = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour b in l)
				{
					if (b.m_destroyed || b.m_started) continue;
					if (!b.m_live) { b.m_startQueued = false; continue; }
					b.m_started = true;
					Call(b, Msg.Start);
				}
			}
		}

		// Scene load: build makes the scene's objects, then the engine wakes them object by object,
		// each object's scripts together. Scene objects that the blank scene makes on first use
		// while another object wakes come after it.
		public static void LoadScene(Action build)
		{
			List<MonoBehaviour> l = sceneLoad = new List<MonoBehaviour>();
			try
			{
				sceneBuilding = true;
				build();
				sceneBuilding = false;
				for (int i = 0; i < l.Count; i++)
				{
					MonoBehaviour b = l[i];
					if (b.m_awoken || b.m_destroyed || !b.m_go.activeInHierarchy || b.m_go.isAsset) continue;
					b.m_awoken = true;
					Call(b, Msg.Awake);
					Activate(b);
				}
			}
			finally { sceneLoad = null; sceneBuilding = false; }
		}

		// The blank scene's prefab: an asset outside the scene, whose scripts get no messages and
		// which no Find finds; its clones are in the scene.
		public static void MakeAsset(GameObject prefab) => prefab.m_asset = true;

		internal static void Activate(MonoBehaviour b)
		{
			if (b.m_go.isAsset) return;
			if (sceneLoad != null && !b.m_awoken && (sceneBuilding || b.m_go.m_placeholder)) { sceneLoad.Add(b); return; }
			if (!b.m_awoken) { b.m_awoken = true; Call(b, Msg.Awake); }
			if (b.m_destroyed || b.m_live || !b.m_enabled || !b.m_go.activeInHierarchy) return;
			b.m_live = true;
			Call(b, Msg.OnEnable);
			if (!b.m_startQueued) { b.m_startQueued = true; pendingStart.Add(b); }
		}

		internal static void Deactivate(MonoBehaviour b, bool objectGoes)
		{
			if (objectGoes) StopRoutines(b);
			if (!b.m_live) return;
			b.m_live = false;
			Call(b, Msg.OnDisable);
		}

		internal static void ActivateTree(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour b && !b.m_destroyed && g.activeInHierarchy) Activate(b);
			foreach (Transform t in g.transform.m_children.ToArray()) if (t.gameObject.m_active) ActivateTree(t.gameObject);
		}

		internal static void DeactivateTree(GameObject g)
		{
			foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour b && !b.m_destroyed) Deactivate(b, true);
			foreach (Transform t in g.transform.m_children.ToArray()) if (t.gameObject.m_active) DeactivateTree(t.gameObject);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void Finished(Coroutine c) { foreach (Coroutine w in coroutines.ToArray()) if (w.WaitsFor(c)) w.Step(); }

		internal static void StopRoutines(MonoBehaviour b) { foreach (Coroutine c in coroutines) if (c.owner == (object)b) c.Stop(); }

		static void Resume(Coroutine.Phase phase)
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done) continue;
				if (c.owner.m_destroyed || !c.owner.m_go.activeInHierarchy) { c.Stop(); continue; }
				if (c.Ready(phase)) c.Step();
			}
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) =>
			invokes.Add(new Invocation { owner = b, method = method, time = Time.m_time + time, repeat = repeat });

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.time <= Time.m_time).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (i.owner.m_destroyed) { invokes.Remove(i); continue; }
				MethodInfo m = MonoBehaviour.FindMethod(i.owner.GetType(), i.method);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
				try { m.Invoke(i.owner, null); }
				catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			}
		}

		internal static void QueueDestroy(Object o, float t)
		{
			if (!o || o.m_destroyQueued) return;
			if (t > 0) { timedDestroys.Add((o, Time.m_time + t)); return; }
			o.m_destroyQueued = true;
			destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			switch (o)
			{
				case GameObject g:
					DeactivateTree(g);
					DestroyTree(g);
					g.transform.m_parent?.m_children.Remove(g.transform);
					g.transform.m_parent = null;
					break;
				case Transform:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				case Component c:
					if (c is MonoBehaviour b) Ending(b);
					c.gameObject.m_components.Remove(c);
					c.m_destroyed = true;
					break;
				default:
					o.m_destroyed = true;
					break;
			}
		}

		static void Ending(MonoBehaviour b)
		{
			Deactivate(b, true);
			invokes.RemoveAll(i => i.owner == (object)b);
			if (b.m_awoken && !b.m_destroyed) Call(b, Msg.OnDestroy);
			b.m_destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour b) Ending(b);
			foreach (Transform t in g.transform.m_children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in g.m_components) c.m_destroyed = true;
			g.m_destroyed = true;
		}
	}
}
