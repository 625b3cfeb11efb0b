// Stand-in for NGUI: the widgets, table and tween that the game calls, headless (nothing is drawn).
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
	public int width;
	public float alpha = 1;
}

public class UIPanel : MonoBehaviour {
	public float width;
}

public class UITable : MonoBehaviour {
	const float step = 40;

	/// <summary>Stacks the children downward in order, a fixed step apart.</summary>
	public void Reposition () {
		int row = 0;
		foreach (Transform child in transform) child.localPosition = new Vector3 (0, -step * row++);
	}
}

public class EventDelegate {
	public delegate void Callback ();
	Callback callback;
	bool oneShot;

	public static void Add (List<EventDelegate> list, Callback callback, bool oneShot) {
		list.Add (new EventDelegate { callback = callback, oneShot = oneShot });
	}

	/// <summary>Runs the delegates of the list; the one-shot ones that ran leave it, and what the callbacks add stays.</summary>
	internal static void Execute (List<EventDelegate> list) {
		foreach (EventDelegate d in list.ToArray ()) {
			d.callback ();
			if (d.oneShot) list.Remove (d);
		}
	}
}

/// <summary>After the delay it eases from 0 to 1 over the duration, then stops and runs onFinished.</summary>
public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseIn, EaseOut }
	public Method method;
	public float delay;
	public float duration = 1;
	public GameObject eventReceiver;
	public List<EventDelegate> onFinished = new List<EventDelegate> ();
	internal float elapsed;

	void Update () {
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp ((elapsed - delay) / duration, 0, 1);
		Sample (method == Method.EaseIn ? t * t : method == Method.EaseOut ? t * (2 - t) : t);
		if (t < 1) return;
		enabled = false;
		EventDelegate.Execute (onFinished);
	}

	protected abstract void Sample (float factor);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void Sample (float factor) { transform.localPosition = Vector3.Lerp (from, to, factor); }

	/// <summary>Reuses or adds the tween on go and moves its localPosition from where it is to pos.</summary>
	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = go.GetComponent<TweenPosition> () ?? go.AddComponent<TweenPosition> ();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}
}
