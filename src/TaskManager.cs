/*
 * Book-keeping for the world's tasks, from the "tasks" data and the player's completed tasks (one
 * entry per task, kept by ApproveTaskAction). A task is done once its entry holds a server id
 * other than 1, the id of a running timer; 10 marks done without a state. The current day is the
 * first day with a task not done. Stars come from level results, less the stars of every task
 * begun. When the last task of a day is done, the day's gift is offered (CompleteDayPopUp), the
 * new day is announced (NewDayPopUp) and signalOnNewDay tells the world to change.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskManager
{
	public const int TimerServerId = 1;
	public const int DoneServerId = 10;
	private const string ShownTasksKey = "ShownTasksState_";
	private const int DayGiftCoins = 100;

	public SignalInt signalOnNewDay = new SignalInt();
	public SignalInt signalStarsChanged = new SignalInt();

	/// <summary>
	/// A day id that replaces the player's own (debug tools); 0 keeps the player's.
	/// </summary>
	public int overrideDayId = 0;

	private int _stars;

	private static TaskManager instance;

	public static TaskManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TaskManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Runs on each login, before the levels can be read; the stars signal follows the player's
	/// changes once the stars have been counted.
	/// </summary>
	public void init()
	{
		Api.Instance.signalPlayerUpdated.RemoveListener(onPlayerUpdated);
		Api.Instance.signalPlayerUpdated.AddListener(onPlayerUpdated);
		_stars = -1;
	}

	private void onPlayerUpdated(Player player)
	{
		int old_stars = _stars;
		if (old_stars >= 0 && getStarsQuantity() != old_stars)
		{
			signalStarsChanged.Invoke(_stars);
		}
	}

	private SerAllTasks tasks
	{
		get
		{
			WorldHolder.Instance.loadWorld();
			return WorldHolder.Instance.tasks;
		}
	}

	private List<CompletedTask> completedTasks
	{
		get
		{
			Player player = Api.Instance.currentPlayer;
			return player != null ? player.completedTasks : new List<CompletedTask>();
		}
	}

	#region Stars

	public int getStarsQuantity()
	{
		Player player = Api.Instance.currentPlayer;
		if (player == null)
		{
			return 0;
		}
		int stars = 0;
		int levels = player.level != null ? player.level.Count : 0;
		for (int level_id = 1; level_id <= levels; level_id++)
		{
			stars += LevelManager.Instance.getLevelStars(level_id);
		}
		foreach (CompletedTask done in player.completedTasks)
		{
			SerTask task = tasks.getTaskById(done.taskId);
			if (task != null)
			{
				stars -= task.stars;
			}
		}
		_stars = Mathf.Max(stars, 0);
		return _stars;
	}

	public bool canFinishTask(SerTask task)
	{
		return getStarsQuantity() >= task.stars;
	}

	#endregion

	#region Days and tasks

	/// <summary>
	/// taskId → serverId of the done tasks in the list; tasks on a timer are left out.
	/// </summary>
	public Dictionary<int, int> createDoneMap(List<CompletedTask> list)
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		foreach (CompletedTask item in list)
		{
			if (item.serverId != TimerServerId)
			{
				result[item.taskId] = item.serverId;
			}
		}
		return result;
	}

	/// <summary>
	/// The first day with a task not in the map, or null when every day is done.
	/// </summary>
	public SerTaskDay getCurrentDayQuick(Dictionary<int, int> tasks_done)
	{
		foreach (SerTaskDay day in tasks.days)
		{
			foreach (SerTask task in day.tasks)
			{
				if (!tasks_done.ContainsKey(task.taskId))
				{
					return day;
				}
			}
		}
		return null;
	}

	public SerTaskDay getCurrentDay()
	{
		return getCurrentDayQuick(createDoneMap(completedTasks));
	}

	/// <summary>
	/// After the last day it is one past the last day's id.
	/// </summary>
	public int getCurrentDayId()
	{
		if (overrideDayId != 0)
		{
			return overrideDayId;
		}
		SerTaskDay day = getCurrentDay();
		if (day != null)
		{
			return day.dayId;
		}
		List<SerTaskDay> days = tasks.days;
		return days.Count > 0 ? days[days.Count - 1].dayId + 1 : 0;
	}

	/// <summary>
	/// The current day's tasks not done yet whose dependencies are all done; a task on a timer
	/// stays here.
	/// </summary>
	public List<SerTask> getActiveTasks()
	{
		List<SerTask> result = new List<SerTask>();
		Dictionary<int, int> done = createDoneMap(completedTasks);
		SerTaskDay day = getCurrentDayQuick(done);
		if (day == null)
		{
			return result;
		}
		foreach (SerTask task in day.tasks)
		{
			if (!done.ContainsKey(task.taskId) && areDone(task.dependencies, done))
			{
				result.Add(task);
			}
		}
		return result;
	}

	private bool areDone(List<int> task_ids, Dictionary<int, int> done)
	{
		if (task_ids != null)
		{
			foreach (int task_id in task_ids)
			{
				if (!done.ContainsKey(task_id))
				{
					return false;
				}
			}
		}
		return true;
	}

	public List<SerTask> getDoneTasks(List<SerTask> list)
	{
		Dictionary<int, int> done = createDoneMap(completedTasks);
		List<SerTask> result = new List<SerTask>();
		foreach (SerTask task in list)
		{
			if (done.ContainsKey(task.taskId))
			{
				result.Add(task);
			}
		}
		return result;
	}

	public SerTask getTaskById(int task_id)
	{
		return tasks.getTaskById(task_id);
	}

	private bool isDone(SerTask task)
	{
		CompletedTask done = getCompletedTask(task.taskId);
		return done != null && done.serverId != TimerServerId;
	}

	private CompletedTask getCompletedTask(int task_id)
	{
		Player player = Api.Instance.currentPlayer;
		return player != null ? player.getCompletedTaskById(task_id) : null;
	}

	/// <summary>
	/// The variation task of the object's nearest state group, once that task is done.
	/// </summary>
	public SerTask getChangeVariationTask(SerObject obj)
	{
		SerGroup group = obj != null ? obj.parent : null;
		while (group != null && group.statesGroupId == null)
		{
			group = group.parent;
		}
		if (group == null)
		{
			return null;
		}
		SerTask task = tasks.getVariationTaskForGroup(group.statesGroupId);
		if (task != null && isDone(task))
		{
			return task;
		}
		return null;
	}

	#endregion

	#region Tasks pop-up state

	public ShownTasksState getShownTasksState()
	{
		return JSONObject.read<ShownTasksState>(new JSONObject(KeyValue.readString(shownTasksKey, "{}")));
	}

	public void saveShownTasksState(ShownTasksState state)
	{
		KeyValue.writeString(shownTasksKey, state.toJSON().ToString());
	}

	private string shownTasksKey
	{
		get
		{
			Player player = Api.Instance.currentPlayer;
			return ShownTasksKey + (player != null ? player.playerId : string.Empty);
		}
	}

	/// <summary>
	/// True when an active task has not been shown in the tasks pop-up yet.
	/// </summary>
	public bool hasNewTasks()
	{
		ShownTasksState state = getShownTasksState();
		foreach (SerTask task in getActiveTasks())
		{
			if (!state.visibleTasks.Contains(task.taskId))
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Doing tasks

	public void approveTask(int task_id, int server_id, long end_time_server)
	{
		ApiLevel.Instance.approveTask(task_id, server_id, end_time_server);
	}

	/// <summary>
	/// Server time, in milliseconds, that a timer of that many seconds started now ends at.
	/// </summary>
	public long getTaskEndTime(int seconds)
	{
		return Api.Instance.clientTimeToServer(TimeUtilsMS.Now + seconds * 1000L);
	}

	/// <summary>
	/// The callback runs when the task's actions have played (or stopped at a timer).
	/// </summary>
	public void startTaskAnimation(SerTask task, CallbackSuccess callback)
	{
		TasksActionViewer viewer = TasksActionViewer.Instance;
		if (viewer == null)
		{
			callback(false);
			return;
		}
		viewer.showTaskActions(task, delegate() {
			onTaskActionsPlayed(task, false);
			callback(true);
		});
	}

	/// <summary>
	/// Plays the actions after the task's timer.
	/// </summary>
	public void continueTaskAnimation(SerTask task, CallbackSuccess callback)
	{
		TasksActionViewer viewer = TasksActionViewer.Instance;
		if (viewer == null)
		{
			callback(false);
			return;
		}
		viewer.continueTaskActionAfterTimer(task, delegate() {
			onTaskActionsPlayed(task, true);
			callback(true);
		});
	}

	/// <summary>
	/// Pays the coins for the time left, then goes on with the task; the callback says whether it
	/// was paid and comes before the actions play.
	/// </summary>
	public void speedUpTask(SerTask task, TimerInfo timer, CallbackSuccess callback)
	{
		if (timer.finished)
		{
			continueTaskAnimation(task, delegate(bool success) {});
			callback(true);
			return;
		}
		CoinsManager.Instance.useCoinsOffline(PaymentCategory.TaskTimer, timer.coinsToFinish, delegate(bool success) {
			if (success)
			{
				timer.finished = true;
				continueTaskAnimation(task, delegate(bool done) {});
			}
			callback(success);
		});
	}

	/// <summary>
	/// The task's timer while its entry holds the timer state, else null.
	/// </summary>
	public TimerInfo getTaskTimer(SerTask task)
	{
		CompletedTask done = getCompletedTask(task.taskId);
		if (done == null || done.serverId != TimerServerId)
		{
			return null;
		}
		TimerInfo info = new TimerInfo();
		info.task = task;
		info.duration = task.getTimerTime();
		info.finishedAtTime = Api.Instance.serverTimeToClient(done.endTime);
		return info;
	}

	/// <summary>
	/// A building's timer was tapped: a finished timer lets the task go on, else the player may
	/// pay to finish it.
	/// </summary>
	public void onTimerClick(TimerInfo info)
	{
		if (info.finished)
		{
			continueTaskAnimation(info.task, delegate(bool success) {});
			return;
		}
		if (GameScene.activeScene != null)
		{
			SpeedUpPopUp.Params args = new SpeedUpPopUp.Params();
			args.timerInfo = info;
			SpeedUpPopUp.createPopUp(GameScene.activeScene, args, delegate(SpeedUpPopUp popup) {});
		}
	}

	/// <summary>
	/// A task whose actions saved no state is marked done here, as is one whose timer state
	/// outlived the actions after it. Then the day may be over.
	/// </summary>
	private void onTaskActionsPlayed(SerTask task, bool after_timer)
	{
		CompletedTask done = getCompletedTask(task.taskId);
		if (done == null || (after_timer && done.serverId == TimerServerId))
		{
			approveTask(task.taskId, DoneServerId, 0L);
		}
		if (isDone(task))
		{
			checkDayFinished();
		}
	}

	#endregion

	#region Day end

	/// <summary>
	/// Offers the gift of a day that is done but not yet counted in the player's finishedDay.
	/// </summary>
	private void checkDayFinished()
	{
		Player player = Api.Instance.currentPlayer;
		SerTaskDay current = getCurrentDay();
		int done_days = 0;
		foreach (SerTaskDay day in tasks.days)
		{
			if (day == current)
			{
				break;
			}
			done_days++;
		}
		if (player == null || player.finishedDay >= done_days || GameScene.activeScene == null)
		{
			return;
		}

		CompleteDayPopUp.Params args = new CompleteDayPopUp.Params();
		args.action = new FinishDayAction();
		args.action.gift = createDayGift();
		CompleteDayPopUp.create(GameScene.activeScene, args, delegate(CompleteDayPopUp popup) {
			popup.signalOnClose.AddListener(onCompleteDayClosed);
		});
	}

	private BonusGift createDayGift()
	{
		BonusGift gift = new BonusGift();
		gift.coins = DayGiftCoins;
		gift.boosters[Booster.Bomb] = 1;
		gift.boosters[Booster.Stripes] = 1;
		return gift;
	}

	private void onCompleteDayClosed()
	{
		if (getCurrentDay() != null && GameScene.activeScene != null)
		{
			NewDayPopUp.create(GameScene.activeScene, delegate(NewDayPopUp popup) {
				popup.signalOnClose.AddListener(startNewDay);
			});
		}
		else
		{
			startNewDay();
		}
	}

	private void startNewDay()
	{
		signalOnNewDay.Invoke(getCurrentDayId());
	}

	#endregion

	#region Formatting

	/// <summary>
	/// Seconds as "H:MM", part minutes counted as whole: 61 seconds gives "0:02".
	/// </summary>
	public static string formatTimeMinutes(long seconds)
	{
		long minutes = seconds > 0 ? (seconds + 59) / 60 : 0;
		return (minutes / 60) + ":" + (minutes % 60).ToString("00");
	}

	/// <summary>
	/// Seconds as "MM:SS", or "H:MM:SS" from an hour up.
	/// </summary>
	public static string formatTimeSeconds(long seconds)
	{
		return TimeFormatMS.millisecondsToTime(seconds * 1000, seconds >= 3600);
	}

	#endregion
}
