/*
 * One checkbox of a group. Clicking raises signalOnClick with idInGroup. isChecked shows or hides
 * the check mark and, when modifyOpacityOnChecked is set, sets its alpha to 1 when checked and
 * uncheckedOpacity when unchecked.
 */
using UnityEngine;

public class ButtonCheckbox : MonoBehaviour {
	public Transform checkboxObject;
	public GGButton button;
	public float uncheckedOpacity = 0.8f;

	UIWidget _widget;
	public UIWidget widget {
		get {
			if (_widget == null) {
				_widget = GetComponent<UIWidget>();
			}
			return _widget;
		}
	}
	
	int _idInGroup;
	public int idInGroup {
		get { return _idInGroup; }
		set {
			_idInGroup = value;
		}
	}
	
	bool _is_checked;
	public bool isChecked {
		get { return _is_checked; }
		set {
			// Marks the state as given, so Awake won't reset a value that was set before Awake
			// ran.
			value_given = true;
			_is_checked = value;
			checkboxObject.gameObject.SetActive(_is_checked);
			if (modifyOpacityOnChecked != null) {
				modifyOpacityOnChecked.setAlphaWidget(_is_checked ? 1 : uncheckedOpacity);
			}
		}
	}
	
	public SignalInt signalOnClick = new SignalInt();

	public UTweenable modifyOpacityOnChecked;
	bool value_given;

	void Awake() {
		button.signalOnClick.AddListener(onClick);
		if (!value_given) {
			isChecked = false;
		}
	}

	void Start() {
		if (_widget != null) {
			_widget.ResetAnchors();
		}
	}

	void onClick() {
		signalOnClick.Invoke(_idInGroup);
	}
}
