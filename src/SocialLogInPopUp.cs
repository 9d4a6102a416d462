/*
 * Log in pop up that reports the player's choice through signalLogIn or signalSkip, which callers
 * subscribe to once createPopUp hands them the pop up.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Events;

public class SocialLogInPopUp : PopUp
{
	// PopUp config
	[Header("SocialLogInPopUp config")]
	public CandyButton skipButton;
	public CandyButton logInButton;
	
	public SignalVoid signalLogIn = new SignalVoid ();
	public SignalVoid signalSkip = new SignalVoid ();

	private void Start ()
	{
        title = Translation._("Log In");
		// Closing the pop up is forwarded to signalSkip, so dismissing counts as skipping.
		ExtendUnityEvent.AddListener (signalOnClose,signalSkip);
		skipButton.signalOnClick.AddListener (onSkipClick);
		logInButton.signalOnClick.AddListener (onLoginClick);
	}
	
	public void onSkipClick ()
	{
		if (hideStarted) {
			return;
		}
		signalSkip.Invoke ();
		hide ();
	}
	
	public void onLoginClick ()
	{
		if (hideStarted) {
			return;
		}
		signalLogIn.Invoke ();
		hide ();
		
	}

	public static void createPopUp (GameScene parent, PopUp.Callback<SocialLogInPopUp> callback)
	{
		PopUp.openPopUp<SocialLogInPopUp> (parent, "SocialLogIn", callback);
	}
}
