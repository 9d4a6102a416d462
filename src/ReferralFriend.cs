/*
 * Shows a reward popup for each friend who joined through the player's referral tokens and claims
 * the reward on the server. Tokens are queued and handled one at a time. A token whose friend is
 * unknown is skipped, and each claim, successful or not, moves on to the next. When the queue
 * empties, the callback runs.
 */
#define LOG_OFF
using System.Collections.Generic;
using UnityEngine;

public class ReferralFriend
{
    GameScene _scene;
    CallbackVoid _callback;
    Queue<string> _tokens;
    string _current_token;

    public ReferralFriend() {}

    void onEnd()
    {
        if (_callback != null)
        {
            _callback();
            _callback = null;
            _scene = null;
            _tokens = null;
        }
    }

    void claimPrize()
    {
        _scene.loading.show();
        // The claim result is ignored; the next token is processed either way.
        ApiFriends.Instance.useReferralToken(_current_token, delegate(bool success) {
            _scene.loading.hide();
            processNextToken();
        });
    }

    void processNextToken()
    {
        _current_token = null;
        if (_tokens.Count == 0)
        {
            onEnd();
            return;
        }

        string token = _tokens.Dequeue();
        _current_token = token;
        // The token serves as the friend id for the lookup.
        PlayerShort player = FriendsManager.Instance.getFriendById(token);

        if(player == null)
        {
            processNextToken();
            return;
        }

        ReferralFriendPopUp.create(_scene, player, claimPrize);
    }

    void start()
    {
        processNextToken();
    }

    public static void showReferralPopUps(GameScene scene, List<string> tokens, CallbackVoid callback)
    {
        var obj = new ReferralFriend();
        obj._callback = callback;
        obj._scene = scene;
        // At most the first two tokens are shown: with five tokens, only tokens 0 and 1 are
        // queued.
        int ref_count = 2;
        if(tokens.Count > ref_count)
        {
            // GetRange returns a new list, so the player's referral list is not shortened.
            tokens = tokens.GetRange(0, ref_count);
        }
        obj._tokens = new Queue<string>( tokens );

        obj.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        Player player = Api.Instance.currentPlayer;
        if(player.referral == null || player.referral.Count == 0)
        {
            callback();
            return;
        }

        // Requires a non-empty referral list and a next level of at least 7.
        if (LevelManager.Instance.playerNextLevel < 7)
        {
            callback();
            return;
        }

        showReferralPopUps(scene, player.referral, callback);
    }
}
