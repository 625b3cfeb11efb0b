/*
 * Clamps the player's position to the square board after each frame's movement, keeping half its
 * scale inside sizeBoard.
 */
using UnityEngine;

public class BoardLimited : MonoBehaviour {
	Player player;
	void Start(){
		player = GetComponent<Player>();
	}
	void LateUpdate () {
		float size = Parameters.inst.sizeBoard - player.scale * .5f;
		Vector2 pos = transform.position;
		pos.x = Mathf.Clamp (pos.x, -size, size);
		pos.y = Mathf.Clamp (pos.y, -size, size);
		transform.position = pos;
	}
}
