/*
 * Shows the remaining time on a label, refreshed by the shared per-second signal while enabled. An
 * end time of zero clears the label.
 */
using UnityEngine;

public class TextTimer : MonoBehaviour {
	public CandyLabel targetLabel;
	[System.NonSerialized]
	public SignalVoid signalTimeIsUp = new SignalVoid();

	private long end_time;
	public bool autoFinish = true;

	void Start () {
		updateTime();
	}

	public void setTimeEnd(long time_end) {
		end_time = time_end;
		updateTime();
	}
	
	public void OnEnable() {
		EachSecond.Instance.signalEachSecond.AddListener(updateTime);
	}

	public void OnDisable() {
		EachSecond.Instance.signalEachSecond.RemoveListener(updateTime);
	}

	void updateTime() {
		if (end_time == 0) {
			targetLabel.text = string.Empty;
		} else {
			// Milliseconds left, shown in whole seconds: 65500 gives 65. At or past the end, with
			// autoFinish, the end time resets to zero, so the signal fires once and the label
			// clears on the next tick.
			long seconds_left = end_time - TimeUtilsMS.Now;
			targetLabel.text = TaskManager.formatTimeSeconds(seconds_left/1000);
			if (autoFinish && seconds_left <= 0) {
				end_time = 0;
				signalTimeIsUp.Invoke();
			}
		}
	}
}
