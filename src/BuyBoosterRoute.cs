/*
 * Runs the booster purchase flow and reports a single true or false to the caller. It opens the
 * booster pop-up and hands a clicked product to the scene's inner-product purchase route. A failed
 * purchase reopens the pop-up, and closing the pop-up reports false.
 */
using UnityEngine;


public class BuyBoosterRoute
{
	public class Params
	{
		public Booster booster;
	}
	
	
	private GameScene _scene;
	private CallbackSuccess _last_callback;
	private Booster _booster;
	
	public BuyBoosterRoute(GameScene scene)
	{
		_scene = scene;
	}
	
	
	public void startBuyBoosterRoute(Booster booster, CallbackSuccess callback)
	{
		// Only one route runs at a time: a second request made while one is pending gets false at
		// once and leaves the pending callback in place.
		if (_last_callback != null) { 
			callback (false);
			return; 
		}
		
		_last_callback = callback;
		_booster = booster;
		
		showBoosterPopUp ();
	}
	
	private void showBoosterPopUp()
	{
		BuyBoosterPopUp.createPopUp(_scene, _booster, popup => {
			popup.signalOnClose.AddListener (cancel);
			popup.signalBoosterClick.AddListener(startTransaction);
		});
	}
	
	private void startTransaction(InnerProduct product)
	{
		BuyInnerProductRoute.Params route_params = new BuyInnerProductRoute.Params ();
		// False lets the inner-product route show its success or failure pop-up when the product
		// has confirmation info.
		route_params.immediateTransaction = false;

		_scene.buyInnerProductRoute.startBuyInnerProductRoute (product, route_params, success => {
			if (success)
				this.success ();
			else
				showBoosterPopUp ();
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
		
		_last_callback = null;
	}
}
