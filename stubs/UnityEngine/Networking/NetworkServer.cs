// Stand-in for UNET's NetworkServer, NetworkClient, NetworkConnection and messages, in one process: a client reaches the
// server of this process when it listens on the port asked for at a local address; a message is written with a
// NetworkWriter and its bytes are read back by the handler of the other side.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace UnityEngine.Networking
{
	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public abstract class MessageBase
	{
		public virtual void Serialize(NetworkWriter writer) { }
		public virtual void Deserialize(NetworkReader reader) { }
	}

	public class NetworkMessage
	{
		public short msgType;
		public NetworkConnection conn;
		public NetworkReader reader;
		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() { var m = new TMsg(); m.Deserialize(reader); return m; }
	}

	public class MsgType { }

	public class ConnectionConfig { public byte NetworkDropThreshold = 5; }

	public class NetworkConnection
	{
		static int lastId;
		public readonly int connectionId;
		public readonly string address;
		public bool isReady;
		internal NetworkConnection peer;
		internal readonly NetworkClient client;
		internal readonly Dictionary<short, NetworkMessageDelegate> handlers;
		internal readonly List<GameObject> players = new List<GameObject>();

		internal NetworkConnection(string address, NetworkClient client)
		{
			connectionId = client == null ? lastId++ : 0;
			this.address = address;
			this.client = client;
			handlers = client != null ? client.handlers : new Dictionary<short, NetworkMessageDelegate>();
		}
		public bool isConnected => peer != null;
		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		public bool Send(short msgType, MessageBase msg)
		{
			if (peer == null) return false;
			var w = new NetworkWriter();
			msg.Serialize(w);
			return peer.Receive(msgType, w.ToArray());
		}

		bool Receive(short msgType, byte[] data)
		{
			if (!handlers.TryGetValue(msgType, out NetworkMessageDelegate h) && !(client == null && NetworkServer.handlers.TryGetValue(msgType, out h)))
			{
				Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
				return false;
			}
			h(new NetworkMessage { msgType = msgType, conn = this, reader = new NetworkReader(data) });
			return true;
		}

		// Either side may end it; the server forgets the connection, the client leaves this process's clients and the manager's callbacks are told.
		public void Disconnect()
		{
			NetworkConnection p = peer;
			if (p == null) return;
			peer = p.peer = null;
			NetworkConnection s = client == null ? this : p, c = client == null ? p : this;
			NetworkServer.connections.Remove(s);
			NetworkClient.allClients.Remove(c.client);
			if (NetworkServer.manager) NetworkServer.manager.OnServerDisconnect(s);
			NetworkManager m = NetworkManager.singleton;
			if (m && m.client != null && m.client == c.client) m.OnClientDisconnect(c);
		}
	}

	public static class NetworkServer
	{
		static uint lastNetId;
		internal static int port;
		internal static NetworkManager manager;
		internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		public static bool active { get; private set; }

		public static bool Listen(int serverPort)
		{
			if (active) return false;
			port = serverPort;
			return active = true;
		}

		public static void Shutdown()
		{
			foreach (NetworkConnection c in connections.ToArray()) c.Disconnect();
			handlers.Clear();
			manager = null;
			active = false;
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		public static void SetAllClientsNotReady() { foreach (NetworkConnection c in connections) c.isReady = false; }

		// Spawns the connection's player object; it is the local player when the connection is this process's first client.
		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			if (!active || !connections.Contains(conn)) return false;
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			if (!id) id = player.AddComponent<NetworkIdentity>();
			id.netId = new NetworkInstanceId(++lastNetId);
			id.connectionToClient = conn;
			id.connectionToServer = conn.peer;
			id.localPlayer = conn.peer != null && conn.peer.client == NetworkClient.allClients.FirstOrDefault();
			conn.players.Add(player);
			foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>()) b.OnStartServer();
			foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>()) { b.OnStartClient(); if (id.isLocalPlayer) b.OnStartLocalPlayer(); }
			return true;
		}

		internal static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			foreach (GameObject g in conn.players) if (g) Object.Destroy(g);
			conn.players.Clear();
		}
	}

	public class NetworkClient
	{
		internal static readonly List<NetworkClient> allClients = new List<NetworkClient>();
		internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		public NetworkConnection connection { get; private set; }
		public bool isConnected => connection != null && connection.isConnected;
		public static bool active => allClients.Exists(c => c.isConnected);

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;
		public bool Send(short msgType, MessageBase msg) => connection != null && connection.Send(msgType, msg);

		public void Connect(string serverIp, int serverPort)
		{
			Disconnect();
			connection = new NetworkConnection(serverIp, this);
			if (!NetworkServer.active || serverPort != NetworkServer.port || !IsThisMachine(serverIp)) return;
			allClients.Add(this);
			var s = new NetworkConnection(serverIp, null) { peer = connection };
			connection.peer = s;
			NetworkServer.connections.Add(s);
			if (NetworkServer.manager) NetworkServer.manager.OnServerConnect(s);
		}

		public void Disconnect()
		{
			connection?.Disconnect();
			allClients.Remove(this);
		}

		static bool IsThisMachine(string address)
		{
			if (address == "localhost") return true;
			if (!IPAddress.TryParse(address, out IPAddress a)) return false;
			return IPAddress.IsLoopback(a) || NetworkInterface.GetAllNetworkInterfaces().Any(n => n.GetIPProperties().UnicastAddresses.Any(u => u.Address.Equals(a)));
		}
	}
}
