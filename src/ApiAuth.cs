/*
 * Drives sign-in at startup. It initializes the social SDK and asks whether a social session
 * already exists. With session data it authenticates right away; without it, a pop-up offers
 * social log-in or a skip to device-only play. Every path ends in authenticateUsingData, which
 * runs one loading-task list on the stored LoadingScene and then fires the caller's callback.
 * _scene is set by startAuth or reAuthenticateUsingData and must be set before any other step
 * runs. lastData is static, so a later relogin can repeat the last sign-in.
 */
using UnityEngine;

public class ApiAuth
{
	private static SocialAuthData lastData = null;

	private LoadingScene _scene = null;
	private bool _social_logged_in = false;
	private bool _social_supported = false;
	private static ApiAuth _instance = null;

	public bool isSocialLoggedIn
	{
		get { return _social_logged_in; }
	}

	public bool isSocialSupported
	{
		get { return _social_supported; }
	}

	void checkSocialNetworkStatus (CallbackSocialAuthData callback)
	{
		// When the SDK can't initialize, null is passed on, and onSocialNetwordDataReady turns
		// that into the log-in pop-up; otherwise isLoggedIn supplies the session data or null.
		SocialAuthenticate.Instance.initSDK (delegate(bool status) {
			_social_supported = status;
			if (!status) {
				callback (null);
				return;
			}
			SocialAuthenticate.Instance.isLoggedIn (callback);
		});
	}

	LoadingTask getServerAuthenticateTask (SocialAuthData user_data)
	{
		ApiLoading l = new ApiLoading (_scene, user_data);
		return LoadingTaskSimple.create (l.performApiAuth);
	}

	LoadingTask getLoadingTask (SocialAuthData user_data)
	{
		LoadingTaskList lt = new LoadingTaskList ();
		// The online check runs first so ApiOnline already has an answer when the server sign-in
		// chooses between offline mode and the retry pop-up. The second arguments sum to 100.
		lt.addTask (ApiOnline.loadingCheckOnline (), 5);
		lt.addTask (getServerAuthenticateTask (user_data), 10);
		lt.addTask(WorldHolder.Instance.getLoadingTask(), 5);
		lt.addTask(FriendsManager.Instance.getLoadingVendorFriendsTask(), 15);
		lt.addTask(FriendsManager.Instance.getLoadingGameFriendsTask(), 15);
		lt.addTask(LoadGame.getInitGameTask(), 5);
		lt.addTask(LevelManager.Instance.loadCommonResources(), 20);
		lt.addTask(LevelManager.Instance.getActiveCollectionResourcesTask(), 15);
		lt.addTask(new WaitLoadingTask(0.3f), 10);
		return lt;
	}

	void authenticateUsingData (SocialAuthData user_data, CallbackVoid callback)
	{
		lastData = user_data;
		LoadingTask task = getLoadingTask (user_data);
		_scene.runLoadingTask (task, callback);
	}

	//using for relogin when logged by another account
	public void reAuthenticateUsingData(SocialAuthData user_data, CallbackVoid callback)
	{
		lastData = user_data;

		// Each manager's relogin runs before the new loading scene opens, so the task list
		// rebuilds their state for the new account.
		Api.relogin();
		BoosterManager.relogin();
		CoinsManager.relogin();
		FriendsManager.relogin();
		RequestsManager.relogin();
		LevelManager.relogin();
		LifeManager.relogin();
		PaymentsManager.relogin();
		ShareManager.relogin();
		DailyBonusManager.relogin();
		SaleManager.relogin();

		LoadingScene.openScene(delegate(LoadingScene scene) {
			_scene = scene;
			LoadingTask task = getLoadingTask (user_data);
			_scene.runLoadingTask(task, callback);

		}, false);
	}

	public void reAuthenticateWithSameData(CallbackVoid callback)
	{
		// lastData is null after a skipped log-in, and then only the device identity is sent.
		reAuthenticateUsingData(lastData, callback);
	}

	void askToSocialLogIn (CallbackVoid callback)
	{
		SocialAuthenticate.Instance.logIn (delegate (SocialAuthData data) {
			onSocialNetwordDataReady (data, callback);
		});
	}

	void showAuthenticatePopUp (CallbackVoid callback)
	{
		EachSecond.onSplashScreenGone (delegate() {
			SocialLogInPopUp.createPopUp (_scene, delegate (SocialLogInPopUp popup) {
				popup.signalSkip.AddListener (delegate() {
					// Skipping passes null, so the server sign-in uses the device identity alone.
					authenticateUsingData (null, callback);
				});
				popup.signalLogIn.AddListener (delegate() {
					askToSocialLogIn(callback);
				});
			});
		});
	}

	public void makeSocialLoggenIn ()
	{
		_social_logged_in = true;
	}

	public void makeSocialLoggedOut()
	{
		_social_logged_in = false;
		// Logging out also drops the server auth token, not just the local flag.
		Api.Instance.resetAuthToken();
	}

	public void onSocialNetwordDataReady (SocialAuthData data, CallbackVoid callback)
	{
		if (data == null) {
			showAuthenticatePopUp (callback);
		} else {
			_social_logged_in = true;
			authenticateUsingData (data, callback);
		}
	}

	public void startAuth (LoadingScene loading_scene, CallbackVoid callback)
	{
		_scene = loading_scene;
		checkSocialNetworkStatus (delegate(SocialAuthData data) {
			onSocialNetwordDataReady(data, callback);
		});
	}

	public static ApiAuth Instance
	{
		get {
			if (_instance == null) {
				_instance = new ApiAuth ();
			}
			return _instance;
		}
	}
}
