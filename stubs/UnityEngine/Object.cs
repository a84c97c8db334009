// Stand-in for UnityEngine.Object: names, destroyed-equals-null, Instantiate (deep clone with remapped references), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// A destroyed Object compares equal to null, as in Unity. Instantiate of a GameObject or
	/// Component clones the whole tree: it makes fresh components of the same types, then copies
	/// fields through a map from original parts to clone parts. Unlike Unity, a non-GameObject
	/// asset is only shallow-copied with MemberwiseClone. Nested values deeper than ten levels,
	/// framework types and non-event delegates keep whatever the clone's constructor gave them.
	/// FillSerialized fills null serialized reference fields of scripts with empty strings, arrays,
	/// lists, new objects, and blank placeholder objects or assets, where Unity leaves an
	/// unassigned object reference null.
	/// </summary>
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed, m_destroyQueued;
		public virtual string name { get => m_name; set => m_name = value ?? ""; }

		static bool Alive(Object o) => (object)o != null && !o.m_destroyed;
		public static bool operator ==(Object a, Object b) { bool la = Alive(a), lb = Alive(b); return la && lb ? ReferenceEquals(a, b) : la == lb; }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, false, default, default);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, true, position, rotation);

		public static void Destroy(Object obj, float t = 0f) => EngineLoop.QueueDestroy(obj, t);
		public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.m_dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => FindAll(type).ToArray();
		static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject g in EngineLoop.objects.ToArray())
			{
				if (!g || !g.activeInHierarchy || g.isAsset) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.m_components.ToArray()) if (c && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// Cloning: the engine copies serialized data; references to the original's own parts go to the clone's parts.
		static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 pos, Quaternion rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.m_destroyQueued = false;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject g = CloneTree(src, map);
			foreach (var kv in map.ToArray())
				if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
			g.name = src.name + "(Clone)";
			Transform t = g.transform;
			if (parent != null) t.Attach(parent, worldStays);
			if (placed) { t.position = pos; t.rotation = rot; }
			if (g.activeInHierarchy) EngineLoop.ActivateTree(g);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, src.transform is RectTransform);
			g.m_active = src.m_active; g.tag = src.tag; g.layer = src.layer; g.m_placeholder = src.m_placeholder;
			map[src] = g; map[src.transform] = g.transform;
			foreach (Component c in src.m_components.Skip(1))
			{
				if (!c) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.m_children)
			{
				GameObject cg = CloneTree(ch.gameObject, map);
				cg.transform.m_parent = g.transform;
				g.transform.m_children.Add(cg.transform);
			}
			return g;
		}

		static readonly Assembly StubAsm = typeof(Object).Assembly;
		static bool IsFramework(Type t) { string n = t.Assembly.GetName().Name; return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard"; }
		internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool stub = t.Assembly == StubAsm;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsNotSerialized || (!stub && !IsSerialized(f))) continue;
					if (f.IsInitOnly)
					{
						if (f.GetValue(src) is IList sl && f.GetValue(dst) is IList dl && !dl.IsFixedSize && CopyValue(sl, map, depth, out object cl)) { dl.Clear(); foreach (object x in (IList)cl) dl.Add(x); }
						continue;
					}
					if (CopyValue(f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
				}
			}
		}

		static bool CopyValue(object v, Dictionary<object, object> map, int depth, out object r)
		{
			r = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object u) { if (map.TryGetValue(u, out object m)) r = m; return true; }
			// A listener the scene gave a prefab's control (a UnityAction) calls the clone's parts.
			if (v is Delegate d)
			{
				if (d.GetType().Namespace != "UnityEngine.Events" || d.Target == null || !CopyValue(d.Target, map, depth + 1, out object target)) return false;
				r = Delegate.CreateDelegate(d.GetType(), target, d.Method); return true;
			}
			if (depth > 10) return false;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { if (!CopyValue(a.GetValue(i), map, depth + 1, out object e)) return false; n.SetValue(e, i); }
				r = n; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { if (!CopyValue(x, map, depth + 1, out object e)) return false; n.Add(e); }
				r = n; return true;
			}
			if (IsFramework(t) || !(t.Assembly == StubAsm || t.IsDefined(typeof(SerializableAttribute), false) || t.IsDefined(typeof(CompilerGeneratedAttribute), false))) return false;
			object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, o, map, depth + 1);
			r = o; return true;
		}

		// The blank scene: serialized fields of an added component are filled as the engine's loader would;
		// the placeholder parts are children of the object that holds the component.
		internal static void FillSerialized(object o, GameObject owner, int depth, HashSet<Type> path)
		{
			for (Type t = o.GetType(); t != null && t.Assembly != StubAsm && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!IsSerialized(f) || f.FieldType.IsValueType || f.GetValue(o) != null) continue;
					object v = MakeValue(f.FieldType, f.Name, owner, depth, path);
					if (v != null) f.SetValue(o, v);
				}
		}

		static object MakeValue(Type ft, string name, GameObject owner, int depth, HashSet<Type> path)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (typeof(Object).IsAssignableFrom(ft)) return ft.Assembly == StubAsm ? Placeholder(ft, name, owner) : null;
			if (!ft.IsClass || ft.IsAbstract || ft.IsGenericType || typeof(Delegate).IsAssignableFrom(ft) || IsFramework(ft)
				|| !(ft.Assembly == StubAsm || ft.IsDefined(typeof(SerializableAttribute), false)) || depth >= 7 || path.Contains(ft)
				|| ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return null;
			object o = Activator.CreateInstance(ft, true);
			path.Add(ft);
			FillSerialized(o, owner, depth + 1, path);
			path.Remove(ft);
			return o;
		}

		internal static Object Placeholder(Type ft, string name, GameObject owner = null)
		{
			if (ft == typeof(GameObject)) return GameObject.NewPlaceholder(name, owner);
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract) return null;
				GameObject g = GameObject.NewPlaceholder(name, owner);
				return typeof(Transform).IsAssignableFrom(ft) ? g.transform : g.AddComponent(ft);
			}
			return NewAsset(ft, name);
		}

		internal static Object NewAsset(Type ft, string name)
		{
			if (ft.IsAbstract) return null;
			var o = (Object)(ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft));
			o.name = name;
			return o;
		}
	}
}
