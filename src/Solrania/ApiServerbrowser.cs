/*
 * Wraps three server-browser calls (query, refresh, destroy) as request objects that follow one
 * pattern. A static factory builds a Request for a named endpoint from the input and a context,
 * falling back to Context.Def. Start hands the Run coroutine to Client.StartCo. Run waits for the
 * send, then the matching Done method copies the outcome onto the request object, then it invokes
 * the optional callback. Only the query parses a response body; refresh and destroy report just an
 * error string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Solrania;
namespace Solrania {

public class ApiServerbrowser {

#region Query

public delegate void QueryDelegate(
		ServerBrowserQueryOut result,
		string error);

public class QueryRequest {

/// <summary>
/// Result starts as an empty object, so the callback still gets a non-null result when the response
/// carries no parsable data.
/// </summary>
public ServerBrowserQueryOut Result = new ServerBrowserQueryOut();
public string Error = "";
public Request rq;

public void Start(QueryDelegate del = null, MonoBehaviour co = null) {
	Client.StartCo(co, Run(del));
}

public IEnumerator Run(QueryDelegate del = null) {
	yield return rq.Send();
	// This has to run before the callback, because Result and Error are only filled in here.
	QueryDone(this);
	del?.Invoke(Result, Error);
}
}

public static QueryRequest Query(ServerBrowserQueryIn input, Context ctx = null) {
	if (ctx == null) { ctx = Context.Def; }
	return new QueryRequest {
		rq = Client.CreateRequest(ctx, "serverbrowser_query", input),
	};
}

public static void QueryDone(QueryRequest rq) {
	rq.Error = rq.rq.Error;
	// The as cast yields null for any response that is not a JSONObject, which leaves Result at
	// its empty default.
	var resp = rq.rq.ResponseData as JSONObject;
	if (resp != null) {
		rq.Result = (ServerBrowserQueryOut)resp.ToObject(new ServerBrowserQueryOut(), true, null);
	}
}
#endregion

#region Refresh

public delegate void RefreshDelegate(
		string error);

public class RefreshRequest {

public string Error = "";
public Request rq;

public void Start(RefreshDelegate del = null, MonoBehaviour co = null) {
	Client.StartCo(co, Run(del));
}

public IEnumerator Run(RefreshDelegate del = null) {
	yield return rq.Send();
	RefreshDone(this);
	del?.Invoke(Error);
}
}

public static RefreshRequest Refresh(ServerBrowserStateIn input, Context ctx = null) {
	if (ctx == null) { ctx = Context.Def; }
	return new RefreshRequest {
		rq = Client.CreateRequest(ctx, "serverbrowser_refresh", input),
	};
}

/// <summary>
/// Refresh returns no data, so only the error is copied.
/// </summary>
public static void RefreshDone(RefreshRequest rq) {
	rq.Error = rq.rq.Error;
}
#endregion

#region Destroy

public delegate void DestroyDelegate(
		string error);

public class DestroyRequest {

public string Error = "";
public Request rq;

public void Start(DestroyDelegate del = null, MonoBehaviour co = null) {
	Client.StartCo(co, Run(del));
}

public IEnumerator Run(DestroyDelegate del = null) {
	yield return rq.Send();
	DestroyDone(this);
	del?.Invoke(Error);
}
}

public static DestroyRequest Destroy(string input, Context ctx = null) {
	if (ctx == null) { ctx = Context.Def; }
	return new DestroyRequest {
		rq = Client.CreateRequest(ctx, "serverbrowser_destroy", input),
	};
}

public static void DestroyDone(DestroyRequest rq) {
	rq.Error = rq.rq.Error;
}
#endregion

}  // class ApiServerbrowser

}  // namespace Solrania
