// Stand-in for UnityEngine.MonoBehaviour: script base whose messages the EngineLoop calls by reflection; coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines and Invoke calls are kept in EngineLoop's shared lists, matched by owner.
	/// Messages maps each Msg name to the script's parameterless instance method of that name,
	/// searched from its type up to MonoBehaviour (null if absent), cached per type.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_live, m_startQueued, m_started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_go == null || !m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartRoutine(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in EngineLoop.coroutines) if (c.owner == this && c.Holds(routine)) c.Stop(); }
		public void StopAllCoroutines() => EngineLoop.StopRoutines(this);

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(i => i.owner == this && i.method == methodName);

		public static void print(object message) => Debug.Log(message);

		internal enum Msg { Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnGUI }
		static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();
		internal MethodInfo[] Messages
		{
			get
			{
				Type type = GetType();
				if (cache.TryGetValue(type, out MethodInfo[] m)) return m;
				string[] names = Enum.GetNames(typeof(Msg));
				m = new MethodInfo[names.Length];
				for (int i = 0; i < names.Length; i++) m[i] = FindMethod(type, names[i]);
				return cache[type] = m;
			}
		}
		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (mi != null) return mi;
			}
			return null;
		}
	}
}
