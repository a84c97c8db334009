/*
 * Wraps remote calls in typed request objects and defines the data classes they send and receive.
 * Each static factory builds a wrapper holding a Request from Client.CreateRequest, using
 * Context.Def when no context is given. Start runs the wrapper's Run coroutine through
 * Client.StartCo. Run waits for Send, then the matching Done method copies the error and converts
 * a JSONObject response into the typed Result before the optional callback sees both. The data
 * classes pair a defaulted constructor with a copy constructor that shares lists and nested
 * objects with the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solrania
{
	#pragma warning disable 649		// disable variable not set warning
	#pragma warning disable 414		// disable variable not used warning

	/// <summary>
	/// Groups the five logsearch calls; every call follows the same factory, Start/Run, Done
	/// sequence.
	/// </summary>
	public class ApiLogsearch
	{
		/// <summary>
		/// Callbacks receive the already converted Result and the error string from the same run.
		/// </summary>
		public delegate void AccountDelegate(LogsearchAccountOut result, string error);

		/// <summary>
		/// Result keeps its initial value unless the response is a JSONObject, so callers always
		/// get a non-null object rather than null.
		/// </summary>
		public class AccountRequest
		{
			public LogsearchAccountOut Result = new LogsearchAccountOut(null, 0);
			public string Error = "";
			public Request rq; // underlying request object

			/// <summary>
			/// The MonoBehaviour is only passed on to Client.StartCo, which decides where the
			/// coroutine runs; rq must already be set by the Account factory.
			/// </summary>
			public void Start(AccountDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			/// <summary>
			/// The order matters: AccountDone reads rq.Error and rq.ResponseData, so it runs only
			/// after Send has yielded, and the callback runs last so it sees the converted values.
			/// </summary>
			public IEnumerator Run(AccountDelegate del=null) { yield return rq.Send(); ApiLogsearch.AccountDone(this); if (del!=null) del(Result,Error); }
		}
		/// <summary>
		/// Builds the request without sending it; nothing goes out until Start or Run is driven.
		/// </summary>
		public static AccountRequest Account(LogsearchAccountIn input, Context ctx=null)
		{
			// A null context falls back to the shared default, so every request built here shares
			// Context.Def unless told otherwise.
			if (ctx==null) ctx = Context.Def;
			AccountRequest r = new AccountRequest();
			// The call name string passed here is what tells Client.CreateRequest which remote
			// operation this wrapper performs; the input object is handed over unchanged.
			r.rq = Client.CreateRequest(ctx, "logsearch_account", input);
			return r;
		}

		/// <summary>
		/// Error is copied every time, while Result is replaced only for a JSONObject response.
		/// </summary>
		public static void AccountDone(AccountRequest rq)
		{
			rq.Error = rq.rq.Error;
			// When ResponseData is null or not a JSONObject the cast gives null and Result stays
			// new LogsearchAccountOut(null, 0); otherwise ToObject is seeded with a fresh instance
			// and its result cast back.
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (LogsearchAccountOut)v.ToObject(new LogsearchAccountOut(), true);
		}
		public delegate void CheckexportDelegate(LogsearchLogsStatus result, string error);

		public class CheckexportRequest
		{
			/// <summary>
			/// Starts as an empty status ("", 0, 0), which is what the callback receives when no
			/// JSONObject comes back.
			/// </summary>
			public LogsearchLogsStatus Result = new LogsearchLogsStatus("", 0, 0);
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(CheckexportDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(CheckexportDelegate del=null) { yield return rq.Send(); ApiLogsearch.CheckexportDone(this); if (del!=null) del(Result,Error); }
		}
		/// <summary>
		/// The input here is a plain string rather than a request object.
		/// </summary>
		public static CheckexportRequest Checkexport(string input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			CheckexportRequest r = new CheckexportRequest();
			r.rq = Client.CreateRequest(ctx, "logsearch_checkexport", input);
			return r;
		}

		public static void CheckexportDone(CheckexportRequest rq)
		{
			rq.Error = rq.rq.Error;
			// Seeds ToObject with the same empty status used as the field's initial value.
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (LogsearchLogsStatus)v.ToObject(new LogsearchLogsStatus("", 0,0), true);
		}
		public delegate void DownloadexportDelegate(string result, string error);

		public class DownloadexportRequest
		{
			/// <summary>
			/// String results default to "", so an unconverted response reaches the callback as an
			/// empty string.
			/// </summary>
			public string Result = "";
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(DownloadexportDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(DownloadexportDelegate del=null) { yield return rq.Send(); ApiLogsearch.DownloadexportDone(this); if (del!=null) del(Result,Error); }
		}
		public static DownloadexportRequest Downloadexport(string input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			DownloadexportRequest r = new DownloadexportRequest();
			r.rq = Client.CreateRequest(ctx, "logsearch_downloadexport", input);
			return r;
		}

		public static void DownloadexportDone(DownloadexportRequest rq)
		{
			rq.Error = rq.rq.Error;
			// ToObject is seeded with "" and the result cast to string.
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (string)v.ToObject("", true);
		}
		public delegate void ExpandDelegate(LogsearchAccountOut result, string error);

		public class ExpandRequest
		{
			/// <summary>
			/// Shares its result type with AccountRequest, so both calls feed the same
			/// LogsearchAccountOut shape to their callbacks.
			/// </summary>
			public LogsearchAccountOut Result = new LogsearchAccountOut(null, 0);
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(ExpandDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ExpandDelegate del=null) { yield return rq.Send(); ApiLogsearch.ExpandDone(this); if (del!=null) del(Result,Error); }
		}
		/// <summary>
		/// Takes a LogsearchExpandIn input but goes through the same create-then-start path as
		/// Account.
		/// </summary>
		public static ExpandRequest Expand(LogsearchExpandIn input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			ExpandRequest r = new ExpandRequest();
			r.rq = Client.CreateRequest(ctx, "logsearch_expand", input);
			return r;
		}

		public static void ExpandDone(ExpandRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (LogsearchAccountOut)v.ToObject(new LogsearchAccountOut(), true);
		}
		/// <summary>
		/// Delivers a string result, unlike Account, which takes the same input type.
		/// </summary>
		public delegate void StartexportDelegate(string result, string error);

		public class StartexportRequest
		{
			public string Result = "";
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(StartexportDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(StartexportDelegate del=null) { yield return rq.Send(); ApiLogsearch.StartexportDone(this); if (del!=null) del(Result,Error); }
		}
		/// <summary>
		/// Uses LogsearchAccountIn like Account, but under a different call name and with a string
		/// result.
		/// </summary>
		public static StartexportRequest Startexport(LogsearchAccountIn input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			StartexportRequest r = new StartexportRequest();
			r.rq = Client.CreateRequest(ctx, "logsearch_startexport", input);
			return r;
		}

		public static void StartexportDone(StartexportRequest rq)
		{
			rq.Error = rq.rq.Error;
			// Same conversion as DownloadexportDone: a non-JSONObject response leaves Result at
			// "".
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (string)v.ToObject("", true);
		}
	}

	/// <summary>
	/// Holds paging and ordering options; MachineGetIn inherits them.
	/// </summary>
	public class MachinePagination
	{
		public bool GetTotal = false;
		public int Offset = 0;
		public int Limit = 0;
		public string OrderBy = "";
		public bool OrderAsc = false;
		/// <summary>
		/// Every argument is optional, so new MachinePagination() gives GetTotal false, Offset 0,
		/// Limit 0, OrderBy "" and OrderAsc false.
		/// </summary>
		public MachinePagination(bool _gettotal=false, int _offset=0, int _limit=0, string _orderby="", bool _orderasc=false) { GetTotal=_gettotal; Offset=_offset; Limit=_limit; OrderBy=_orderby; OrderAsc=_orderasc; }
		/// <summary>
		/// A null source returns early and leaves all field initializer values in place, which is
		/// what derived constructors rely on when they pass a null base.
		/// </summary>
		public MachinePagination(MachinePagination _copy) { if (_copy == null) return; GetTotal=_copy.GetTotal; Offset=_copy.Offset; Limit=_copy.Limit; OrderBy=_copy.OrderBy; OrderAsc=_copy.OrderAsc; }
	}

	/// <summary>
	/// Filter fields for machine_get sit on top of the inherited paging options.
	/// </summary>
	public class MachineGetIn : MachinePagination
	{
		public string MachineID = "";
		public string AllocationID = "";
		public string RegionID = "";
		public string LocationType = "";
		public List<string> Tags = new List<string>();
		public Timestamp Start = new Timestamp();
		public Timestamp End = new Timestamp();
		/// <summary>
		/// Passing _base null reaches the base copy constructor's early return, so new
		/// MachineGetIn("m1") keeps Offset 0 and Limit 0; a null _tags keeps the fresh empty list.
		/// Timestamp can be defaulted with new Timestamp() only because it is a value type, so
		/// Start and End are copied by value.
		/// </summary>
		public MachineGetIn(string _machineid="", string _allocationid="", string _regionid="", string _locationtype="", List<string> _tags=null, Timestamp _start=new Timestamp(), Timestamp _end=new Timestamp(), MachinePagination _base=null) : base(_base) { MachineID=_machineid; AllocationID=_allocationid; RegionID=_regionid; LocationType=_locationtype; if (_tags!=null) Tags=_tags; Start=_start; End=_end; }
		/// <summary>
		/// base(_copy) copies the paging fields first; Tags is then assigned by reference, so the
		/// copy and the source share one list.
		/// </summary>
		public MachineGetIn(MachineGetIn _copy) : base(_copy) { if (_copy == null) return; MachineID=_copy.MachineID; AllocationID=_copy.AllocationID; RegionID=_copy.RegionID; LocationType=_copy.LocationType; if (_copy.Tags!=null) Tags=_copy.Tags; Start=_copy.Start; End=_copy.End; }
	}

	/// <summary>
	/// Plain numeric spec values, each defaulting to 0 and OS to "".
	/// </summary>
	public class MachineSpec
	{
		public string OS = "";
		public int CoreCount = 0;
		public int CoreMhz = 0;
		public int MemoryMB = 0;
		public int StorageGB = 0;
		public int IOBandwidthMBps = 0;
		public int InetBandwidthMBps = 0;
		public MachineSpec(string _os="", int _corecount=0, int _coremhz=0, int _memorymb=0, int _storagegb=0, int _iobandwidthmbps=0, int _inetbandwidthmbps=0) { OS=_os; CoreCount=_corecount; CoreMhz=_coremhz; MemoryMB=_memorymb; StorageGB=_storagegb; IOBandwidthMBps=_iobandwidthmbps; InetBandwidthMBps=_inetbandwidthmbps; }
		public MachineSpec(MachineSpec _copy) { if (_copy == null) return; OS=_copy.OS; CoreCount=_copy.CoreCount; CoreMhz=_copy.CoreMhz; MemoryMB=_copy.MemoryMB; StorageGB=_copy.StorageGB; IOBandwidthMBps=_copy.IOBandwidthMBps; InetBandwidthMBps=_copy.InetBandwidthMBps; }
	}

	/// <summary>
	/// Nests a MachineSpec and a region list; Tags is a single string here, not a list as in
	/// MachineGetIn.
	/// </summary>
	public class MachineInfo
	{
		public string MachineID = "";
		public string ResourceID = "";
		public string LocationID = "";
		public string AllocationID = "";
		public string AccountID = "";
		public MachineSpec Spec = new MachineSpec();
		public string Tags = "";
		public string IP = "";
		public List<string> Regions = new List<string>();
		public string LocationType = "";
		public Timestamp Created = new Timestamp();
		public Timestamp Finished = new Timestamp();
		/// <summary>
		/// A null _spec or _regions keeps the instances created by the field initializers, so Spec
		/// and Regions are never null after this constructor.
		/// </summary>
		public MachineInfo(string _machineid="", string _resourceid="", string _locationid="", string _allocationid="", string _accountid="", MachineSpec _spec=null, string _tags="", string _ip="", List<string> _regions=null, string _locationtype="", Timestamp _created=new Timestamp(), Timestamp _finished=new Timestamp()) { MachineID=_machineid; ResourceID=_resourceid; LocationID=_locationid; AllocationID=_allocationid; AccountID=_accountid; if (_spec!=null) Spec=_spec; Tags=_tags; IP=_ip; if (_regions!=null) Regions=_regions; LocationType=_locationtype; Created=_created; Finished=_finished; }
		/// <summary>
		/// Spec and Regions are shared by reference with the source, so changing one object's spec
		/// or region list changes the other's too.
		/// </summary>
		public MachineInfo(MachineInfo _copy) { if (_copy == null) return; MachineID=_copy.MachineID; ResourceID=_copy.ResourceID; LocationID=_copy.LocationID; AllocationID=_copy.AllocationID; AccountID=_copy.AccountID; if (_copy.Spec!=null) Spec=_copy.Spec; Tags=_copy.Tags; IP=_copy.IP; if (_copy.Regions!=null) Regions=_copy.Regions; LocationType=_copy.LocationType; Created=_copy.Created; Finished=_copy.Finished; }
	}

	/// <summary>
	/// Count is a long kept alongside the items list in the machine_get result.
	/// </summary>
	public class MachineGetOut
	{
		public List<MachineInfo> Items = new List<MachineInfo>();
		public long Count = 0;
		/// <summary>
		/// A null _items leaves the initial empty list, so Items is never null from this
		/// constructor.
		/// </summary>
		public MachineGetOut(List<MachineInfo> _items=null, long _count=0) { if (_items!=null) Items=_items; Count=_count; }
		public MachineGetOut(MachineGetOut _copy) { if (_copy == null) return; if (_copy.Items!=null) Items=_copy.Items; Count=_copy.Count; }
	}

	/// <summary>
	/// Input for machine_countresources.
	/// </summary>
	public class MachineResourcesCountIn
	{
		public string AccountID = "";
		public string Type = "";
		public MachineResourcesCountIn(string _accountid="", string _type="") { AccountID=_accountid; Type=_type; }
		public MachineResourcesCountIn(MachineResourcesCountIn _copy) { if (_copy == null) return; AccountID=_copy.AccountID; Type=_copy.Type; }
	}

	/// <summary>
	/// Serves both as an input shape and as the element type of the machine_gettags result list.
	/// </summary>
	public class MachineTagsSetIn
	{
		public string ID = "";
		public string Tags = "";
		public MachineTagsSetIn(string _id="", string _tags="") { ID=_id; Tags=_tags; }
		public MachineTagsSetIn(MachineTagsSetIn _copy) { if (_copy == null) return; ID=_copy.ID; Tags=_copy.Tags; }
	}

	/// <summary>
	/// Groups the four machine calls using the same wrapper sequence as ApiLogsearch.
	/// </summary>
	public class ApiMachine
	{
		public delegate void CountresourcesDelegate(long result, string error);

		public class CountresourcesRequest
		{
			/// <summary>
			/// Has no initializer, so it starts at the long default of 0, and stays 0 when
			/// CountresourcesDone gets no JSONObject.
			/// </summary>
			public long Result;
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(CountresourcesDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(CountresourcesDelegate del=null) { yield return rq.Send(); ApiMachine.CountresourcesDone(this); if (del!=null) del(Result,Error); }
		}
		public static CountresourcesRequest Countresources(MachineResourcesCountIn input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			CountresourcesRequest r = new CountresourcesRequest();
			r.rq = Client.CreateRequest(ctx, "machine_countresources", input);
			return r;
		}

		public static void CountresourcesDone(CountresourcesRequest rq)
		{
			rq.Error = rq.rq.Error;
			// ToObject is seeded with 0 and the result unboxed as long.
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (long)v.ToObject(0, true);
		}
		public delegate void GetDelegate(MachineGetOut result, string error);

		public class GetRequest
		{
			/// <summary>
			/// Starts as an empty list with Count 0.
			/// </summary>
			public MachineGetOut Result = new MachineGetOut(null, 0);
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(GetDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(GetDelegate del=null) { yield return rq.Send(); ApiMachine.GetDone(this); if (del!=null) del(Result,Error); }
		}
		public static GetRequest Get(MachineGetIn input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			GetRequest r = new GetRequest();
			r.rq = Client.CreateRequest(ctx, "machine_get", input);
			return r;
		}

		public static void GetDone(GetRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (MachineGetOut)v.ToObject(new MachineGetOut(), true);
		}
		/// <summary>
		/// The callback gets a bare list of MachineInfo rather than a wrapper with a count.
		/// </summary>
		public delegate void GetinfoDelegate(List<MachineInfo> result, string error);

		public class GetinfoRequest
		{
			public List<MachineInfo> Result = new List<MachineInfo>();
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(GetinfoDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(GetinfoDelegate del=null) { yield return rq.Send(); ApiMachine.GetinfoDone(this); if (del!=null) del(Result,Error); }
		}
		/// <summary>
		/// Input is a list of strings sent as is.
		/// </summary>
		public static GetinfoRequest Getinfo(List<string> input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			GetinfoRequest r = new GetinfoRequest();
			r.rq = Client.CreateRequest(ctx, "machine_getinfo", input);
			return r;
		}

		public static void GetinfoDone(GetinfoRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (List<MachineInfo>)v.ToObject(new List<MachineInfo>(), true);
		}
		/// <summary>
		/// Results come back typed as MachineTagsSetIn entries.
		/// </summary>
		public delegate void GettagsDelegate(List<MachineTagsSetIn> result, string error);

		public class GettagsRequest
		{
			public List<MachineTagsSetIn> Result = new List<MachineTagsSetIn>();
			public string Error = "";
			public Request rq; // underlying request object

			public void Start(GettagsDelegate del=null, UnityEngine.MonoBehaviour co=null) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(GettagsDelegate del=null) { yield return rq.Send(); ApiMachine.GettagsDone(this); if (del!=null) del(Result,Error); }
		}
		/// <summary>
		/// Also takes a list of strings, under its own call name.
		/// </summary>
		public static GettagsRequest Gettags(List<string> input, Context ctx=null)
		{
			if (ctx==null) ctx = Context.Def;
			GettagsRequest r = new GettagsRequest();
			r.rq = Client.CreateRequest(ctx, "machine_gettags", input);
			return r;
		}

		public static void GettagsDone(GettagsRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject v = rq.rq.ResponseData as JSONObject; if (v!=null) rq.Result = (List<MachineTagsSetIn>)v.ToObject(new List<MachineTagsSetIn>(), true);
		}
	}

	/// <summary>
	/// All five fields are strings defaulting to "".
	/// </summary>
	public class MatchmakingUser
	{
		public string UserID = "";
		public string DisplayName = "";
		public string Team = "";
		public string Slot = "";
		public string Info = "";
		public MatchmakingUser(string _userid="", string _displayname="", string _team="", string _slot="", string _info="") { UserID=_userid; DisplayName=_displayname; Team=_team; Slot=_slot; Info=_info; }
		public MatchmakingUser(MatchmakingUser _copy) { if (_copy == null) return; UserID=_copy.UserID; DisplayName=_copy.DisplayName; Team=_copy.Team; Slot=_copy.Slot; Info=_copy.Info; }
	}

	/// <summary>
	/// User and Params start as fresh instances, so neither is null after construction.
	/// </summary>
	public class MatchMakingInit
	{
		public MatchmakingUser User = new MatchmakingUser();
		public string Compatibility = "";
		public string Region = "";
		public Dictionary<string, Variant> Params = new Dictionary<string, Variant>();
		/// <summary>
		/// Null _user or _params keep those fresh instances instead of storing null.
		/// </summary>
		public MatchMakingInit(MatchmakingUser _user=null, string _compatibility="", string _region="", Dictionary<string, Variant> _params=null) { if (_user!=null) User=_user; Compatibility=_compatibility; Region=_region; if (_params!=null) Params=_params; }
		public MatchMakingInit(MatchMakingInit _copy) { if (_copy == null) return; if (_copy.User!=null) User=_copy.User; Compatibility=_copy.Compatibility; Region=_copy.Region; if (_copy.Params!=null) Params=_copy.Params; }
	}

	/// <summary>
	/// Users and ServerPorts start empty; Timestamp is a value type copied on assignment.
	/// </summary>
	public class MatchMakingResult
	{
		public string Result = "";
		public string Map = "";
		public string Region = "";
		public List<MatchmakingUser> Users = new List<MatchmakingUser>();
		public string ServerConnect = "";
		public List<ushort> ServerPorts = new List<ushort>();
		public string AllocationID = "";
		public string PayloadID = "";
		public string Opt = "";
		public string Signature = "";
		public Timestamp Timestamp = new Timestamp();
		/// <summary>
		/// Null _users or _serverports leave the empty lists from the field initializers.
		/// </summary>
		public MatchMakingResult(string _result="", string _map="", string _region="", List<MatchmakingUser> _users=null, string _serverconnect="", List<ushort> _serverports=null, string _allocationid="", string _payloadid="", string _opt="", string _signature="", Timestamp _timestamp=new Timestamp()) { Result=_result; Map=_map; Region=_region; if (_users!=null) Users=_users; ServerConnect=_serverconnect; if (_serverports!=null) ServerPorts=_serverports; AllocationID=_allocationid; PayloadID=_payloadid; Opt=_opt; Signature=_signature; Timestamp=_timestamp; }
		public MatchMakingResult(MatchMakingResult _copy) { if (_copy == null) return; Result=_copy.Result; Map=_copy.Map; Region=_copy.Region; if (_copy.Users!=null) Users=_copy.Users; ServerConnect=_copy.ServerConnect; if (_copy.ServerPorts!=null) ServerPorts=_copy.ServerPorts; AllocationID=_copy.AllocationID; PayloadID=_copy.PayloadID; Opt=_copy.Opt; Signature=_copy.Signature; Timestamp=_copy.Timestamp; }
	}

	/// <summary>
	/// Result starts as an empty MatchMakingResult, so Result is never null from either
	/// constructor.
	/// </summary>
	public class MatchMakingStatus
	{
		public string MatchMakingId = "";
		public MatchMakingResult Result = new MatchMakingResult();
		public string Error = "";
		public string State = "";
		public Timestamp ETA = new Timestamp();
		/// <summary>
		/// The parameter order differs from the field order, with _eta second, so positional
		/// callers must follow this order.
		/// </summary>
		public MatchMakingStatus(string _matchmakingid="", Timestamp _eta=new Timestamp(), MatchMakingResult _result=null, string _error="", string _state="") { MatchMakingId=_matchmakingid; if (_result!=null) Result=_result; Error=_error; State=_state; ETA=_eta; }
		public MatchMakingStatus(MatchMakingStatus _copy) { if (_copy == null) return; MatchMakingId=_copy.MatchMakingId; if (_copy.Result!=null) Result=_copy.Result; Error=_copy.Error; State=_copy.State; ETA=_copy.ETA; }
	}

	/// <summary>
	/// Adds party and server fields on top of the inherited MatchMakingInit fields.
	/// </summary>
	public class MatchMakingPartyInit : MatchMakingInit
	{
		public List<MatchmakingUser> Party = new List<MatchmakingUser>();
		public string AllocationID = "";
		public string PayloadID = "";
		public string ServerConnect = "";
		/// <summary>
		/// base(_base) with a null _base keeps the inherited defaults, a fresh user and empty
		/// parameter map; the copy constructor shares Party by reference.
		/// </summary>
		public MatchMakingPartyInit(List<MatchmakingUser> _party=null, string _allocationid="", string _payloadid="", string _serverconnect="", MatchMakingInit _base=null) : base(_base) { if (_party!=null) Party=_party; AllocationID=_allocationid; PayloadID=_payloadid; ServerConnect=_serverconnect; }
		public MatchMakingPartyInit(MatchMakingPartyInit _copy) : base(_copy) { if (_copy == null) return; if (_copy.Party!=null) Party=_copy.Party; AllocationID=_copy.AllocationID; PayloadID=_copy.PayloadID; ServerConnect=_copy.ServerConnect; }
	}

	/// <summary>
	/// Holds one user count defaulting to 0.
	/// </summary>
	public class MatchMakingStats
	{
		public int UsersCount = 0;
		public MatchMakingStats(int _userscount=0) { UsersCount=_userscount; }
		public MatchMakingStats(MatchMakingStats _copy) { if (_copy == null) return; UsersCount=_copy.UsersCount; }
	}

	/// <summary>
	/// Four Timestamp fields and two lists, defaulted the same way as in the other classes.
	/// </summary>
	public class MatchMakingServerInfo
	{
		public string PayloadID = "";
		public bool Allocatable = false;
		public int UserCount = 0;
		public string IP = "";
		public List<ushort> Ports = new List<ushort>();
		public string MachineID = "";
		public string AllocationID = "";
		public List<string> Regions = new List<string>();
		public Timestamp Created = new Timestamp();
		public Timestamp Updated = new Timestamp();
		public Timestamp Refreshed = new Timestamp();
		public Timestamp Allocated = new Timestamp();
		/// <summary>
		/// Null _ports or _regions keep the empty lists from the field initializers; the four
		/// timestamps are copied by value.
		/// </summary>
		public MatchMakingServerInfo(string _payloadid="", bool _allocatable=false, int _usercount=0, string _ip="", List<ushort> _ports=null, string _machineid="", string _allocationid="", List<string> _regions=null, Timestamp _created=new Timestamp(), Timestamp _updated=new Timestamp(), Timestamp _refreshed=new Timestamp(), Timestamp _allocated=new Timestamp()) { PayloadID=_payloadid; Allocatable=_allocatable; UserCount=_usercount; IP=_ip; if (_ports!=null) Ports=_ports; MachineID=_machineid; AllocationID=_allocationid; if (_regions!=null) Regions=_regions; Created=_created; Updated=_updated; Refreshed=_refreshed; Allocated=_allocated; }
		public MatchMakingServerInfo(MatchMakingServerInfo _copy) { if (_copy == null) return; PayloadID=_copy.PayloadID; Allocatable=_copy.Allocatable; UserCount=_copy.UserCount; IP=_copy.IP; if (_copy.Ports!=null) Ports=_copy.Ports; MachineID=_copy.MachineID; AllocationID=_copy.AllocationID; if (_copy.Regions!=null) Regions=_copy.Regions; Created=_copy.Created; Updated=_copy.Updated; Refreshed=_copy.Refreshed; Allocated=_copy.Allocated; }
	}
}
