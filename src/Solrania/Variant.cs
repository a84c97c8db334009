namespace Solrania
{
	/// <summary>
	/// A free-form value (string, number, bool, list, object) as it travels in params: it holds
	/// the JSON value itself, so whatever the other side sent comes back unchanged.
	/// </summary>
	public class Variant
	{
		public JSONObject Value;

		public Variant(object _value = null) { Value = JSONObject.FromObject(_value); }

		/// <summary>
		/// Numbers and bools give their JSON text; null or a list or object gives "".
		/// </summary>
		public string GetString() { return (string)Value.ToObject("") ?? ""; }
	}
}
