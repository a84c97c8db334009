/*
 * Names the lobby, the acting user, the target user, whether to ban, and a message.
 */
namespace Solrania
{
	public class LobbyKick
	{
		public bool Ban;
		public string LobbyID = "";
		public string UserID = "";
		public string TargetID = "";
		public string Message = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyKick(string _lobbyid = "", string _userid = "", string _targetid = "", bool _ban = false, string _message = "")
		{
			// Positionally, ban comes fourth, after the target ID and before the message, which is
			// unlike the field order, where Ban is declared first.
			this.LobbyID = _lobbyid;
			this.UserID = _userid;
			this.TargetID = _targetid;
			this.Ban = _ban;
			this.Message = _message;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public LobbyKick(LobbyKick _copy)
		{
			if (_copy == null) return;

			this.LobbyID = _copy.LobbyID;
			this.UserID = _copy.UserID;
			this.TargetID = _copy.TargetID;
			this.Ban = _copy.Ban;
			this.Message = _copy.Message;
		}

	} // end class
} // end namespace
