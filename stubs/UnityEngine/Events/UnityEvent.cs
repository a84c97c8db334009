// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent lists of listeners, called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase<TAction> where TAction : Delegate
	{
		protected readonly List<TAction> listeners = new List<TAction>();
		public void AddListener(TAction call) { if (call != null) listeners.Add(call); }
		/// <summary>
		/// Removes only the first matching registration, whereas Unity's RemoveListener drops every
		/// match.
		/// </summary>
		public void RemoveListener(TAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
	}
}
