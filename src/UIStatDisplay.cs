/*
 * Sets one stat row's name and target value, then animates the stepper toward that value over a
 * chosen duration.
 */
using UnityEngine;
public class UIStatDisplay : MonoBehaviour {

	public UILabel nameLabel;
	public UITextStepper valueLabel;

	public void InitStatDisplay(string _name, float _value, string _format){
		// Any other format string leaves the stepper's current format unchanged.
		switch(_format){
		case "normal":
			valueLabel.valueFormat = UITextStepper.ValueFormat.Normal;
			break;
		case "time":
			valueLabel.valueFormat = UITextStepper.ValueFormat.TimeFormat;
			break;
		}
		nameLabel.text = _name;
		valueLabel.FinalValue = _value;
	}

	public void RefreshDisplay(float _duration){
		valueLabel.PlayStepper(_duration);
	}

}
