/*
 * Holds a page of lobby states together with the integers ResultOfs and ResultTotal returned
 * beside it.
 */
namespace Solrania
{
	public class LobbyQueryOut
	{
		public System.Collections.Generic.List<LobbyStateOut> Results = new System.Collections.Generic.List<LobbyStateOut>();
		public int ResultOfs;
		public int ResultTotal;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyQueryOut(System.Collections.Generic.List<LobbyStateOut> _results = null, int _resultofs = 0, int _resulttotal = 0)
		{
			// A null list keeps the empty default; otherwise the caller's list is stored by
			// reference.
			if (_results != null)
				this.Results = _results;
			this.ResultOfs = _resultofs;
			this.ResultTotal = _resulttotal;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyQueryOut(LobbyQueryOut _copy)
		{
			if (_copy == null) return;

			// Results is shared with the source, not cloned.
			if (_copy.Results != null)
				this.Results = _copy.Results;
			this.ResultOfs = _copy.ResultOfs;
			this.ResultTotal = _copy.ResultTotal;
		}

	} // end class
} // end namespace
