/*
 * Asks the player to rate the game once, from level 17 on, and opens the store if they agree. Both
 * popup actions end the route, and rating records the rating first.
 */
#define LOG_OFF
using UnityEngine;

public class RateMiniRoute
{
    GameScene _scene;
    CallbackVoid _callback;
    RateMiniRoute() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    void startRate()
    {
        // Marked rated before the store opens, so isTimeToShow stays false afterwards.
        RateGamePopUp.markRated();
        IsPackageInstalled.openStore(GameConfig.PackageId);
        onEnd();
    }

    void start()
    {
        RateGamePopUp.create(_scene, onEnd, startRate);
    }

    public static bool isTimeToShow()
    {
        int playerLevel = LevelManager.Instance.playerNextLevel;
        // Any level of 17 or above qualifies while the prompt was neither shown nor rated; there
        // is no upper bound.
        if (playerLevel >= 17
            && !RateGamePopUp.isShown() && !RateGamePopUp.isRated())
        {
            return true;
        }

        return false;
    }

    public static void startRateRoute(GameScene scene,
                               CallbackVoid callback)
    {
        RateMiniRoute route = new RateMiniRoute()
        {
            _scene = scene,
            _callback = callback
        };
        route.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // Skipped on fresh starts; marking shown before the popup makes this a one-time prompt.
        if (!args.freshStart && isTimeToShow())
        {
            RateGamePopUp.markShown();
            startRateRoute(scene, callback);
        }
        else
        {
            callback();
        }
    }
}
