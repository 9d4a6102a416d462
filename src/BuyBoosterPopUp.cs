/*
 * Shows the purchase options for one booster as rows and passes on the product the player picks.
 * createPopUp loads the popup scene and calls init from the load callback, which runs inside
 * PopUp.Awake, so the booster id is set before Start reads it. Start fills one row per price
 * entry; a row click fires signalBoosterClick once and closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuyBoosterPopUp : PopUp {
    [HeaderAttribute("BuyBoosterPopUp config")]
    [NonSerialized]
    public SignaInnerProduct signalBoosterClick = new SignaInnerProduct();
    public CandyLabel boosterDecription;
    public List<BoosterPopUpOneRow> rows = new List<BoosterPopUpOneRow>();

    private Booster _booster_id;

    private void init(Booster booster_id)
    {
        _booster_id = booster_id;
    }

    private void Start ()
    {
        BoosterInfo info = ProductId.getBoosterInfo(_booster_id);
        title = info.title;

        List<BoosterPurchase> purchases = BoosterManager.Instance.getBoosterPrice(_booster_id);
        // The description comes from the first price entry, so the price list must not be empty;
        // rows needs at least as many entries as there are purchases.
        boosterDecription.text = purchases[0].boosterInfo.description;
        for (int i = 0; i < purchases.Count; i++) {
            BoosterPurchase item = purchases [i];
            BoosterPopUpOneRow row = rows[i];
            row.createRow(item);
            row.signalBoosterClick.AddListener(onButtonClick);
        }
    }

    private void onButtonClick(InnerProduct product)
    {
        if (hideStarted)
            return;

        signalBoosterClick.Invoke(product);
        hide();
    }

    public static void createPopUp(GameScene parent, Booster booster_id, Callback<BuyBoosterPopUp> callback)
    {
        openPopUp<BuyBoosterPopUp>(parent, "BuyBoosterPopUp",
            delegate(BuyBoosterPopUp popup) {
                popup.init(booster_id);
                callback(popup);
            });
    }
}
