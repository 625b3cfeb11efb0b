/*
 * Scrolls queued text messages through a label in a repeating cycle. StartBroadcast resets the
 * label and starts a timer counted in Update; after waitTime, BroadcastMessage tweens the next
 * message in to posPause. That tween's finish calls PerishMessage, which holds for pauseTime and
 * tweens the label out to posEnd, whose finish calls StartBroadcast again. StopBroadcast breaks
 * the cycle and hides the label.
 */
using UnityEngine;
using System.Collections;


public class UINewsTicker : MonoBehaviour {
 
	public static UINewsTicker inst;
	public UILabel tickerLabel;
	public UIPanel tickerPanel;
 
	private Vector3 posStart;
	private Vector3 posEnd = new Vector3(-1270, 0, 0);
	private Vector3 posPause = Vector3.zero;
 
	public float timer;
 
	private bool timerActive;
 
	public ArrayList tickerData;
 
	private int currentMessage = -1;
	public bool loopMessages = true;
 
	public UILabel labelScore;
 
	public float waitTime;
	public float pauseTime = 2f;
 
	void Awake () {
		inst = this;
		tickerData = new ArrayList();
		// Every cycle restarts the label from this starting local position, so tickerLabel must
		// already be assigned here.
		posStart = tickerLabel.transform.localPosition;
	}
 
	void Update(){
 
		if(timerActive){
 
			timer += Time.deltaTime;
 
			if(timer >= (waitTime)){
 
				timer = 0;
				timerActive = false;
				BroadcastMessage();
 
			}
 
		}
 
	}
 
	void SyncLabelWidth () {
		tickerLabel.width = (int)tickerPanel.width;
	}
 
	void ResetTicker () {
		tickerLabel.gameObject.transform.localPosition = posStart;
	}
 
	void BroadcastMessage () {
		// Wraps to the first message after the last when loopMessages is set, else the cycle ends there.
		// tickerData must hold at least one message, or the index read throws.
		if (currentMessage < (tickerData.Count - 1)) {
			currentMessage = currentMessage + 1;
		}else if(loopMessages){ currentMessage = 0; }else{ return; }
		SyncLabelWidth();
		tickerLabel.text = (string)tickerData[currentMessage];
		TweenPosition tw = TweenPosition.Begin(tickerLabel.gameObject, 0.5f, posPause);
			tw.method = UITweener.Method.EaseOut;
			// Update has already waited waitTime, and the reused tween may still hold pauseTime.
			tw.delay = 0f;
			tw.eventReceiver = this.gameObject;
			// Added as one-shot so each callback fires once per tween instead of piling up as the
			// reused tween is restarted every cycle.
			EventDelegate.Add(tw.onFinished, this.PerishMessage, true);
	}
	void PerishMessage () { 
		TweenPosition tw = TweenPosition.Begin(tickerLabel.gameObject, 0.5f, posEnd);
			tw.method = UITweener.Method.EaseIn;
			tw.delay = pauseTime;
			EventDelegate.Add(tw.onFinished, this.NextBroadcast, true);
	}

	public void AddMessage ( string _message ) {
		tickerData.Add(_message);
	}
	
	void NextBroadcast () { StartBroadcast(); }
	public void StartBroadcast () {
		ResetTicker();
		timerActive = true;
		tickerLabel.alpha = 1f;
	}
	public void StopBroadcast () {
		ResetTicker();
		timerActive = false;
		tickerLabel.alpha = 0f;
		// Removing the tween component stops a tween in flight so its finish callback cannot
		// restart the cycle.
		Destroy(tickerLabel.gameObject.GetComponent<TweenPosition>());
	}
}
