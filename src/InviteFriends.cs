/*
 * Drives three friend flows: a native invite, asking friends for lives, and sending lives to
 * friends. Each public entry creates a route object holding the scene, callback and mode. Invite
 * mode first shows a coin-reward offer, and every mode goes through social login before its
 * action. onEnd is the single exit that popup signals and platform results feed into, and its
 * guard lets the caller's callback run at most once.
 */
#define LOG_OFF
using System;
using UnityEngine;

public class InviteFriends
{
    enum Mode
    {
        Invite,
        SendLives,
        AskLives
    }

    GameScene _scene;
    CallbackVoid _callback;
    Mode _mode;

    InviteFriends() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
        }
    }

    static void openFriendsPicker()
    {
    }

    void showNativeInvite()
    {
        // The loading indicator stays up until the platform reports any invite result; the result
        // itself is not inspected.
        _scene.loading.show();
        Facebook.Unity.FB.Mobile.AppInvite(
            new System.Uri(GameConfig.InviteUrl),
            new System.Uri("https://cdn.example/res/Share/zoorescue.png"),
            (Facebook.Unity.IAppInviteResult result) =>
            {
                _scene.loading.hide();
                onEnd();
            });
    }

    void showInvitePopUp(FriendListPopUp.Mode mode)
    {
        FriendListPopUp.Params param = new FriendListPopUp.Params();
        param.mode = mode;

        // Closing the friend list and finishing an invite both end the route; the guard in onEnd
        // stops the second signal from calling back again.
        FriendListPopUp.createPopUp(_scene, param, delegate(FriendListPopUp popup)
        {
            popup.signalOnClose.AddListener(delegate {
                onEnd();
            });
            popup.signalOnInviteFinished.AddListener(delegate {
                onEnd();
            });
        });
    }

    void showPrizeForInvitePopUp()
    {
        // Offers 500 coins; one callback continues into the login and invite flow, the other ends
        // the route.
        InviteForCoinsPopUp.create(_scene, 500, startMainRoute, onEnd);
    }

    void performAction()
    {
        if (_mode == Mode.Invite)
        {
            showNativeInvite();
        }
        else if (_mode == Mode.AskLives)
        {
            showInvitePopUp(FriendListPopUp.Mode.AskLives);
        }
        else if (_mode == Mode.SendLives)
        {
            showInvitePopUp(FriendListPopUp.Mode.SendLives);
        }
        else
        {
            onEnd();
        }
    }

    /// <summary>
    /// Runs after the login route returns. Only invite mode proceeds; ask and send modes end here
    /// instead of opening the friend list.
    /// </summary>
    void performActionAfterLogIn()
    {
        if (_mode == Mode.Invite)
        {
            performAction();
        }
        else
        {
            onEnd();
        }
    }

    /// <summary>
    /// The login route reloads the first scene after a successful login without calling back, so
    /// performActionAfterLogIn runs only when login is skipped, fails or was already done.
    /// </summary>
    void startSocialLogIn()
    {
        SocialLoginRoute.start(_scene, performActionAfterLogIn);
    }

    void startMainRoute()
    {
        if (ApiAuth.Instance.isSocialLoggedIn)
        {
            performAction();
        }
        else
        {
            startSocialLogIn();
        }
    }

    void start()
    {
        // Only invite mode passes through the reward offer first.
        if (_mode == Mode.Invite)
        {
            showPrizeForInvitePopUp();
            return;
        }

        startMainRoute();
    }

    static void startRoute(Mode mode,
                           GameScene scene,
                           CallbackVoid callback)
    {
        InviteFriends route = new InviteFriends()
        {
            _scene = scene,
            _callback = callback,
            _mode = mode
        };
        route.start();
    }

    public static void showInviteFriends(GameScene scene,
                                         CallbackVoid callback)
    {
        startRoute(Mode.Invite, scene, callback);
    }

    public static void showAskLives(GameScene scene,
                                    CallbackVoid callback)
    {
        startRoute(Mode.AskLives, scene, callback);
    }

    public static void showSendLivesForFriends(GameScene scene,
                                               CallbackVoid callback)
    {
        startRoute(Mode.SendLives, scene, callback);
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // Offered only on a fresh start when the requests manager says it is due; it is marked
        // shown before the popup opens.
        if(args.freshStart
            && RequestsManager.Instance.isTimeToSendLives())
        {
            RequestsManager.Instance.sendLivesShown();
            showSendLivesForFriends(scene, callback);
            return;
        }

        callback();
    }
}
