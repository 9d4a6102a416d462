/*
 * Button wrapper over the UIButton on the same object. onClick raises signalOnClick before playing
 * the optional sound, isEnabled reads and writes the UIButton, and setBackgroundSprite applies one
 * sprite everywhere.
 */
using UnityEngine;

public class GGButton : MonoBehaviour {
	[Header("Params")]
	public AudioClip onClickSound;

	UIButton _button;
	
	public byte disabledOpacity = 255;

	[Header("Action")]
	public SignalVoid signalOnClick = new SignalVoid();

	public void onClick() {
		signalOnClick.Invoke();
		if (onClickSound != null) {
			SoundManager.playEffect(onClickSound);
		}
	}
	
	UIButton button {
		get {
			if (_button == null) {
				_button = GetComponent<UIButton>();
			}
			return _button;
		}
	}
	
	public bool isEnabled {
		get { return button.isEnabled; }
		set {
			button.isEnabled = value;
		}
	}
	
	public void setBackgroundSprite(Sprite sp) {
		UI2DSprite sprite = gameObject.GetComponent<UI2DSprite>();
		if (sprite != null) {
			sprite.sprite2D = sp;
		}
		UIButton btn = button;
		// Assigning all four states keeps the look from changing on hover or press.
		btn.disabledSprite2D = sp;
		btn.hoverSprite2D = sp;
		btn.normalSprite2D = sp;
		btn.pressedSprite2D = sp;
	}
}
