/*
 * Describes one listed server's state (ID, client address, current and maximum users,
 * compatibility string, named Variant parameters), with a value constructor and a copy
 * constructor.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Solrania
{
	public class ServerBrowserStateBase {
		public string ID = "";
		public string ClientAddr = "";
		public int UsersCur;
		public int UsersMax;
		public string Compatibility = "";
		public Dictionary<string, Variant> Params = new Dictionary<string, Variant>();
		/// <summary>
		/// Passing null for _params leaves Params as an empty dictionary rather than null.
		/// </summary>
		public ServerBrowserStateBase( string _id="", string _clientaddr="", int _userscur=0, int _usersmax=0, string _compatibility="", Dictionary<string, Variant> _params=null) {
			ID = _id;
			ClientAddr = _clientaddr;
			UsersCur = _userscur;
			UsersMax = _usersmax;
			Compatibility = _compatibility;
			if(_params!=null) { Params = _params; }
		}
		/// <summary>
		/// With a null source every field keeps its initializer; Params is assigned by reference,
		/// so edits through the copy also change the source's dictionary.
		/// </summary>
		public ServerBrowserStateBase( ServerBrowserStateBase _copy ) {
			if (_copy == null) return;
			ID = _copy.ID;
			ClientAddr = _copy.ClientAddr;
			UsersCur = _copy.UsersCur;
			UsersMax = _copy.UsersMax;
			Compatibility = _copy.Compatibility;
			if(_copy.Params!=null) { Params = _copy.Params; }
		}
	}
}
