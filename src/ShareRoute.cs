/*
 * Posts a share through a caller-supplied function when the share checkbox is active, handling
 * login and share permission first. If the player is not logged in, it disables the checkbox and
 * runs the login route instead of sharing. If logged in, it checks permissions and asks through a
 * popup and then the platform when needed, then shares. Every path ends in onEnd, which calls the
 * callback once and drops its references.
 */
#define LOG_OFF
using UnityEngine;

public class ShareRoute
{
    /// <summary>
    /// The share function must call its callback with whether the share succeeded.
    /// </summary>
    public delegate void ShareFunction(CallbackSuccess callback);

    GameScene _scene;
    CallbackVoid _callback;
    ShareFunction _shareFn;
    ShareRoute() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
            _shareFn = null;
        }
    }

    void performShare()
    {
        _scene.loading.show();
        _shareFn((bool success) => {
            _scene.loading.hide();
            // A failed share turns the checkbox off; a successful one disables it only
            // temporarily, with the value 80.
            if (!success) {
                ShareManager.Instance.disableCheckbox();
            } else {
                ShareManager.Instance.disableCheckboxTemporary(80);
            }
            onEnd();
        });
    }

    void sharePermissionCanceled()
    {
        // Declining in the popup or in the platform dialog turns sharing off.
        ShareManager.Instance.disableCheckbox();
        onEnd();
    }

    void askPlatformSharePermissions()
    {
        _scene.loading.show();

        SocialAuthenticate.Instance.askSharePermission(delegate(bool has_permission) {
            _scene.loading.hide();
            if(has_permission)
            {
                performShare();
            }
            else
            {
                sharePermissionCanceled();
            }
        });
    }

    void askSharePermissions()
    {
        SharePermissionsPopUp.create(_scene, sharePermissionCanceled, askPlatformSharePermissions);
    }

    void checkPermissions()
    {
        _scene.loading.show();

        SocialAuthenticate.Instance.checkSharePermissions(delegate(bool has_permissions) {
            _scene.loading.hide();
            if(has_permissions)
            {
                performShare();
                return;
            }

            askSharePermissions();
        });

    }

    void loggedInShare()
    {
        checkPermissions();
    }

    void askToLogin()
    {
        // Disabled before login starts; a successful login reloads the first scene, so this share
        // is not performed.
        ShareManager.Instance.disableCheckbox();
        SocialLoginRoute.start(_scene, onEnd);
    }

    void start()
    {
        // With the checkbox off, the route ends without any prompt.
        if(!ShareManager.Instance.isActiveCheckBox())
        {
            onEnd();
            return;
        }

        if(ApiAuth.Instance.isSocialLoggedIn)
        {
            loggedInShare();
        }
        else
        {
            askToLogin();
        }
    }

    public static void startShare(GameScene scene,
                                  ShareFunction share_fn,
                                  CallbackVoid callback)
    {
        ShareRoute route = new ShareRoute()
        {
            _scene = scene,
            _callback = callback,
            _shareFn = share_fn
        };
        route.start();
    }
}
