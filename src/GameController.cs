/*
 * Keeps the static list of the local player's pieces, turns joystick or mouse input into the
 * shared target point `mousePosition`, and frames the main camera around all pieces. `Update`
 * reads `joysticDelta`, which is written from outside and cleared here after each use, and
 * measures the target from the largest piece. `LateUpdate` then rebuilds the bounding `rect`,
 * total size, score label and camera zoom. The `sizeAll` computed there is read by the next
 * frame's `Update`. `Delenie` and `CreateMass` forward a button action to every piece's
 * `PlayerController`.
 */
using MyExtensions;
using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	public int sizeOfPlayers;
	public GameObject board;

	/// <summary>
	/// Local pieces only: `AddPlayer` and `RemovePlayer` maintain it, and `numPlayers`,
	/// `IsMinePlayer`, `GetMostPlayer` and `RefreshCamera` read it.
	/// </summary>
	static List<Player> colliders = new List<Player> ();

	public static int numPlayers {
		get {return colliders.Count;}
	}

	public static Vector2 mousePosition = Vector2.zero;
	public static Vector2 joysticDelta = Vector2.zero;
	public static float speedCoef = 1f;
	public static Vector2 lastDir = Vector2.zero;
	public static Rect rect = new Rect();

	void Start(){
		board.transform.localScale = new Vector3(Parameters.inst.sizeBoard * 2,Parameters.inst.sizeBoard * 2,1f);
	}

	public static void AddPlayer(Player pl){
		colliders.Add (pl);

		// The first piece added seeds the target, so movement starts from that piece rather than
		// from the origin.
		if (colliders.Count == 1) {
			mousePosition = pl.transform.position;
		}
	}

	public static void RemovePlayer(Player pl){
		colliders.Remove (pl);
	}

	public void Delenie(){
		Debug.Log ("Delenie");
		for(int i=0, max = colliders.Count; i<max; i++){
			colliders [i].GetComponent<PlayerController> ().ButtonW ();
		}
	}

	public void CreateMass(){
		Debug.Log ("CreateMass");
		for(int i=0, max = colliders.Count; i<max; i++){
			colliders [i].GetComponent<PlayerController> ().ButtonSpace ();
		}
	}


	/// <summary>
	/// Linear scan for the largest `size`; on ties the earlier piece wins, and an empty list gives
	/// null, which `GetMassCenter` turns into the origin.
	/// </summary>
	Player GetMostPlayer(){

		if (colliders.Count > 0) {
			Player mostPl = colliders [0];

			for(int i=1, max = colliders.Count; i<max; i++){
				if (colliders [i].size > mostPl.size) {
					mostPl = colliders [i];
				}
			}

			return mostPl;
		}

		return null;
	}

	public int lastScore;
	Vector2 GetMassCenter(){
		Player mostPl = GetMostPlayer ();

		if (mostPl != null) {
			return mostPl.transform.position;
		}

		return Vector2.zero;
	}

	float sizeAll;

	void Update(){
		Vector2 centerMass = GetMassCenter ();

		if (joysticDelta != Vector2.zero) {
			float dist = 0;

			// Stick magnitude 0.5 with `sizeAll` 4 gives `dist` 2, so the target sits 2 units from
			// the largest piece in the stick direction; magnitude 0.1 resets `speedCoef` to 1 and
			// leaves `dist` 0, so the target is the piece itself.
			speedCoef = joysticDelta.magnitude;

			if (speedCoef > 0.2f) {
				dist = sizeAll * speedCoef;
			}else{
				speedCoef = 1;
			}

			mousePosition = centerMass + joysticDelta.normalized * dist;
			joysticDelta = Vector2.zero;

			isJousticPres = true;

			lastDir = (mousePosition - centerMass).normalized;

		} else {
			// On the first frame after the stick goes idle, the target snaps back to the largest
			// piece, so the pieces stop rather than chasing the last stick offset.
			if (isJousticPres) {
				isJousticPres = false;
				mousePosition = centerMass;
			}

			if (isPress) {
				speedCoef = 1;

				Vector3 mousePos = Input.mousePosition;
				// `ScreenToWorldPoint` needs a depth in front of the camera to produce a world
				// point.
				mousePos.z = 10;

				mousePosition = Camera.main.ScreenToWorldPoint(mousePos);

				lastDir = (mousePosition - centerMass).normalized;
			}
		}
	}
	bool isJousticPres;


	bool isPress;
	public void OnPress(){
		isPress = true;
	}

	public void OnRelease(){
		isPress = false;
	}


	void LateUpdate () {
		RefreshCamera ();
	}

	public static bool IsMinePlayer(Player pl){
		for (int i = 0, max = colliders.Count; i < max; i++) {
			if (colliders [i] == pl) {
				return true;
			}
		}

		return false;
	}

	int lastsize;

	void RefreshCamera () {
		if (colliders.Count == 0) {
			return;
		}

		Player firstPlayer = colliders [0];
		Vector2 pos = firstPlayer.transform.position;

		float halfScale = firstPlayer.scale * 0.5f;
		rect = new Rect (pos.x - halfScale, pos.y - halfScale, halfScale * 2, halfScale * 2);

		sizeOfPlayers = firstPlayer.size;

		for(int i=1, count = colliders.Count; i<count; i++){
			Player pl = colliders[i];
			halfScale = pl.scale * 0.5f;
			pos = pl.transform.position;
			rect.xMin = Mathf.Min(pos.x - halfScale, rect.xMin);
			rect.xMax = Mathf.Max(pos.x + halfScale, rect.xMax);
			rect.yMin = Mathf.Min(pos.y - halfScale, rect.yMin);
			rect.yMax = Mathf.Max(pos.y + halfScale, rect.yMax);

			sizeOfPlayers += pl.size;
		}

		// The score label is rewritten only when the total changes.
		if (lastsize != sizeOfPlayers) {
			lastsize = sizeOfPlayers;
			UINewsTicker.inst.labelScore.text = lastsize.ToString();
		}

		// The network score is pushed only after a change of more than 50: from `lastScore` 100, a
		// total of 151 is sent but 150 is not.
		if (Mathf.Abs(sizeOfPlayers - lastScore) > 50) {
			lastScore = sizeOfPlayers;
			PhotonNetwork.player.SetScore (sizeOfPlayers);
		}

		sizeAll = Mathf.Max (rect.size.x, rect.size.y);

		float min = Parameters.inst.cameraSizeMin;
		float max = Parameters.inst.cameraSizeMax;

		if (Screen.width < Screen.height) {
			min += Parameters.inst.cameraPortrait;
			max += Parameters.inst.cameraPortrait;
		}

		// `Mathf.Lerp` clamps the ratio to 0..1, so a spread of half of `playerScaleMax` gives the
		// midpoint between min and max. Portrait screens shift both bounds up.
		Camera.main.orthographicSize = Mathf.Lerp (min, max, sizeAll / Parameters.inst.playerScaleMax);

		Vector3 pos3 = rect.center;
		pos3.z = Camera.main.transform.position.z;
		Camera.main.transform.position = pos3;
	}

}
