/*
 * Groups state changes by start time, then startTasks schedules one delayed callback for each
 * distinct time and empties the map. When a callback runs, a change with newState 1 ends the
 * animation through animation_end_callback, and every other change goes to onStateChangeStart.
 */
using System.Collections.Generic;
using UnityEngine;


public class TasksQueue
{
	public SortedDictionary<int,List<StateChange>> pendingStates = new SortedDictionary<int, List<StateChange>>();
	private UTweenManager tween;

	public delegate void StartStateChange(StateChange change);
	public StartStateChange onStateChangeStart;
	public CallbackVoid animation_end_callback;
	/// <summary>
	/// startTime counts milliseconds, so a change at 250 runs after 0.25 s.
	/// </summary>
	public const float FrameTime = 0.001f;

	public TasksQueue (UTweenManager tween)
	{
		this.tween = tween;
	}


	public void addStateChange(StateChange change)
	{
		if(!pendingStates.ContainsKey(change.startTime))
		{
			pendingStates[change.startTime] = new List<StateChange>();
		}
		
		pendingStates[change.startTime].Add(change);
	}
	
	void planList(int delay, List<StateChange> states)
	{
		// The closure keeps its own reference to the list, so clearing pendingStates later does
		// not remove the changes already scheduled.
		CallbackVoid callback = delegate
		{
			foreach(StateChange state in states)
			{
				// The end marker clears pending changes and fires the end callback; changes after
				// it in the same list still run. onStateChangeStart must be set before any other
				// change fires.
				if(state.newState == SystemStates.AnimationEnd) taskHasEnded();
				else onStateChangeStart(state);
			}
		};
		
		tween.delayTime(delay * FrameTime, callback);
	}
	
	public void startTasks()
	{
		foreach(var i in pendingStates.Keys)
		{
			planList(i, pendingStates[i]);
		}
		
		// The map is emptied after scheduling, so changes added later form the next batch.
		pendingStates.Clear();
	}
	
	void taskHasEnded()
	{
		pendingStates.Clear();
		
		if(animation_end_callback != null)
			animation_end_callback();
	}
}
