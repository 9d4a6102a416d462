/*
 * Weekend sale offer. Start reads the weekend product from PaymentsManager and fills in its price,
 * savings text, contents and a countdown to Sunday 22:00 local time, looking up the contents per
 * product id. isTimeToShow limits the sale to the period from Friday 20:00 to Sunday 22:00, for
 * players at level 12 or higher. isTimeToShowPopUp also requires level 25 and a gap since the last
 * automatic showing, which showPopUp records before opening. A purchase hands the product to the
 * payment route and hides; the opener's callback runs on close or when the payment route finishes.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;

public class WeekendSalePopUp : PopUp
{
	/// <summary>
	/// KeyValue key holding the TimeUtilsMS time of the last showPopUp; 0 means it was never shown.
	/// </summary>
	private const string SHOW_POPUP_TIME = "weekend_popup";
	/// <summary>
	/// 10,800,000, compared with a difference of TimeUtilsMS times, so three hours at millisecond
	/// scale.
	/// </summary>
	private const int SHOW_POPUP_INTERVAL = 3*60*60*1000;

	// PopUp config
	[Header("WeekendSalePopUp config")]
	public CandyButton buyButton;

	public CandyLabel labelTimer;
	public CandyLabel labelSave;

	public CandyLabel Label1; //coins count
	public CandyLabel Label2; //boosters count
	public CandyLabel Label3; //boosters or lives count

	public Transform booster3Icon;
	public Transform lifeIcon;

	public BackwardTimer backwardTimer;

	private InAppProduct product;

	private SignalVoid signalOnPurchaseEnd = new SignalVoid ();

	private void Start ()
	{
		title = Translation._("Weekend Sale");

		signalOnClose.AddListener (onCloseClick);
		buyButton.signalOnClick.AddListener (onBuyClick);

		product = PaymentsManager.Instance.getWeekendSale();

		Label1.text = getWeekendSaleCoinsQuantity ().ToString ();
		Label2.text = getWeekendPurchaseJarQuantity ();

		// With no unlimited-lives hours, the third slot shows the striped booster count and icon;
		// otherwise it shows the hours with the life icon.
		if (getWeekendSaleULives() == 0) {
			Label3.text = getWeekendPurchaseStripedQuantity ();
			lifeIcon.gameObject.gameObject.SetActive(false);
			booster3Icon.gameObject.gameObject.SetActive(true);
		} else {
			Label3.text = getWeekendSaleULives() + " " + Translation._("hours");
			lifeIcon.gameObject.gameObject.SetActive(true);
			booster3Icon.gameObject.gameObject.SetActive(false);
		}

		InAppPrice price = product.price;
		buyButton.buttonText = price.ToString ();

		// The shown saving is the price times a per-product factor, e.g. 2.00 at factor 1.5075
		// gives 3.015 in the same currency.
		decimal save = getWeekendPurchaseSave ();
		InAppPrice saveAmount = new InAppPrice (price.amount * save, price.currency);
		labelSave.text = Translation._("You save {price}", new Dictionary<string, string>(){
			{"price", saveAmount.ToString()}
		});

		// DayOfWeek counts Sunday as 0, so adding 7 minus the day moves any other day to the
		// coming Sunday, e.g. Thursday (4) plus 3 days; Sunday itself stays.
		DateTime date = DateTime.Now;
		int dayOfWeek = ((int)date.DayOfWeek);
		int dayToSunday = (7 - dayOfWeek);
		if (dayOfWeek != 0) {
			date = date.AddDays (dayToSunday);
		}
		// The countdown ends at 22:00 on that Sunday, the same end as isTimeToShow's window.
		date = date.Date + new TimeSpan (22, 00, 00);
		long timeEnd = TimeUtilsMS.getTime (date);

		backwardTimer.startTimer (timeEnd);
	}
	
	public void onBuyClick ()
	{
		if (hideStarted) {
			return;
		}

		PaymentRoute.Params args = new PaymentRoute.Params();
		args.category = PaymentCategory.Promo;
		args.product = product;
		parentScene.paymentRoute.startPaymentRoute (args, delegate(bool success)
		{
			signalOnPurchaseEnd.Invoke();
		});

		hide();
	}

	public void onCloseClick ()
	{
		if (hideStarted) {
			return;
		}
		
		hide ();
	}

	public static void createPopUp (GameScene parent, PopUp.Callback<WeekendSalePopUp> callback)
	{
		PopUp.openPopUp<WeekendSalePopUp> (parent, "WeekendSalePopUp", callback);
	}

	/// <summary>
	/// Unknown product ids fall through to the last branch in each of these lookups.
	/// </summary>
	decimal getWeekendPurchaseSave() {
		if (product.id == "weekend_sale")
		{
			return 1.5075M;
		} else if (product.id == "weekend_sale_2")
		{
			return 1.2024M;
		}
		else if (product.id == "weekend_sale_3")
		{
			return 1.0010M;
		}
		else if (product.id == "weekend_sale_4")
		{
			return 1.0005M;
		}
		else if (product.id == "weekend_sale_5")
		{
			return 0.7502M;
		}
		else if (product.id == "weekend_sale_6")
		{
			return 1.0001M;
		}
		else {
			return 1.00M;
		}
	}
	
	string getWeekendPurchaseStripedQuantity() {
		if (product.id == "weekend_sale")
		{
			return "2x";
		}
		else {
			return "";
		}
	}
	
	string getWeekendPurchaseJarQuantity() {
		if (product.id == "weekend_sale")
		{
			return "1x";
		} else if (product.id == "weekend_sale_2")
		{
			return "3x";
		}
		else if (product.id == "weekend_sale_3")
		{
			return "5x";
		}
		else if (product.id == "weekend_sale_4")
		{
			return "5x";
		}
		else if (product.id == "weekend_sale_5")
		{
			return "5x";
		}
		else if (product.id == "weekend_sale_6")
		{
			return "15x";
		}
		else {
			return "5x";
		}
	}
	
	int getWeekendSaleCoinsQuantity() {
		if (product.id == "weekend_sale")
		{
			return 10;
		} else if (product.id == "weekend_sale_2")
		{
			return 50;
		}
		else if (product.id == "weekend_sale_3")
		{
			return 100;
		}
		else if (product.id == "weekend_sale_4")
		{
			return 300;
		}
		else if (product.id == "weekend_sale_5")
		{
			return 600;
		}
		else if (product.id == "weekend_sale_6")
		{
			return 1700;
		}
		else {
			return 100;
		}
	}
	
	int getWeekendSaleULives() {
		if (product.id == "weekend_sale")
		{
			return 0;
		} else if (product.id == "weekend_sale_2")
		{
			return 2;
		}
		else if (product.id == "weekend_sale_3")
		{
			return 2;
		}
		else if (product.id == "weekend_sale_4")
		{
			return 6;
		}
		else if (product.id == "weekend_sale_5")
		{
			return 24;
		}
		else if (product.id == "weekend_sale_6")
		{
			return 48;
		}
		else {
			return 0;
		}
	}

	public static bool isTimeToShow() {
		// Players below level 12 never see the sale.
		if (LevelManager.Instance.playerNextLevel < 12) {
			return false;
		}
		DateTime date = DateTime.Now;
		DayOfWeek day = date.DayOfWeek;
		int hour = date.Hour;
		
		if (day == DayOfWeek.Friday && hour >= 20)
		{
			return true;
		}
		if (day == DayOfWeek.Saturday)
		{
			return true;
		}
		if (day == DayOfWeek.Sunday && hour < 22)
		{
			return true;
		}
		return false;
	}

	public static bool isTimeToShowPopUp() {
		if (isTimeToShow()) {
			if (LevelManager.Instance.playerNextLevel < 25) {
				return false;
			}
			long last = KeyValue.readLong(SHOW_POPUP_TIME, 0);
			long timeNow = TimeUtilsMS.Now;
			long delta = timeNow - last;
			// Shows when the pop up was never shown before, or when more than SHOW_POPUP_INTERVAL
			// has passed since the last showing.
			return (last == 0 || delta > SHOW_POPUP_INTERVAL);
		}
		return false;
	}

	public static void showPopUp (GameScene scene, CallbackVoid callback)
	{
		// Recorded before opening, so the interval starts at this call.
		KeyValue.writeLong (SHOW_POPUP_TIME, TimeUtilsMS.Now);

		createPopUp (scene, delegate(WeekendSalePopUp pop_up) {
			pop_up.signalOnClose.AddListener (delegate {
				callback();
			});
			
			pop_up.signalOnPurchaseEnd.AddListener(delegate {
				callback();
			});
		});

	}

	/// <summary>
	/// Uses the same Sunday 22:00 end time as Start, shown on the level-choice scene's sale button;
	/// a click opens the pop up with no follow-up.
	/// </summary>
	public static void showSaleIcon (ChooseLevelScene scene)
	{
		DateTime date = DateTime.Now;
		int dayOfWeek = ((int)date.DayOfWeek);
		int dayToSunday = (7 - dayOfWeek);
		if (dayOfWeek != 0) {
			date = date.AddDays (dayToSunday);
		}
		date = date.Date + new TimeSpan (22, 00, 00);
		long timeEnd = TimeUtilsMS.getTime (date);

		scene.saleButton.createSaleButton(Translation._("Sale!"), timeEnd);
		scene.saleButton.signalSaleClick.AddListener (delegate
		{
			createPopUp (scene, delegate(WeekendSalePopUp popup) {
				
			});
		});
	}
	
	public static void hideStarterIcon (ChooseLevelScene scene)
	{
		scene.saleButton.gameObject.SetActive (false);
	}
}
