/*
 * Plays a task's action list one step at a time. Each action reports completion through a callback
 * that advances to the next one, and the run ends in callCallback, which resets state and invokes
 * the caller's callback. showTaskActions starts from the first action,
 * continueTaskActionAfterTimer resumes after the timer action, and showChangeVariationForTask
 * replays only the choose action in edit mode. Only one task runs at a time: while current_task is
 * set, any new request gets its callback at once. During a run, hero animations are paused and
 * floating dialogs stopped, and state changes go to TaskManager unless sendToServer is false.
 */
using UnityEngine;
using Isometry;

public class TasksActionViewer : MonoBehaviour 
{
	public WorldRenderer worldRenderer;
	public FloatingDialogViewer floatingDialogViewer;
    public MainDialogViewer mainDialogViewer;
	public IsoInput input;
    public GameScene parentScene;
    public UIPanel uipanel;
    public SomeTimeLaterViewer someTimeLaterViewer;

    /// <summary>
    /// When false, saveStateChange and saveStateChangeWithTimer skip approveTask, but groups still
    /// change state on screen.
    /// </summary>
    public bool sendToServer = true;
	/// <summary>
	/// Non-null for the whole length of a run. Its presence is what turns away overlapping starts.
	/// </summary>
	private SerTask current_task;
    /// <summary>
    /// True only during a variation-change run. It stops hookOnTaskFinished from firing at the end
    /// of that run.
    /// </summary>
    private bool current_edit_mode;
	/// <summary>
	/// Index into current_task.actions of the action to play next. Setting it to Count makes the
	/// run end after the current step.
	/// </summary>
	private int next_action_index;
    /// <summary>
    /// The caller's completion callback. It is cleared before being invoked, so it fires once per
    /// run.
    /// </summary>
    private CallbackVoid callback;
    /// <summary>
    /// Set by a CameraFollowHero action. While it is true, centerCameraOnGroup leaves the camera on
    /// the hero.
    /// </summary>
    private bool follow_camera_on;

    [System.NonSerialized]
    public SignalVoid signalOnTaskStarted = new SignalVoid();

    [System.NonSerialized]
    public SignalVoid signalOnTaskFinished = new SignalVoid();

    public delegate void CallbackSerTask(SerTask task);
    /// <summary>
    /// Receives the finished task after the caller's callback, except at the end of edit-mode runs.
    /// </summary>
    public CallbackSerTask hookOnTaskFinished;

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, but only if it still refers to this instance.
    /// </summary>
    public static TasksActionViewer Instance = null;

