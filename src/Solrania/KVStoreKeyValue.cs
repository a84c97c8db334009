namespace Solrania
{
	/// <summary>
	/// Adds a value to a key; the key parts come from the base constructor.
	/// </summary>
	public class KVStoreKeyValue : KVStoreKey
	{
		public string Value = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public KVStoreKeyValue(string _value = "", KVStoreKey _base = null)
		: base(_base)
		{
			this.Value = _value;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public KVStoreKeyValue(KVStoreKeyValue _copy)
		: base(_copy)
		{
			// The key parts are copied by the base call; Value is taken from the source here.
			if (_copy == null) return;

			this.Value = _copy.Value;
		}

	} // end class
} // end namespace
