// Stand-in for UNET's NetworkManager: starts the server and/or this process's client and raises the callbacks that
// scripts override; a ready client gets a clone of playerPrefab as its player object, spawned on every client.
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public GameObject playerPrefab;
		public bool autoCreatePlayer = true;
		public bool customConfig;
		public int maxConnections = 4;
		public uint matchSize = 4;
		public ConnectionConfig connectionConfig = new ConnectionConfig();
		public NetworkMatch matchMaker;
		public NetworkClient client;

		public bool StartServer()
		{
			singleton = this;
			if (!NetworkServer.Listen(networkPort)) { Debug.LogError("StartServer listen failed."); return false; }
			NetworkServer.manager = this;
			return true;
		}

		public NetworkClient StartHost()
		{
			if (!StartServer()) return null;
			OnStartHost();
			client = new NetworkClient();
			client.ConnectLocalServer();
			OnClientConnect(client.connection);
			return client;
		}

		public NetworkClient StartClient()
		{
			singleton = this;
			client = new NetworkClient();
			client.Connect(networkAddress, networkPort);
			return client;
		}

		public void StopHost()
		{
			OnStopHost();
			StopClient();
			StopServer();
		}

		public void StopServer() { if (NetworkServer.active) NetworkServer.Shutdown(); }

		public void StopClient()
		{
			NetworkClient c = client;
			client = null;
			c?.Disconnect();
			if (!NetworkServer.active) NetworkIdentity.DestroyAllClientObjects();
		}

		public void StartMatchMaker() { if (!matchMaker) matchMaker = gameObject.AddComponent<NetworkMatch>(); }

		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) => NetworkServer.DestroyPlayersForConnection(conn);
		public virtual void OnServerReady(NetworkConnection conn) => NetworkServer.SetClientReady(conn);

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (!playerPrefab) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager."); return; }
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab), playerControllerId);
		}

		// The client tells the server that it is ready and asks for its player object.
		public virtual void OnClientConnect(NetworkConnection conn)
		{
			conn.isReady = true;
			conn.SendBytes(MsgType.Ready, new byte[0]);
			if (!autoCreatePlayer) return;
			var w = new NetworkWriter();
			w.Write((ushort)0);
			conn.SendBytes(MsgType.AddPlayer, w.ToArray());
		}

		// Also the end of a connection that failed or was refused.
		public virtual void OnClientDisconnect(NetworkConnection conn)
		{
			StopClient();
			if (conn.error != "") Debug.LogError("ClientDisconnected due to error: " + conn.error);
		}
		public virtual void OnStartHost() { }
		public virtual void OnStopHost() { }
		public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) { }
	}
}
