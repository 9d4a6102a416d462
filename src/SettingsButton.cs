/*
 * Toggle button for music or sound, chosen by mode: each click flips the matching SoundManager
 * flag and swaps the icon between the on and off sprites.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	public enum Mode
	{
		Music,
		Sound
	}

	public SettingsButton.Mode mode;
	public GGButton button;
	public Sprite spriteOn;
	public Sprite spriteOff;
	public UI2DSprite icon;

	private void Start()
	{
		// The icon is drawn from the current setting before clicks are wired.
		this.refreshIcon();
		this.button.signalOnClick.AddListener(new UnityEngine.Events.UnityAction(this.toggle));
	}

	private void toggle()
	{
		this.settingValue = !this.settingValue;
		this.refreshIcon();
	}

	private void refreshIcon()
	{
		if (this.settingValue)
		{
			this.icon.sprite2D = this.spriteOn;
			return;
		}
		this.icon.sprite2D = this.spriteOff;
	}

	/// <summary>
	/// Reads and writes SoundManager's music flag in Music mode and the sound flag otherwise, so
	/// the button keeps no state of its own.
	/// </summary>
	private bool settingValue
	{
		get
		{
			return (this.mode != SettingsButton.Mode.Music) ? SoundManager.isSoundOn : SoundManager.isMusicOn;
		}
		set
		{
			if (this.mode == SettingsButton.Mode.Music)
			{
				SoundManager.isMusicOn = value;
			}
			else
			{
				SoundManager.isSoundOn = value;
			}
		}
	}
}
