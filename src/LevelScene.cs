/*
 * Runs one match-three level: it builds the game core from the launch parameters, wires the core's
 * win, lose, swipe and bonus signals and the booster manager's signals to pop-ups and end-level
 * routing, and blocks the settings panel and booster buttons while animations or pop-ups run.
 * Entry goes through openScene (loading screen, then async scene load) or openSceneSync, both of
 * which call init on the loaded scene; Start then runs the game and shows the aim pop-up. A lost
 * level can be continued by buying moves or watching a video, with the product chosen from a loss
 * counter. Every route to the end scene passes through openEndLevel, which opens it once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelScene : GameScene 
{
	/// <summary>
	/// Launch options: customInput, when set, replaces the scene's mouse input, and noTaskPopUp
	/// skips the opening aim pop-up and goes straight to tutorials and touch tracking.
	/// </summary>
	public class Params
	{
		public LevelInfo level;
		public List<Booster> startingBoosters = new List<Booster>();
		public UserInput customInput;
		public bool noTaskPopUp;
	}
	
	public UI2DSprite spriteBackground;
	public BasicAnimation _animation;
	public MouseInput user_input;
	public SettingsPanel settings_panel;
	public ScorePanel panel;
	public UIPanel scoreZone;
	public UIPanel settingsZone;
	
	public AudioClip Sound_LevelLose;
	public AudioClip Sound_LevelStart;
	public AudioClip Sound_LevelWin;	
	public AudioClip Sound_BackgroundLevel;
	
	[HeaderAttribute("Tutorial")]
	public GameObject tutorialBoosterUsage;
	public GameObject levelTutorialTableMove;
	public GameObject levelTutorialCircle;
	
	private Params _params;
	[NonSerialized]
	public SignalBooster signalBoosterUsed = new SignalBooster();
	public ShuffleMatch3Core manager;
	/// <summary>
	/// Raised by each onLose call and lowered after a watched video; getBuyMovesProduct maps it to
	/// the moves product offered and sold.
	/// </summary>
	private int additional_moves_id;
	/// <summary>
	/// Set once openEndLevel starts opening the end scene; after that, purchase and video clicks
	/// are ignored and no second end scene is opened.
	/// </summary>
	private bool hide_started = false;
	
	private Discount discount_additional_moves;
	private LoseLevelPopUp lose_level_pop_up;
	
	private TableTutorial_BoosterUsage booster_tutorial;
	private bool _video_shown;
	
	[NonSerialized]
	public bool no_booster_tutorial = false;
	
	/// <summary>
	/// Level tutorial runners keyed by level id, filled once by the static constructor; levels
	/// without an entry get no level tutorial.
	/// </summary>
	private static Dictionary<int, LevelTutorialRunner> Tutorials;
	
	static LevelScene()
	{
		Tutorials = new Dictionary<int, LevelTutorialRunner>();
		Tutorials.Add(1, LevelTutorial_HowToPlay.Tutorial());
		Tutorials.Add(2, LevelTutorial_FruitLine.Tutorial());
		Tutorials.Add(3, LevelTutorial_Jelly.Tutorial());
		Tutorials.Add(4, LevelTutorial_FruitBomb.Tutorial());
		Tutorials.Add(5, LevelTutorial_FruitSuper.Tutorial());
		Tutorials.Add(10, LevelTutorial_BoosterBomb.Tutorial());
		Tutorials.Add(13, LevelTutorial_BoosterStripes.Tutorial());
		Tutorials.Add(15, LevelTutorial_TaskHoneyBear.Tutorial());
		Tutorials.Add(19, LevelTutorial_Boss.Tutorial());
		Tutorials.Add(24, LevelTutorial_TaskBeeHoney.Tutorial());
		Tutorials.Add(30, LevelTutorial_FruitCreator.Tutorial());
	}
	
	private void init(Params args)
	{
		// Order matters: initTable creates the manager, and initScorePanel reads its game status
		// and level info, so the table must exist first.
		_params = args;
		discount_additional_moves = DiscountManager.getAdditionalMovesDiscountForLevel();
		LevelManager.Instance.commitLastHighScore(_params.level.levelId);
		initBackground();
		initSettingsPanel();
		initTable();
		initScorePanel();
		manager.startGame();
	}
	
	private void initSettingsPanel()
	{
		settings_panel.signalLeaveLevelClick.AddListener(pressedQuitButton);
	}
	
	private void initScorePanel()
	{
		panel.init(manager.game_status, manager.level_info);
		_animation.signalAnimationStarted.AddListener(blockUI);
		_animation.signalAnimationFinished.AddListener(unblockUI);
		// Any booster usage tutorial on screen is closed as soon as a table animation starts.
		_animation.signalAnimationStarted.AddListener(hideBoosterTutorial);
		_animation.signalAnimationFinished.AddListener(panel.aims.synchonizeAimScores);
		
		// show additional moves label
		if (_params.startingBoosters.Contains(Booster.Start_Moves5))
		{
			panel.addAdditionalMovesLabel();
		}
	}
	
	private void onAimGone()
	{
		// Reached when the opening aim pop-up closes, or directly from Start when that pop-up is
		// skipped; tutorials are started before touch tracking begins.
		initTutorials();
		user_input.startTrackingTouch();
	}
	
	private void OnEnable()
	{
		BoosterManager.Instance.signalBoosterUsed.AddListener(onBoosterUsed);
		BoosterManager.Instance.signalInitiateBoosterBuyPopUp.AddListener(onOpenBuyBoosterPopUp);
	}
	
	private void OnDisable()
	{
		// Unsubscribing here stops the booster manager's signals from calling into this disabled
		// scene; the game core and input are torn down at the same time.
		BoosterManager.Instance.signalBoosterUsed.RemoveListener(onBoosterUsed);
		BoosterManager.Instance.signalInitiateBoosterBuyPopUp.RemoveListener(onOpenBuyBoosterPopUp);
		
		manager.destroy();
		user_input.destroy();
	}
	
	private void initTable()
	{
		// A new core is built from the level and starting boosters; every wiring below targets
		// this instance.
		manager = ShuffleMatch3Core.createGame(_params.level, _params.startingBoosters);
		
		_animation.algorithm = manager.algorithm;
		_animation.debug_info_levelId = _params.level.levelId;
		UIWidget widget = _animation.tableWrap;
		// The animation's content size is taken from the table wrapper widget's width and height.
		_animation.setContentSize(new Size(widget.width, widget.height));
		
		manager.gameRunner.setAnimation(_animation);
		
		// A custom input from the launch parameters takes the place of the scene's mouse input as
		// the algorithm's input source.
		if (_params.customInput != null)
		{
			manager.algorithm.setUserInput(_params.customInput);
		}
		else
		{
			manager.algorithm.setUserInput(user_input);
		}
		
		manager.signalWin.AddListener(onWin);
		manager.signalLose.AddListener(onLoseVoid);
		manager.signalSwipe.AddListener(onSwipe);
		manager.signalLoseNoMoves.AddListener(onLoseNoMoves);
		manager.signalBonusScoreAdded.AddListener(onWinBonusScoreAdded);
	}
	
	private void showAimLevelPopUp(LevelEndType type, CallbackVoid onClose)
	{
		// onClose runs when the aim pop-up signals close, so each caller chooses what follows:
		// bonus score after a win, the end scene after quitting, tutorials after the opening
		// pop-up.
		AimLevelPopUp.createPopUp(this, new AimLevelPopUp.Params(_params.level, type), 
		(AimLevelPopUp popup) =>
		{
			popup.signalOnClose.AddListener(() =>
			{
				onClose();
			});
		});
	}
	
	private void onWin()
	{
		// Wins reported while the scene is inactive are ignored; otherwise the UI stays blocked
		// and bonus score is added only after the win pop-up closes.
		if (isActive)
		{
			blockUI();
			showAimLevelPopUp(LevelEndType.WinLevel, addBonusScore);
			SoundManager.playEffect(Sound_LevelWin);
		}
	}
	
	private void pressedQuitButton()
	{
		settings_panel.hideSettingsPanel();
		blockUI();
		SoundManager.playEffect(Sound_LevelLose);
		
		// Touch tracking is stopped only when a game core exists.
		if(manager != null)
		{
			user_input.stopTrackingTouch();
		}
		
		showAimLevelPopUp(LevelEndType.Quit, openQuitEndLevel);
	}

	private void hideBoosterTutorial()
	{
		if (booster_tutorial != null)
		{
			booster_tutorial.hide();
			booster_tutorial = null;
		}	
	}

	private void showBoosterTutorial(Booster booster_id)
	{
		// No usage tutorial is shown when no_booster_tutorial is set, for starting boosters, or
		// for Shuffle; the shown one is stored so hideBoosterTutorial can close it.
		if (no_booster_tutorial)
			return;
		
		if (BoosterManager.Instance.isStartingBooster(booster_id))
			return;
		
		if (booster_id == Booster.Shuffle)
			return;
		
		booster_tutorial = TableTutorial_BoosterUsage.showUsageTutorial(this, booster_id);
	}
	
	private void initTutorials()
	{
		int current_level_id = _params.level.levelId;
		
		if (Tutorials.ContainsKey(current_level_id))
		{
			// Level tutorials run only when LevelManager's playerNextLevel equals this level's id,
			// and the runner's isTimeForTutorial then has the final say.
			if (LevelManager.Instance.playerNextLevel != current_level_id)
				return;
			
			LevelTutorialRunner runner = Tutorials[current_level_id];
			
			if (runner.isTimeForTutorial(this))
			{
				runner.startTutorial(this);
			}
		}
	}
	
	public void blockUI()
	{
		settings_panel.blockPanel();
		panel.disableBoosters();
	}
	
	public void unblockUI()
	{
		settings_panel.unBlockPanel();
		panel.enableBoosters();
	}
	
	private void onLoseVoid()
	{
		onLose(false);
	}

	//выбор продукта для покупки доп. ходов при проигрыше
	private InnerProduct getBuyMovesProduct()
	{	
		// Maps the loss counter to a product: 1 gives the discount product if one exists, else
		// AdditionalMoves; 2 and 3 give AdditionalMoves2 and AdditionalMoves3; 4 or more gives
		// AdditionalMoves4. Example: a third offer with no video watched has counter 3 and sells
		// AdditionalMoves3. A counter of 0 or less falls through to AdditionalMoves.
		if (discount_additional_moves != null && additional_moves_id == 1)
		{
			return discount_additional_moves.product;
		}
		
		var product = ProductId.AdditionalMoves;
		
		if (additional_moves_id == 2)
		{
			product = ProductId.AdditionalMoves2;
		}
		else if (additional_moves_id == 3)
		{
			product = ProductId.AdditionalMoves3;
		}
		else if (additional_moves_id >= 4)
		{
			product = ProductId.AdditionalMoves4;
		}
		
		return product;
	}
	
	private void onLose(bool noAdditionalMoves = false)
	{
		if (isActive)
		{
			blockUI();
			SoundManager.playEffect(Sound_LevelLose);
			
			LoseLevelPopUp.Params options = new LoseLevelPopUp.Params();
			
			// The counter is raised before the options are built, so the first loss sees 1 and
			// gets the discount and, if allowed, the video offer.
			additional_moves_id++;
			if (additional_moves_id == 1)
			{
				options.discount = discount_additional_moves;
				
				// The video is offered only on the first tier, only once per scene, only when an
				// ad can be shown, and only if the player has made no real payments.
				if (!_video_shown && RewardedAds.Instance.canShow() && !PaymentsManager.Instance.hasMadeRealPayments())
				{
					options.watchVideo = true;
				}
			}
			
			options.moves_product = getBuyMovesProduct();
			options.level = _params.level;
			options.game_status = manager.game_status;
			// True when the loss came through onLoseNoMoves, false when it came through
			// onLoseVoid.
			options.noAdditionalMoves = noAdditionalMoves;
			
			LoseLevelPopUp.createPopUp(this, options, 
			(popup) =>
			{
				lose_level_pop_up = popup;
				popup.signalOnClose.AddListener(onCloseExtraMovesWindow);
				popup.signalOnUseMoves.AddListener(onExtraMovesClick);
				popup.signalOnWatchVideo.AddListener(onWatchVideoClick);
			});
		}
	}

	//добавление дополнительных 5 ходов по клику
	private void onExtraMovesClick()
	{
		// The counter is unchanged since onLose, so this product matches the one the pop-up
		// offered; success hides the pop-up, unblocks the UI and adds 5 moves, and failure calls
		// the pop-up's restart.
		var product = getBuyMovesProduct();
		var processParams = new BuyInnerProductRoute.Params();
		processParams.immediateTransaction = true;
		
		if (!hide_started)
		{
			buyInnerProductRoute.startBuyInnerProductRoute(product, processParams, (success) => 
			{
				if (success)
				{
					lose_level_pop_up.hide();
					unblockUI();
					manager.gameRunner.addAdditionalMoves(5);
				}
				else
				{
					lose_level_pop_up.restart();
				}
			});
		}
	}

	//добавление дополнительных 3 ходов по просмотру видео
	private void onWatchVideoClick()
	{
		if (!hide_started)
		{
			RewardedAds.Instance.showVideo((success) =>
			{
				if (success)
				{
					lose_level_pop_up.hide();
					unblockUI();
					manager.gameRunner.addAdditionalMoves(3);
					_video_shown = true;
					// This undoes onLose's increment, so the next loss offers the same tier again.
					// Example: first loss sets 1, the video drops it to 0, and the next loss sets
					// 1 again, now without a video offer because _video_shown is set.
					additional_moves_id--;
				}
				else
				{
					lose_level_pop_up.restart();
				}
			});
		}
	}
	
	//прячем панель настроек при свайпе по окну игры
	private void onSwipe()
	{
		settings_panel.hideSettingsPanel();
	}

	//диалоговое окно, когда заканчиваются ходы
	private void onLoseNoMoves()
	{
		if (isActive)
		{
			onLose(true);
		}
	}
	
	//открытие окна После уровня
	private void openEndLevel(LevelEndType mode, int score = 0)
	{
		if (!hide_started)
		{
			// The flag is set before the scene opens, which makes any later call a no-op.
			hide_started = true;
			
			EndLevelScene.openScene(new EndLevelScene.Params
			{
				endType = mode,
				score = score,
				level = _params.level
			});
		}
	}
	
	private void onWinBonusScoreAdded()
	{
		if (isActive)
		{
			// Listener of the core's bonus-score signal: it saves the final score and returns a
			// life, then opens the win end scene unless the tutorial manager redirects; the win is
			// logged in either case.
			int score = manager.game_status.score;
			LevelManager.Instance.setLevelScore(_params.level.levelId, score);
			LifeManager.Instance.returnLife();
			if (!TutorialManager.redirectOnLevelWin(_params.level.levelId))
			{
				openEndLevel(LevelEndType.WinLevel, score);
			}
			Statistics2.logLevelWin(_params.level.levelId);
		}
	}
	
	private void Start ()
	{
		// Layers stack above the scene's own depth: fruit panel +1, score zone +2, animated score
		// panel +3, settings zone +4, so settings draw on top; a depth of 10 gives 11 to 14.
		int z = myDepth;
		_animation.fruitPanel.depth = z + 1;
		scoreZone.depth = z + 2;
		_animation.scorePanel.depth = z + 3;
		settingsZone.depth = z + 4;
	
		// Uses the manager that init's initTable created.
		manager.gameRunner.startGame();
		
		SoundManager.playBackgroundMusic(Sound_BackgroundLevel);
		
		if (!_params.noTaskPopUp)
		{
			showAimLevelPopUp(LevelEndType.OpenLevel, onAimGone);
			SoundManager.playEffect(Sound_LevelStart);
		}
		else
		{
			onAimGone();
		}
	}
	
	private void onBoosterUsed(Booster booster_id)
	{
		// Starting boosters are skipped here; any other booster is announced on signalBoosterUsed,
		// gets a usage tutorial and is then applied to the core.
		if (BoosterManager.Instance.isStartingBooster(booster_id))
		{
			// booster use at start
		}
		else
		{
			signalBoosterUsed.Invoke(booster_id);
			
			showBoosterTutorial(booster_id);
			
			manager.boosters.useBooster(booster_id);
		}
		
	}

	private void onOpenBuyBoosterPopUp(Booster booster_id)
	{
		buyBoosterRoute.startBuyBoosterRoute(booster_id, (bool success) =>
		{
			//ничего не делаем, так как код выполняется в открывающемся окне (нам это не нужно)
		});	
	}
	
	private void addBonusScore()
	{
		panel.showLevelEndCoins();
		manager.gameRunner.addBonusScore();
	}
	
	private void openQuitEndLevel()
	{
		openEndLevel(LevelEndType.Quit);
	}

	private void onCloseExtraMovesWindow()
	{
		openEndLevel(LevelEndType.LoseLevel);
		Statistics2.logLevelLose(_params.level.levelId);
	}
	
	/* logic about tutorial overlay */

	public void prepareTutorialOverlay(TableRenderer renderer, List<Point> points)
	{
		// Builds an inverted copy of the level table around the given points, using the background
		// sprite and the animation's cell size.
		renderer.createInvertedTable(_params.level.table, _animation.cell_size, points, spriteBackground, _animation);
	}
	
	private void initBackground()
	{
		// The background texture is looked up by name in the level collection's resources.
		spriteBackground.sprite2D = _params.level.collection.levelResources.getTexture(_params.level.background);
	}
	
	private static void showScene(Params args, GameScene.Callback<LevelScene> callback = null)
	{
		// The scene loads asynchronously, init runs on the loaded instance, and only then is the
		// optional callback given the scene.
		openSceneAsync<LevelScene>
		("LevelScene", 
		(LevelScene scene) =>
		{
			scene.init(args);
			if (callback != null)
			{
				callback(scene);
			}
		});
	}

	//подгрузка ресурсов для открытия окна игры
	private static LoadingTask getLoadingTask(Params args)
	{
		// Four tasks run in order, each added with a number; the numbers add up to 100, and the
		// level resource load gets the largest, 50.
		LoadingTaskList task = new LoadingTaskList();
		task.addTask(new WaitLoadingTask(0.3f), 20);
		task.addTask(LevelManager.Instance.unloadParallaxResources(), 10);
		task.addTask(LevelManager.Instance.loadLevelResources(), 50);
		task.addTask(new WaitLoadingTask(0.3f), 20);
		return task;
	}
	
	private static void loadSceneSync(Params args)
	{
		// Level resources are loaded synchronously before the scene is shown, with no loading
		// screen.
		args.level.collection.levelResources.loadSync();
	}
	
	public static void openSceneSync(Params args, GameScene.Callback<LevelScene> callback)
	{
		loadSceneSync(args);
		showScene(args, callback);
	}

	//вызывает подгрузку ресурсов и открытие сцены с окном игры
	public static void openScene(Params args)
	{
		// The loading scene opens first and runs the loading task, and the level scene is loaded
		// only when that task reports completion.
		LoadingScene.openScene((LoadingScene scene) =>
		{
			LoadingTask task = getLoadingTask(args);
			scene.runLoadingTask(task, () =>
			{
				showScene(args);
			});
		});
	}
}
