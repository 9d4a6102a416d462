/*
 * Coins spent. Refused when the player has fewer. JSON: {coins}.
 */

public class UseCoinsAction : PendingAction
{
	public int coins;

	public override Type type
	{
		get { return Type.UseCoins; }
	}

	public override bool apply(Player player)
	{
		// A negative amount is refused so spending can't add coins; with 30 coins, spending 50
		// returns false and leaves the balance unchanged.
		if (coins < 0 || player.coins < coins) {
			return false;
		}
		player.coins -= coins;
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("coins", coins);
	}

	protected override void readFields(JSONObject obj)
	{
		coins = obj.getInt("coins");
	}

	public static Creator getCreator()
	{
		// Registered for UseCoins so PendingAction.create can rebuild this action from its JSON.
		return () => new UseCoinsAction();
	}
}
