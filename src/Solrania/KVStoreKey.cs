namespace Solrania
{
	/// <summary>
	/// Identifies an entry by partition plus key; both default to empty.
	/// </summary>
	public class KVStoreKey
	{
		public string Partition = "";
		public string Key = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public KVStoreKey(string _partition = "", string _key = "")
		{
			this.Partition = _partition;
			this.Key = _key;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public KVStoreKey(KVStoreKey _copy)
		{
			// A null source leaves both parts empty.
			if (_copy == null) return;

			this.Partition = _copy.Partition;
			this.Key = _copy.Key;
		}

	} // end class
} // end namespace
