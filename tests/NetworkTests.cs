using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests : SceneTest {
	[Fact]
	public void ConnectsThenCreatesARoomWhenNoneFits(){
		// One frame in, the load panel shows the connecting text; with no room open, the client
		// creates one named with the version prefix and becomes master.
		Engine.Step (frame);
		Assert.True (Ngui.inst.LoadPanel.Visible);
		Assert.Equal ("Connecting to server...", Ngui.inst.LoadPanel.LoadText);
		JoinRoom ();
		Assert.StartsWith ("yam.v.1_", PhotonNetwork.room.name);
		Assert.True (PhotonNetwork.isMasterClient);
		Assert.False (Ngui.inst.LoadPanel.Visible);
	}

	[Fact]
	public void JoinsAnOpenRoomOfItsHashSkippingFullAndForeignOnes(){
		// Fourteen players make this room count as full and other_open lacks the prefix, so only
		// yam.v.1_open fits, and someone else is already its master.
		for (int i = 0; i < 14; i++) {
			PhotonServer.Join ("yam.v.1_full", "p" + i);
		}
		PhotonServer.Join ("other_open", "q");
		PhotonServer.Join ("yam.v.1_open", "r");
		JoinRoom ();
		Assert.Equal ("yam.v.1_open", PhotonNetwork.room.name);
		Assert.False (PhotonNetwork.isMasterClient);
	}

	[Fact]
	public void MasterSpawnsFoodShowsItTenAFrameNearTheCameraAndSendsItToLateJoiners(){
		Parameters.inst.foodStartCount = 300;
		Parameters.inst.foodSpawnDelay = 1000;
		JoinRoom ();
		PhotonController pc = PhotonController.inst;
		Assert.InRange (pc.food.Count, 290, 300);
		UIController.inst.startDialog.Play ();
		Engine.Step (frame);
		// Only ten food pieces are shown after the first frame, and more than a hundred after a
		// second.
		Assert.Equal (10, Tagged ("Food").Length);
		Run (1);
		Assert.True (Tagged ("Food").Length > 100);
		// After moving the cell into the corner at (-9, -9), every shown piece must lie in one of
		// the camera's groups.
		pc.players [0].transform.position = GameController.mousePosition = new Vector2 (-9, -9);
		Run (0.2f);
		int[] groups = Parameters.inst.GetCameraGrops ();
		Assert.All (Tagged ("Food"), f => Assert.Contains (Parameters.inst.GetGroup (f.transform.position), groups));

		PhotonPlayer late = PhotonServer.Join (PhotonNetwork.room.name, "Late");
		Engine.Step (frame);
		// The late joiner gets a single call whose first argument holds x and y of every piece, so
		// its length is twice the count.
		var (method, parameters) = PhotonServer.Received (late).Single ();
		int count = pc.food.Count;
		Assert.Equal (2 * count, ((float[])parameters [0]).Length);
		pc.food.Clear ();
		// Replaying that call into our emptied list restores nearly all pieces, and a second call
		// with null must not throw.
		pc.photonView.RPC (method, PhotonNetwork.player, parameters);
		pc.photonView.RPC (method, PhotonNetwork.player, new object[] { null });
		Engine.Step (frame);
		Assert.InRange (pc.food.Count, count - 3, count);
	}

	[Fact]
	public void MasterSpawnsMoreFoodOnlyWhileThereIsLessThan400(){
		Parameters.inst.foodStartCount = 390;
		JoinRoom ();
		Run (3);
		Assert.Equal (400, PhotonController.inst.food.Count);
	}

	[Fact]
	public void MasterSpawnsVirusesThenOneMoreEachDelayUpToSix(){
		Parameters.inst.virusSpawnDelay = 1;
		JoinRoom ();
		// Five viruses at the start, one more after the 1 s delay, then none past six.
		Assert.Equal (5, Tagged ("Virus").Length);
		Run (1.1f);
		Assert.Equal (6, Tagged ("Virus").Length);
		Run (2);
		Assert.Equal (6, Tagged ("Virus").Length);
	}

	[Fact]
	public void LeaderboardListsPlayersByScoreEveryThreeSeconds(){
		JoinRoom ();
		PhotonNetwork.player.name = "Me";
		PhotonServer.Join (PhotonNetwork.room.name, "Bob").SetScore (100);
		Run (3);
		ScorePanelCollection rows = Ngui.inst.ScorePanel.Collection;
		// The board always has ten rows: Bob's 100 puts him first, Me second, and unused rows hide
		// their background.
		Assert.Equal (10, rows.Count);
		Assert.Equal ("1. Bob", rows.GetItem (0).Name);
		Assert.Equal ("2. Me", rows.GetItem (1).Name);
		Assert.False (rows.GetItem (2).VisibleBack);
	}

	[Fact]
	public void OwnCellsSendTheirStateAndOthersFollowWhatArrivesInTheCameraGroups(){
		Player cell = Spawn (8, 8);
		Run (0.2f);
		PhotonView view = cell.GetComponent<PhotonView> ();
		Assert.Equal (new object[] { cell.size, (Vector2)cell.transform.position }, PhotonServer.sent [view.viewID]);
		// Position (8, 8) lies in grid column 9 and row 9, so its group is 9 * 10 + 9 + 1 = 100.
		Assert.Equal (100, view.group);

		cell.transform.position = GameController.mousePosition = new Vector2 (-5, -5);
		GameObject other = PhotonServer.Instantiate (PhotonServer.Join (PhotonNetwork.room.name, "Other"), "PlayerJelly", Vector3.zero);
		Collider2D body = other.GetComponent<Collider2D> ();
		Run (0.2f);
		// Another player's cell stays disabled until a state arrives, then takes its size and
		// position, and is disabled again after a second without one.
		Assert.False (body.enabled);
		PhotonServer.Send (other.GetComponent<PhotonView> (), 40, new Vector2 (3, 2));
		Run (0.1f);
		Assert.True (body.enabled);
		Assert.Equal (40, other.GetComponent<Player> ().size);
		Assert.Equal (new Vector3 (3, 2), other.transform.position);
		Run (1);
		Assert.False (body.enabled);

		other.GetComponent<PhotonView> ().group = 100;
		PhotonServer.Send (other.GetComponent<PhotonView> (), 40, new Vector2 (3, 2));
		Run (0.1f);
		// Group 100 is not among the camera's groups around (-5, -5), so this state is ignored.
		Assert.False (body.enabled);
	}

	[Fact]
	public void LosingFocusDisconnectsClearsTheGameAndReconnects(){
		Player cell = Spawn ();
		PhotonController.inst.photonView.RPC ("CreateFood", PhotonTargets.AllViaServer, new Vector2 (-3, -3));
		Run (0.1f);
		Assert.Single (Tagged ("Food"));
		UIController.inst.mainMenu.gameObject.SetActive (true);
		UIController.inst.OpenStartDialog ();
		// Losing focus must destroy our cells, show the disconnect text and close both menus; five
		// seconds later the client is back in a room with the right version and no food.
		Engine.SendAll ("OnApplicationFocus", false);
		Run (0.1f);
		Assert.True (cell == null);
		Assert.Equal (0, GameController.numPlayers);
		Assert.True (Ngui.inst.LoadPanel.Visible);
		Assert.Equal ("Disconnect from server", Ngui.inst.LoadPanel.LoadText);
		Assert.False (UIController.inst.startDialog.isActiveAndEnabled);
		Assert.False (UIController.inst.mainMenu.isActiveAndEnabled);
		Run (5);
		Assert.NotNull (PhotonNetwork.room);
		Assert.Equal (Parameters.inst.version, PhotonNetwork.gameVersion);
		Assert.Empty (PhotonController.inst.food);
		Assert.Empty (Tagged ("Food"));
	}
}
