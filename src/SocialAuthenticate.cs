/*
 * The game's side of the social sign-in. The social network's SDK is not part of this build, so
 * there is never a session: the SDK reports it can't start, nobody is logged in, a log-in returns
 * no data, a log-out fails and no share permission is held or granted.
 */
public class SocialAuthenticate
{
	private static SocialAuthenticate _instance = null;

	public void initSDK(CallbackSuccess callback)
	{
		callback(false);
	}

	public void isLoggedIn(CallbackSocialAuthData callback)
	{
		callback(null);
	}

	public void logIn(CallbackSocialAuthData callback)
	{
		callback(null);
	}

	public void logOut(CallbackSuccess callback)
	{
		callback(false);
	}

	public void checkSharePermissions(CallbackSuccess callback)
	{
		callback(false);
	}

	public void askSharePermission(CallbackSuccess callback)
	{
		callback(false);
	}

	public static SocialAuthenticate Instance
	{
		get {
			if (_instance == null) {
				_instance = new SocialAuthenticate();
			}
			return _instance;
		}
	}
}
