/*
 * Builds social share posts for level wins, beating a friend, and prizes. Any missing text,
 * caption, link or image is filled with a default before the post goes to SocialShare. It also
 * holds the share checkbox state: a user on/off flag plus a temporary lockout measured against
 * Unity's realtimeSinceStartup. The single instance starts with the checkbox off when offline, and
 * relogin lets the next access check again.
 */
using System.Collections.Generic;

public class ShareManager {
	const string ShareLevelBaseUrl = "screens/";

	bool is_active_checkbox = true;
	int disabled_until = 0;
	Dictionary<string, List<string>> ShareCustomImages = new Dictionary<string, List<string>> () {
		{"ClaimPrize", new List<string> {"share-bonus.png", "share-boosters.png", "share-coins.png"}}
	};

	private ShareManager() {
		if(!ApiOnline.isOnline) disableCheckbox();
	}

	public bool isActiveCheckBox()
	{
		// Active only when switched on and any lockout has passed; disabled_until of 0 means no
		// lockout.
		return is_active_checkbox && disabled_until < UnityEngine.Time.realtimeSinceStartup;
	}

	public void changeCheckBox()
	{
		// Toggles the effective state, so pressing while locked out turns it on and clears the
		// lockout.
		is_active_checkbox = !isActiveCheckBox();
		if(is_active_checkbox) disabled_until = 0;
	}

	public void disableCheckbox()
	{
		is_active_checkbox = false;
	}

	public void disableCheckboxTemporary(int time_seconds)
	{
		// Seconds are truncated to int; at realtime 100.7 with 30, the lockout lasts until
		// realtime passes 130.
		disabled_until = (int)UnityEngine.Time.realtimeSinceStartup + time_seconds;
	}

	public void makeActiveCheckBox()
	{
		is_active_checkbox = true;
	}

	private void setDefaultDescription(SocialShare.Share share)
	{
		string thanks = "";
		share.description = Translation._("Build the zoo and rescue animals! A lot of unique levels!");
		share.refId += thanks;
	}

	private void performShare(SocialShare.Share share, CallbackSuccess callback)
	{
		// Only null fields get defaults, so callers can preset any of them.
		if(share.description == null) {
			setDefaultDescription(share);
		}

		if(share.caption == null)
		{
			share.caption = "Zoo Rescue";
		}
		if(share.url == null)
		{
			share.url = GameConfig.InviteUrl;
		}
		if(share.image == null)
		{
			string app_url = "https://cdn.games-studio.example/m3/madagascar/web/res/Share/";
			share.image = app_url + "zoorescue" + ".png";
		}

		SocialShare.Instance.share(share, callback);

	}

	string getCustomImage(string id)
	{
		return "https://cdn.games-studio.example/m3/madagascar/web/res/Share/zoorescue.png";
	}
	
	string getLevelImage(string id)
	{
		return "https://cdn.games-studio.example/m3/madagascar/web/res/Share/zoorescue.png";
	}
	
	public void shareWinLevel(LevelInfo level, CallbackSuccess callback) 
	{
		SocialShare.Share share = new SocialShare.Share();
		string levelId = level.levelId.ToString();
		share.image = getLevelImage(levelId);
		share.refId = "win";
		share.title = Translation._("I have just won Level {level_id}! What about you?", new Dictionary<string, string>() {{"level_id", levelId}});
		performShare(share, callback);
	}
	
	public void shareBeatFriend(LevelInfo level, PlayerShort friend, CallbackSuccess callback)
	{
		SocialShare.Share share = new SocialShare.Share();
		string friend_name = friend.name;
		string levelId = level.levelId.ToString();
		share.image = getLevelImage(levelId);
		share.refId = "beat";
		share.title = Translation._("I have set the new highscore on Level {level_id}! I am better than {name}!", new Dictionary<string, string>() {{"level_id", levelId}, {"name", friend_name}});
		performShare(share, callback);
	}
	
	public void shareWinPrize(string prize, CallbackSuccess callback)
	{
		SocialShare.Share share = new SocialShare.Share();
		share.image = getCustomImage("ClaimPrize");
		share.refId = "prize";
		// The prize text is appended after translation, so it is not translated here.
		share.title = Translation._("I have received the gift!") + " " + prize + "!";
		performShare(share, callback);
	}


	static ShareManager instance;
	public static ShareManager Instance
	{
		get 
		{
			if(instance == null)
			{
				instance = new ShareManager();
			}
			return instance;
		}
	}
	public static void relogin() 
	{
		instance =  null;

	}
}
