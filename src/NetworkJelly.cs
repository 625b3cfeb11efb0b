/*
 * Syncs one networked piece's size and position, smooths remote copies toward the last received
 * position, and moves local pieces between interest groups. `OnPhotonSerializeView` resets
 * `syncTime` on every message. `Update` hides a remote non-virus piece once more than a second
 * passes without one, and shows it again when data returns.
 */
using UnityEngine;

public class NetworkJelly : Photon.MonoBehaviour {
	Player player;
	int correctSize;
	float syncTime = 10;
	Vector3 oldPos = Vector3.zero;
	Vector3 vel = Vector3.zero;

	int groupCount;

	public bool isVirus;

	int[] oldGroups = new int[0];

	void Start () {
		groupCount = Parameters.inst.gridCols * Parameters.inst.gridRows;
		player = gameObject.GetComponent<Player> ();
	}
		
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		syncTime = 0f;

		if (player == null) {
			return;
		}

		if (stream.isWriting){
			stream.SendNext (player.size);
			Vector2 pos = transform.position;
			stream.SendNext (pos);
		}else{
			correctSize = (int)stream.ReceiveNext();
			oldPos = (Vector2)stream.ReceiveNext();
		}

	}


	void Update () {
		syncTime += Time.deltaTime;

		if (!photonView.isMine && oldPos != Vector3.zero) {
			// Hidden copies are parked at the origin, so a copy there jumps straight to the
			// received position instead of sliding across the map. At 60 fps, `Lerp` then covers
			// about 12% of the remaining gap per frame.
			if (transform.position == Vector3.zero) {
				transform.position = oldPos;
			} else {
				transform.position = Vector3.Lerp(transform.position, oldPos, Time.deltaTime * 7) ;
			}
		}

		if (photonView.isMine && !isVirus) {

			float scale = player.scale;

			Rect rect = new Rect (0, 0, scale, scale);
			rect.center = transform.position;

			int[] newGroups = Parameters.inst.GetGroups (rect);
			Parameters.tempRect = rect;

			// Groups are switched only when the set of groups the piece overlaps changes. Sending
			// is turned off in the old groups before it is turned on in the new ones, and the
			// view's own group follows the piece's centre.
			if (!Parameters.CompareArrays(oldGroups, newGroups)) {
				foreach(var oldG in oldGroups){
					PhotonNetwork.SetSendingEnabled (oldG, false);
				}

				foreach(var newG in newGroups){
					PhotonNetwork.SetSendingEnabled (newG, true);
				}

				oldGroups = newGroups;
				photonView.group = Parameters.inst.GetGroup(transform.position);
			}
		}


		name = photonView.viewID + " group: " + photonView.group;

		if (!photonView.isMine) {
			// After a second with no update, the remote piece is disabled and its first child
			// hidden.
			if (syncTime > 1 && !isVirus) {
				transform.position = Vector3.zero;
				GetComponent<Player> ().enabled = false;
				GetComponent<Collider2D> ().enabled = false;
				transform.GetChild (0).gameObject.SetActive (false);
			} else {
				Player metaP = GetComponent<Player> ();

				if (metaP != null && !metaP.enabled) {
					GetComponent<Player> ().enabled = true;
					GetComponent<Collider2D> ().enabled = true;
					transform.GetChild (0).gameObject.SetActive (true);
					transform.position = oldPos;
				}
			}

			player.size = correctSize;
		}
	}
}
