/*
 * Bundles a lobby ID, a user ID and a password.
 */
namespace Solrania
{
	public class LobbyJoin
	{
		public string LobbyID = "";
		public string UserID = "";
		public string Password = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyJoin(string _lobbyid = "", string _userid = "", string _password = "")
		{
			this.LobbyID = _lobbyid;
			this.UserID = _userid;
			this.Password = _password;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyJoin(LobbyJoin _copy)
		{
			// A null source leaves all three strings empty.
			if (_copy == null) return;

			this.LobbyID = _copy.LobbyID;
			this.UserID = _copy.UserID;
			this.Password = _copy.Password;
		}

	} // end class
} // end namespace
