/*
 * Wraps each profile_* remote call in a small request object that a Unity coroutine drives to
 * completion. For each call, a static factory builds the underlying Request through
 * Client.CreateRequest from a call name and an input. The nested request class's Start hands its
 * Run enumerator to Client.StartCo. Run waits on Send, then the matching static Done method copies
 * the error and, when the response is a JSONObject, converts it into the typed Result. Last, the
 * optional callback gets Result and Error, while calls with no return value carry only Error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Solrania
{
	/// <summary>
	/// ApiProfile declares no fields of its own; all of a call's state lives in the request object
	/// its factory returns, so two calls in flight do not share Result or Error.
	/// </summary>
	public class ApiProfile {
		/// <summary>
		/// Callback for profile_usercreate; it runs only after UsercreateDone has filled Result and
		/// Error, so both hold the final values.
		/// </summary>
		public delegate void UsercreateDelegate(string result, string error);
		/// <summary>
		/// Returned by Usercreate; its Result and Error only reflect the server reply once Run has
		/// moved past the Send step.
		/// </summary>
		public class UsercreateRequest {
			/// <summary>
			/// Set by the factory; an instance built directly with new has rq null, and Run would
			/// throw a NullReferenceException at Send.
			/// </summary>
			public Request rq;
			/// <summary>
			/// Starts as an empty string and keeps it when the response data is not a JSONObject,
			/// so the callback still gets a non-null string.
			/// </summary>
			public string Result = "";
			public string Error = "";
			/// <summary>
			/// Hands Run to Client.StartCo together with the given MonoBehaviour; both the callback
			/// and co default to null.
			/// </summary>
			public void Start( UsercreateDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			/// <summary>
			/// Can also be yielded from the caller's own coroutine instead of using Start; the
			/// three steps must stay in this order so the callback never sees the fields before
			/// they are filled.
			/// </summary>
			public IEnumerator Run(UsercreateDelegate del=null) {
				// Suspends the coroutine until the yield instruction from Send completes; nothing
				// below runs before then.
				yield return rq.Send();
				// Fills Error and Result from the finished Request before the callback reads them.
				ApiProfile.UsercreateDone(this);
				// The callback is optional; without one, the caller reads Result and Error from
				// this object after Run ends.
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Only builds the request and does not send it; nothing goes out until the caller calls
		/// Start or iterates Run.
		/// </summary>
		public static UsercreateRequest Usercreate(ProfileUserCreateIn input, Context ctx = null) {
			// A null context falls back to the shared Context.Def, and every factory in this class
			// does the same, so all calls use that default unless one is passed.
			if (ctx == null) { ctx = Context.Def; }
			// The string picks the remote call; the input object is handed to Client.CreateRequest
			// as given.
			return new UsercreateRequest() { rq = Client.CreateRequest(ctx, "profile_usercreate", input) };
		}

		/// <summary>
		/// Public and static so Run can call it; it reads the finished Request and writes back into
		/// the wrapper.
		/// </summary>
		public static void UsercreateDone(UsercreateRequest rq) {
			// Error is copied first and with no condition, so it is set whether or not a result is
			// parsed below.
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// The as-cast gives null when ResponseData is null or another type, and then Result
			// keeps its initial empty string; otherwise ToObject gets an empty string as the
			// target-type template.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (string) rsp.ToObject((string)"", true); }
		}

		/// <summary>
		/// Calls with only an error callback, like this one, have no Result field, and their Done
		/// method copies nothing but Error.
		/// </summary>
		public delegate void UserdeleteDelegate(string error);
		public class UserdeleteRequest {
			public Request rq;
			public string Error = "";
			public void Start( UserdeleteDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UserdeleteDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UserdeleteDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// The string input goes to profile_userdelete unchanged.
		/// </summary>
		public static UserdeleteRequest Userdelete(string input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UserdeleteRequest() { rq = Client.CreateRequest(ctx, "profile_userdelete", input) };
		}

		/// <summary>
		/// Any response data for this call is ignored; only the error text is kept.
		/// </summary>
		public static void UserdeleteDone(UserdeleteRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void UsersetpwhashDelegate(string error);
		public class UsersetpwhashRequest {
			public Request rq;
			public string Error = "";
			public void Start( UsersetpwhashDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UsersetpwhashDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UsersetpwhashDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Same no-result pattern; the ProfileUserPwHashIn input is passed through without any
		/// local processing.
		/// </summary>
		public static UsersetpwhashRequest Usersetpwhash(ProfileUserPwHashIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UsersetpwhashRequest() { rq = Client.CreateRequest(ctx, "profile_usersetpwhash", input) };
		}

		public static void UsersetpwhashDone(UsersetpwhashRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void UsersetDelegate(string error);
		public class UsersetRequest {
			public Request rq;
			public string Error = "";
			public void Start( UsersetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UsersetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UsersetDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Sends a whole User object; the callback reports only the error.
		/// </summary>
		public static UsersetRequest Userset(User input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UsersetRequest() { rq = Client.CreateRequest(ctx, "profile_userset", input) };
		}

		public static void UsersetDone(UsersetRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void UsergetDelegate(User result, string error);
		public class UsergetRequest {
			public Request rq;
			/// <summary>
			/// Initial User built from five empty strings and a default ItemCommon; this is what
			/// the callback gets when no JSONObject response comes back.
			/// </summary>
			public User Result = new User("", "", "", "", "", default(ItemCommon));
			public string Error = "";
			public void Start( UsergetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UsergetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UsergetDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Takes a single string and expects one User back.
		/// </summary>
		public static UsergetRequest Userget(string input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UsergetRequest() { rq = Client.CreateRequest(ctx, "profile_userget", input) };
		}

		public static void UsergetDone(UsergetRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// A new empty User is built as the template rather than reusing the current Result.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (User) rsp.ToObject((User) new User("", "", "", "", "", default(ItemCommon)), true); }
		}

		public delegate void UsersgetDelegate(List<User> result, string error);
		public class UsersgetRequest {
			public Request rq;
			/// <summary>
			/// Starts as an empty list, not null, so when no JSONObject response arrives the
			/// callback can still iterate it.
			/// </summary>
			public List<User> Result = new List<User>();
			public string Error = "";
			public void Start( UsersgetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UsersgetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UsersgetDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// The whole list of strings goes out in one profile_usersget call and the reply is
		/// converted into a list of User.
		/// </summary>
		public static UsersgetRequest Usersget(List<string> input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UsersgetRequest() { rq = Client.CreateRequest(ctx, "profile_usersget", input) };
		}

		public static void UsersgetDone(UsersgetRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// An empty List of User serves as the template for the list conversion.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (List<User>) rsp.ToObject((List<User>) new List<User>(), true); }
		}

		public delegate void UserslistDelegate(ProfileUsersListOut result, string error);
		public class UserslistRequest {
			public Request rq;
			/// <summary>
			/// Built from 0L and default(List&lt;string&gt;), which is null, so the list this
			/// initial value holds can be null after a call with no JSONObject response.
			/// </summary>
			public ProfileUsersListOut Result = new ProfileUsersListOut(0L, default(List<string>));
			public string Error = "";
			public void Start( UserslistDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UserslistDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UserslistDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		public static UserslistRequest Userslist(ProfileUsersListIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UserslistRequest() { rq = Client.CreateRequest(ctx, "profile_userslist", input) };
		}

		public static void UserslistDone(UserslistRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// The template is built the same way as the initial Result, with 0L and a null list.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (ProfileUsersListOut) rsp.ToObject((ProfileUsersListOut) new ProfileUsersListOut(0L, default(List<string>)), true); }
		}

		public delegate void UserlookupDelegate(string result, string error);
		public class UserlookupRequest {
			public Request rq;
			/// <summary>
			/// Same string handling as Usercreate: "" until a JSONObject response is converted.
			/// </summary>
			public string Result = "";
			public string Error = "";
			public void Start( UserlookupDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UserlookupDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UserlookupDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// One ProfileUserLookupIn in, one string out.
		/// </summary>
		public static UserlookupRequest Userlookup(ProfileUserLookupIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UserlookupRequest() { rq = Client.CreateRequest(ctx, "profile_userlookup", input) };
		}

		public static void UserlookupDone(UserlookupRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (string) rsp.ToObject((string)"", true); }
		}

		public delegate void UserslookupDelegate(List<string> result, string error);
		public class UserslookupRequest {
			public Request rq;
			public List<string> Result = new List<string>();
			public string Error = "";
			public void Start( UserslookupDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(UserslookupDelegate del=null) {
				yield return rq.Send();
				ApiProfile.UserslookupDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// The list form of Userlookup: a list of ProfileUserLookupIn goes out in one call and a
		/// list of strings comes back.
		/// </summary>
		public static UserslookupRequest Userslookup(List<ProfileUserLookupIn> input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new UserslookupRequest() { rq = Client.CreateRequest(ctx, "profile_userslookup", input) };
		}

		public static void UserslookupDone(UserslookupRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (List<string>) rsp.ToObject((List<string>) new List<string>(), true); }
		}

		public delegate void ProfilegetDelegate(UserProfile result, string error);
		public class ProfilegetRequest {
			public Request rq;
			/// <summary>
			/// Initial UserProfile: two empty strings, three default Timestamps, a default Variant,
			/// and null for each of the four List&lt;string&gt; arguments.
			/// </summary>
			public UserProfile Result = new UserProfile("", "", default(Timestamp), default(Timestamp), default(Timestamp), default(List<string>), default(Variant), default(List<string>), default(List<string>), default(List<string>));
			public string Error = "";
			public void Start( ProfilegetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ProfilegetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ProfilegetDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		public static ProfilegetRequest Profileget(string input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ProfilegetRequest() { rq = Client.CreateRequest(ctx, "profile_profileget", input) };
		}

		public static void ProfilegetDone(ProfilegetRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// The template matches the initial Result argument for argument.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (UserProfile) rsp.ToObject((UserProfile) new UserProfile("", "", default(Timestamp), default(Timestamp), default(Timestamp), default(List<string>), default(Variant), default(List<string>), default(List<string>), default(List<string>)), true); }
		}

		public delegate void ProfilesgetDelegate(List<UserProfile> result, string error);
		public class ProfilesgetRequest {
			public Request rq;
			public List<UserProfile> Result = new List<UserProfile>();
			public string Error = "";
			public void Start( ProfilesgetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ProfilesgetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ProfilesgetDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// A list of strings in one call; the reply is converted into a list of UserProfile.
		/// </summary>
		public static ProfilesgetRequest Profilesget(List<string> input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ProfilesgetRequest() { rq = Client.CreateRequest(ctx, "profile_profilesget", input) };
		}

		public static void ProfilesgetDone(ProfilesgetRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (List<UserProfile>) rsp.ToObject((List<UserProfile>) new List<UserProfile>(), true); }
		}

		public delegate void ProfilesetDelegate(string error);
		public class ProfilesetRequest {
			public Request rq;
			public string Error = "";
			public void Start( ProfilesetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ProfilesetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ProfilesetDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Sends a full UserProfile; no result is converted back.
		/// </summary>
		public static ProfilesetRequest Profileset(UserProfile input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ProfilesetRequest() { rq = Client.CreateRequest(ctx, "profile_profileset", input) };
		}

		public static void ProfilesetDone(ProfilesetRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void ProfiledeleteDelegate(string error);
		public class ProfiledeleteRequest {
			public Request rq;
			public string Error = "";
			public void Start( ProfiledeleteDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ProfiledeleteDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ProfiledeleteDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// The string input goes to profile_profiledelete unchanged; only the error is reported.
		/// </summary>
		public static ProfiledeleteRequest Profiledelete(string input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ProfiledeleteRequest() { rq = Client.CreateRequest(ctx, "profile_profiledelete", input) };
		}

		public static void ProfiledeleteDone(ProfiledeleteRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void ItemlistDelegate(List<InvItem> result, string error);
		public class ItemlistRequest {
			public Request rq;
			/// <summary>
			/// Empty list by default, replaced when a JSONObject response is converted.
			/// </summary>
			public List<InvItem> Result = new List<InvItem>();
			public string Error = "";
			public void Start( ItemlistDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemlistDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemlistDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Takes a string input; the reply is converted into a list of InvItem.
		/// </summary>
		public static ItemlistRequest Itemlist(string input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemlistRequest() { rq = Client.CreateRequest(ctx, "profile_itemlist", input) };
		}

		public static void ItemlistDone(ItemlistRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (List<InvItem>) rsp.ToObject((List<InvItem>) new List<InvItem>(), true); }
		}

		public delegate void ItemremDelegate(string error);
		public class ItemremRequest {
			public Request rq;
			public string Error = "";
			public void Start( ItemremDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemremDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemremDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Removal by ProfileItemRemIn reports only an error, while Itemrembyname below also
		/// returns a string.
		/// </summary>
		public static ItemremRequest Itemrem(ProfileItemRemIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemremRequest() { rq = Client.CreateRequest(ctx, "profile_itemrem", input) };
		}

		public static void ItemremDone(ItemremRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void ItemrembynameDelegate(string result, string error);
		public class ItemrembynameRequest {
			public Request rq;
			public string Result = "";
			public string Error = "";
			public void Start( ItemrembynameDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemrembynameDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemrembynameDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Unlike Itemrem, this call converts a string Result from the response.
		/// </summary>
		public static ItemrembynameRequest Itemrembyname(ProfileItemRemByNameIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemrembynameRequest() { rq = Client.CreateRequest(ctx, "profile_itemrembyname", input) };
		}

		public static void ItemrembynameDone(ItemrembynameRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (string) rsp.ToObject((string)"", true); }
		}

		public delegate void ItemaddDelegate(string result, string error);
		public class ItemaddRequest {
			public Request rq;
			public string Result = "";
			public string Error = "";
			public void Start( ItemaddDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemaddDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemaddDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Returns a string Result, handled like the other string-returning calls.
		/// </summary>
		public static ItemaddRequest Itemadd(ProfileItemAddIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemaddRequest() { rq = Client.CreateRequest(ctx, "profile_itemadd", input) };
		}

		public static void ItemaddDone(ItemaddRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (string) rsp.ToObject((string)"", true); }
		}

		public delegate void ItemcreateDelegate(string result, string error);
		public class ItemcreateRequest {
			public Request rq;
			public string Result = "";
			public string Error = "";
			public void Start( ItemcreateDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemcreateDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemcreateDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Takes an InvItem and returns a string; Itemset takes the same input type but returns
		/// nothing.
		/// </summary>
		public static ItemcreateRequest Itemcreate(InvItem input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemcreateRequest() { rq = Client.CreateRequest(ctx, "profile_itemcreate", input) };
		}

		public static void ItemcreateDone(ItemcreateRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (string) rsp.ToObject((string)"", true); }
		}

		public delegate void ItemsetDelegate(string error);
		public class ItemsetRequest {
			public Request rq;
			public string Error = "";
			public void Start( ItemsetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemsetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemsetDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Same InvItem input as Itemcreate, sent to profile_itemset; only the error comes back.
		/// </summary>
		public static ItemsetRequest Itemset(InvItem input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemsetRequest() { rq = Client.CreateRequest(ctx, "profile_itemset", input) };
		}

		public static void ItemsetDone(ItemsetRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void ItemgetDelegate(InvItem result, string error);
		public class ItemgetRequest {
			public Request rq;
			/// <summary>
			/// Initial InvItem: three empty strings, 0L and a default ItemCommon, kept when no
			/// JSONObject response arrives.
			/// </summary>
			public InvItem Result = new InvItem("", "", "", 0L, default(ItemCommon));
			public string Error = "";
			public void Start( ItemgetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemgetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemgetDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		public static ItemgetRequest Itemget(string input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemgetRequest() { rq = Client.CreateRequest(ctx, "profile_itemget", input) };
		}

		public static void ItemgetDone(ItemgetRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// A new InvItem built like the initial Result serves as the template.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (InvItem) rsp.ToObject((InvItem) new InvItem("", "", "", 0L, default(ItemCommon)), true); }
		}

		public delegate void ItemgetbynameDelegate(InvItem result, string error);
		public class ItemgetbynameRequest {
			public Request rq;
			public InvItem Result = new InvItem("", "", "", 0L, default(ItemCommon));
			public string Error = "";
			public void Start( ItemgetbynameDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemgetbynameDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemgetbynameDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Takes a ProfileItemUserName instead of a string, but fills the same InvItem result type
		/// as Itemget.
		/// </summary>
		public static ItemgetbynameRequest Itemgetbyname(ProfileItemUserName input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemgetbynameRequest() { rq = Client.CreateRequest(ctx, "profile_itemgetbyname", input) };
		}

		public static void ItemgetbynameDone(ItemgetbynameRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (InvItem) rsp.ToObject((InvItem) new InvItem("", "", "", 0L, default(ItemCommon)), true); }
		}

		public delegate void ItemtransferDelegate(string error);
		public class ItemtransferRequest {
			public Request rq;
			public string Error = "";
			public void Start( ItemtransferDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemtransferDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemtransferDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Item transfer reports only an error; the ProfileItemTransferIn input is passed through
		/// as is.
		/// </summary>
		public static ItemtransferRequest Itemtransfer(ProfileItemTransferIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemtransferRequest() { rq = Client.CreateRequest(ctx, "profile_itemtransfer", input) };
		}

		public static void ItemtransferDone(ItemtransferRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void ItembarterDelegate(string error);
		public class ItembarterRequest {
			public Request rq;
			public string Error = "";
			public void Start( ItembarterDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItembarterDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItembarterDone(this);
				if(del != null) { del(Error); }
			}
		}
		/// <summary>
		/// Same no-result pattern for profile_itembarter.
		/// </summary>
		public static ItembarterRequest Itembarter(ProfileItemBarterIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItembarterRequest() { rq = Client.CreateRequest(ctx, "profile_itembarter", input) };
		}

		public static void ItembarterDone(ItembarterRequest rq) {
			rq.Error = rq.rq.Error;
		}

		public delegate void ItemconfiggetDelegate(ProfileItemConfigGetOut result, string error);
		public class ItemconfiggetRequest {
			public Request rq;
			/// <summary>
			/// The initial value passes null for both of its lists.
			/// </summary>
			public ProfileItemConfigGetOut Result = new ProfileItemConfigGetOut(default(List<ProfileItemClassConfig>), default(List<ProfileItemConfig>));
			public string Error = "";
			public void Start( ItemconfiggetDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItemconfiggetDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItemconfiggetDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// The only factory here without an input parameter; it passes null as the payload to
		/// Client.CreateRequest.
		/// </summary>
		public static ItemconfiggetRequest Itemconfigget(Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItemconfiggetRequest() { rq = Client.CreateRequest(ctx, "profile_itemconfigget", null) };
		}

		public static void ItemconfiggetDone(ItemconfiggetRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// The template is built with two null lists, as the initial Result is.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (ProfileItemConfigGetOut) rsp.ToObject((ProfileItemConfigGetOut) new ProfileItemConfigGetOut(default(List<ProfileItemClassConfig>), default(List<ProfileItemConfig>)), true); }
		}

		public delegate void ItembuyDelegate(string result, string error);
		public class ItembuyRequest {
			public Request rq;
			public string Result = "";
			public string Error = "";
			public void Start( ItembuyDelegate del=null, MonoBehaviour co = null ) { Client.StartCo(co, Run(del)); }
			public IEnumerator Run(ItembuyDelegate del=null) {
				yield return rq.Send();
				ApiProfile.ItembuyDone(this);
				if(del != null) { del(Result, Error); }
			}
		}
		/// <summary>
		/// Takes the same ProfileItemAddIn type as Itemadd but targets profile_itembuy; both return
		/// a string Result.
		/// </summary>
		public static ItembuyRequest Itembuy(ProfileItemAddIn input, Context ctx = null) {
			if (ctx == null) { ctx = Context.Def; }
			return new ItembuyRequest() { rq = Client.CreateRequest(ctx, "profile_itembuy", input) };
		}

		public static void ItembuyDone(ItembuyRequest rq) {
			rq.Error = rq.rq.Error;
			JSONObject rsp;
			// Result stays "" unless the response is a JSONObject, as in the other
			// string-returning calls.
			if( (rsp = rq.rq.ResponseData as JSONObject) != null ) { rq.Result = (string) rsp.ToObject((string)"", true); }
		}
	}
}
