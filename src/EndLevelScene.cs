/*
 * Shows the result of a finished level and sends the player onward. init stores the level and end
 * type, sets the background and music, and opens the first popup. On a win, BeatFriendPopUp is
 * tried first, and every way out of it leads back to the level popup. From the level popup, retry
 * starts the same level again with the chosen boosters, while next and close return to the map
 * flagged to show the next level.
 */
using UnityEngine;

public class EndLevelScene : GameScene
{
	public class Params
	{
		public LevelInfo level;
		public LevelEndType endType;
		public int score;

	}

	public UI2DSprite spriteBackground;

	public AudioClip Sound_Background;

	/// <summary>
	/// level_popup is assigned in the createPopUp callback and read by the retry handler, which
	/// fires only from that popup.
	/// </summary>
	LevelInfo level_info;
	LevelEndType level_end_type;
	LevelPopUp level_popup;

	Params _params;

	#region Init

	void init(Params args)
	{
		_params = args;

		level_info = args.level;
		level_end_type = args.endType;


		initBackground();

		SoundManager.playBackgroundMusic( Sound_Background );

		createGUI();
	}

	#endregion

	#region Logic

	void createGUI()
	{
		if (level_end_type == LevelEndType.WinLevel && BeatFriendPopUp.isTimeToShowPopUp (level_info)) {
			openBeatFriendPopUp();

		}
		else
		{
			openLevelPopUp();
		}
	}

	void openBeatFriendPopUp()
	{
		var beat_info = BeatFriendPopUp.getBeatInfo(level_info);
		// No beat info falls back to the ordinary level popup.
		if(beat_info != null)
		{
			BeatFriendPopUp.createPopUp( this, beat_info, delegate(BeatFriendPopUp popup) {
				popup.signalCloseClick.AddListener( onBeatCloseClick );
				popup.signalShareClick.AddListener( onShareBeatClick );
				popup.signalInviteFriends.AddListener( onInviteFriendsClick );
			} );
		}
		else
		{
			openLevelPopUp();
		}
	}

	void openLevelPopUp()
	{
		var args = new LevelPopUp.Params();
		args.level = level_info;
		args.mode = level_end_type;
		LevelPopUp.createPopUp( this, args, delegate(LevelPopUp level_popup) {
			level_popup.signalRetryClick.AddListener( onPopUpRetryClick );
			level_popup.signalOnClose.AddListener( onPopUpCloseClick );
			level_popup.signalNextClick.AddListener( onPopUpNextClick );

			this.level_popup = level_popup;
		} );

	}

	void onInviteFriendsClick()
	{
		InviteFriends.showInviteFriends(this, delegate() {
			openLevelPopUp();
		} );
	}

	void onBeatCloseClick()
	{
		openLevelPopUp();
	}

	void onShareBeatClick()
	{
		openLevelPopUp();
	}

	void initBackground()
	{
		spriteBackground.sprite2D = _params.level.collection.levelResources.getTexture(_params.level.background);
	}


	#endregion

	#region Events

	void onPopUpRetryClick()
	{
		openDirectLevel(_params.level, level_popup.selectedBoosters);
	}

	void onPopUpCloseClick()
	{
		// Closing is treated the same as choosing next.
		onPopUpNextClick();
	}

	void onPopUpNextClick()
	{
		int next_level_id = LevelManager.Instance.playerNextLevel;
		openLevelOnMap(next_level_id);
	}

	#endregion

	#region Open other scenes

	void openDirectLevel(LevelInfo level, System.Collections.Generic.List<Booster> boosters)
	{
		// Retry spends a life directly. With no life left, the map opens with showLifePopUp set
		// instead.
		if(LifeManager.Instance.useLife())
		{
			LevelScene.openScene(new LevelScene.Params{ level=level, startingBoosters=boosters});
		}
		else
		{
			var args = new ChooseLevelScene.Params();
			args.showLifePopUp = true;
			
			LevelManager.Instance.openActiveCollection(args);
		}
	}

	void openLevelOnMap( int level_id )
	{
		var args = new ChooseLevelScene.Params();
		// showNextLevel makes ChooseLevelScene run its after-level route for nextLevelId once its
		// launch routes finish.
		args.showNextLevel = true;
		args.nextLevelId = level_id;

		int collection_id = LevelManager.Instance.getLevelCollectionId(level_id);
		// The player's next level opens in the active collection; any other level opens its own
		// collection by id.
		if(level_id == LevelManager.Instance.playerNextLevel)
		{
			LevelManager.Instance.openActiveCollection(args);
		}
		else
		{
			LevelManager.Instance.openCollectionById( collection_id, args);
		}
	}

	#endregion

	#region Static
	
	public static void openScene(Params args)
	{
		openSceneAsync<EndLevelScene>("EndLevelScene", delegate(EndLevelScene scene) {
			scene.init(args);
		} );
	}
		
	#endregion
}
