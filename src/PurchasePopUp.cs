/*
 * Shows the result of a purchase. init runs in createPopUp before the caller's callback: it fills
 * the title, product icon, amount text and status icon from a Params object, and wires the
 * continue button, which fires signalContinueClick and hides.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine.Events;

public class PurchasePopUp : PopUp
{
	public enum Status
	{
		Success,
		Fail
	}

	public class Params
	{
		public Status status;
		public PaymentConfirmationInfo info;
	}

	[NonSerialized] [Header("PurchasePopUp config")]
	public SignalVoid signalContinueClick = new SignalVoid ();

	public GGButton continueButton;

	public UI2DSprite purchaseIcon;
	public CandyLabel purchaseLabel;
	public UI2DSprite purchaseStatusIcon;
	public CandyLabel purchaseStatusLabel;

	public List<Sprite> purchaseIconSprites = new List<Sprite> ();
	public List<Sprite> purchaseStatusAllIcons = new List<Sprite> ();

	private void init (Params my_params)
	{
		switch (my_params.status) {
		case Status.Success:
			title = Translation._("Purchase success!");
			break;
			
		default:
			title = Translation._("Purchase failed!");
			break;
		}

		// The info icon enum value is used directly as an index into purchaseIconSprites, so the
		// list must follow the enum order.
		purchaseIcon.sprite2D = purchaseIconSprites [(int)my_params.info.icon];
		// Stays "+0" when the label for the current status is null; otherwise that label is
		// translated with added_count set to the quantity, e.g. a quantity of 5 gives added_count
		// "5".
		string success = "+0";
		if (my_params.status == Status.Success) {
			if (my_params.info.successLabel != null) {
				string message = my_params.info.successLabel;
				Dictionary<string, string> parameters = new Dictionary<string, string>();
        		parameters.Add("added_count", my_params.info.quantity.ToString());

				success = Translation._(message, parameters);
			}
		} else {
			if (my_params.info.failLabel != null) {
				string message = my_params.info.failLabel;
				Dictionary<string, string> parameters = new Dictionary<string, string>();
        		parameters.Add("added_count", my_params.info.quantity.ToString());

				success = Translation._(message, parameters);
			} 
		}
		purchaseLabel.text = success;

		string status_label = string.Empty;
		// Index 0 of purchaseStatusAllIcons is the success icon and index 1 the failure icon.
		int icon_index = 0;
		if (my_params.status == Status.Success) {
			status_label = Translation._("Purchase success!");
		} else {
			icon_index = 1;
			status_label = Translation._("Purchase failed!");
		}
		purchaseStatusLabel.text = status_label;
		purchaseStatusIcon.sprite2D = purchaseStatusAllIcons[icon_index];

		continueButton.signalOnClick.AddListener (onContinueButtonClick);
	}

	private void onContinueButtonClick ()
	{
		signalContinueClick.Invoke ();
		hide ();
	}

	public static void createPopUp (GameScene parent, Params my_params, PopUp.Callback<PurchasePopUp> callback)
	{
		PopUp.openPopUp<PurchasePopUp> (parent, "PurchasePopUp", delegate(PurchasePopUp popup) {
			popup.init (my_params);
			callback (popup);
		});
	}
}
