/// <summary>
/// Pairs a discount kind with the product to offer, and DiscountManager picks the cheaper
/// extra-moves offer for a player short on coins.
/// </summary>
public class Discount
{
	public AdditionalMovesDiscount type;
	public InnerProduct product;
}

public class DiscountManager
{
	public static Discount getAdditionalMovesDiscountForLevel()
	{
		int coinsQuantity = CoinsManager.Instance.coinsQuantity;
		// Checked first: the player is out of lives, has no unlimited lives, and can't afford the
		// no-lives product.
		if ((LifeManager.Instance.lifeQuantity == 0)
			&& (!LifeManager.Instance.isUnlimitedLives())
		    && (coinsQuantity < ProductId.AdditionalMovesNoLivesDiscount.coinsPrice))
		{
			Discount discount = new Discount();
			discount.type = AdditionalMovesDiscount.LastLifeDiscount;
			discount.product = ProductId.AdditionalMovesNoLivesDiscount;
			return discount;
		}

		// Otherwise, too few coins for the regular product gets it; null means no discount.
		if (coinsQuantity < ProductId.AdditionalMovesDiscount.coinsPrice)
		{
			Discount discount = new Discount();
			discount.type = AdditionalMovesDiscount.NoCoinsDiscount;
			discount.product = ProductId.AdditionalMovesDiscount;
			return discount;
		}

		return null;
	}
}
