/*
 * Holds the signed-in player's full record as exchanged with the server and kept offline. It
 * extends PlayerShort with boosters, payments, unlimited-lives times, daily-bonus day, completed
 * tasks and referrals. fromJSON and toJSON map each field to a short JSON key.
 */
using UnityEngine;
using System.Collections.Generic;

public class PendingPayment : JSONSupport
{
	public string productId;
	public string paymentId;

	public override void fromJSON(JSONObject obj)
	{
		// The product id arrives under the key "pid".
		productId = obj.getString("pid");
		paymentId = obj.getString("paymentId");
	}
}

public class Player: PlayerShort
{
	public string nickname = string.Empty;
	public int launch;
	public List<int> boosters = new List<int> ();
	public List<PendingPayment> pendingPayments = new List<PendingPayment>();
	public List<int> paymentHistory = new List<int>();
	public long unlimitedLifesStartTime;
	public long unlimitedLifesDuration;
	public long created;
	public long createdLocal;
	public long previousLaunch;
	public int dailybonusDay;
	public List<CompletedTask> completedTasks = new List<CompletedTask>();
	public int finishedDay;
	public List<string> referral = new List<string>();

	public string dialogName
	{
		get {
			// A non-empty nickname wins, then the social first name, then null when neither
			// exists.
			if(nickname != null && nickname.Length > 0)
			{
				return nickname;
			}
			if(socialAccount != null)
			{
				return socialAccount.firstNameFromName;
			}
			return null;
		}
	}

	/// <summary>
	/// Returns the first task with that id, or null when there is none.
	/// </summary>
	public CompletedTask getCompletedTaskById(int id)
	{
		foreach (CompletedTask t in completedTasks) {
			if(t.taskId == id)
			{
				return t;
			}
		}
		return null;
	}

	public override void fromJSON(JSONObject obj)
	{
		base.fromJSON(obj);
		launch = obj.getInt("launch");
		boosters = JSONArray.readInt (obj.getArray("booster"));
		pendingPayments = JSONArray.read<PendingPayment> (obj.getArray("pendingPayments"));
		paymentHistory = JSONArray.readInt (obj.getArray("paymentHistory"));
		unlimitedLifesStartTime = obj.getLong ("ulives_st");
		unlimitedLifesDuration = obj.getLong ("ulives");
		created = obj.getLong ("created");
		previousLaunch = obj.getLong ("prev_launch");
		dailybonusDay = obj.getInt ("dailybonusDay");
		nickname = obj.getString ("nick");
		finishedDay = obj.getInt ("day");
		// A missing "tasks" or "referral" key keeps the list already held rather than clearing it.
		if (obj.hasKey ("tasks")) {
			completedTasks = CompletedTask.readArray (obj.getArray ("tasks"));
		}

		JSONArray referral_array = obj.getArray ("referral");
		if (referral_array != null) {
			referral = JSONArray.readString(referral_array);
		}
	}

	public override JSONObject toJSON()
	{
		// Keys match those read in fromJSON, except that createdLocal is neither read nor written.
		JSONObject obj = base.toJSON ();
		obj.set ("launch", launch);
		obj.set ("booster", JSONArray.toArray (boosters));
		obj.set ("pendingPayments", JSONArray.toArray(pendingPayments));
		obj.set ("paymentHistory", JSONArray.toArray (paymentHistory));
		obj.set ("ulives_st", unlimitedLifesStartTime);
		obj.set ("ulives", unlimitedLifesDuration);
		obj.set ("created", created);
		obj.set ("prev_launch", previousLaunch);
		obj.set ("dailybonusDay", dailybonusDay);
		obj.set ("referral", JSONArray.toArray (referral));
		obj.set ("tasks", CompletedTask.toArray(completedTasks));
		obj.set ("nick", nickname);
		obj.set ("day", finishedDay);
		return obj;
	}
}
