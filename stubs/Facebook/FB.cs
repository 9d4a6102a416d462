// Stand-in for the Facebook SDK's Facebook.Unity.FB: there is no Facebook session here, so an app invite
// never opens a dialog; its callback runs at once with a cancelled result that carries an error.
using System;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				if (callback != null)
				{
					callback(new AppInviteResult());
				}
			}
		}

		sealed class AppInviteResult : IAppInviteResult
		{
			public string Error
			{
				get { return "Facebook is not available"; }
			}

			public bool Cancelled
			{
				get { return true; }
			}
		}
	}
}
