/// <summary>
/// "Share" prompt where yes calls on_ask_permissions and no calls on_skip; closing sets no callback
/// and only hides.
/// </summary>
public class SharePermissionsPopUp
{
	public static void create (GameScene parent, CallbackVoid on_skip, CallbackVoid on_ask_permissions)
	{
		MessagePopUp.Params p = new MessagePopUp.Params ();
		p.title = Translation._("Share");
		p.onYes = on_ask_permissions;
		p.onNo = on_skip;

		MessagePopUp.createPopUp (parent, "SharePermissionsPopUp", p, delegate (MessagePopUp scene) {
		});
	}
}
