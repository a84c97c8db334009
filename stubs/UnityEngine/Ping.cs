// Stand-in for UnityEngine.Ping: one ICMP echo to an address, through the system's ping; not done, and time -1, until a reply comes.
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class Ping
	{
		readonly System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping();
		readonly Task<PingReply> reply;

		public Ping(string address) { reply = sender.SendPingAsync(address, 3000); }

		public bool isDone => reply.IsCompletedSuccessfully && reply.Result.Status == IPStatus.Success;
		public int time => isDone ? (int)reply.Result.RoundtripTime : -1;

		public void DestroyPing() { sender.Dispose(); }
	}
}
