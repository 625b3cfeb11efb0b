// Stand-in for Photon's client (PUN): views, players, rooms and the data they carry.
using System.Reflection;
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView> (); } }
	}
}

public class PhotonView : UnityEngine.MonoBehaviour {
	public int viewID;
	public int group;
	public PhotonPlayer owner;

	/// <summary>The owner's objects, and scene objects on the master client.</summary>
	public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; } }

	/// <summary>Runs the [RPC] method here at the next dispatch.</summary>
	public void RPC (string methodName, PhotonTargets target, params object[] parameters) {
		PhotonNetwork.Later (() => Run (methodName, parameters));
	}

	/// <summary>Runs here when the player is local; else the server keeps the call in that player's received calls.</summary>
	public void RPC (string methodName, PhotonPlayer targetPlayer, params object[] parameters) {
		if (targetPlayer == PhotonNetwork.player) PhotonNetwork.Later (() => Run (methodName, parameters));
		else targetPlayer.received.Add ((methodName, parameters));
	}

	void Run (string methodName, object[] parameters) {
		if (this == null) return;
		foreach (Component c in gameObject.components.ToArray ()) {
			MethodInfo m = Engine.Find (c.GetType (), methodName, parameters.Length);
			if (m != null && m.IsDefined (typeof (RPCAttribute))) m.Invoke (c, BindingFlags.DoNotWrapExceptions, null, parameters, null);
		}
	}
}

public class PhotonStream {
	public bool isWriting;
	internal List<object> data = new List<object> ();
	int read;

	public void SendNext (object obj) { data.Add (obj); }
	public object ReceiveNext () { return data[read++]; }
}

public class PhotonMessageInfo {
	public PhotonPlayer sender;
}

public class PhotonPlayer {
	static int lastID;
	public string name;
	public readonly int ID = ++lastID;
	int score;
	internal List<(string method, object[] parameters)> received = new List<(string, object[])> ();

	public PhotonPlayer (string name) { this.name = name; }
	public void SetScore (int newScore) { score = newScore; }
	public int GetScore () { return score; }
	public override string ToString () { return "#" + ID + " " + name; }
}

public class RoomInfo {
	public readonly string name;
	internal List<PhotonPlayer> players = new List<PhotonPlayer> ();
	public RoomInfo (string name) { this.name = name; }
	public int playerCount { get { return players.Count; } }
}

public class Room : RoomInfo {
	public Room (string name) : base (name) { }
}
