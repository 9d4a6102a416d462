/*
 * Opens a message popup that invites friends for coins; callback runs on the button and on_close
 * on close. The coin price is appended to the text, so 50 yields "... +50".
 */
using UnityEngine;

public class InviteForCoinsPopUp
{
    public static void create(GameScene parent, int invite_friend_coins_price, CallbackVoid callback, CallbackVoid on_close)
    {
        MessagePopUp.Params args = new MessagePopUp.Params();
        args.title = Translation._("Invite friends");
        args.onClose = on_close;
        args.onButtonClick = callback;
        args.message = Translation._("Invite friends to travel and play together. You will get coins for free for each friend") + " +" + invite_friend_coins_price.ToString();
        MessagePopUp.createPopUp(parent, "InviteForCoinsPopUp", args, delegate(MessagePopUp scene) {});
    }
}
