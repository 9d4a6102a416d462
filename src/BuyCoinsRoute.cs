/*
 * Runs the coin purchase flow and reports the outcome once to the caller. It shows the coins
 * pop-up and sends the chosen pack's product, with the stored payment category, to the scene's
 * payment route. A failed payment reopens the pop-up so the player can pick again, and closing it
 * reports false.
 */
using UnityEngine;

public class BuyCoinsRoute {
	public class Params
	{
		public bool immediateTransaction;
	}


	private GameScene _scene;
	private CallbackSuccess _last_callback;
	private PaymentCategory _category;

	public BuyCoinsRoute(GameScene scene)
	{
		_scene = scene;
	}


	public void startBuyCoinsRoute(PaymentCategory category, CallbackSuccess callback)
	{
		if (_last_callback != null) { 
			callback (false);
			return; 
		}

		_last_callback = callback;
		_category = category;

		showChooseCoinsWindow ();
	}

	private void showChooseCoinsWindow()
	{
		CoinsPopUp.createPopUp(_scene, popup => {
			popup.signalOnClose.AddListener (cancel);
			popup.signalCoinsClick.AddListener(makePurchase);
		});
	}

	private void makePurchase(CoinsPurchase coins_info)
	{
		PaymentRoute.Params params_ = new PaymentRoute.Params ();
		params_.category = _category;
		params_.product = coins_info.product;

		_scene.paymentRoute.startPaymentRoute (params_, success => {
			if (success)
				this.success ();
			else
				showChooseCoinsWindow ();
		});
	}


	private void cancel()
	{
		callCallback (false);
	}

	private void success()
	{
		callCallback (true);
	}

	private void callCallback(bool success)
	{
		if (_last_callback != null) {
			_last_callback.Invoke (success);
		}

		// The field is cleared only after the callback returns, so a new route started from inside
		// the callback is refused with false.
		_last_callback = null;
	}
}
