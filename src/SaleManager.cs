/*
 * Runs timed in-app sale offers. init defines the offers in priority order and restores the saved
 * active sale. getActiveSale is the entry point and has side effects: it ends an expired sale or
 * one the player no longer qualifies for, then starts the first offer whose rules pass. The active
 * sale's id and end time live in KeyValue storage, along with a per-offer end time and last pop-up
 * time used by the spacing rules. SaleInfo derives the shown old price and discount from the real
 * store price.
 */
using UnityEngine;
using Spine;
using Ticker;
using System;
using System.Collections.Generic;

public class SaleInfo
{
	public enum Mode
	{
		Coins,
		Coins3Boosters,
	}

	public delegate bool Condition();

	public string saleId;
	public Mode mode;

	public string purchaseId;
	public List<Booster> boosters;
	public int boosterQuantity;
	public int coinsQuantity;

	public string title;
	public Condition startCondition;
	public long standardDuration;
	public long popUpInterval = 3 * 3600;

	public long lastSaleInterval;
	public long lastSameSaleInterval;
	public bool hideForPayingUsers = true;
	public int minUserLevel;
	public int minPopUpLevel;
	/// <summary>
	/// Ratio of the displayed old price to the real price; it drives both getOldPrice and
	/// getDiscount.
	/// </summary>
	public float oldPriceCoeficient = 2.0f;

	public InAppProduct getProduct()
	{
		return ProductId.getInAppProduct(purchaseId);
	}

	public InAppPrice getPrice()
	{
		InAppProduct product = getProduct();
		return product.price;
	}

	/// <summary>
	/// The crossed-out price is the real price times the coefficient, for example 4.99 × 2.0 = 9.98
	/// in the same currency.
	/// </summary>
	public InAppPrice getOldPrice()
	{
		InAppPrice price = getPrice();
		decimal coef = (decimal)oldPriceCoeficient;
		return new InAppPrice(price.amount * coef, price.currency);
	}

	/// <summary>
	/// Share taken off the old price, 1 − 1/coef. For 2.0017 that is about 0.5004, rounding to 50%;
	/// for 10.09 it is about 0.9009, rounding to 90%.
	/// </summary>
	public float getDiscount()
	{
		return 1.0f - 1.0f / oldPriceCoeficient;
	}

	public int getDiscountPercents()
	{
		float discount = getDiscount();
		return Mathf.RoundToInt(discount * 100);
	}
}

public class Sale
{
	public SaleInfo info;
	public long endTime;
}

public class SaleManager
{
	const string Storage_LastSaleId = "sm.last_sale_id";
	const string Storage_LastSaleEndTime = "sm.last_sale_end";
	const string Storage_LastSalePrefix = "sm.last_sale.";

	public const string SaleId_StarterPack = "StarterPack";
	public const string SaleId_Discount90 = "Discount90";

	/// <summary>
	/// getSaleInfoToStart checks these in order, so earlier entries win when several could start.
	/// </summary>
	List<SaleInfo> avaliableSales;
	Sale active_sale;

	/// <summary>
	/// End time of the most recently started sale. It is kept after the sale finishes so
	/// lastSaleInterval can measure from it.
	/// </summary>
	long last_sale_end;

	static SaleManager instance;

