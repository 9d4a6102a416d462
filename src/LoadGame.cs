/*
 * Starts the game: it opens the loading scene and runs sign-in through ApiAuth with that scene.
 * Once the splash screen is gone, the tutorial may redirect; otherwise the level map opens for the
 * active collection. getInitGameTask wraps setup as a loading task. The managers and the analytics
 * player context are set up on every run, while ads, push permission and the analytics providers
 * are set up only the first time.
 */
using UnityEngine;

public class LoadGame {
	private LoadingScene _loading;
	
	public void start() {
		LoadingScene.openScene(onLoadingSceneReady, true);
	}

	public void onLoadingSceneReady(LoadingScene scene) {
		_loading = scene;
		startLoading();
	}

	public static void openFirstScene() {
		bool redirected = TutorialManager.redirectOnStart();
		if (!redirected) {
			ChooseLevelScene.openScene(LevelManager.Instance.activeCollection, null);
		}
	}

	private void startLoading() {
		ApiAuth.Instance.startAuth(_loading, delegate() {
			EachSecond.onSplashScreenGone(openFirstScene);
		});
	}

	#region static
	static private LoadGame _instance = null;

	public static void loadGame() {
		// Stored in a static field; each call replaces the previous instance.
		_instance = new LoadGame();
		_instance.start();
	}
	
	private static bool _has_inited = false;
	
	private static void eachLogin() {
		LifeManager.Instance.init();
		CoinsManager.Instance.init();
		PaymentsManager.Instance.init();
		BoosterManager.Instance.init();
		RequestsManager.Instance.init();
		DailyBonusManager.Instance.init();
		SaleManager.Instance.init();
		ApiLevel.Instance.init();
		TaskManager.Instance.init();
		ApiPendingActions.Instance.init();
		
		
		Player p = Api.Instance.currentPlayer;
		Statistics2.setPlayerContext(new Statistics2.UserData() {
			playerId = p.playerId,
			level = p.level.Count+1,
			launch = p.launch,
		});
	}
	
	private static void onlyOnce() {
		RewardedAds.Instance.init(GameConfig.HeyzapId);
		PushPermissionRoute.onLaunch();
		
		Statistics2.addProvider(new Statistics2_Facebook());
		Statistics2.addProvider(new Statistics2_TapJoyBasic());
		Statistics2.addProvider(new Statistics2_DevToDev(
			GameConfig.DevToDev_AppId,
			GameConfig.DevToDev_Key
		));
		Statistics2.addProvider(new Statistics2_UnityAnalytics());
		
		// Runs only after all four providers have been added.
		Statistics2.init();
	}
		
	private static void initLoadedGame(CallbackVoid callback) {
		eachLogin();
		if (!_has_inited) {
			_has_inited = true;
			onlyOnce();
		}
		// Called only after all setup steps above have run.
		callback();
	}
	
	public static LoadingTask getInitGameTask() {
		return LoadingTaskSimple.create(initLoadedGame);
	}
	#endregion
}
