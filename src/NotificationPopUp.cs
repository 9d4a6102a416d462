/// <summary>
/// Yes/no "Notifications" prompt where yes calls on_yes, and both no and closing the pop up call
/// on_no.
/// </summary>
public class NotificationPopUp
{
	public static void create (GameScene parent, CallbackVoid on_yes, CallbackVoid on_no)
	{
		MessagePopUp.Params params_popup = new MessagePopUp.Params ();
		params_popup.title = Translation._("Notifications");
		params_popup.onClose = on_no;
		params_popup.onYes = on_yes;
		params_popup.onNo = on_no;

		MessagePopUp.createPopUp (parent, "NotificationPopUp", params_popup);
	}
}
