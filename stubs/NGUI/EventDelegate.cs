// Stand-in for NGUI's EventDelegate: a callback held in a list that a tween or button runs.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback _callback;

	public EventDelegate(Callback call)
	{
		_callback = call;
	}

	public bool Execute()
	{
		if (_callback == null)
			return false;
		_callback();
		return true;
	}

	// Runs every delegate of a snapshot of the list, in order.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null)
				del.Execute();
		}
	}
}
