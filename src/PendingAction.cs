/*
 * A change to the player made on the device and queued for the server. apply makes the change on
 * a Player and refuses one the player can't afford; the client applies an action when it is
 * added, and the server applies the same action when it arrives, so both records agree. As JSON
 * every action is {"type": Type as a number, "id": unique string, "created": server ms} plus its
 * own fields. Each Type is registered once with a creator that makes a blank action, which
 * fromJSON then fills; create rebuilds an action from its JSON that way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PendingAction : JSONSupport
{
	public enum Type
	{
		LevelPassed,
		ApproveTask,
		UseCoins,
		BuyInnerProduct,
		UseBooster,
		DailyBonusReward,
		UnlimitedLivesGift,
		ChangeNickname,
		FinishDay,
		PrizeForTask,
	}

	public delegate PendingAction Creator();

	private static Dictionary<Type, Creator> _creators = new Dictionary<Type, Creator>();

	/// <summary>
	/// Lets the server skip an action it has already applied when it is sent again.
	/// </summary>
	public string id = Guid.NewGuid().ToString("N");
	/// <summary>
	/// Server time in milliseconds when the action was queued; the holder sets it when adding.
	/// </summary>
	public long created;

	public abstract Type type { get; }

	/// <summary>
	/// Changes the player and returns true, or returns false and leaves the player untouched.
	/// </summary>
	public abstract bool apply(Player player);

	protected abstract void writeFields(JSONObject obj);
	protected abstract void readFields(JSONObject obj);

	public override JSONObject toJSON()
	{
		JSONObject obj = new JSONObject();
		obj.set("type", (int)type);
		obj.set("id", id);
		obj.set("created", created);
		writeFields(obj);
		return obj;
	}

	public override void fromJSON(JSONObject obj)
	{
		id = obj.getString("id");
		created = obj.getLong("created");
		readFields(obj);
	}

	public static void registerActionType(Type type, Creator creator)
	{
		_creators[type] = creator;
	}

	/// <summary>
	/// Returns null for a missing object or a type that has no registered creator.
	/// </summary>
	public static PendingAction create(JSONObject obj)
	{
		if (obj == null || !obj.hasKey("type")) {
			return null;
		}
		Type type = (Type)obj.getInt("type");
		Creator creator;
		if (!_creators.TryGetValue(type, out creator)) {
			Debug.LogWarning("[PA] unknown action type " + type);
			return null;
		}
		PendingAction action = creator();
		action.fromJSON(obj);
		return action;
	}

	/// <summary>
	/// Items that can't be rebuilt are left out.
	/// </summary>
	public static List<PendingAction> readArray(JSONArray arr)
	{
		List<PendingAction> list = new List<PendingAction>();
		if (arr != null) {
			for (int i = 0; i < arr.Count; i++) {
				PendingAction action = create(arr.getObject(i));
				if (action != null) {
					list.Add(action);
				}
			}
		}
		return list;
	}

	#region Player changes shared by the actions

	/// <summary>
	/// Adds to a server booster slot (BoosterManager's order), growing the list as needed.
	/// </summary>
	protected static bool addBooster(Player player, int slot, int quantity)
	{
		if (slot < 0 || slot >= BoosterManager.BoosterCount) {
			return false;
		}
		if (player.boosters == null) {
			player.boosters = new List<int>();
		}
		while (player.boosters.Count <= slot) {
			player.boosters.Add(0);
		}
		player.boosters[slot] += quantity;
		return true;
	}

	protected static int getBooster(Player player, int slot)
	{
		if (player.boosters == null || slot < 0 || slot >= player.boosters.Count) {
			return 0;
		}
		return player.boosters[slot];
	}

	/// <summary>
	/// Starts an unlimited-lives period at server time start, or lengthens the one still running.
	/// </summary>
	protected static void addUnlimitedLives(Player player, long start, long duration)
	{
		if (duration <= 0) {
			return;
		}
		long end = player.unlimitedLifesStartTime + player.unlimitedLifesDuration;
		if (player.unlimitedLifesStartTime > 0 && end > start) {
			player.unlimitedLifesDuration += duration;
		} else {
			player.unlimitedLifesStartTime = start;
			player.unlimitedLifesDuration = duration;
		}
	}

	/// <summary>
	/// Gives the coins, boosters (keyed by Booster) and unlimited lives of a gift.
	/// </summary>
	protected static void applyGift(Player player, BonusGift gift, long time)
	{
		if (gift == null) {
			return;
		}
		if (gift.coins > 0) {
			player.coins += gift.coins;
		}
		foreach (var item in gift.boosters) {
			if (item.Value > 0) {
				addBooster(player, BoosterManager.Instance.getServerIdByBooster(item.Key), item.Value);
			}
		}
		addUnlimitedLives(player, time, gift.unlimitedLivesTime);
	}

	protected static BonusGift readGift(JSONObject obj, string key)
	{
		BonusGift gift = new BonusGift();
		JSONObject gift_obj = obj.getObject(key);
		if (gift_obj != null) {
			gift.fromJSON(gift_obj);
		}
		return gift;
	}

	#endregion
}
