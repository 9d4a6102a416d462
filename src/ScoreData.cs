/*
 * One level result: the player, the 0-based level index and the score reached.
 */

public class ScoreData : JSONSupport
{
	public int level;
	public int score;
	public string playerId;

	public override JSONObject toJSON()
	{
		JSONObject obj = new JSONObject();
		obj.set("level", level);
		obj.set("score", score);
		obj.set("playerId", playerId);
		return obj;
	}

	public override void fromJSON(JSONObject obj)
	{
		level = obj.getInt("level");
		score = obj.getInt("score");
		playerId = obj.getString("playerId");
	}
}
