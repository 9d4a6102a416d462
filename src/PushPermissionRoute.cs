/*
 * Requests push notification permission, either straight from the platform or after an explanatory
 * popup. Within a session the mini-route check runs the popup at most once. The popup's accept
 * path triggers the platform request, and both popup paths end the route.
 */
#define LOG_OFF
using UnityEngine;

public class PushPermissionRoute
{
    GameScene _scene;
    CallbackVoid _callback;
    PushPermissionRoute() {}

    /// <summary>
    /// Static, so it lasts for the process; set whenever permission is found or the interactive
    /// popup is used.
    /// </summary>
    static bool _asked_in_session = false;

    public static bool hasPermissions
    {
        get
        {
            return PushSupport.hasGivenPermissions();
        }
    }

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    void onAskPermission()
    {
        askNonInteractive(onEnd);
    }

    void start()
    {
        NotificationPopUp.create(_scene, onAskPermission, onEnd);
    }

    static void askInteractive(GameScene scene,
                               CallbackVoid callback)
    {
        PushPermissionRoute route = new PushPermissionRoute()
        {
            _scene = scene,
            _callback = callback
        };
        route.start();
    }

    /// <summary>
    /// Calls back right after starting the platform request, without waiting for the player's
    /// answer.
    /// </summary>
    public static void askNonInteractive(CallbackVoid callback)
    {
        if (hasPermissions)
        {
            callback();
            return;
        }

        PushSupport.askForPermissions();

        callback();
    }

    public static void onLaunch()
    {
        // With permission already given, askNonInteractive just calls back without asking again.
        if (hasPermissions || !needInteractivePermissions)
        {
            askNonInteractive(delegate { });
        }
    }

    public static void checkPushPermissions(GameScene scene,
                                            CallbackVoid callback)
    {
        if (_asked_in_session || hasPermissions)
        {
            _asked_in_session = true;
            callback();
            return;
        }

        if (needInteractivePermissions)
        {
            _asked_in_session = true;
            askInteractive(scene, callback);
            return;
        }

        // This path leaves _asked_in_session unset, so later runs ask again until permission is
        // granted; the caller continues without waiting.
        askNonInteractive(delegate()
        {
            Debug.Log("Non interactive ready");
        });

        callback();
    }

    public static bool needInteractivePermissions
    {
        get
        {
            return false;
        }
    }
}
