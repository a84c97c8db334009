using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Solrania
{
	/// <summary>
	/// One JSON value (null, bool, number, string, array, object) with its text (Parse, Print) and
	/// its mapping to C# values (FromObject, ToObject). A class is an object of its public fields
	/// and get/set properties under their C# names, base class members included; List&lt;T&gt; is
	/// an array, Dictionary&lt;string, T&gt; an object, an enum and a Timestamp a number, a Variant
	/// the value it holds.
	/// </summary>
	public class JSONObject
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		// null, bool, string (also the text of a number), List<JSONObject> or Dictionary<string, JSONObject>
		object v;
		bool isNum;

		JSONObject(object _v, bool _isNum = false) { v = _v; isNum = _isNum; }

		public static JSONObject FromObject(object o)
		{
			if (o == null) return new JSONObject(null);
			if (o is JSONObject) return (JSONObject)o;
			if (o is Variant) return ((Variant)o).Value ?? new JSONObject(null);
			if (o is Timestamp) return new JSONObject(((Timestamp)o).value.ToString(inv), true);
			if (o is string || o is char) return new JSONObject(o.ToString());
			if (o is bool) return new JSONObject(o);
			if (o is Enum) return new JSONObject(Enum.Format(o.GetType(), o, "D"), true);
			if (o.GetType().IsPrimitive || o is decimal) return double.IsFinite(Convert.ToDouble(o, inv)) ? new JSONObject(Convert.ToString(o, inv), true) : new JSONObject(null);
			if (o is IDictionary) {
				var d = new Dictionary<string, JSONObject>();
				foreach (DictionaryEntry e in (IDictionary)o) d[Convert.ToString(e.Key, inv)] = FromObject(e.Value);
				return new JSONObject(d);
			}
			if (o is IEnumerable) {
				var a = new List<JSONObject>();
				foreach (object e in (IEnumerable)o) a.Add(FromObject(e));
				return new JSONObject(a);
			}
			var m = new Dictionary<string, JSONObject>();
			foreach (MemberInfo mi in Members(o.GetType())) m[mi.Name] = FromObject(mi is FieldInfo ? ((FieldInfo)mi).GetValue(o) : ((PropertyInfo)mi).GetValue(o));
			return new JSONObject(m);
		}

		/// <summary>
		/// Fills template (a fresh object) from this value and returns it; the template's type, or
		/// type when given, says what to build. Keys missing from the JSON keep the template's
		/// values, a JSON null gives null, and a value of the wrong kind keeps the template's value.
		/// ignoreCase also matches keys that differ from the member names in case only. A boxed
		/// number as the template only asks for a number: a whole one comes back as a long, any
		/// other as a double; an object template gives plain values (Dictionary, List, string,
		/// long, double, bool).
		/// </summary>
		public object ToObject(object template, bool ignoreCase = false, Type type = null)
		{
			Type t = type ?? (template == null ? typeof(object) : template.GetType());
			if (type == null && isNum && t.IsPrimitive && t != typeof(bool) && t != typeof(char)) t = typeof(object);
			return To(t, template, ignoreCase);
		}

		object To(Type t, object cur, bool ic)
		{
			if (t == typeof(JSONObject)) return this;
			if (t == typeof(Variant)) return new Variant(this);
			if (t == typeof(object)) return Plain();
			if (v == null) return t.IsValueType ? cur ?? Activator.CreateInstance(t) : null;
			var a = v as List<JSONObject>;
			var m = v as Dictionary<string, JSONObject>;
			if (t.IsGenericType && typeof(IList).IsAssignableFrom(t)) {
				if (a == null) return cur;
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JSONObject e in a) l.Add(e.To(t.GetGenericArguments()[0], null, ic));
				return l;
			}
			if (t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t)) {
				if (m == null) return cur;
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				foreach (KeyValuePair<string, JSONObject> e in m) d[e.Key] = e.Value.To(t.GetGenericArguments()[1], null, ic);
				return d;
			}
			if (a == null && m == null) {
				try {
					return Scalar(t);
				} catch (Exception) {
					return cur ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
				}
			}
			if (m == null || t == typeof(string) || t.IsPrimitive || t.IsEnum) return cur;
			object r = cur ?? New(t);
			foreach (MemberInfo mi in Members(t)) {
				JSONObject j;
				if (!m.TryGetValue(mi.Name, out j) && ic) {
					foreach (KeyValuePair<string, JSONObject> e in m) {
						if (string.Equals(e.Key, mi.Name, StringComparison.OrdinalIgnoreCase)) j = e.Value;
					}
				}
				if (j == null) continue;
				FieldInfo f = mi as FieldInfo;
				PropertyInfo p = mi as PropertyInfo;
				object nv = j.To(f != null ? f.FieldType : p.PropertyType, f != null ? f.GetValue(r) : p.GetValue(r), ic);
				if (f != null) f.SetValue(r, nv); else p.SetValue(r, nv);
			}
			return r;
		}

		// Throws when the value does not fit t; To then keeps the template's value.
		object Scalar(Type t)
		{
			string s = v as string;
			if (t == typeof(string)) return s ?? ((bool)v ? "true" : "false");
			if (t == typeof(bool)) return v is bool ? v : isNum ? decimal.Parse(s, NumberStyles.Float, inv) != 0 : bool.Parse(s);
			if (t == typeof(Timestamp)) {
				decimal n;
				return new Timestamp(decimal.TryParse(s, NumberStyles.Float, inv, out n) ? (long)n : DateTimeOffset.Parse(s, inv).ToUnixTimeMilliseconds());
			}
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(double) || t == typeof(float)) return Convert.ChangeType(double.Parse(s, NumberStyles.Float, inv), t, inv);
			return Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, inv), t, inv);
		}

		object Plain()
		{
			long l;
			if (isNum) return long.TryParse((string)v, NumberStyles.Integer, inv, out l) ? (object)l : double.Parse((string)v, NumberStyles.Float, inv);
			var a = v as List<JSONObject>;
			if (a != null) return a.ConvertAll(e => e.Plain());
			var m = v as Dictionary<string, JSONObject>;
			if (m == null) return v;
			var d = new Dictionary<string, object>();
			foreach (KeyValuePair<string, JSONObject> e in m) d[e.Key] = e.Value.Plain();
			return d;
		}

		// The payload classes have no parameterless constructor, only ones whose parameters are all optional.
		static object New(Type t)
		{
			foreach (ConstructorInfo c in t.GetConstructors()) {
				ParameterInfo[] ps = c.GetParameters();
				if (Array.TrueForAll(ps, p => p.IsOptional)) return c.Invoke(Array.ConvertAll(ps, p => Type.Missing));
			}
			return Activator.CreateInstance(t);
		}

		// A member hidden by one of the same name in a derived class is left out.
		static List<MemberInfo> Members(Type t)
		{
			var l = new List<MemberInfo>();
			var names = new HashSet<string>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (names.Add(f.Name)) l.Add(f);
			}
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				if (p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && names.Add(p.Name)) l.Add(p);
			}
			return l;
		}

		public static JSONObject Parse(string text)
		{
			int i = 0;
			JSONObject r = Read(text, ref i);
			Skip(text, ref i);
			if (i < text.Length) throw new FormatException("unexpected '" + text[i] + "' at " + i);
			return r;
		}

		static void Skip(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static void Expect(string s, ref int i, char c)
		{
			Skip(s, ref i);
			if (i >= s.Length || s[i] != c) throw new FormatException("expected '" + c + "' at " + i);
			i++;
		}

		static JSONObject Read(string s, ref int i)
		{
			Skip(s, ref i);
			if (i >= s.Length) throw new FormatException("unexpected end");
			char c = s[i];
			if (c == '{' || c == '[') {
				var m = new Dictionary<string, JSONObject>();
				var a = new List<JSONObject>();
				char end = c == '{' ? '}' : ']';
				i++;
				Skip(s, ref i);
				if (i < s.Length && s[i] == end) {
					i++;
				} else {
					while (true) {
						if (c == '{') {
							string k = ReadString(s, ref i);
							Expect(s, ref i, ':');
							m[k] = Read(s, ref i);
						} else {
							a.Add(Read(s, ref i));
						}
						Skip(s, ref i);
						if (i < s.Length && s[i] == ',') { i++; continue; }
						Expect(s, ref i, end);
						break;
					}
				}
				return c == '{' ? new JSONObject(m) : new JSONObject(a);
			}
			if (c == '"') return new JSONObject(ReadString(s, ref i));
			if (c == '-' || char.IsDigit(c)) {
				int st = i;
				double d;
				while (i < s.Length && "+-.eE0123456789".IndexOf(s[i]) >= 0) i++;
				string n = s.Substring(st, i - st);
				if (!double.TryParse(n, NumberStyles.Float, inv, out d)) throw new FormatException("bad number " + n);
				return new JSONObject(n, true);
			}
			foreach (string w in new[] { "true", "false", "null" }) {
				if (string.CompareOrdinal(s, i, w, 0, w.Length) == 0) {
					i += w.Length;
					return new JSONObject(w == "null" ? null : (object)(w == "true"));
				}
			}
			throw new FormatException("unexpected '" + c + "' at " + i);
		}

		static string ReadString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (true) {
				if (i >= s.Length) throw new FormatException("unterminated string");
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (i >= s.Length) throw new FormatException("unterminated string");
				c = s[i++];
				if (c == 'u') {
					if (i + 4 > s.Length) throw new FormatException("bad escape at " + i);
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, inv));
					i += 4;
				} else {
					int k = "bfnrt".IndexOf(c);
					sb.Append(k >= 0 ? "\b\f\n\r\t"[k] : c);
				}
			}
		}

		/// <summary>
		/// JSON text; pretty puts each member on its own line, indented with tabs.
		/// </summary>
		public string Print(bool pretty = false)
		{
			var sb = new StringBuilder();
			Write(sb, pretty, 0);
			return sb.ToString();
		}

		void Write(StringBuilder sb, bool pretty, int depth)
		{
			var a = v as List<JSONObject>;
			var m = v as Dictionary<string, JSONObject>;
			if (a == null && m == null) {
				if (v == null) sb.Append("null");
				else if (isNum) sb.Append((string)v);
				else if (v is bool) sb.Append((bool)v ? "true" : "false");
				else Quote(sb, (string)v);
				return;
			}
			sb.Append(a != null ? '[' : '{');
			int k = 0;
			foreach (object e in a != null ? (IEnumerable)a : m) {
				if (k++ > 0) sb.Append(',');
				if (pretty) sb.Append('\n').Append('\t', depth + 1);
				if (a != null) {
					((JSONObject)e).Write(sb, pretty, depth + 1);
				} else {
					var kv = (KeyValuePair<string, JSONObject>)e;
					Quote(sb, kv.Key);
					sb.Append(pretty ? ": " : ":");
					kv.Value.Write(sb, pretty, depth + 1);
				}
			}
			if (pretty && k > 0) sb.Append('\n').Append('\t', depth);
			sb.Append(a != null ? ']' : '}');
		}

		static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s) {
				int k = "\"\\\b\f\n\r\t".IndexOf(c);
				if (k >= 0) sb.Append('\\').Append("\"\\bfnrt"[k]);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}
}
