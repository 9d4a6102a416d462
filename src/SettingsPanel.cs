/*
 * Collapsible settings panel. The open button grows the hidden part and shrinks itself away, and
 * the close button does the reverse. The quit button forwards to signalLeaveLevelClick. Both
 * buttons stay disabled during a tween, and the callback at its end re-enables the button shown. A
 * block counter lets other code keep the open button disabled; setting isEnabled false adds one
 * block, and true removes one.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour
{
	public UTweenable hiddenPart;
	public GGButton closeButton;
	public GGButton openButton;
	public GGButton quitButton;
	public UTweenable openButtonTweenable;
	public UTweenManager tween;

	[System.NonSerialized]
	public SignalVoid signalLeaveLevelClick = new SignalVoid();

	/// <summary>
	/// Number of outstanding blockPanel calls; the open button stays disabled while it is above
	/// zero.
	/// </summary>
	private int blocked;

	private void Start()
	{
		if (this.hiddenPart != null)
		{
			// The hidden part starts invisible; without it, the open and close buttons are never
			// wired.
			this.hiddenPart.setAlphaWidget(0f);
			this.closeButton.signalOnClick.AddListener(new UnityEngine.Events.UnityAction(this.hideSettingsPanel));
			this.openButton.signalOnClick.AddListener(new UnityEngine.Events.UnityAction(this.showOpenSettingPanel));
		}
		if (this.quitButton != null)
		{
			ExtendUnityEvent.AddListener(this.quitButton.signalOnClick, this.signalLeaveLevelClick);
		}
	}

	public void hideSettingsPanel()
	{
		if (this.hiddenPart != null)
		{
			this.closeButton.isEnabled = false;
			this.openButton.isEnabled = false;
			// After 0.3 s the open button scales back to 1 over 0.4 s, and only then is it
			// re-enabled, unless the panel was blocked in the meantime.
			this.tween.runAction(this.openButtonTweenable, UTweenAction.DelayTime(0.3f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.4f, 1f))).then(UTweenAction.CallFunc(delegate
			{
				this.openButton.isEnabled = this.blocked == 0;
			})), 0);
			// Runs alongside the open-button tween, shrinking the hidden part to zero.
			this.tween.runAction(this.hiddenPart, UTweenAction.Ease(Easing.EaseInBack, UTweenAction.ScaleTo(0.4f, 0f)), 0);
		}
	}

	private void showOpenSettingPanel()
	{
		if (this.hiddenPart != null)
		{
			this.closeButton.isEnabled = false;
			this.openButton.isEnabled = false;
			// Made visible at zero scale so the grow animation starts from nothing.
			this.hiddenPart.setAlphaWidget(1f);
			this.hiddenPart.setScale(new Vector2(0f, 0f));
			// The close button is enabled only after the grow finishes, so closing cannot start
			// mid-open.
			this.tween.runAction(this.hiddenPart, UTweenAction.DelayTime(0.3f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.4f, 1f))).then(UTweenAction.CallFunc(delegate
			{
				this.closeButton.isEnabled = true;
			})), 0);
			this.hiddenPart.gameObject.SetActive(true);
			this.tween.runAction(this.openButtonTweenable, UTweenAction.Ease(Easing.EaseInBack, UTweenAction.ScaleTo(0.4f, 0f)), 0);
		}
	}

	public void blockPanel()
	{
		this.blocked++;
		if (this.openButton != null)
		{
			// Disables the open button at once; a running close tween's callback also reads
			// blocked and keeps it disabled.
			this.openButton.isEnabled = false;
		}
	}

	public void unBlockPanel()
	{
		// Extra unblocks are ignored, so the counter never goes negative.
		if (this.blocked > 0)
		{
			this.blocked--;
		}
		if (this.blocked == 0 && this.openButton != null)
		{
			this.openButton.isEnabled = true;
		}
	}

	public bool isEnabled
	{
		set
		{
			if (value)
			{
				this.unBlockPanel();
			}
			else
			{
				this.blockPanel();
			}
		}
	}
}
