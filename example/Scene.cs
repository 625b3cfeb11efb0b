/*
 * Resets the engine and the in-process Photon server, then builds the scene. Core and Parameters
 * are activated at once, and the other roots are assembled inactive and switched on together at
 * the end. Prefabs and the stat row are registered with Resources and never activated, so they
 * serve only as templates.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's scene and prefabs as the editor's scene file would: each object is made inactive, gets its
/// components and their fields, then is activated, so that Awake sees the fields. Clears what a former load left.
/// </summary>
public static class Scene {
	public static GameController gameController;
	public static UIStatsBox statsBox;
	internal static ParralaxItem parallax;

	public static void Load(){
		Engine.Clear ();
		PhotonServer.Reset ();

		GameObject core = Make ("Core");
		core.AddComponent<Core> ();
		core.SetActive (true);

		GameObject settings = Make ("Parameters");
		Parameters parameters = settings.AddComponent<Parameters> ();
		parameters.scaleCurve = AnimationCurve.Linear (0, 0, 1, 1);
		parameters.version = "1.0";
		// Activated before the prefabs are built, because Player.size's setter, used in Prefab,
		// scales through Parameters.inst.
		settings.SetActive (true);

		GameObject cameraObject = Make ("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera> ();
		cameraObject.transform.position = new Vector3 (0, 0, -10);

		GameObject board = Make ("Board");
		GameObject game = Make ("GameController");
		gameController = game.AddComponent<GameController> ();
		gameController.board = board;

		GameObject photon = Make ("PhotonController");
		// The fixed ID 1 stays clear of the IDs that PhotonNetwork.Spawn hands out, which run from
		// 1001 upward.
		photon.AddComponent<PhotonView> ().viewID = 1;
		PhotonController photonController = photon.AddComponent<PhotonController> ();
		photonController.players = new List<GameObject> ();
		// Only the food prefab is kept in a field; the others are reached by name through
		// Resources.
		photonController.foodPref = Prefab ("Food", "Food", parameters.foodSize);
		Prefab ("PlayerJelly", "Untagged", 0);
		Prefab ("PlayerPart", "Untagged", 0);
		Prefab ("VirusPrefab", "Virus", parameters.virusStartSize);

		GameObject ui = Make ("UI Root");
		UIController uiController = ui.AddComponent<UIController> ();
		// Made with active false, so the dialog stays closed when UI Root is activated.
		uiController.startDialog = Make ("StartDialog", ui, false).AddComponent<UIStartDialog> ();
		uiController.mainMenu = Make ("MainMenu", ui, false).AddComponent<UIMainMenu> ();
		uiController.interfaceData = Make ("SampleData", ui, false).AddComponent<UISampleData> ();
		uiController.shutters = Make ("Shutters", ui, false).AddComponent<UIFXShutters> ();
		uiController.enabledGO = new GameObject[] { uiController.interfaceData.gameObject, uiController.shutters.gameObject };
		GameObject statistics = Make ("Statistics", ui);
		// One UIStatistics component serves as both statsMenu and statistic.
		uiController.statsMenu = uiController.statistic = statistics.AddComponent<UIStatistics> ();
		statsBox = statistics.AddComponent<UIStatsBox> ();
		statsBox.statsTable = Make ("Table", statistics).AddComponent<UITable> ();
		// Made as a root, so it stays inactive: the stat row is a template only.
		GameObject row = Make ("StatDisplay");
		UIStatDisplay display = row.AddComponent<UIStatDisplay> ();
		display.nameLabel = Make ("Name", row).AddComponent<UILabel> ();
		GameObject value = Make ("Value", row);
		value.AddComponent<UILabel> ();
		// The UILabel is added first because UITextStepper writes through GetComponent<UILabel> on
		// every Update.
		display.valueLabel = value.AddComponent<UITextStepper> ();
		Resources.Add (row);
		statsBox.statPrefab = row;
		Make ("Ngui", ui).AddComponent<Ngui> ();
		GameObject tickerObject = Make ("NewsTicker", ui);
		UINewsTicker ticker = tickerObject.AddComponent<UINewsTicker> ();
		ticker.tickerPanel = tickerObject.AddComponent<UIPanel> ();
		ticker.tickerPanel.width = 1270;
		ticker.tickerLabel = Make ("TickerLabel", tickerObject).AddComponent<UILabel> ();
		// The label starts at x = 1270, the panel's width.
		ticker.tickerLabel.transform.localPosition = new Vector3 (1270, 0, 0);
		ticker.labelScore = Make ("ScoreLabel", ui).AddComponent<UILabel> ();
		ticker.waitTime = 1;

		GameObject item = Make ("ParallaxItem");
		parallax = item.AddComponent<ParralaxItem> ();
		parallax.minDirection = new Vector3 (-0.2f, -0.1f, 0);
		parallax.maxDirection = new Vector3 (0.2f, 0.1f, 0);
		parallax.rotationAxis = new Vector3 (0, 0, 1);
		parallax.rotationSpeed = 15;

		// Activation follows the order of this array, camera first; the prefabs and the stat row
		// are left out and stay inactive.
		foreach (GameObject root in new[] { cameraObject, board, game, photon, ui, item }) {
			root.SetActive (true);
		}
	}

	/// <summary>
	/// A root object starts inactive; a child takes its parent's state unless active is false.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true){
		GameObject go = new GameObject (name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.SetActive (parent != null && active);
		return go;
	}

	/// <summary>
	/// Food gets only Player and a collider. Other names also get a PhotonView, a NetworkJelly
	/// flagged as a virus by the Virus tag, BoardLimited unless they are a virus, and a Body child.
	/// For example, PlayerJelly (Untagged) gets PhotonView, NetworkJelly with isVirus false,
	/// BoardLimited and Body.
	/// </summary>
	static GameObject Prefab(string name, string tag, int size){
		GameObject go = Make (name);
		go.tag = tag;
		go.AddComponent<Player> ().size = size;
		go.AddComponent<CircleCollider2D> ();
		if (name != "Food") {
			go.AddComponent<PhotonView> ();
			go.AddComponent<NetworkJelly> ().isVirus = tag == "Virus";
			if (tag != "Virus") {
				go.AddComponent<BoardLimited> ();
			}
			Make ("Body", go);
		}
		// Registered so that Resources.Load, as used by PhotonNetwork.Spawn, finds the prefab by
		// name.
		Resources.Add (go);
		return go;
	}
}
