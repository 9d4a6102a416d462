/*
 * Labelled wrapper over a UIToggle. createCheckBox applies a title and an initial state, the value
 * methods read or set the toggle, and onChange raises signalCheckBoxClick.
 */
using UnityEngine;
	
public class CheckBox : MonoBehaviour {
	public CandyLabel checkBoxLabel;
	public UIToggle checkBox;

	public SignalVoid signalCheckBoxClick = new SignalVoid();

	public class Params {
		public string title = string.Empty;
		public bool is_checked = false;
	}
	
	public void createCheckBox(Params my_params) {
		// An empty title leaves the label's current text in place.
		if (my_params.title.Length > 0) {
			checkBoxLabel.text = my_params.title;
		}
		if (my_params.is_checked) {
			check();
		} else {
			unCheck();
		}
	}
	
	public void check() {
		checkBox.value = true;
	}
	
	public void unCheck() {
		checkBox.value = false;
	}
	
	public void setValue(bool value) {
		checkBox.value = value;
	}
	
	public bool isChecked() {
		return checkBox.value;
	}
	
	public void onChange() {
		signalCheckBoxClick.Invoke();
	}
}
