// Stand-in for Unity's legacy networking: in-process on this machine only. A server and the clients that connect to it in the same run share one scene, so their messages and [RPC] calls reach that scene's scripts; no socket is opened.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum NetworkPeerType { Disconnected, Server }

	public enum RPCMode { Others = 1 }

	public enum NetworkConnectionError { NoError = 0, AlreadyConnectedToAnotherServer = -1, ConnectionFailed = 15, TooManyConnectedPlayers = 18 }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	/// <summary>A peer of the session; index 0 is the server.</summary>
	public struct NetworkPlayer {
		readonly int index;

		internal NetworkPlayer(int index) {
			this.index = index;
		}

		public string guid {
			get { return index.ToString(); }
		}

		public override string ToString() {
			return index.ToString();
		}
	}

	/// <summary>Names one NetworkView across peers (only its owner is kept here).</summary>
	public struct NetworkViewID {
		internal NetworkViewID(NetworkPlayer owner) {
			this.owner = owner;
		}

		public NetworkPlayer owner { get; }
	}

	public class HostData {
		public string[] ip;
		public int port;
	}

	public static class Network {
		static int port, maxConnections;
		static readonly List<NetworkPlayer> connections = new List<NetworkPlayer>();

		public static NetworkPeerType peerType { get; private set; }

		/// <summary>Starts the in-process server and sends OnServerInitialized to the scene's scripts.</summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			peerType = NetworkPeerType.Server;
			port = listenPort;
			maxConnections = connections;
			Message("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		/// <summary>Only this machine is reachable, so no address is public.</summary>
		public static bool HavePublicAddress() {
			return false;
		}

		/// <summary>Any address means this machine: joins the server running in this process on that port, sending OnPlayerConnected(player) and OnConnectedToServer, else OnFailedToConnect.</summary>
		public static NetworkConnectionError Connect(string IP, int remotePort) {
			NetworkConnectionError error = NetworkConnectionError.NoError;
			if (peerType != NetworkPeerType.Server || remotePort != port) error = NetworkConnectionError.ConnectionFailed;
			else if (connections.Count >= maxConnections) error = NetworkConnectionError.TooManyConnectedPlayers;
			if (error != NetworkConnectionError.NoError) {
				Message("OnFailedToConnect", error);
				return error;
			}
			NetworkPlayer p = new NetworkPlayer(connections.Count + 1);
			connections.Add(p);
			Message("OnPlayerConnected", p);
			Message("OnConnectedToServer", null);
			return error;
		}

		public static NetworkConnectionError Connect(HostData hostData) {
			return Connect(hostData.ip[0], hostData.port);
		}

		/// <summary>A new view id owned by this process, the server.</summary>
		public static NetworkViewID AllocateViewID() {
			return new NetworkViewID(new NetworkPlayer(0));
		}

		/// <summary>Whether an RPC sent with mode reaches anyone: the scene is shared, so it runs here once.</summary>
		internal static bool Reaches(RPCMode mode) {
			return mode != RPCMode.Others || connections.Count > 0;
		}

		/// <summary>Sends a network message to every scripted object in the scene.</summary>
		static void Message(string name, object arg) {
			HashSet<GameObject> seen = new HashSet<GameObject>();
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (seen.Add(b.gameObject)) b.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class NetworkView : Behaviour {
		public NetworkViewID viewID { get; set; }

		public NetworkPlayer owner {
			get { return viewID.owner; }
		}

		/// <summary>Calls the [RPC] method name on this object's scripts when the mode reaches a peer.</summary>
		public void RPC(string name, RPCMode mode, params object[] args) {
			if (Network.peerType == NetworkPeerType.Disconnected) {
				Debug.LogError("Can't send RPC function since no connection was started");
				return;
			}
			if (!Network.Reaches(mode)) return;
			bool found = false;
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
				MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null || !m.IsDefined(typeof(RPCAttribute), true)) continue;
				found = true;
				m.Invoke(b, args);
			}
			if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
		}
	}
}
