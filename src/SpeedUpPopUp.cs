/*
 * Offers to finish a timed task early for coins. init runs in createPopUp before the caller's
 * callback: it stores the params, shows the task title, hero sprite and coin cost, and starts a
 * countdown to the task's finish time. When the countdown ends, the pop up lets TaskManager
 * continue the task and hides. A speed-up click asks TaskManager to speed up the task and hides
 * only if that reports success.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine.Events;

public class SpeedUpPopUp : PopUp
{

	public class Params
	{
		public TimerInfo timerInfo;
	}
	[NonSerialized] [Header("PurchasePopUp config")]
	public SignalVoid signalSpeedUpClick = new SignalVoid ();

	public List<Sprite> taskAllHeroes = new List<Sprite> ();
	public CandyButton speedUpButton;
	
	public UI2DSprite taskHeroSprite;
	public CandyLabel taskLabel;
	public TextTimer timerLabel;

	/// <summary>
	/// Kept so the timer and button handlers can reach the task after init.
	/// </summary>
	private Params args;

	private void init (Params my_params)
	{
		this.args = my_params;
		title = Translation._("Speed Up");

		taskLabel.text = Translation._(my_params.timerInfo.task.title);

		timerLabel.signalTimeIsUp.AddListener (onTimeIsUp);
		timerLabel.setTimeEnd (my_params.timerInfo.finishedAtTime);

		taskHeroSprite.sprite2D = MapConfig.Instance.tasks.getValue (my_params.timerInfo.task.timerHeroIcon);

		speedUpButton.setCoinsQuantity(my_params.timerInfo.coinsToFinish);
		speedUpButton.signalOnClick.AddListener (onSpeedButtonClick);
	}

	private void onTimeIsUp() {
		if (hideStarted) {
			return;
		}
		TaskManager.Instance.continueTaskAnimation(this.args.timerInfo.task, delegate(bool success)
		{
			Debug.Log("Task auto competition result" + success);
		});
		hide ();
	}

	private void onSpeedButtonClick ()
	{
		TaskManager.Instance.speedUpTask (this.args.timerInfo.task, this.args.timerInfo, delegate(bool success)
		{
			if (success) {
				hide ();
			}
		});
	}

	public static void createPopUp (GameScene parent, Params my_params, PopUp.Callback<SpeedUpPopUp> callback)
	{
		PopUp.openPopUp<SpeedUpPopUp> (parent, "SpeedUpPopUp", delegate(SpeedUpPopUp popup) {
			popup.init (my_params);
			callback (popup);
		});
	}
}
