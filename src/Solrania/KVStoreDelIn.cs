namespace Solrania
{
	/// <summary>
	/// Delete input; it carries only a partition and a key.
	/// </summary>
	public class KVStoreDelIn : KVStoreKey
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public KVStoreDelIn(KVStoreKey _base = null)
		: base(_base)
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public KVStoreDelIn(KVStoreDelIn _copy)
		: base(_copy)
		{
		}

	} // end class
} // end namespace
