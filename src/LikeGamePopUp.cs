/*
 * Opens the rate-the-game message popup; on_close handles closing and the No answer, and
 * on_like_click handles the button. It also keeps two persistent flags in KeyValue: marking writes
 * 1, and the checks read with a default of 0, so a flag that was never written counts as false.
 */
using UnityEngine;

public class LikeGamePopUp : MonoBehaviour
{
    private const string STORAGE_LIKE_SHOWN = "like.shown";
    private const string STORAGE_LIKE_LIKED = "like.liked";

    public static void create(GameScene parent, CallbackVoid on_close, CallbackVoid on_like_click, PopUp.Callback<MessagePopUp> callback = null)
    {
        MessagePopUp.Params args = new MessagePopUp.Params();
        args.title = Translation._("Rate the game");
        args.onClose = on_close;
        args.onButtonClick = on_like_click;
        args.onNo = on_close;
        MessagePopUp.createPopUp(parent, "LikeGamePopUp", args, callback);
    }

    public static void markLiked()
    {
        KeyValue.writeInt(STORAGE_LIKE_LIKED, 1);
    }

    public static void markShown()
    {
        KeyValue.writeInt(STORAGE_LIKE_SHOWN, 1);
    }

    public static bool isLiked()
    {
         return KeyValue.readInt(STORAGE_LIKE_LIKED, 0) > 0;
    }

    public static bool isShown()
     {
        return KeyValue.readInt(STORAGE_LIKE_SHOWN, 0) > 0;
    }
}
