/*
 * Connects to Photon, finds or creates a room, and runs the shared food field, viruses, the local
 * player and the scoreboard. The master client spawns food by an RPC to all clients. Each client
 * stores food as rounded coordinates in `food` and builds GameObjects only for food inside the
 * camera's active groups, at most ten per frame through `RenderFood`. `Update` rebuilds that
 * visible set and the receiving groups whenever the camera crosses into another group. A newly
 * connected player is sent the full food list, and disconnecting clears food, repeating calls and
 * child objects.
 */
using System.Collections;
using MyExtensions;
using UnityEngine;
using System;
using System.Collections.Generic;

public class PhotonController :  Photon.MonoBehaviour {
	public List<GameObject> players;

	bool firstConnect = true;

	public static PhotonController inst{
		get;
		private set;
	}

	/// <summary>
	/// Key is the x coordinate times 1000, rounded; value is y the same way. A point (1.2341, -0.5)
	/// becomes key 1234 and value -500. A second food whose x rounds to an existing key is dropped.
	/// </summary>
	public Dictionary<int, int> food;

	int groupCount;

	int oldCameraGroup = -1;
	int currentCameraGroup = -1;

	public GameObject foodPref;
	public int foodCount;

	/// <summary>
	/// `renderFood` is a queue of scaled points still waiting for a GameObject. `renderGroup` lists
	/// the groups already drawn, so `CreateFood` queues only food that lands in them.
	/// </summary>
	List<Vector2> renderFood = new List<Vector2>();
	List<int> renderGroup = new List<int>();

	void Start () {
		food = new Dictionary<int, int> ();

		inst = this;
		groupCount = Parameters.inst.gridCols * Parameters.inst.gridRows;

		if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated) {
			PhotonNetwork.ConnectUsingSettings(Parameters.inst.version);
		}

		Ngui.inst.LoadPanel.Visible = true;
		Ngui.inst.LoadPanel.LoadText = "Connecting to server...";

		StartCoroutine (UpdateRoom());
		StartCoroutine (RenderFood ());
		StartCoroutine (RefreshScore ());

		Debug.Log ("Send Rate " + PhotonNetwork.sendRate);
		Debug.Log ("Send Rate Serialeze " + PhotonNetwork.sendRateOnSerialize);

