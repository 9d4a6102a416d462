/*
 * Checks push permission on non-fresh starts once the player's next level is above 3; otherwise
 * continues at once.
 */
#define LOG_OFF
using UnityEngine;

public class PushMiniRoute
{
    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        if(LevelManager.Instance.playerNextLevel > 3 && !args.freshStart)
        {
            PushPermissionRoute.checkPushPermissions(scene, callback);
            return;
        }

        callback();
    }
}
