// Stand-in for the Photon server, in process: rooms, remote players and what they send and receive. For the example and tests; not PUN's API.
using UnityEngine;

public static class PhotonServer {
	internal static List<Room> rooms = new List<Room> ();

	/// <summary>The last state that reached the server from each own view, by viewID.</summary>
	public static Dictionary<int, object[]> sent = new Dictionary<int, object[]> ();

	/// <summary>Forgets every room; the client starts unconnected.</summary>
	public static void Reset () {
		rooms.Clear ();
		sent.Clear ();
		PhotonNetwork.Reset ();
	}

	/// <summary>A remote player joins the room, made when missing; OnPhotonPlayerConnected follows here when this client is in it.</summary>
	public static PhotonPlayer Join (string roomName, string playerName) {
		Room room = rooms.Find (r => r.name == roomName);
		if (room == null) rooms.Add (room = new Room (roomName));
		PhotonPlayer player = new PhotonPlayer (playerName);
		room.players.Add (player);
		if (room == PhotonNetwork.room) PhotonNetwork.Later (() => PhotonNetwork.Callback ("OnPhotonPlayerConnected", player));
		return player;
	}

	/// <summary>A remote player instantiates a prefab here.</summary>
	public static GameObject Instantiate (PhotonPlayer owner, string prefabName, Vector3 position) {
		return PhotonNetwork.Spawn (prefabName, position, Quaternion.identity, 0, owner);
	}

	/// <summary>A remote view's state arrives at the next dispatch, read only where the view's group is 0 or enabled for receiving.</summary>
	public static void Send (PhotonView view, params object[] data) {
		PhotonNetwork.Later (() => {
			if (view != null && (view.group == 0 || PhotonNetwork.receiving.Contains (view.group)))
				Engine.Send (view.gameObject, "OnPhotonSerializeView", new PhotonStream { data = data.ToList () }, new PhotonMessageInfo { sender = view.owner });
		});
	}

	/// <summary>The calls that reached a remote player.</summary>
	public static List<(string method, object[] parameters)> Received (PhotonPlayer player) { return player.received; }
}
