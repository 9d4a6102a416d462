/*
 * Shows a lives pop up whose title and layout depend on the player's life state, and turns button
 * clicks into signals. createPopUp opens the "LivesPopUp" design, picks a mode with getCurrentMode
 * and applies it with setMode before handing the pop up to the caller, who then subscribes to the
 * signals. Start wires every ask, refill and reward button. Each handler ignores clicks once
 * hiding has started, reports the click and hides.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LivesPopUp: PopUp
{
	public enum Mode
	{
		Full,
		Unlimited,
		NotFullVideo,
		NotFullNoVideo
	}
	
	[Serializable]
	public class Layout : MultipleLayouts<Mode>
	{}
	
	// PopUp config
	[Header("LivesPopUp config")]
	public List<CandyButton> askFriendsButtons;
	public List<CandyButton> refillButtons;
	public List<CandyButton> rewardButtons;
	public Layout layoutModes;
	
	/// <summary>
	/// When set, a refill click calls this instead of firing signalRefillLivesClick.
	/// </summary>
	public CallbackVoid hookRefillLives = null;
	
	[NonSerialized] 
	public SignalVoid signalAskLivesClick = new SignalVoid ();
	[NonSerialized] 
	public SignalVoid signalRefillLivesClick = new SignalVoid ();
	[NonSerialized] 
	public SignalVoid signalShowRewardedClick = new SignalVoid ();
	
	public override void Awake ()
	{
		// Set before base.Awake so the base set-up already sees fade-in as not forced.
		popUpHolder.forceFadeIn = false;
		base.Awake ();
	}
	
	private void Start ()
	{
		foreach (CandyButton b in askFriendsButtons) {
			b.signalOnClick.AddListener (onAskFriendsClick);
		}
		foreach (CandyButton b in refillButtons) {
			b.setCoinsQuantity(LifeManager.Instance.refillLivesProduct.coinsPrice);
			b.signalOnClick.AddListener (onRefillClick);
		}
		foreach (CandyButton b in rewardButtons) {
			b.signalOnClick.AddListener (onRewardedClick);
		}
	}
	
	private void onAskFriendsClick ()
	{
		if (hideStarted) {
			return;
		}
		signalAskLivesClick.Invoke ();
		hide ();
	}
	
	private void onRefillClick ()
	{
		if (hideStarted) {
			return;
		}

		if (hookRefillLives != null) {
			hookRefillLives();
		} else {
			signalRefillLivesClick.Invoke ();
		}

		hide ();
	}
	
	private void onRewardedClick ()
	{
		if (hideStarted) {
			return;
		}
		signalShowRewardedClick.Invoke ();
		hide ();
	}
	
	private void setMode (Mode mode)
	{
		switch (mode) {
		case Mode.Full:
			title = Translation._("Get more lives");
			break;
		
		case Mode.Unlimited:
			title = Translation._("Lives");
			break;
		
		// NotFullVideo and NotFullNoVideo share the Full title and differ only through the layout.
		default:
			title = Translation._("Get more lives");
			break;
		}
		
		layoutModes.layout = mode;
	}
	
	/// <summary>
	/// Checks in priority order: unlimited lives beat a full bar, and only when lives are neither
	/// unlimited nor full does rewarded video availability choose between the two NotFull modes.
	/// </summary>
	private static Mode getCurrentMode ()
	{
		LifeManager lm = LifeManager.Instance;
		if (lm.isUnlimitedLives ()) {
			return Mode.Unlimited;
		}
		
		if (lm.isFullLife ()) {
			return Mode.Full;
		}
		
		if (RewardedAds.Instance.canShow ()) {
			return Mode.NotFullVideo;
		}
		
		return Mode.NotFullNoVideo;
	}
	
	public static void createPopUp (GameScene parent, PopUp.Callback<LivesPopUp> callback)
	{
		PopUp.openPopUp<LivesPopUp> (parent, "LivesPopUp", delegate(LivesPopUp popup) {
			popup.setMode (getCurrentMode ());
			callback (popup);
		});
	}

}
