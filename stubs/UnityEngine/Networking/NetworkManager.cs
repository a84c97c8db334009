// Stand-in for UNET's NetworkManager: starts the server and/or this process's client and raises the callbacks that
// scripts override; a ready client gets a clone of playerPrefab as its player object.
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
			return ConnectClient("localhost");
		}

		public NetworkClient StartClient()
		{
			singleton = this;
			return ConnectClient(networkAddress);
		}

		NetworkClient ConnectClient(string address)
		{
			client = new NetworkClient();
			client.Connect(address, networkPort);
			if (client.isConnected) OnClientConnect(client.connection);
			else OnClientDisconnect(client.connection);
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
		}

		public void StartMatchMaker() { if (!matchMaker) matchMaker = gameObject.AddComponent<NetworkMatch>(); }

		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) => NetworkServer.DestroyPlayersForConnection(conn);
		public virtual void OnServerReady(NetworkConnection conn) => conn.isReady = true;

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (!playerPrefab) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager."); return; }
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab), playerControllerId);
		}

		// The client marks itself ready and asks for its player, which the server handles at once.
		public virtual void OnClientConnect(NetworkConnection conn)
		{
			conn.isReady = true;
			NetworkManager s = NetworkServer.manager;
			if (conn.peer == null || !s) return;
			s.OnServerReady(conn.peer);
			if (autoCreatePlayer) s.OnServerAddPlayer(conn.peer, 0);
		}

		public virtual void OnClientDisconnect(NetworkConnection conn) => StopClient();
		public virtual void OnStartHost() { }
		public virtual void OnStopHost() { }
		public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) { }
	}
}
