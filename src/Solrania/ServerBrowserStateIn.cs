/*
 * Input form of the server-browser state passed to the refresh call; it adds nothing to its base.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Solrania;
namespace Solrania {
public class ServerBrowserStateIn : ServerBrowserStateBase {
	public ServerBrowserStateIn(ServerBrowserStateBase _base = null) :
			base(_base) {
	}
	public ServerBrowserStateIn(ServerBrowserStateIn _copy) : base(_copy) {}
}

}  // namespace Solrania
