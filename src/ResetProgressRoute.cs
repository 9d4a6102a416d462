/*
 * Resets the player's progress on the server after a confirmation popup, then restarts the game.
 * When offline, it shows a no-internet popup whose cancel ends the route.
 */
#define LOG_OFF
using UnityEngine;

public class ResetProgressRoute
{
    GameScene _scene;
    CallbackVoid _callback;
    ResetProgressRoute() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    void performProgressReset()
    {
        _scene.loading.show();
        Api.Instance.resetProgress(delegate(bool success) {
            _scene.loading.hide();
            // On success the game reauthenticates and reloads the first scene without calling
            // back; only a failure ends the route normally.
            if(success)
            {
                ApiAuth.Instance.reAuthenticateWithSameData(delegate {
                    LoadGame.openFirstScene();
                });
            }
            else
            {
                onEnd();
            }
        });
    }

    void showNoInternet()
    {
        NoInternetPopUp.createWithCancel(_scene, onEnd);
    }

    void showAreYouSure()
    {
        ResetProgressConfirmationPopUp.create(_scene, performProgressReset, onEnd);
    }

    void start()
    {
        // Checked before confirmation, so offline players never see the confirmation popup.
        if(!ApiOnline.isOnline)
        {
            showNoInternet();
            return;
        }

        showAreYouSure();
    }

    public static void startResetProgressRoute(GameScene scene,
                                        CallbackVoid callback)
    {
        ResetProgressRoute route = new ResetProgressRoute()
        {
            _scene = scene,
            _callback = callback
        };
        route.start();
    }
}
