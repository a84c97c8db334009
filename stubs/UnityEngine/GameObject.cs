// Stand-in for UnityEngine.GameObject: components, activation, tags, Find (with the blank scene's placeholders).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_placeholder, m_dontDestroy, m_asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Attach(rect ? new RectTransform() : new Transform());
			EngineLoop.objects.Add(this);
		}
		internal static GameObject NewPlaceholder(string name, GameObject parent = null)
		{
			var g = new GameObject(name, true) { m_placeholder = true };
			if (parent != null) g.transform.Attach(parent.transform, false);
			return g;
		}
		internal void Attach(Component c) { c.m_go = this; m_components.Add(c); if (c is MonoBehaviour b) EngineLoop.behaviours.Add(b); }

		public Transform transform => (Transform)m_components[0];
		public GameObject gameObject => this;
		public bool activeSelf => m_active;
		public bool activeInHierarchy { get { for (Transform t = transform; t != null; t = t.m_parent) if (!t.gameObject.m_active) return false; return !m_destroyed; } }
		public bool active => activeInHierarchy;
		internal bool isAsset { get { for (Transform t = transform; t != null; t = t.m_parent) if (t.gameObject.m_asset) return true; return false; } }
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (m_active == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_active = value;
			if (was != activeInHierarchy) { if (value) EngineLoop.ActivateTree(this); else EngineLoop.DeactivateTree(this); }
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.BecomeRect();
				return type.IsInstanceOfType(transform) ? transform : null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (type.Assembly != typeof(Object).Assembly) FillSerialized(c, this, 0, new HashSet<Type>());
			if (c is MonoBehaviour b && activeInHierarchy) EngineLoop.Activate(b);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (c && type.IsInstanceOfType(c)) return c;
			// On a placeholder, a missing concrete component is added and returned, where Unity's
			// GetComponent returns null for a component the object lacks.
			if (m_placeholder && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface) return AddComponent(type);
			return null;
		}
		public T[] GetComponents<T>() => m_components.Where(c => c && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (T c in Gather<T>(this, includeInactive)) return c;
			return m_placeholder ? GetComponent<T>() : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Gather<T>(this, includeInactive).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
				foreach (Component c in t.gameObject.m_components) if (c && c is T r && t.gameObject.activeInHierarchy) return r;
			return default;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			for (Transform t = transform; t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents<T>());
			return l.ToArray();
		}
		static IEnumerable<T> Gather<T>(GameObject g, bool inactive)
		{
			if (!inactive && !g.activeInHierarchy) yield break;
			foreach (Component c in g.m_components.ToArray()) if (c && c is T r) yield return r;
			foreach (Transform ch in g.transform.m_children.ToArray())
				foreach (T r in Gather<T>(ch.gameObject, inactive)) yield return r;
		}

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject g in EngineLoop.objects)
			{
				if (!g || !g.activeInHierarchy || g.isAsset) continue;
				if (g.name == name) return g;
				int i = path.IndexOf('/');
				if (i > 0 && g.transform.m_parent == null && g.name == path.Substring(0, i))
				{
					Transform t = g.transform.Find(path.Substring(i + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			// A name that matches nothing returns a new placeholder object here, where Unity's
			// GameObject.Find returns null, so this stub's Find never returns null.
			return NewPlaceholder(name);
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// An unknown tag gives null here, where Unity throws a UnityException for a tag not
		/// defined in the Tag Manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.objects.FirstOrDefault(g => g && g.activeInHierarchy && !g.isAsset && g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.Where(g => g && g.activeInHierarchy && !g.isAsset && g.tag == tag).ToArray();
	}
}