	public void init()
	{
		avaliableSales = new List<SaleInfo>();

		SaleInfo info = new SaleInfo();
		info.mode = SaleInfo.Mode.Coins3Boosters;
		info.saleId = SaleId_StarterPack;
		info.popUpInterval = 3 * 3600 * 1000; 
		info.purchaseId = "starter_pack_6";
		info.hideForPayingUsers = true;
		info.boosters = new List<Booster>() { Booster.Bomb, Booster.Start_BombStripe, Booster.Start_Super };
		info.boosterQuantity = 3;
		info.coinsQuantity = 5000;
		info.oldPriceCoeficient = 2.0017f;
		info.title = Translation._("Starter Pack");
		// Offered only within 120 hours of the player's local creation time.
		info.startCondition = NewUserCondition(120 * 3600 * 1000);
		info.lastSameSaleInterval = 72 * 3600 * 1000;

		info.minUserLevel = 9;
		info.minPopUpLevel = 22;

		info.standardDuration = 72 * 3600 * 1000;
		avaliableSales.Add(info);

		info = new SaleInfo();
		info.mode = SaleInfo.Mode.Coins;
		info.saleId = SaleId_Discount90;
		info.popUpInterval = 45 * 60 * 1000; 
		info.purchaseId = "promo_sale";
		info.hideForPayingUsers = true;
		info.boosters = null;
		info.boosterQuantity = 0;
		info.coinsQuantity = 11000;
		info.oldPriceCoeficient = 10.09f;
		info.title = Translation._("Special Offer");
		info.startCondition = Always();

		// Discount90 waits 48 hours after any sale's stored end and 70 hours after its own.
		info.lastSaleInterval = 48 * 3600 * 1000;
		info.lastSameSaleInterval = 70 * 3600 * 1000;

		info.minUserLevel = 22;
		info.minPopUpLevel = 22;

		info.standardDuration = 1 * 3600 * 1000;
		avaliableSales.Add(info);


		// Must run after the list is built, because restoring looks the saved id up in it.
		active_sale = readActiveSale();
	}

	/// <summary>
	/// Goes through getActiveSale, so asking can itself end or start a sale.
	/// </summary>
	public bool isSaleActive(string id)
	{
		Sale active_sale = getActiveSale();
		if(active_sale != null && active_sale.info.saleId == id) {
			return true;
		}
		return false;
	}

	SaleInfo getSaleInfoById(string id)
	{
		SaleInfo info = null;
		foreach(SaleInfo x in avaliableSales) 
		{
			if(x.saleId == id) 
			{
				info = x;
				break;
			}
		}
		return info;
	}

	Sale readActiveSale()
	{
		string sale_id = KeyValue.readString(Storage_LastSaleId, string.Empty);
		long end_time = KeyValue.readLong(Storage_LastSaleEndTime, 0);
		// Kept even when no sale is restored, because finishActiveSale clears only the id; the end
		// time still spaces the next sale.
		this.last_sale_end = end_time;

		if(end_time == 0)
		{
			return null;
		}

		// An empty or unknown id yields no active sale, which is how a finished sale reads back.
		SaleInfo info = getSaleInfoById(sale_id);

		if(info == null)
		{
			return null;
		}

		return new Sale {
			info = info,
			endTime = end_time
		};
	}

	void writeActiveSale(Sale sale)
	{
		KeyValue.writeString(Storage_LastSaleId, sale.info.saleId);
		KeyValue.writeLong(Storage_LastSaleEndTime, sale.endTime);
	}

	static SaleInfo.Condition NewUserCondition(long miliseconds)
	{
		return delegate() {
			long created = Api.Instance.currentPlayer.createdLocal;
			// An unknown creation time never qualifies. Abs makes a creation time ahead of now
			// count the same as one behind it.
			if(created == 0)
			{
				return false;
			}
			long now = TimeUtilsMS.Now;
			long diffTime = Math.Abs(now - created);
			return diffTime <= miliseconds;
		};
	}

	static SaleInfo.Condition Always()
	{
		return delegate() {
			return true;
		};
	}

	bool canContinueSale(SaleInfo info)
	{
		Player player = Api.Instance.currentPlayer;

		// Any recorded payment blocks or ends offers flagged hideForPayingUsers.
		if(info.hideForPayingUsers && player.paymentHistory.Count > 0)
		{
			return false;
		}

		return true;
	}

