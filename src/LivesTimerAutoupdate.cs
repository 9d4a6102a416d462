/*
 * Shows the time until the next life in a label, following the life manager's change signal while
 * enabled. Unlimited lives show the time formatted with the true flag; full lives show the
 * translated "Full" text; otherwise the time is formatted with the false flag.
 */
using UnityEngine;

public class LivesTimerAutoupdate : MonoBehaviour
{
	/// <summary>
	/// Translated "Full" text, fetched on first need and then reused.
	/// </summary>
	private string _full_text;

	public UILabel timerLabel;

	private void OnEnable()
	{
		LifeManager.Instance.signalOnTimeToNextChanged.AddListener(new UnityEngine.Events.UnityAction<long>(this.updateTimer));
		this.updateTimer(LifeManager.Instance.timeToNext);
	}

	private void OnDisable()
	{
		LifeManager.Instance.signalOnTimeToNextChanged.RemoveListener(new UnityEngine.Events.UnityAction<long>(this.updateTimer));
	}

	private void updateTimer(long time_to_next)
	{
		if (!this.timerLabel)
		{
			return;
		}
		string text = null;
		// Unlimited lives are checked before full lives, so when both hold, the timer is shown.
		if (LifeManager.Instance.isUnlimitedLives())
		{
			text = TimeFormatMS.millisecondsToTime(time_to_next, true);
		}
		else if (LifeManager.Instance.isFullLife())
		{
			if (this._full_text == null)
			{
				this._full_text = Translation._("Full");
			}
			text = this._full_text;
		}
		else
		{
			text = TimeFormatMS.millisecondsToTime(time_to_next, false);
		}
		this.timerLabel.text = text;
	}
}
