/*
 * Queues level results and task approvals as pending actions; nothing is sent to the server from
 * here.
 */
using UnityEngine;

public class ApiLevel
{
	public const int MaxCoinsPerLevel = 150;

	private static ApiLevel instance;
	
	public void init ()
	{
	}

	public void setLevelScore(int level_id, int score)
	{
		// Negative ids are dropped and scores are capped, so 200 becomes 150, and level_id 5 is
		// stored as level 4.
		if(level_id < 0)
		{
			return;
		}
		if(score > MaxCoinsPerLevel)
		{
			score = MaxCoinsPerLevel;
		}

		ScoreData data = new ScoreData ();
		data.level = level_id - 1;
		data.score = score;
		data.playerId = Api.Instance.currentPlayer.playerId;

		LevelPassedAction act = new LevelPassedAction (data);
		ApiPendingActions.Instance.addAction (act);
	}

	public void approveTask(int task_id, int server_id, long timer_value)
	{
		ApproveTaskAction act = new ApproveTaskAction ();
		act.taskId = task_id;
		act.serverId = server_id;
		act.timer = timer_value;
		ApiPendingActions.Instance.addAction (act);
	}

	public static void relogin()
	{
		// The next Instance access builds a fresh object.
		instance = null;
	}

	public static ApiLevel Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new ApiLevel();
			}
			return instance;
		}
	}
}
