/*
 * Holds one page of server-browser query results, with its offset, the overall total and an error
 * text, and offers a field-wise copy constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Solrania;
namespace Solrania {
public class ServerBrowserQueryOut {
	public List<ServerBrowserStateOut> Results = new List<ServerBrowserStateOut>();
	public int ResultOfs;
	public int ResultTotal;
	public string Errors = "";
	public ServerBrowserQueryOut(
			List<ServerBrowserStateOut> _results = null,
			int _resultofs = 0,
			int _resulttotal = 0,
			string _errors = "") {
		// A null list keeps the empty list made by the initializer.
		if (_results != null) { Results = _results; }
		ResultOfs = _resultofs;
		ResultTotal = _resulttotal;
		Errors = _errors;
	}
	public ServerBrowserQueryOut(ServerBrowserQueryOut _copy) {
		if (_copy == null) { return; }
		// The copy takes the same list instance, so later changes through either object show in
		// both.
		if (_copy.Results != null) { Results = _copy.Results; }
		ResultOfs = _copy.ResultOfs;
		ResultTotal = _copy.ResultTotal;
		Errors = _copy.Errors;
	}
}

}  // namespace Solrania
