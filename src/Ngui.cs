/*
 * Holds plain data for the load panel and the leaderboard. Awake publishes the instance as
 * Ngui.inst, so readers such as Program.Show need the object awake first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The data that the load panel and the leaderboard show.
/// </summary>
public class Ngui : MonoBehaviour {
	public static Ngui inst;

	public LoadPanel LoadPanel = new LoadPanel ();
	public ScorePanel ScorePanel = new ScorePanel ();

	void Awake(){
		inst = this;
	}
}

public class LoadPanel {
	public bool Visible;
	public string LoadText;
}

public class ScorePanel {
	public ScorePanelCollection Collection = new ScorePanelCollection ();
}

public class ScorePanelCollection : List<ScorePanelItem> {
	/// <summary>
	/// Plain list indexing; an index out of range throws ArgumentOutOfRangeException.
	/// </summary>
	public ScorePanelItem GetItem(int index){
		return this [index];
	}
}

public class ScorePanelItem {
	public string Name { get; set; }
	public int Score { get; set; }
	public bool VisibleBack { get; set; }
}
