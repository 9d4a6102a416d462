/*
 * Knows the level collections and the player's progress through them. The list of collections
 * comes from the Resources file "levels/collections" and each collection from
 * "levels/collection_<id>". The player's scores are Api.currentPlayer.level, where entry i holds
 * the best score of level i + 1. The match-three rules are registered once, the first time the
 * common resources load.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives the rest of the game one shared view of the level collections and the player's progress.
/// The collection list is read once and kept, and each full collection is loaded the first time it
/// is asked for and then cached by id. All progress questions come from nextLevelOf, which walks a
/// player's score list. _on_screen remembers the collection last opened or prepared, so the loading
/// tasks work on that collection. relogin drops the instance, so the next Instance call starts with
/// empty caches.
/// </summary>
public class LevelManager
{
	private static LevelManager _instance;
	/// <summary>
	/// Static, so relogin does not reset it and the rules are registered once per process.
	/// </summary>
	private static bool _rules_registered = false;

	private List<CollectionShort> _collections;
	private Dictionary<int, Collection> _loaded = new Dictionary<int, Collection>();
	/// <summary>
	/// Keyed by level id; holds scores saved by commitLastHighScore.
	/// </summary>
	private Dictionary<int, int> _last_high_scores = new Dictionary<int, int>();
	private Collection _on_screen;
	/// <summary>
	/// Level passed to the previous canShowCheckIn call; 0 until the first call.
	/// </summary>
	private int _check_in_level;

	public static LevelManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LevelManager();
			}
			return _instance;
		}
	}

	public static void relogin()
	{
		_instance = null;
	}

	public static string formatScore(int score)
	{
		// Invariant grouping: 1234567 gives "1,234,567".
		return score.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
	}

	#region Collections

	List<CollectionShort> collections
	{
		get
		{
			if (_collections == null)
			{
				TextAsset text = Resources.Load<TextAsset>("levels/collections");
				JSONArray arr = new JSONArray(text.text);
				_collections = new List<CollectionShort>();
				for (int i = 0; i < arr.Count; i++)
				{
					JSONObject obj = arr.getObject(i);
					_collections.Add(new CollectionShort(obj.getInt("id"), obj.getString("country"), obj.getInt("firstLevel"), obj.getInt("lastLevel")));
				}
			}
			return _collections;
		}
	}

	public Collection activeCollection
	{
		get
		{
			int id = getLevelCollectionId(getLastLevelId());
			// A level outside every range gives id 0, so the first listed collection is used
			// instead.
			return getCollectionById(id != 0 ? id : collections[0].id);
		}
	}

	Collection getCollectionById(int collection_id)
	{
		Collection result;
		// An id that matches no listed collection is cached as null and returns null.
		if (!_loaded.TryGetValue(collection_id, out result))
		{
			foreach (CollectionShort item in collections)
			{
				if (item.id == collection_id)
				{
					TextAsset text = Resources.Load<TextAsset>("levels/collection_" + collection_id);
					result = new Collection(item);
					result.fromJSON(new JSONObject(text.text));
				}
			}
			_loaded[collection_id] = result;
		}
		return result;
	}

	public int getLevelCollectionId(int level_id)
	{
		foreach (CollectionShort item in collections)
		{
			// Ranges include both ends; the first matching collection wins.
			if (level_id >= item.firstLevel && level_id <= item.lastLevel)
			{
				return item.id;
			}
		}
		return 0;
	}

	public int getCollectionLastLevel(int collection_id)
	{
		foreach (CollectionShort item in collections)
		{
			if (item.id == collection_id)
			{
				return item.lastLevel;
			}
		}
		return 0;
	}

	public LevelInfo getLevelById(int level_id)
	{
		Collection collection = getCollectionById(getLevelCollectionId(level_id));
		return collection != null ? collection.getLevel(level_id) : null;
	}

	public bool isHardLevel(int level_id)
	{
		Collection collection = getCollectionById(getLevelCollectionId(level_id));
		JSONObject obj = collection != null ? collection.getLevelJSON(level_id) : null;
		return obj != null && obj.hasKey("hard") && obj.getBool("hard");
	}

	public bool isCollectionOpened(int collection_id)
	{
		foreach (CollectionShort item in collections)
		{
			if (item.id == collection_id)
			{
				// A collection opens once the player reaches its first level; with firstLevel 21
				// and next level 21 it is open.
				return item.firstLevel <= playerNextLevel;
			}
		}
		return false;
	}

	public Sprite getCollectionFlag(int collection_id)
	{
		Collection collection = getCollectionById(collection_id);
		return Resources.Load<Sprite>("flags/" + (collection != null ? collection.country : "unknown"));
	}

	public void openActiveCollection(ChooseLevelScene.Params args)
	{
		if (args == null)
		{
			args = new ChooseLevelScene.Params();
		}
		args.collection = activeCollection;
		_on_screen = args.collection;
		ChooseLevelScene.openScene(args);
	}

	public void openCollectionById(int collection_id, ChooseLevelScene.Params args = null)
	{
		Collection collection = getCollectionById(collection_id);
		if (collection == null)
		{
			Debug.LogError("No collection=" + collection_id);
			return;
		}
		if (args == null)
		{
			args = new ChooseLevelScene.Params();
		}
		args.collection = collection;
		_on_screen = collection;
		ChooseLevelScene.openScene(args);
	}

	public List<RoadInfo> getRoadInfo()
	{
		List<RoadInfo> result = new List<RoadInfo>();
		foreach (CollectionShort item in collections)
		{
			RoadInfo info = new RoadInfo();
			info.collection_id = item.id;
			info.city = item.country;
			info.country = item.country;
			info.first_level = item.firstLevel;
			info.last_level = item.lastLevel;
			// Three stars per level: levels 1 to 20 give 60.
			info.max_stars = (item.lastLevel - item.firstLevel + 1) * 3;
			for (int level_id = item.firstLevel; level_id <= item.lastLevel; level_id++)
			{
				info.cur_stars += getLevelStars(level_id);
			}
			result.Add(info);
		}
		return result;
	}

	#endregion

	#region Progress

	public int getPlayerScore(PlayerShort player, int level_id)
	{
		// Level ids start at 1; an id past the end of the score list reads as 0, meaning no score.
		if (player == null || player.level == null || level_id < 1 || level_id > player.level.Count)
		{
			return 0;
		}
		return player.level[level_id - 1];
	}

	/// <summary>
	/// The first level without a score; after the last level it is one past it.
	/// </summary>
	public int playerNextLevel
	{
		get
		{
			return nextLevelOf(Api.Instance.currentPlayer);
		}
	}

	int nextLevelOf(PlayerShort player)
	{
		int level_id = 1;
		// Stops at the first level without a score: scores [500, 300] or [500, 300, 0] both give
		// 3.
		while (getPlayerScore(player, level_id) > 0)
		{
			level_id++;
		}
		return level_id;
	}

	int lastLevel
	{
		get
		{
			// The last listed collection's last level is taken as the game's final level.
			return collections[collections.Count - 1].lastLevel;
		}
	}

	public int getLastLevelId()
	{
		// After every level is passed, this still names the final level and not one past it.
		return Mathf.Min(playerNextLevel, lastLevel);
	}

	public bool isAllLevelsPassed()
	{
		return playerNextLevel > lastLevel;
	}

	public bool isNoMoreLevel()
	{
		// Looks up the level data itself, so it is true whenever the next level has no entry in
		// its collection.
		return getLevelById(playerNextLevel) == null;
	}

	public LevelState getLevelState(int level_id)
	{
		int next = playerNextLevel;
		if (level_id < next)
		{
			return LevelState.Completed;
		}
		return level_id == next ? LevelState.Current : LevelState.Closed;
	}

	public int getLevelStars(int level_id)
	{
		int score = getPlayerScore(Api.Instance.currentPlayer, level_id);
		// A level with no score skips the lookup and gives 0 stars.
		LevelInfo level = score > 0 ? getLevelById(level_id) : null;
		if (level == null)
		{
			return 0;
		}
		// The highest threshold is checked first: with 1000, 2000 and 3000, a score of 2500 gives
		// 2.
		if (score >= level.starScore3)
		{
			return 3;
		}
		if (score >= level.starScore2)
		{
			return 2;
		}
		return score >= level.starScore1 ? 1 : 0;
	}

	public void setLevelScore(int level_id, int score)
	{
		ApiLevel.Instance.setLevelScore(level_id, score);
	}

	/// <summary>
	/// Keeps the score the player had before this play, so the end screen can tell whom he beat.
	/// </summary>
	public void commitLastHighScore(int level_id)
	{
		_last_high_scores[level_id] = getPlayerScore(Api.Instance.currentPlayer, level_id);
	}

	public bool hasLastHighScore(int level_id)
	{
		return _last_high_scores.ContainsKey(level_id);
	}

	public int getLastHighScore(int level_id)
	{
		// Call hasLastHighScore first, because the dictionary indexer throws for a level that was
		// never committed.
		return _last_high_scores[level_id];
	}

	public bool canShowCheckIn(int level_id)
	{
		// True only when an earlier call recorded a different level; calls with 5, 5, 6 give
		// false, false, true.
		bool result = level_id > 1 && _check_in_level != 0 && _check_in_level != level_id;
		// Recorded even when the result is false, so the next call compares against this level.
		_check_in_level = level_id;
		return result;
	}

	#endregion

	#region Friends

	List<PlayerShort> playersWithMe()
	{
		List<PlayerShort> result = new List<PlayerShort>();
		// The current player always comes first; friends marked isMe are skipped so the player is
		// not listed twice.
		result.Add(Api.Instance.currentPlayer);
		List<PlayerShort> friends = FriendsManager.Instance.gameFriends;
		if (friends != null)
		{
			foreach (PlayerShort friend in friends)
			{
				if (!friend.isMe)
				{
					result.Add(friend);
				}
			}
		}
		return result;
	}

	public List<PlayerShort> getFriendsOnLevel(int level_id)
	{
		return playersWithMe().FindAll(p => nextLevelOf(p) == level_id);
	}

	public List<PlayerShort>[] getFriendsOnCollection()
	{
		int max_id = 0;
		foreach (CollectionShort item in collections)
		{
			max_id = Mathf.Max(max_id, item.id);
		}
		// Sized by the largest collection id, so the array is indexed by id directly. Slot 0 takes
		// players whose level falls in no collection.
		List<PlayerShort>[] result = new List<PlayerShort>[max_id + 1];
		for (int i = 0; i <= max_id; i++)
		{
			result[i] = new List<PlayerShort>();
		}
		foreach (PlayerShort player in playersWithMe())
		{
			// Clamped like getLastLevelId, so a player past the final level counts in the last
			// collection.
			int collection_id = getLevelCollectionId(Mathf.Min(nextLevelOf(player), lastLevel));
			result[collection_id].Add(player);
		}
		return result;
	}

	/// <summary>
	/// The players who have a score on the level, best first.
	/// </summary>
	public List<FriendScore> getFriendsScoreListByLevelId(int level_id)
	{
		List<FriendScore> result = new List<FriendScore>();
		foreach (PlayerShort player in playersWithMe())
		{
			int score = getPlayerScore(player, level_id);
			if (score > 0)
			{
				result.Add(new FriendScore { score = score, player = player, is_me = player.isMe });
			}
		}
		// Sorted by score, highest first.
		result.Sort((a, b) => b.score.CompareTo(a.score));
		return result;
	}

	/// <summary>
	/// The best friend on the collection's last level, or null.
	/// </summary>
	public FriendScore getCollectionWinFriend(int collection_id)
	{
		List<FriendScore> list = getFriendsScoreListByLevelId(getCollectionLastLevel(collection_id));
		// The list is sorted best first, so this is the highest-scoring player who is not the
		// current one.
		return list.Find(f => !f.is_me);
	}

	#endregion

	#region Loading

	public LoadingTask loadCommonResources()
	{
		return LoadingTaskSimple.create(delegate (CallbackVoid callback) {
			if (!_rules_registered)
			{
				_rules_registered = true;
				Match3Config.init();
			}
			callback();
		});
	}

	public LoadingTask getActiveCollectionResourcesTask()
	{
		// Remembered so the later unloadParallaxResources and loadLevelResources work on this
		// collection.
		_on_screen = activeCollection;
		return _on_screen.parallaxResources.getLoadTask();
	}

	public LoadingTask unloadParallaxResources()
	{
		return LoadingTaskSimple.create(delegate (CallbackVoid callback) {
			if (_on_screen != null)
			{
				_on_screen.unloadParallax();
			}
			callback();
		});
	}

	public LoadingTask loadLevelResources()
	{
		// Falls back to the active collection without storing it in _on_screen.
		return (_on_screen != null ? _on_screen : activeCollection).levelResources.getLoadTask();
	}

	#endregion
}
