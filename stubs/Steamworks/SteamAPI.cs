// Stand-in for Steamworks.NET's SteamAPI, Callback<T> and CallResult<T>: one local user (STEAM_USER_ID,
// STEAM_USER_NAME, STEAM_APP_ID, STEAM_LANGUAGE), results queued in process and delivered on RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool on;
		internal static ulong userId;
		internal static string userName, language;
		internal static uint appId;
		static ulong lastCall;
		static readonly Queue<Action> queue = new Queue<Action>();
		static readonly Dictionary<Type, List<object>> callbacks = new Dictionary<Type, List<object>>();
		static readonly Dictionary<ulong, object> pending = new Dictionary<ulong, object>();

		static string Env(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		public static bool Init()
		{
			userId = ulong.TryParse(Env("STEAM_USER_ID", ""), out ulong id) && id > 0 ? id : 76561198000000001;
			userName = Env("STEAM_USER_NAME", "Player");
			appId = uint.TryParse(Env("STEAM_APP_ID", ""), out uint app) && app > 0 ? app : 480;
			language = Env("STEAM_LANGUAGE", "english");
			// A new session has its stats and achievements once it asks for them.
			SteamUserStats.received = false;
			return on = true;
		}

		public static void Shutdown()
		{
			SteamMatchmaking.LeaveAll();
			on = false;
			queue.Clear();
			callbacks.Clear();
			pending.Clear();
		}

		public static void RunCallbacks()
		{
			for (int n = queue.Count; n > 0 && queue.Count > 0; n--) queue.Dequeue()();
		}

		internal static void Register<T>(Callback<T> c)
		{
			if (!callbacks.TryGetValue(typeof(T), out var list)) callbacks[typeof(T)] = list = new List<object>();
			list.Add(c);
		}

		internal static void Bind(ulong call, object result)
		{
			if (call != 0) pending[call] = result;
		}

		internal static void Unbind(ulong call, object result)
		{
			if (pending.TryGetValue(call, out var r) && r == result) pending.Remove(call);
		}

		// Queues data for the CallResult set on the returned handle and, when broadcast, for every Callback<T>.
		internal static SteamAPICall_t Post<T>(T data, bool broadcast = false, Action delivered = null)
		{
			ulong call = ++lastCall;
			queue.Enqueue(() =>
			{
				if (pending.Remove(call, out var r)) ((CallResult<T>)r).Deliver(data);
				if (broadcast && callbacks.TryGetValue(typeof(T), out var list))
					foreach (Callback<T> c in list.ToArray()) c.func(data);
				delivered?.Invoke();
			});
			return new SteamAPICall_t(call);
		}
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		internal DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			var c = new Callback<T> { func = func };
			SteamAPI.Register(c);
			return c;
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;
		ulong call;

		public CallResult(APIDispatchDelegate func = null) { this.func = func; }

		public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

		// A new Set replaces the call this result was waiting for, as in Steamworks.NET.
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			SteamAPI.Unbind(call, this);
			call = hAPICall.m_SteamAPICall;
			SteamAPI.Bind(call, this);
		}

		internal void Deliver(T data)
		{
			call = 0;
			func?.Invoke(data, false);
		}
	}
}
