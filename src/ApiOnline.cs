/*
 * Tracks whether the server is reachable and stores the offline player and friends locally.
 * Reachability is checked in two stages: first the OS reachability flag, then a ping whose outcome
 * lands in the extended-check fields. planNetworkCheck starts at most one ping at a time.
 * is_online is separate and only becomes true when setOnlineMode runs after a successful server
 * sign-in.
 */
using System.Collections.Generic;
using UnityEngine;


public class ApiOnline
{
	const string STORAGE_PLAYER = "off_player";
	const string STORAGE_FRIENDS = "off_friends";

	private static bool extneded_check_online = false;
	private static bool extended_check_done = false;
	private static bool extended_check_running = false;

	private static bool is_online = false;
	private static string _offline_key = null;

	public static bool isOnline
	{
		get { return is_online; }
	}

	public static bool hasInternetConnection
	{
		get { return isOnlineSync(); }
	}

	private static bool hasNetwork()
	{
		NetworkReachability status = Application.internetReachability;
		if (status == NetworkReachability.NotReachable) {
			return false;
		}
		return true;
	}

	private static bool isOnlineSync()
	{
		// Before any check completes, this answers true and starts a ping. After a completed check
		// it returns the stored answer and, when that answer is offline, starts another ping.
		if (extended_check_done) {
			if (!extneded_check_online) {
				planNetworkCheck ();
			}
			return extneded_check_online;
		}
		planNetworkCheck ();
		return !extended_check_done || extneded_check_online;
	}

	private static void planNetworkCheck()
	{
		// Without OS reachability, the answer is settled as offline at once, with no ping.
		if (!hasNetwork()) {
			extended_check_done = true;
			extneded_check_online = false;
			return;
		}
		if (!extended_check_running) {
			extended_check_running = true;
			runOnlineCheck (delegate(bool success) {
				extended_check_running = false;
			});
		}
	}

	public static string offlineKey
	{
		get {
			if (_offline_key == null) {
				// The device identifier serves as the offline player id and as the key for both
				// stored files.
				_offline_key = SystemInfo.deviceUniqueIdentifier;
			}
			return _offline_key;
		}
	}

	static public Player createOfflinePlayer()
	{
		Player item = new Player ();
		item.playerId = offlineKey;
		item.photo = string.Empty;
		item.coins = 0;
		item.country = string.Empty;
		item.level = new List<int> ();
		// With an id of abc, service_id becomes "of:abc"; the three timestamps start out equal.
		item.service_id = "of:" + item.playerId;
		item.isMe = true;
		item.created = TimeUtilsMS.Now;
		item.createdLocal = item.created;
		item.previousLaunch = item.created;
		return item;
	}

	static public Player offlinePlayer
	{
		get {
			return SecuredKeyValue.readFromFileMigrating<Player> (STORAGE_PLAYER, null, offlineKey);
		}
		set {
			SecuredKeyValue.writeToFile<Player> (STORAGE_PLAYER, value, offlineKey);
		}
	}

	static public List<PlayerShort> offlineFriends
	{
		get {
			return SecuredKeyValue.readArrayFromFile<PlayerShort>(STORAGE_FRIENDS, offlineKey);
		}
		set {
			SecuredKeyValue.writeArrayToFile(STORAGE_FRIENDS, value, offlineKey);
		}
	}

	public static void setOnlineMode()
	{
		Debug.Log ("[ONLINE] entering online mode");
		is_online = true;
	}

	public static void runOnlineCheck(CallbackSuccess callback)
	{
		Api.Instance.apiPing (delegate(bool success) {
			extended_check_done = true;
			// Once a ping succeeds, the stored answer stays true until planNetworkCheck finds no
			// network.
			extneded_check_online = extneded_check_online || success;
			if (success) {
				Debug.Log ("[ONLINE] network ready");
			}
			callback(success);
		});
	}

	public static LoadingTask loadingCheckOnline()
	{
		return LoadingTaskSimple.create (delegate(CallbackVoid callback) {
			runOnlineCheck( delegate(bool success) {
				// The task finishes whatever the ping result, so loading never waits on the
				// network.
				callback();
			});
		});
	}
}
