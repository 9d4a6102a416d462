/*
 * Lets the player change their nickname. init wires the OK button and pre-fills the input with the
 * current dialog name. Clicking OK queues a nickname change with whatever text is in the input,
 * then closes the popup.
 */
using UnityEngine;
using System;

public class ChangePlayerNamePopUp : PopUp
{
    [HeaderAttribute("ChangePlayerNamePopUp config")]
    [NonSerialized]
    public SignalVoid signalOnOkClick = new SignalVoid();
    public CandyButton okButton;
    public UILabel searchPlaceholder;
    public UIInput searchInput;

    private void Start()
    {
        title = Translation._("Change Name");
    }

    private void onButtonClick()
    {
        ChangeNicknameAction action = new ChangeNicknameAction();
        action.nickname = searchInput.value;
        // The change is only queued as a pending API action; the popup closes without waiting for
        // it to complete.
        ApiPendingActions.Instance.addAction(action);

        hide();
    }

    private void init()
    {
        okButton.signalOnClick.AddListener(onButtonClick);
        searchPlaceholder.text = Translation._("Your Name");
        searchInput.value = Api.Instance.currentPlayer.dialogName;
    }

    public static void createPopUp(GameScene parent)
    {
        openPopUp<ChangePlayerNamePopUp>(parent, "ChangePlayerNamePopUp",
            delegate(ChangePlayerNamePopUp popup) {
                popup.init();
            }
        );
    }
}
