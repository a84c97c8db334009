/*
 * Wraps the key-value store calls in the same request pattern. A static factory builds a Request
 * with an endpoint name and payload, and Start or Run sends it. The matching Done method then
 * copies Error and, for Get only, converts a JSONObject response into Result, after which the
 * optional callback fires. Put and Del report only an error string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solrania
{
	public class ApiKVStore
	{
		/// <summary>
		/// Put sends partition, key and value in one payload; nothing is sent until Start or Run is
		/// used.
		/// </summary>
		public static PutRequest Put(KVStorePutIn input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			PutRequest req = new PutRequest();
			req.rq = Client.CreateRequest(ctx, "kvstore_put", input);
			return req;
		}

		public class PutRequest
		{
			public Request rq;
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(PutDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(PutDelegate del = null)
			{
				yield return rq.Send();
				ApiKVStore.PutDone(this);
				if (del != null) del(Error);
			}

		} // end class

		public delegate void PutDelegate(string error);

		/// <summary>
		/// No result is decoded for Put, only the error.
		/// </summary>
		public static void PutDone(PutRequest rq)
		{
			rq.Error = rq.rq.Error;
		}

		/// <summary>
		/// Sends a partition and key, and expects one stored entry back.
		/// </summary>
		public static GetRequest Get(KVStoreKey input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			GetRequest req = new GetRequest();
			req.rq = Client.CreateRequest(ctx, "kvstore_get", input);
			return req;
		}

		public class GetRequest
		{
			public Request rq;
			public KVStoreKVEntry Result = new KVStoreKVEntry();
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(GetDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(GetDelegate del = null)
			{
				yield return rq.Send();
				ApiKVStore.GetDone(this);
				if (del != null) del(Result, Error);
			}

		} // end class

		public delegate void GetDelegate(KVStoreKVEntry result, string error);

		/// <summary>
		/// When the response is not a JSONObject, Result stays the empty default entry (ID 0, empty
		/// strings), so a caller should look at Error rather than trust Result alone.
		/// </summary>
		public static void GetDone(GetRequest rq)
		{
			rq.Error = rq.rq.Error;
			JSONObject _ret = rq.rq.ResponseData as JSONObject;
			if (_ret != null) {
				rq.Result = (KVStoreKVEntry)_ret.ToObject(new KVStoreKVEntry(), true);
			}
		}

		/// <summary>
		/// Del takes only a partition and key, since KVStoreDelIn adds no fields to KVStoreKey.
		/// </summary>
		public static DelRequest Del(KVStoreDelIn input, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			DelRequest req = new DelRequest();
			req.rq = Client.CreateRequest(ctx, "kvstore_del", input);
			return req;
		}

		public class DelRequest
		{
			public Request rq;
			public string Error = "";

			/// <summary>
			/// Start a coroutine to send this request.
			/// </summary>
			public void Start(DelDelegate del = null, MonoBehaviour co = null)
			{
				Client.StartCo(co, Run(del));
			}

			/// <summary>
			/// Coroutine function sends request.
			/// </summary>
			public IEnumerator Run(DelDelegate del = null)
			{
				yield return rq.Send();
				ApiKVStore.DelDone(this);
				if (del != null) del(Error);
			}

		} // end class

		public delegate void DelDelegate(string error);

		public static void DelDone(DelRequest rq)
		{
			rq.Error = rq.rq.Error;
		}
	} // end class
} // end namespace
