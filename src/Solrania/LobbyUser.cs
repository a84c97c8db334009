/*
 * Holds a lobby member's ID, display name, team, slot and info strings, all empty by default.
 */
namespace Solrania
{
	public class LobbyUser
	{
		public string UserID = "";
		public string DisplayName = "";
		public string Team = "";
		public string Slot = "";
		public string Info = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyUser(string _userid = "", string _displayname = "", string _team = "", string _slot = "", string _info = "")
		{
			this.UserID = _userid;
			this.DisplayName = _displayname;
			this.Team = _team;
			this.Slot = _slot;
			this.Info = _info;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyUser(LobbyUser _copy)
		{
			// A null source leaves all five strings empty. Strings are immutable, so this copy is
			// independent of the source.
			if (_copy == null) return;

			this.UserID = _copy.UserID;
			this.DisplayName = _copy.DisplayName;
			this.Team = _copy.Team;
			this.Slot = _copy.Slot;
			this.Info = _copy.Info;
		}

	} // end class
} // end namespace
