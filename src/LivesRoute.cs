/*
 * Either uses one of the player's lives or shows the lives pop-up, then reports once whether a
 * life was used. In use-life mode a spent life ends the route with true. With no life left, the
 * pop-up offers asking friends, a coin refill through the inner-product route or a rewarded video,
 * and each of these leads back to the pop-up on failure. Closing the pop-up ends the route with
 * false, after a cross-promo when no level can be started.
 */
using UnityEngine;

public class LivesRoute {
	public class Params
	{
		public bool useLife;
		public bool showPopUp;
	}
	
	
	private GameScene _scene;
	private CallbackSuccess _last_callback;
	private Params _params;
	
	public LivesRoute(GameScene scene)
	{
		_scene = scene;
	}
	
	
	private void startRoute(Params route_params, CallbackSuccess callback)
	{
		if (_last_callback != null) {
			callback (false);
			return;
		}
		
		_last_callback = callback;
		_params = route_params;
		
		makeDefaultAction ();
	}

	public  void startShowLifePopUpRoute(CallbackSuccess callback)
	{
		var route_params = new Params ();
		route_params.showPopUp = true;

		startRoute(route_params, callback);
	}

	public void startUseLifeRoute(CallbackSuccess callback)
	{
		var route_params = new Params ();
		route_params.useLife = true;

		startRoute(route_params, callback);
	}

	private void makeDefaultAction()
	{
		// The choice rests only on useLife, so any other route, including one made by
		// startShowLifePopUpRoute, opens the pop-up.
		if (_params.useLife) {
			tryToUseLife();
		} else {
			showLivesPopUp();
		}
	}

	private void tryToUseLife()
	{
		if (LifeManager.Instance.useLife ()) {
			success();
		} else {
			showLivesPopUp();
		}
	}
	
	private void showLivesPopUp()
	{
		LivesPopUp.createPopUp(_scene, popup => {
			popup.signalAskLivesClick.AddListener(onAskLivesClick);
			popup.signalRefillLivesClick.AddListener(onRefillClick);
			
			popup.signalOnClose.AddListener(showPromoOnLifeClose);

			popup.signalShowRewardedClick.AddListener(showRewardedVideo);
		});
	}
	
	private void onAskLivesClick()
	{
		InviteFriends.showAskLives(_scene, new CallbackVoid(showLivesPopUp));
	}

	private void showPromoOnLifeClose()
	{
		if (LifeManager.Instance.canStartLevel () == true) {
			cancel();
		} else {
			CrossPromoRoute.showPromoOnLifeClose(_scene, new CallbackVoid(cancel));
		}
	}
	

	
	private void onRefillClick()
	{
		InnerProduct product = LifeManager.Instance.refillLivesProduct;

		BuyInnerProductRoute.Params async_route_params = new BuyInnerProductRoute.Params ();
		// True skips the purchase confirmation pop-up, because right after the purchase the lives
		// pop-up is reopened or the route ends.
		async_route_params.immediateTransaction = true;
		
		_scene.buyInnerProductRoute.startBuyInnerProductRoute (product, async_route_params, success => {
			if (success == false) {
				showLivesPopUp ();
			} else {
				LifeManager.Instance.makeLivesFull();
				
				// In use-life mode the refilled lives are spent at once by retrying; the
				// show-pop-up route ends with false even after a refill.
				if (_params.useLife) {
					makeDefaultAction();
				}
				else {
					cancel();
				}
			}
		});
	}


	private void showRewardedVideo()
	{
		RewardedAds.Instance.showVideo (new CallbackSuccess ((bool success) => {
			if (success) {
				// The returned life goes through makeDefaultAction: use-life mode spends it right
				// away, and show-pop-up mode reopens the pop-up.
				LifeManager.Instance.returnLife();
				makeDefaultAction ();
			} else {
				showLivesPopUp ();
			}
		}));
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
		_params = null;
	}



	public static bool canUseLife()
	{
		return LifeManager.Instance.canStartLevel ();
	}

	public static void returnLife()
	{
		LifeManager.Instance.returnLife ();
	}
}
