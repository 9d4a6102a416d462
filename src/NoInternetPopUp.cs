/// <summary>
/// Two variants of the "NoInternetPopUp" error message. In createWithRetry the button is labelled
/// "Retry" and calls on_retry, while closing calls on_close. In createWithCancel the button is
/// labelled "OK", and both the button and closing call on_close.
/// </summary>
public class NoInternetPopUp
{
	public static void createWithRetry(GameScene parent, CallbackVoid on_retry, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null) {
		MessagePopUp.Params params_popup = new MessagePopUp.Params ();
		params_popup.title = Translation._("Error");
		params_popup.buttonTitle = Translation._("Retry");
		params_popup.onClose = on_close;
		params_popup.onButtonClick = on_retry;

		MessagePopUp.createPopUp (parent, "NoInternetPopUp", params_popup, callback);
	}

	public static void createWithCancel(GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null) {
		MessagePopUp.Params params_popup = new MessagePopUp.Params ();
		params_popup.title = Translation._("Error");
		params_popup.buttonTitle = Translation._("OK");
		params_popup.onClose = on_close;
		params_popup.onButtonClick = on_close;

		MessagePopUp.createPopUp (parent, "NoInternetPopUp", params_popup, callback);
	}
}
