/*
 * The player's friends on the social network: those who play the game and those who can be
 * invited. The lists are never null. The social network is not part of this build and there is
 * never a session, so loading them reports failure and leaves them empty.
 */
using System.Collections.Generic;

public class SocialFriends
{
	private static SocialFriends _instance = null;

	private List<SocialFriend> _game_friends = new List<SocialFriend>();
	private List<SocialFriend> _invitable_friends = new List<SocialFriend>();

	public List<SocialFriend> gameFriends
	{
		get { return _game_friends; }
	}

	public List<SocialFriend> invitableFriends
	{
		get { return _invitable_friends; }
	}

	public void initFriends(CallbackSuccess callback)
	{
		_game_friends = new List<SocialFriend>();
		callback(false);
	}

	public void initInvitableFriends(CallbackSuccess callback)
	{
		_invitable_friends = new List<SocialFriend>();
		callback(false);
	}

	public static SocialFriends Instance
	{
		get {
			if (_instance == null) {
				_instance = new SocialFriends();
			}
			return _instance;
		}
	}
}
