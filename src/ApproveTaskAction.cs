/*
 * A world task reached a new state. The player's completed-task entry for taskId gets serverId
 * and timer (the server time the state's wait ends, 0 for none), or is added.
 * JSON: {taskId, serverId, timer}.
 */

public class ApproveTaskAction : PendingAction
{
	public int taskId;
	public int serverId;
	public long timer;

	public override Type type
	{
		get { return Type.ApproveTask; }
	}

	public override bool apply(Player player)
	{
		CompletedTask task = player.getCompletedTaskById(taskId);
		if (task == null) {
			task = new CompletedTask();
			task.taskId = taskId;
			player.completedTasks.Add(task);
		}
		task.serverId = serverId;
		task.endTime = timer;
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("taskId", taskId);
		obj.set("serverId", serverId);
		obj.set("timer", timer);
	}

	protected override void readFields(JSONObject obj)
	{
		taskId = obj.getInt("taskId");
		serverId = obj.getInt("serverId");
		timer = obj.getLong("timer");
	}

	public static Creator getCreator()
	{
		return () => new ApproveTaskAction();
	}
}
