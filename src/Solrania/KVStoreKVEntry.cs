/*
 * Holds one stored entry as Get returns it: a numeric ID plus partition, key and value strings.
 */
namespace Solrania
{
	public class KVStoreKVEntry
	{
		/// <summary>
		/// A long with no initializer, so it is 0 unless a value is set.
		/// </summary>
		public long ID;
		public string Partition = "";
		public string Key = "";
		public string Value = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public KVStoreKVEntry(long _id = 0, string _partition = "", string _key = "", string _value = "")
		{
			this.ID = _id;
			this.Partition = _partition;
			this.Key = _key;
			this.Value = _value;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public KVStoreKVEntry(KVStoreKVEntry _copy)
		{
			if (_copy == null) return;

			this.ID = _copy.ID;
			this.Partition = _copy.Partition;
			this.Key = _copy.Key;
			this.Value = _copy.Value;
		}

	} // end class
} // end namespace
