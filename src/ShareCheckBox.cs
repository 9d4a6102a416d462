/*
 * Toggle that mirrors ShareManager's share setting, under a label of "Facebook" plus the
 * translated "Share".
 */
using UnityEngine;

public class ShareCheckBox : MonoBehaviour {
	public CheckBox checkbox;

	bool checkbox_value;

	void Start () {
		checkbox.checkBoxLabel.text = "Facebook " + Translation._("Share");
		checkbox.signalCheckBoxClick.AddListener(onClick);
		updateCheckbox();
	}
	
	void updateCheckbox() {
		checkbox_value = ShareManager.Instance.isActiveCheckBox();
		checkbox.setValue(checkbox_value);
	}

	void onClick() {
		// Acts only when the toggle differs from the stored value. It then flips ShareManager and
		// re-reads it, so a signal arriving while both already match does nothing.
		if (checkbox_value != checkbox.isChecked()) {
			ShareManager.Instance.changeCheckBox();
			updateCheckbox();
		}
	}
}
