/*
 * Shows a searchable friend list with selection in one of three modes and acts on the selected
 * friends. init picks the title, the manager's friend list and the button icon and text by mode,
 * then fills the picker and wires search, select-all and send. Sending asks for or sends lives for
 * the selected ids, or makes no request in invite mode. signalOnInviteFinished fires when that
 * finishes, while the popup starts hiding right away.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FriendListPopUp : PopUp
{
    public enum Mode
    {
        InviteFriends,
        AskLives,
        SendLives
    }

    [HeaderAttribute("FriendListPopUp config")]
    [NonSerialized]
    public SignalVoid signalOnInviteFinished = new SignalVoid();
    public List<Sprite> buttonSprites = new List<Sprite>();
    public UIPanel scrollViewPanel;
    public CandyButton friendButton;
    public GGButton selectAllButton;
    public UIToggle selectAllCheckBox;
    public UILabel searchPlaceholder;
    public UIInput searchInput;
    public FriendsPicker friends_picker;

    public class Params
    {
        public Mode mode;
    }
    private List<SocialFriend> friends = new List<SocialFriend>();
    private bool invite_sent = false;
    private Params _params;

    private void Start()
    {
        // Keeps the scroll view panel drawn one depth above the popup's own panel.
        scrollViewPanel.depth = myDepth + 1;
    }

    public void onSearch()
    {
        friends_picker.filterFriends(searchInput.value);
    }

    public void initFriends()
    {
        friends_picker.initFriends(friends);
    }

    private void performDefaultAction(List<string> ids, CallbackVoid callback)
    {
        if (_params.mode == Mode.AskLives) {
            RequestsManager.Instance.askForLives(ids, delegate {
                callback();
            });
        }
        else if (_params.mode == Mode.SendLives) {
            RequestsManager.Instance.sendLives(ids, delegate {
                callback();
            });
        }
        else {
            // InviteFriends mode makes no request and finishes at once.
            callback();
        }
    }

    private void onButtonClick()
    {
        // Both flags make the send run only once, even with repeated clicks or after hiding has
        // begun.
        if (hideStarted || invite_sent) {
            return;
        }
        invite_sent = true;

        CallbackVoid onFinish = createInviteFinish();

        // This local list is the picker's current selection, not the friends field that fed the
        // picker.
        List<SocialFriend> friends = friends_picker.getSelectedFriends();
        if (friends.Count > 0) {
            performDefaultAction(getFriendsIds(friends), onFinish);
        }
        else {
            // With nothing selected, the finish signal still fires, so listeners hear back in
            // every case.
            onFinish();
        }

        // hide does not wait for the requests, so their callbacks can fire after the popup starts
        // closing.
        hide();
    }

    private void init(Params args)
    {
        _params = args;

        title = Translation._("Invite friends");

        if (_params.mode == Mode.AskLives) {
            title = Translation._("Ask for Lives");
            friends = FriendsManager.Instance.askLivesFriends;
            // buttonSprites is indexed by mode (0 invite, 1 ask, 2 send), so it needs three
            // entries.
            friendButton.rightIconPlace.sprite2D = buttonSprites[1];
            friendButton.buttonText = Translation._("Ask Friends");
        }
        else if (_params.mode == Mode.SendLives) {
            title = Translation._("Send Lives");
            friends = FriendsManager.Instance.sendLivesFriend;
            friendButton.rightIconPlace.sprite2D = buttonSprites[2];
            friendButton.buttonText = Translation._("Send Lives");
        }
        else {
            friends = FriendsManager.Instance.invitableFriends;
            friendButton.rightIconPlace.sprite2D = buttonSprites[0];
            friendButton.buttonText = Translation._("Send");
        }

        initFriends();
        friends_picker.signalSelectAllChanged.AddListener(onSelectAllChanged);
        selectAllButton.signalOnClick.AddListener(selectAll);
        friendButton.signalOnClick.AddListener(onButtonClick);
        searchPlaceholder.text = Translation._("Search a friend");
    }

    private CallbackVoid createInviteFinish()
    {
        return delegate {
            signalOnInviteFinished.Invoke();
        };
    }

    private List<string> getFriendsIds(List<SocialFriend> friends)
    {
        List<string> ret = new List<string>();

        foreach (SocialFriend f in friends) {
            ret.Add(f.id);
        }

        return ret;
    }

    private void selectAll()
    {
        friends_picker.selectAll(false);
    }

    public void onSelectAllChanged(int checked_val)
    {
        // Any positive count ticks the select-all box; zero or a negative count clears it.
        if (checked_val > 0)
        {
            selectAllCheckBox.value = true;
        }
        else
        {
            selectAllCheckBox.value = false;
        }
    }

    public static void createPopUp(GameScene parent, Params args, Callback<FriendListPopUp> callback)
    {
        openPopUp<FriendListPopUp>(parent, "FriendListPopUp",
            delegate(FriendListPopUp popup) {
                popup.init(args);
                callback(popup);
            });
    }
}
