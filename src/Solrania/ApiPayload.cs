/*
 * Wraps every payload-related server call ("payload_get", "payload_create", "payload_reserve" and
 * the rest) in the same three-step request pattern. A static factory named after the call builds a
 * typed request around Client.CreateRequest, using Context.Def when no context is given. The
 * nested request class's Start or Run then sends it and calls the matching static ...Done method.
 * That method copies the transport error and, when the response is a JSONObject, turns it into the
 * typed Result before the optional delegate fires. Results start out as default-constructed
 * objects, empty lists or false. As a result, callbacks never see a null Result from these
 * initialisers, even when decoding is skipped.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
namespace Solrania
{
    /// <summary>
    /// Each call is a delegate, a nested request class, a factory and a Done method, all following
    /// one shape. A new call can be added by copying one group and changing the endpoint string,
    /// the input type and the result type.
    /// </summary>
    public class ApiPayload {
        public delegate void GetDelegate(PayloadGetOut result, string error);
        public delegate void GetcountDelegate(PayloadCountGetOut result, string error);
        public delegate void SearchDelegate(PayloadSearchOut result, string error);
        public delegate void CreateDelegate(PayloadInfo result, string error);
        public delegate void UpdateDelegate(PayloadInfo result, string error);
        public delegate void ResumeDelegate(PayloadInfo result, string error);
        public delegate void RestartDelegate(PayloadInfo result, string error);
        /// <summary>
        /// Remove is the only payload call whose callback has no result argument, matching
        /// RemoveRequest, which has no Result field.
        /// </summary>
        public delegate void RemoveDelegate(string error);
        /// <summary>
        /// The reserve, unreserve and reservableset callbacks get a bool, which stays false
        /// whenever the response could not be decoded.
        /// </summary>
        public delegate void ReserveDelegate(bool result, string error);
        public delegate void UnreserveDelegate(bool result, string error);
        public delegate void AllocateDelegate(List<PayloadInfo> result, string error);
        public delegate void StateinfoDelegate(List<PayloadStateInfo> result, string error);
        public delegate void StateupdateDelegate(List<PayloadStateInfo> result, string error);
        public delegate void ReservablesetDelegate(bool result, string error);
        public delegate void ListnonreservableDelegate(List<string> result, string error);

        /// <summary>
        /// Request object for "payload_get". It holds the transport request plus the decoded page
        /// of PayloadInfo items and the count.
        /// </summary>
        public class GetRequest {
            /// <summary>
            /// The initial value goes through PayloadGetOut's constructor with a null item list.
            /// That constructor keeps its own empty list, so Result.Items is non-null before any
            /// response arrives.
            /// </summary>
            public PayloadGetOut Result = new PayloadGetOut((List<PayloadInfo>)null, 0);
            public string Error = "";
            public Request rq;
            /// <summary>
            /// Starts Run through Client.StartCo with the optional MonoBehaviour. A null del means
            /// the request runs only for its side effect on Result and Error.
            /// </summary>
            public void Start(GetDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(GetDelegate del = null)
            {
                // Send must finish before GetDone, because GetDone reads rq.rq.Error and
                // rq.rq.ResponseData.
                yield return rq.Send();
                GetDone(this);
                // The delegate sees the values that GetDone left in Result and Error, including
                // the defaults when decoding was skipped.
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Only builds the request. A null ctx is replaced by Context.Def, and the input object
        /// goes to Client.CreateRequest as the body of "payload_get".
        /// </summary>
        public static GetRequest Get(PayloadGetIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            GetRequest rq = new GetRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_get", input, null);
            return rq;
        }
        /// <summary>
        /// Error is copied unconditionally, before the type test, so a failed call still reports
        /// its error while Result keeps its default.
        /// </summary>
        public static void GetDone(GetRequest rq)
        {
            rq.Error = rq.rq.Error;
            // The as-cast gives null both for a null response and for any non-JSONObject response,
            // so both cases skip decoding.
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                // ToObject receives a fresh default PayloadGetOut, and its return value is cast
                // and replaces Result outright.
                rq.Result = (PayloadGetOut)j.ToObject(new PayloadGetOut((List<PayloadInfo>)null, 0), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_getcount". It reuses PayloadGetIn as its input but decodes
        /// only a count.
        /// </summary>
        public class GetcountRequest {
            public PayloadCountGetOut Result = new PayloadCountGetOut(0);
            public string Error = "";
            public Request rq;
            public void Start(GetcountDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(GetcountDelegate del = null)
            {
                yield return rq.Send();
                GetcountDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Takes the same PayloadGetIn filter as Get, so the filter fields sent to
        /// "payload_getcount" mirror those of a full get.
        /// </summary>
        public static GetcountRequest Getcount(PayloadGetIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            GetcountRequest rq = new GetcountRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_getcount", input, null);
            return rq;
        }
        /// <summary>
        /// Result stays at PayloadCountGetOut(0) unless the response is a JSON object, so a
        /// callback cannot tell a real zero from a skipped decode without checking Error.
        /// </summary>
        public static void GetcountDone(GetcountRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (PayloadCountGetOut)j.ToObject(new PayloadCountGetOut(0), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_search". Result starts as a PayloadSearchOut whose Items
        /// list is empty, not null.
        /// </summary>
        public class SearchRequest {
            public PayloadSearchOut Result = new PayloadSearchOut((List<PayloadInfo>)null);
            public string Error = "";
            public Request rq;
            public void Start(SearchDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(SearchDelegate del = null)
            {
                yield return rq.Send();
                SearchDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadSearchIn under "payload_search", with the same ctx defaulting and
        /// deferred sending as the other factories.
        /// </summary>
        public static SearchRequest Search(PayloadSearchIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            SearchRequest rq = new SearchRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_search", input, null);
            return rq;
        }
        /// <summary>
        /// Same decode rule as GetDone: Error is always set, and Result is replaced only for a
        /// JSONObject response.
        /// </summary>
        public static void SearchDone(SearchRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (PayloadSearchOut)j.ToObject(new PayloadSearchOut((List<PayloadInfo>)null), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_create". The decoded result is a single PayloadInfo.
        /// </summary>
        public class CreateRequest {
            /// <summary>
            /// The default PayloadInfo is built with empty strings and null lists or definition.
            /// Its constructor keeps its own empty lists and a new PayloadDef when those arguments
            /// are null, so those members are non-null.
            /// </summary>
            public PayloadInfo Result = new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp));
            public string Error = "";
            public Request rq;
            public void Start(CreateDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(CreateDelegate del = null)
            {
                yield return rq.Send();
                CreateDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadCreateIn under "payload_create". The result is available only after Start
        /// or Run.
        /// </summary>
        public static CreateRequest Create(PayloadCreateIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            CreateRequest rq = new CreateRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_create", input, null);
            return rq;
        }
        /// <summary>
        /// The template passed to ToObject is the same all-default PayloadInfo used for the field
        /// initialiser, so a skipped decode and a fresh request look the same.
        /// </summary>
        public static void CreateDone(CreateRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (PayloadInfo)j.ToObject(new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp)), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_update". It has the same PayloadInfo result shape and
        /// defaults as CreateRequest.
        /// </summary>
        public class UpdateRequest {
            public PayloadInfo Result = new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp));
            public string Error = "";
            public Request rq;
            public void Start(UpdateDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(UpdateDelegate del = null)
            {
                yield return rq.Send();
                UpdateDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadUpdateIn under "payload_update".
        /// </summary>
        public static UpdateRequest Update(PayloadUpdateIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            UpdateRequest rq = new UpdateRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_update", input, null);
            return rq;
        }
        /// <summary>
        /// Error is copied first, and Result is replaced only when the response is a JSONObject.
        /// </summary>
        public static void UpdateDone(UpdateRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (PayloadInfo)j.ToObject(new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp)), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_resume". It also decodes a single PayloadInfo.
        /// </summary>
        public class ResumeRequest {
            public PayloadInfo Result = new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp));
            public string Error = "";
            public Request rq;
            public void Start(ResumeDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(ResumeDelegate del = null)
            {
                yield return rq.Send();
                ResumeDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadResumeIn under "payload_resume".
        /// </summary>
        public static ResumeRequest Resume(PayloadResumeIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            ResumeRequest rq = new ResumeRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_resume", input, null);
            return rq;
        }
        /// <summary>
        /// Same completion rule as the other PayloadInfo calls.
        /// </summary>
        public static void ResumeDone(ResumeRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (PayloadInfo)j.ToObject(new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp)), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_restart". It decodes a single PayloadInfo.
        /// </summary>
        public class RestartRequest {
            public PayloadInfo Result = new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp));
            public string Error = "";
            public Request rq;
            public void Start(RestartDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(RestartDelegate del = null)
            {
                yield return rq.Send();
                RestartDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Unlike the typed inputs, restart takes a bare string, which is passed as the whole
        /// request body.
        /// </summary>
        public static RestartRequest Restart(string input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            RestartRequest rq = new RestartRequest();
            // The string goes to CreateRequest as is, with no wrapping object.
            rq.rq = Client.CreateRequest(ctx, "payload_restart", input, null);
            return rq;
        }
        /// <summary>
        /// Error is always copied, and Result is overwritten only for a JSONObject response.
        /// </summary>
        public static void RestartDone(RestartRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (PayloadInfo)j.ToObject(new PayloadInfo("", "", "", "", (List<string>)null, (PayloadDef)null, false, false, false, "", (List<PayloadPortMapping>)null, "", "", default(Timestamp), default(Timestamp)), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_remove". It has no Result field because nothing is decoded.
        /// </summary>
        public class RemoveRequest {
            public string Error = "";
            public Request rq;
            public void Start(RemoveDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(RemoveDelegate del = null)
            {
                yield return rq.Send();
                RemoveDone(this);
                // Only the error is reported, so an empty or unchanged Error is the caller's only
                // signal of success.
                del?.Invoke(Error);
            }
        }
        /// <summary>
        /// Takes a bare string body, like Restart, Reserve and Unreserve.
        /// </summary>
        public static RemoveRequest Remove(string input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            RemoveRequest rq = new RemoveRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_remove", input, null);
            return rq;
        }
        /// <summary>
        /// Completion only copies the transport error.
        /// </summary>
        public static void RemoveDone(RemoveRequest rq)
        {
            rq.Error = rq.rq.Error;
        }
        
        /// <summary>
        /// Request object for "payload_reserve", with a bool outcome.
        /// </summary>
        public class ReserveRequest {
            /// <summary>
            /// No initialiser is needed: a bool field starts as false, and it stays false whenever
            /// the response is not a JSONObject.
            /// </summary>
            public bool Result;
            public string Error = "";
            public Request rq;
            public void Start(ReserveDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(ReserveDelegate del = null)
            {
                yield return rq.Send();
                ReserveDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a bare string under "payload_reserve".
        /// </summary>
        public static ReserveRequest Reserve(string input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            ReserveRequest rq = new ReserveRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_reserve", input, null);
            return rq;
        }
        /// <summary>
        /// Error is copied before the decode attempt.
        /// </summary>
        public static void ReserveDone(ReserveRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                // ToObject is given a boxed false as its template, and the returned object is
                // unboxed into Result.
                rq.Result = (bool)j.ToObject((object)false, true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_unreserve". It mirrors ReserveRequest, including the false
        /// default.
        /// </summary>
        public class UnreserveRequest {
            public bool Result;
            public string Error = "";
            public Request rq;
            public void Start(UnreserveDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(UnreserveDelegate del = null)
            {
                yield return rq.Send();
                UnreserveDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a bare string under "payload_unreserve".
        /// </summary>
        public static UnreserveRequest Unreserve(string input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            UnreserveRequest rq = new UnreserveRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_unreserve", input, null);
            return rq;
        }
        /// <summary>
        /// Same decoding as ReserveDone: a boxed false template, unboxed into Result.
        /// </summary>
        public static void UnreserveDone(UnreserveRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (bool)j.ToObject((object)false, true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_allocate". It decodes a list of PayloadInfo.
        /// </summary>
        public class AllocateRequest {
            /// <summary>
            /// Starts as an empty list, so the callback gets an empty list, not null, when decoding
            /// is skipped.
            /// </summary>
            public List<PayloadInfo> Result = new List<PayloadInfo>();
            public string Error = "";
            public Request rq;
            public void Start(AllocateDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(AllocateDelegate del = null)
            {
                yield return rq.Send();
                AllocateDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadAllocateIn under "payload_allocate".
        /// </summary>
        public static AllocateRequest Allocate(PayloadAllocateIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            AllocateRequest rq = new AllocateRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_allocate", input, null);
            return rq;
        }
        /// <summary>
        /// Error is always copied, and the list is replaced only for a JSONObject response.
        /// </summary>
        public static void AllocateDone(AllocateRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                // The decoded list replaces Result and is not merged into the existing list.
                rq.Result = (List<PayloadInfo>)j.ToObject(new List<PayloadInfo>(), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_stateinfo". It decodes a list of PayloadStateInfo.
        /// </summary>
        public class StateinfoRequest {
            public List<PayloadStateInfo> Result = new List<PayloadStateInfo>();
            public string Error = "";
            public Request rq;
            public void Start(StateinfoDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(StateinfoDelegate del = null)
            {
                yield return rq.Send();
                StateinfoDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadStateGetIn under "payload_stateinfo".
        /// </summary>
        public static StateinfoRequest Stateinfo(PayloadStateGetIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            StateinfoRequest rq = new StateinfoRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_stateinfo", input, null);
            return rq;
        }
        /// <summary>
        /// Error is always copied, and Result is replaced only for a JSONObject response.
        /// </summary>
        public static void StateinfoDone(StateinfoRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (List<PayloadStateInfo>)j.ToObject(new List<PayloadStateInfo>(), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_stateupdate". It has the same result type and defaults as
        /// StateinfoRequest.
        /// </summary>
        public class StateupdateRequest {
            public List<PayloadStateInfo> Result = new List<PayloadStateInfo>();
            public string Error = "";
            public Request rq;
            public void Start(StateupdateDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(StateupdateDelegate del = null)
            {
                yield return rq.Send();
                StateupdateDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Takes the same PayloadStateGetIn input as Stateinfo, and differs only in the endpoint
        /// string.
        /// </summary>
        public static StateupdateRequest Stateupdate(PayloadStateGetIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            StateupdateRequest rq = new StateupdateRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_stateupdate", input, null);
            return rq;
        }
        /// <summary>
        /// Same completion rule as StateinfoDone.
        /// </summary>
        public static void StateupdateDone(StateupdateRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                rq.Result = (List<PayloadStateInfo>)j.ToObject(new List<PayloadStateInfo>(), true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_reservableset", with a bool outcome that defaults to false.
        /// </summary>
        public class ReservablesetRequest {
            public bool Result;
            public string Error = "";
            public Request rq;
            public void Start(ReservablesetDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(ReservablesetDelegate del = null)
            {
                yield return rq.Send();
                ReservablesetDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Sends a PayloadReservableSetIn under "payload_reservableset".
        /// </summary>
        public static ReservablesetRequest Reservableset(PayloadReservableSetIn input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            ReservablesetRequest rq = new ReservablesetRequest();
            rq.rq = Client.CreateRequest(ctx, "payload_reservableset", input, null);
            return rq;
        }
        public static void ReservablesetDone(ReservablesetRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                // Decoding uses the same boxed-false template and unboxing as Reserve and
                // Unreserve.
                rq.Result = (bool)j.ToObject((object)false, true, null);
            }
        }
        
        /// <summary>
        /// Request object for "payload_listnonreservable". It decodes a list of strings.
        /// </summary>
        public class ListnonreservableRequest {
            public List<string> Result = new List<string>();
            public string Error = "";
            public Request rq;
            public void Start(ListnonreservableDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(ListnonreservableDelegate del = null)
            {
                yield return rq.Send();
                ListnonreservableDone(this);
                del?.Invoke(Result, Error);
            }
        }
        /// <summary>
        /// Takes a plain List&lt;string&gt; as the whole request body, with no wrapper type.
        /// </summary>
        public static ListnonreservableRequest Listnonreservable(List<string> input, Context ctx = null)
        {
            if (ctx == null) {
                ctx = Context.Def;
            }
            ListnonreservableRequest rq = new ListnonreservableRequest();
            // The list is handed to CreateRequest directly.
            rq.rq = Client.CreateRequest(ctx, "payload_listnonreservable", input, null);
            return rq;
        }
        public static void ListnonreservableDone(ListnonreservableRequest rq)
        {
            rq.Error = rq.rq.Error;
            JSONObject j = rq.rq.ResponseData as JSONObject;
            if (j != null) {
                // The decoded string list replaces Result, which otherwise stays an empty list.
                rq.Result = (List<string>)j.ToObject(new List<string>(), true, null);
            }
        }
    }
}
