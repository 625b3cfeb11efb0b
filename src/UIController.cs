/*
 * Publishes itself as a static instance, activates the listed objects on Awake, and passes
 * requests to open the start dialog to its dialog panel.
 */
using UnityEngine;
using System.Collections;

public class UIController : MonoBehaviour 
{
	public UIMainMenu mainMenu;
	public UIStatistics 	statsMenu;
	public UISampleData 	interfaceData;
	public UIStartDialog 	startDialog;
	public UIStatistics   	statistic;
	public UIFXShutters		shutters;
	/// <summary>
	/// Assigned in Awake; with several instances, the last one to wake wins.
	/// </summary>
	public static UIController 	inst;
	
	public GameObject[] 	enabledGO;
	
	public Transform joystic;
	
	void Awake () {
		inst = this;
		
		// Null entries are skipped.
		foreach (GameObject obj in enabledGO) {
			if (obj != null) {
				obj.SetActive(true);
			}
		}
	}
	
	void Start ()
	{
		StartCoroutine(StartUi());
	}
	
	IEnumerator StartUi () {
		yield return new WaitForSeconds(1);
	}
			

	public void OpenStartDialog () {
		startDialog.OpenUI();
	}
	
}
