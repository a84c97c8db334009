/*
 * Groups a lobby's state, its member list and a ServerConnect string into one result.
 */
namespace Solrania
{
	public class LobbyUsersOut
	{
		public LobbyStateOut Lobby = new LobbyStateOut();
		public System.Collections.Generic.List<LobbyUserBase> Users = new System.Collections.Generic.List<LobbyUserBase>();
		public string ServerConnect = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyUsersOut(LobbyStateOut _lobby = null, System.Collections.Generic.List<LobbyUserBase> _users = null, string _serverconnect = "")
		{
			// Null arguments keep the fresh defaults, so Lobby and Users are non-null after this
			// constructor.
			if (_lobby != null)
				this.Lobby = _lobby;
			if (_users != null)
				this.Users = _users;
			this.ServerConnect = _serverconnect;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyUsersOut(LobbyUsersOut _copy)
		{
			if (_copy == null) return;

			// Lobby and Users are shared with the source rather than cloned, so edits to either
			// show in both.
			if (_copy.Lobby != null)
				this.Lobby = _copy.Lobby;
			if (_copy.Users != null)
				this.Users = _copy.Users;
			this.ServerConnect = _copy.ServerConnect;
		}

	} // end class
} // end namespace
