/*
 * Congratulates the player on a new high score and shows them next to one friend whose score they
 * passed. getBeatInfo builds the data from the level's friend list, and createPopUp opens the
 * prefab and runs init with it. init fills both player cards and the message. The Next button
 * starts a share route and hides. Closing the popup, or finishing the share, raises
 * signalCloseClick for the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeatFriendPopUp : PopUp
{
    #region Controls
    public CandyLabel description;
    public CandyButton nextButton;

    public CandyLabel meScore;
    public CandyLabel meNumber;
    public CandyLabel meName;
    public WebSprite mePhotoSprite;

    public CandyLabel opponentScore;
    public CandyLabel opponentNumber;
    public CandyLabel opponentName;
    public WebSprite opponentPhotoSprite;
    #endregion

    #region Variables
    private LevelInfo level_info;
    private int me_place;
    private FriendScore friend;
    private int level_id;
    /// <summary>
    /// Set by the first accepted Next click, so repeated clicks cannot start a second share.
    /// </summary>
    private bool share_done = false;
    #endregion

    #region SignalsAPI
    [NonSerialized]
    public SignalVoid signalCloseClick = new SignalVoid();

    [NonSerialized]
    public SignalVoid signalInviteFriends = new SignalVoid();

    [NonSerialized]
    public SignalVoid signalShareClick = new SignalVoid();
    #endregion

    #region Init
    void init(BeatInfo info)
    {
        level_id = info.level_info.levelId;
        friend = info.friend;
        me_place = info.me_place;
        level_info = info.level_info;

        // Closing the popup by any path is forwarded as signalCloseClick.
        signalOnClose.AddListener(onCloseButtonClick);

        initDesign();
    }

    void initDesign()
    {
        addMe();
        addBeatedFriend();

        string description_text = Translation._("Congratulation! You have a new the high score at level {level_number}",
            new Dictionary<string, string>() { { "level_number", level_id.ToString() } });

        description.text = description_text;
        nextButton.signalOnClick.AddListener(onNextClick);
    }
    #endregion

    void onCloseButtonClick()
    {
        signalCloseClick.Invoke();
    }

    void Start()
    {
        // Start reads level_id, so it relies on init having run before Unity calls it.
        title = Translation._("Level {level_number}", new Dictionary<string, string>() { { "level_number", level_id.ToString() } });
    }

    public class BeatInfo
    {
        public LevelInfo level_info;
        public int me_place;
        public FriendScore friend;
    }

    #region API
    public static void createPopUp(GameScene parent, BeatInfo info, Callback<BeatFriendPopUp> callback)
    {
        openPopUp<BeatFriendPopUp>(parent, "BeatFriendPopUp", delegate(BeatFriendPopUp popup)
        {
            popup.init(info);
            callback(popup);
        });
    }

    public static bool isTimeToShowPopUp(LevelInfo level)
    {
        // Always returns false for any level.
        return false;
    }

    #endregion API

    #region GameLogic
    private void addMe()
    {
        Player player = Api.Instance.currentPlayer;
        mePhotoSprite.spriteUrl = player.photo;

        meScore.text = getNormalizedScore(LevelManager.Instance.getPlayerScore(player, level_id));
        meNumber.text = "#" + me_place;

        meName.text = player.name;
    }

    private void addBeatedFriend()
    {
        opponentPhotoSprite.spriteUrl = friend.player.photo;

        opponentScore.text = getNormalizedScore(friend.score);
        // The friend is always labelled one place below the player, as me_place + 1, whatever the
        // friend's position in the list.
        opponentNumber.text = "#" + (me_place + 1);

        opponentName.text = friend.player.name;
    }
    #endregion

    #region Controls

    void share(CallbackSuccess callback)
    {
        ShareManager.Instance.shareBeatFriend(level_info, friend.player, callback);
    }

    void onNextClick()
    {
        if (share_done || hideStarted) return;

        share_done = true;

        // signalCloseClick fires from the share route's completion callback, while hide runs at
        // once without waiting for the share.
        ShareRoute.startShare(parentScene, share, delegate
        {
            signalCloseClick.Invoke();
        });

        hide();
    }
    #endregion

    string getNormalizedScore(int score)
    {
        return LevelManager.formatScore(score);
    }

    #region static Methods
    public static BeatInfo getBeatInfo(LevelInfo level)
    {
        // Returns null unless a previous high score is stored for this level and at least one
        // friend qualifies.
        if (LevelManager.Instance.hasLastHighScore(level.levelId))
        {
            int last_high_score = LevelManager.Instance.getLastHighScore(level.levelId);
            List<FriendScore> friends = LevelManager.Instance.getFriendsScoreListByLevelId(level.levelId);

            int me_place = 0;
            FriendScore friend = null;

            // place counts positions in the returned list starting at 1, so me_place ends as the
            // player's 1-based index, or 0 if no entry is marked isMe.
            int place = 1;

            PlayerShort player = Api.Instance.currentPlayer;
            int player_score = LevelManager.Instance.getPlayerScore(player, level.levelId);

            foreach (FriendScore f in friends)
            {
                if (f.player.isMe)
                    me_place = place;

                // A friend qualifies when their score is at least the old high score and below the
                // player's current score. Among those, the highest score wins, and a tie keeps the
                // earlier entry. Example: with an old score of 100, a current score of 250 and
                // friends at 120, 200 and 300, the friend with 200 is picked.
                if (!f.player.isMe && f.score >= last_high_score && f.score < player_score)//Only one beaten friend will be return
                {
                    if(friend != null)
                    {
                        if(f.score > friend.score)
                        {
                            friend = f;
                        }
                    }
                    else
                    {
                        friend = f;
                    }
                }
                place++;
            }

            if (friend != null)
            {
                return new BeatInfo()
                {
                    level_info = level,
                    me_place = me_place,
                    friend = friend,
                };
            }
        }
        return null;
    }
    #endregion static Methods
}
