/*
 * Checks how a player's cell behaves in a freshly loaded scene: the start dialog that spawns it,
 * steering by press and by joystick, speed and board limits by size, eating food and smaller
 * cells, splitting and merging, ejecting mass, slow shrinking, and the camera and score that track
 * it. Each test gets its scene from SceneTest's constructor, mostly places one cell with Spawn,
 * then drives time with Run or single Engine.Step frames and reads the results back from the
 * game's static instances.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CellTests : SceneTest {
	[Fact]
	public void StartDialogOpensInARoomWithNoCellAndPlaySpawnsOne(){
		UIStartDialog dialog = UIController.inst.startDialog;
		JoinRoom ();
		// Right after joining the dialog is still hidden; it shows only once about a second has
		// run.
		Assert.False (dialog.isActiveAndEnabled);
		Run (1.1f);
		Assert.True (dialog.isActiveAndEnabled);
		dialog.Play ();
		Assert.False (dialog.isActiveAndEnabled);
		Player cell = PhotonController.inst.players.Single ().GetComponent<Player> ();
		Assert.Equal (10, cell.size);
		Assert.NotNull (cell.GetComponent<PlayerController> ());
		// While our cell lives the dialog must stay shut, yet OpenStartDialog can still force it
		// open.
		Run (1.1f);
		Assert.False (dialog.isActiveAndEnabled);
		UIController.inst.OpenStartDialog ();
		Assert.True (dialog.isActiveAndEnabled);
	}

	[Fact]
	public void CellMovesToThePressedPointWithoutPassingIt(){
		Player cell = Spawn ();
		// In the stub's ScreenToWorldPoint a point at mid height maps to the camera's own y, which
		// is why the cell must end at y -5.
		Input.mousePosition = new Vector3 (Screen.width / 2 + 36, Screen.height / 2);
		Scene.gameController.OnPress ();
		Run (0.5f);
		Scene.gameController.OnRelease ();
		// Half a second of travel from x -5 lands between -3 and -2; one more second must bring
		// the cell exactly onto the target, not past it.
		Assert.InRange (cell.transform.position.x, -3, -2);
		Run (1);
		Assert.Equal (GameController.mousePosition, (Vector2)cell.transform.position);
		Assert.Equal (-5, cell.transform.position.y, 3);
	}

	[Fact]
	public void CellsSlowAsTheyGrowAndStayOnTheBoard(){
		Player cell = Spawn ();
		cell.size = 3000;
		GameController.mousePosition = new Vector2 (50, -5);
		Run (0.5f);
		// Speed is Lerp(5, 1, scale / 10) units a second: size 3000 has scale 5.25, so 5 - 4 *
		// 0.525 = 2.9, and half a second moves it 1.45 to x -3.55.
		Assert.Equal (-5 + Mathf.Lerp (5, 1, cell.scale / 10) * 0.5f, cell.transform.position.x, 3);
		Run (5);
		// The far target is cut at the board, so the cell stops with its edge at x 10 and its
		// centre at 10 - 5.25 / 2 = 7.375.
		Assert.Equal (10 - cell.scale / 2, cell.transform.position.x, 3);
	}

	[Fact]
	public void JoystickSteersAndStopsTheCellWhenLetGo(){
		Player cell = Spawn ();
		for (int i = 0; i < 15; i++) {
			GameController.joysticDelta = new Vector2 (0, 1);
			Engine.Step (frame);
		}
		Assert.True (cell.transform.position.y > -3.5f);
		// A delta of length 0.1 counts as let go: after this one frame the cell must not move for
		// half a second.
		GameController.joysticDelta = new Vector2 (0, 0.1f);
		Engine.Step (frame);
		Vector3 stopped = cell.transform.position;
		Run (0.5f);
		Assert.Equal (stopped, cell.transform.position);
	}

	[Fact]
	public void CellEatsTouchingFoodOnceAndOnlyCellsSmallEnough(){
		Player cell = Spawn (0, 0);
		PhotonController.inst.photonView.RPC ("CreateFood", PhotonTargets.AllViaServer, new Vector2 (0.3f, 0));
		PhotonPlayer other = PhotonServer.Join (PhotonNetwork.room.name, "Other");
		GameObject small = PhotonServer.Instantiate (other, "PlayerJelly", new Vector3 (5, 5));
		GameObject big = PhotonServer.Instantiate (other, "PlayerJelly", new Vector3 (5, 5));
		// Food 0.3 away touches the size-10 cell, which grows to 11, and the food leaves both the
		// list and the tagged objects.
		Run (0.2f);
		Assert.Equal (11, cell.size);
		Assert.Empty (PhotonController.inst.food);
		Assert.Empty (Tagged ("Food"));
		// Both of the other player's cells are put 0.3 from ours: the 5 is small enough, so 11 + 5
		// = 16 and it is destroyed, while the 15 is not eaten and survives.
		PhotonServer.Send (small.GetComponent<PhotonView> (), 5, new Vector2 (0, 0.3f));
		PhotonServer.Send (big.GetComponent<PhotonView> (), 15, new Vector2 (0, -0.3f));
		Run (0.2f);
		Assert.Equal (16, cell.size);
		Assert.True (small == null);
		Assert.True (big != null);
	}

	[Fact]
	public void SplitHalvesLargeCellsUpToMaxPartsAndPartsMergeBack(){
		Player cell = Spawn ();
		Parameters.inst.timeMergeMin = Parameters.inst.timeMergeMax = 1;
		Parameters.inst.playerMaxParts = 2;
		cell.size = 35;
		// Size 35 is too small to split; at 100 the second split is refused because two parts is
		// the cap, leaving two halves of 50.
		Scene.gameController.Delenie ();
		Assert.Equal (1, GameController.numPlayers);
		cell.size = 100;
		Scene.gameController.Delenie ();
		Scene.gameController.Delenie ();
		Assert.Equal (2, GameController.numPlayers);
		Assert.Equal (50, cell.size);
		// With merge time fixed at 1 s the halves are still apart at 0.9 s and rejoined as one
		// cell of 100 by 1.1 s.
		Run (0.9f);
		Assert.Equal (2, GameController.numPlayers);
		Run (0.2f);
		Assert.Equal (1, GameController.numPlayers);
		Assert.Equal (100, Scene.gameController.sizeOfPlayers);
	}

	[Fact]
	public void EjectShedsMassAheadClearOfTheCell(){
		Player cell = Spawn ();
		cell.size = 31;
		// At 31 nothing is ejected; at 50 a piece of 10 leaves along lastDir and lands right of
		// the cell, beyond their touching distance, at the same y.
		Scene.gameController.CreateMass ();
		Assert.Equal (31, cell.size);
		cell.size = 50;
		GameController.lastDir = new Vector2 (1, 0);
		Scene.gameController.CreateMass ();
		Assert.Equal (40, cell.size);
		Player mass = Physics2D.OverlapCircleAll (cell.transform.position, 3).Select (c => c.GetComponent<Player> ()).Single (p => p.size == 10);
		Assert.Null (mass.GetComponent<PlayerController> ());
		Assert.True (mass.transform.position.x > -5 + (cell.scale + mass.scale) / 2);
		Assert.Equal (-5, mass.transform.position.y);
	}

	[Fact]
	public void CellsOverReduceMinSizeLoseOneEveryReduceTime(){
		Player cell = Spawn ();
		cell.size = 101;
		// Size 101 loses one only after GetTimeReduce(101) seconds; 100 is not over the minimum,
		// so five more seconds change nothing.
		Run (Parameters.inst.GetTimeReduce (101) - 0.1f);
		Assert.Equal (101, cell.size);
		Run (0.2f);
		Assert.Equal (100, cell.size);
		Run (5);
		Assert.Equal (100, cell.size);
	}

	[Fact]
	public void CameraFollowsAndZoomsWithTheCellsAndTheScoreShowsTheirSize(){
		Player cell = Spawn ();
		cell.size = 600;
		Engine.Step (frame);
		Assert.Equal ("600", UINewsTicker.inst.labelScore.text);
		Assert.Equal (600, PhotonNetwork.player.GetScore ());
		Assert.Equal (Mathf.Lerp (5, 20, cell.scale / 10), Camera.main.orthographicSize, 3);
		// The camera sits over the cell, pulled back to z -10.
		Assert.Equal (new Vector3 (-5, -5, -10), Camera.main.transform.position);
		cell.size = 650;
		// A portrait screen raises both ends of the zoom range by 5, from 5 to 20 to 10 to 25.
		Screen.width = 720;
		Screen.height = 1280;
		Engine.Step (frame);
		// The label follows the size at once, while the network score still holds 600.
		Assert.Equal ("650", UINewsTicker.inst.labelScore.text);
		Assert.Equal (600, PhotonNetwork.player.GetScore ());
		Assert.Equal (Mathf.Lerp (10, 25, cell.scale / 10), Camera.main.orthographicSize, 3);
	}
}
