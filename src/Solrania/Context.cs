using System;

namespace Solrania
{
	/// <summary>
	/// Where requests go and the session they carry. Auth.Login fills the session part; EnvID stays
	/// "" until a login has given one, which is what callers wait on.
	/// </summary>
	public class Context
	{
		public static Context Def = new Context();

		/// <summary>
		/// Base address; a request goes to Address + "/" + its endpoint name. SOLRANIA_URL overrides
		/// the default.
		/// </summary>
		public string Address = Environment.GetEnvironmentVariable("SOLRANIA_URL") ?? "https://backend.invalid";
		public string ProjID = "";
		public string EnvID = "";
		public string SessionID = "";
		public string SessionNonce = "";
		public Timestamp ValidThru;
	}
}
