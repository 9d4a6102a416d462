/*
 * Radio group over ButtonCheckbox items, each given its list index as its id. A click checks that
 * item, unchecks the previous one and raises signalOnChanged, even when the same item is clicked
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckboxGroup : MonoBehaviour {
	public List<ButtonCheckbox> checkboxes;
	
	public SignalVoid signalOnChanged = new SignalVoid();
	
	int _selected = -1;
	public int checkedButton {
		get { return _selected; }
		set {
			if (_selected != value) {
				if (_selected >= 0) {
					checkboxes[_selected].isChecked = false;
				}
				checkboxes[value].isChecked = true;
				_selected = value;
			}
		}
	}

	void onClick(int id) {
		checkedButton = id;
		signalOnChanged.Invoke();
	}
	
	void Awake() {		
		for (int i = 0; i < checkboxes.Count; i++) {
			checkboxes[i].idInGroup = i;
			if (i != _selected) {
				checkboxes[i].isChecked = false;
			}
            checkboxes[i].signalOnClick.AddListener(onClick);
		}
		// _selected starts at -1, so the first checkbox ends up checked. The list needs at least
		// one item.
		if (_selected <= 0) {
			checkedButton = 0;
		}
	}
}
