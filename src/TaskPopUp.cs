/*
 * Shows the current day's task list with a progress bar, or a congratulations screen when no day
 * remains. On opening it compares the active tasks with the ids saved from the last viewing and
 * keeps that order. Tasks that dropped out are removed with a delayed animation, new tasks are
 * brought in one by one, and then the new visible set and progress are saved. Clicking a row
 * finishes the task, continues or speeds up its timer, or sends the player to get more stars.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class TaskPopUp : PopUp {
	[Header("TaskPopUp config")]
	public UI2DSprite currentDayIcon;
	public CandyLabel currentDayTitle;
	public CandyLabel currentDayPercentage;
	public UIProgressBar currentDayPercentageProgress;
	public GameObject oneItemPrefab;
	public UITable itemList;
	public UIPanel scrollView;
	public UTweenManager tween;
	public CandyLabel noTasksTitle;
	public Transform heroSprite1;
	public Transform heroSprite2;
    public Transform dayBorder;
    public Transform tutorialArrow;

	private SerTaskDay day;
	private List<SerTask> tasks;
	private float nextPercents;
	private float nextPercents_speed;



	public class Params
	{
		public bool showTutorialArrow = false;
	}

	private void init(Params args)
	{
        // The tutorial arrow is shown only when the caller asks for it; showTaskIcon passes
        // default params, so the arrow stays hidden there.
        if (args.showTutorialArrow)
        {
            tutorialArrow.gameObject.SetActive(true);
        }
        else
        {
            tutorialArrow.gameObject.SetActive(false);
        }
    }
	
	void Start () {
		day = TaskManager.Instance.getCurrentDay ();
		tasks = TaskManager.Instance.getActiveTasks ();

		title = Translation._ ("Tasks");

		NGUITools.DestroyChildren (itemList.transform);
		// Set one above myDepth so the scrolled rows draw over the pop-up itself.
		scrollView.depth = myDepth + 1;

		if (day != null) {
			heroSprite1.gameObject.SetActive(false);
			heroSprite2.gameObject.SetActive(false);

			currentDayTitle.text = Translation._ ("Day") + " " + day.dayId;
			currentDayIcon.sprite2D = MapConfig.Instance.tasks.getValue (day.dayIcon);

			showStartAnimations ();
		} else {
			currentDayTitle.text = Translation._ ("Congratulation");
			noTasksTitle.text = Translation._ ("Congratulations. Looks like you have passed all the game levels."
			                                   +" We will add new levels very soon.");

			heroSprite1.gameObject.SetActive(true);
			heroSprite2.gameObject.SetActive(true);
            dayBorder.gameObject.SetActive(false);

        }

	}

	private TaskPopUpOneRow showOneTask(SerTask task_info)
	{
		// Each row gets the shared tween manager and the click handler before createRow fills it.
		GameObject task_row = NGUITools.AddChild (itemList.gameObject, oneItemPrefab);
		TaskPopUpOneRow row = task_row.GetComponent<TaskPopUpOneRow> ();
		row.tween = tween;
		row.onDoClick = onTaskDoClick;

		row.createRow (task_info);

		return row;
	}

	private void updateTaskList()
	{
		itemList.Reposition ();
		scrollView.Refresh ();
	}


	/// анимации - показывать новые / уходящие. выполненые сразу
	/// при запуске - запомнить с какими были при первом входе
	/// 
	void showStartAnimations()
	{
		ShownTasksState shown_state = TaskManager.Instance.getShownTasksState ();

		updateDayProgress (shown_state);

		// Worked example: saved [1,2,3], active [2,3,4]. The order becomes 1,2,3,4. Task 1 is
		// fetched by id and removed at 0.3 s, which pushes the delay to 1.8 s. Tasks 2 and 3
		// appear at once, and task 4 arrives at 1.8 s. The saved set becomes [2,3,4].
		var map_id2task = new Dictionary<int, SerTask> ();
		var task_ids_removed = new List<int>();
		var task_ids_new = new List<int>();
		foreach (var task in tasks) {
			map_id2task[task.taskId] = task;
			if (shown_state.visibleTasks.Contains(task.taskId) == false) {
				task_ids_new.Add(task.taskId);
			}
		}

		// Previously shown tasks keep their old order, and new ones go to the end.
		List<SerTask> all_tasks_with_order = new List<SerTask> ();
		foreach (var task_id in shown_state.visibleTasks) {
			if (map_id2task.ContainsKey(task_id) == false) {
				task_ids_removed.Add(task_id);
				all_tasks_with_order.Add(TaskManager.Instance.getTaskById(task_id));
			}
			else {
				all_tasks_with_order.Add(map_id2task[task_id]);
			}
		}

		foreach (var task_id_new in task_ids_new) {
			all_tasks_with_order.Add(map_id2task[task_id_new]);
		}
		
		// One running delay is shared by removals and arrivals, so each waits for the ones before
		// it.
		float delayToShowNewTask = 0.3f;
		float delayNewNextTask = 0.8f;
		float delayTwoOldTasks = 1.5f;

		// Rebuilt below: removed ids are left out, and new ids are added before their row appears,
		// so the state is saved even if the pop-up closes first.
		shown_state.visibleTasks.Clear ();

		foreach (var task in all_tasks_with_order) {
			int id = task.taskId;

			if (task_ids_new.Contains(id)) {
				showOneTaskLater(task, delayToShowNewTask);
				delayToShowNewTask += delayNewNextTask;

				shown_state.visibleTasks.Add(id);
			}
			else {
				TaskPopUpOneRow row = showOneTask(task);

				if (task_ids_removed.Contains(id)) {
					removeTaskInteractive(row, delayToShowNewTask);
					delayToShowNewTask += delayTwoOldTasks;
				}
				else {
					shown_state.visibleTasks.Add(id);
				}
			}
		}

		TaskManager.Instance.saveShownTasksState (shown_state);
	}
	
	private void removeTaskInteractive(TaskPopUpOneRow row, float delay)
	{
		row.prepareToRemove ();
		// Both steps check hideStarted, so nothing touches the rows once the pop-up is hiding.
		EachSecond.waitSeconds (delay, new CallbackVoid (() => {
			if(hideStarted == false)
				row.removeTask(new CallbackVoid(()=>{
					if(hideStarted == false)
						updateTaskList();
				}));
		})
		);
	}


	private void showOneTaskLater(SerTask task, float delay)
	{
		EachSecond.waitSeconds (delay, new CallbackVoid (() => {
			if(hideStarted == false)
			{
				TaskPopUpOneRow row = showOneTask(task);
				row.showArriveAnimation();
				updateTaskList();
			}
		})
		);
	}

	private int getTasksStars(List<SerTask> tasks)
	{
		int total_stars = 0;
		foreach (var task in tasks) {
			total_stars += task.stars;
		}

		return total_stars;
	}


	public void updateDayProgress(ShownTasksState state)
	{
		// Worked example: saved 0.25 with a day worth 8 stars and 4 done gives 0.5, so the bar
		// starts at 25% and Update eases it to 50%. A saved value above the new one is lowered, so
		// the bar never animates down.
		float old_progress = state.dayPercents;
		
		float total_day_stars = getTasksStars (day.tasks);
		float total_done_stars = getTasksStars(TaskManager.Instance.getDoneTasks(day.tasks));
		
		float new_progress = total_done_stars / total_day_stars;
		if (old_progress > new_progress) {
			old_progress = new_progress;
		}

		DayPercents = old_progress;
		nextPercents = new_progress;	
		state.dayPercents = new_progress;		// обновили, чтобы сразу сохранить
	}

	private float DayPercents
	{
		get{
			return currentDayPercentageProgress.value;
		}
		set{
			// Rounds to a whole percent, for example 0.456 shows 46%.
			currentDayPercentage.text = Mathf.RoundToInt(value * 100) + "%";
			currentDayPercentageProgress.value = value;
		}
	}

	private void onTaskDoClick(SerTask task, TimerInfo timer_info)
	{
		// A timer takes precedence: a finished timer continues the task, and a running one means a
		// paid speed-up. Without a timer the task is finished if allowed; otherwise the player is
		// sent to earn stars.
		if (timer_info != null) {
			if(timer_info.finished)
			{
				continueTaskExecutionAfterTimer(task);
			}
			else { // платный старт
				takeCoinsAndContinueTask(task, timer_info);
			}
		}
		else if (TaskManager.Instance.canFinishTask(task)) {
			finishTask(task);
		}
		else {
			showNotEnoughStarsPopUp ();
		}
	}
	
	private void finishTask(SerTask task)
	{
		TaskManager.Instance.startTaskAnimation (task, 
		                                         new CallbackSuccess ((bool success) => { 
			Debug.Log ("Task done="+success);
		})
		);
	
		hide ();
	}

	private void showNotEnoughStarsPopUp()
	{
		ChooseLevelScene scene = GameScene.activeScene as ChooseLevelScene;
		// Outside the level choice scene nothing happens and the pop-up stays open.
		if (scene != null)
		{
			hide (); // спрятать это окно
			scene.onStarsClick();
		}
	}
	
	public void continueTaskExecutionAfterTimer(SerTask task)
	{
		TaskManager.Instance.continueTaskAnimation (task, 
		                                            new CallbackSuccess ((bool success) => { 
			Debug.Log ("Task done="+success);
		})
		);
		hide ();
	}

	public void takeCoinsAndContinueTask(SerTask task, TimerInfo timer_info)
	{
		TaskManager.Instance.speedUpTask (task, timer_info,
		                                  new CallbackSuccess ((bool success) => { 
			// The pop-up stays open if the speed-up fails.
			if(success)
				hide ();
		})
		);
	}




	void Update () {
		float current = DayPercents;
		
		// Only moves upward, easing with a 0.5 second smooth time; nextPercents stays 0 on the
		// congratulations screen, so the bar never moves there.
		if (nextPercents > current) {
			DayPercents = Mathf.SmoothDamp(current, nextPercents, ref nextPercents_speed, 0.5f);
		}
	}



	public static void showTaskIcon(ChooseLevelScene scene)
	{
		scene.taskIcon.createTaskIcon ();

		// Each click opens a fresh pop-up with default params.
		scene.taskIcon.signalTaskIconClick.AddListener (() => {
			Params args = new Params();
			showTasksPopUp (args, scene);
		});
	}


	public static void showTasksPopUp(Params args,
	                                  ChooseLevelScene scene)
	{
		createPopUp (scene, args, popup => {
			// The icon's attention state is refreshed both when the pop-up opens and when it
			// closes.
			scene.taskIcon.refreshTaskAttention();

			popup.signalOnClose.AddListener (() => {
				scene.taskIcon.refreshTaskAttention ();
			});
		});
	}
	


	public static void createPopUp(GameScene parent, Params args,
	                               Callback<TaskPopUp> callback)
	{
		PopUp.openPopUp<TaskPopUp> (parent, "TaskPopUp", popup => {
			popup.init(args);
			callback.Invoke(popup);
		});
    }
}
