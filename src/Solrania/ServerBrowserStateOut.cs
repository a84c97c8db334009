/*
 * Output form of the server-browser state, which adds created and updated timestamps to the shared
 * base fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Solrania;
namespace Solrania {
public class ServerBrowserStateOut : ServerBrowserStateBase {
	public Timestamp Created;
	public Timestamp Updated;
	public ServerBrowserStateOut(
			Timestamp _created = default(Timestamp),
			Timestamp _updated = default(Timestamp),
			ServerBrowserStateBase _base = null) :
			base(_base) {
		Created = _created;
		Updated = _updated;
	}
	public ServerBrowserStateOut(ServerBrowserStateOut _copy) : base(_copy) {
		// With a null copy, Created and Updated stay at their default values.
		if (_copy == null) { return; }
		Created = _copy.Created;
		Updated = _copy.Updated;
	}
}

}  // namespace Solrania
