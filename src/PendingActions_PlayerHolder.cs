/*
 * One player's pending actions: a queue waiting to be sent and the actions taken for a request
 * still in flight. An action changes the kept player when added, and a player arriving from the
 * server or the offline save gets the in-flight and queued actions applied again, since it
 * doesn't hold them yet. The Coins, Booster and Life managers only mirror that player. The lists
 * are saved, encrypted, in a file per player id after every change. After a restart, actions
 * that were in flight go back to the head of the queue; their ids let the server skip a second
 * copy. JSON: {playerId, queue: [action...], sent: [action...]}.
 */
using System.Collections.Generic;
using UnityEngine;

public class PendingActions_PlayerHolder : JSONSupport
{
	private const string STORAGE_KEY = "pending_actions";

	public string playerId;

	private List<PendingAction> _queue = new List<PendingAction>();
	private List<PendingAction> _sent = new List<PendingAction>();
	private Player _player;

	public PendingActions_PlayerHolder()
	{
	}

	public PendingActions_PlayerHolder(string player_id)
	{
		playerId = player_id;
	}

	/// <summary>
	/// Returns null when nothing is saved for the id.
	/// </summary>
	public static PendingActions_PlayerHolder getFromStorage(string player_id)
	{
		if (player_id == null) {
			return null;
		}
		PendingActions_PlayerHolder holder = SecuredKeyValue.readFromFile<PendingActions_PlayerHolder>(STORAGE_KEY, null, player_id);
		if (holder != null) {
			holder._queue.InsertRange(0, holder._sent);
			holder._sent.Clear();
		}
		return holder;
	}

	public void save()
	{
		if (playerId == null) {
			return;
		}
		SecuredKeyValue.writeToFile<PendingActions_PlayerHolder>(STORAGE_KEY, this, playerId);
	}

	/// <summary>
	/// Stamps, applies and queues the action, then tells the game the player changed. An action
	/// the player can't take is dropped, as the server would refuse it too.
	/// </summary>
	public void addAction(PendingAction action)
	{
		if (action.created == 0) {
			action.created = Api.Instance.clientTimeToServer(TimeUtilsMS.Now);
		}
		if (_player != null && !action.apply(_player)) {
			Debug.LogWarning("[PA] action refused by the player: " + action.type);
			return;
		}
		_queue.Add(action);
		save();
		if (_player != null) {
			Api.Instance.notifyPlayerUpdated();
		}
	}

	/// <summary>
	/// Moves the whole queue to the in-flight list and returns it.
	/// </summary>
	public List<PendingAction> takePendingActions()
	{
		List<PendingAction> taken = new List<PendingAction>(_queue);
		_queue.Clear();
		_sent.AddRange(taken);
		save();
		return taken;
	}

	/// <summary>
	/// Undelivered actions go back to the head of the queue, in their order.
	/// </summary>
	public void returnPendingActions(List<PendingAction> actions)
	{
		foreach (PendingAction action in actions) {
			_sent.Remove(action);
		}
		_queue.InsertRange(0, actions);
		save();
	}

	/// <summary>
	/// The server applied the in-flight actions, so they are dropped.
	/// </summary>
	public void confirmDelivery()
	{
		_sent.Clear();
		save();
	}

	public bool hasPendingActions()
	{
		return _queue.Count > 0;
	}

	public int getPendingCount()
	{
		return _queue.Count;
	}

	/// <summary>
	/// Keeps the player and applies to it, in order, the actions in flight and then the queued
	/// ones. Nothing is signalled here.
	/// </summary>
	public void updatePlayer(Player player)
	{
		_player = player;
		if (player == null) {
			return;
		}
		foreach (PendingAction action in _sent) {
			action.apply(player);
		}
		foreach (PendingAction action in _queue) {
			action.apply(player);
		}
	}

	public override JSONObject toJSON()
	{
		JSONObject obj = new JSONObject();
		obj.set("playerId", playerId);
		obj.set("queue", JSONArray.toArray(_queue));
		obj.set("sent", JSONArray.toArray(_sent));
		return obj;
	}

	public override void fromJSON(JSONObject obj)
	{
		playerId = obj.getString("playerId");
		_queue = PendingAction.readArray(obj.getArray("queue"));
		_sent = PendingAction.readArray(obj.getArray("sent"));
	}
}
