/*
 * Shows cross-promotion popups and a promo button, based on which promo placements the API
 * reports. The "popup" placement gates the popup on three paths: direct calls, the zero-lives case
 * and the mini-route. The "bottom" placement shows or hides the button. When no matching promo
 * exists, each entry point calls its callback straight away.
 */
#define LOG_OFF
using UnityEngine;

public class CrossPromoRoute
{
    /// <summary>
    /// Static, so the mini-route shows the promo at most once per process, not once per scene.
    /// </summary>
    static bool promo_shown = false;

    static void showPromoPopUp(GameScene scene, CallbackVoid callback)
    {
        var games = Api.Instance.promoGames.getAllPromos();
        CrossPromoPopUp.createPopUp(scene, games, callback);
    }

    static bool isTimeToShowPopUpOnLifeClose()
    {
        PromoGame promo = Api.Instance.promoGames.getPromo("popup");
        if(promo != null)
        {
            // True only when a popup promo exists and the player has zero lives.
            return LifeManager.Instance.lifeQuantity == 0;
        }
        return false;
    }

    public static void showPromo(GameScene scene, CallbackVoid callback)
    {
        PromoGame promo = Api.Instance.promoGames.getPromo("popup");
        if(promo != null)
        {
            showPromoPopUp(scene, callback);
        }
        else
        {
            callback();
        }
    }

    public static void showPromoOnLifeClose(GameScene scene, CallbackVoid callback)
    {
        if(isTimeToShowPopUpOnLifeClose())
        {
            showPromo(scene, callback);
        }
        else
        {
            callback();
        }
    }

    public static void showPromoButton(GameScene scene, CrossPromoButton button)
    {
        PromoGame promo = Api.Instance.promoGames.getPromo("bottom");

        if(promo != null)
        {
            button.gameObject.SetActive(true);
            // Each click opens the full promo list with a no-op callback.
            button.button.signalOnClick.AddListener(() =>
            {
                showPromoPopUp(scene, () => {});
            });
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // Needs all three: not yet shown in this process, no levels left to play, and a fresh
        // start.
        if(!promo_shown
            && LevelManager.Instance.isNoMoreLevel()
            && args.freshStart)
        {
            // Set before showing, so a later pass in the same process skips the promo even while
            // this popup is open.
            promo_shown = true;
            showPromo(scene, callback);
        }
        else
        {
            callback();
        }
    }
}
