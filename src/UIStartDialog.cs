using UnityEngine;

public class UIStartDialog : MonoBehaviour {
	public void OpenUI(){
		gameObject.SetActive (true);
	}

	public void CloseUI(){
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The start button: spawns the player's cell and closes the dialog.
	/// </summary>
	public void Play(){
		PhotonController.inst.SpawnPlayers ();
		CloseUI ();
	}
}
