// Stand-in for UnityEngine.Resources: there is no packed art, so each path gives a blank asset of the asked type named after the path (a GameObject is a prefab, outside the scene).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (loaded.TryGetValue((path, systemTypeInstance), out Object o) && o) return o;
			o = loaded[(path, systemTypeInstance)] = Object.Placeholder(systemTypeInstance, path);
			if (o is GameObject g) g.m_asset = true;
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object => Load<T>(path) is T o ? new[] { o } : new T[0];
		internal static void Reset() => loaded.Clear();
	}
}
