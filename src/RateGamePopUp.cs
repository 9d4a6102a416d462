/// <summary>
/// Opens the "RateGamePopUp" message pop up, where closing calls on_close and the button calls
/// on_rate_click. It also keeps two persistent flags in KeyValue: the mark methods write 1 and the
/// is methods read with a default of 0, so each reads false until marked, and nothing here clears
/// them.
/// </summary>
public class RateGamePopUp
{
	const string STORAGE_RATE_SHOWN = "rate.shown";
	const string STORAGE_RATE_RATED = "rate.liked";

	public static void create (GameScene parent, CallbackVoid on_close, CallbackVoid on_rate_click, PopUp.Callback<MessagePopUp> callback = null)
	{
		MessagePopUp.Params p = new MessagePopUp.Params ();
		p.title = Translation._("Rate the game");
		p.buttonTitle = Translation._("Rate");
		p.onClose = on_close;
		p.onButtonClick = on_rate_click;

		MessagePopUp.createPopUp (parent, "RateGamePopUp", p, callback);
	}

	public static void markRated() {
		KeyValue.writeInt (STORAGE_RATE_RATED, 1);
	}

	public static void markShown() {
		KeyValue.writeInt (STORAGE_RATE_SHOWN, 1);
	}

	public static bool isRated() {
		return KeyValue.readInt (STORAGE_RATE_RATED, 0) > 0;
	}

	public static bool isShown() {
		return KeyValue.readInt (STORAGE_RATE_SHOWN, 0) > 0;
	}
}
