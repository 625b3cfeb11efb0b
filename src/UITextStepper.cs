using UnityEngine;

/// <summary>
/// Steps the text of the UILabel on its object from 0 to FinalValue: a whole number, or minutes:seconds.
/// </summary>
public class UITextStepper : MonoBehaviour {
	public enum ValueFormat { Normal, TimeFormat }

	public ValueFormat valueFormat;
	public float FinalValue;

	float duration;
	float elapsed;
	bool playing;

	public void PlayStepper(float _duration){
		duration = _duration;
		elapsed = 0;
		playing = true;
	}

	void Update(){
		if (!playing) {
			return;
		}

		elapsed += Time.deltaTime;
		playing = elapsed < duration;

		int value = (int)Mathf.Lerp (0, FinalValue, elapsed / duration);
		GetComponent<UILabel> ().text = valueFormat == ValueFormat.TimeFormat ? string.Format ("{0}:{1:00}", value / 60, value % 60) : value.ToString ();
	}
}
