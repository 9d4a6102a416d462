/*
 * Fills a progress bar between a start and end time, refreshed by a shared once-per-second signal
 * while the component is enabled. When progress reaches 1 it stops listening, shows the done
 * sprite and hides the bar. Clicks pass the attached info to the task manager.
 */
using UnityEngine;

public class BuildingTimer : MonoBehaviour {
	public TimerInfo info;

	public Sprite spriteRunning;
	public Sprite spriteDone;

	public  UI2DSprite background;
	public  GGButton   timerBtn;
	public UIProgressBar progress;

	private long _timeEnd;
	private long _timeStart;

	public void setTimeEnd(long start, long end){
		_timeEnd = end;
		_timeStart = start;
		eachSecond();
	}

	public void init(TimerInfo info){
		this.info = info;
		setTimeEnd (info.finishedAtTime - info.duration, info.finishedAtTime);
	}

	void OnEnable () {
		EachSecond.Instance.signalEachSecond.AddListener(eachSecond);
	}
	void OnDisable () {
		EachSecond.Instance.signalEachSecond.RemoveListener(eachSecond);
	}

	void Start () {
		eachSecond ();
		timerBtn.signalOnClick.AddListener (onClick);
	}

	void onClick(){
		if (info != null)
			TaskManager.Instance.onTimerClick (info);
	}

	void finishTimer(){
		OnDisable ();
		background.sprite2D = spriteDone;
		progress.gameObject.SetActive (false);
	}

	void eachSecond () {
		long now = TimeUtilsMS.Now;
		if (now < _timeStart) {
			_timeStart = now;
		}
		// Fraction of the window already elapsed: start 1000, end 5000 and now 3000 give 0.5. A
		// start later than now is first pulled back to now, so the fraction starts at 0 rather
		// than going negative.
		float prog = (float)(now - _timeStart) / (_timeEnd - _timeStart);
		if (prog > 1) {
			prog = 1;
		}
		progress.value = prog;
		if (prog >= 1){
			finishTimer ();
		}
	}

	public void hideTimer(){
		gameObject.SetActive (false);
		Destroy (gameObject);
	}
}
