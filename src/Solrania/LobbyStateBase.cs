/*
 * Holds the lobby fields shared by LobbyStateIn and LobbyStateOut: ID, user limit, private and
 * started flags, compatibility string and a Variant dictionary. Both derived types fill these
 * fields by passing a LobbyStateBase into this type's copy constructor.
 */
namespace Solrania
{
	public class LobbyStateBase
	{
		public string LobbyID = "";
		public int UsersMax;
		public bool Private;
		public bool HasStarted;
		public string Compatibility = "";
		public System.Collections.Generic.Dictionary<string,Variant> Params = new System.Collections.Generic.Dictionary<string,Variant>();

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyStateBase(string _lobbyid = "", int _usersmax = 0, bool _private = false, bool _hasstarted = false, string _compatibility = "", System.Collections.Generic.Dictionary<string,Variant> _params = null)
		{
			this.LobbyID = _lobbyid;
			this.UsersMax = _usersmax;
			this.Private = _private;
			this.HasStarted = _hasstarted;
			this.Compatibility = _compatibility;
			// Null keeps the empty dictionary, so Params is non-null after construction.
			if (_params != null)
				this.Params = _params;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyStateBase(LobbyStateBase _copy)
		{
			// Derived constructors reach this with a null base when none is given, which leaves
			// every field at its default. Params is copied as a reference, so the copy and the
			// source share one dictionary.
			if (_copy == null) return;

			this.LobbyID = _copy.LobbyID;
			this.UsersMax = _copy.UsersMax;
			this.Private = _copy.Private;
			this.HasStarted = _copy.HasStarted;
			this.Compatibility = _copy.Compatibility;
			if (_copy.Params != null)
				this.Params = _copy.Params;
		}

	} // end class
} // end namespace
