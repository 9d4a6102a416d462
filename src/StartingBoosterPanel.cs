/*
 * Pre-level booster picker with three buttons. createStartingBoosterPanel binds each button to one
 * of the given boosters and loads the manager's active boosters, dropping any with zero quantity.
 * A click deselects an active booster, selects one that has stock, or requests a purchase when
 * there is none, firing the matching signal with the booster's int value. The checkboxes are then
 * redrawn from active_boosters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StartingBoosterPanel : MonoBehaviour
{
	[Header("StartingBoosterPanel config")]
	public List<BoosterButton> boosterButtons;

	/// <summary>
	/// Current selection, read by getSelectedBoosters.
	/// </summary>
	private List<Booster> active_boosters = new List<Booster>();
	/// <summary>
	/// Booster for each button position, in the same order as boosterButtons.
	/// </summary>
	private List<Booster> boosters = new List<Booster>();

	[NonSerialized]
	public SignalInt signalBoosterDeactivated = new SignalInt();

	[NonSerialized]
	public SignalInt signalBoosterActivated = new SignalInt();

	[NonSerialized]
	public SignalInt signalBuyBooster = new SignalInt();

	public StartingBoosterPanel()
	{
	}

	public BoosterButton getBoosterButton(Booster id)
	{
		foreach (BoosterButton current in this.boosterButtons)
		{
			if (current.booster == id)
			{
				return current;
			}
		}
		return null;
	}

	public void onBoosterClick(Booster booster)
	{
		int boosterId = (int)booster;
		// This is checked first, so a selected booster is always deselected even if its quantity
		// has since dropped to zero.
		if (this.active_boosters.Contains(booster))
		{
			this.active_boosters.Remove(booster);
			this.signalBoosterDeactivated.Invoke(boosterId);
		}
		else if (BoosterManager.Instance.getBoosterQuantity(booster) > 0)
		{
			this.active_boosters.Add(booster);
			this.signalBoosterActivated.Invoke(boosterId);
		}
		else
		{
			// The buy path leaves the selection unchanged, so the redraw keeps the checkbox off.
			this.signalBuyBooster.Invoke(boosterId);
		}
		this.updateBoosterSelection();
	}

	private void updateBoosterSelection()
	{
		// Assumes boosterButtons has at least as many entries as boosters.
		for (int i = 0; i < this.boosters.Count; i++)
		{
			Booster item = this.boosters[i];
			if (this.active_boosters.Contains(item))
			{
				this.boosterButtons[i].setCheckboxChecked(true);
			}
			else
			{
				this.boosterButtons[i].setCheckboxChecked(false);
			}
		}
	}

	public List<Booster> getSelectedBoosters()
	{
		// Returns the list itself, so changes made by the caller alter the selection.
		return this.active_boosters;
	}

	public void uncheckAll()
	{
		this.active_boosters.Clear();
		this.updateBoosterSelection();
	}

	public void createStartingBoosterPanel(List<Booster> boosters)
	{
		this.boosters = boosters;
		// The removals below act on the list returned here.
		this.active_boosters = BoosterManager.Instance.getActiveBoosters();
		for (int i = 0; i < boosters.Count; i++)
		{
			Booster booster = boosters[i];
			// Drops boosters that were active but are used up, so they start unchecked.
			if (this.active_boosters.Contains(booster) && BoosterManager.Instance.getBoosterQuantity(booster) == 0)
			{
				this.active_boosters.Remove(booster);
			}
		}
		// Each handler ignores the clicked booster and uses the captured list by position, so
		// exactly three boosters and buttons are expected.
		this.boosterButtons[0].signalOnClick.AddListener(delegate(Booster a)
		{
			this.onBoosterClick(boosters[0]);
		});
		this.boosterButtons[1].signalOnClick.AddListener(delegate(Booster a)
		{
			this.onBoosterClick(boosters[1]);
		});
		this.boosterButtons[2].signalOnClick.AddListener(delegate(Booster a)
		{
			this.onBoosterClick(boosters[2]);
		});
		this.boosterButtons[0].booster = boosters[0];
		this.boosterButtons[0].quantity = BoosterManager.Instance.getBoosterQuantity(boosters[0]);
		this.boosterButtons[1].booster = boosters[1];
		this.boosterButtons[1].quantity = BoosterManager.Instance.getBoosterQuantity(boosters[1]);
		this.boosterButtons[2].booster = boosters[2];
		this.boosterButtons[2].quantity = BoosterManager.Instance.getBoosterQuantity(boosters[2]);
		this.updateBoosterSelection();
	}
}
