using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace Solrania
{
	/// <summary>
	/// One call: the input encoded as JSON, POSTed to the context's Address + "/" + name. After Send,
	/// ResponseData holds the parsed reply and Error is null; a failure leaves ResponseData null
	/// and sets Error: the transport's message, "Error_" + the HTTP status (with the reply's text),
	/// or "invalid_result" for a reply that is not JSON.
	/// </summary>
	public class Request
	{
		public string Error;
		public object ResponseData;
		Context ctx;
		string name;
		object input;
		Dictionary<string, string> headers;

		public Request(Context _ctx, string _name, object _input = null, Dictionary<string, string> _headers = null)
		{
			ctx = _ctx;
			name = _name;
			input = _input;
			headers = _headers;
		}

		public IEnumerator Send()
		{
			Error = null;
			ResponseData = null;
			UnityWebRequest www = new UnityWebRequest(ctx.Address.TrimEnd('/') + "/" + name, "POST");
			www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JSONObject.FromObject(input).Print()));
			www.uploadHandler.contentType = "application/json";
			www.downloadHandler = new DownloadHandlerBuffer();
			// A session signs each call: the nonce from the login never travels, only the hash made with it.
			if (!string.IsNullOrEmpty(ctx.SessionID)) {
				string id = Guid.NewGuid().ToString("N"), time = Timestamp.Now.value.ToString();
				www.SetRequestHeader("Session", ctx.SessionID);
				www.SetRequestHeader("Env", ctx.EnvID);
				www.SetRequestHeader("ReqID", id);
				www.SetRequestHeader("ReqTime", time);
				www.SetRequestHeader("ReqSignedHash", Auth.Hash(id + time + ctx.SessionNonce));
			}
			if (headers != null) {
				foreach (KeyValuePair<string, string> h in headers) {
					www.SetRequestHeader(h.Key, h.Value);
				}
			}
			yield return www.SendWebRequest();
			string text = www.downloadHandler.text;
			if (www.responseCode == 0) {
				Error = www.error ?? "no response";
			} else if (www.responseCode < 200 || www.responseCode >= 300) {
				Error = "Error_" + www.responseCode + (text != "" ? ": " + text : "");
			} else if (text.Trim() != "") {
				try {
					ResponseData = JSONObject.Parse(text);
				} catch (FormatException e) {
					Error = "invalid_result: " + e.Message;
				}
			}
			www.Dispose();
		}
	}
}
