// Stand-in for UNET's NetworkInstanceId, NetworkIdentity, NetworkBehaviour and script attributes. One process holds host and
// clients, so a spawned object is shared by all of them; [Command]/[ClientRpc] methods are plain calls and the attributes only mark them.
using System;

namespace UnityEngine.Networking
{
	public readonly record struct NetworkInstanceId(uint Value)
	{
		public override string ToString() => Value.ToString();
	}

	public sealed class NetworkIdentity : MonoBehaviour
	{
		internal bool localPlayer;
		public NetworkInstanceId netId { get; internal set; }
		public bool isServer => netId.Value != 0 && NetworkServer.active;
		public bool isClient => netId.Value != 0 && NetworkClient.active;
		public bool isLocalPlayer => localPlayer && isClient;
		public bool hasAuthority => isLocalPlayer || isServer && connectionToClient == null;
		public NetworkConnection connectionToClient { get; internal set; }
		public NetworkConnection connectionToServer { get; internal set; }
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity id;
		NetworkIdentity Id => id ? id : (id = GetComponent<NetworkIdentity>());
		public NetworkInstanceId netId => Id ? Id.netId : default;
		public bool isServer => Id && Id.isServer;
		public bool isClient => Id && Id.isClient;
		public bool isLocalPlayer => Id && Id.isLocalPlayer;
		public bool hasAuthority => Id && Id.hasAuthority;
		public NetworkConnection connectionToClient => Id ? Id.connectionToClient : null;
		public NetworkConnection connectionToServer => Id ? Id.connectionToServer : null;
		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }
		public virtual void OnStartLocalPlayer() { }
	}

	[AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Method)] public sealed class TargetRpcAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SyncVarAttribute : Attribute { public string hook; }
	[AttributeUsage(AttributeTargets.Class)] public sealed class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval = 0.1f; }
}
