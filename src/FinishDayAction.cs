/*
 * A finished world day: its gift is given and the player's finished-day count goes up by one.
 * JSON: {gift: BonusGift's JSON}.
 */

public class FinishDayAction : PendingAction
{
	public BonusGift gift = new BonusGift();

	public override Type type
	{
		get { return Type.FinishDay; }
	}

	public override bool apply(Player player)
	{
		applyGift(player, gift, created);
		player.finishedDay += 1;
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("gift", gift.toJSON());
	}

	protected override void readFields(JSONObject obj)
	{
		gift = readGift(obj, "gift");
	}

	public static Creator getCreator()
	{
		return () => new FinishDayAction();
	}
}
