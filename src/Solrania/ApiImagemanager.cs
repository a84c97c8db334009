/*
 * Wraps each image-manager remote call in one repeated pattern. A static factory builds a request
 * object around Client.CreateRequest, passing an endpoint name and an input payload. The caller
 * then either calls Start or yields the object's Run enumerator. Run waits for Request.Send, then
 * calls the matching static Done method, which copies the error and, when the response is a
 * JSONObject, converts it into the typed Result. Only after that does the optional callback fire.
 * The request object is the only shared state, so callbacks and anyone holding the object read
 * what Done wrote into it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solrania
{
	/// <summary>
	/// Holds no state of its own. Every member is static or nested, and each endpoint repeats the
	/// same set of factory, request class, delegate and Done method, changing only the endpoint
	/// name, payload type and result type.
	/// </summary>
	public class ApiImagemanager
	{
		/// <summary>
		/// Builds the request but does not send it; nothing goes out until Start or Run is used on
		/// the returned object. The manifest is passed to Client.CreateRequest as the payload.
		/// </summary>
		public static PushRequest Push(ImagemanagerManifest input, Context ctx = null)
		{
			// A null context falls back to Context.Def, so callers may omit it; every factory in
			// this class does the same.
			if (ctx == null) ctx = Context.Def;
			PushRequest req = new PushRequest();
			// The endpoint name is the only thing that tells this request apart from PushV2, which
			// takes the same payload type and returns the same result type.
			req.rq = Client.CreateRequest(ctx, "imagemanager_push", input);
			return req;
		}

		/// <summary>
		/// Keeps the underlying Request together with the decoded Result and Error. Result starts
		/// as an empty output object, so it is non-null before Done runs and keeps that default
		/// when the response is not a JSONObject.
		/// </summary>
		public class PushRequest
		{
			public Request rq;
			public ImageManagerPushPullOutput Result = new ImageManagerPushPullOutput();
			/// <summary>
			/// Starts empty; Done overwrites it with whatever the underlying request's Error holds.
			/// </summary>
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PushDelegate del = null, MonoBehaviour co = null)
			{
				// Hands the Run enumerator and the optional host MonoBehaviour to Client.StartCo.
				// An iterator method's body does not execute when it is called, so no work happens
				// until the coroutine is stepped.
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PushDelegate del = null)
			{
				// Suspends until Send's enumerator finishes. Done must run only after this point,
				// because it reads the request's Error and ResponseData.
				yield return rq.Send();
				// Done fills Error and Result before the callback, so the callback sees the
				// decoded values rather than the defaults.
				ApiImagemanager.PushDone(this);
				// The callback receives both values together. A caller has to check the error
				// itself, since Result keeps its empty default when no JSONObject came back.
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PushDelegate(ImageManagerPushPullOutput result, string error);

		/// <summary>
		/// Error is copied unconditionally. Result is replaced only when ResponseData is a
		/// JSONObject; any other value, including null, leaves the default object in place.
		/// ToObject is given a fresh empty instance, and its return is cast to the result type.
		/// </summary>
		public static void PushDone(PushRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (ImageManagerPushPullOutput)_ret.ToObject(new ImageManagerPushPullOutput(), true);
			}
		}

		/// <summary>
		/// Same payload and result types as Push; only the endpoint name passed to CreateRequest
		/// differs, so choosing between the two is up to the caller.
		/// </summary>
		public static PushV2Request PushV2(ImagemanagerManifest input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PushV2Request req = new PushV2Request();
			req.rq = Client.CreateRequest(ctx, "imagemanager_pushV2", input);
			return req;
		}

		public class PushV2Request
		{
			public Request rq;
			public ImageManagerPushPullOutput Result = new ImageManagerPushPullOutput();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PushV2Delegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PushV2Delegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.PushV2Done(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PushV2Delegate(ImageManagerPushPullOutput result, string error);

		/// <summary>
		/// Same steps as PushDone, applied to the V2 request object.
		/// </summary>
		public static void PushV2Done(PushV2Request rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (ImageManagerPushPullOutput)_ret.ToObject(new ImageManagerPushPullOutput(), true);
			}
		}

		/// <summary>
		/// Sends a manifest hash and file name pair. The reply is read as a plain string rather
		/// than as an object.
		/// </summary>
		public static PushFileUrlRequest PushFileUrl(ImagemanagerPresignedFileUrlIn input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PushFileUrlRequest req = new PushFileUrlRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_push_file_url", input);
			return req;
		}

		/// <summary>
		/// Result defaults to an empty string, and that is what the callback gets when the response
		/// is not a JSONObject.
		/// </summary>
		public class PushFileUrlRequest
		{
			public Request rq;
			public string Result = "";
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PushFileUrlDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PushFileUrlDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.PushFileUrlDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PushFileUrlDelegate(string result, string error);

		public static void PushFileUrlDone(PushFileUrlRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				// The conversion starts from an empty string, and the return is cast to string.
				rq.Result = (string)_ret.ToObject("", true);
			}
		}

		/// <summary>
		/// Takes no input, so null is passed as the payload. The request class has no Result, so
		/// the callback receives only the error string.
		/// </summary>
		public static DiscardRequest Discard(Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			DiscardRequest req = new DiscardRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_discard", null);
			return req;
		}

		public class DiscardRequest
		{
			public Request rq;
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(DiscardDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(DiscardDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.DiscardDone(this);
				if (del != null) del(Error);
			}

		} // end class

		public delegate void DiscardDelegate(string error);

		/// <summary>
		/// Only the error is copied, because there is no result to decode.
		/// </summary>
		public static void DiscardDone(DiscardRequest rq)
		{
			rq.Error = rq.rq.Error;
		}

		/// <summary>
		/// Sends a description and a version. The reply is an ImagemanagerPublishState, the same
		/// type Getpublishstate returns, so one handler can serve both calls.
		/// </summary>
		public static PublishRequest Publish(ImagemanagerPublishInput input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PublishRequest req = new PublishRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_publish", input);
			return req;
		}

		public class PublishRequest
		{
			public Request rq;
			public ImagemanagerPublishState Result = new ImagemanagerPublishState();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PublishDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PublishDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.PublishDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PublishDelegate(ImagemanagerPublishState result, string error);

		public static void PublishDone(PublishRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (ImagemanagerPublishState)_ret.ToObject(new ImagemanagerPublishState(), true);
			}
		}

		/// <summary>
		/// Sends no payload. The result list starts empty and is swapped for the converted list
		/// only when a JSONObject came back, so an empty list alone does not show whether the call
		/// succeeded; check Error as well.
		/// </summary>
		public static ListRequest List(Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			ListRequest req = new ListRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_list", null);
			return req;
		}

		public class ListRequest
		{
			public Request rq;
			public List<ImagemanagerListEntry> Result = new List<ImagemanagerListEntry>();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(ListDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(ListDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.ListDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void ListDelegate(List<ImagemanagerListEntry> result, string error);

		public static void ListDone(ListRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (List<ImagemanagerListEntry>)_ret.ToObject(new List<ImagemanagerListEntry>(), true);
			}
		}

		/// <summary>
		/// The bare string itself is the payload, with no wrapping object.
		/// </summary>
		public static GetpublishstateRequest Getpublishstate(string input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			GetpublishstateRequest req = new GetpublishstateRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_getpublishstate", input);
			return req;
		}

		public class GetpublishstateRequest
		{
			public Request rq;
			public ImagemanagerPublishState Result = new ImagemanagerPublishState();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(GetpublishstateDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(GetpublishstateDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.GetpublishstateDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void GetpublishstateDelegate(ImagemanagerPublishState result, string error);

		public static void GetpublishstateDone(GetpublishstateRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (ImagemanagerPublishState)_ret.ToObject(new ImagemanagerPublishState(), true);
			}
		}

		/// <summary>
		/// Takes an image hash wrapper and returns the same output type as Push, so push and pull
		/// results share one shape.
		/// </summary>
		public static PullRequest Pull(ImageManagerPullInput input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PullRequest req = new PullRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_pull", input);
			return req;
		}

		public class PullRequest
		{
			public Request rq;
			public ImageManagerPushPullOutput Result = new ImageManagerPushPullOutput();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PullDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PullDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.PullDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PullDelegate(ImageManagerPushPullOutput result, string error);

		public static void PullDone(PullRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (ImageManagerPushPullOutput)_ret.ToObject(new ImageManagerPushPullOutput(), true);
			}
		}

		/// <summary>
		/// Same payload and result as Pull; only the endpoint name passed to CreateRequest differs.
		/// </summary>
		public static PullV2Request PullV2(ImageManagerPullInput input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PullV2Request req = new PullV2Request();
			req.rq = Client.CreateRequest(ctx, "imagemanager_pullV2", input);
			return req;
		}

		public class PullV2Request
		{
			public Request rq;
			public ImageManagerPushPullOutput Result = new ImageManagerPushPullOutput();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PullV2Delegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PullV2Delegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.PullV2Done(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PullV2Delegate(ImageManagerPushPullOutput result, string error);

		public static void PullV2Done(PullV2Request rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (ImageManagerPushPullOutput)_ret.ToObject(new ImageManagerPushPullOutput(), true);
			}
		}

		/// <summary>
		/// Mirrors PushFileUrl: same input type and a string result, with only the endpoint name
		/// changed.
		/// </summary>
		public static PullFileUrlRequest PullFileUrl(ImagemanagerPresignedFileUrlIn input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PullFileUrlRequest req = new PullFileUrlRequest();
			req.rq = Client.CreateRequest(ctx, "imagemanager_pull_file_url", input);
			return req;
		}

		public class PullFileUrlRequest
		{
			public Request rq;
			public string Result = "";
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PullFileUrlDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PullFileUrlDelegate del = null)
			{
				yield return rq.Send();
				ApiImagemanager.PullFileUrlDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void PullFileUrlDelegate(string result, string error);

		public static void PullFileUrlDone(PullFileUrlRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (string)_ret.ToObject("", true);
			}
		}
	} // end class
} // end namespace
