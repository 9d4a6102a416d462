/*
 * Generic message pop up configured through a Params object: createPopUp opens the given design,
 * runs Init with the params and then calls the optional caller callback. Init copies only non-null
 * texts onto whichever labels and buttons the design has, so the design's own text stays
 * otherwise. Start subscribes to close and to whichever of the continue, yes and no buttons exist.
 * Unless hiding has started, each handler runs its matching callback from the stored params when
 * one is set, then hides.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Events;

/*
 * Uses:
 * - static function createPopUp () to open this pop up 
 * - object of MessagePopUp.Params class to bring configuration for pop up
 * - MessagePopUp can work in two different variants: 
 * 	1. with continueButton
 *  2. with yes and no buttons
 * For any variant unused buttons should be nulled!
 * */
public class MessagePopUp : PopUp
{
	/// <summary>
	/// Every field is optional: a null text keeps the design's text, and a null callback means the
	/// click only hides.
	/// </summary>
	public class Params
	{
		public string title;
		public string message;
		public string secondaryMessage;
		public string buttonTitle;
		
		public CallbackVoid onClose;
		public CallbackVoid onButtonClick;
		public CallbackVoid onYes;
		public CallbackVoid onNo;
	}
	
	// PopUp config
	[Header("MessagePopUp config (Optional)")]
	public CandyButton continueButton;
	
	public CandyButton yesButton;
	public CandyButton noButton;
	
	public UILabel label;
	public UILabel secondaryLabel;
	public ChildPrefab childPrefab;
	
	// Fields
	private Params _params;
	
	private void Start ()
	{
		signalOnClose.AddListener (onClose);

		if (continueButton != null)
		{
			continueButton.signalOnClick.AddListener (onButtonClick);
		}

		if (yesButton != null)
		{
			yesButton.signalOnClick.AddListener (onYesClick);
		}

		if (noButton != null)
		{
			noButton.signalOnClick.AddListener (onNoClick);
		}
	}
	
	private void Init (Params config)
	{
		_params = config;
		if (_params.title != null) {
			title = _params.title;
		}
        if (_params.message != null && label != null) {
			// A CandyLabel on the same object takes the text in place of the UILabel; the
			// secondary label below works the same way.
			CandyLabel cl = label.GetComponent<CandyLabel>();
			if (cl != null) {
				cl.text = _params.message;
			} else {
        		label.text = _params.message;
			}
        }
		if (_params.secondaryMessage != null && secondaryLabel != null) {
			CandyLabel cl = secondaryLabel.GetComponent<CandyLabel>();
			if (cl != null) {
				cl.text = _params.secondaryMessage;
			} else {
        		secondaryLabel.text = _params.secondaryMessage;
			}
        }
		if (_params.buttonTitle != null && continueButton != null) {
			continueButton.buttonText = _params.buttonTitle;
		}
	}
	
	public void onClose ()
	{
		if (!hideStarted) {
			if (_params.onClose != null) {
				_params.onClose ();
			}
			hide ();
		}
	}
	
	public void onButtonClick ()
	{
		if (!hideStarted) {
			if (_params.onButtonClick != null) {
				_params.onButtonClick ();
			}
			hide ();
		}
	}
	
	public void onYesClick ()
	{
		if (!hideStarted) {
			if (_params.onYes != null) {
				_params.onYes ();
			}
			hide ();
		}
	}
	
	public void onNoClick ()
	{
		if (!hideStarted) {
			if (_params.onNo != null) {
				_params.onNo ();
			}
			hide ();
		}
	}
	
	/// <summary>
	/// design names the pop up prefab to open, so one class serves every message-style pop up.
	/// </summary>
	public static void createPopUp (GameScene parent, string design, Params popup_params, PopUp.Callback<MessagePopUp> callback = null)
	{
		PopUp.openPopUp<MessagePopUp> (parent, design, delegate (MessagePopUp popup) {
			popup.Init(popup_params);
			if (callback != null) {
				callback (popup);
			}
		});
	}
}
