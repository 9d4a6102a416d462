/*
 * Lists the coin packages from the payments manager, one package per prepared row, and rows must
 * have at least as many entries as the list. A row click fires signalCoinsClick with that package
 * and closes the popup. createPopUp passes the caller's callback straight through because no init
 * step is needed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CoinsPopUp : PopUp {
    [HeaderAttribute("CoinsPopUp config")]
    [NonSerialized]
    public SignalCoinsPuchase signalCoinsClick = new SignalCoinsPuchase();
    public List<CoinsPopUpOneRow> rows = new List<CoinsPopUpOneRow>();

    private void Start()
    {
        title = Translation._("Buy Coins");

        List<CoinsPurchase> purchases = PaymentsManager.Instance.getCoinsList();
        for (int i = 0; i < purchases.Count; i++) {
            CoinsPurchase item = purchases [i];
            CoinsPopUpOneRow row = rows [i];
            row.createRow(item);
            row.signalCoinsClick.AddListener(onButtonClick);
        }
    }

    private void onButtonClick(CoinsPurchase coins_info)
    {
        signalCoinsClick.Invoke(coins_info);
        hide();
    }

    public static void createPopUp(GameScene parent, Callback<CoinsPopUp> callback)
    {
        openPopUp<CoinsPopUp>(parent, "CoinsPopUp", callback);
    }
}
