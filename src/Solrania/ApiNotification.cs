/*
 * Wraps three server calls about notifications ("notification_get", "notification_count",
 * "notification_mark") in request objects that run as coroutines. A static factory (Get, Count,
 * Mark) builds each request from an input and a Context, and sends nothing. The caller then runs
 * it with Start, or by yielding Run inside its own coroutine. Run waits on the underlying Request,
 * calls the matching static Done method to copy the error and decode the response, and then
 * invokes the optional callback. Each request object keeps its own Result and Error, so it can be
 * read after the callback or after Run finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solrania
{
    public class ApiNotification
    {
        /// <summary>
        /// Callback shapes: the get and count callbacks receive the decoded result together with
        /// the error string, while MarkDelegate receives only the error because a mark call decodes
        /// no payload.
        /// </summary>
        public delegate void GetDelegate(List<NotificationGetOut> result, string error);
        public delegate void CountDelegate(NotificationCountGetOut result, string error);
        public delegate void MarkDelegate(string error);

        public class GetRequest
        {
            /// <summary>
            /// Underlying transport request set by the factory method. It must be non-null before
            /// Start or Run, because Run calls Send on it.
            /// </summary>
            public Request rq;
            /// <summary>
            /// Hands Run to Client.StartCo together with the optional MonoBehaviour. When del is
            /// null, the call still runs and fills Result and Error, but nothing is notified.
            /// </summary>
            public void Start(GetDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            /// <summary>
            /// Yielding Send first matters: GetDone reads Error and ResponseData from rq, so it has
            /// to run only after the yielded send step has finished.
            /// </summary>
            public IEnumerator Run(GetDelegate del = null)
            {
                yield return rq.Send();
                GetDone(this);
                // The callback gets the same Result and Error fields that GetDone just wrote. When
                // the response was not a JSON object, Result is still the empty list from the
                // field initialiser.
                del?.Invoke(Result, Error);
            }
            public List<NotificationGetOut> Result = new List<NotificationGetOut>();
            public string Error = "";
        }

        public class CountRequest
        {
            public Request rq;
            public void Start(CountDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(CountDelegate del = null)
            {
                yield return rq.Send();
                CountDone(this);
                del?.Invoke(Result, Error);
            }
            public NotificationCountGetOut Result = new NotificationCountGetOut();
            public string Error = "";
        }

        public class MarkRequest
        {
            public Request rq;
            public void Start(MarkDelegate del = null, MonoBehaviour co = null)
            {
                Client.StartCo(co, Run(del));
            }
            public IEnumerator Run(MarkDelegate del = null)
            {
                yield return rq.Send();
                MarkDone(this);
                del?.Invoke(Error);
            }
            public string Error = "";
        }


        /// <summary>
        /// A null ctx falls back to Context.Def. The returned request is only built; no network
        /// activity happens until Start or Run is driven.
        /// </summary>
        public static GetRequest Get(NotificationGetIn input, Context ctx = null)
        {
            ctx = ctx ?? Context.Def;

            var request = new GetRequest
            {
                rq = Client.CreateRequest(ctx, "notification_get", input)
            };

            return request;
        }

        /// <summary>
        /// Copies the transport error first, so it is set even when decoding is skipped. Decoding
        /// happens only when ResponseData is a JSONObject; in every other case, null included, the
        /// previous Result is kept.
        /// </summary>
        public static void GetDone(GetRequest rq)
        {
            rq.Error = rq.rq.Error;
            {
                if (rq.rq.ResponseData is JSONObject val)
                {
                    // The decoded object replaces the whole Result list rather than adding to it.
                    rq.Result = (List<NotificationGetOut>)val.ToObject(new List <NotificationGetOut>());
                }
            }
        }

        /// <summary>
        /// Takes a Timestamp as the entire request payload, with no wrapper type. Like Get, it
        /// defaults ctx to Context.Def and defers sending.
        /// </summary>
        public static CountRequest Count(Timestamp input, Context ctx = null)
        {
            ctx = ctx ?? Context.Def;

            var request = new CountRequest
            {
                rq = Client.CreateRequest(ctx, "notification_count", input)
            };

            return request;
        }

        /// <summary>
        /// Follows the same rules as GetDone: Error is always copied, and Result changes only when
        /// the response is a JSON object, otherwise it stays a default-constructed
        /// NotificationCountGetOut.
        /// </summary>
        public static void CountDone(CountRequest rq)
        {
            rq.Error = rq.rq.Error;
            {
                if (rq.rq.ResponseData is JSONObject val)
                {
                    rq.Result = (NotificationCountGetOut)val.ToObject(new NotificationCountGetOut ());
                }
            }
        }

        public static MarkRequest Mark(NotificationMarkIn input, Context ctx = null)
        {
            ctx = ctx ?? Context.Def;

            var request = new MarkRequest
            {
                rq = Client.CreateRequest(ctx, "notification_mark", input)
            };

            return request;
        }

        /// <summary>
        /// Mark has no result to decode, so completion amounts to copying the transport error.
        /// </summary>
        public static void MarkDone(MarkRequest rq)
        {
            rq.Error = rq.rq.Error;
        }
    }
}
