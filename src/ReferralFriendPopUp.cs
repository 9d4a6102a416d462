/// <summary>
/// Shows an opponent's name, with their photo loaded through a WebSprite made from the pop up's
/// childPrefab. Closing or pressing the button starts ShareRoute, passing it share, which shares an
/// "x500 coins" prize text, and callback.
/// </summary>
public class ReferralFriendPopUp
{
	static void share(CallbackSuccess callback) {
		string for_rewards = "x" + 500 + " " + Translation._("coins");
		ShareManager.Instance.shareWinPrize(for_rewards, callback);
	}

	public static void create (GameScene parent, PlayerShort opponent, CallbackVoid callback)
	{
		CallbackVoid on_close = delegate {
			ShareRoute.startShare(parent, share, callback);
		};

		MessagePopUp.Params p = new MessagePopUp.Params ();
		p.title = Translation._("Free coins");
		p.message = opponent.name;
		p.onClose = on_close;
		p.onButtonClick = on_close;

		MessagePopUp.createPopUp (parent, "ReferralFriendPopUp", p, delegate (MessagePopUp popup) {
			WebSprite webSprite = popup.childPrefab.create<WebSprite>();
			webSprite.spriteUrl = opponent.photo;
		});
	}
}
