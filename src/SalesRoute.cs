/*
 * Shows at most one sale offer per pass: the starter pack first, then the weekend sale, otherwise
 * it just continues.
 */
#define LOG_OFF
using UnityEngine;

public class SalesRoute
{
    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // A true result means the starter pack flow now owns the callback.
        if(StarterPackPopUp.showPopUpIfNeeded(scene, callback))
        {
            return;
        }

        if(WeekendSalePopUp.isTimeToShowPopUp())
        {
            WeekendSalePopUp.showPopUp(scene, callback);
            return;
        }

        callback();
    }
}
