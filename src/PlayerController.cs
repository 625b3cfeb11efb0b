using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On the local player's cells only: moves to GameController.mousePosition, eats what is small enough, splits
/// (ButtonW), ejects mass (ButtonSpace) and decays. Values come from Parameters.inst.
/// </summary>
public class PlayerController : MonoBehaviour {
	Player player;
	float timeMerge;
	float timeReduce;
	List<Player> eaten = new List<Player> ();

	void Awake(){
		player = GetComponent<Player> ();
		GameController.AddPlayer (player);
	}

	void OnDestroy(){
		GameController.RemovePlayer (player);
	}

	void Update(){
		Parameters p = Parameters.inst;
		Vector2 pos = transform.position;
		Vector2 toTarget = GameController.mousePosition - pos;
		float step = Mathf.Lerp (p.playerSpeedMax, p.playerSpeedMin, player.scale / p.playerScaleMax) * GameController.speedCoef * Time.deltaTime;
		pos = toTarget.magnitude > step ? pos + toTarget.normalized * step : GameController.mousePosition;
		transform.position = pos;

		eaten.RemoveAll (e => e == null);

		foreach (Collider2D c in Physics2D.OverlapCircleAll (pos, player.scale / 2)) {
			Player other = c.GetComponent<Player> ();

			if (other == null || other == player || eaten.Contains (other)) {
				continue;
			}

			if (GameController.IsMinePlayer (other)) {
				// Own cells merge once the merge time of both has passed: the larger takes the smaller.
				if (Time.time < timeMerge || Time.time < other.GetComponent<PlayerController> ().timeMerge || other.size > player.size) {
					continue;
				}
			} else if (other.size >= player.size * p.absorptionCoef) {
				continue;
			}

			eaten.Add (other);
			player.size += other.size;

			if (other.tag == "Food") {
				Vector2 foodPos = other.transform.position;
				PhotonController.inst.photonView.RPC ("DeleteFood", PhotonTargets.AllViaServer, foodPos.x, foodPos.y, other.foodIndex);
			} else {
				PhotonNetwork.Destroy (other.gameObject);
			}
		}

		if (player.size > p.reduceMinSize) {
			timeReduce += Time.deltaTime;

			if (timeReduce >= p.GetTimeReduce (player.size)) {
				timeReduce = 0;
				player.size--;
			}
		} else {
			timeReduce = 0;
		}
	}

	/// <summary>
	/// Splits half the size into a new cell ahead, when the size and playerMaxParts allow.
	/// </summary>
	public void ButtonW(){
		Parameters p = Parameters.inst;

		if (player.size < p.playerMinSizeDivision || GameController.numPlayers >= p.playerMaxParts) {
			return;
		}

		int half = player.size / 2;
		player.size -= half;

		GameObject go = PhotonController.inst.CreatePartOfPlayer ((Vector2)transform.position + GameController.lastDir * player.scale);
		go.GetComponent<Player> ().size = half;

		PlayerController part = go.AddComponent<PlayerController> ();
		part.timeMerge = timeMerge = Time.time + p.GetTimeMerge (player.size);
	}

	/// <summary>
	/// Sheds playerSizeShare as a new cell ahead, clear of this one.
	/// </summary>
	public void ButtonSpace(){
		Parameters p = Parameters.inst;

		if (player.size < p.playerMinSizeShare) {
			return;
		}

		player.size -= p.playerSizeShare;
		float distance = player.scale + p.GetScaleBySize (p.playerSizeShare);

		GameObject go = PhotonController.inst.CreatePartOfPlayer ((Vector2)transform.position + GameController.lastDir * distance);
		go.GetComponent<Player> ().size = p.playerSizeShare;
	}
}
