/*
 * A task waiting on its timer (the state with server id 1). Times are client milliseconds. The
 * timer counts as finished once its end has passed, or when the player lets the task go on.
 * Finishing early costs one coin for each minute left, started minutes included.
 */
using UnityEngine;

public class TimerInfo {
	public SerTask task;
	public long duration;
	public long finishedAtTime;

	private bool _finished;

	public bool finished {
		get { return _finished || getSecondsTillEnd() <= 0; }
		set { _finished = value; }
	}

	public long getSecondsTillEnd() {
		long left = finishedAtTime - TimeUtilsMS.Now;
		return left > 0 ? (left + 999) / 1000 : 0;
	}

	public int coinsToFinish {
		get { return Mathf.CeilToInt(getSecondsTillEnd() / 60.0f); }
	}
}
