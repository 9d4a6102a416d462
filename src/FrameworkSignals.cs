/*
 * Serializable UnityEvent subclasses for no-argument, int and long signals, plus an extension that
 * makes one event invoke another.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SignalVoid : UnityEvent
{
	
}

[Serializable]
public class SignalInt : UnityEvent<int>
{
	
}

public class SignalLong : UnityEvent<long>
{
}

public static class ExtendUnityEvent
{
	public static void AddListener(this UnityEvent ev, UnityEvent other)
	{
		ev.AddListener(() =>
		{
			other.Invoke();
		});
	}
}
