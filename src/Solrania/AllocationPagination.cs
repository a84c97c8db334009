/*
 * Plain data holder whose five fields are set from optional arguments or copied one by one from
 * another instance.
 */
namespace Solrania
{
	/// <summary>
	/// Paging and ordering of allocation lists, as for payloads and machines.
	/// </summary>
	public class AllocationPagination
	{
		public bool GetTotal = false;
		public int Offset = 0;
		public int Limit = 0;
		public string OrderBy = "";
		public bool OrderAsc = false;
		/// <summary>
		/// With every parameter optional, JSONObject.New can build an empty instance before filling
		/// it from JSON.
		/// </summary>
		public AllocationPagination(bool _gettotal=false, int _offset=0, int _limit=0, string _orderby="", bool _orderasc=false) { GetTotal=_gettotal; Offset=_offset; Limit=_limit; OrderBy=_orderby; OrderAsc=_orderasc; }
		/// <summary>
		/// A null source returns early, leaving all fields at their defaults.
		/// </summary>
		public AllocationPagination(AllocationPagination _copy) { if (_copy == null) return; GetTotal=_copy.GetTotal; Offset=_copy.Offset; Limit=_copy.Limit; OrderBy=_copy.OrderBy; OrderAsc=_copy.OrderAsc; }
	}
}
