using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test loads the scene anew, as the game starts it, and runs frames through the engine stand-in.
/// </summary>
public abstract class SceneTest {
	protected const float frame = 1 / 30f;

	protected SceneTest(){
		Scene.Load ();
		GameController.speedCoef = 1;
		GameController.lastDir = Vector2.zero;
		Screen.width = 1280;
		Screen.height = 720;
	}

	protected static void Run(float seconds){
		Engine.Run (seconds, frame);
	}

	protected static void JoinRoom(){
		for (int i = 0; i < 300 && PhotonNetwork.room == null; i++) {
			Engine.Step (frame);
		}
	}

	/// <summary>
	/// Joins a room with no food or virus, clicks Play and puts the cell at (x, y), where it stays.
	/// </summary>
	protected static Player Spawn(float x = -5, float y = -5){
		Parameters.inst.foodStartCount = 0;
		Parameters.inst.foodSpawnDelay = 1000;
		Parameters.inst.virusStartCount = 0;
		JoinRoom ();
		UIController.inst.startDialog.Play ();
		Player cell = PhotonController.inst.players [0].GetComponent<Player> ();
		cell.transform.position = GameController.mousePosition = new Vector2 (x, y);
		Engine.Step (frame);
		return cell;
	}

	protected static GameObject[] Tagged(string tag){
		return GameObject.FindGameObjectsWithTag (tag);
	}
}
