/*
 * Tracks life requests between friends. It asks friends for lives, sends lives, accepts incoming
 * asks and gifts, and decides when to prompt the player to send lives. init and every accept
 * refresh the pending list from SocialRequests, and assigning it through the pendingRequests
 * setter fires signalOnRequestUpdated. The two request properties filter that list by mode and the
 * life object, drop friends accepted moments ago via requestsCache, and keep one request per
 * friend. Accept flows delete the server requests first, refresh, and only then cache ids and
 * grant or send lives.
 */
using System;
using System.Collections.Generic;

public class RequestsManager
{
	/// <summary>
	/// Window, in TimeUtilsMS.Now units, during which a friend whose request was just accepted
	/// stays out of the request lists.
	/// </summary>
	const int REQUESTS_TIMEOUT = 300;
	const string LIFE_OBJECT = "life";

	const string SEND_LIVES_KEY = "last_send_life";
	/// <summary>
	/// 36 hours in milliseconds (129,600,000), which fits in int before it is widened to long.
	/// </summary>
	const long SEND_LIVES_INTERVAL = 36 * 3600 * 1000;

	public SignalVoid signalOnRequestUpdated = new SignalVoid();

	static RequestsManager instance;
	Dictionary<string, long> requestsCache = new Dictionary<string, long>();
	List<SocialRequests.ObjectRequest> pending_requests = new List<SocialRequests.ObjectRequest>();

	/// <summary>
	/// Write-only: every assignment replaces the list and fires signalOnRequestUpdated, even when
	/// the contents did not change.
	/// </summary>
	private List<SocialRequests.ObjectRequest> pendingRequests
	{
		set
		{
			this.pending_requests = value;
			this.signalOnRequestUpdated.Invoke();
		}
	}

	void updateRequests(CallbackVoid callback)
	{
		// A null callback is swapped for a no-op so the refresh lambda can call it
		// unconditionally.
		if(callback == null) callback = () => {};

		SocialRequests.Instance.getPendingRequestsWithPayload((list) => {
			pendingRequests = list;
			callback();
		});
	}

	public void init()
	{
		updateRequests(null);		
	}

	public void askForLives(List<string> user_ids, CallbackSuccess callback)
	{
		SocialRequests.Instance.askForObject(Translation._("I need your help. Give me a Life."), user_ids, LIFE_OBJECT, callback);
	}

	public void sendLives(List<string> user_ids, CallbackSuccess callback)
	{
		SocialRequests.Instance.sendObject(Translation._("I am giving you a Life. Play the game now!"), user_ids, LIFE_OBJECT, callback);
	}

