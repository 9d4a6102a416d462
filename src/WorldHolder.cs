/*
 * A lazily created singleton that holds the world, tasks and dialogs parsed from Resources text
 * assets. loadWorld reads only the parts still missing, so repeat calls cost little. The get
 * methods use tasks, so loadWorld must run first. They turn a list of completed tasks into
 * per-group states, hero spawn points and timers for the renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldHolder
{
	public SerWorld world;
	public SerAllTasks tasks;
	public SerAllDialogs dialogs;

    private static WorldHolder instance;

    public static WorldHolder Instance
    {
        get
        {
            if (instance == null)
                instance = new WorldHolder();
            return instance;
        }
    }
	
	/// <summary>
	/// The callback runs synchronously after loading, even when nothing had to be read.
	/// </summary>
	public void loadWorld(CallbackVoid callback = null) {
		if (world == null) {
			readWorldFromFile();
		}
		if (tasks == null) {
			readTasksFromFile();
		}
		if (dialogs == null) {
			readDialogsFromFile();
		}
		if (callback != null) {
			callback();
		}
	}
	
	private void readWorldFromFile() {
		world = readResouceFromFile<SerWorld>("world");
	}
	private void readTasksFromFile() {
		tasks = readResouceFromFile<SerAllTasks>("tasks");
	}
	private void readDialogsFromFile() {
		dialogs = readResouceFromFile<SerAllDialogs>("dialogs");
	}
	
	/// <summary>
	/// Loads a text asset by Resources path (no extension) and parses it as T.
	/// </summary>
	private T readResouceFromFile<T>(string file_name) where T : JSONSupport, new() {	
		TextAsset loader = Resources.Load<TextAsset>(file_name);
		JSONObject json = new JSONObject(loader.text);
		return JSONObject.read<T>(json);
	}

	/// <summary>
	/// Skips unknown tasks, tasks without a group, and server ids with no state. A later task for
	/// the same group overwrites an earlier one: if task 5 maps server id 2 to "built" in group
	/// "mill", the result holds mill → "built".
	/// </summary>
	public Dictionary<string, string> getWorldState(List<CompletedTask> list) {
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach(CompletedTask item in list) {
			SerTask task_info = tasks.getTaskById(item.taskId);
			if (task_info != null) {
				if (task_info.groupId != null) {
					string state = task_info.getStateByServerId(item.serverId);
					if (state != null) {
						result[task_info.groupId] = state;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Every day before the current one adds its points, and later days overwrite earlier ones. On
	/// the current day, only points with taskId 0 or a completed task count. The loop stops at the
	/// first day not before the current one. With no current day, all days count. For example, hero
	/// A has p1 on day 1 and p2 on day 2, and on current day 3 a point p3 waits on an unfinished
	/// task 7, so A stays at p2.
	/// </summary>
	public Dictionary<string, string> getHeroSpawningPoints(List<CompletedTask> list) {
        Dictionary<int, int> tasksDone = TaskManager.Instance.createDoneMap(list);
		SerTaskDay current_day = TaskManager.Instance.getCurrentDayQuick(tasksDone);
		Dictionary<string, string> result = new Dictionary<string, string>();

		foreach(SerTaskDay day in tasks.days) {
			if (current_day == null || day.dayId < current_day.dayId) {
				foreach(SerTaskSpawningPoint item in day.spawningPoints) {
					result[item.heroId] = item.isoId;
				}
			} else {
				break;
			}
		}
		if (current_day != null) {
			foreach(SerTaskSpawningPoint item in current_day.spawningPoints) {
				if (item.taskId == 0 || tasksDone.ContainsKey(item.taskId)) {
					result[item.heroId] = item.isoId;
				}
			}
		}
		return result;
	}

	public Dictionary<string, TimerInfo> getTimerGroups(List<CompletedTask> list) {
		Dictionary<string, TimerInfo> result = new Dictionary<string, TimerInfo>();
		foreach(CompletedTask item in list) {
			SerTask task_info = tasks.getTaskById(item.taskId);
			// Only entries with serverId 1 give a timer, one per group, and the last one wins.
			if (task_info != null && task_info.groupId != null && item.serverId == TaskManager.TimerServerId) {
				TimerInfo info = TaskManager.Instance.getTaskTimer(task_info);
				if (info != null) {
					result[task_info.groupId] = info;
				}
			}
		}
		return result;
	}
    public LoadingTask getLoadingTask() {
        return LoadingTaskSimple.create(loadWorld);
    }
}
