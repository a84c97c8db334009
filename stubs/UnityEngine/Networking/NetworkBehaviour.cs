// Stand-in for UNET's NetworkInstanceId, NetworkIdentity, NetworkBehaviour and script attributes. A spawned object has
// the same netId on the server and on every client; a command travels from the owner's client to the server's copy
// and a client RPC from the server to every ready client's copy, as a message naming the method: the receiving side
// reads the arguments with the script's static Invoke<method name> (what UNET's code generator writes for each).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
	public readonly record struct NetworkInstanceId(uint Value)
	{
		public override string ToString() => Value.ToString();
	}

	public sealed class NetworkIdentity : MonoBehaviour
	{
		// The spawned objects of this process by netId; a host's own client shares the server's.
		internal static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
		internal bool localPlayer;
		public NetworkInstanceId netId { get; internal set; }
		public bool isServer => netId.Value != 0 && NetworkServer.active;
		public bool isClient => netId.Value != 0 && NetworkClient.active;
		public bool isLocalPlayer => localPlayer && isClient;
		public bool hasAuthority => isLocalPlayer || isServer && connectionToClient == null;
		public NetworkConnection connectionToClient { get; internal set; }
		public NetworkConnection connectionToServer { get; internal set; }

		// Called by the frame loop before the scripts' Update: the server accepts new clients, clients finish
		// connecting, and the messages that came from other processes are handled.
		internal static void UNetStaticUpdate()
		{
			NetworkServer.Update();
			NetworkClient.UpdateClients();
			while (NetworkConnection.received.TryDequeue(out var m))
			{
				if (!m.conn.isConnected) continue;
				try
				{
					if (m.data == null) m.conn.Disconnect();
					else m.conn.Receive(m.msgType, m.data);
				}
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		// A client that stops destroys the objects the server spawned on it.
		internal static void DestroyAllClientObjects()
		{
			foreach (NetworkIdentity id in spawned.Values) if (id) Destroy(id.gameObject);
			spawned.Clear();
		}
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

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

		NetworkWriter Message(string name, Action<NetworkWriter> writeArguments)
		{
			var w = new NetworkWriter();
			w.Write(netId);
			w.Write(name);
			writeArguments(w);
			return w;
		}

		// A command: on the server (a host) it runs at once, a client with authority sends it to the server.
		protected void SendCommandInternal(string cmdName, Action<NetworkWriter> writeArguments)
		{
			NetworkWriter w = Message(cmdName, writeArguments);
			if (isServer)
				NetworkServer.RunCommand(null, new NetworkReader(w.ToArray()));
			else if (!hasAuthority)
				Debug.LogWarning("Trying to send command for object without authority. " + cmdName);
			else if (connectionToServer == null || !connectionToServer.SendBytes(MsgType.Command, w.ToArray()))
				Debug.LogError("Command " + cmdName + " not sent: no connection to the server.");
		}

		// A client RPC: the server sends it to every ready client, its own client (a host's) included.
		protected void SendRPCInternal(string rpcName, Action<NetworkWriter> writeArguments)
		{
			if (!isServer)
			{
				Debug.LogError("RPC Function " + rpcName + " called on client.");
				return;
			}
			byte[] data = Message(rpcName, writeArguments).ToArray();
			foreach (NetworkConnection c in NetworkServer.connections.ToArray()) if (c.isReady) c.SendBytes(MsgType.Rpc, data);
		}

		// Runs the named command or RPC (its name starts with the kind) on the object's script that has its reader.
		internal static void InvokeFromReader(NetworkIdentity id, string kind, NetworkReader reader)
		{
			string name = reader.ReadString();
			foreach (NetworkBehaviour b in id.GetComponents<NetworkBehaviour>())
			{
				MethodInfo m = name.StartsWith(kind) ? b.GetType().GetMethod("Invoke" + name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (m == null) continue;
				((CmdDelegate)m.CreateDelegate(typeof(CmdDelegate)))(b, reader);
				return;
			}
			Debug.LogError("Found no receiver for incoming " + kind + " [" + name + "] on " + id.name + ", the server and client should have the same NetworkBehaviour instances [netId=" + id.netId + "].");
		}
	}

	[AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Method)] public sealed class TargetRpcAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SyncVarAttribute : Attribute { public string hook; }
	[AttributeUsage(AttributeTargets.Class)] public sealed class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval = 0.1f; }
}
