/*
 * One persistent object that outlives scene changes and serves plain classes with time: a tick
 * once per second of game time, pause and resume signals, delayed and next-frame callbacks, and a
 * place to run coroutines. It is created on first use on its own GameObject, or adopts the one the
 * start-up made. Stored key-values are flushed on each tick, on pause and on quit, since most
 * writers never flush.
 */
using System.Collections;
using UnityEngine;

public class EachSecond : MonoBehaviour
{
	public SignalVoid signalEachSecond = new SignalVoid();
	public SignalVoid signalOnPause = new SignalVoid();
	public SignalVoid signalOnResume = new SignalVoid();

	/// <summary>
	/// Whole seconds of Time.time already signalled.
	/// </summary>
	private int _last_second;

	private static EachSecond _instance;

	void Awake()
	{
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		_last_second = (int)Time.time;
	}

	void Update()
	{
		int second = (int)Time.time;
		// A long frame that spans several seconds gives one tick; listeners read the clock
		// themselves.
		if (second > _last_second) {
			_last_second = second;
			signalEachSecond.Invoke();
			KeyValue.flush();
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			signalOnPause.Invoke();
			KeyValue.flush();
		} else {
			signalOnResume.Invoke();
		}
	}

	void OnApplicationQuit()
	{
		KeyValue.flush();
	}

	void OnDestroy()
	{
		if (_instance == this) {
			_instance = null;
		}
	}

	private IEnumerator waitAndRun(float seconds, CallbackVoid callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}

	private IEnumerator nextFrameRun(CallbackVoid callback)
	{
		yield return 0;
		callback();
	}

	/// <summary>
	/// Runs the callback once, seconds of game time from now.
	/// </summary>
	public static void waitSeconds(float seconds, CallbackVoid callback)
	{
		Instance.StartCoroutine(Instance.waitAndRun(seconds, callback));
	}

	public static void onNextFrame(CallbackVoid callback)
	{
		Instance.StartCoroutine(Instance.nextFrameRun(callback));
	}

	/// <summary>
	/// Runs the callback once the start-up splash has gone. No splash is shown here, so the
	/// callback runs at once.
	/// </summary>
	public static void onSplashScreenGone(CallbackVoid callback)
	{
		callback();
	}

	public static void startCoroutine(IEnumerator routine)
	{
		Instance.StartCoroutine(routine);
	}

	public static EachSecond Instance
	{
		get
		{
			if (_instance == null)
			{
				var obj = new GameObject("EachSecond");
				// Awake adopts the new component and keeps it across scenes.
				_instance = obj.AddComponent<EachSecond>();
			}
			return _instance;
		}
	}
}
