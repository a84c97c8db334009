/*
 * Collects the parameters of a lobby query: two integers, filter, compatibility and order strings,
 * and a dictionary of Variant values.
 */
namespace Solrania
{
	public class LobbyQueryIn
	{
		/// <summary>
		/// ListMax and ListOfs both default to 0 when omitted.
		/// </summary>
		public int ListMax;
		public int ListOfs;
		public string Filter = "";
		public string Compatibility = "";
		public string OrderBy = "";
		public System.Collections.Generic.Dictionary<string,Variant> Params = new System.Collections.Generic.Dictionary<string,Variant>();

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyQueryIn(int _listmax = 0, int _listofs = 0, string _filter = "", string _compatibility = "", string _orderby = "", System.Collections.Generic.Dictionary<string,Variant> _params = null)
		{
			this.ListMax = _listmax;
			this.ListOfs = _listofs;
			this.Filter = _filter;
			this.Compatibility = _compatibility;
			this.OrderBy = _orderby;
			// A null dictionary keeps the empty one from the field initializer, so Params is
			// non-null afterwards. A dictionary that is passed is stored, not copied, so the
			// caller's later changes show here.
			if (_params != null)
				this.Params = _params;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyQueryIn(LobbyQueryIn _copy)
		{
			if (_copy == null) return;

			this.ListMax = _copy.ListMax;
			this.ListOfs = _copy.ListOfs;
			this.Filter = _copy.Filter;
			this.Compatibility = _copy.Compatibility;
			this.OrderBy = _copy.OrderBy;
			// The copy shares the source's dictionary, so changes to Params affect both.
			if (_copy.Params != null)
				this.Params = _copy.Params;
		}

	} // end class
} // end namespace
