/*
 * Wraps seven matchmaking calls on the remote API as coroutine-driven requests. Each static
 * factory resolves a context, asks Client.CreateRequest for a Request keyed by an endpoint name,
 * and returns a holder object; nothing is sent until the caller runs the holder's Start or Run.
 * Run yields on Request.Send, and then the matching static Done method copies the error onto the
 * holder. When the response is a JSON object, Done also converts it into a typed result. Only
 * after that is the optional callback invoked with the holder's values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solrania {
/*
ApiMatchmaking : API for Matchmaking
*/
public class ApiMatchmaking {
	public delegate void CreateDelegate(MatchMakingStatus result, string error);
	/// <summary>
	/// A null ctx falls back to Context.Def, so callers may omit it; the init payload goes to
	/// "matchmaking_create" as given, and the returned holder still has to be started.
	/// </summary>
	public static CreateRequest Create(MatchMakingInit input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new CreateRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_create", input, null);
		return res;
	}
	public class CreateRequest {
		/// <summary>
		/// Starts as a placeholder status with empty strings, a default Timestamp and a null
		/// MatchMakingResult, so the callback gets this object rather than null when no JSON object
		/// comes back.
		/// </summary>
		public MatchMakingStatus Result = new MatchMakingStatus("", default(Timestamp), (MatchMakingResult)null, "", "");
		public string Error = "";
		public Request rq;
		/// <summary>
		/// Passes Run to Client.StartCo along with the optional MonoBehaviour; the callback fires
		/// from Run, not here, so this call returns before the request finishes.
		/// </summary>
		public void Start(CreateDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(CreateDelegate del = null) {
				// CreateDone has to follow the yield because it reads Error and ResponseData from
				// the finished Request; invoking del before it would report the placeholder Result
				// and an empty Error.
				yield return rq.Send();
				ApiMatchmaking.CreateDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	/// <summary>
	/// Error is copied in every case, even when empty, while Result is replaced only if
	/// ResponseData is a JSONObject, so a response of any other shape leaves the placeholder in
	/// Result.
	/// </summary>
	public static void CreateDone(CreateRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = (MatchMakingStatus)rs.ToObject(new MatchMakingStatus("", default(Timestamp), (MatchMakingResult)null, "", ""), true, null);
		}
	}
	public delegate void CreatepartyDelegate(MatchMakingStatus result, string error);
	/// <summary>
	/// Same flow as Create, but a party init payload goes to "matchmaking_createparty"; the reply
	/// decodes into the same MatchMakingStatus type.
	/// </summary>
	public static CreatepartyRequest Createparty(MatchMakingPartyInit input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new CreatepartyRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_createparty", input, null);
		return res;
	}
	public class CreatepartyRequest {
		public MatchMakingStatus Result = new MatchMakingStatus("", default(Timestamp), (MatchMakingResult)null, "", "");
		public string Error = "";
		public Request rq;
		public void Start(CreatepartyDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(CreatepartyDelegate del = null) {
				yield return rq.Send();
				ApiMatchmaking.CreatepartyDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void CreatepartyDone(CreatepartyRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = (MatchMakingStatus)rs.ToObject(new MatchMakingStatus("", default(Timestamp), (MatchMakingResult)null, "", ""), true, null);
		}
	}
	public delegate void UpdateDelegate(MatchMakingStatus result, string error);
	/// <summary>
	/// Takes a plain string instead of a structured payload and posts it to "matchmaking_update";
	/// the reply is decoded into the same status type as Create.
	/// </summary>
	public static UpdateRequest Update(string input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new UpdateRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_update", input, null);
		return res;
	}
	public class UpdateRequest {
		public MatchMakingStatus Result = new MatchMakingStatus("", default(Timestamp), (MatchMakingResult)null, "", "");
		public string Error = "";
		public Request rq;
		public void Start(UpdateDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(UpdateDelegate del = null) {
				yield return rq.Send();
				ApiMatchmaking.UpdateDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void UpdateDone(UpdateRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = (MatchMakingStatus)rs.ToObject(new MatchMakingStatus("", default(Timestamp), (MatchMakingResult)null, "", ""), true, null);
		}
	}
	public delegate void CloseDelegate(string error);
	/// <summary>
	/// Posts the string input to "matchmaking_close"; the holder has no Result, so the callback
	/// receives only the error string.
	/// </summary>
	public static CloseRequest Close(string input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new CloseRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_close", input, null);
		return res;
	}
	public class CloseRequest {
		public string Error = "";
		public Request rq;
		public void Start(CloseDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(CloseDelegate del = null) {
				yield return rq.Send();
				ApiMatchmaking.CloseDone(this);
			del?.Invoke(this.Error);
		}
	}
	/// <summary>
	/// Only the error is read here; any response body is ignored.
	/// </summary>
	public static void CloseDone(CloseRequest rq) {
		rq.Error = rq.rq.Error;
	}
	public delegate void StatsDelegate(MatchMakingStats result, string error);
	/// <summary>
	/// Sends a null payload to "matchmaking_stats"; the Result placeholder is a MatchMakingStats
	/// built from 0.
	/// </summary>
	public static StatsRequest Stats(Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new StatsRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_stats", null, null);
		return res;
	}
	public class StatsRequest {
		public MatchMakingStats Result = new MatchMakingStats(0);
		public string Error = "";
		public Request rq;
		public void Start(StatsDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(StatsDelegate del = null) {
				yield return rq.Send();
				ApiMatchmaking.StatsDone(this);
			del?.Invoke(this.Result, this.Error);
		}
	}
	public static void StatsDone(StatsRequest rq) {
		rq.Error = rq.rq.Error;
		var rs = rq.rq.ResponseData as JSONObject;
		if (rs != null) {
			rq.Result = (MatchMakingStats)rs.ToObject(new MatchMakingStats(0), true, null);
		}
	}
	public delegate void ServerrefreshDelegate(string error);
	/// <summary>
	/// Refresh and destroy both take a MatchMakingServerInfo and, like Close, report back only an
	/// error.
	/// </summary>
	public static ServerrefreshRequest Serverrefresh(MatchMakingServerInfo input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new ServerrefreshRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_serverrefresh", input, null);
		return res;
	}
	public class ServerrefreshRequest {
		public string Error = "";
		public Request rq;
		public void Start(ServerrefreshDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(ServerrefreshDelegate del = null) {
				yield return rq.Send();
				ApiMatchmaking.ServerrefreshDone(this);
			del?.Invoke(this.Error);
		}
	}
	public static void ServerrefreshDone(ServerrefreshRequest rq) {
		rq.Error = rq.rq.Error;
	}
	public delegate void ServerdestroyDelegate(string error);
	public static ServerdestroyRequest Serverdestroy(MatchMakingServerInfo input, Context ctx = null) {
		if (ctx == null) { ctx = Context.Def; }
		var res = new ServerdestroyRequest();
		res.rq = Client.CreateRequest(ctx, "matchmaking_serverdestroy", input, null);
		return res;
	}
	public class ServerdestroyRequest {
		public string Error = "";
		public Request rq;
		public void Start(ServerdestroyDelegate del = null, MonoBehaviour co = null) {
			Client.StartCo(co, this.Run(del));
		}
		public IEnumerator Run(ServerdestroyDelegate del = null) {
				yield return rq.Send();
				ApiMatchmaking.ServerdestroyDone(this);
			del?.Invoke(this.Error);
		}
	}
	public static void ServerdestroyDone(ServerdestroyRequest rq) {
		rq.Error = rq.rq.Error;
	}
}

}
