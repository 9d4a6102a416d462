/*
 * Plays an intro by fading in each part in list order, then closes itself after the last one. init
 * makes every part transparent, schedules its fade-in, and arms a timer that calls closeSelf.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStoryPopUp : PopUp
{
    #region Components
    [Header("Components")]
    public List<UTweenable> introParts;

    [SerializeField]
    private UTweenManager tween;

    #endregion Components

    #region Init
    private void init()
    {
        float from = 0.1f;
        float appear_time = 0.3f;
        float wait_time = 1.2f;

        for(int i = 0; i < introParts.Count; i++)
        {
            UTweenable part = introParts[i];
            part.setAlphaWidget(0);

            tween.runAction(part, UTweenAction.DelayTime(from).then(UTweenAction.FadeToWidget(appear_time, 1)), 0);

            // Each part starts 1.5 seconds after the previous one. Example with three parts: fades
            // begin at 0.1, 1.6 and 3.1, from ends at 4.6, and the close fires at 4.6 + 2.4 = 7.0
            // seconds.
            from += (wait_time + appear_time);
        }

        EachSecond.waitSeconds( from + wait_time * 2, closeSelf);
    }

    private void closeSelf()
    {
        if(!hideStarted)
        {
            hideInitiated();
        }
    }
    #endregion Init

    #region API

    public static void create(GameScene parent, Callback<GameStoryPopUp> callback = null)
    {
        openPopUp<GameStoryPopUp>(parent, "GameStoryPopUp",
        delegate (GameStoryPopUp popup)
        {
            popup.init();
            if (callback != null)
                callback(popup);
        });
    }

    #endregion API
}
