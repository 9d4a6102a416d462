/*
 * One or more boosters used, one server slot per use (the same slot may repeat). Refused unless
 * the player holds them all. JSON: {boosters: [slot, ...]}.
 */
using System.Collections.Generic;

public class UseBoosterAction : PendingAction
{
	private List<int> _slots = new List<int>();

	public void useBooster(int booster_server_id)
	{
		_slots.Add(booster_server_id);
	}

	public override Type type
	{
		get { return Type.UseBooster; }
	}

	public override bool apply(Player player)
	{
		Dictionary<int, int> needed = new Dictionary<int, int>();
		foreach (int slot in _slots) {
			int count;
			needed.TryGetValue(slot, out count);
			needed[slot] = count + 1;
		}
		foreach (var item in needed) {
			if (getBooster(player, item.Key) < item.Value) {
				return false;
			}
		}
		foreach (var item in needed) {
			addBooster(player, item.Key, -item.Value);
		}
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("boosters", JSONArray.toArray(_slots));
	}

	protected override void readFields(JSONObject obj)
	{
		_slots = JSONArray.readInt(obj.getArray("boosters"));
	}

	public static Creator getCreator()
	{
		return () => new UseBoosterAction();
	}
}
