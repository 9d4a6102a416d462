/*
 * Defines the store catalog: string ids for real-money in-app purchases, coin-priced products for
 * lives and extra moves, and booster packs with their descriptions, built on demand.
 * getBoosterPurhcases and getBoosterInfo build an entry on the first request and cache it in
 * static dictionaries, so later calls return the same list and info objects. The lives and moves
 * properties return a new InnerProduct on every read, so a caller can change one without affecting
 * the others. initInApps registers each in-app id with a PaymentProvider at a fixed USD price.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductId
{
    // in apps

    public const string InApp_Coins10                     = "coins_10";
    public const string InApp_Coins20                     = "coins_20";
    public const string InApp_Coins55                     = "coins_55";
    public const string InApp_Coins110                    = "coins_110";
    public const string InApp_Coins260                    = "coins_260";
    public const string InApp_Coins510                    = "coins_510";
    public const string InApp_Coins1300                   = "coins_1300";
    public const string InApp_WeekendSale                 = "weekend_sale";
    public const string InApp_WeekendSale2                = "weekend_sale_2";
    public const string InApp_WeekendSale3                = "weekend_sale_3";
    public const string InApp_WeekendSale4                = "weekend_sale_4";
    public const string InApp_WeekendSale5                = "weekend_sale_5";
    public const string InApp_WeekendSale6                = "weekend_sale_6";
    public const string InApp_StarterPack                 = "starter_pack_6";
    public const string InApp_PromoSale                   = "promo_sale";

    /// <summary>
    /// These caches are filled on demand and live as long as the program; no code here removes an
    /// entry.
    /// </summary>
    static Dictionary<Booster, List<InnerProduct>> _booster_purchases = new Dictionary<Booster, List<InnerProduct>>();
    static Dictionary<Booster, BoosterInfo> _booster_infos = new Dictionary<Booster, BoosterInfo>();

    static public List<InnerProduct> getBoosterPurhcases(Booster booster)
    {
        // On a miss, the booster's list is built once. For a booster with no case in
        // createBoosterPurchases, null is stored and returned on every later call.
        if (!_booster_purchases.ContainsKey(booster))
        {
            _booster_purchases.Add(booster, createBoosterPurchases(booster));
        }
        return _booster_purchases[booster];
    }

    static public BoosterInfo getBoosterInfo(Booster booster)
    {
        // createBoosterInfo never returns null, so every booster gets an info; for a value it does
        // not list, only the booster field is set.
        if (!_booster_infos.ContainsKey(booster))
        {
            _booster_infos.Add(booster, createBoosterInfo(booster));
        }
        return _booster_infos[booster];
    }

    static public InnerProduct RefillLivesSmall
    {
        get {
            // The refill prices are literals equal to PriceList.Lives_Refill_Half and
            // Lives_Refill_Full, so changing one place does not change the other.
            return new InnerProduct() {
                serverId = "refill_lives_small",
                coinsPrice = 500,
                category = PaymentCategory.Lives,
            };
        }
    }


    static public InnerProduct RefillLivesFull
    {
        get {
            return new InnerProduct() {
                serverId = "refill_lives",
                coinsPrice = 900,
                category = PaymentCategory.Lives,
            };
        }
    }

    static public InnerProduct AdditionalMoves
    {
        get {
            return new InnerProduct() {
                serverId = "additional_moves",
                coinsPrice = 900,
                category = PaymentCategory.Moves,
            };
        }
    }

    /// <summary>
    /// Discount variants use a separate payment category from the regular moves products.
    /// </summary>
    static public InnerProduct AdditionalMovesDiscount
    {
        get {
            return new InnerProduct() {
                serverId = "additional_moves_discount",
                coinsPrice = 600,
                category = PaymentCategory.Moves_Discount,
            };
        }
    }

    /// <summary>
    /// The regular extra-moves products rise by 600 coins per step: 900, 1500, 2100, 2700.
    /// </summary>
    static public InnerProduct AdditionalMoves2
    {
        get {
            return new InnerProduct() {
                serverId = "additional_moves_2",
                coinsPrice = 1500,
                category = PaymentCategory.Moves,
            };
        }
    }

    static public InnerProduct AdditionalMoves3
    {
        get {
            return new InnerProduct() {
                serverId = "additional_moves_3",
                coinsPrice = 2100,
                category = PaymentCategory.Moves,
            };
        }
    }

    static public InnerProduct AdditionalMoves4
    {
        get {
            return new InnerProduct() {
                serverId = "additional_moves_4",
                coinsPrice = 2700,
                category = PaymentCategory.Moves,
            };
        }
    }

    static public InnerProduct AdditionalMovesNoLivesDiscount
    {
        get {
            return new InnerProduct() {
                serverId = "additional_moves_no_lives_discount",
                coinsPrice = 800,
                category = PaymentCategory.Moves_Discount,
                unlimitedLivesTime = 60 * 60 * 1000,
            };
        }
    }

    /// <summary>
    /// Looks the id up through PaymentProvider's singleton, not a provider passed in, so initInApps
    /// must have registered the id on that same instance.
    /// </summary>
    static public InAppProduct getInAppProduct(string id)
    {
        return PaymentProvider.Instance.getProduct(id);
    }

	/// <summary>
	/// Registers all fifteen in-app ids, each with a fixed USD price.
	/// </summary>
	static public void initInApps(PaymentProvider provider)
	{
		// Prices are decimal literals (M suffix), so the cent amounts stay exact.
		provider.addProduct(InApp_Coins10, InAppProduct.create (0.99M, "USD"));
		provider.addProduct(InApp_Coins20, InAppProduct.create (1.99M, "USD"));
		provider.addProduct(InApp_Coins55, InAppProduct.create (4.99M, "USD"));
		provider.addProduct(InApp_Coins110, InAppProduct.create (9.99M, "USD"));
		provider.addProduct(InApp_Coins260, InAppProduct.create (20.99M, "USD"));
		provider.addProduct(InApp_Coins510, InAppProduct.create (39.99M, "USD"));
		provider.addProduct(InApp_Coins1300, InAppProduct.create (99.99M, "USD"));
		provider.addProduct(InApp_WeekendSale, InAppProduct.create (1.99M, "USD"));
		provider.addProduct(InApp_WeekendSale2, InAppProduct.create (4.99M, "USD"));
		provider.addProduct(InApp_WeekendSale3, InAppProduct.create (9.99M, "USD"));
		provider.addProduct(InApp_WeekendSale4, InAppProduct.create (19.99M, "USD"));
		provider.addProduct(InApp_WeekendSale5, InAppProduct.create (39.99M, "USD"));
        provider.addProduct(InApp_WeekendSale6, InAppProduct.create (99.99M, "USD"));
		provider.addProduct(InApp_StarterPack, InAppProduct.create (5.99M, "USD"));
		provider.addProduct(InApp_PromoSale, InAppProduct.create (0.99M, "USD"));		// this is promo
	}

    /// <summary>
    /// Builds one booster pack. The price is price_coef × base_price − 50 and the server id gets a
    /// quantity suffix; for example, bomb with coefficient 5 and quantity 9 gives id bomb_x9 at 5 ×
    /// 1000 − 50 = 4950 coins.
    /// </summary>
    static InnerProduct createBoosterProduct(BoosterInfo info, string server_id, int base_price, int price_coef, int quanity)
    {
        var res = new InnerProduct();
        res.confirmationInfo = info.createConfirmation(quanity);
        res.category = PaymentCategory.Boosters;
        res.coinsPrice = price_coef * base_price - 50;
        res.serverId = server_id + "_x" + quanity;
        // The pack grants its quantity of this one booster through the booster map that toJSON
        // serializes.
        res.addBoosterQuantity(info.booster, quanity);
        return res;
    }

    /// <summary>
    /// Every booster gets the same four packs of 1, 3, 9 and 18 units, priced at 1, 2, 5 and 9
    /// times the base, so larger packs cost less per unit.
    /// </summary>
    static List<InnerProduct> defineBooster(BoosterInfo info, string server_id, int base_price)
    {
        List<InnerProduct> booster_purchases = new List<InnerProduct>();

        booster_purchases.Add(createBoosterProduct(info, server_id, base_price, 1, 1));
        booster_purchases.Add(createBoosterProduct(info, server_id, base_price, 2, 3));
        booster_purchases.Add(createBoosterProduct(info, server_id, base_price, 5, 9));
        booster_purchases.Add(createBoosterProduct(info, server_id, base_price, 9, 18));

        return booster_purchases;
    }

    static List<InnerProduct> createBoosterPurchases(Booster booster)
    {
        // Gets the cached info first so that all four packs share it when building their
        // confirmations.
        var boosterInfo = getBoosterInfo(booster);

        switch(booster)
        {
        case Booster.Bomb:
            return defineBooster(boosterInfo, "bomb", PriceList.BoosterBase_Bomb);

        case Booster.Stripes:
            return defineBooster(boosterInfo, "stripes", PriceList.BoosterBase_Stripes);

        case Booster.Shuffle:
            return defineBooster(boosterInfo, "shuffle", PriceList.BoosterBase_Shuffle);

        case Booster.Swipe:
            return defineBooster(boosterInfo, "swipe", PriceList.BoosterBase_Swipe);

        case Booster.Start_Moves5:
            return defineBooster(boosterInfo, "start_moves5", PriceList.StartingBoosterBase_Start_Moves5);

        case Booster.Start_BombStripe:
            return defineBooster(boosterInfo, "start_bomb", PriceList.StartingBoosterBase_Start_BombStripe);

        case Booster.Start_Super:
            return defineBooster(boosterInfo, "start_super", PriceList.StartingBoosterBase_Start_Start_Super);
        }

        return null;
    }

    /// <summary>
    /// Titles and descriptions go through Translation._, while purchaseLabel stays untranslated and
    /// keeps an {added_count} token to be filled with the quantity.
    /// </summary>
    static BoosterInfo createBoosterInfo(Booster booster)
    {
        BoosterInfo info = new BoosterInfo();
        info.booster = booster;
        if (booster == Booster.Bomb) {
			info.title = Translation._("Shovel");
			info.description = Translation._("The shovel can destroy any content of the cell.");
			info.usageDescription = Translation._("You should choose the cell, which you want to destroy.");
			info.purchaseLabel = "+{added_count} Shovel";
        } else if (booster == Booster.Stripes) {
			info.title = Translation._("Cart");
			info.description = Translation._("The cart will help remove a column and a row of fruits.");
			info.usageDescription = Translation._("You can click anywhere to clear the row and the column.");
			info.purchaseLabel = "+{added_count} Cart";
        } else if (booster == Booster.Shuffle) {
			info.title = Translation._("Super shuffle");
			info.description = Translation._("You can shuffle the fruits on the table anytime.");
			info.purchaseLabel = "+{added_count} Super shuffle";
        } else if (booster == Booster.Swipe) {
			info.title = Translation._("Super move");
			info.description = Translation._("You can swap any two fruits without losing moves.");
			info.usageDescription = Translation._("You should choose any two neighboring cells to swap the contents.");
			info.purchaseLabel = "+{added_count} Super move";
        } else if (booster == Booster.Start_Moves5) {
			info.title = Translation._("Additional moves");
			info.description = Translation._("When activated you will have 5 additional moves on the level.");
			info.purchaseLabel = "+{added_count} Additional moves";
        } else if (booster == Booster.Start_BombStripe) {
			info.title = Translation._("Fruits duet");
			info.description = Translation._("When activated you will have two special fruits on the table.");
			info.purchaseLabel = "+{added_count} Fruits duet";
        } else if (booster == Booster.Start_Super) {
			info.title = Translation._("Magic Fruit");
			info.description = Translation._("When activated you will have one magic fruit on the table");
			info.purchaseLabel = "+{added_count} Magic Fruit";
        }
        return info;
    }
}
