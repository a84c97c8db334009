/*
 * Adds a ready flag, a Variant dictionary, and created and updated timestamps to LobbyUser;
 * LobbyUsersOut lists members as this type.
 */
namespace Solrania
{
	public class LobbyUserBase : LobbyUser
	{
		public bool Ready;
		public System.Collections.Generic.Dictionary<string,Variant> Params = new System.Collections.Generic.Dictionary<string,Variant>();
		public Timestamp Created;
		public Timestamp Updated;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyUserBase(bool _ready = false, System.Collections.Generic.Dictionary<string,Variant> _params = null, Timestamp _created = default(Timestamp), Timestamp _updated = default(Timestamp), LobbyUser _base = null)
		: base(_base)
		{
			// The LobbyUser fields come from _base through its copy constructor, so a null _base
			// leaves them empty.
			this.Ready = _ready;
			if (_params != null)
				this.Params = _params;
			this.Created = _created;
			this.Updated = _updated;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyUserBase(LobbyUserBase _copy)
		: base(_copy)
		{
			if (_copy == null) return;

			this.Ready = _copy.Ready;
			// Params is shared with the source rather than cloned.
			if (_copy.Params != null)
				this.Params = _copy.Params;
			this.Created = _copy.Created;
			this.Updated = _copy.Updated;
		}

	} // end class
} // end namespace
