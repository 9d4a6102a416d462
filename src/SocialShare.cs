/*
 * Posts to the player's social feed. A post has a title, a description, a caption, a link and an
 * image, and refId tells which game event it came from; fields left null get defaults from
 * ShareManager. The social network is not part of this build and there is never a session, so
 * sharing reports failure.
 */
public class SocialShare
{
	public class Share
	{
		public string title;
		public string description;
		public string caption;
		public string url;
		public string image;
		public string refId;
	}

	private static SocialShare _instance = null;

	public void share(Share share, CallbackSuccess callback)
	{
		callback(false);
	}

	public static SocialShare Instance
	{
		get {
			if (_instance == null) {
				_instance = new SocialShare();
			}
			return _instance;
		}
	}
}
