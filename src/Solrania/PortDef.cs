namespace Solrania
{
	/// <summary>
	/// A port the payload's image listens on, with its protocol ("udp" or "tcp").
	/// </summary>
	public class PortDef
	{
		public int Port = 0;
		public string Protocol = "";
		public PortDef(int _port=0, string _protocol="") { Port=_port; Protocol=_protocol; }
	}
}
