/*
 * Shows a coin amount under an empty title and closes when the claim button is pressed; init gets
 * the amount through Params from createPopUp.
 */
using UnityEngine;
using System;

public class ChestCoinsPopUp : PopUp
{
    [HeaderAttribute("ChestCoinsPopUp config")]
    [NonSerialized]
    public SignalVoid signalClaimClick = new SignalVoid();
    public CandyButton claimButton;
    public CandyLabel coinsLabel;

    public class Params {
        public int coins_quantity       = 1000;
    }

    private void init(Params my_params)
    {
        title = string.Empty;
        coinsLabel.text = my_params.coins_quantity.ToString();
        claimButton.signalOnClick.AddListener(onClaimButtonClick);
    }

    private void onClaimButtonClick()
    {
        // Closing through hideInitiated fires signalOnClose before hiding, so close listeners run
        // on a claim.
        hideInitiated();
    }

    public static void createPopUp(GameScene parent, Params my_params, Callback<ChestCoinsPopUp> callback)
    {
        openPopUp<ChestCoinsPopUp>(parent, "ChestCoinsPopUp",
            delegate(ChestCoinsPopUp popup) {
                popup.init(my_params);
                callback(popup);
            });
    }
}
