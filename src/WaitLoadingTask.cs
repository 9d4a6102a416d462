/*
 * Loading task that only waits _wait seconds, reporting progress each frame from a coroutine; e.g.
 * a 0.5 s wait at 0.25 s elapsed reports 50, then 100 and the callback at the end.
 */
using UnityEngine;
using System.Collections;

public class WaitLoadingTask : LoadingTask {
	
	public WaitLoadingTask(float seconds_per_percent) {
		_wait = seconds_per_percent;
	}
	
	CallbackPercents _percents;
	CallbackVoid _callback;
	
	float _wait = 0.1f;
	
	public void prepare () {
	}
	
	IEnumerator runTask() {
		float passed = 0f;
		while (passed < _wait) {
			_percents((int)(passed*100 / _wait));
			yield return 0;
			passed += Time.deltaTime;
		}
		_percents(100);
		_callback();
	}
	
	public void start (CallbackPercents percents, CallbackVoid callback) {
		_percents = percents;
		_callback = callback;
		
		EachSecond.startCoroutine(runTask());
	}
	
}
