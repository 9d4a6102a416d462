/*
 * Builds the game-friends list by matching the player's social friends to server player records,
 * then tops it up with random players. It also exposes combined lists for sending and asking
 * lives. Social accounts are cached by external id so repeat lookups reuse one SocialFriend.
 * Loading runs as tasks: the game-friends step must finish before the random step, which extends
 * the same list and saves it for offline use. A separate task waits for both social friend lists
 * to load.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsManager
{
	private List<PlayerShort> _game_friends;
	public List<PlayerShort> gameFriends
	{
		get
		{
			return _game_friends;
		}
	}

	public List<SocialFriend> invitableFriends
	{
		get
		{
			return SocialFriends.Instance.invitableFriends;
		}
	}

	/// <summary>
	/// Maps an external id to its SocialFriend. A null value records an id without the expected
	/// social prefix, so that id is never turned into an account.
	/// </summary>
	private Dictionary<string, SocialFriend> _social_friends = new Dictionary<string, SocialFriend>();
	public void appendSocialFriendToPlayer(PlayerShort player)
	{
		// Players that already have an account, or that have no service id, are left untouched.
		if (player.socialAccount == null && player.service_id != null) {
			string external_id = player.service_id;
            if (_social_friends.ContainsKey(external_id)) {
				player.socialAccount = _social_friends[external_id];
			}
			else {
				if(SocialFriend.hasRightSocialPrefix(external_id)){
					SocialFriend friend = new SocialFriend();
					friend.id = SocialFriend.getSocialId(external_id);
					friend.name = player.name;
					friend.firstName = player.name;
					friend.photo = player.photo;
					_social_friends[external_id] = friend;
					player.socialAccount = friend;
				}
				else {
					_social_friends[external_id] = null;
				}
			}
		}
	}

	/// <summary>
	/// gameFriends stays null until this runs, and the lives lists and getFriendById read it
	/// without a null check.
	/// </summary>
	void loadGameFriends(CallbackVoid callback)
	{
		if (!ApiOnline.isOnline) {
			_game_friends = ApiOnline.offlineFriends;
			callback();
			return;
		}

		List<SocialFriend> social_friends = SocialFriends.Instance.gameFriends;
        List<string> ids = new List<string>();
        foreach (SocialFriend friend in social_friends)
        {
			string id = friend.externalId;
			ids.Add(id);
			// Registering each friend first lets appendSocialFriendToPlayer attach the real
			// SocialFriend to the returned players instead of building one from player fields.
			_social_friends[id] = friend;
		}

		ApiFriends.Instance.getFriendsInfoByServiceIds(ids, (bool success, List<PlayerShort> players) =>
		{
			if (!success) {
				if (_game_friends == null) {
					_game_friends = ApiOnline.offlineFriends ?? new List<PlayerShort>();
				}
				callback();
				return;
			}

			foreach (PlayerShort player in players)
			{
				appendSocialFriendToPlayer(player);
			}

			_game_friends = players;
			callback();
		});
	}

	void loadRandomFriends(CallbackVoid callback)
	{
		if (!ApiOnline.isOnline) {
			callback();
			return;
		}

		ApiFriends.Instance.getRandomFriends((bool success, List<PlayerShort> random_friends) => {

			const int max_random_friends = 10;
			// Random players are cut to 10 only when there are already more than 10 game friends.
			// For example, with 4 game friends every random player is kept.
			if (_game_friends.Count > max_random_friends && random_friends.Count > max_random_friends) {
				random_friends = random_friends.GetRange(0, max_random_friends);
			}

			List<string> game_friends_ids = new List<string>();
			foreach (PlayerShort player in _game_friends) {
				game_friends_ids.Add(player.playerId);
			}

			// Players already in the list by playerId are skipped, so no player appears twice from
			// either source.
			foreach (PlayerShort player in random_friends) {
				if (!game_friends_ids.Contains(player.playerId)) {
					game_friends_ids.Add(player.playerId);
					_game_friends.Add(player);
				}
			}

			ApiOnline.offlineFriends = _game_friends;
			callback();
		});
	}

	public LoadingTask getLoadingVendorFriendsTask()
	{
		return new LoadVendorFriends();
	}

	public LoadingTask getLoadingGameFriendsTask()
	{
		LoadingTaskList tasks = new LoadingTaskList();

		// The steps are added in this order because loadRandomFriends appends to the list that
		// loadGameFriends creates.
		tasks.addTask(LoadingTaskSimple.create(loadGameFriends), 50);
		tasks.addTask(LoadingTaskSimple.create(loadRandomFriends), 50);

		return tasks;
	}
	#region big invite dialog

	private class LoadVendorFriends : LoadingTask
	{
		bool _finished = false;

		public LoadVendorFriends()
		{
			
		}
		/// <summary>
		/// Must run before start, because start only reports on and waits for the loads begun here.
		/// </summary>
		public void prepare()
		{
			if (ApiAuth.Instance.isSocialLoggedIn) {
				startVendorFriendsLoading();
			}
			else {
				_finished = true;
			}
		}

		CallbackPercents _percents;
		bool _social_friends_ready = false;
		bool _invitable_friends_ready = false;
		void startVendorFriendsLoading()
		{
			getSocialFriends(() => {
				_social_friends_ready = true;
				updateTaskStatus();
			});
			getInvitableFriends(() => {
				_invitable_friends_ready = true;
				updateTaskStatus();
			});
		}

		void getSocialFriends(CallbackVoid callback)
		{
			SocialFriends.Instance.initFriends((bool success) => {
				callback();
			});
		}

		void getInvitableFriends(CallbackVoid callback)
		{
			SocialFriends.Instance.initInvitableFriends((bool success) => {
				callback();
			});
		}

		/// <summary>
		/// Each finished list adds 50, so progress reports 0, 50 or 100.
		/// </summary>
		void updateTaskStatus()
		{
			int percents = 0;
			if (_social_friends_ready) {
				percents += 50;
			}
			if (_invitable_friends_ready) {
				percents += 50;
			}

			if (_percents != null) {
				_percents(percents);	
			}

			if (_social_friends_ready && _invitable_friends_ready) {
				_finished = true;
			}
		}

		/// <summary>
		/// Polls every 0.1 seconds until both loads have reported.
		/// </summary>
		System.Collections.IEnumerator waitUntilFinish(CallbackVoid callback)
		{
			while (!_finished) {
				yield return new WaitForSeconds(0.1f);
			}
			callback();
		}

		public void start(CallbackPercents percents, CallbackVoid callback)
		{
			_percents = percents;
			updateTaskStatus();

			if (_finished) {
				callback();
				return;
			}

			EachSecond.startCoroutine(waitUntilFinish(callback));
		}
	}
	#endregion

	#region social friends

	public List<SocialFriend> askLivesFriends
	{
		get
		{
			return sendLivesFriend;
		}

	}

	public List<SocialFriend> sendLivesFriend
	{
		get
		{
			// Builds a new list on every read: social accounts of game friends first, then all
			// invitable friends.
			List<SocialFriend> friends = new List<SocialFriend>();

			List<PlayerShort> list = gameFriends;
			foreach (PlayerShort player in list) {
				if (player.socialAccount != null) {
					friends.Add(player.socialAccount);
				}
			}

			friends.AddRange(invitableFriends);

			return friends;
		}
	}
	#endregion

	public PlayerShort getFriendById(string id)
	{
		foreach (PlayerShort player in gameFriends) {
			if (player.playerId == id) {
				return player;
			}
		}

		return null;
	}

    public int getInviteFriendsBonus()
    {
        return 10;
    }

	#region Singleton

	public static void relogin(){
		instance = null;
	}

	private static FriendsManager instance;
	public static FriendsManager Instance
	{
		get
		{
			if (instance == null)
				instance = new FriendsManager();

			return instance;
		}
	}

	#endregion
}
