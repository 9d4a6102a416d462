/*
 * Opens a MessagePopUp from the InWorkPopUp prefab, titled "In process", whose close and button
 * both call on_close.
 */
using UnityEngine;

public class InWorkPopUp
{
    #region API
    public static void create(GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
    {
        MessagePopUp.Params args = new MessagePopUp.Params();
        args.title = Translation._("In process");

        args.onClose = on_close;
        args.onButtonClick = on_close;

        MessagePopUp.createPopUp(parent, "InWorkPopUp", args, callback);
    }
    #endregion
}
