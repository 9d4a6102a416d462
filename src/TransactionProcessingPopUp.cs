/// <summary>
/// Opens the "TransactionProcessingPopUp" message pop up; closing it and pressing its button both
/// call on_close.
/// </summary>
public class TransactionProcessingPopUp
{
	public static void create (GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
	{
		MessagePopUp.Params p = new MessagePopUp.Params ();
		p.title = Translation._("Purchase success!");
		p.onClose = on_close;
		p.onButtonClick = on_close;

		MessagePopUp.createPopUp (parent, "TransactionProcessingPopUp", p, callback);
	}
}
