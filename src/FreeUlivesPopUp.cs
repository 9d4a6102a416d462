/// <summary>
/// Opens a message popup that announces free unlimited lives for a number of hours, and on_close
/// handles both closing and the button. More than one hour gets the plural message and secondary
/// text, so 3 gives "3 hours". One hour or fewer gets the fixed one-hour message with the singular
/// unit.
/// </summary>
public class FreeUlivesPopUp
{
    public static void create(GameScene parent, int hours, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
    {
        MessagePopUp.Params args = new MessagePopUp.Params();
        args.title = Translation._("Bonus");
        args.onClose = on_close;
        args.onButtonClick = on_close;
        args.message = string.Empty;
        args.secondaryMessage = string.Empty;

        if (hours > 1) {
            args.secondaryMessage = hours.ToString() + " " + Translation._("hours");
            args.message = Translation._("Congratulations! You get free unlimited lives for {hours_count} hours", new System.Collections.Generic.Dictionary<string, string> {
                {"hours_count", hours.ToString()}
            });
        }
        else {
            args.secondaryMessage = hours.ToString() + " " + Translation._("hour");
            args.message = Translation._("Congratulations! You get free unlimited lives for 1 hour");
        }

        MessagePopUp.createPopUp(parent, "FreeUlivesPopUp", args, callback);
    }
}
