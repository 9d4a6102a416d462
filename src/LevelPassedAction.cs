/*
 * A won level. The player's list holds the best score per level (index = level - 1), and the
 * coins won are the part of the score above the previous best, so one level pays at most
 * ApiLevel.MaxCoinsPerLevel in all. JSON: {level, score, playerId}.
 */
using System.Collections.Generic;

public class LevelPassedAction : PendingAction
{
	private ScoreData _data = new ScoreData();

	private LevelPassedAction()
	{
	}

	public LevelPassedAction(ScoreData data)
	{
		_data = data;
	}

	public override Type type
	{
		get { return Type.LevelPassed; }
	}

	public override bool apply(Player player)
	{
		int index = _data.level;
		int score = _data.score;
		if (index < 0 || score < 0 || score > ApiLevel.MaxCoinsPerLevel) {
			return false;
		}
		if (player.level == null) {
			player.level = new List<int>();
		}
		while (player.level.Count <= index) {
			player.level.Add(0);
		}
		int best = player.level[index];
		if (score > best) {
			player.coins += score - best;
		}
		// A passed level keeps a score of at least 1, since 0 marks a level not yet passed.
		int stored = score > 0 ? score : 1;
		if (stored > best) {
			player.level[index] = stored;
		}
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("level", _data.level);
		obj.set("score", _data.score);
		obj.set("playerId", _data.playerId);
	}

	protected override void readFields(JSONObject obj)
	{
		_data = JSONObject.read<ScoreData>(obj);
	}

	public static Creator getCreator()
	{
		return () => new LevelPassedAction();
	}
}
