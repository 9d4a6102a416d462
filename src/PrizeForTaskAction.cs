/*
 * Coins from a world task's prize chest. The coins are added, and the task's entry, if any,
 * records them. JSON: {taskId, coins}.
 */

public class PrizeForTaskAction : PendingAction
{
	public int taskId;
	public int coins;

	public override Type type
	{
		get { return Type.PrizeForTask; }
	}

	public override bool apply(Player player)
	{
		if (coins < 0) {
			return false;
		}
		player.coins += coins;
		CompletedTask task = player.getCompletedTaskById(taskId);
		if (task != null) {
			task.coinsPrize += coins;
		}
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("taskId", taskId);
		obj.set("coins", coins);
	}

	protected override void readFields(JSONObject obj)
	{
		taskId = obj.getInt("taskId");
		coins = obj.getInt("coins");
	}

	public static Creator getCreator()
	{
		return () => new PrizeForTaskAction();
	}
}
