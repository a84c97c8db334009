/*
 * Calls ApiLogsearch.Account once against a one-shot local HttpListener and once against a port
 * with no listener. The tests check the posted path and JSON body, the decoded reply and the error
 * path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Solrania;
using UnityEngine;
using Xunit;

public class SolraniaClientTests
{
	/// <summary>
	/// Waits for the request's callback by stepping EngineLoop frames, with a 10-second cap so that
	/// a stuck request ends in failed asserts instead of a hang.
	/// </summary>
	static void RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 10000) { EngineLoop.RunFrame(); Thread.Sleep(1); }
	}


	[Fact]
	public void WrapperPostsInputAndDoneDecodesReply()
	{
		int port = PlayerScene.FreePort();
		HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		string path = null, body = null;
		// Serves exactly one request on a background task, recording its path and body before it
		// replies.
		Task.Run(() => {
			HttpListenerContext c = http.GetContext();
			path = c.Request.Url.AbsolutePath;
			body = new StreamReader(c.Request.InputStream).ReadToEnd();
			byte[] reply = Encoding.UTF8.GetBytes("{\"Total\":2,\"Logs\":[{\"ID\":\"a\",\"Level\":3,\"Message\":\"hi\"},{\"ID\":\"b\"}]}");
			c.Response.OutputStream.Write(reply, 0, reply.Length);
			c.Response.Close();
		});
		Context ctx = new Context { Address = "http://127.0.0.1:" + port };
		ApiLogsearch.AccountRequest rq = ApiLogsearch.Account(new LogsearchAccountIn(_level: "warn", _lastlevel: 4), ctx);
		bool called = false;
		rq.Start((result, error) => called = true);
		RunUntil(() => called);
		http.Stop();

		Assert.True(called);
		Assert.Null(rq.Error);
		Assert.Equal("/logsearch_account", path);
		// The input's _level and _lastlevel arguments are posted as Level and LastLevel.
		Assert.Contains("\"Level\":\"warn\"", body);
		Assert.Contains("\"LastLevel\":4", body);
		Assert.Equal(2, rq.Result.Total);
		Assert.Equal("hi", rq.Result.Logs[0].Message);
		Assert.Equal(3, rq.Result.Logs[0].Level);
		// The second log has no Message in the reply, so it decodes to an empty string.
		Assert.Equal("", rq.Result.Logs[1].Message);
	}

	[Fact]
	public void RefusedConnectionEndsInError()
	{
		// Nothing listens on this port, so the connection is refused.
		Context ctx = new Context { Address = "http://127.0.0.1:" + PlayerScene.FreePort() };
		ApiLogsearch.AccountRequest rq = ApiLogsearch.Account(new LogsearchAccountIn(), ctx);
		string error = null;
		bool called = false;
		rq.Start((result, e) => { called = true; error = e; });
		RunUntil(() => called);

		Assert.True(called);
		Assert.False(string.IsNullOrEmpty(error));
		Assert.Equal(error, rq.Error);
	}
}
