// Stand-in for UnityEngine.Networking.UnityWebRequest with its handlers, and UnityEngine.WWWForm: real HTTP through
// HttpClient in the background; the operation is done once the answer or the error is in (a host that cannot be
// reached, a timeout). The operation's completed event is raised on that background thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Post overloads build the whole body at once, reading a WWWForm's multipart or URL-encoded
	/// content into bytes before sending. SendWebRequest then runs the request on a thread-pool
	/// task that applies the stored headers, moving any that HttpClient refuses on the request to
	/// the content. The task cancels the shared token after `timeout` seconds, stores the body,
	/// status code and error, and only then sets progress and isDone. Dispose here does nothing but
	/// cancel an unfinished request.
	/// </summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly MultipartFormDataContent multipart = new MultipartFormDataContent();
		bool binary;

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
			multipart.Add(new StringContent(value ?? ""), fieldName);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			binary = true;
			var c = new ByteArrayContent(contents);
			c.Headers.ContentType = new MediaTypeHeaderValue(mimeType ?? "application/octet-stream");
			multipart.Add(c, fieldName, fileName ?? fieldName + ".dat");
		}

		internal HttpContent Content() => binary ? multipart : new FormUrlEncodedContent(fields);
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }
		public string text => data == null ? "" : Encoding.UTF8.GetString(data);
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler
	{
		public byte[] data { get; protected set; }
		public string contentType;
	}
	public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		UnityWebRequestAsyncOperation op;
		public string url, method;
		public int timeout;
		public DownloadHandler downloadHandler;
		public UploadHandler uploadHandler;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError => responseCode >= 400;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		public static UnityWebRequest Post(string uri, string postData) => Post(uri, Encoding.UTF8.GetBytes(EscapeURL(postData ?? "")), "application/x-www-form-urlencoded");
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			HttpContent c = formData.Content();
			return Post(uri, c.ReadAsByteArrayAsync().Result, c.Headers.ContentType.ToString());
		}
		static UnityWebRequest Post(string uri, byte[] body, string type) =>
			new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = new UploadHandlerRaw(body) { contentType = type } };
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
		public void SetRequestHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

		public UnityWebRequestAsyncOperation Send() => SendWebRequest();
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one.");
			op = new UnityWebRequestAsyncOperation { webRequest = this };
			Task.Run(Run);
			return op;
		}

		async Task Run()
		{
			try
			{
				using var rq = new HttpRequestMessage(new HttpMethod(method), url);
				if (uploadHandler != null)
				{
					rq.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
					if (uploadHandler.contentType != null) rq.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
				}
				foreach (var h in headers)
					if (!rq.Headers.TryAddWithoutValidation(h.Key, h.Value) && rq.Content != null) { rq.Content.Headers.Remove(h.Key); rq.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
				if (timeout > 0) cancel.CancelAfter(timeout * 1000);
				using HttpResponseMessage rs = await http.SendAsync(rq, cancel.Token);
				byte[] body = await rs.Content.ReadAsByteArrayAsync(cancel.Token);
				if (downloadHandler != null) downloadHandler.data = body;
				responseCode = (long)rs.StatusCode;
				if (responseCode >= 400) error = "HTTP/" + rs.Version + " " + responseCode + " " + rs.ReasonPhrase;
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e is OperationCanceledException ? "Request timeout" : e.Message;
			}
			Thread.MemoryBarrier();
			op.progress = 1f;
			op.isDone = true;
		}

		public void Dispose() => cancel.Cancel();
	}
}
