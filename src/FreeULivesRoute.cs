/*
 * Offers free unlimited lives to players returning after a long absence and, on acceptance, queues
 * a gift action for the server. The route object holds the scene and callback while the popup is
 * open. Accepting grants the gift and ends the route. The mini-route skips the offer when offline
 * or when the timing checks fail.
 */
#define LOG_OFF
using UnityEngine;

public class FreeULivesRoute
{
    GameScene _scene;
    CallbackVoid _callback;
    FreeULivesRoute() {}

    /// <summary>
    /// Three days in milliseconds: 3 * 24 * 3600 * 1000 = 259,200,000. The cast makes the product a
    /// long.
    /// </summary>
    static long SINCE_LAST_LAUNCH = (long)3 * 24 * 3600 * 1000;
    /// <summary>
    /// Hours of unlimited lives granted; getLives turns 3 into 10,800,000 ms.
    /// </summary>
    static int GIVE_HOURS = 3;

    void onEnd()
    {
        // Clears the callback after calling it, so later calls do nothing.
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    void start()
    {
        FreeUlivesPopUp.create(_scene, GIVE_HOURS, getLives);
    }

    void getLives()
    {
        var gift = new BonusGift();
        gift.unlimitedLivesTime = GIVE_HOURS * 3600 * 1000;

        var action = new UnlimitedLivesGiftAction();
        // The timestamp is converted from client to server time before the action is queued.
        action.transactionTime = Api.Instance.clientTimeToServer(TimeUtilsMS.Now);
        action.gift = gift;

        ApiPendingActions.Instance.addAction(action);

        onEnd();
    }

    public static bool isTimeForULives()
    {
        // can't while have unlimited
        if(LifeManager.Instance.isUnlimitedLives())
        {
            return false;
        }

        Player player = Api.Instance.currentPlayer;
        // Both stored timestamps are server times and are converted to client time before
        // comparing with the client clock.
        long last_launch = Api.Instance.serverTimeToClient(player.previousLaunch);
        long since_last_start = TimeUtilsMS.Now - last_launch;
        long since_last_ulives = TimeUtilsMS.Now - Api.Instance.serverTimeToClient(player.unlimitedLifesStartTime);

        // Both the last launch and the last unlimited-lives start must be more than three days
        // ago.
        if(since_last_start > SINCE_LAST_LAUNCH && since_last_ulives > SINCE_LAST_LAUNCH)
        {
            return true;
        }

        return false;
    }

    public static void startULivesRoute(GameScene scene, CallbackVoid callback)
    {
        FreeULivesRoute route = new FreeULivesRoute()
        {
            _scene = scene,
            _callback = callback
        };
        route.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        if (!ApiOnline.isOnline)
        {
            callback();
            return;
        }

        if (!isTimeForULives())
        {
            callback();
            return;
        }

        startULivesRoute(scene, callback);
    }
}
