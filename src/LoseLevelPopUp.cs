/*
 * Builds the pop-up shown when a level is lost. It runs a countdown in the title, describes how
 * many aims remain, and picks one of several button layouts from the discount and from whether
 * extra moves are offered. Play, video and close clicks are one-shot: the first sets a flag that
 * blocks the others until restart re-arms them. Play and video only raise signals for the owner,
 * while close starts hiding the pop-up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;


public class LoseLevelPopUp : PopUp
{

	[Header("LoseLevelPopUp config")]
	public GGButton closePopUpButton;
	public CandyButton buttonPlayOnUnlimitedLives;
	public CandyButton buttonPlayOn;
	public CandyButton buttonPlayOnWithDiscount;
	public CandyButton buttonClose;
	public CandyButton buttonWatchVideo;
	public CandyLabel uLivesLabel;

	public Transform transformButtonPlayUnlimitedLives;
	public Transform transformButtonPlay;
	public Transform transformButtonPlayDiscount;
	public Transform transformButtonClose;

	public CandyLabel mainTitle;
	public CandyLabel mainDescription;
	public Transform specialOffer;

	public Transform lastLifeSticker;


	[NonSerialized]
	public SignalVoid signalOnUseMoves = new SignalVoid();
	[NonSerialized]
	public SignalVoid signalOnWatchVideo = new SignalVoid();

	/// <summary>
	/// Set by the first handled click and cleared only by restart.
	/// </summary>
	private bool signal_emited = false;

	private Params _params;

	public class Params
	{
		public LevelInfo level;
		public GameStatus game_status;
		public InnerProduct moves_product;
		public Discount discount;
		public bool noAdditionalMoves;
		public bool watchVideo;
	}

	private IEnumerator changeTime() {
		// Shows 15 down to 0, one second each, so the translated text replaces the count 16
		// seconds after init.
		for (int i = 0; i <= 15; i++) {
			mainTitle.text = (15 - i).ToString();
			yield return new WaitForSeconds(1.0f);
		}
		mainTitle.text = Translation._("So close!");
	}

	private void init(Params args)
	{
		_params = args;
		bool hasNoMoves = _params.noAdditionalMoves;

		StartCoroutine (changeTime ());
		if (_params.discount != null) {
			specialOffer.gameObject.SetActive (true);
		} else {
			specialOffer.gameObject.SetActive (false);
		}


		if (closePopUpButton != null) {
			closePopUpButton.signalOnClick.AddListener(onCloseClick);
		}

		var descriptionText = string.Empty;
		var aims_left = _params.game_status.getTotalAimLeft ();
		var total_left = aims_left.remaining;
		var aim_info = aims_left.aimInfo;
		// More than 10 remaining uses the general text; otherwise the count is filled in, for
		// example 3 remaining gives loseTextCount with count set to 3.
		if (total_left > 10) {
			descriptionText = Translation._(aim_info.loseTextSome);
		}
		else {
			string message = aim_info.loseTextCount;
			var message_args =new Dictionary<string, string>() {
				{ "count", total_left.ToString() },
			};
			descriptionText = Translation._(message, message_args);
		}
		mainDescription.text = descriptionText;

		// All optional parts start hidden and each branch below turns on its own buttons, so only
		// one play or close layout is visible.
		transformButtonClose.gameObject.SetActive (false);
		transformButtonPlayUnlimitedLives.gameObject.SetActive (false);
		lastLifeSticker.gameObject.SetActive (false);
		if (_params.discount != null && hasNoMoves == false) {
			// The last-life offer swaps in the unlimited-lives play button, labels it with one
			// hour and shows the sticker; any other discount shows the discounted button instead.
			if (_params.discount.type == AdditionalMovesDiscount.LastLifeDiscount) {
				
				transformButtonPlayUnlimitedLives.gameObject.SetActive (true);
				transformButtonPlay.gameObject.SetActive(false);
				transformButtonPlayDiscount.gameObject.SetActive(false);
				
				buttonPlayOn.setCoinsQuantity (_params.moves_product.coinsPrice);

				uLivesLabel.text = Translation._("{hours}h", new Dictionary<string, string>() {
					{ "hours", "1" },
				});
				lastLifeSticker.gameObject.SetActive (true);
			} else {
				transformButtonPlay.gameObject.SetActive(false);
				transformButtonPlayDiscount.gameObject.SetActive(true);
			}
		} else if (hasNoMoves == false) {
			transformButtonPlay.gameObject.SetActive(true);
			transformButtonPlayDiscount.gameObject.SetActive(false);
			buttonPlayOn.setCoinsQuantity (_params.moves_product.coinsPrice);
		} else {
			// No extra moves: only the close button remains.
			transformButtonPlay.gameObject.SetActive(false);
			transformButtonPlayDiscount.gameObject.SetActive(false);
			transformButtonClose.gameObject.SetActive(true);
		}


		// All three play buttons share one handler, so whichever layout is visible raises the same
		// signal.
		if (hasNoMoves == false) {
			buttonPlayOn.signalOnClick.AddListener(onPlayOnClick);
			buttonPlayOnWithDiscount.signalOnClick.AddListener(onPlayOnClick);
			buttonPlayOnUnlimitedLives.signalOnClick.AddListener(onPlayOnClick);
		} else {
			buttonClose.signalOnClick.AddListener(onCloseClick);
		}

		if (_params.watchVideo) {
			buttonWatchVideo.gameObject.SetActive(true);
			buttonWatchVideo.signalOnClick.AddListener(onWatchVideoClick);
		} else {
			buttonWatchVideo.gameObject.SetActive(false);
		}
	}

	private void onCloseClick()
	{
		if (signal_emited == false && hideStarted == false) {
			signal_emited = true;

			hideInitiated();
		}
	}

	private void onPlayOnClick()
	{
		if (signal_emited == false) {
			signal_emited = true;
			signalOnUseMoves.Invoke();
		} 
	}

	private void onWatchVideoClick()
	{
		if (signal_emited == false) {
			signal_emited = true;
			signalOnWatchVideo.Invoke();
		}
	}

	/// <summary>
	/// Re-arms the one-shot guard so the next play, video or close click is handled again.
	/// </summary>
	public void restart()
	{
		signal_emited = false;
	}

    
	public static void createPopUp(GameScene parent, Params args, Callback<LoseLevelPopUp> callback)
	{
		PopUp.openPopUp<LoseLevelPopUp> (parent, "LoseLevelPopUp", popup => {
			// init runs before the caller's callback, so listeners attach to an already configured
			// pop-up; callback must not be null.
			popup.init(args);
			callback.Invoke(popup);
		});

    }
	
}
