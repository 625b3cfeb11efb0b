/*
 * Loads the scene, names the local player and advances game time in 1/30 s frames. It then makes
 * the calls that a user's clicks and mouse would make, in order. After each action it steps at
 * least one frame so the change is processed, and then Show prints the resulting state.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads the scene, runs frames in fixed steps of game time and plays a short session as
/// a user would, printing what the screen shows.
/// </summary>
public static class Program {
	const float frame = 1 / 30f;

	public static void Main(){
		Scene.Load ();
		PhotonNetwork.player.name = "You";
		Engine.Step (frame);
		Show ("The game starts");

		// Waits at most 300 frames, 10 s of game time, for the start dialog to open; if it never
		// opens, Show still reports the state reached.
		for (int i = 0; i < 300 && !UIController.inst.startDialog.isActiveAndEnabled; i++) {
			Engine.Step (frame);
		}
		Show ("In the room, the start dialog is open");

		UIController.inst.startDialog.Play ();
		Engine.Step (frame);
		Show ("Play is clicked");

		Scene.gameController.OnPress ();
		foreach (Vector2 point in new[] { new Vector2 (0.9f, 0.5f), new Vector2 (0.5f, 0.9f), new Vector2 (0.1f, 0.5f), new Vector2 (0.5f, 0.1f) }) {
			// Points are fractions of the screen: (0.9, 0.5) on 1280×720 gives (1152, 360).
			Input.mousePosition = new Vector3 (Screen.width * point.x, Screen.height * point.y);
			// 1.5 s at 1/30 s rounds to 45 frames.
			Engine.Run (1.5f, frame);
			Show (string.Format ("The mouse is held at ({0:F0}, {1:F0}) of the screen", Input.mousePosition.x, Input.mousePosition.y));
		}
		Scene.gameController.OnRelease ();
		Engine.Run (2, frame);
		Show ("The mouse is released; the cell reaches the point");

		Scene.gameController.Delenie ();
		Engine.Step (frame);
		Show ("The split button is pressed");

		Scene.gameController.CreateMass ();
		Engine.Step (frame);
		Show ("The eject button is pressed");

		Engine.Run (3, frame);
		Show ("Three seconds later");

		// Passes false as the focus argument to every active object.
		Engine.SendAll ("OnApplicationFocus", false);
		Engine.Run (0.1f, frame);
		Show ("The game loses focus");
	}

	static void Show(string step){
		Console.WriteLine ("== {0} (t = {1:F1} s)", step, Time.time);
		Console.WriteLine ("   load panel: {0}; start dialog: {1}", Ngui.inst.LoadPanel.Visible ? "\"" + Ngui.inst.LoadPanel.LoadText + "\"" : "hidden",
			UIController.inst.startDialog.isActiveAndEnabled ? "open" : "closed");
		Console.WriteLine ("   food shown: {0}; viruses: {1}; own cells: {2}, total size {3}; score label: \"{4}\"; camera size: {5:F2}",
			GameObject.FindGameObjectsWithTag ("Food").Length, GameObject.FindGameObjectsWithTag ("Virus").Length, GameController.numPlayers,
			Scene.gameController.sizeOfPlayers, UINewsTicker.inst.labelScore.text, Camera.main.orthographicSize);
		Console.WriteLine ("   leaderboard: {0}", string.Join (", ", Ngui.inst.ScorePanel.Collection.Where (row => row.VisibleBack).Select (row => row.Name)));
	}
}
