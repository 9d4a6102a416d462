/*
 * Builds the coin-pack storefront and drives real-money purchases. The player's recent payment
 * history picks one of three five-pack offers and one of the weekend sales. Each pack's discount
 * is measured against the price per coin of the smallest pack. init registers confirmation info
 * for every pack and promo product before ApiPayments starts. buyProduct obtains a server payment
 * id, runs the store purchase and reports the outcome through PaymentResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Serializable event types carrying a coin pack or a booster product.
/// </summary>
[Serializable]
public class SignalCoinsPuchase : UnityEngine.Events.UnityEvent<CoinsPurchase> { }

[Serializable]
public class SignalBoosterPuchase : UnityEngine.Events.UnityEvent<InnerProduct> { }

public class CoinsPurchase {
	public enum Offer {
		None,
		BestOffer,
		MostPopular
	};

	public enum Image {
		CoinsExtraSmall,
		CoinsSmall,
		CoinsMedium,
		CoinsLarge,
		CoinsExtraLarge
	}

	public InAppProduct		product;
	public Offer			offer;
	public int				discount = 0;
	public bool				specialLabel = false;

	public int				ulives = 0;
	public int				coinsQuantity = 1000;
	public Image    		purchaseIcon = Image.CoinsSmall;
    
	/// <summary>
	/// Built fresh on each read from coinsQuantity. {added_count} in successLabel stays as literal
	/// text here.
	/// </summary>
	public PaymentConfirmationInfo confirmationInfo
	{
		get
		{
			
			return new PaymentConfirmationInfo
			{
				icon = PaymentConfirmationInfo.Icon.Coins,
				quantity = coinsQuantity,
				failLabel = "+0",
				successLabel = "+{added_count} coins"
			};
		}

	}
}


public class PaymentsManager {
    private static PaymentsManager instance;
    #region Payment init
    #region coins

    /// <summary>
    /// Parallel to coinsQuantity: the same index gives a pack's store id and its coin amount, so
    /// both arrays must keep the same length and order.
    /// </summary>
    private string[]    inAppIds           = new string[] { "coins_10", "coins_20", "coins_55", "coins_110", "coins_260", "coins_510", "coins_1300" };
    private int[]       coinsQuantity      = new int[] { 1000, 2000, 5500, 11000, 26000, 51000, 130000 };

    /// <summary>
    /// Each offer lists five pack indexes. A pack's position in the list, not its index, decides
    /// the badge, the discount and the icon.
    /// </summary>
    private int[]       Offer_Default = new int[] { 0, 2, 3, 4, 5 };
    private int[]       Offer_SmallPurchases = new int[] { 1, 2, 3, 4, 5 };
    private int[]       Offer_BigPurchases = new int[] { 2, 3, 4, 5, 6 };

    private CoinsPurchase getPurchase(int index) {
        return new CoinsPurchase { coinsQuantity   = coinsQuantity[index], 
                                   product         = PaymentProvider.Instance.getProduct(inAppIds[index])
                                 };
    }
		
	private List<CoinsPurchase> getPurchaseList(int[] indexes) {
        var list = new List<CoinsPurchase>();

        var first = getPurchase(0);
        // Base price per coin from pack 0, the reference every discount is measured against.
        float perCoin = (float)first.product.price.amount / first.coinsQuantity;

        for (int i = 0; i < indexes.Length; ++i) {
            var p = getPurchase(indexes[i]);

            if (i == 2)
            {
                p.offer = CoinsPurchase.Offer.MostPopular;
            }
            else if (i == 4)
            {
                p.offer = CoinsPurchase.Offer.BestOffer;
                p.specialLabel = true;
            }

            int discount = 0;
            // Only positions 2 and up get a discount. For example, if pack 0 costs 1.00 for 1000
            // coins and this pack costs 4.00 for 5500, the per-coin ratio is about 0.727 and the
            // discount rounds to 27.
            if (i >= 2) {
                float pCoin = (float)p.product.price.amount / p.coinsQuantity;
                float d = 1f - (pCoin / perCoin);

                discount = Mathf.RoundToInt(d * 100);
            }

            p.discount = discount;
            // Positions 0 to 4 map onto the five Image values in order. The ulives bonus below
            // goes by coin amount alone, whatever position the pack holds.
            p.purchaseIcon = (CoinsPurchase.Image)i;

            // BONUS LIVES START
            if (p.coinsQuantity == 130000) {
                p.ulives = 48;
            } else if (p.coinsQuantity == 51000) {
                p.ulives = 8;
            } else if (p.coinsQuantity == 26000) {
                p.ulives = 3;
            } else {
                p.ulives = 0;
            }
            // BONUS LIVES END

            list.Add(p);
		}

        return list;
	}

    private Dictionary<string, PaymentConfirmationInfo> inapp_confirmation = new Dictionary<string, PaymentConfirmationInfo>();

    public void registerConfirmationInfo(InAppProduct product, PaymentConfirmationInfo info)
    {
        // Dictionary.Add throws on a repeated id, so init can run only once per instance.
        inapp_confirmation.Add(product.id, info);
    }

    public PaymentConfirmationInfo getConfirmationInfo(InAppProduct product)
    {
        return getConfirmationInfo(product.id);
    }

    public PaymentConfirmationInfo getConfirmationInfo(string product_id)
    {
        // Unknown ids return null.
        if (inapp_confirmation.ContainsKey(product_id))
        {
            return inapp_confirmation[product_id];
        }

        return null;
    }

    void createPromoConfirmation(int coins, string product_id)
    {
        PaymentConfirmationInfo confirmation = new PaymentConfirmationInfo();
        confirmation.icon = PaymentConfirmationInfo.Icon.Coins;
        confirmation.quantity = coins;
        confirmation.failLabel = "+0";
        confirmation.successLabel = "+{added_count} coins";

        registerConfirmationInfo(ProductId.getInAppProduct(product_id), confirmation);
    }

    #endregion
    public void init() {
        #region coins

        // Every pack in the arrays is registered, not only those in the current offer.
        for (int i = 0; i < inAppIds.Length; ++i) {
            var purchase = getPurchase(i);

            registerConfirmationInfo(purchase.product, purchase.confirmationInfo);
		}

        createPromoConfirmation(5000,  "starter_pack_6");

        createPromoConfirmation(11000, "promo_sale");

        createPromoConfirmation(1000,  "weekend_sale");
        createPromoConfirmation(5000,  "weekend_sale_2");
        createPromoConfirmation(10000, "weekend_sale_3");
        createPromoConfirmation(30000, "weekend_sale_4");
        createPromoConfirmation(60000, "weekend_sale_5");
        createPromoConfirmation(170000,"weekend_sale_6");

        #endregion
        // Runs after all confirmations are registered.
        ApiPayments.Instance.init();
    }
		
	public List<CoinsPurchase> getCoinsList() {
		var offer = Offer_Default;
        var player = Api.Instance.currentPlayer;
		if (player != null && player.paymentHistory != null) {
            var payments = player.paymentHistory;
            // Fewer than five payments keeps the default offer, which skips pack 1. For example,
            // last five payments of 5, 5, 10, 20 and 15 average 11, so packs 2 to 6 are shown.
            if (payments.Count >= 5) {
                var p5 = payments.GetRange(payments.Count - 5, 5);
                float sum = 0;
				foreach (var pay in p5)
					sum += pay;
                sum /= 5f;

				if (sum >= 10) {
					offer = Offer_BigPurchases;
				} else {
					offer = Offer_SmallPurchases;
				}
			}
		}
        return getPurchaseList(offer);
	}

	public int getCoinsBase() {
		return 1000;
	}

	#endregion
    public void confirmProduct(PaymentResult result)
    {
        // Results from failed or cancelled purchases carry no store product and are not confirmed.
        if (result.storeProduct != null)
        {
            PaymentProvider.Instance.confirmPayment(result.storeProduct);
        }
    }
    public delegate void CallbackPaymentResult(PaymentResult result);

    public class PaymentResult : JSONSupport
    {
        public bool canceled;
        public bool canceledNetworkError;
        public string paymentId;
        public string transactionId;
        public Product storeProduct;
        public InAppProduct product;
        public PaymentCategory category;

        /// <summary>
        /// Only the payment and transaction ids are written and read; every other field is left at
        /// its default after a round trip through JSON.
        /// </summary>
        public override JSONObject toJSON()
        {
            JSONObject obj = new JSONObject();
            obj.set("pid", paymentId);
            obj.set("tid", transactionId);
            return obj;

        }

        public override void fromJSON(JSONObject obj)
        {
            paymentId = obj.getString("pid");
            transactionId = obj.getString("tid");
        }
    }

    public void setPendingCallback(CallbackPaymentResult callback)
    {
        // Pending purchases reported by the provider become successful results with no payment id
        // or category.
        PaymentProvider.Instance.setPendingCallback((InAppProduct product) =>
        {
            PaymentResult result = new PaymentResult();
            result.canceled = false;
            result.canceledNetworkError = false;
            result.storeProduct = product.storeProduct;
            result.transactionId = PaymentProvider.Instance.getTransactionId(result.storeProduct);
            result.product = product;

            callback(result);
        });
    }

    /// <summary>
    /// Mean of the last five payments, or of all of them when there are fewer. For example, 2, 4
    /// and 9 give 5, and an empty history gives 0. Expects a current player.
    /// </summary>
    public float getAverageCheck()
    {
        Player p = Api.Instance.currentPlayer;
        int begin = 0;
        int last = p.paymentHistory.Count;
        int count = last;
        if (last > 5)
        {
            begin = last - 5;
            count = 5;
        }
        float sum = 0f;
        for (int i = begin; i < last; i++)
        {
            sum += p.paymentHistory[i];
        }
        if (count > 0)
        {
            return sum / count;
        }
        return 0f;
    }

    public void buyProduct(InAppProduct product, PaymentCategory category, CallbackPaymentResult callback)
    {

        // A server payment id is fetched first and passed to the store purchase, so a failure here
        // ends the purchase as cancelled with the network-error flag set.
        ApiPayments.Instance.getPaymentId(product, (bool success, ApiPayments.PaymentId payment_id) =>
        {
            if (!success || payment_id == null)
            {
                PaymentResult result = new PaymentResult();
                result.canceledNetworkError = true;
                result.canceled = true;
                callback(result);
                return;
            }

            string payment_id_str = payment_id.longId;

            PaymentProvider.Instance.buyProduct(product, payment_id_str, (PaymentProvider.PurchaseResult payment_result) =>
            {
                // A store failure is reported as cancelled without the network flag.
                if (!payment_result.success)
                {
                    PaymentResult result = new PaymentResult();
                    result.canceled = true;
                    callback(result);
                }
                else
                {
                    PaymentResult result = new PaymentResult();
                    result.canceled = false;

                    result.paymentId = payment_id_str;
                    result.storeProduct = payment_result.storeProduct;
                    result.transactionId = payment_result.transactionId;
                    result.product = product;
                    result.category = category;

                    callback(result);
                }
            });
        });
    }

    public InAppProduct getWeekendSale()
    {
        Player p = Api.Instance.currentPlayer;
        int count = p != null ? p.paymentHistory.Count : 0;
        // Thresholds are checked from the highest down, so an average of 10 returns
        // weekend_sale_4. Within this branch count is at least 1, so any payer averaging below 4
        // gets weekend_sale_2.
        if (p != null && p.paymentHistory.Count > 0)
        {
            float av = getAverageCheck();
            if (av >= 30f)
            {
                return ProductId.getInAppProduct("weekend_sale_6");
            }
            if (av >= 16f)
            {
                return ProductId.getInAppProduct("weekend_sale_5");
            }
            if (av >= 8f)
            {
                return ProductId.getInAppProduct("weekend_sale_4");
            }
            if (av >= 4f)
            {
                return ProductId.getInAppProduct("weekend_sale_3");
            }
            if (count >= 1)
            {
                return ProductId.getInAppProduct("weekend_sale_2");
            }
        }

        // Players with no payments, or no current player, get the base weekend sale.
        return ProductId.getInAppProduct("weekend_sale");
    }

    public bool hasMadeRealPayments()
    {
        Player p = Api.Instance.currentPlayer;
        // Expects a current player with a payment history.
        int count = p.paymentHistory.Count;
        return count > 0;
    }
    #region Singleton

    public static void relogin(){
		instance = null;
	}
    
    public static PaymentsManager Instance
    {
        get
        {
            if (instance == null)
                instance = new PaymentsManager();

            return instance;
        }
    }
    #endregion
}
