// Stand-in for Photon's client (PUN): the calls that the game makes, answered by the in-process server of PhotonServer.
using UnityEngine;
using Object = UnityEngine.Object;

public enum PeerState { PeerCreated, Connecting, JoinedLobby, Joined, Disconnected }

/// <summary>
/// Only AllViaServer exists in this stub, while PUN also offers targets such as All, Others and
/// MasterClient.
/// </summary>
public enum PhotonTargets { AllViaServer }

public class NetworkingPeer {
	/// <summary>
	/// A fixed text here; in PUN this holds the address of the server the client is connected to.
	/// </summary>
	public string ServerAddress = "in-process";
}

/// <summary>Answers come a frame later, as over a network: the handler object processes them once a frame and sends each callback to every live object by name.</summary>
public static class PhotonNetwork {
	public static PeerState connectionStateDetailed { get; private set; }
	public static bool connected { get { return connectionStateDetailed == PeerState.JoinedLobby || connectionStateDetailed == PeerState.Joined; } }
	public static Room room { get; private set; }
	public static string gameVersion { get; private set; }
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer ("");
	public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray (); } }
	public static bool isMasterClient { get { return room != null && room.players[0] == player; } }
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static NetworkingPeer networkingPeer = new NetworkingPeer ();

	internal static List<Action> pending = new List<Action> ();
	internal static List<GameObject> instantiated = new List<GameObject> ();
	internal static HashSet<int> sending = new HashSet<int> (), receiving = new HashSet<int> ();
	static PhotonHandler handler;
	static int lastViewID = 1000;

	internal static void Reset () {
		connectionStateDetailed = PeerState.PeerCreated;
		room = null;
		player = new PhotonPlayer ("");
		pending.Clear ();
		instantiated.Clear ();
		sending.Clear ();
		receiving.Clear ();
		lastViewID = 1000;
	}

	internal static void Later (Action answer) {
		if (handler == null) handler = new GameObject ("PhotonMono").AddComponent<PhotonHandler> ();
		pending.Add (answer);
	}

	internal static void Callback (string name, params object[] args) { Engine.SendAll (name, args); }

	public static bool ConnectUsingSettings (string gameVersion) {
		if (connectionStateDetailed != PeerState.PeerCreated && connectionStateDetailed != PeerState.Disconnected) return false;
		connectionStateDetailed = PeerState.Connecting;
		PhotonNetwork.gameVersion = gameVersion;
		Later (() => {
			connectionStateDetailed = PeerState.JoinedLobby;
			Callback ("OnJoinedLobby");
			Callback ("OnReceivedRoomListUpdate");
		});
		return true;
	}

	public static RoomInfo[] GetRoomList () { return PhotonServer.rooms.ToArray (); }

	/// <summary>
	/// Returns true even when not connected, whereas PUN's JoinRoom returns false when the client
	/// is not ready to join.
	/// </summary>
	public static bool JoinRoom (string roomName) {
		Later (() => {
			Room r = PhotonServer.rooms.Find (x => x.name == roomName);
			if (r == null) Callback ("OnPhotonJoinRoomFailed");
			else Enter (r);
		});
		return true;
	}

	public static bool CreateRoom (string roomName) {
		Later (() => {
			if (PhotonServer.rooms.Exists (x => x.name == roomName)) {
				Callback ("OnPhotonCreateRoomFailed");
				return;
			}
			Room r = new Room (roomName);
			PhotonServer.rooms.Add (r);
			Enter (r);
		});
		return true;
	}

	static void Enter (Room r) {
		r.players.Add (player);
		room = r;
		connectionStateDetailed = PeerState.Joined;
		if (r.players.Count == 1) Callback ("OnCreatedRoom");
		Callback ("OnJoinedRoom");
	}

	/// <summary>Leaves the room and destroys here the objects that were instantiated over the network.</summary>
	public static void Disconnect () {
		Later (() => {
			room?.players.Remove (player);
			if (room?.playerCount == 0) PhotonServer.rooms.Remove (room);
			room = null;
			instantiated.ForEach (Object.Destroy);
			instantiated.Clear ();
			connectionStateDetailed = PeerState.Disconnected;
			Callback ("OnDisconnectedFromPhoton");
		});
	}

	public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, int group) {
		return Spawn (prefabName, position, rotation, group, player);
	}

	/// <summary>A scene object has no owner and is the master client's.</summary>
	public static GameObject InstantiateSceneObject (string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) {
		return Spawn (prefabName, position, rotation, group, null);
	}

	internal static GameObject Spawn (string prefabName, Vector3 position, Quaternion rotation, int group, PhotonPlayer owner) {
		if (room == null) return null;
		GameObject go = (GameObject)Object.Instantiate (Resources.Load (prefabName), position, rotation);
		PhotonView view = go.GetComponent<PhotonView> ();
		// View IDs come from one shared counter here, while PUN builds each ID from the owner's
		// player ID times 1000 plus a per-player number.
		view.viewID = ++lastViewID;
		view.owner = owner;
		view.group = group;
		instantiated.Add (go);
		go.SendMessage ("OnPhotonInstantiate", new PhotonMessageInfo { sender = owner });
		return go;
	}

	/// <summary>
	/// There is no ownership check here; PUN refuses unless this client owns the object or is the
	/// master client.
	/// </summary>
	public static void Destroy (GameObject targetGo) {
		instantiated.Remove (targetGo);
		Object.Destroy (targetGo);
	}

	public static void SetSendingEnabled (int group, bool enabled) { Toggle (sending, group, enabled); }

	public static void SetReceivingEnabled (int group, bool enabled) { Toggle (receiving, group, enabled); }

	static void Toggle (HashSet<int> groups, int group, bool enabled) {
		if (enabled) groups.Add (group);
		else groups.Remove (group);
	}

	/// <summary>Own views write their state sendRateOnSerialize times a second; the server keeps what reaches it.</summary>
	internal static void Serialize () {
		instantiated.RemoveAll (g => g == null);
		if (room == null) return;
		foreach (GameObject go in instantiated.ToArray ()) {
			PhotonView view = go.GetComponent<PhotonView> ();
			if (!view.isMine || view.group != 0 && !sending.Contains (view.group)) continue;
			PhotonStream stream = new PhotonStream { isWriting = true };
			Engine.Send (go, "OnPhotonSerializeView", stream, new PhotonMessageInfo { sender = player });
			PhotonServer.sent[view.viewID] = stream.data.ToArray ();
		}
	}
}

/// <summary>The object that processes the answers once a frame.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour {
	float elapsed;

	void Update () {
		Action[] answers = PhotonNetwork.pending.ToArray ();
		PhotonNetwork.pending.Clear ();
		foreach (Action answer in answers) answer ();
		elapsed += Time.deltaTime;
		if (elapsed >= 1f / PhotonNetwork.sendRateOnSerialize) {
			elapsed = 0;
			PhotonNetwork.Serialize ();
		}
	}
}
