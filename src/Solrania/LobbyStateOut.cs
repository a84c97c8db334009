/*
 * Extends the base lobby fields with an inbox ID, a has-password flag, a current user count, an
 * integer version and a creation timestamp.
 */
using System;

namespace Solrania
{
	public class LobbyStateOut : LobbyStateBase
	{
		public string InboxID = "";
		public bool HasPassword;
		public int UsersCur;
		public int Version;
		public Timestamp Created;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyStateOut(string _inboxid = "", bool _haspassword = false, int _userscur = 0, int _version = 0, Timestamp _created = default(Timestamp), LobbyStateBase _base = null)
		: base(_base)
		{
			// Base fields come from _base through LobbyStateBase's copy constructor. For example,
			// new LobbyStateOut() gives an empty ID, zero counts and an empty Params dictionary.
			this.InboxID = _inboxid;
			this.HasPassword = _haspassword;
			this.UsersCur = _userscur;
			this.Version = _version;
			this.Created = _created;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyStateOut(LobbyStateOut _copy)
		: base(_copy)
		{
			// The base call already returned on null; this guard stops the body from reading a
			// null source.
			if (_copy == null) return;

			this.InboxID = _copy.InboxID;
			this.HasPassword = _copy.HasPassword;
			this.UsersCur = _copy.UsersCur;
			this.Version = _copy.Version;
			this.Created = _copy.Created;
		}

	} // end class
} // end namespace
