/*
 * Composite loading task that runs its children one after another, each weighted by a share of
 * total progress. prepare calls every child's prepare up front. start runs the children in
 * insertion order and reports overall percent as the finished shares plus the current child's
 * scaled progress. The callback runs after the last child.
 */
using System;
using System.Collections.Generic;

public class LoadingTaskList : LoadingTask {
	
	public LoadingTaskList() {

	}

	List<Holder> _pending_tasks = new List<Holder>();

	public void addTask(LoadingTask task, int percents) {

		Holder info = new Holder();

		info.task = task;
		info.multiplier = percents / 100f;
		info.percents = percents;

		_pending_tasks.Add(info);
	}

	public void prepare () {
		foreach (Holder h in _pending_tasks) {
			h.task.prepare();
		}
	}

	int _finished_percents;
	void processNextTask() {

		if (_pending_tasks.Count == 0) {
			percents(100);
			callback();
			return;
		}

		// Tasks are removed as they start, so the list is consumed by one run.
		Holder task = _pending_tasks[0];
		_pending_tasks.RemoveAt(0);
		processOneTask(task);
	}

	CallbackPercents percents;
	CallbackVoid callback;

	delegate void HolderDelegate(Holder task);

	void onTaskPercents(Holder task, int task_percents) {
		if (task!=null && percents != null) {
			// Example: with 30 finished and a 50-percent child at 40, this reports 30 + round(40 *
			// 0.5) = 50.
			percents(_finished_percents + (int)System.Math.Round(task_percents * task.multiplier, 0));
		}
	}

	void onTaskFinished(Holder task) {
		_finished_percents += task.percents;
		percents(_finished_percents);
		processNextTask();
	}
	
	void processOneTask(Holder task) {
		task.task.start ((task_percents) => {
			onTaskPercents(task, task_percents);
		}, () => {
			onTaskFinished(task);
		});
	}

	public void start (CallbackPercents percents, CallbackVoid callback) {
		this.percents = percents;
		this.callback = callback;
		processNextTask();
	}

	private class Holder {
		public LoadingTask task;
		public float multiplier; // from 0 to 1
		public int percents;
	}

}
