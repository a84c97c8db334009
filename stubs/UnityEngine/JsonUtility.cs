// Stand-in for UnityEngine.JsonUtility: the engine's JSON form of public and [SerializeField] fields
// ([Serializable] classes nested, arrays and List<T>, enums as numbers, null strings/arrays/classes written empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, SkipValidation = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, obj.GetType(), 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default;
			try
			{
				using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				// For a UnityEngine.Object type such as a MonoBehaviour, ReadValue finds no
				// serializable class and this returns null, where Unity throws an
				// ArgumentException saying it cannot deserialize to new instances of that type.
				return (T)ReadValue(doc.RootElement, typeof(T), null, 0);
			}
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			var chain = new List<Type>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
			foreach (Type b in chain)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Supported(f.FieldType, true))
						yield return f;
		}

		static bool IsClass(Type t) => !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsAbstract && !t.IsInterface
			&& t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);

		static Type Element(Type t) => t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static bool Supported(Type t, bool allowList)
		{
			if (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr) || t.IsEnum || t == typeof(string)) return true;
			Type e = Element(t);
			if (e != null) return allowList && Supported(e, false);
			return IsClass(t);
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
		{
			w.WriteStartObject();
			if (obj == null) obj = Create(t);
			foreach (FieldInfo f in Fields(t))
			{
				if (depth >= MaxDepth && IsClass(f.FieldType)) continue;
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float) || t == typeof(double))
			{
				double d = Convert.ToDouble(v);
				if (double.IsFinite(d)) { if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d); }
				else w.WriteRawValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity", true);
			}
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t == typeof(char)) w.WriteNumberValue((char)v);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (Element(t) is Type e)
			{
				w.WriteStartArray();
				if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
				w.WriteEndArray();
			}
			else WriteObject(w, v, t, depth);
		}

		static object Create(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo c
				? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static object ReadValue(JsonElement j, Type t, object existing, int depth)
		{
			switch (j.ValueKind)
			{
				case JsonValueKind.Null: return t.IsValueType ? existing : null;
				case JsonValueKind.True: case JsonValueKind.False:
					return t == typeof(bool) ? j.GetBoolean() : existing;
				case JsonValueKind.String:
					if (t == typeof(string)) return j.GetString();
					if (t.IsEnum && Enum.TryParse(t, j.GetString(), out object ev)) return ev;
					return existing;
				case JsonValueKind.Number:
					if (t.IsEnum) return Enum.ToObject(t, j.TryGetInt64(out long el) ? el : (long)j.GetDouble());
					if (t == typeof(float)) return (float)j.GetDouble();
					if (t == typeof(double)) return j.GetDouble();
					if (t == typeof(ulong)) return j.TryGetUInt64(out ulong ul) ? ul : (ulong)j.GetDouble();
					if (t == typeof(bool)) return j.GetDouble() != 0;
					if (t.IsPrimitive) return Convert.ChangeType(j.TryGetInt64(out long l) ? l : (long)Math.Round(j.GetDouble()), t);
					return existing;
				case JsonValueKind.Array:
					Type e = Element(t);
					if (e == null) return existing;
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
					foreach (JsonElement item in j.EnumerateArray()) list.Add(ReadValue(item, e, e.IsValueType ? Activator.CreateInstance(e) : null, depth + 1));
					if (!t.IsArray) return list;
					Array arr = Array.CreateInstance(e, list.Count);
					list.CopyTo(arr, 0);
					return arr;
				case JsonValueKind.Object:
					if (!IsClass(t) || depth > MaxDepth) return existing;
					object obj = existing ?? Create(t);
					foreach (FieldInfo f in Fields(t))
						if (j.TryGetProperty(f.Name, out JsonElement fj)) f.SetValue(obj, ReadValue(fj, f.FieldType, f.GetValue(obj), depth + 1));
					return obj;
			}
			return existing;
		}
	}
}
