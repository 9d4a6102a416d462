/*
 * Popup frame that sets the title, plays open and close sounds when clips are assigned, and raises
 * signalOnClose from onCloseClick.
 */
using UnityEngine;

public class PopUpBackground : MonoBehaviour {

	public UILabel popUpTitle;

	public AudioClip soundOnOpen;
	public AudioClip soundOnClose;

	public Sprite popupBackgroundBig;
	public Sprite popupBackgroundSmall;

	public SignalVoid signalOnClose = new SignalVoid();

	public string title {
		set {
			if (popUpTitle != null) {
				popUpTitle.text = value;	
			}
			
		}
	}

	public void onCloseClick() {
		signalOnClose.Invoke();
    }

	public void show() {
		if (soundOnOpen != null) {
			SoundManager.playEffect(soundOnOpen);
		}

	}

	public void hide() {
		if (soundOnClose != null) {
			SoundManager.playEffect(soundOnClose);
		}
	}

	public void hideCloseButton() {
		// Hides the first UIButton that GetComponentInChildren finds; any other buttons stay
		// visible.
		UIButton button = gameObject.GetComponentInChildren<UIButton>();

		if (button != null) {
			button.gameObject.SetActive(false);
		}
	}
}
