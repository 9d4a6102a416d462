/*
 * Runs social login and logout, with a popup offering login or skip. A successful login or logout
 * reauthenticates with the new data and reloads the first scene instead of calling back. Skipping,
 * an existing login or a failed login calls the route's callback.
 */
#define LOG_OFF
using Facebook.Unity;

public class SocialLoginRoute
{
    GameScene _scene;
    CallbackVoid _callback;
    SocialLoginRoute() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    void loginSkip()
    {
        onEnd();
    }

    void loginStart()
    {
        _scene.loading.show();

        SocialAuthenticate.Instance.logIn(delegate(SocialAuthData data)  {
            _scene.loading.hide();

            // A null result ends the route normally without changing the login state.
            if(data != null)
            {
                // Marked logged in before reauthenticating with the social data.
                ApiAuth.Instance.makeSocialLoggenIn();
                ApiAuth.Instance.reAuthenticateUsingData(data, delegate {
                    LoadGame.openFirstScene();
                });
            }
            else
            {
                onEnd();
            }
        });
    }

    void showSocialLogIn()
    {
        SocialLogInPopUp.createPopUp(_scene, delegate(SocialLogInPopUp popup) {
            popup.signalSkip.AddListener(loginSkip);
            popup.signalLogIn.AddListener(loginStart);
        });
    }

    void start()
    {
        if(ApiAuth.Instance.isSocialLoggedIn)
        {
            onEnd();
        }
        else
        {
            showSocialLogIn();
        }
    }

    public static void start(GameScene scene,
                           CallbackVoid callback
                           )
    {
        var route = new SocialLoginRoute() {
            _scene = scene,
            _callback = callback
        };
        route.start();
    }

    /// <summary>
    /// Only a failed logout reaches the callback, with false; success reloads the first scene.
    /// </summary>
    public static void logOut(GameScene scene, CallbackSuccess callback)
    {
        scene.loading.show();

        SocialAuthenticate.Instance.logOut(delegate(bool success) {
            scene.loading.hide();
            if(success)
            {
                ApiAuth.Instance.makeSocialLoggedOut();
                // Reauthenticates with null data after marking the player logged out.
                ApiAuth.Instance.reAuthenticateUsingData(null, delegate {
                    LoadGame.openFirstScene();
                });
            }
            else
            {
                callback(false);
            }
        });
    }
}
