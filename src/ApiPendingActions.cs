/*
 * Owns the queue of player actions waiting for upload, with one PendingActions_PlayerHolder per
 * player id. addAction stores an action and arms a single 15-second timer; when the timer fires,
 * or on pause and resume, a request is made if actions are waiting. takePendingActions marks a
 * delivery as in progress, and returnPendingActions or confirmPendingActionsDelivered ends it; no
 * new request starts while one is in progress. init must run after Api.currentPlayer is set,
 * because last_player stays null until a player id is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApiPendingActions
{
	private PendingActions_PlayerHolder last_player;

	private bool isRequestInProcess = false;
	private bool send_is_planned = false;

	private static ApiPendingActions instance = null;

	private ApiPendingActions()
	{
		// Each action type is paired with its creator here, once per instance.
		PendingAction.registerActionType (PendingAction.Type.LevelPassed, LevelPassedAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.ApproveTask, ApproveTaskAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.UseCoins, UseCoinsAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.BuyInnerProduct, BuyInnerProductAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.UseBooster, UseBoosterAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.DailyBonusReward, DailyBonusRewardAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.UnlimitedLivesGift, UnlimitedLivesGiftAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.ChangeNickname, ChangeNicknameAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.FinishDay, FinishDayAction.getCreator ());
		PendingAction.registerActionType (PendingAction.Type.PrizeForTask, PrizeForTaskAction.getCreator ());
	}

	void loadPlayerHolder(string player_id)
	{
		PendingActions_PlayerHolder res = PendingActions_PlayerHolder.getFromStorage(player_id);
		if(res != null)
		{
			res.playerId = player_id;
			last_player = res;
			return;
		}
		string offline_key = ApiOnline.offlineKey;
		// When no queue exists for this id, the queue saved under the offline key is adopted.
		// After offline play under key K and a sign-in as P, K's actions are renamed to P and
		// saved, so they upload for P.
		if(offline_key != player_id)
		{
			PendingActions_PlayerHolder offline = PendingActions_PlayerHolder.getFromStorage(offline_key);
			if(offline != null)
			{
				offline.playerId = player_id;
				offline.save();
				last_player = offline;
				return;
			}
		}
		PendingActions_PlayerHolder item = new PendingActions_PlayerHolder (player_id);
		item.save ();
		last_player = item;
	}

	public void updatePlayer(Player player, bool notify_update = true)
	{
		last_player.updatePlayer (player);

		if (notify_update) {
			Api.Instance.notifyPlayerUpdated ();
		}
	}

	public void setPlayerId(string id)
	{
		// A holder is reloaded only when the id changes.
		if (last_player == null || last_player.playerId != id) {
			loadPlayerHolder(id);
		}
	}

	public void init ()
	{
		setPlayerId(Api.Instance.currentPlayer.playerId);

		EachSecond.Instance.signalOnPause.AddListener (flush);
		EachSecond.Instance.signalOnResume.AddListener (flush);
	}

	public List<PendingAction> takePendingActions()
	{
		isRequestInProcess = true;
		return last_player.takePendingActions();
	}

	public void confirmDelivery()
	{
		last_player.confirmDelivery ();
	}
	
	public void returnPendingActions(List<PendingAction> actions)
	{
		last_player.returnPendingActions(actions);
		isRequestInProcess = false;
	}

	public void confirmPendingActionsDelivered()
	{
		isRequestInProcess = false;
	}

	public void addAction(PendingAction action)
	{
		last_player.addAction(action);
		sendToServerLater ();
	}

	private void performSendToServerImmediate()
	{
		if(isRequestInProcess)
		{
			Debug.LogWarning("The pending actions is being delivered now");
			send_is_planned = false;
			sendToServerLater ();
			return;
		}
		if (last_player.hasPendingActions ()) {
			Debug.Log ("[PA] sending..." + last_player.getPendingCount ());
			// The request body is empty, and the reply is not used here.
			Api.Instance.apiAuthRequest ("/play/update_me/", JSONObject.createEmpty (), delegate(bool success, JSONType json) {
				
			}, false);
		}
		send_is_planned = false;
	}

	private void sendToServerLater()
	{
		if(!send_is_planned)
		{
			send_is_planned = true;
			// Three actions queued within the 15 seconds lead to one request when the timer fires.
			EachSecond.waitSeconds(15, performSendToServerImmediate);
		}
	}

	public void flush()
	{
		performSendToServerImmediate ();
	}

	public static void relogin()
	{
		// The listeners are removed before the instance is dropped, so the next Instance builds a
		// new object and its init subscribes its own flush.
		EachSecond.Instance.signalOnPause.RemoveListener (instance.flush);
		EachSecond.Instance.signalOnResume.RemoveListener (instance.flush);
		instance = null;
	}

	public static ApiPendingActions Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new ApiPendingActions();
			}
			return instance;
		}
	}
}
