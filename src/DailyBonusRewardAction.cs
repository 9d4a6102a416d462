/*
 * The daily bonus wheel's gift. The day it was won is counted the way ApiBonus.getDayId counts
 * it, from transactionTime (server ms) and timeDiff (the client's offset to its local day); the
 * player's dailybonusDay becomes that day, and a day already claimed is refused.
 * JSON: {gift: BonusGift's JSON, timeDiff, time}.
 */
using System;

public class DailyBonusRewardAction : PendingAction
{
	private const long MillisecondsInDay = 86400000L;
	private static readonly long FirstDay = TimeUtilsMS.getTime(new DateTime(2000, 1, 1, 0, 0, 0));

	public BonusGift gift = new BonusGift();
	public long timeDiff;
	public long transactionTime;

	public override Type type
	{
		get { return Type.DailyBonusReward; }
	}

	public int dayId
	{
		get { return (int)((transactionTime + timeDiff - FirstDay) / MillisecondsInDay); }
	}

	public override bool apply(Player player)
	{
		int day = dayId;
		if (day <= player.dailybonusDay) {
			return false;
		}
		applyGift(player, gift, transactionTime);
		player.dailybonusDay = day;
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("gift", gift.toJSON());
		obj.set("timeDiff", timeDiff);
		obj.set("time", transactionTime);
	}

	protected override void readFields(JSONObject obj)
	{
		gift = readGift(obj, "gift");
		timeDiff = obj.getLong("timeDiff");
		transactionTime = obj.getLong("time");
	}

	public static Creator getCreator()
	{
		return () => new DailyBonusRewardAction();
	}
}
