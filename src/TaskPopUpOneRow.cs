/*
 * One row of the task pop-up. createRow picks the button layout from the task's timer. A finished
 * timer shows a free finish, and a running timer shows a coin finish with its cost and the minutes
 * left. With no timer, the row shows the do-it button priced at the task's stars. The left part
 * shows a progress bar for multi-part tasks and a large title otherwise, and the icon comes from
 * the map config. Every button ends in onClick, which passes the task and timer to onDoClick.
 */
using UnityEngine;

public class TaskPopUpOneRow : MonoBehaviour {

	public enum ButtonMode{FinishSimple, FinishWithTimer, DoIt, RedirectGame, Done, FinishWithTimerFinished}
	public enum LeftPartMode{DescriptionSimple, DescriptionWithProgress}

	[Header("Task PopUp Common config")]
	public UI2DSprite taskIcon;

	[Header("Mode FinishSimple config")]
	public CandyButton finishSimpleButton;

	[Header("Mode FinishWithTimer config")]
	public CandyLabel timerTitle;
	public CandyButton finishButtonforTimer;
	public CandyButton approveFinishForTimer;

	[Header("Mode DoIt config")]
	public CandyButton doItButton;

	[Header("Mode RedirectGame config")]
	public CandyButton redirectButton;

	[Header("Mode DescriptionSimple config")]
	public CandyLabel taskBigTitle;

	[Header("Mode DescriptionWithProgress config")]
	public CandyLabel taskShortTitle;
	public CandyLabel taskProgress;
	public UIProgressBar task_progress;

	/// <summary>
	/// The tween manager is not serialized, so the owner must assign it before removeTask or
	/// showArriveAnimation runs.
	/// </summary>
	[System.NonSerialized]
	public UTweenManager tween;
	public UTweenable node;

	/// <summary>
	/// The layout subclasses are non-generic so Unity can serialize them as fields.
	/// </summary>
	[System.Serializable]
	public class Layout : MultipleLayouts<ButtonMode> {}
	public Layout buttonModes;

	[System.Serializable]
	public class Layout2 : MultipleLayouts<LeftPartMode> {}
	public Layout2 leftPartModes;

	private TimerInfo taskTimerInfo;
	private SerTask task;

	public delegate void ClickHandler(SerTask task, TimerInfo task_timer);
	public ClickHandler onDoClick;

	public void createRow(SerTask info)
	{
		task = info;
		taskTimerInfo = TaskManager.Instance.getTaskTimer (info);
		// A null timer selects the DoIt layout. Listeners are added on each createRow call.
		if (taskTimerInfo != null)
		{
			if (taskTimerInfo.finished)
			{
				buttonModes.layout = ButtonMode.FinishWithTimerFinished;
				approveFinishForTimer.signalOnClick.AddListener (onFreeFinishClick);
			} else {
				buttonModes.layout = ButtonMode.FinishWithTimer;
				finishButtonforTimer.signalOnClick.AddListener (onCoinsFinishClick);
				finishButtonforTimer.setCoinsQuantity (taskTimerInfo.coinsToFinish);
				timerTitle.text = TaskManager.formatTimeMinutes (taskTimerInfo.getSecondsTillEnd ());
			}
		} else {
			buttonModes.layout = ButtonMode.DoIt;
			doItButton.signalOnClick.AddListener (onClick);
			doItButton.setCoinsQuantity (info.stars);
		}

		if (task.isMultiPart)
		{
			leftPartModes.layout = LeftPartMode.DescriptionWithProgress;
			taskShortTitle.text = Translation._(info.title);
			taskProgress.text = info.doneParts +" / "+ info.totalParts;
			// For example, 2 of 5 parts shows "2 / 5" and a bar at 0.4. The float casts prevent
			// integer division from giving 0.
			task_progress.value = (float)info.doneParts / (float)info.totalParts;
		} else {
			leftPartModes.layout = LeftPartMode.DescriptionSimple;
			taskBigTitle.text = Translation._(info.title);
		}

		taskIcon.sprite2D = MapConfig.Instance.tasks.getValue(info.icon);
	}

	public void onFreeFinishClick()
	{
		// The timer is marked finished before the handler is notified.
		taskTimerInfo.finished = true;
		onClick ();
	}

	public void onCoinsFinishClick()
	{
		onClick ();
	}

	public void prepareToRemove()
	{
		buttonModes.layout = ButtonMode.Done;
	}

	public void removeTask(CallbackVoid callback)
	{
		tween.stopAllActions (node);
		// The row waits 0.3 seconds and fades out over 0.5 seconds. It is then deactivated, and
		// the callback runs before the object is destroyed.
		tween.runAction (node,
			UTweenAction.DelayTime (0.3f)
			.then (UTweenAction.FadeToWidget (0.5f, 0))
			.then (UTweenAction.CallFunc (delegate() {
				gameObject.SetActive(false);
				callback();
				NGUITools.Destroy(gameObject);
				}))
			, 0
			);
	}

	public void showArriveAnimation()
	{
		// Earlier actions are stopped, and the row starts fully transparent before fading in over
		// one second.
		tween.stopAllActions (node);
		node.setAlphaWidget (0f);
		tween.runAction (node,
			UTweenAction.FadeToWidget (1f, 1)
			, 0
			);
	}
		
	#region Events
	void onClick()
	{
		// Without a handler, the click is ignored.
		if (onDoClick != null)
		{
			onDoClick (task, taskTimerInfo);
		}
	}
	#endregion
}
