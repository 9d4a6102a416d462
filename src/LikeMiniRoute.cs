/*
 * Asks the player to like the game's social page once, within a level window, and opens the page
 * if they agree. The popup's dismiss and like actions both end the route. Liking also records the
 * like and opens the page.
 */
#define LOG_OFF
using UnityEngine;

public class LikeMiniRoute
{
    GameScene _scene;
    CallbackVoid _callback;
    LikeMiniRoute() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    void startLike()
    {
        // Marked liked before the page opens, so isTimeToShow stays false afterwards.
        LikeGamePopUp.markLiked();
        openGroup("YOUR_FACEBOOK_PAGE_ID");
        onEnd();
    }

    public static void openGroup(string group_id)
    {
        // Uses the app's URL scheme when it can be opened or the app is installed, otherwise the
        // web page.
        if (IsPackageInstalled.canUseUrlSchema("fb://") || IsPackageInstalled.isPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/" + group_id);
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/" + group_id + "/");
        }
    }

    public static void openGameGroup()
    {
        openGroup("YOUR_FACEBOOK_PAGE_ID");
    }

    void start()
    {
        LikeGamePopUp.create(_scene, onEnd, startLike);
    }

    public static bool isTimeToShow()
    {
        int playerLevel = LevelManager.Instance.playerNextLevel;
        // Levels 11 through 49 only: below 11 or at 50 and above, it returns false.
        if (playerLevel >= 11 && playerLevel < 50
            && !LikeGamePopUp.isShown() && !LikeGamePopUp.isLiked())
        {
            return true;
        }

        return false;
    }

    public static void startLikeRoute(GameScene scene,
                               CallbackVoid callback)
    {
        LikeMiniRoute route = new LikeMiniRoute()
        {
            _scene = scene,
            _callback = callback
        };
        route.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // Runs only on non-fresh starts; marking shown first makes the offer one-time even if it
        // is dismissed.
        if(!args.freshStart
            && isTimeToShow())
        {
            LikeGamePopUp.markShown();
            startLikeRoute(scene, callback);
        }
        else
        {
            callback();
        }
    }
}
