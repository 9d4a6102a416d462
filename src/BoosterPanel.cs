/*
 * Binds a configured list of buttons to booster ids and sends their clicks to the booster manager,
 * except for one booster made unlimited, whose click only announces that it was used. Disabling is
 * counted, so nested disable and enable calls bring the buttons back only after every disable has
 * been matched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoosterPanel : MonoBehaviour
{
	public List<Pair> boosters;
	/// <summary>
	/// Number of disableBoosters calls not yet matched by enableBoosters; the buttons are
	/// re-enabled only when it returns to zero.
	/// </summary>
	private int boosterDisables = 0;
	private bool is_unlimited = false;
	private Booster unlimited_id;

	[System.Serializable]
	public class Pair
	{
		public BoosterButton button;
		public Booster id;
	}

	public BoosterPanel()
	{
	}

	private void onBoosterClick(Booster id)
	{
		// The unlimited booster bypasses the manager's click handling and only fires the used
		// signal.
		if (this.is_unlimited && this.unlimited_id == id)
		{
			BoosterManager.Instance.signalBoosterUsed.Invoke(id);
			return;
		}
		BoosterManager.Instance.onBoosterClick(id, true, true);
	}

	private void Start()
	{
		foreach (Pair current in this.boosters)
		{
			current.button.booster = current.id;
			NGUITools.AddMissingComponent<BoosterButtonAutoupdate>(current.button.gameObject);
			current.button.signalOnClick.AddListener(new UnityEngine.Events.UnityAction<Booster>(this.onBoosterClick));
		}
	}

	public void makeBoosterUnlimited(Booster id)
	{
		this.is_unlimited = true;
		this.unlimited_id = id;
		// getBoosterButton returns null for an id missing from the list, so the id must be
		// configured here.
		this.getBoosterButton(id).makeUnlimited();
	}

	public BoosterButton getBoosterButton(Booster id)
	{
		foreach (Pair current in this.boosters)
		{
			if (current.id == id)
			{
				return current.button;
			}
		}
		return null;
	}

	public void disableBoosters()
	{
		foreach (Pair current in this.boosters)
		{
			current.button.isEnabled = false;
		}
		this.boosterDisables++;
	}

	public void enableBoosters()
	{
		this.boosterDisables--;
		// Surplus enable calls clamp at zero, so a later disable still takes effect.
		if (this.boosterDisables < 0)
		{
			this.boosterDisables = 0;
		}
		if (this.boosterDisables == 0)
		{
			foreach (Pair current in this.boosters)
			{
				current.button.isEnabled = true;
			}
		}
	}
}