		// Photon's default rates are logged first, then replaced with 15 sends and 10
		// serializations per second.
		PhotonNetwork.sendRate = 15;
		PhotonNetwork.sendRateOnSerialize = 10;
	}


	/// <summary>
	/// Ten empty rows are made once; every 3 seconds the loop refills their names as "1. name" from
	/// the sorted player list and hides rows beyond the player count.
	/// </summary>
	IEnumerator RefreshScore(){
		Ngui.inst.ScorePanel.Collection.Clear ();

		for(int i=0; i<10; i++){
			Ngui.inst.ScorePanel.Collection.Add (new ScorePanelItem(){ Name = string.Empty, Score = -1, VisibleBack = false });
		}


		while (true) {
			PhotonPlayer[] players = PhotonNetwork.playerList;
			Array.Sort (players, new PlayerSortReverserClass());
			int numPlayers = players.Length;

			for(int i=0, max = Ngui.inst.ScorePanel.Collection.Count; i<max; i++){

				ScorePanelItem item = Ngui.inst.ScorePanel.Collection.GetItem (i);

				if (i < numPlayers) {
					PhotonPlayer pPlayer = players [i];
					item.Name = string.Format ("{0}. {1}", (i + 1), pPlayer.name);
					item.VisibleBack = true;
				} else {
					item.Name = string.Empty;
					item.VisibleBack = false;
				}
			}




			yield return new WaitForSeconds (3);
		}
	}



	IEnumerator RenderFood(){

		while (true) {
			yield return null;

			Vector2[] toRender = renderFood.ToArray ();

			// Caps creation at ten food objects per frame; anything left stays queued for the
			// following frames.
			if (toRender.Length > 10) {
				for(int i=0; i<10; i++){
					Vector2 rend = toRender [i];
					renderFood.Remove (rend);
					CreateFoodGO ( rend, (int)rend.x);
				}
			}else if(toRender.Length > 0) {
				for (int i = 0; i < toRender.Length; i++) {
					Vector2 rend = toRender [i];
					renderFood.Remove (rend);
					CreateFoodGO ( rend, (int)rend.x);
				}
			}
		}
	}

	public void Disconnect(){
		if (PhotonNetwork.connected == true) {
			PhotonNetwork.Disconnect ();
		}
	}


	public void SpawnFood(){
		if (PhotonNetwork.isMasterClient) {
			// The master stops adding food once 400 are stored.
			if (food.Count < 400) {
				Vector2 pos = Parameters.inst.GetRandomPosition (Parameters.inst.foodSize);
				photonView.RPC ("CreateFood", PhotonTargets.AllViaServer, pos);
			}
		}
	}

	[RPC]
	void CreateFood(Vector2 pos){
		int group = Parameters.inst.GetGroup (pos);

		// Scaling by 1000 and rounding turns the coordinates into integer dictionary keys. The
		// rounded x doubles as the food index given to its GameObject.
		pos.x = Mathf.Round (pos.x * 1000);
		pos.y = Mathf.Round (pos.y * 1000);

		if (!food.ContainsKey ((int)pos.x)) {
			food.Add ((int)pos.x, (int)pos.y);

			if (renderGroup.Contains (group)) {
				renderFood.Add (pos);
			}
		}
	}

	void CreateFoodGO(Vector2 pos, int foodIndex){
		pos.x = pos.x / 1000;
		pos.y = pos.y / 1000;

		GameObject go = Instantiate (foodPref, pos, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		go.GetComponent<Player> ().foodIndex = foodIndex;
	}


	[RPC]
	public void DeleteFood(float posX, float posY, int foodIndex){
		// Finds food objects within 0.1 units of the given point, destroys their child objects and
		// colliders, then drops the stored entry by its index.
		Collider2D[] cs = Physics2D.OverlapCircleAll(new Vector2(posX, posY), 0.1f);

		foreach (Collider2D c in cs) {
			if (c.tag == "Food") {
				Transform[] childs = c.GetComponentsInChildren<Transform> ();

				for(int i=0; i<childs.Length; i++){
					Destroy (childs [i].gameObject);
				}

				Destroy (c);
			}
		}
			
		if (food.ContainsKey (foodIndex)) {
			food.Remove (foodIndex);
		}
	}

	void Update(){
		if (players.Count == 0) {
			return;
		}

		currentCameraGroup = Parameters.inst.GetGroup(Camera.main.transform.position);

		// Runs only when the camera's group changes. Receiving is turned off for every group
		// numbered 1 to `groupCount`, then turned back on for the active ones. Stored food in
		// newly active groups is queued before those groups join `renderGroup`, so groups already
		// drawn are not queued again. Child objects outside the active groups are destroyed.
		if (oldCameraGroup != currentCameraGroup) {
			oldCameraGroup = currentCameraGroup;

			for (int i = 1; i <= groupCount; i++) {
				PhotonNetwork.SetReceivingEnabled (i, false);
			}

			int[] activeGroups = Parameters.inst.GetCameraGrops ();

			foreach (var f in food) {
				Vector2 fI = new Vector2(f.Key, f.Value);
				Vector2 fN;
				fN.x = fI.x / 1000;
				fN.y = fI.y / 1000;

				int group = Parameters.inst.GetGroup (fN);

				if (activeGroups.Contains (group)) {
					if (renderGroup.Contains (group)) {
						continue;
					}
					renderFood.Add (fI);
				}
			}
				
			foreach (Transform child in transform) {
				int group = Parameters.inst.GetGroup(child.position);

				if (!activeGroups.Contains(group)) {
					if (renderGroup.Contains (group)) {
						renderGroup.Remove (group);
					}

					Destroy (child.gameObject);
				}
			}

			foreach(var activeCamGroup in activeGroups){
				if (!renderGroup.Contains(activeCamGroup) ) {
					renderGroup.Add (activeCamGroup);
				}
			}

			foreach(var activeCamGroup in activeGroups){
				PhotonNetwork.SetReceivingEnabled (activeCamGroup, true);
			}
		}
	}


	public void OnPhotonPlayerConnected(PhotonPlayer player){
		Debug.Log("OnPhotonPlayerConnected: " + player);

		// Flattens the food into [x0, y0, x1, y1, ...] in world units, so two stored food give
		// four floats. `CreateInitFood` rebuilds the points on the new player.
		int length = food.Count*2;
		float[] foodData = new float[length];

		int counter = 0;

		foreach(var foodI in food){
			Vector3 pos = new Vector2(foodI.Key, foodI.Value);
			foodData.SetValue (pos.x/1000, counter);
			foodData.SetValue (pos.y/1000, counter + 1);
			counter += 2;
		}

		photonView.RPC ("CreateInitFood", player, foodData);
	}


	[RPC]
	void CreateInitFood(float[] foodData){
		if (foodData == null) {
			return;
		}

		// Reads the floats in pairs; `i` steps by two through the extra increment, and a trailing
		// unpaired value is ignored. Each point goes through `CreateFood` locally, where it is
		// rescaled and deduplicated.
		for (int i = 0; i + 1 < foodData.Length; i++) {
			Vector2 pos = new Vector2 (foodData [i], foodData [i+1]);
			i++;
			CreateFood (pos);
		}
	}

	public void SpawnVirusRandomCheck(){
		if (PhotonNetwork.isMasterClient) {
			GameObject[] gos = GameObject.FindGameObjectsWithTag ("Virus");

			// Keeps at least six objects tagged `"Virus"` by spawning one per check while there
			// are fewer.
			if (gos.Length < 6) {
				SpawnVirusRandom ();
			}
		}
	}

	public void SpawnVirusRandom(){
		if (PhotonNetwork.isMasterClient) {
			Vector3 pos = Parameters.inst.GetRandomPosition (Parameters.inst.virusStartSize);
			SpawnVirus (pos);
		}
	}

	public GameObject SpawnVirus(Vector3 pos){
		if (PhotonNetwork.isMasterClient) {
			return PhotonNetwork.InstantiateSceneObject ("VirusPrefab", pos, Quaternion.identity, 0, null);
		}

		return null;
	}


	public void SpawnPlayers(){
		// Spawns the local player only inside a room and only when no local piece exists, starting
		// it at `playerStartSize`.
		if (PhotonNetwork.room != null && players.Count == 0) {
			//spawn player;
			Vector3 pos = Parameters.inst.GetRandomPosition (Parameters.inst.playerStartSize);

			GameObject go = CreatePlayer (pos);
			go.AddComponent<PlayerController> ();

			go.GetComponent<Player> ().size = Parameters.inst.playerStartSize;
		}
	}

	public GameObject CreatePartOfPlayer(Vector3 pos){
		return PhotonNetwork.Instantiate ("PlayerPart", pos, Quaternion.identity, 0);
	}

	public GameObject CreatePlayer(Vector3 pos){
		GameObject go = PhotonNetwork.Instantiate ("PlayerJelly", pos, Quaternion.identity, 0);
		players.Add (go);
		return go;
	}


	IEnumerator UpdateRoom(){

		yield return new WaitForSeconds (0.1f);

		while (true) {

			// Every 5 seconds the loop polls the room list while connected, or reconnects
			// otherwise. Each list update starts `RefreshRoomList`.
			if (PhotonNetwork.connected == true) {
				PhotonNetwork.GetRoomList ();
			} else {
				PhotonNetwork.ConnectUsingSettings (Parameters.inst.version);
			}

			yield return new WaitForSeconds (5);
		}
	}




	void OnReceivedRoomListUpdate(){
		Ngui.inst.LoadPanel.LoadText = "RoomListUpdate";
		StartCoroutine (RefreshRoomList ());
	}



	public IEnumerator RefreshRoomList(){
		Ngui.inst.LoadPanel.LoadText = "RefreshRoomList";

		int count = 0;

		RoomInfo[] rooms = PhotonNetwork.GetRoomList();

		for(int i=0, max = rooms.Length; i<max; i++){
			RoomInfo room = rooms[i];

			// Room names have the form "hash_number r". Only rooms whose prefix before the first
			// '_' matches `roonHash` are considered, and one is joined only if it has fewer than
			// 14 players.
			string[] roomParameters = room.name.Split('_');

			if (Parameters.inst.roonHash != roomParameters [0]) {
				continue;
			}
		
			if (room.playerCount < 14) {
				PhotonNetwork.JoinRoom (room.name);
			}

			// The one-second wait follows every matching room, joined or not. The coroutine ends
			// as soon as a room is joined; if none was joined after the loop, a new room is
			// created.
			yield return new WaitForSeconds (1);

			if (PhotonNetwork.room != null) {
				yield break;
			}
		}

		Debug.Log ("Count room " + count);

		if (PhotonNetwork.room == null) {
			MyCreateRoom ();
		}
	}

	void MyCreateRoom(){
		Debug.Log ("MyCreateRoom");
		Ngui.inst.LoadPanel.LoadText = "CreateRoom";


		string roomName = UnityEngine.Random.Range(0, 10000) + "r";

		PhotonNetwork.CreateRoom(Parameters.inst.roonHash + "_" + roomName);
	}

	public void OnJoinedLobby(){
		Ngui.inst.LoadPanel.LoadText = "OnJoinedLobby";
		Debug.Log("OnJoinedLobby()");
	}

	public void OnMasterClientSwitched(PhotonPlayer player){
		Debug.Log("OnMasterClientSwitched: " + player);
	}


	public void OnJoinedRoom(){
		Ngui.inst.LoadPanel.Visible = false;
		Ngui.inst.LoadPanel.LoadText = string.Empty;
		Debug.Log("OnJoinedRoom");
		SpawnFirstFood();
		// The master seeds starting food and viruses, then repeating calls keep spawning food and
		// viruses. Every second the start dialog is reopened while the local player has no piece.
		InvokeRepeating ("SpawnFood", Parameters.inst.foodSpawnDelay, Parameters.inst.foodSpawnDelay);

		SpawnFirstVirus();
		InvokeRepeating ("SpawnVirusRandomCheck", Parameters.inst.virusSpawnDelay, Parameters.inst.virusSpawnDelay);

		InvokeRepeating ("OpedSpawnDialod", 1, 1);
	}

	public void OpedSpawnDialod(){
		if (PhotonNetwork.room != null && players.Count == 0 && !UIController.inst.startDialog.isActiveAndEnabled) {
			UIController.inst.startDialog.OpenUI ();
		}
	}

	void SpawnFirstFood(){

		if(PhotonNetwork.isMasterClient) {
			for(int i=0; i < Parameters.inst.foodStartCount ; i++){
				Vector3 pos = Parameters.inst.GetRandomPosition (Parameters.inst.foodSize);

				int test;
				// Skips start positions whose rounded x already has food.
				if (!food.TryGetValue ((int)(pos.x * 1000), out test)) {
					CreateFood (pos);
				}
			}
		}
	}

	void SpawnFirstVirus(){
		if (PhotonNetwork.isMasterClient) {
			for (int i = 0; i < Parameters.inst.virusStartCount; i++) {
				SpawnVirusRandom ();
			}
		}
	}


	public void OnPhotonCreateRoomFailed(){
		Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
	}

	public void OnPhotonJoinRoomFailed(){
		Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
	}

	public void OnPhotonRandomJoinFailed(){
		Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
	}

	public void OnCreatedRoom(){
		Debug.Log("OnCreatedRoom");
	}

	public void OnDisconnectedFromPhoton(){
		Debug.Log("Disconnected from Photon.");

		// `CancelInvoke` stops the food, virus and dialog repeats, so the next `OnJoinedRoom` does
		// not stack a second set.
		players.Clear ();
		CancelInvoke ();

		food.Clear ();
		renderFood.Clear ();
		foreach (Transform child in transform) {
			Destroy (child.gameObject);
		}

		Ngui.inst.LoadPanel.Visible = true;
		Ngui.inst.LoadPanel.LoadText = "Disconnect from server";


		if (UIController.inst.startDialog.isActiveAndEnabled) {
			UIController.inst.startDialog.CloseUI ();
		}

		if (UIController.inst.mainMenu.isActiveAndEnabled) {
			UIController.inst.mainMenu.CloseUI ();
		}
	}

	public void OnFailedToConnectToPhoton(object parameters){
		Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);
	}

	public void OnLeftRoom(){
		Debug.Log("OnLeftRoom (local)");
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info){
		Debug.Log ("OnPhotonInstantiate " + info.sender);
	}

	public void OnPhotonPlayerDisconnected(PhotonPlayer player){
		Debug.Log("OnPlayerDisconneced: " + player);
	}

	public void OnFailedToConnectToPhoton(){
		Debug.Log("OnFailedToConnectToPhoton");
	}
}
