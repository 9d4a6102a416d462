/*
 * Dimming overlay that fades its widget to targetAlpha on show and to zero on hide, stopping any
 * running tween on the node before each fade.
 */
using UnityEngine;
using System;

public class BlackOverlay : MonoBehaviour {
	[NonSerialized]
	public SignalVoid signalOnClick = new SignalVoid();
	public bool shownOnCreate;
	[SerializeField] UTweenable node;
	[SerializeField] UTweenManager tween;

	public float targetAlpha = 0.6f;

	bool _is_shown;

	void Awake() {
		if (!shownOnCreate) {
			gameObject.SetActive(false);
		} else {
			show();
		}
	}

	public void show() {
		_is_shown = true;
		gameObject.SetActive(true);
		tween.stopAllActions(node);
		tween.runAction(node, UTweenAction.FadeToWidget(0.2f, targetAlpha));	
	}	

	/// <summary>
	/// The object stays active at alpha zero, so the _is_shown check in onClick is what keeps
	/// clicks from firing after hiding.
	/// </summary>
	public void hide() {
		_is_shown = false;
		tween.stopAllActions(node);
		tween.runAction(node, UTweenAction.FadeToWidget(0.2f, 0f));	
	}

	public void onClick() {
		if (_is_shown) {
			signalOnClick.Invoke();
		}
	}




}
