// Stand-in for UnityEngine.Networking.Match and .Types: there is no matchmaking service, so creating a match succeeds
// in this process alone and only hands out a new network id.
using System;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong { }
}

namespace UnityEngine.Networking.Match
{
	public class MatchInfo
	{
		public NetworkID networkId;
	}

	public class NetworkMatch : MonoBehaviour
	{
		static ulong lastId = (ulong)Environment.ProcessId << 32;
		public void CreateMatch(string matchName, uint matchSize, Action<bool, string, MatchInfo> callback) =>
			callback(true, "", new MatchInfo { networkId = (NetworkID)(++lastId) });
	}
}
