namespace Solrania
{
	/// <summary>
	/// Put input; it carries the same fields as KVStoreKeyValue.
	/// </summary>
	public class KVStorePutIn : KVStoreKeyValue
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public KVStorePutIn(KVStoreKeyValue _base = null)
		: base(_base)
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public KVStorePutIn(KVStorePutIn _copy)
		: base(_copy)
		{
		}

	} // end class
} // end namespace
