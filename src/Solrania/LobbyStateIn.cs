/*
 * Adds the acting user's ID and a password to the base lobby fields.
 */
namespace Solrania
{
	public class LobbyStateIn : LobbyStateBase
	{
		public string UserID = "";
		public string Password = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyStateIn(string _userid = "", string _password = "", LobbyStateBase _base = null)
		: base(_base)
		{
			// The base fields come from _base through LobbyStateBase's copy constructor; a null
			// _base leaves them at their defaults.
			this.UserID = _userid;
			this.Password = _password;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyStateIn(LobbyStateIn _copy)
		: base(_copy)
		{
			// base(_copy) has already returned early on null, but this body would still read
			// _copy, so it needs its own guard.
			if (_copy == null) return;

			this.UserID = _copy.UserID;
			this.Password = _copy.Password;
		}

	} // end class
} // end namespace
