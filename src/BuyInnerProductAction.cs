/*
 * A product bought with coins: the price is taken, and its boosters (keyed by Booster, stored in
 * the player's server slots) and unlimited lives, from the action's created time, are given.
 * Refused when the player has too few coins. Refilled lives and extra moves are local and leave
 * the player as it is apart from the price. JSON: {product: InnerProduct's JSON}.
 */

public class BuyInnerProductAction : PendingAction
{
	public InnerProduct product;

	public override Type type
	{
		get { return Type.BuyInnerProduct; }
	}

	public override bool apply(Player player)
	{
		if (product == null || product.coinsPrice < 0 || player.coins < product.coinsPrice) {
			return false;
		}
		player.coins -= product.coinsPrice;
		if (product.boosterBenefits != null) {
			foreach (var item in product.boosterBenefits) {
				if (item.Value > 0) {
					addBooster(player, BoosterManager.Instance.getServerIdByBooster(item.Key), item.Value);
				}
			}
		}
		addUnlimitedLives(player, created, product.unlimitedLivesTime);
		return true;
	}

	protected override void writeFields(JSONObject obj)
	{
		obj.set("product", product.toJSON());
	}

	protected override void readFields(JSONObject obj)
	{
		JSONObject product_obj = obj.getObject("product");
		product = product_obj != null ? JSONObject.read<InnerProduct>(product_obj) : null;
	}

	public static Creator getCreator()
	{
		return () => new BuyInnerProductAction();
	}
}
