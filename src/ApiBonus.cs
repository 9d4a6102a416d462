/*
 * Serializes bonus gifts and works out daily-bonus day numbers in the player's local calendar,
 * using the server's clock. getTimeDiff combines the client-server clock offset with the local UTC
 * offset. getDayId adds that to server time and counts whole days since FirstDay. Claiming a
 * reward only queues a DailyBonusRewardAction carrying that offset and the server time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BonusGift : JSONSupport
{
	public int coins = 0;
	public long unlimitedLivesTime = 0;
	public Dictionary<Booster, int> boosters = new Dictionary<Booster, int> ();
	public string title = string.Empty;

	public override JSONObject toJSON ()
	{
		JSONObject obj = new JSONObject ();
		// Zero coins, zero lives time and an empty booster map are left out of the JSON. When a
		// key is absent, fromJSON keeps the field's current value.
		if (coins > 0) {
			obj.set ("coins", coins);
		}
		if (unlimitedLivesTime > 0) {
			obj.set ("unlimitedLives", unlimitedLivesTime);
		}
		if (boosters.Count > 0) {
			JSONArray array_boosters = new JSONArray ();
			foreach (var item in boosters) {
				Booster booster = item.Key;
				int amount = item.Value;
				JSONObject obj_booster = new JSONObject ();
				obj_booster.set ("id", BoosterManager.Instance.getServerIdByBooster(booster));
				obj_booster.set ("q", amount);
				array_boosters.Add (obj_booster);
			}
			obj.set ("boosters", array_boosters);
		}
		return obj;
	}

	public override void fromJSON (JSONObject obj)
	{
		if (obj.hasKey ("coins")) {
			coins = obj.getInt ("coins");
		}
		if (obj.hasKey ("unlimitedLives")) {
			unlimitedLivesTime = obj.getLong ("unlimitedLives");
		}
		if (obj.hasKey ("boosters")) {
			JSONArray array_boosters = obj.getArray ("boosters");
			for (var i = 0; i < array_boosters.Count; ++i) {
				JSONObject b = array_boosters.getObject (i);
				int bid = b.getInt ("id");
				int amount = b.getInt ("q");
				Booster booster = BoosterManager.Instance.getBoosterByServerId (bid);
				// Entries merge into the existing map, so a repeated server id keeps the last
				// amount.
				boosters [booster] = amount;
			}
		}
	}
}

public class ApiBonus
{
	private static long getUTCDiff()
	{
		DateTime now = DateTime.Now;
		DateTime utc = DateTime.UtcNow;
		return (long)(now - utc).TotalMilliseconds;
	}

	public static long getTimeDiff()
	{
		long now = TimeUtilsMS.Now;
		long t_server = Api.Instance.clientTimeToServer(now);
		// With synced clocks in a UTC+3 zone, diff is 0 and full_diff is 10800000. The C#
		// remainder keeps the sign of a negative total.
		long diff = now - t_server;
		long utc = getUTCDiff();
		long full_diff = diff + utc;
		full_diff = full_diff % MillisecondsInDay;
		return full_diff;
	}

	private static long FirstDay = TimeUtilsMS.getTime(new DateTime(2000, 1, 1, 0, 0, 0));
	private const long MillisecondsInDay = 86400000L;

	public static int getDayId(DateTime date)
	{
		long now = TimeUtilsMS.getTime(date);
		long server_now = Api.Instance.clientTimeToServer(now);

		long diff = getTimeDiff();
		// server_now plus diff is about the client time plus the UTC offset, so a day rolls over
		// at local midnight. At 01:00 local in UTC+3 the sum reads 01:00 and counts toward the new
		// day.
		long server_now_diff = server_now + diff;
		long days = (server_now_diff - FirstDay);

		return (int)(days / MillisecondsInDay);      
	}

	public static int getCurrentDayId()
	{
		return getDayId(DateTime.Now);
	}

	public static void getDailyBonusReward(BonusGift gift) {
		DailyBonusRewardAction act = new DailyBonusRewardAction ();
		act.gift = gift;
		act.timeDiff = getTimeDiff ();
		act.transactionTime = Api.Instance.clientTimeToServer (TimeUtilsMS.Now);
		ApiPendingActions.Instance.addAction (act);
	}
}