	public bool isTimeToSendLives()
	{
		if(!ApiAuth.Instance.isSocialLoggedIn) return false;
		Player player = Api.Instance.currentPlayer;
		int min_level = 15;
		// Every gate must pass: more than 4 launches, next level at least 15, and at least one
		// invitable friend. Only then is the 36-hour spacing since sendLivesShown checked. With no
		// stored time the default 0 makes the gap huge, so the first check passes.
		if(player.launch > 4 &&  LevelManager.Instance.playerNextLevel >= min_level && FriendsManager.Instance.invitableFriends.Count > 0)
		{
			long last_send_lives = KeyValue.readLong(RequestsManager.SEND_LIVES_KEY, 0);
			long now = TimeUtilsMS.Now;
			if(now - last_send_lives > RequestsManager.SEND_LIVES_INTERVAL)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Call after the send-lives prompt is shown, because isTimeToSendLives measures from this
	/// timestamp.
	/// </summary>
	public void sendLivesShown()
	{
		KeyValue.writeLong(SEND_LIVES_KEY, TimeUtilsMS.Now);
	}

	/// <summary>
	/// True when the friend was never accepted under this prefix, or was accepted more than
	/// REQUESTS_TIMEOUT ago. For example, accepted at 10,000 and checked at 10,200 gives 200, which
	/// is not over 300, so the request stays hidden.
	/// </summary>
	bool isAcceptedId(string prefix, string id)
	{
		string key = prefix + "_" + id;
		if(requestsCache.ContainsKey(key)) 
		{
			long accepted_at = requestsCache[key];
			long now = TimeUtilsMS.Now;
			if(now - accepted_at > REQUESTS_TIMEOUT)
				return true;
		}
		else return true;
		
		return false;
	}
	
	void acceptId(string prefix, string id)
	{
		string key = prefix + "_" + id;
		requestsCache[key] = TimeUtilsMS.Now;
	}

	public void askLiveAccept(List<SocialRequests.ObjectRequest> requests, CallbackSuccess callback)
	{
		List<SocialRequests.Request> request_list = new List<SocialRequests.Request>();
		List<string> user_ids = new List<string>();
		
		foreach(SocialRequests.ObjectRequest pending in requests)
		{
			request_list.Add(pending.request);
			user_ids.Add(pending.friend.id);
		}
		
		// The list is refreshed whatever the delete outcome. Ids are cached and lives sent back to
		// every asker only on success, so a failed delete grants nothing.
		SocialRequests.Instance.deleteRequests(request_list, (success) => {
			updateRequests(delegate {
				if(success)
				{
					foreach(SocialRequests.ObjectRequest r in requests)
					{
						acceptId("ask_life", r.friend.id);
					}
					// callback is passed on, so the caller hears the result of sending, not of
					// deleting.
					sendLives(user_ids, callback);
				}
				else callback(false);
			});
		});
	}
	
	public void sendLivesAccept(List<SocialRequests.ObjectRequest> requests, CallbackSuccess callback)
	{
		List<SocialRequests.Request> request_list = new List<SocialRequests.Request>();
		
		foreach(SocialRequests.ObjectRequest pending in requests)
		{
			request_list.Add(pending.request);
		}
		
		SocialRequests.Instance.deleteRequests(request_list, (success) => {
			updateRequests(delegate {
				if(success)
				{
					foreach(SocialRequests.ObjectRequest r in requests)
					{
						acceptId("send_life",r.friend.id);
						// One life per request in the list; when the caller passes
						// sendLiveRequests, that is one per friend.
						LifeManager.Instance.returnLife();
					}			
					callback(true);
				}
				else callback(false);
			});
		});
	}


	/// <summary>
	/// Keeps the first request per friend id in list order and drops later ones from the same
	/// friend.
	/// </summary>
	List<SocialRequests.ObjectRequest> getUnique(List<SocialRequests.ObjectRequest> arr)
	{
		List<SocialRequests.ObjectRequest> res = new List<SocialRequests.ObjectRequest>();
		List<string> seen_friend_ids = new List<string>();
		foreach (var item in arr) {
			string friend_id = item.friend.id;
			if(!seen_friend_ids.Contains(friend_id))
			{
				seen_friend_ids.Add(friend_id);
				res.Add(item);
			}
		}
		return res;
	}

	List<SocialRequests.ObjectRequest> getRequests(string object_id, SocialRequests.RequestMode type, string cache_key)
	{
		List<SocialRequests.ObjectRequest> result = new List<SocialRequests.ObjectRequest>();
		foreach(SocialRequests.ObjectRequest pending in pending_requests)
		{
			if(pending.mode == type && pending.objectId == RequestsManager.LIFE_OBJECT && isAcceptedId(cache_key, pending.friend.id))
			{
				result.Add(pending);
			}
		}

		return getUnique(result);
	}


	public List<SocialRequests.ObjectRequest> askForLivesRequests 
	{
		get {
			return getRequests(LIFE_OBJECT, SocialRequests.RequestMode.Ask, "ask_life");
		}
	}

	public List<SocialRequests.ObjectRequest> sendLiveRequests 
	{
		get {
			return getRequests(LIFE_OBJECT, SocialRequests.RequestMode.Send, "send_life");
		}
	}

	public int getRequestQuantity()
	{
		return askForLivesRequests.Count + sendLiveRequests.Count;
	}

	/// <summary>
	/// Created lazily. relogin clears it, so the next access starts with an empty cache and empty
	/// pending list, and init must run again to refresh.
	/// </summary>
	public static RequestsManager Instance
	{
		get 
		{
			if(instance == null)
			{
				instance = new RequestsManager();
			}
			return instance;
		}
	}
	
	public static void relogin() 
	{
		instance = null;
	}
}
