public class RateGamePopUp
{
	const string STORAGE_LIKE_SHOWN = "rate.shown";
	const string STORAGE_LIKE_LIKED = "rate.liked";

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
		KeyValue.writeInt (STORAGE_LIKE_LIKED, 1);
	}

	public static void markShown() {
		KeyValue.writeInt (STORAGE_LIKE_SHOWN, 1);
	}

	public static bool isRated() {
		return KeyValue.readInt (STORAGE_LIKE_LIKED, 0) > 0;
	}

	public static bool isShown() {
		return KeyValue.readInt (STORAGE_LIKE_SHOWN, 0) > 0;
	}
}
