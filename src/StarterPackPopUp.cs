/*
 * Shows the active starter-pack sale and sends a purchase through the scene's payment route.
 * showPopUpIfNeeded opens it when SaleManager says it is time, recording the showing first, and
 * calls the caller's callback on close or when the payment route finishes. showStarterIconIfNeeded
 * instead puts a sale button on the level-choice scene that opens the pop up on click. initContent
 * runs before the opener's callback, fills the labels, boosters and timer from the sale, and wires
 * the buttons.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class StarterPackPopUp : PopUp
{
	// PopUp config
	[Header("StarterPackPopUp config")]
	public CandyButton buyButton;
	
	public CandyLabel labelPackTitle;
	public CandyLabel labelTimer;
	public CandyLabel labelPrice;
	public CandyLabel labelSave;

	public CandyLabel saleLabel;
	
	public BackwardTimer backwardTimer;
	public BoosterButton booster1;
	public BoosterButton booster2;
	public BoosterButton booster3;
	public Transform ModeCoinsBooster;
	public Transform ModeCoins;
	private Sale sale;
	private SignalVoid signalOnPurchaseEnd = new SignalVoid ();

	private void initContent (Sale sale)
	{
		this.sale = sale;

		SaleInfo saleInfo = sale.info;
		
		title = saleInfo.title;
		
		signalOnClose.AddListener (onCloseClick);
		buyButton.signalOnClick.AddListener (onBuyClick);
		
		// When boosters are present, the array is read at indices 0 to 2, one per booster button,
		// and each button gets the same quantity.
		if (saleInfo.boosters != null) {
			booster1.quantity = saleInfo.boosterQuantity;
			booster1.booster = saleInfo.boosters [0];
			booster2.quantity = saleInfo.boosterQuantity;
			booster2.booster = saleInfo.boosters [1];
			booster3.quantity = saleInfo.boosterQuantity;
			booster3.booster = saleInfo.boosters [2];
		}

		if (saleInfo.mode == SaleInfo.Mode.Coins3Boosters) {
			ModeCoins.gameObject.SetActive (false);
			ModeCoinsBooster.gameObject.SetActive (true);
			labelPackTitle.text = saleInfo.coinsQuantity.ToString () + " " + Translation._("coins") + " + " + Translation._("Boosters");
		}	else {
			ModeCoins.gameObject.SetActive (true);
			ModeCoinsBooster.gameObject.SetActive (false);
			labelPackTitle.text = saleInfo.coinsQuantity.ToString () + " " + Translation._("coins");
		}

		labelPrice.text = Translation._("only:") + " " + saleInfo.getPrice ().ToString ();
		labelSave.text = saleInfo.getOldPrice ().ToString ();
		// The discount is shown with a minus and a percent sign, e.g. 30 becomes "-30%".
		saleLabel.text = "-" + saleInfo.getDiscountPercents().ToString () + "%";

		backwardTimer.startTimer (sale.endTime);
	}
	
	public void onBuyClick ()
	{
		if (hideStarted) {
			return;
		}

		PaymentRoute.Params args = new PaymentRoute.Params();
		args.category = PaymentCategory.Promo;
		args.product = sale.info.getProduct();
		parentScene.paymentRoute.startPaymentRoute (args, delegate(bool success)
		{
			// Fires whether or not the payment succeeded; showPopUpIfNeeded uses it to call its
			// caller back.
			signalOnPurchaseEnd.Invoke();
		});

		// Hides right away rather than waiting for the payment result.
		hide();
	}

	public void onCloseClick ()
	{
		if (hideStarted) {
			return;
		}
		
		hide ();
	}

	public static void createPopUp (GameScene parent, Sale sale, PopUp.Callback<StarterPackPopUp> callback)
	{
		PopUp.openPopUp<StarterPackPopUp> (parent, "StarterPackPopUp", delegate(StarterPackPopUp pop_up) {
			pop_up.initContent (sale);
			callback (pop_up);
		});
	}


	public static bool showPopUpIfNeeded (GameScene scene, CallbackVoid callback)
	{
		Sale sale = SaleManager.Instance.getActiveSale ();

		if (sale != null && SaleManager.Instance.isTimeToShowPopUp (sale)) {
			SaleManager.Instance.commitSaleInfoLastPopUp (sale);
			createPopUp (scene, sale, delegate(StarterPackPopUp pop_up) {
				pop_up.signalOnClose.AddListener (delegate {
					callback();
				});
				
				pop_up.signalOnPurchaseEnd.AddListener(delegate {
					callback();
				});
			});
			// True means the pop up was opened and callback comes later; false means nothing was
			// opened and callback is not called.
			return true;
		}

		return false;
	}

	public static bool showStarterIconIfNeeded (ChooseLevelScene scene)
	{
		Sale sale = SaleManager.Instance.getActiveSale ();
		if (sale != null) {
			scene.saleButton.createSaleButton(sale.info.title, sale.endTime);
			scene.saleButton.signalSaleClick.AddListener (delegate
			{
				createPopUp (scene, sale, delegate(StarterPackPopUp popup) {
					
				});
			});
			return true;
		}
		return false;
	}
	

	public static void hideStarterIcon (ChooseLevelScene scene)
	{
		scene.saleButton.gameObject.SetActive (false);
	}
}
