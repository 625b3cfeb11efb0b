/*
 * Builds one prefab row for each GenericStat entry under a table, fills each row from its entry,
 * and later replays every row's value animation together. GenerateStatDisplay must run before
 * RefreshStatsDisplay, because the refresh walks the array that generation creates.
 */
using UnityEngine;
using System.Collections;

public class UIStatsBox : MonoBehaviour {
	
	public UITable statsTable;
	public GameObject statPrefab;

	
	private ArrayList statsList;
	
	public GameObject[] generatedStats;

	public void GenerateStatDisplay(ArrayList _stats){
		statsList = _stats;
		generatedStats = new GameObject[statsList.Count];
		for (int i=0; i<statsList.Count;i++){
			generatedStats[i] = Instantiate(statPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			generatedStats[i].transform.parent = statsTable.gameObject.transform;
			generatedStats[i].layer = 8;
			generatedStats[i].transform.localScale = Vector3.one;
			generatedStats[i].transform.localPosition = Vector3.zero;
			GenericStat temp = _stats[i] as GenericStat;
			generatedStats[i].GetComponent<UIStatDisplay>().InitStatDisplay(temp.StatName, temp.StatValue, temp.StatFormat);

		}
		// Lays out the table once, after every new row has been parented and reset.
		statsTable.Reposition();
		
	}

	public void RefreshStatsDisplay(float duration){
		for (int i=0; i< generatedStats.Length; i++){
			generatedStats[i].GetComponent<UIStatDisplay>().RefreshDisplay(duration);
		}
	}

}
