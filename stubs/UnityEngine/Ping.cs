// Stand-in for UnityEngine.Ping: one ICMP echo to an address, through the system's ping; time is -1 until answered.
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class Ping
	{
		readonly System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping();
		readonly Task<PingReply> reply;

		public Ping(string address) { reply = sender.SendPingAsync(address, 3000); }

		public bool isDone => reply.IsCompleted;
		public int time => reply.IsCompletedSuccessfully && reply.Result.Status == IPStatus.Success ? (int)reply.Result.RoundtripTime : -1;

		public void DestroyPing() { sender.Dispose(); }
	}
}
