/*
 * Declares the request and response data types for a remote API, plus static wrappers that run
 * each endpoint call as a Unity coroutine. Each data type has two constructors: one takes optional
 * values and one copies another instance. ApiAuth and ApiEcho give each endpoint four parts: a
 * factory, a nested request class, a callback delegate and a Done method. The factory falls back
 * to Context.Def when no context is given and builds a Request through Client.CreateRequest with a
 * fixed endpoint name. It returns the request without sending it. Start hands Run to
 * Client.StartCo, and Run sends the request, calls the matching Done method to copy the error and
 * decoded response onto the wrapper, and only then invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solrania {
	/// <summary>
	/// Holds the fields shared by stored items: version, title, access list, property bag, three
	/// timestamps and the creator and modifier names. Field initializers give every instance a new
	/// empty ACL and Properties before either constructor body runs.
	/// </summary>
	public class ItemCommon {
		public int Version;
		public string Title = "";
		public ACL ACL = new ACL();
		public Properties Props = new Properties();
		public Timestamp Created;
		public string CreatedBy = "";
		public Timestamp Modified;
		public string ModifiedBy = "";
		public Timestamp Expires;
		/// <summary>
		/// The _acl and _props arguments replace the empty initializer objects only when they are
		/// non-null, so passing null keeps a usable empty ACL or Properties. String arguments are
		/// assigned as given, so an explicit null title is stored as null. Omitted timestamps stay
		/// at default(Timestamp).
		/// </summary>
		public ItemCommon(int _version = 0, string _title = "", ACL _acl = null, Properties _props = null, Timestamp _created = default, string _createdby = "", Timestamp _modified = default, string _modifiedby = "", Timestamp _expires = default) {
			Version = _version;
			Title = _title;
			if (_acl != null) this.ACL = _acl;
			if (_props != null) Props = _props;
			Created = _created;
			CreatedBy = _createdby;
			Modified = _modified;
			ModifiedBy = _modifiedby;
			Expires = _expires;
		}
		/// <summary>
		/// A null source returns early and leaves initializer defaults: empty strings, zero
		/// Version, default timestamps and new empty ACL and Properties. ACL and Props are assigned
		/// by reference, not cloned, so the copy and the source share those objects and a change to
		/// one's ACL list shows through the other.
		/// </summary>
		public ItemCommon(ItemCommon _copy) {
			if (_copy == null) return;
			Version = _copy.Version;
			Title = _copy.Title;
			if (_copy.ACL != null) this.ACL = _copy.ACL;
			if (_copy.Props != null) Props = _copy.Props;
			Created = _copy.Created;
			CreatedBy = _copy.CreatedBy;
			Modified = _copy.Modified;
			ModifiedBy = _copy.ModifiedBy;
			Expires = _copy.Expires;
		}
	}
	/// <summary>
	/// Input body naming an API key and a project by string IDs and carrying a hash string. Copying
	/// null yields three empty strings.
	/// </summary>
	public class ApikeyKeyPwHashIn {
		public string APIKeyID = "";
		public string ProjID = "";
		public string PWHash = "";
		public ApikeyKeyPwHashIn(string _apikeyid = "", string _projid = "", string _pwhash = "") {
			APIKeyID = _apikeyid;
			ProjID = _projid;
			PWHash = _pwhash;
		}
		public ApikeyKeyPwHashIn(ApikeyKeyPwHashIn _copy) {
			if (_copy == null) return;
			APIKeyID = _copy.APIKeyID;
			ProjID = _copy.ProjID;
			PWHash = _copy.PWHash;
		}
	}
	/// <summary>
	/// Input body naming the API key and project by ID. Copying null leaves both IDs as empty
	/// strings.
	/// </summary>
	public class ApikeyKeyDeleteIn {
		public string APIKeyID = "";
		public string ProjID = "";
		public ApikeyKeyDeleteIn(string _apikeyid = "", string _projid = "") {
			APIKeyID = _apikeyid;
			ProjID = _projid;
		}
		public ApikeyKeyDeleteIn(ApikeyKeyDeleteIn _copy) {
			if (_copy == null) return;
			APIKeyID = _copy.APIKeyID;
			ProjID = _copy.ProjID;
		}
	}
	/// <summary>
	/// Login input. IsUser and IsApi are independent booleans, and nothing here stops both or
	/// neither from being set. Copying null yields empty strings, false flags and a default Time.
	/// </summary>
	public class AuthLoginIn {
		public string Login = "";
		public bool IsUser;
		public bool IsApi;
		public Timestamp Time;
		public string Nonce = "";
		public string Hash = "";
		public bool IgnoreLastLogin;
		public AuthLoginIn(string _login = "", bool _isuser = false, bool _isapi = false, Timestamp _time = default, string _nonce = "", string _hash = "", bool _ignorelastlogin = false) {
			Login = _login;
			IsUser = _isuser;
			IsApi = _isapi;
			Time = _time;
			Nonce = _nonce;
			Hash = _hash;
			IgnoreLastLogin = _ignorelastlogin;
		}
		public AuthLoginIn(AuthLoginIn _copy) {
			if (_copy == null) return;
			Login = _copy.Login;
			IsUser = _copy.IsUser;
			IsApi = _copy.IsApi;
			Time = _copy.Time;
			Nonce = _copy.Nonce;
			Hash = _copy.Hash;
			IgnoreLastLogin = _copy.IgnoreLastLogin;
		}
	}
	/// <summary>
	/// Filled by LoginDone from a JSON response. If the response is not a JSONObject, the
	/// LoginRequest keeps the all-empty instance it was created with, so callers should check Error
	/// rather than testing fields for null.
	/// </summary>
	public class AuthLoginResult {
		public string Dev = "";
		public string User = "";
		public string ApiKey = "";
		public string Proj = "";
		public string SessionID = "";
		public string SessionNonce = "";
		public Timestamp ValidThru;
		public AuthLoginResult(string _dev = "", string _user = "", string _apikey = "", string _proj = "", string _sessionid = "", string _sessionnonce = "", Timestamp _validthru = default) {
			Dev = _dev;
			this.User = _user;
			ApiKey = _apikey;
			this.Proj = _proj;
			SessionID = _sessionid;
			SessionNonce = _sessionnonce;
			ValidThru = _validthru;
		}
		public AuthLoginResult(AuthLoginResult _copy) {
			if (_copy == null) return;
			Dev = _copy.Dev;
			this.User = _copy.User;
			ApiKey = _copy.ApiKey;
			this.Proj = _copy.Proj;
			SessionID = _copy.SessionID;
			SessionNonce = _copy.SessionNonce;
			ValidThru = _copy.ValidThru;
		}
	}
	/// <summary>
	/// Result type of the Oidclogin endpoint. The constructors never leave AdminPerms null: a null
	/// argument keeps the new empty list.
	/// </summary>
	public class AdminLoginResult {
		public string AdminEmail = "";
		public List<string> AdminPerms = new List<string>();
		public string SessionID = "";
		public string SessionNonce = "";
		public Timestamp ValidThru;
		public AdminLoginResult(string _adminemail = "", List<string> _adminperms = null, string _sessionid = "", string _sessionnonce = "", Timestamp _validthru = default) {
			AdminEmail = _adminemail;
			if (_adminperms != null) this.AdminPerms = _adminperms;
			SessionID = _sessionid;
			SessionNonce = _sessionnonce;
			ValidThru = _validthru;
		}
		public AdminLoginResult(AdminLoginResult _copy) {
			if (_copy == null) return;
			AdminEmail = _copy.AdminEmail;
			// The permission list is shared with the source, not duplicated.
			if (_copy.AdminPerms != null) this.AdminPerms = _copy.AdminPerms;
			SessionID = _copy.SessionID;
			SessionNonce = _copy.SessionNonce;
			ValidThru = _copy.ValidThru;
		}
	}
	/// <summary>
	/// Input for Sessionauthorize: an ID, a signed hash string, a request ID and a request time,
	/// all stored as given.
	/// </summary>
	public class AuthSessionAuthIn {
		public string ID = "";
		public string ReqSignedHash = "";
		public string ReqID = "";
		public Timestamp ReqTime;
		public AuthSessionAuthIn(string _id = "", string _reqsignedhash = "", string _reqid = "", Timestamp _reqtime = default) {
			ID = _id;
			ReqSignedHash = _reqsignedhash;
			ReqID = _reqid;
			ReqTime = _reqtime;
		}
		public AuthSessionAuthIn(AuthSessionAuthIn _copy) {
			if (_copy == null) return;
			ID = _copy.ID;
			ReqSignedHash = _copy.ReqSignedHash;
			ReqID = _copy.ReqID;
			ReqTime = _copy.ReqTime;
		}
	}
	/// <summary>
	/// Grant and Deny are signed bytes stored independently. This class neither combines nor checks
	/// them, and both default to 0.
	/// </summary>
	public class ACLEntry {
		public string ID = "";
		public sbyte Grant;
		public sbyte Deny;
		public ACLEntry(string _id = "", sbyte _grant = 0, sbyte _deny = 0) {
			ID = _id;
			Grant = _grant;
			Deny = _deny;
		}
		public ACLEntry(ACLEntry _copy) {
			if (_copy == null) return;
			ID = _copy.ID;
			Grant = _copy.Grant;
			Deny = _copy.Deny;
		}
	}
	/// <summary>
	/// Wraps a list of entries. A null argument keeps the new empty list, and the copy constructor
	/// reuses the source's list, so entries added through either ACL appear in both.
	/// </summary>
	public class ACL {
		public List<ACLEntry> List = new List<ACLEntry>();
		public ACL(List<ACLEntry> _list = null) {
			if (_list != null) List = _list;
		}
		public ACL(ACL _copy) {
			if (_copy == null) return;
			if (_copy.List != null) List = _copy.List;
		}
	}
	/// <summary>
	/// Result of Sessionauthorize. A null ACL argument keeps the new empty ACL, and copies share
	/// the ACL object by reference.
	/// </summary>
	public class AuthSessionAuthOut {
		public string Dev = "";
		public string User = "";
		public string APIKey = "";
		public ACL ACL = new ACL();
		public AuthSessionAuthOut(string _dev = "", string _user = "", string _apikey = "", ACL _acl = null) {
			Dev = _dev;
			this.User = _user;
			this.APIKey = _apikey;
			if (_acl != null) this.ACL = _acl;
		}
		public AuthSessionAuthOut(AuthSessionAuthOut _copy) {
			if (_copy == null) return;
			Dev = _copy.Dev;
			this.User = _copy.User;
			this.APIKey = _copy.APIKey;
			if (_copy.ACL != null) this.ACL = _copy.ACL;
		}
	}
	/// <summary>
	/// Authentication endpoints. Each one repeats the same shape: a callback delegate, a nested
	/// request class holding Result, Error and the underlying Request, a static factory, and a
	/// static Done that decodes the response.
	/// </summary>
	public class ApiAuth {
		public delegate void LoginDelegate(AuthLoginResult result, string error);
		/// <summary>
		/// Result and Error hold their initial empty values until Run has passed Send and LoginDone
		/// has run.
		/// </summary>
		public class LoginRequest {
			public AuthLoginResult Result = new AuthLoginResult();
			public string Error = "";
			public Request rq;
			/// <summary>
			/// Start only schedules Run through Client.StartCo with the optional MonoBehaviour and
			/// returns at once. Reading Result straight after Start still gives the empty initial
			/// object.
			/// </summary>
			public void Start(LoginDelegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			/// <summary>
			/// The order is required. Send must finish before LoginDone reads rq.Error and
			/// ResponseData, and the delegate is called after LoginDone so it receives the decoded
			/// result. A caller can also yield on Run directly instead of calling Start.
			/// </summary>
			public IEnumerator Run(LoginDelegate del = null) {
				yield return rq.Send();
				LoginDone(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// Builds the request for the "auth_login" endpoint with the input object but does not send
		/// it. A null ctx is replaced with Context.Def.
		/// </summary>
		public static LoginRequest Login(AuthLoginIn input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new LoginRequest {
				rq = Client.CreateRequest(ctx, "auth_login", input),
			};
			return rq;
		}
		/// <summary>
		/// Error is always copied, even when it is empty. Result is replaced only when ResponseData
		/// is a JSONObject: ToObject gets a new AuthLoginResult as its target and the return value
		/// is cast back, so a non-object response leaves the earlier Result in place.
		/// </summary>
		public static void LoginDone(LoginRequest rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			if (data != null) rq.Result = (AuthLoginResult)data.ToObject(new AuthLoginResult());
		}
		public delegate void CheckDelegate(Timestamp result, string error);
		public class CheckRequest {
			public Timestamp Result;
			public string Error = "";
			public Request rq;
			public void Start(CheckDelegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(CheckDelegate del = null) {
				yield return rq.Send();
				CheckDone(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// Sends a plain string as input to "auth_check" and expects a Timestamp back.
		/// </summary>
		public static CheckRequest Check(string input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new CheckRequest {
				rq = Client.CreateRequest(ctx, "auth_check", input),
			};
			return rq;
		}
		public static void CheckDone(CheckRequest rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			// default(Timestamp) serves as the ToObject target. When ResponseData is not a
			// JSONObject, Result stays at default(Timestamp).
			if (data != null) rq.Result = (Timestamp)data.ToObject(default(Timestamp));
		}
		public delegate void LogoutDelegate(string error);
		public class LogoutRequest {
			public string Error = "";
			public Request rq;
			public void Start(LogoutDelegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(LogoutDelegate del = null) {
				yield return rq.Send();
				LogoutDone(this);
				if (del != null) del(Error);
			}
		}
		/// <summary>
		/// Sends no input body, only the context, to "auth_logout".
		/// </summary>
		public static LogoutRequest Logout(Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new LogoutRequest {
				rq = Client.CreateRequest(ctx, "auth_logout"),
			};
			return rq;
		}
		/// <summary>
		/// Only the error is kept, and any response data is ignored. An empty Error string after
		/// Run is the only sign that the call succeeded.
		/// </summary>
		public static void LogoutDone(LogoutRequest rq) {
			rq.Error = rq.rq.Error;
		}
		public delegate void OidcurlDelegate(string result, string error);
		public class OidcurlRequest {
			public string Result = "";
			public string Error = "";
			public Request rq;
			public void Start(OidcurlDelegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(OidcurlDelegate del = null) {
				yield return rq.Send();
				OidcurlDone(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// Sends a plain string to "auth_oidcurl" and returns a string result.
		/// </summary>
		public static OidcurlRequest Oidcurl(string input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new OidcurlRequest {
				rq = Client.CreateRequest(ctx, "auth_oidcurl", input),
			};
			return rq;
		}
		public static void OidcurlDone(OidcurlRequest rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			// Passing "" as the target makes ToObject produce a string. Without a JSONObject
			// response, Result remains "".
			if (data != null) rq.Result = (string)data.ToObject("");
		}
		public delegate void OidcloginDelegate(AdminLoginResult result, string error);
		public class OidcloginRequest {
			public AdminLoginResult Result = new AdminLoginResult();
			public string Error = "";
			public Request rq;
			public void Start(OidcloginDelegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(OidcloginDelegate del = null) {
				yield return rq.Send();
				OidcloginDone(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// Sends a plain string to "auth_oidclogin" and decodes the reply as an AdminLoginResult.
		/// </summary>
		public static OidcloginRequest Oidclogin(string input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new OidcloginRequest {
				rq = Client.CreateRequest(ctx, "auth_oidclogin", input),
			};
			return rq;
		}
		public static void OidcloginDone(OidcloginRequest rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			if (data != null) rq.Result = (AdminLoginResult)data.ToObject(new AdminLoginResult());
		}
		public delegate void SessionauthorizeDelegate(AuthSessionAuthOut result, string error);
		public class SessionauthorizeRequest {
			public AuthSessionAuthOut Result = new AuthSessionAuthOut();
			public string Error = "";
			public Request rq;
			public void Start(SessionauthorizeDelegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(SessionauthorizeDelegate del = null) {
				yield return rq.Send();
				SessionauthorizeDone(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// Sends the session ID, signed hash, request ID and time to "auth_sessionauthorize". The
		/// reply carries the dev, user and API key strings and an ACL.
		/// </summary>
		public static SessionauthorizeRequest Sessionauthorize(AuthSessionAuthIn input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new SessionauthorizeRequest {
				rq = Client.CreateRequest(ctx, "auth_sessionauthorize", input),
			};
			return rq;
		}
		public static void SessionauthorizeDone(SessionauthorizeRequest rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			// A new AuthSessionAuthOut is the decode target. If no JSONObject arrives, the empty
			// result with its empty ACL remains.
			if (data != null) rq.Result = (AuthSessionAuthOut)data.ToObject(new AuthSessionAuthOut());
		}
	}
	/// <summary>
	/// EchoIn, EchoOut, Echo2In and Echo2Out all carry one Text string, with the same null and copy
	/// rules as the other data types. They are separate classes so that each endpoint has its own
	/// type.
	/// </summary>
	public class EchoIn {
		public string Text = "";
		public EchoIn(string _text = "") {
			Text = _text;
		}
		public EchoIn(EchoIn _copy) {
			if (_copy == null) return;
			Text = _copy.Text;
		}
	}
	public class EchoOut {
		public string Text = "";
		public EchoOut(string _text = "") {
			Text = _text;
		}
		public EchoOut(EchoOut _copy) {
			if (_copy == null) return;
			Text = _copy.Text;
		}
	}
	public class Echo2In {
		public string Text = "";
		public Echo2In(string _text = "") {
			Text = _text;
		}
		public Echo2In(Echo2In _copy) {
			if (_copy == null) return;
			Text = _copy.Text;
		}
	}
	public class Echo2Out {
		public string Text = "";
		public Echo2Out(string _text = "") {
			Text = _text;
		}
		public Echo2Out(Echo2Out _copy) {
			if (_copy == null) return;
			Text = _copy.Text;
		}
	}
	/// <summary>
	/// Carries an integer instead of text. Its endpoint still answers with EchoOut.
	/// </summary>
	public class Echo3In {
		public int Num;
		public Echo3In(int _num = 0) {
			Num = _num;
		}
		public Echo3In(Echo3In _copy) {
			if (_copy == null) return;
			Num = _copy.Num;
		}
	}
	/// <summary>
	/// Echo endpoints "echo_1" through "echo_4", built on the same factory, Run and Done pattern as
	/// ApiAuth.
	/// </summary>
	public class ApiEcho {
		public delegate void Echo1Delegate(EchoOut result, string error);
		public class Echo1Request {
			public EchoOut Result = new EchoOut();
			public string Error = "";
			public Request rq;
			public void Start(Echo1Delegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(Echo1Delegate del = null) {
				yield return rq.Send();
				Echo1Done(this);
				if (del != null) del(Result, Error);
			}
		}
		public static Echo1Request Echo1(EchoIn input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new Echo1Request {
				rq = Client.CreateRequest(ctx, "echo_1", input),
			};
			return rq;
		}
		public static void Echo1Done(Echo1Request rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			if (data != null) rq.Result = (EchoOut)data.ToObject(new EchoOut());
		}
		public delegate void Echo2Delegate(Echo2Out result, string error);
		public class Echo2Request {
			public Echo2Out Result = new Echo2Out();
			public string Error = "";
			public Request rq;
			public void Start(Echo2Delegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(Echo2Delegate del = null) {
				yield return rq.Send();
				Echo2Done(this);
				if (del != null) del(Result, Error);
			}
		}
		public static Echo2Request Echo2(Echo2In input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new Echo2Request {
				rq = Client.CreateRequest(ctx, "echo_2", input),
			};
			return rq;
		}
		public static void Echo2Done(Echo2Request rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			if (data != null) rq.Result = (Echo2Out)data.ToObject(new Echo2Out());
		}
		public delegate void Echo3Delegate(EchoOut result, string error);
		public class Echo3Request {
			public EchoOut Result = new EchoOut();
			public string Error = "";
			public Request rq;
			public void Start(Echo3Delegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(Echo3Delegate del = null) {
				yield return rq.Send();
				Echo3Done(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// An int input goes out to "echo_3" and the response is decoded as EchoOut, the same
		/// result type echo_1 uses.
		/// </summary>
		public static Echo3Request Echo3(Echo3In input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new Echo3Request {
				rq = Client.CreateRequest(ctx, "echo_3", input),
			};
			return rq;
		}
		public static void Echo3Done(Echo3Request rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			if (data != null) rq.Result = (EchoOut)data.ToObject(new EchoOut());
		}
		public delegate void Echo4Delegate(string result, string error);
		public class Echo4Request {
			public string Result = "";
			public string Error = "";
			public Request rq;
			public void Start(Echo4Delegate del = null, MonoBehaviour co = null) {
				Client.StartCo(co, Run(del));
			}
			public IEnumerator Run(Echo4Delegate del = null) {
				yield return rq.Send();
				Echo4Done(this);
				if (del != null) del(Result, Error);
			}
		}
		/// <summary>
		/// Sends a raw string to "echo_4" instead of a wrapper object and gets a string back.
		/// </summary>
		public static Echo4Request Echo4(string input, Context ctx = null) {
			if (ctx == null) ctx = Context.Def;
			var rq = new Echo4Request {
				rq = Client.CreateRequest(ctx, "echo_4", input),
			};
			return rq;
		}
		public static void Echo4Done(Echo4Request rq) {
			rq.Error = rq.rq.Error;
			var data = rq.rq.ResponseData as JSONObject;
			// As in OidcurlDone, the "" target yields a string, and the empty default stays when
			// the response is not a JSONObject.
			if (data != null) rq.Result = (string)data.ToObject("");
		}
	}
	/// <summary>
	/// One part of a manifest entry: a hash, a URL, an index, a start byte and a length. The
	/// numeric fields are long, so offsets and sizes above 2,147,483,647 fit. Values are stored as
	/// given, without validation.
	/// </summary>
	public class ImagemanagerManifestEntryPart {
		public string Hash = "";
		public string URL = "";
		public long Index;
		public long StartByte;
		public long Length;
		public ImagemanagerManifestEntryPart(string _hash = "", string _url = "", long _index = 0, long _startbyte = 0, long _length = 0) {
			Hash = _hash;
			URL = _url;
			Index = _index;
			StartByte = _startbyte;
			Length = _length;
		}
		public ImagemanagerManifestEntryPart(ImagemanagerManifestEntryPart _copy) {
			if (_copy == null) return;
			Hash = _copy.Hash;
			URL = _copy.URL;
			Index = _copy.Index;
			StartByte = _copy.StartByte;
			Length = _copy.Length;
		}
	}
	/// <summary>
	/// One file in a manifest: its name, size, hash, URL and list of parts. The constructors never
	/// leave Parts null, and a copy shares the source's Parts list.
	/// </summary>
	public class ImagemanagerManifestEntry {
		public string Filename = "";
		public long Filesize;
		public string Hash = "";
		public string URL = "";
		public List<ImagemanagerManifestEntryPart> Parts = new List<ImagemanagerManifestEntryPart>();
		public ImagemanagerManifestEntry(string _filename = "", long _filesize = 0, string _hash = "", string _url = "", List<ImagemanagerManifestEntryPart> _parts = null) {
			Filename = _filename;
			Filesize = _filesize;
			Hash = _hash;
			URL = _url;
			if (_parts != null) this.Parts = _parts;
		}
		public ImagemanagerManifestEntry(ImagemanagerManifestEntry _copy) {
			if (_copy == null) return;
			Filename = _copy.Filename;
			Filesize = _copy.Filesize;
			Hash = _copy.Hash;
			URL = _copy.URL;
			if (_copy.Parts != null) this.Parts = _copy.Parts;
		}
	}
	/// <summary>
	/// The manifest is a list of entries. A null argument or a null source list keeps a new empty
	/// list, and a copy reuses the source's list instead of cloning the entries.
	/// </summary>
	public class ImagemanagerManifest {
		public List<ImagemanagerManifestEntry> Entries = new List<ImagemanagerManifestEntry>();
		public ImagemanagerManifest(List<ImagemanagerManifestEntry> _entries = null) {
			if (_entries != null) this.Entries = _entries;
		}
		public ImagemanagerManifest(ImagemanagerManifest _copy) {
			if (_copy == null) return;
			if (_copy.Entries != null) this.Entries = _copy.Entries;
		}
	}
}