	bool canStartSale(SaleInfo info)
	{
		if(info.minUserLevel > 0 && LevelManager.Instance.playerNextLevel < info.minUserLevel) {
			return false;
		}
		if(!canContinueSale(info)) {
			return false;
		}

		if(!info.startCondition())
		{
			return false;
		}

		// With nothing stored, the elapsed time is now − 0, so first-time checks pass.
		if(info.lastSaleInterval > 0 && this.getTimeSinceAnyLastSale() < info.lastSaleInterval)
		{
			return false;
		}

		if(info.lastSameSaleInterval > 0 && this.getTimeSinceLastSale(info) < info.lastSameSaleInterval)
		{
			return false;
		}
		
		return true;
	}

	void finishActiveSale()
	{
		KeyValue.writeString(Storage_LastSaleId, string.Empty);
		this.active_sale = null;
	}

	void finishActiveSaleIfNeeded()
	{
		if(active_sale != null)
		{
			// Expired or no-longer-allowed sales are cleared here, and getActiveSale may then
			// start another in the same call.
			if(TimeUtilsMS.Now > active_sale.endTime)
			{
				this.finishActiveSale();
				return;
			}
			if(!canContinueSale(active_sale.info))
			{
				this.finishActiveSale();
				return;
			}
		}
	}

	SaleInfo getSaleInfoToStart()
	{
		SaleInfo result = null;

		foreach(SaleInfo info in avaliableSales)
		{
			if(canStartSale(info))
			{
				result = info;
				break;
			}
		}

		return result;
	}

	void startNewSale(SaleInfo info)
	{
		long end_time = TimeUtilsMS.Now + info.standardDuration;
		Sale sale = new Sale();
		sale.endTime = end_time;
		sale.info = info;
		writeActiveSale(sale);

		this.active_sale = sale;
		this.last_sale_end = end_time;
		// Stores the scheduled end, not the time the sale actually stops, so spacing counts from
		// it even if the sale ends early.
		this.commitSaleInfoLastTime(info, end_time);
	}

	public Sale getActiveSale()
	{
		finishActiveSaleIfNeeded();
		if(active_sale == null)
		{
			SaleInfo info = getSaleInfoToStart();
			if(info != null)
			{
				startNewSale(info);
			}
		}
		return this.active_sale;
	}

	public long getTimeSinceAnyLastSale()
	{
		return returnTimeDiff(last_sale_end);
	}

	private long returnTimeDiff(long past_time)
	{
		return TimeUtilsMS.Now - past_time;
	}

	public long getTimeSinceLastSale(SaleInfo info)
	{
		return returnTimeDiff(KeyValue.readLong(Storage_LastSalePrefix + info.saleId + ".end", 0));
	}

	private long getTimeSinceLastPopUp(SaleInfo info)
	{
		return returnTimeDiff(KeyValue.readLong(Storage_LastSalePrefix + info.saleId + ".popup", 0));
	}

	void commitSaleInfoLastTime(SaleInfo info, long last_time)
	{
		KeyValue.writeLong (Storage_LastSalePrefix + info.saleId + ".end", last_time);
	}

	public void commitSaleInfoLastPopUp(Sale sale)
	{
		KeyValue.writeLong (Storage_LastSalePrefix + sale.info.saleId + ".popup", TimeUtilsMS.Now);
	}

	public bool isTimeToShowPopUp(Sale sale)
	{
		// Needs strictly more than popUpInterval since commitSaleInfoLastPopUp; for Discount90's
		// 45 minutes that means 2,700,001 ms. The level gate applies only when the time has passed
		// and minPopUpLevel is set.
		bool result = this.getTimeSinceLastPopUp(sale.info) > sale.info.popUpInterval;
		if(result && sale.info.minPopUpLevel != 0) {
			return LevelManager.Instance.playerNextLevel >= sale.info.minPopUpLevel;
		}
		return result;
	}

	/// <summary>
	/// relogin drops the instance, and the new one needs init before use because avaliableSales is
	/// built there.
	/// </summary>
	public static SaleManager Instance
	{
		get {
			if(instance == null) 
			{
				instance = new SaleManager();
			}
			return instance;
		}
	}

	public static void relogin()
	{
		instance =  null;
	}
}
