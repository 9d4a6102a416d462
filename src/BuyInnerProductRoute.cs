/*
 * Buys a product priced in coins. If the balance covers it, the payment is made and logged at
 * once. Otherwise the coin purchase route runs first and, on success, the balance is checked
 * again, so a pack that is too small leads to another coin purchase. When the caller asked for a
 * non-immediate transaction and the product has confirmation info, a success or failure pop-up is
 * shown before the result is reported.
 */
using UnityEngine;


public class BuyInnerProductRoute {
	public class Params
	{
		public bool immediateTransaction;
	}

	
	private GameScene _scene;
	private CallbackSuccess _last_callback;
	private InnerProduct _product;
	private Params _params;
	
	public BuyInnerProductRoute(GameScene scene)
	{
		_scene = scene;
	}

	public void startBuyInnerProductRoute(InnerProduct product, Params args, CallbackSuccess callback)
	{
		if (_last_callback != null) { 
			callback (false);
			return; 
		}
		
		_last_callback = callback;
		_product = product;
		_params = args;
		
		startTransaction ();
	}

	private void startTransaction()
	{
		if (CoinsManager.Instance.isEnoughCoinsForProduct (_product)) {
			ApiPayments.Instance.performInnerPayment (_product);
		
			onTransactionSuccess ();
		}
		else {
			// A declined or failed coin purchase ends as a failed transaction, not as a retry.
			_scene.buyCoinsRoute.startBuyCoinsRoute(_product.category, success => {
				if(success)
					startTransaction();
				else
					onTransactionFailed();
			});
		}
	}

	private void onTransactionSuccess()
	{
		// Logs one unit at the product's coin price, with the category name as its label.
		Statistics2.logInnerMoneyPayment (_product.serverId, 1, _product.coinsPrice, 
		                                  "coins", 
		                                  _product.category.ToString ());
		
		if ((_params.immediateTransaction == false) && (_product.confirmationInfo != null)) {
			showSuccessTransactionPopUp ();
		} else {
			success ();
		}
	}
	
	private void onTransactionFailed()
	{
		if ((_params.immediateTransaction == false) && (_product.confirmationInfo != null)) {
			showFailedTransactionPopUp ();
		} else {
			cancel();
		}
	}
	
    
	private void showConfirmPopUp(PurchasePopUp.Status status, UnityEngine.Events.UnityAction callback)
	{
		PurchasePopUp.Params args = new PurchasePopUp.Params ();
		args.info = _product.confirmationInfo;
		args.status = status;
		
		PurchasePopUp.createPopUp (_scene, args, popup => {
			// Close and Continue share one handler; if both fire, the second call to callCallback
			// finds no callback and only clears the fields.
			popup.signalOnClose.AddListener (callback);
			popup.signalContinueClick.AddListener (callback);
		});
	}
	
	private void showSuccessTransactionPopUp()
	{
		this.showConfirmPopUp (PurchasePopUp.Status.Success, success);
	}
	
	private void showFailedTransactionPopUp()
	{
		this.showConfirmPopUp (PurchasePopUp.Status.Fail, cancel);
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
		
		_last_callback = null;
		_product = null;
		_params = null;
	}
}
