/*
 * A gift of unlimited lives (and whatever else the gift holds), starting at transactionTime.
 * JSON: {gift: BonusGift's JSON, time}.
 */

public class UnlimitedLivesGiftAction : PendingAction
{
	public BonusGift gift = new BonusGift();
	public long transactionTime;

	public override Type type
	{
		get { return Type.UnlimitedLivesGift; }
	}

	public override bool apply(Player player)
	{
		applyGift(player, gift, transactionTime);
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("gift", gift.toJSON());
		obj.set("time", transactionTime);
	}

	protected override void readFields(JSONObject obj)
	{
		gift = readGift(obj, "gift");
		transactionTime = obj.getLong("time");
	}

	public static Creator getCreator()
	{
		return () => new UnlimitedLivesGiftAction();
	}
}
