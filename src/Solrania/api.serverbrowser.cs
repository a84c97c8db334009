/*
 * Carries the input for a server browser query: paging counts, filter, compatibility and ordering
 * strings, plus named Variant parameters, with one constructor for values and one that copies
 * another instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Solrania
{
	public class ServerBrowserQueryIn {
		public int ListMax;
		public int ListOfs;
		public string Filter = "";
		public string Compatibility = "";
		public string OrderBy = "";
		public Dictionary<string, Variant> Params = new Dictionary<string, Variant>();
		/// <summary>
		/// A null _params keeps the empty dictionary from the field initializer.
		/// </summary>
		public ServerBrowserQueryIn( int _listmax=0, int _listofs=0, string _filter="", string _compatibility="", string _orderby="", Dictionary<string, Variant> _params=null) {
			ListMax = _listmax;
			ListOfs = _listofs;
			Filter = _filter;
			Compatibility = _compatibility;
			OrderBy = _orderby;
			if(_params!=null) { Params = _params; }
		}
		/// <summary>
		/// A null source leaves all defaults; Params is assigned by reference, so it is shared with
		/// the source.
		/// </summary>
		public ServerBrowserQueryIn( ServerBrowserQueryIn _copy ) {
			if (_copy == null) return;
			ListMax = _copy.ListMax;
			ListOfs = _copy.ListOfs;
			Filter = _copy.Filter;
			Compatibility = _copy.Compatibility;
			OrderBy = _copy.OrderBy;
			if(_copy.Params!=null) { Params = _copy.Params; }
		}
	}
}
