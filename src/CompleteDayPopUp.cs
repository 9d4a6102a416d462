/*
 * Shows the reward for a finished day: coins and two boosters, with the title and three items
 * popping in one after another. create opens the prefab and runs init, which starts the tweens and
 * fills the labels from the action's gift. Pressing continue queues the finish-day action in
 * ApiPendingActions and starts hiding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompleteDayPopUp : PopUp
{
    #region Constrols

    [Header("Components")]
    public CandyButton continueButton;

    public UTweenable titleItem;
    public UTweenable item1;
    public UTweenable item2;
    public UTweenable item3;

    public CandyLabel dayTitle;
    public CandyLabel coinsQuantity;

    public UI2DSprite booster1;
    public CandyLabel booster1_quantity;
    public UI2DSprite booster2;
    public CandyLabel booster2_quantity;

    [SerializeField]
    private UTweenManager tween;

    private Params args;
    /// <summary>
    /// Indexed by the Booster enum value cast to int, so it needs one sprite per value, in enum
    /// order.
    /// </summary>
    public List< Sprite > possibleBoosterSprites = new List<Sprite>();

    #endregion

    [NonSerialized]
    public SignalVoid signalContinueClick = new SignalVoid();

    public class Params
    {
        public FinishDayAction action;
    }

    #region Init
    private void init(Params my_params)
    {
        args = my_params;

        item1.setScale(Vector2.zero);
        item2.setScale(Vector2.zero);
        item3.setScale(Vector2.zero);
        titleItem.setScale(Vector2.zero);

        // All four items start at scale zero and grow with EaseOutBack after staggered delays of
        // 0.1, 1.4, 2.1 and 2.8 seconds.
        tween.runAction(titleItem, UTweenAction.DelayTime(0.1f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(1.4f, 1))), 0);
        tween.runAction(item1, UTweenAction.DelayTime(1.4f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1))), 0);
        tween.runAction(item2, UTweenAction.DelayTime(2.1f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1))), 0);
        tween.runAction(item3, UTweenAction.DelayTime(2.8f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1))), 0);

        // The gift must hold at least two boosters. Which two are shown follows the order in which
        // the dictionary enumerates its keys, and any beyond the second are not displayed.
        List<Booster> boosters = new List<Booster>(my_params.action.gift.boosters.Keys);

        Booster booster1_id = boosters[ 0 ];
        booster1.sprite2D = possibleBoosterSprites[ (int)booster1_id ];
        booster1_quantity.text = "x" + my_params.action.gift.boosters[ booster1_id ];

        Booster booster2_id = boosters[ 1 ];
        booster2.sprite2D = possibleBoosterSprites[ (int)booster2_id ];
        booster2_quantity.text = "x" + my_params.action.gift.boosters[ booster2_id ];

        coinsQuantity.text = my_params.action.gift.coins.ToString();

        continueButton.signalOnClick.AddListener(onContinueButtonClick);
    }
    #endregion

    #region Controls

    private void onContinueButtonClick()
    {
        // The reward action is queued only when continue is pressed, before hiding starts.
        ApiPendingActions.Instance.addAction(args.action);
        hideInitiated();
    }

    #endregion

    #region API

    static public void create(GameScene parent, Params my_params, Callback<CompleteDayPopUp> callback = null)
    {
        openPopUp<CompleteDayPopUp>(parent, "CompleteDayPopUp", delegate (CompleteDayPopUp popup)
        {
           popup.init(my_params);
           if (callback != null)
               callback(popup);
        });
    }

    #endregion
}
