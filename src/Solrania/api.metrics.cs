/*
 * Defines the query shape for metrics lookups and fourteen metrics calls that all send it. Each
 * static factory defaults the context to Context.Def, builds a Request for an endpoint string made
 * of "metrics_" and the call name in lower case, and returns a holder that has not been started.
 * Running the holder yields on Send, and the matching Done method then copies the error and
 * converts a JSON object response into an untyped result. After that the optional callback is
 * invoked. Results are plain object values, so callers must inspect or cast what ToObject
 * produced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solrania {
/// <summary>
/// Query input shared by every metrics call: a time window, a step, a grouping key and three ID
/// filter lists.
/// </summary>
public class MetricsQueryIn {
	/// <summary>
	/// Every argument is optional. A null list is skipped so the field initializer's empty list
	/// remains, which leaves all three lists non-null after this constructor. A non-null list is
	/// stored by reference, so later changes to the caller's list show up in the query.
	/// </summary>
	public MetricsQueryIn(Timestamp _start = default, Timestamp _end = default, long _step = 0, string _groupby = "", List<string> _payloadids = null, List<string> _machineids = null, List<string> _allocationids = null) {
		Start = _start;
		End = _end;
		Step = _step;
		GroupBy = _groupby;
		if (_payloadids != null) {
			PayloadIDs = _payloadids;
		}
		if (_machineids != null) {
			MachineIDs = _machineids;
		}
		if (_allocationids != null) {
			AllocationIDs = _allocationids;
		}
	}
	/// <summary>
	/// A null source returns early and leaves the field defaults: empty GroupBy, empty lists,
	/// default timestamps and zero Step. Lists are assigned, not cloned, so the copy and the source
	/// point at the same List instances, and adding an ID to one shows in both.
	/// </summary>
	public MetricsQueryIn(MetricsQueryIn _copy) {
		if (_copy == null) { return; }
		Start = _copy.Start;
		End = _copy.End;
		Step = _copy.Step;
		GroupBy = _copy.GroupBy;
		if (_copy.PayloadIDs != null) {
			PayloadIDs = _copy.PayloadIDs;
		}
		if (_copy.MachineIDs != null) {
			MachineIDs = _copy.MachineIDs;
		}
		if (_copy.AllocationIDs != null) {
			AllocationIDs = _copy.AllocationIDs;
		}
	}
	/// <summary>
	/// Neither constructor checks these values, so an End earlier than Start or a Step of 0 is sent
	/// exactly as given.
	/// </summary>
	public Timestamp Start;
	public Timestamp End;
	public long Step;
	public string GroupBy = "";
	public List<string> PayloadIDs = new List<string>();
	public List<string> MachineIDs = new List<string>();
	public List<string> AllocationIDs = new List<string>();
}

/*
ApiMetrics : API for Metrics
*/
public class ApiMetrics {
	public delegate void MachinecpuusageDelegate(object result, string error);
	/// <summary>
	/// Sends the query to "metrics_machinecpuusage"; a null ctx uses Context.Def, and the holder
	/// does nothing until Start or Run is called.
	/// </summary>
	public static MachinecpuusageRequest Machinecpuusage(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new MachinecpuusageRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_machinecpuusage", input, null);
		return res;
	}
	public class MachinecpuusageRequest {
		/// <summary>
		/// The placeholder is a bare object, so a callback given a response that is not a JSON
		/// object receives this empty instance rather than null.
		/// </summary>
		public object Result = new object();
		public string Error = "";
		public Request rq;
		/// <summary>
		/// Hands the coroutine to Client.StartCo with the optional MonoBehaviour host and returns
		/// at once; results arrive only through the callback or by reading the holder later.
		/// </summary>
		public void Start(MachinecpuusageDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(MachinecpuusageDelegate del = null) {
				// Waits for Send to finish; the Done step must run before del so that the callback
				// sees the decoded Result and the Request's Error.
				yield return rq.Send();
				ApiMetrics.MachinecpuusageDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Error is taken from the Request whether or not it is empty. ToObject gets a new object() as
	/// its template, so the stored Result is whatever ToObject builds from that template, and
	/// callers need to cast it.
	/// </summary>
	public static void MachinecpuusageDone(MachinecpuusageRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void MachinememoryusageDelegate(object result, string error);
	/// <summary>
	/// Same input and flow as the CPU call; only the endpoint string "metrics_machinememoryusage"
	/// differs.
	/// </summary>
	public static MachinememoryusageRequest Machinememoryusage(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new MachinememoryusageRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_machinememoryusage", input, null);
		return res;
	}
	public class MachinememoryusageRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(MachinememoryusageDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(MachinememoryusageDelegate del = null) {
				// Callers may also drive Run from their own coroutine instead of Start; the Done
				// call and the callback still happen in the same order.
				yield return rq.Send();
				ApiMetrics.MachinememoryusageDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// A response that is not a JSONObject leaves Result as the empty object from the field
	/// initializer.
	/// </summary>
	public static void MachinememoryusageDone(MachinememoryusageRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void MachinenetworksentDelegate(object result, string error);
	/// <summary>
	/// Posts the same MetricsQueryIn to "metrics_machinenetworksent"; the query object is handed to
	/// Client.CreateRequest without being copied here.
	/// </summary>
	public static MachinenetworksentRequest Machinenetworksent(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new MachinenetworksentRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_machinenetworksent", input, null);
		return res;
	}
	public class MachinenetworksentRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		/// <summary>
		/// As with the other holders, a null co is passed straight to Client.StartCo, which decides
		/// how the coroutine is hosted.
		/// </summary>
		public void Start(MachinenetworksentDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(MachinenetworksentDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.MachinenetworksentDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Error and Result are set on the holder only, so code reading them before Run resumes after
	/// Send sees the initial empty string and placeholder.
	/// </summary>
	public static void MachinenetworksentDone(MachinenetworksentRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void MachinenetworkreceivedDelegate(object result, string error);
	/// <summary>
	/// Targets "metrics_machinenetworkreceived"; input, holder and decoding match the other
	/// machine-level calls.
	/// </summary>
	public static MachinenetworkreceivedRequest Machinenetworkreceived(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new MachinenetworkreceivedRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_machinenetworkreceived", input, null);
		return res;
	}
	public class MachinenetworkreceivedRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(MachinenetworkreceivedDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(MachinenetworkreceivedDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.MachinenetworkreceivedDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Same decoding rule: Error is always overwritten, and Result only when the response is a
	/// JSONObject.
	/// </summary>
	public static void MachinenetworkreceivedDone(MachinenetworkreceivedRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void PayloadcpuusageDelegate(object result, string error);
	/// <summary>
	/// First of the payload-level calls; it sends the same query type to "metrics_payloadcpuusage",
	/// whose PayloadIDs list is passed along with everything else.
	/// </summary>
	public static PayloadcpuusageRequest Payloadcpuusage(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new PayloadcpuusageRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_payloadcpuusage", input, null);
		return res;
	}
	public class PayloadcpuusageRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(PayloadcpuusageDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		/// <summary>
		/// Yields the value returned by Send, so the coroutine resumes only once that request has
		/// completed.
		/// </summary>
		public IEnumerator Run(PayloadcpuusageDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.PayloadcpuusageDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Result stays untyped, as it does for every metrics call; no structure is checked before it
	/// is handed to the callback.
	/// </summary>
	public static void PayloadcpuusageDone(PayloadcpuusageRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void PayloadmemoryusageDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_payloadmemoryusage"; a null ctx again means Context.Def.
	/// </summary>
	public static PayloadmemoryusageRequest Payloadmemoryusage(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new PayloadmemoryusageRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_payloadmemoryusage", input, null);
		return res;
	}
	public class PayloadmemoryusageRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(PayloadmemoryusageDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(PayloadmemoryusageDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.PayloadmemoryusageDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// If ResponseData is null or of a non-object JSON type, the cast yields null and Result keeps
	/// its placeholder.
	/// </summary>
	public static void PayloadmemoryusageDone(PayloadmemoryusageRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void PayloadnetworksentDelegate(object result, string error);
	/// <summary>
	/// Sends the query to "metrics_payloadnetworksent"; the returned holder exposes rq for callers
	/// that need the raw Request.
	/// </summary>
	public static PayloadnetworksentRequest Payloadnetworksent(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new PayloadnetworksentRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_payloadnetworksent", input, null);
		return res;
	}
	public class PayloadnetworksentRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(PayloadnetworksentDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(PayloadnetworksentDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.PayloadnetworksentDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Same two-step decoding as the other calls: copy Error, then convert only a JSONObject.
	/// </summary>
	public static void PayloadnetworksentDone(PayloadnetworksentRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void PayloadnetworkreceivedDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_payloadnetworkreceived" with the same holder and callback shape.
	/// </summary>
	public static PayloadnetworkreceivedRequest Payloadnetworkreceived(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new PayloadnetworkreceivedRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_payloadnetworkreceived", input, null);
		return res;
	}
	public class PayloadnetworkreceivedRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(PayloadnetworkreceivedDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(PayloadnetworkreceivedDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.PayloadnetworkreceivedDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void PayloadnetworkreceivedDone(PayloadnetworkreceivedRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void PayloadcountDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_payloadcount"; like every metrics call, the result reaches the caller as
	/// an object.
	/// </summary>
	public static PayloadcountRequest Payloadcount(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new PayloadcountRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_payloadcount", input, null);
		return res;
	}
	public class PayloadcountRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(PayloadcountDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(PayloadcountDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.PayloadcountDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Result is replaced with the ToObject output only when the cast to JSONObject succeeds.
	/// </summary>
	public static void PayloadcountDone(PayloadcountRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void PayloadcounttotalDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_payloadcounttotal"; nothing here distinguishes it from the count call
	/// apart from the endpoint string.
	/// </summary>
	public static PayloadcounttotalRequest Payloadcounttotal(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new PayloadcounttotalRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_payloadcounttotal", input, null);
		return res;
	}
	public class PayloadcounttotalRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(PayloadcounttotalDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(PayloadcounttotalDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.PayloadcounttotalDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void PayloadcounttotalDone(PayloadcounttotalRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void MachinecountDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_machinecount"; input handling is the same as for the usage calls.
	/// </summary>
	public static MachinecountRequest Machinecount(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new MachinecountRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_machinecount", input, null);
		return res;
	}
	public class MachinecountRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(MachinecountDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(MachinecountDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.MachinecountDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Error comes straight from the Request; a callback can receive a non-empty Error together
	/// with the placeholder Result.
	/// </summary>
	public static void MachinecountDone(MachinecountRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void MachinecounttotalDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_machinecounttotal" using the shared query type.
	/// </summary>
	public static MachinecounttotalRequest Machinecounttotal(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new MachinecounttotalRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_machinecounttotal", input, null);
		return res;
	}
	public class MachinecounttotalRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(MachinecounttotalDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(MachinecounttotalDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.MachinecounttotalDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void MachinecounttotalDone(MachinecounttotalRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void CcucountDelegate(object result, string error);
	/// <summary>
	/// Posts to "metrics_ccucount"; the flow matches the other metrics calls.
	/// </summary>
	public static CcucountRequest Ccucount(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new CcucountRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_ccucount", input, null);
		return res;
	}
	public class CcucountRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(CcucountDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(CcucountDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.CcucountDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void CcucountDone(CcucountRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
	public delegate void CcucounttotalDelegate(object result, string error);
	/// <summary>
	/// Last of the fourteen calls, posting to "metrics_ccucounttotal".
	/// </summary>
	public static CcucounttotalRequest Ccucounttotal(MetricsQueryIn input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new CcucounttotalRequest();
		res.rq = Client.CreateRequest(ctx, "metrics_ccucounttotal", input, null);
		return res;
	}
	public class CcucounttotalRequest {
		public object Result = new object();
		public string Error = "";
		public Request rq;
		public void Start(CcucounttotalDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		/// <summary>
		/// The callback is optional; with del null the coroutine still finishes and leaves Result
		/// and Error on the holder.
		/// </summary>
		public IEnumerator Run(CcucounttotalDelegate del = null) {
				yield return rq.Send();
				ApiMetrics.CcucounttotalDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Same rule as the other Done methods: Error is always copied, and Result changes only for a
	/// JSONObject response.
	/// </summary>
	public static void CcucounttotalDone(CcucounttotalRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = rs.ToObject(new object(), true, null);
		}
	}
}

}
