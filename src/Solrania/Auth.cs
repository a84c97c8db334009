using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Solrania
{
	/// <summary>
	/// Session login on top of ApiAuth.Login. The secret never travels: the server gets the login, a
	/// fresh nonce, the time and Hash(login + nonce + time + secret). On success the context takes
	/// the session (SessionID, SessionNonce, ValidThru, ProjID) and the reply's "Env" as EnvID.
	/// </summary>
	public class Auth
	{
		public delegate void LoginDelegate(string error);

		public class LoginRequest
		{
			public string Error = "";
			public ApiAuth.LoginRequest rq;
			public Context ctx;

			public void Start(LoginDelegate del = null, MonoBehaviour co = null) { Client.StartCo(co, Run(del)); }

			public IEnumerator Run(LoginDelegate del = null)
			{
				yield return rq.Run();
				Error = rq.Error;
				if (Error == null) {
					ctx.SessionID = rq.Result.SessionID;
					ctx.SessionNonce = rq.Result.SessionNonce;
					ctx.ValidThru = rq.Result.ValidThru;
					ctx.ProjID = rq.Result.Proj;
					JSONObject data = rq.rq.ResponseData as JSONObject;
					Variant env;
					if (data != null && ((Dictionary<string, Variant>)data.ToObject(new Dictionary<string, Variant>())).TryGetValue("Env", out env)) {
						ctx.EnvID = env.GetString();
					}
				}
				if (del != null) del(Error);
			}
		}

		public static LoginRequest Login(string login, string secret, SessionType type, Context ctx = null)
		{
			if (ctx == null) ctx = Context.Def;
			Timestamp now = Timestamp.Now;
			string nonce = Guid.NewGuid().ToString("N");
			AuthLoginIn input = new AuthLoginIn(login, type == SessionType.User, type == SessionType.ApiKey, now, nonce, Hash(login + nonce + now.value + secret));
			return new LoginRequest { rq = ApiAuth.Login(input, ctx), ctx = ctx };
		}

		/// <summary>
		/// Lower-case hex SHA-256 of the UTF-8 text.
		/// </summary>
		public static string Hash(string text)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}
	}
}
