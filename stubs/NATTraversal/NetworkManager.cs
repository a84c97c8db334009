// Stand-in for the NATTraversal package: its NetworkManager hosts directly and announces the match to the matchmaker;
// NATHelper's search for a UPnP device ends at once without one (no port mapping here).
using System;
using UnityEngine.Networking;

namespace NATTraversal
{
	public class NetworkManager : UnityEngine.Networking.NetworkManager
	{
		public NATHelper natHelper = new NATHelper();

		// Null when this process already hosts or cannot listen.
		public NetworkClient StartHostAll(string matchName, uint matchSize)
		{
			if (NetworkServer.active) return null;
			NetworkClient c = StartHost();
			if (c != null && matchMaker) matchMaker.CreateMatch(matchName, matchSize, OnMatchCreate);
			return c;
		}
	}

	public class NATHelper
	{
		public bool isDoneFindingNATDevice;
		public object natDevice;
		public void findNatDevice(Action onDone)
		{
			isDoneFindingNATDevice = true;
			onDone?.Invoke();
		}
	}

	public class MsgType : UnityEngine.Networking.MsgType { }
}
