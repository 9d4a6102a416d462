/*
 * Shows a countdown to a fixed end time in a label, redrawn on every tick of the shared per-second
 * signal while enabled; startTimer sets the target and draws at once.
 */
using UnityEngine;

public class BackwardTimer : MonoBehaviour
{
	public CandyLabel timerLabel;
	private long endTime;

	void OnEnable ()
	{
		EachSecond.Instance.signalEachSecond.AddListener (updateTimer);
	}

	void OnDisable ()
	{
		EachSecond.Instance.signalEachSecond.RemoveListener (updateTimer);
	}

	public void startTimer(long end_time)
	{
		this.endTime = end_time;
		updateTimer ();
	}

	private void updateTimer()
	{
		// An endTime of zero means no timer has been started, so the label is left as it is.
		if ((!timerLabel) || (endTime == 0))
			return;

		long milliseconds = endTime - TimeUtilsMS.Now;
		// Once the end time has passed, the label shows zero rather than a negative span.
		if (milliseconds <= 0) {
			milliseconds = 0;
		}
		timerLabel.text = TimeFormatMS.millisecondsToTime (milliseconds, true);
	}
}
