/// <summary>
/// Opens the "NeedStarPopUp" message pop up titled "Not enough stars!"; closing it and pressing its
/// button both call on_close.
/// </summary>
public class NeedStarPopUp
{
	public static void create (GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
	{
		MessagePopUp.Params params_popup = new MessagePopUp.Params ();
		params_popup.title = Translation._("Not enough stars!");
		params_popup.onClose = on_close;
		params_popup.onButtonClick = on_close;

		MessagePopUp.createPopUp (parent, "NeedStarPopUp", params_popup, callback);
	}
}
