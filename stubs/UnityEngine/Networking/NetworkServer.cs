// Stand-in for UNET's NetworkServer, NetworkClient, NetworkConnection and messages over a plain TCP transport: the
// server listens on its port, a client of another process connects to it, and a host's own client is joined to the
// server of its process. A message is written with a NetworkWriter and travels as a frame (its type, then its bytes
// with their length); each connection's frames are read on a thread of its own and handled on the main thread when
// the frame loop polls (NetworkIdentity.UNetStaticUpdate). Between a host and its own client a message is handled at once.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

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

	// The engine's own message types; scripts use the types above Highest.
	public class MsgType
	{
		public const short ObjectDestroy = 1, Rpc = 2, ObjectSpawn = 3, Command = 5, Ready = 35, AddPlayer = 37, Highest = 47;
	}

	public class ConnectionConfig { public byte NetworkDropThreshold = 5; }

	public class NetworkConnection
	{
		static int lastId;
		internal static readonly ConcurrentQueue<(NetworkConnection conn, short msgType, byte[] data)> received = new ConcurrentQueue<(NetworkConnection, short, byte[])>();
		public readonly int connectionId;
		public readonly string address;
		public bool isReady;
		internal string error = "";
		internal NetworkConnection peer;
		internal TcpClient tcp;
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
		public bool isConnected => peer != null || tcp != null;
		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		public bool Send(short msgType, MessageBase msg)
		{
			var w = new NetworkWriter();
			msg.Serialize(w);
			return SendBytes(msgType, w.ToArray());
		}

		internal bool SendBytes(short msgType, byte[] data)
		{
			if (peer != null) return peer.Receive(msgType, data);
			if (tcp == null) return false;
			var w = new NetworkWriter();
			w.Write((ushort)msgType);
			w.WriteBytesFull(data);
			try { tcp.GetStream().Write(w.ToArray()); return true; }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { return false; }
		}

		// Reads the frames of the other process until the connection ends, which the main thread then handles as a disconnect.
		internal void StartReading(TcpClient connected)
		{
			tcp = connected;
			tcp.NoDelay = true;
			NetworkStream s = tcp.GetStream();
			new Thread(() =>
			{
				byte[] head = new byte[4];
				try
				{
					while (true)
					{
						s.ReadExactly(head);
						var r = new NetworkReader(head);
						short msgType = (short)r.ReadUInt16();
						byte[] data = new byte[r.ReadUInt16()];
						s.ReadExactly(data);
						received.Enqueue((this, msgType, data));
					}
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
				received.Enqueue((this, 0, null));
			}) { IsBackground = true, Name = "NetworkConnection " + address }.Start();
		}

		internal bool Receive(short msgType, byte[] data)
		{
			var m = new NetworkMessage { msgType = msgType, conn = this, reader = new NetworkReader(data) };
			if (client == null ? NetworkServer.HandleEngineMessage(m) : NetworkClient.HandleEngineMessage(m)) return true;
			if (!handlers.TryGetValue(msgType, out NetworkMessageDelegate h) && !(client == null && NetworkServer.handlers.TryGetValue(msgType, out h)))
			{
				Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
				return false;
			}
			h(m);
			return true;
		}

		// Either end may close it: this end's side forgets it and its manager is told; the other end of this process
		// is closed too, the other end of another process finds the connection closed.
		public void Disconnect()
		{
			if (!isConnected) return;
			NetworkConnection p = peer;
			peer = null;
			tcp?.Close();
			tcp = null;
			if (client == null)
			{
				NetworkServer.connections.Remove(this);
				if (NetworkServer.manager) NetworkServer.manager.OnServerDisconnect(this);
			}
			else
			{
				NetworkClient.allClients.Remove(client);
				NetworkManager m = NetworkManager.singleton;
				if (m && m.client == client) m.OnClientDisconnect(this);
			}
			p?.Disconnect();
		}
	}

	public static class NetworkServer
	{
		static uint lastNetId;
		static TcpListener listener;
		internal static NetworkManager manager;
		internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		public static bool active { get; private set; }

		public static bool Listen(int serverPort)
		{
			if (active) return false;
			try
			{
				listener = TcpListener.Create(serverPort);
				listener.Start();
			}
			catch (SocketException e)
			{
				Debug.LogError("NetworkServer listen on port " + serverPort + " failed: " + e.Message);
				listener = null;
				return false;
			}
			return active = true;
		}

		public static void Shutdown()
		{
			foreach (NetworkConnection c in connections.ToArray()) c.Disconnect();
			listener?.Stop();
			listener = null;
			handlers.Clear();
			manager = null;
			active = false;
		}

		// Accepts the clients of other processes that connected since the last frame.
		internal static void Update()
		{
			while (listener != null && listener.Pending())
			{
				TcpClient t = listener.AcceptTcpClient();
				var c = new NetworkConnection(((IPEndPoint)t.Client.RemoteEndPoint).Address.ToString(), null);
				c.StartReading(t);
				connections.Add(c);
				if (manager) manager.OnServerConnect(c);
			}
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		public static void SetAllClientsNotReady() { foreach (NetworkConnection c in connections) c.isReady = false; }

		// A ready client gets the spawned objects and from then on every client RPC.
		public static void SetClientReady(NetworkConnection conn)
		{
			conn.isReady = true;
			foreach (NetworkIdentity id in NetworkIdentity.spawned.Values) if (id) SendSpawn(id, conn);
		}

		// Spawns the connection's player object on the server and on every ready client; it is the local player of the
		// connection's client (at once when that is the host's own client).
		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			if (!active || !connections.Contains(conn)) return false;
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			if (!id) id = player.AddComponent<NetworkIdentity>();
			id.netId = new NetworkInstanceId(++lastNetId);
			id.connectionToClient = conn;
			id.localPlayer = conn.peer != null;
			NetworkIdentity.spawned[id.netId.Value] = id;
			conn.players.Add(player);
			foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>()) b.OnStartServer();
			foreach (NetworkConnection c in connections.ToArray()) if (c.isReady) SendSpawn(id, c);
			return true;
		}

		static void SendSpawn(NetworkIdentity id, NetworkConnection conn)
		{
			var w = new NetworkWriter();
			w.Write(id.netId);
			w.WritePackedUInt32(id.connectionToClient == conn ? 1u : 0u);
			conn.SendBytes(MsgType.ObjectSpawn, w.ToArray());
		}

		internal static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			foreach (GameObject g in conn.players)
			{
				NetworkIdentity id = g ? g.GetComponent<NetworkIdentity>() : null;
				if (!id) continue;
				NetworkIdentity.spawned.Remove(id.netId.Value);
				Object.Destroy(g);
				var w = new NetworkWriter();
				w.Write(id.netId);
				foreach (NetworkConnection c in connections.ToArray()) if (c.isReady) c.SendBytes(MsgType.ObjectDestroy, w.ToArray());
			}
			conn.players.Clear();
		}

		// A client's readiness, its request for a player and its commands; a command runs only on an object that the
		// sending connection owns (the host's own calls come with no connection and run at once).
		internal static bool HandleEngineMessage(NetworkMessage m)
		{
			switch (m.msgType)
			{
				case MsgType.Ready: if (manager) manager.OnServerReady(m.conn); return true;
				case MsgType.AddPlayer: if (manager) manager.OnServerAddPlayer(m.conn, (short)m.reader.ReadUInt16()); return true;
				case MsgType.Command: RunCommand(m.conn, m.reader); return true;
				default: return false;
			}
		}

		internal static void RunCommand(NetworkConnection from, NetworkReader reader)
		{
			NetworkInstanceId netId = reader.ReadNetworkId();
			if (!NetworkIdentity.spawned.TryGetValue(netId.Value, out NetworkIdentity id) || !id)
				Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
			else if (from != null && id.connectionToClient != from)
				Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
			else
				NetworkBehaviour.InvokeFromReader(id, "Cmd", reader);
		}
	}

	public class NetworkClient
	{
		internal static readonly List<NetworkClient> allClients = new List<NetworkClient>();
		internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		TcpClient tcp;
		Task connecting;
		public NetworkConnection connection { get; private set; }
		public bool isConnected => connection != null && connection.isConnected;
		public static bool active => allClients.Exists(c => c.isConnected);

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;
		public bool Send(short msgType, MessageBase msg) => connection != null && connection.Send(msgType, msg);

		// Connects to a server over TCP; the manager hears in a later frame that it connected (OnClientConnect) or failed (OnClientDisconnect).
		public void Connect(string serverIp, int serverPort)
		{
			Disconnect();
			connection = new NetworkConnection(serverIp, this);
			tcp = new TcpClient();
			try { connecting = tcp.ConnectAsync(serverIp, serverPort); }
			catch (Exception e) { connecting = Task.FromException(e); }
			allClients.Add(this);
		}

		// The host's own client, joined to the server of this process.
		internal void ConnectLocalServer()
		{
			Disconnect();
			connection = new NetworkConnection("localhost", this);
			var s = new NetworkConnection("localhost", null) { peer = connection };
			connection.peer = s;
			allClients.Add(this);
			NetworkServer.connections.Add(s);
			if (NetworkServer.manager) NetworkServer.manager.OnServerConnect(s);
		}

		public void Disconnect()
		{
			connecting = null;
			if (connection != null && connection.isConnected) connection.Disconnect();
			else tcp?.Close();
			allClients.Remove(this);
		}

		internal static void UpdateClients()
		{
			foreach (NetworkClient c in allClients.ToArray())
			{
				if (c.connecting == null || !c.connecting.IsCompleted) continue;
				Task t = c.connecting;
				c.connecting = null;
				NetworkManager m = NetworkManager.singleton;
				bool managed = m && m.client == c;
				if (t.IsCompletedSuccessfully)
				{
					c.connection.StartReading(c.tcp);
					if (managed) m.OnClientConnect(c.connection);
					continue;
				}
				c.connection.error = t.Exception?.InnerException?.Message ?? "connect failed";
				c.tcp.Close();
				allClients.Remove(c);
				if (managed) m.OnClientDisconnect(c.connection);
			}
		}

		// The server's spawns, destroys and client RPCs. A host's own client finds the server's object already spawned.
		internal static bool HandleEngineMessage(NetworkMessage m)
		{
			NetworkReader r = m.reader;
			NetworkIdentity id;
			switch (m.msgType)
			{
				case MsgType.ObjectSpawn:
					NetworkInstanceId netId = r.ReadNetworkId();
					bool owner = r.ReadPackedUInt32() > 0;
					if (!NetworkIdentity.spawned.TryGetValue(netId.Value, out id) || !id)
					{
						GameObject g = Object.Instantiate(NetworkManager.singleton.playerPrefab);
						id = g.GetComponent<NetworkIdentity>();
						if (!id) id = g.AddComponent<NetworkIdentity>();
						id.netId = netId;
						NetworkIdentity.spawned[netId.Value] = id;
					}
					id.localPlayer = owner;
					id.connectionToServer = m.conn;
					foreach (NetworkBehaviour b in id.GetComponents<NetworkBehaviour>()) { b.OnStartClient(); if (owner) b.OnStartLocalPlayer(); }
					return true;
				case MsgType.ObjectDestroy:
					if (NetworkIdentity.spawned.Remove(r.ReadNetworkId().Value, out id) && id) Object.Destroy(id.gameObject);
					return true;
				case MsgType.Rpc:
					NetworkInstanceId target = r.ReadNetworkId();
					if (NetworkIdentity.spawned.TryGetValue(target.Value, out id) && id) NetworkBehaviour.InvokeFromReader(id, "Rpc", r);
					else Debug.LogWarning("Did not find target for RPC message for " + target);
					return true;
				default:
					return false;
			}
		}
	}
}