    private void Awake()
    {
        uipanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Saves the task and edit mode before clearing them so the hook still receives them. State is
    /// reset before the callback runs, so the callback can start a new run right away. The finished
    /// signal fires and animations resume only when a callback was stored.
    /// </summary>
    private void callCallback()
    {
        input.followTransform(null);
        SerTask prev_task = current_task;
        bool was_edit_mode = current_edit_mode;
        
        current_task = null;
        current_edit_mode = false;
        follow_camera_on = false;
        uipanel.gameObject.SetActive(false);

        if (callback != null)
        {
            // The stored callback is copied and cleared first, so a run started from inside
            // finished_callback can store its own callback without it being overwritten.
            CallbackVoid finished_callback = callback;
            callback = null;
            onTasksFinished();
            finished_callback();
        }

        if (prev_task != null && hookOnTaskFinished != null && !was_edit_mode)
        {
            hookOnTaskFinished(prev_task);
        }
    }

    private void onTasksStarted()
    {
        signalOnTaskStarted.Invoke();
        worldRenderer.heroesController.pauseHeroesAnimations();
        floatingDialogViewer.stopDialogs();
    }

    private void onTasksFinished()
    {
        signalOnTaskFinished.Invoke();
        worldRenderer.heroesController.resumeHeroesAnimations();
    }

    public void showTaskActions(SerTask task, CallbackVoid callback)
    {
        // A busy viewer does not queue the task; it just reports completion.
        if (current_task != null)
        {
            callback();
            return;
        }

        onTasksStarted();

        current_task = task;
        next_action_index = 0;
        this.callback = callback;
        uipanel.gameObject.SetActive(true);
        showNextAction();
    }

    /// <summary>
    /// For example, actions [SmallDialog, ChangeStateWithTimer, MoveTo] give 2. With no timer
    /// action, it returns Count, so the resumed run ends immediately.
    /// </summary>
    private int getActionIndexAfterTimer(SerTask task)
    {
        for (int i = 0; i < task.actions.Count; ++i)
        {
            var action = task.actions[i];
            if (action.type == TaskActionType.ChangeStateWithTimer)
            {
                return i + 1; // The next action after ChangeStateWithTimer
            }
        }
        return task.actions.Count;
    }

    public void continueTaskActionAfterTimer(SerTask task, CallbackVoid callback)
    {
        if (current_task != null)
        {
            callback();
            return;
        }

        onTasksStarted();

        current_task = task;
        next_action_index = getActionIndexAfterTimer(task);
        this.callback = callback;

        // Removes the group's countdown and moves the camera to the group before the remaining
        // actions play.
        hideTimer();

        uipanel.gameObject.SetActive(true);
        centerCameraOnCurrentGroup(() => showNextAction());
    }

    public void showChangeVariationForTask(SerTask task, CallbackVoid callback)
    {
        if (current_task != null)
        {
            callback();
            return;
        }

        onTasksStarted();

        current_task = task;
        current_edit_mode = true;
        // Pointing past the end means that once the choose action finishes, showNextAction ends
        // the run.
        next_action_index = task.actions.Count; // after all actions
        this.callback = callback;

        uipanel.gameObject.SetActive(true);

        centerCameraOnCurrentGroup(() =>
        {
            showOneAction(task.getVariationTask(), true, showNextAction);
        });
    }


    /// <summary>
    /// Does nothing if the task's group is not found in the world.
    /// </summary>
    private void hideTimer()
    {
        var group = worldRenderer.getStateGroup(current_task.groupId);
        if (group != null)
        {
            group.hideTimer();
        }
    }

	private void showNextAction()
	{
		if (next_action_index >= current_task.actions.Count)
		{
            callCallback();
			return;
		}

		var action = current_task.actions[next_action_index];
		// The index is advanced before dispatch, because a synchronous handler calls
		// showNextAction back from inside this call. A run of synchronous actions therefore nests
		// calls on the stack.
		next_action_index++;

        showOneAction(action, false, showNextAction);
    }

    /// <summary>
    /// Each handler is expected to call callback once, when its action is done.
    /// ChangeStateWithTimer is the exception: it ends the whole run through callCallback, so later
    /// actions are left for continueTaskActionAfterTimer. Unknown types are logged and skipped.
    /// </summary>
    private void showOneAction(SerTaskAction action, bool edit_mode, CallbackVoid callback)
    {
        TaskActionType type = action.type;

        if (type == TaskActionType.SmallDialog)
        {
            showSmallDialog(action, callback);
        }
        else if (type == TaskActionType.BigDialog)
        {
            showBigDialog(action, callback);
        }
        else if (type == TaskActionType.Delay)
        {
            delayTime(action, callback);
        }
        else if (type == TaskActionType.MoveTo)
        {
            moveTo(action, callback);
        }
        else if (type == TaskActionType.HeroAction)
        {
            heroAction(action, callback);
        }
        else if (type == TaskActionType.ChangeState)
        {
            changeState(action, callback);
        }
        else if (type == TaskActionType.SomeTimeLaterStart)
        {
            showSomeTimeLater(action, callback);
        }
        else if (type == TaskActionType.SomeTimeLaterHide)
        {
            hideSomeTimeLater(action, callback);
        }
        else if (type == TaskActionType.CameraFollowHero)
        {
            cameraFollowHero(action, callback);
        }
        else if (type == TaskActionType.ChangeStateChoose)
        {
            changeStateChoose(action, edit_mode, callback);
        }
        else if (type == TaskActionType.ChangeStateTemporary)
        {
            changeStateTemporary(action, callback);
        }
        else if (type == TaskActionType.HideHero)
        {
            hideHero(action, callback);
        }
        else if (type == TaskActionType.ChangeStateWithTimer)
        {
            changeStateWithTimer(action);
        }
        else if (type == TaskActionType.MarkTaskDone)
        {
            markTaskDone(callback);
        }
        else if (type == TaskActionType.FocusOnGroup)
        {
            centerCameraOnCurrentGroup(callback);
        }
        else if (type == TaskActionType.GivePrize)
        {
            showPrizePopUp(action, callback);
        }
        else
        {
            Debug.LogWarning("Unsupported action type=" + type);
            callback();
        }
    }

    private SerDialog getDialog(string id)
    {
        return WorldHolder.Instance.dialogs.getDialog(id);
    }

	private void showSmallDialog(SerTaskAction action, CallbackVoid callback)
	{
		SerDialog dialog = getDialog(action.dialogId);
		if (dialog == null)
		{
			Debug.LogWarning("Dialog missing " + action.dialogId);
			callback();
			return;
		}

        Hero3D hero = worldRenderer.heroesController.getHero(action.heroId);
        if (hero == null)
        {
            Debug.LogWarning("Hero not found " + action.heroId);
            callback();
            return;
        }

		// When blocked, the run waits for the dialog to end. Otherwise it continues at once, and
		// the dialog keeps floating while later actions play.
		floatingDialogViewer.startDialog(dialog, hero.walkContorller.isoTr, success =>  
		                                 {
            if (action.blocked)
            {
                callback();
            }
		});

        if (!action.blocked)
        {
            callback();
        }
	}

    private void showBigDialog(SerTaskAction action, CallbackVoid callback)
    {
        SerDialog dialog = getDialog(action.dialogId);
        if (dialog == null)
        {
            Debug.LogWarning("Dialog missing " + action.dialogId);
            callback();
            return;
        }

        // The dialog's success value is ignored; the run moves on however the dialog ends.
        mainDialogViewer.startDialog(dialog, success => callback());
    }

    private void moveTo(SerTaskAction action, CallbackVoid callback)
    {
        Hero3D hero = worldRenderer.heroesController.getHero(action.heroId);
        if (hero == null)
        {
            Debug.LogWarning("Hero not found " + action.heroId);
            callback();
            return;
        }

        SerObject path_point = worldRenderer.getIsoById(action.isoId);
        // A missing path point is only logged, and the walk is still requested with a null target.
        if (path_point == null)
        {
            Debug.LogWarning("Iso transform not found " + action.isoId);
        }

        if (action.animated)
        {
            // Corner cutting is turned off for the scripted walk and restored on arrival.
            hero.walkContorller.canCutCorners = false;
            hero.walkContorller.walkTo(path_point, action.walkTargetAction, success => 
            {
                hero.walkContorller.canCutCorners = true;
                callback();
            });
        }
        else
        {
            hero.walkContorller.walkToImmediate(path_point, action.walkTargetAction);
            // Refreshes the camera follow so it jumps along with the teleported hero.
            input.updateFollow(true);
            callback();
        }
    }

    private void hideHero(SerTaskAction action, CallbackVoid callback)
    {
        worldRenderer.heroesController.hideHero(action.heroId);
        callback();
    }

    private void heroAction(SerTaskAction action, CallbackVoid callback)
    {
        Hero3D hero = worldRenderer.heroesController.getHero(action.heroId);
        if (hero == null)
        {
            Debug.LogWarning("Hero not found " + action.heroId);
            callback();
            return;
        }
        
        hero.performAction(action.actionId, callback);
    }

    private void delayTime(SerTaskAction action, CallbackVoid callback)
    {
        // action.time is the wait in seconds.
        EachSecond.waitSeconds(action.time, callback);
    }

    private void showSomeTimeLater(SerTaskAction action, CallbackVoid callback)
    {
        floatingDialogViewer.stopDialogs();
        someTimeLaterViewer.show(callback);
    }

    private void hideSomeTimeLater(SerTaskAction action, CallbackVoid callback)
    {
        someTimeLaterViewer.hide(callback);
    }

    /// <summary>
    /// Records completion by sending TaskManager.DoneServerId; nothing changes on screen.
    /// </summary>
    private void markTaskDone(CallbackVoid callback)
    {
        saveStateChange(TaskManager.DoneServerId);
        callback();
    }

    private void changeState(SerTaskAction action, CallbackVoid callback)
    {
        string group_id = current_task.groupId;
        int state_server_id = action.serverId1;
        string state = current_task.getStateByServerId(state_server_id);

        // The change is sent before the state and group are checked, so it reaches TaskManager
        // even when nothing can be shown.
        saveStateChange(state_server_id);

        if (state == null)
        {
            Debug.LogWarning("State not found in group with server_id=" + state_server_id);
            callback();
            return;
        }

        SerGroup group = worldRenderer.getStateGroup(group_id);
        if (group == null)
        {
            Debug.LogWarning("Group not found with ID=" + group_id);
            callback();
            return;
        }

        // Animated changes first move the camera to the group and then play the transition.
        if (action.animated)
        {
            centerCameraOnGroup(group, () => 
            {
                // Delay showing new state exactly to the moment when camera stopped its move
                group.transitToState(state, action.animated);
                callback();
            });
        }
        else
        {
            group.transitToState(state, action.animated);
            callback(); // sync return
        }
    }

    /// <summary>
    /// Uses action.stateId directly and never calls saveStateChange, so the change is only shown,
    /// not sent.
    /// </summary>
    private void changeStateTemporary(SerTaskAction action, CallbackVoid callback)
    {
        string group_id = current_task.groupId;
        string state = action.stateId;

        if (state == null)
        {
            Debug.LogWarning("No state in task");
            callback();
            return;
        }

        SerGroup group = worldRenderer.getStateGroup(group_id);
        if (group == null)
        {
            Debug.LogWarning("Group not found with ID=" + group_id);
            callback();
            return;
        }

        if (action.animated)
        {
            centerCameraOnGroup(group, () =>
                                {
                group.transitToState(state, action.animated);
                callback();
            });
        }
        else
        {
            group.transitToState(state, action.animated);
            callback(); // sync return
        }
    }

    /// <summary>
    /// Sends the timer state together with its end time, shows the state and countdown, and then
    /// ends the run through callCallback on every path. The original callback is not used.
    /// </summary>
    private void changeStateWithTimer(SerTaskAction action)
    {
        string group_id = current_task.groupId;
        int server_id = TaskManager.TimerServerId;
        string state = current_task.getStateByServerId(server_id);
        long end_time = saveStateChangeWithTimer(server_id, action.timerTime);
            
        if (state == null)
        {
            Debug.LogWarning("State not found in group with server_id=" + server_id);
            callCallback();
            return;
        }

        SerGroup group = worldRenderer.getStateGroup(group_id);
        if (group == null)
        {
            Debug.LogWarning("Group not found with ID=" + group_id);
            callCallback();
            return;
        }

        CallbackVoid whenCenterDone = () => 
        {
            group.transitToState(state, action.animated);
            group.showTimer(TaskManager.Instance.getTaskTimer(current_task));
            callCallback();
        };

        if (action.animated)
        {
            centerCameraOnGroup(group, whenCenterDone);
        }
        else
        {
            whenCenterDone();
        }
    }

    private void changeStateChoose(SerTaskAction action, bool edit_mode, CallbackVoid callback)
    {
        string group_id = current_task.groupId;
        string state1 = current_task.getStateByServerId(action.serverId1);
        string state2 = current_task.getStateByServerId(action.serverId2);
        string state3 = current_task.getStateByServerId(action.serverId3);

        if (state1 == null || state2 == null || state3 == null)
        {
            Debug.LogWarning("State not found in group with server_id=" 
                             + action.serverId1 + ", " + action.serverId2 + ", " + action.serverId3);
            callback();
            return;
        }

        SerGroup group = worldRenderer.getStateGroup(group_id);
        if (group == null)
        {
            Debug.LogWarning("Group not found with ID=" + group_id);
            callback();
            return;
        }

        var args = new ChooseDecorPopUp.Params();
        // The popup reports the chosen server id through saveStateChange, so the choice is sent
        // like any other state change.
        args.callback = saveStateChange;
        args.group = group;
        // Edit-mode runs open the popup with newMode false.
        args.newMode = ! edit_mode;
        args.task = current_task;
        args.variants = action;

        centerCameraOnGroup(group, () =>
        {
            ChooseDecorPopUp.createPopUp(parentScene, args, (popup) => 
            {
                // The run continues only once the popup closes.
                popup.signalOnClose.AddListener(() => 
                {
                    callback();
                });
            });
        });
    }

    private void centerCameraOnGroup(SerGroup group, CallbackVoid callback)
    {
        // When the camera follows a hero, this returns at once and still invokes the callback.
        // callback may be null on any path.
        if (follow_camera_on)
        {
            if (callback != null)
            {
                callback();
            }
            return; // If camera is on hero - don't beat his heart anymore
        }

        input.followTransform(null);
        Vector3 group_center = group.getGroupCenter().IsoToScreen();

        // A zero screen position is treated as having no center, so the camera stays put and the
        // callback runs immediately.
        if (group_center != Vector3.zero)
        {
            input.setCameraPosition(group_center, true, callback);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    private void centerCameraOnCurrentGroup(CallbackVoid callback)
    {
        var group = worldRenderer.getStateGroup(current_task.groupId);
        if (group != null)
        {
            centerCameraOnGroup(group, callback);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    private void saveStateChange(int server_id)
    {
        if (sendToServer)
        {
            TaskManager.Instance.approveTask(current_task.taskId, server_id, 0L);
        }
    }

    /// <summary>
    /// Gets the end time in server time from TaskManager, sends it with the state, and returns the
    /// same moment converted to client time.
    /// </summary>
    private long saveStateChangeWithTimer(int server_id, int timer_seconds)
    {
        long end_time_server = TaskManager.Instance.getTaskEndTime(timer_seconds);
        if (sendToServer)
        {
            TaskManager.Instance.approveTask(current_task.taskId, server_id, end_time_server);
        }
        return Api.Instance.serverTimeToClient(end_time_server);
    }

    private void cameraFollowHero(SerTaskAction action, CallbackVoid callback)
    {
        Hero3D hero = worldRenderer.heroesController.getHero(action.heroId);

        if (hero == null)
        {
            // A missing hero also turns off any earlier hero follow, so group centering works
            // again.
            follow_camera_on = false;
            Debug.LogWarning("Hero not found " + action.heroId);
            callback();
            return;
        }

        follow_camera_on = true;
        input.followTransform(hero.walkContorller.isoTr);
        callback();
    }

    private void showPrizePopUp(SerTaskAction action, CallbackVoid callback)
    {
        var args = new ChestCoinsPopUp.Params();
        args.coins_quantity = action.prizeCoins;

        ChestCoinsPopUp.createPopUp(GameScene.activeScene, args, 
                                     popup => popup.signalOnClose.AddListener(() =>
        {
            // The prize is queued as a pending API action only after the popup closes.
            // current_task is still this task then, because the run is waiting on this callback.
            PrizeForTaskAction prize_action = new PrizeForTaskAction();
            prize_action.taskId = current_task.taskId;
            prize_action.coins = action.prizeCoins;
            ApiPendingActions.Instance.addAction(prize_action);

            callback();
        }));
    }

    public void OnEnable()
    {
        Instance = this;
    }

    public void OnDisable()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Write-only; it forwards the value to the panel's depth.
    /// </summary>
    public int depth { set { uipanel.depth = value; } }
}
