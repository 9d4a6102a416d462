/*
 * Runs the level-map scene, where the player picks the next level to play. openScene loads the
 * scene asynchronously and then calls init, which stores the Params and sets up the parallax map.
 * Start layers the UI panels by depth, wires the buttons and viewers, and runs the launch
 * mini-routes. Once those routes finish, the flags in Params decide whether an after-level popup
 * or the lives popup appears. Level clicks from the map, the play button and the stars popup all
 * lead to openLevelPopUp. That method checks lives, shows a booster tutorial or the level popup,
 * and on play spends a life before opening LevelScene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChooseLevelScene : GameScene
{
	/// <summary>
	/// Filled in by whichever scene opens the map; the flags are read only after the launch routes
	/// complete.
	/// </summary>
	public class Params
	{
		public Collection collection;
		public bool showLifePopUp;
		public bool showNextLevel;
		public int nextLevelId;
	}

	public AudioClip Sound_Background;

	[Header("TopPanel")]
	public GGButton livesButton;

	public GGButton coinsButton;

	public GGButton starsButton;

	public SaleButton saleButton;

	public GGButton inviteFriendButton;

	public TaskIcon taskIcon;

	[Header("Parallax")]
	public ParallaxBackground parallaxBackground;

	public UIPanel UIZone;

	public UIPanel RightPanelZone;

	public RightPanel rightPanel;

	public PlayButton playButton;

	[Header("Tutorial")]
	public GameObject levelTutorialCircle;

	public GameObject prefabDialogOverlay;

	[Header("Wheel")]
	public GGButton wheelButton;

	[Header("Map")]
	public MainDialogViewer dialogViewer;

	public TasksActionViewer actionViewer;

	public WorldRenderer worldRenderer;

	public UTweenable uiPanel1;

	public UTweenable uiPanel2;

	public UTweenManager tween;

	[NonSerialized]
	public Params _params;

	/// <summary>
	/// Handed as one list to MiniRouteRunner in showOnLaunch; DialogsRoute and ChooseLevelTutorials
	/// read this scene's _params and level state when their turn comes.
	/// </summary>
	static List<MiniRoute> Launch_Routes_Order = new List<MiniRoute> {
		new MiniRoute( DialogsRoute.miniRoute ),
		new MiniRoute( ProcessPendingPaymentsRoute.miniRoute ),
		new MiniRoute( FreeULivesRoute.miniRoute ),
		new MiniRoute( LikeMiniRoute.miniRoute ),
		new MiniRoute( RateMiniRoute.miniRoute ),
		new MiniRoute( ReferralFriend.miniRoute ),
		new MiniRoute( ChooseLevelTutorials.miniRoute ),
		new MiniRoute( PushMiniRoute.miniRoute ),
		new MiniRoute( CrossPromoRoute.miniRoute ),
		new MiniRoute( SalesRoute.miniRoute ),
		new MiniRoute( InviteFriends.miniRoute )
	};

	public CallbackVoid hookNewGameClick;

	/// <summary>
	/// One-shot suppression: when set, the next openTasksPopUp call clears it and shows nothing.
	/// </summary>
	public bool noNextTaskPopUp = false;

	#region Handlers

	void inviteFriendsClick()
	{
		InviteFriends.showInviteFriends(this, delegate() { } );
	}

	void likeClick()
	{
		LikeMiniRoute.startLikeRoute( this, delegate () {} );
	}

	#endregion

	#region Init & Logic

	void init(Params args)
	{
		_params = args;
		
		initParallax();
	}
	
	void initParallax()
	{
		parallaxBackground.init(_params.collection);
		parallaxBackground.signalOnLevelClick.AddListener(onLevelClick);
		parallaxBackground.signalOnCollectionInProgressClick.AddListener(onCollectionInProgressClick);
	}

	/// <summary>
	/// Static, so it outlives each scene instance: only the first launch-route run after the
	/// process starts sees freshStart as true.
	/// </summary>
	static bool _route_done = false;

	/// <summary>
	/// The after-level route takes precedence when both flags are set; with neither set, nothing
	/// extra opens.
	/// </summary>
	void showLaunchPopUps()
	{

		if(_params.showNextLevel)
		{
			afterLevelRoute();
		}
		else if(_params.showLifePopUp)
		{
			onLivesClick();
		}
	}

	void afterLevelRoute()
	{

		// New tasks win over the next-level popup, so a finished level that unlocked tasks shows
		// the task list instead.
		if(TaskManager.Instance.hasNewTasks())
			openTasksPopUp();
		else
		 	openNextLevelPopUp();
	}

	void openTasksPopUp()
	{
		if(noNextTaskPopUp)
		{
			noNextTaskPopUp = false;
			return;
		}
	
		TaskPopUp.showTasksPopUp( new TaskPopUp.Params() , this);
	}

	/// <summary>
	/// The target level's collection picks the case: collection id 0 shows the in-progress popup,
	/// another collection reopens the map on that collection, and the current one opens the level
	/// popup directly.
	/// </summary>
	void openNextLevelPopUp()
	{
		int level_id = _params.nextLevelId;
		int level_collection_id = LevelManager.Instance.getLevelCollectionId(level_id);
		if(level_collection_id == 0)
		{
			onCollectionInProgressClick();
		}
		else if(level_collection_id != _params.collection.id)
		{
			// The other collection is opened after a 0.1 second wait and without Params, so the
			// next-level flags are not carried into it.
			EachSecond.waitSeconds(0.1f, delegate() {		
				LevelManager.Instance.openCollectionById(level_collection_id);
			} );
		}
		else
		{
			onLevelClick( level_id );
		}
	}

	#endregion

	#region Events

	void onCollectionInProgressClick()
	{
		InWorkPopUp.create( this, showPromoIfHas );
	}

	void showPromoIfHas()
	{
		CrossPromoRoute.showPromo(this, delegate() {} );
	}

	#endregion

	#region GameScene

	public void Start()
	{
		// Depths stack above myDepth in order: UI zone, right panel zone, right panel, task
		// viewer, dialog viewer. Dialogs therefore draw on top of everything here.
		UIZone.depth = myDepth + 2;
		RightPanelZone.depth = myDepth + 3;
		rightPanel.setDepth( myDepth + 4 );

		actionViewer.depth = myDepth + 5;
	 	actionViewer.signalOnTaskStarted.AddListener( onDialogStarted );
	 	actionViewer.signalOnTaskFinished.AddListener( onDialogFinished );
	 	actionViewer.hookOnTaskFinished = TutorialManager.onTaskFinished;


		dialogViewer.depth = myDepth + 6;
		dialogViewer.signalOnDialogStarted.AddListener( onDialogStarted );
	 	dialogViewer.signalOnDialogFinished.AddListener( onDialogFinished );

		// The world is drawn from the current player's completed tasks.
		worldRenderer.drawAllWorld(Api.Instance.currentPlayer.completedTasks);
		
		rightPanel.settingsPanel.signalLogOut.AddListener( socialLogOut );
		rightPanel.settingsPanel.signalLogIn.AddListener( socialLogIn );

		livesButton.signalOnClick.AddListener(onLivesClick);
		coinsButton.signalOnClick.AddListener(onCoinsClick);
		starsButton.signalOnClick.AddListener(onStarsClick);

		inviteFriendButton.signalOnClick.AddListener(inviteFriendsClick);

		// The launch routes start here; their final callback reads _params, so init must have run
		// before they complete.
		showOnLaunch();

		initSaleButton();

		playButton.init( LevelManager.Instance.getLastLevelId() );
		playButton.signalOnLevelClick.AddListener( onLevelClick );

		TaskPopUp.showTaskIcon(this);

		SoundManager.playBackgroundMusic( Sound_Background );

		DailyBonusPopUp.initDailyBonusButton(this);

		// The matching RemoveListener is in OnDisable; TutorialManager's signal is static and
		// would otherwise keep a reference to this scene.
		TutorialManager.signalOnTaskFinished.AddListener(openTasksPopUp);

	}

	void OnDisable()
	{
		TutorialManager.signalOnTaskFinished.RemoveListener(openTasksPopUp);
	}

	protected void hidePanel( UTweenable panel )
	{
		// Running actions are stopped first so a fade-out and a fade-in on the same panel don't
		// overlap. Both fades take 0.2 seconds, to alpha 0 or 1.
		tween.stopAllActions(panel);
		tween.runAction(panel, UTweenAction.FadeToWidget(0.2f, 0), 0);
	}

	protected void showPanel( UTweenable panel )
	{
		tween.stopAllActions(panel);
		tween.runAction(panel, UTweenAction.FadeToWidget(0.2f, 1), 0);
		taskIcon.refreshTaskAttention();
	}

	void onDialogStarted()
	{
		hidePanel(uiPanel1);
		hidePanel(uiPanel2);
	}

	void onDialogFinished()
	{
		showPanel(uiPanel1);
		showPanel(uiPanel2);
	}

	void socialLogOut()
	{
		SocialLoginRoute.logOut(this, delegate (bool success) {
			Debug.Log("Log out result="+success);
		} );
	}

	void socialLogIn()
	{
		SocialLoginRoute.start( this, delegate() {} );
	}

	void initSaleButton()
	{
		// The starter-pack icon takes priority: if it was shown, the weekend sale check is
		// skipped.
		if(StarterPackPopUp.showStarterIconIfNeeded(this))
		    return;

		if (WeekendSalePopUp.isTimeToShow())
		{
		    WeekendSalePopUp.showSaleIcon(this);
		}
		else
		{
		    StarterPackPopUp.hideStarterIcon(this);
		}
	}

	void onLivesClick()
	{
		livesRoute.startShowLifePopUpRoute( delegate (bool success ) {} );
	}

	/// <summary>
	/// Returns true when a level popup or a booster tutorial was started. It returns false when the
	/// player can't start a level (the lives popup opens) or the level id is unknown. A
	/// caller-supplied args object is modified in place.
	/// </summary>
	public bool openLevelPopUp(int level_id, LevelPopUp.Params args = null, PopUp.Callback<LevelPopUp> callback = null)
	{
		if(LifeManager.Instance.canStartLevel())
		{
			if(args == null)
				args = new LevelPopUp.Params();
			args.level = LevelManager.Instance.getLevelById(level_id);
			args.mode = LevelEndType.None;
			// The tutorial arrow shows while the player's next level is at most 5: next level 5
			// shows it, next level 6 doesn't.
			args.showTutorialArrow = LevelManager.Instance.playerNextLevel <= 5;
			if(args.level == null)
			{
				Debug.LogError("No level");
				InWorkPopUp.create( this, showPromoIfHas );
				return false;
			}

			// Setting tutorialMode in args skips the booster-tutorial check. When a tutorial does
			// start, it replaces the level popup.
			if(!args.tutorialMode && ChooseLevelTutorials.showLevelTutorial(this, level_id))
			{
				// boosters shown before level
			}
			else
			{
				LevelPopUp.createPopUp( this, args, delegate(LevelPopUp popup) {
					popup.signalPlayClick.AddListener(delegate() {
						onPopUpPlayClick( args.level, popup.selectedBoosters ); 
					});
					if(callback != null)
						callback(popup);
				} );
			}
			return true;

		}else
			{
				onLivesClick();
				return false;
			}
	}


	void onLevelClick(int level_id)
	{
		openLevelPopUp( level_id );
	}

	void onPopUpPlayClick( LevelInfo level, List<Booster> boosters )
	{
		// Spending a life happens through the lives route; LevelScene opens only when that
		// succeeds.
		livesRoute.startUseLifeRoute( delegate (bool success ) {
				if(success)
				{
					LevelScene.openScene(new LevelScene.Params{ level = level, startingBoosters=boosters});
				}
		} );
	}

	void onCoinsClick()
	{
		openCoinsPopUp();
	}

	public void onStarsClick()
	{
		StarsPopUp.create( this, delegate() {
			onLevelClick( LevelManager.Instance.getLastLevelId() );
		} );
	}

	void openCoinsPopUp( CallbackSuccess callback = null )
	{
		// A missing callback becomes a no-op, so the coins route always receives one.
		if(callback == null)
			callback = delegate( bool success ) {};

		buyCoinsRoute.startBuyCoinsRoute( PaymentCategory.None, callback );
	}

	void showOnLaunch()
	{
		var args = new MiniRouteParams();
		// freshStart lets the routes tell the first run in this process from later returns to the
		// map.
		args.freshStart = !_route_done;
		MiniRouteRunner.startMiniRoute( this, args, Launch_Routes_Order, delegate () {
			_route_done = true;
			showLaunchPopUps();
		});
	}

	void Update()
	{
		// In Unity the Android back key arrives as Escape.
		if(Input.GetKeyDown(KeyCode.Escape))
			IsPackageInstalled.moveGameToBackground();
	}

	protected override void onBeforeDestroy()
	{
		worldRenderer.destroyCompletely();
	}

	public static void openScene(Collection collection, Callback<ChooseLevelScene> callback = null)
	{
		// Only the collection is set; the popup flags stay false and nextLevelId stays 0.
		openScene( new Params { collection = collection }, callback );
	}

	public static void openScene(Params args, Callback<ChooseLevelScene> callback = null)
	{
		openSceneAsync<ChooseLevelScene>( "ChooseLevelScene", delegate(ChooseLevelScene scene) {
			scene.init( args );
			if(callback != null)
				callback(scene);
		} );
	}

	#endregion

}
