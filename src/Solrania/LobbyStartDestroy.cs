namespace Solrania
{
	/// <summary>
	/// Names a lobby and the acting user.
	/// </summary>
	public class LobbyStartDestroy
	{
		public string LobbyID = "";
		public string UserID = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyStartDestroy(string _lobbyid = "", string _userid = "")
		{
			this.LobbyID = _lobbyid;
			this.UserID = _userid;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyStartDestroy(LobbyStartDestroy _copy)
		{
			// A null source leaves both IDs empty.
			if (_copy == null) return;

			this.LobbyID = _copy.LobbyID;
			this.UserID = _copy.UserID;
		}

	} // end class
} // end namespace
