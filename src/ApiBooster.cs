/*
 * Queues booster use as pending actions for later upload. useMultipleBoosters puts every id into
 * one UseBoosterAction, so a batch is queued as a single action.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApiBooster
{
	public static void useBooster(int booster_server_id)
	{
		UseBoosterAction act = new UseBoosterAction ();
		act.useBooster (booster_server_id);
		ApiPendingActions.Instance.addAction (act);
	}

	public static void useMultipleBoosters(List<int> booster_server_ids)
	{
		UseBoosterAction act = new UseBoosterAction ();
		foreach(int booster_server_id in booster_server_ids)
		{
			act.useBooster (booster_server_id);
		}
		ApiPendingActions.Instance.addAction (act);
	}
}
