/*
 * Fetches friend lists and redeems referral tokens through authenticated server requests, handing
 * the results to callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApiFriends
{
	public void getRandomFriends(CallbackApiPlayersShort callback)
	{
		Api.Instance.apiAuthRequest("/play/friends-random/", new JSONObject(), delegate(bool success, JSONType result) {
			List<PlayerShort> players_list = new List<PlayerShort>();
			// On failure the callback still gets an empty list, never null, together with success
			// false.
			JSONArray object_list = result.toArray();
			if(success)
			{
				players_list = JSONArray.read<PlayerShort>(object_list);
			}
			callback(success, players_list);
		}, false);
	}

	public void getFriendsInfoByServiceIds(List<string> ids, CallbackApiPlayersShort callback)
	{
		JSONObject query = new JSONObject();
		// The ids go up as a JSON array under "ids"; the reply is read the same way as in
		// getRandomFriends.
		query.set("ids", JSONArray.toArray(ids));
		Api.Instance.apiAuthRequest("/play/friends/", query, delegate(bool success, JSONType result) {
			List<PlayerShort> players_list = new List<PlayerShort>();
			JSONArray object_list = result.toArray();
			if(success)
			{
				players_list = JSONArray.read<PlayerShort>(object_list);
			}
			callback(success, players_list);
		}, false);
	}

	public void useReferralToken(string token, CallbackSuccess callback)
	{
		JSONObject query = new JSONObject();
		query.set("token", token);
		Api.Instance.apiAuthRequest("/play/friends-ref/", query, delegate(bool success, JSONType json) {
			if(!success)
			{
				callback(false);
				return;
			}
			JSONObject data = json.toObject();
			// The player is refreshed from the response before the callback reports success, so
			// listeners see the updated player.
			Api.Instance.updatePlayerFromResponse(data);
			callback(true);
		}, false);

	}

	private static ApiFriends _instance = null;

	public static ApiFriends Instance {
		get
		{
			if (_instance == null) {
				_instance = new ApiFriends();
			}
			return _instance;
		}
	}
}
