/*
 * Wraps the server's lobby calls (query, create, destroy, update, join, leave, kick, user, start,
 * refresh) as request objects, and defines small input and result types used by them. Each static
 * factory on ApiLobby builds a Request for one named endpoint such as "lobby_query" under a
 * Context, using Context.Def when none is given. It returns a typed wrapper that has not sent
 * anything yet. The wrapper's Start passes its Run enumerator to Client.StartCo; Run waits on
 * Send, then calls the matching static ...Done method to copy Error and, where the call has a
 * result, convert the JSON response into Result. Only after that is the caller's delegate invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Solrania;

namespace Solrania {
/// <summary>
/// Adds a ServerConnect string on top of the LobbyUserBase fields; LobbyUserIn extends it with a
/// lobby ID.
/// </summary>
public class LobbyUserState : LobbyUserBase {
public String ServerConnect = "";
/// <summary>
/// The base part comes from _base through the LobbyUserBase constructor, and ServerConnect is
/// assigned afterwards.
/// </summary>
public LobbyUserState(string _serverconnect = "", LobbyUserBase _base = null) : base(_base) {
    ServerConnect = _serverconnect;
}
/// <summary>
/// base(_copy) runs before the null check, so a null _copy still reaches the base constructor; the
/// early return then leaves ServerConnect as "".
/// </summary>
public LobbyUserState(LobbyUserState _copy) : base(_copy) {
    if (_copy == null) {
        return;
    }
    this.ServerConnect = _copy.ServerConnect;
}
}

public class LobbyUserIn : LobbyUserState {
public String LobbyID = "";
/// <summary>
/// A LobbyUserState cannot bind to the string-first constructor, so base(_base) resolves to
/// LobbyUserState's copy constructor. ServerConnect and the base fields are therefore copied from
/// _base before LobbyID is set.
/// </summary>
public LobbyUserIn(string _lobbyid = "", LobbyUserState _base = null) : base(_base) {
    LobbyID = _lobbyid;
}
public LobbyUserIn(LobbyUserIn _copy) : base(_copy) {
    if (_copy == null) {
        return;
    }
    this.LobbyID = _copy.LobbyID;
}
}

/// <summary>
/// Result type of StartRequest, filled from the "lobby_start" response by StartDone.
/// </summary>
public class LobbyServerConnect {
public String ServerConnect = "";
public LobbyServerConnect(string _serverconnect = "") {
    ServerConnect = _serverconnect;
}
public LobbyServerConnect(LobbyServerConnect _copy) {
    if (_copy == null) {
        return;
    }
    this.ServerConnect = _copy.ServerConnect;
}
}

/// <summary>
/// Input for Refresh; all three fields are sent as the "lobby_refresh" payload.
/// </summary>
public class LobbyRefresh {
public String LobbyID = "";
public String UserID = "";
public int LastVersion = 0;
public LobbyRefresh(string _lobbyid = "", string _userid = "", int _lastversion = 0) {
    LobbyID = _lobbyid;
    UserID = _userid;
    LastVersion = _lastversion;
}
public LobbyRefresh(LobbyRefresh _copy) {
    if (_copy == null) {
        return;
    }
    this.LobbyID = _copy.LobbyID;
    this.UserID = _copy.UserID;
    this.LastVersion = _copy.LastVersion;
}
}

/// <summary>
/// Each call pairs a nested request class, a delegate type, a static factory and a static ...Done
/// method that fills the request after Send completes.
/// </summary>
public class ApiLobby {
public class QueryRequest {
    /// <summary>
    /// Holds an empty instance until QueryDone replaces it; if the response is not a JSONObject,
    /// the callback receives this placeholder.
    /// </summary>
    public LobbyQueryOut Result = new LobbyQueryOut((List<LobbyStateOut>)null, 0, 0);
    public String Error = "";
    /// <summary>
    /// Set only by the Query factory; a QueryRequest created directly has null here and Run throws
    /// at rq.Send().
    /// </summary>
    public Request rq;
    /// <summary>
    /// The order matters: QueryDone must run after Send so that Error and ResponseData are
    /// complete, and del runs last so it sees the filled Result. Callers get Result and Error
    /// together and must check Error themselves.
    /// </summary>
    public IEnumerator Run(QueryDelegate del = null) {
        yield return rq.Send();
        ApiLobby.QueryDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    /// <summary>
    /// Nothing is sent until Client.StartCo iterates the enumerator returned by Run.
    /// </summary>
    public void Start(QueryDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

/// <summary>
/// Same flow as QueryRequest, with CreateDone converting the response into a LobbyUsersOut.
/// </summary>
public class CreateRequest {
    public LobbyUsersOut Result = new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, "");
    public String Error = "";
    public Request rq;
    public IEnumerator Run(CreateDelegate del = null) {
        yield return rq.Send();
        ApiLobby.CreateDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    public void Start(CreateDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

/// <summary>
/// Has no Result field; DestroyDone copies only Error, and the callback receives only that.
/// </summary>
public class DestroyRequest {
    public String Error = "";
    public Request rq;
    public IEnumerator Run(DestroyDelegate del = null) {
        yield return rq.Send();
        ApiLobby.DestroyDone(this);
        if (del != null) {
            del(Error);
        }
    }
    public void Start(DestroyDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class UpdateRequest {
    public LobbyUsersOut Result = new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, "");
    public String Error = "";
    public Request rq;
    public IEnumerator Run(UpdateDelegate del = null) {
        yield return rq.Send();
        ApiLobby.UpdateDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    public void Start(UpdateDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class JoinRequest {
    public LobbyUsersOut Result = new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, "");
    public String Error = "";
    public Request rq;
    public IEnumerator Run(JoinDelegate del = null) {
        yield return rq.Send();
        ApiLobby.JoinDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    public void Start(JoinDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class LeaveRequest {
    public String Error = "";
    public Request rq;
    public IEnumerator Run(LeaveDelegate del = null) {
        yield return rq.Send();
        ApiLobby.LeaveDone(this);
        if (del != null) {
            del(Error);
        }
    }
    public void Start(LeaveDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class KickRequest {
    public String Error = "";
    public Request rq;
    public IEnumerator Run(KickDelegate del = null) {
        yield return rq.Send();
        ApiLobby.KickDone(this);
        if (del != null) {
            del(Error);
        }
    }
    public void Start(KickDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class UserRequest {
    public LobbyUsersOut Result = new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, "");
    public String Error = "";
    public Request rq;
    public IEnumerator Run(UserDelegate del = null) {
        yield return rq.Send();
        ApiLobby.UserDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    public void Start(UserDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class StartRequest {
    public LobbyServerConnect Result = new LobbyServerConnect("");
    public String Error = "";
    public Request rq;
    public IEnumerator Run(StartDelegate del = null) {
        yield return rq.Send();
        ApiLobby.StartDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    public void Start(StartDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

public class RefreshRequest {
    public LobbyUsersOut Result = new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, "");
    public String Error = "";
    public Request rq;
    public IEnumerator Run(RefreshDelegate del = null) {
        yield return rq.Send();
        ApiLobby.RefreshDone(this);
        if (del != null) {
            del(Result, Error);
        }
    }
    public void Start(RefreshDelegate del = null, MonoBehaviour co = null) {
        Client.StartCo(co, Run(del));
    }
}

/// <summary>
/// Delegates for calls that return data get Result and then Error. DestroyDelegate, LeaveDelegate
/// and KickDelegate get only the error string.
/// </summary>
public delegate void QueryDelegate(LobbyQueryOut result, String error);
public delegate void CreateDelegate(LobbyUsersOut result, String error);
public delegate void DestroyDelegate(String error);
public delegate void UpdateDelegate(LobbyUsersOut result, String error);
public delegate void JoinDelegate(LobbyUsersOut result, String error);
public delegate void LeaveDelegate(String error);
public delegate void KickDelegate(String error);
public delegate void UserDelegate(LobbyUsersOut result, String error);
public delegate void StartDelegate(LobbyServerConnect result, String error);
public delegate void RefreshDelegate(LobbyUsersOut result, String error);
/// <summary>
/// Only builds the request. A typical call is ApiLobby.Query(input).Start(callback, this), which
/// sends to "lobby_query" under Context.Def and later invokes callback(Result, Error).
/// </summary>
public static ApiLobby.QueryRequest Query(LobbyQueryIn input, Context ctx = null) {
    ApiLobby.QueryRequest rq = new ApiLobby.QueryRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_query", input, null);
    return rq;
}

/// <summary>
/// Error is copied whatever the outcome. Result is replaced only when ResponseData is a JSONObject,
/// which is converted via ToObject into a fresh empty LobbyQueryOut used as the target.
/// </summary>
public static void QueryDone(ApiLobby.QueryRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyQueryOut)jresp.ToObject(new LobbyQueryOut((List<LobbyStateOut>)null, 0, 0), true, null);
    }
}

/// <summary>
/// Create and Update both send a LobbyStateIn; they differ only in the endpoint name
/// ("lobby_create" or "lobby_update").
/// </summary>
public static ApiLobby.CreateRequest Create(LobbyStateIn input, Context ctx = null) {
    ApiLobby.CreateRequest rq = new ApiLobby.CreateRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_create", input, null);
    return rq;
}

public static void CreateDone(ApiLobby.CreateRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyUsersOut)jresp.ToObject(new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, ""), true, null);
    }
}

/// <summary>
/// Destroy and Start share the LobbyStartDestroy input type.
/// </summary>
public static ApiLobby.DestroyRequest Destroy(LobbyStartDestroy input, Context ctx = null) {
    ApiLobby.DestroyRequest rq = new ApiLobby.DestroyRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_destroy", input, null);
    return rq;
}

/// <summary>
/// Any response body is ignored; only the error string is kept.
/// </summary>
public static void DestroyDone(ApiLobby.DestroyRequest rq) {
    rq.Error = rq.rq.Error;
}

public static ApiLobby.UpdateRequest Update(LobbyStateIn input, Context ctx = null) {
    ApiLobby.UpdateRequest rq = new ApiLobby.UpdateRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_update", input, null);
    return rq;
}

public static void UpdateDone(ApiLobby.UpdateRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyUsersOut)jresp.ToObject(new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, ""), true, null);
    }
}

/// <summary>
/// Join and Leave both take LobbyJoin, sent to "lobby_join" and "lobby_leave" respectively.
/// </summary>
public static ApiLobby.JoinRequest Join(LobbyJoin input, Context ctx = null) {
    ApiLobby.JoinRequest rq = new ApiLobby.JoinRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_join", input, null);
    return rq;
}

public static void JoinDone(ApiLobby.JoinRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyUsersOut)jresp.ToObject(new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, ""), true, null);
    }
}

public static ApiLobby.LeaveRequest Leave(LobbyJoin input, Context ctx = null) {
    ApiLobby.LeaveRequest rq = new ApiLobby.LeaveRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_leave", input, null);
    return rq;
}

public static void LeaveDone(ApiLobby.LeaveRequest rq) {
    rq.Error = rq.rq.Error;
}

public static ApiLobby.KickRequest Kick(LobbyKick input, Context ctx = null) {
    ApiLobby.KickRequest rq = new ApiLobby.KickRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_kick", input, null);
    return rq;
}

public static void KickDone(ApiLobby.KickRequest rq) {
    rq.Error = rq.rq.Error;
}

/// <summary>
/// The LobbyUserIn payload carries LobbyID along with ServerConnect and the LobbyUserBase fields it
/// inherits.
/// </summary>
public static ApiLobby.UserRequest User(LobbyUserIn input, Context ctx = null) {
    ApiLobby.UserRequest rq = new ApiLobby.UserRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_user", input, null);
    return rq;
}

public static void UserDone(ApiLobby.UserRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyUsersOut)jresp.ToObject(new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, ""), true, null);
    }
}

/// <summary>
/// This static Start builds the request, while StartRequest.Start (instance) sends it, so
/// ApiLobby.Start(input).Start(del, co) performs the whole call.
/// </summary>
public static ApiLobby.StartRequest Start(LobbyStartDestroy input, Context ctx = null) {
    ApiLobby.StartRequest rq = new ApiLobby.StartRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_start", input, null);
    return rq;
}

/// <summary>
/// The response is converted into a LobbyServerConnect rather than the LobbyUsersOut used by most
/// other calls.
/// </summary>
public static void StartDone(ApiLobby.StartRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyServerConnect)jresp.ToObject(new LobbyServerConnect(""), true, null);
    }
}

public static ApiLobby.RefreshRequest Refresh(LobbyRefresh input, Context ctx = null) {
    ApiLobby.RefreshRequest rq = new ApiLobby.RefreshRequest();
    if (ctx == null) {
        ctx = Context.Def;
    }
    rq.rq = Client.CreateRequest(ctx, "lobby_refresh", input, null);
    return rq;
}

public static void RefreshDone(ApiLobby.RefreshRequest rq) {
    rq.Error = rq.rq.Error;
    JSONObject jresp = rq.rq.ResponseData as JSONObject;
    if (jresp != null) {
        rq.Result = (LobbyUsersOut)jresp.ToObject(new LobbyUsersOut((LobbyStateOut)null, (List<LobbyUserBase>)null, ""), true, null);
    }
}
} // Api

} // Solrania
