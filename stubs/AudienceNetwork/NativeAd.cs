// Stand-in for the Audience Network SDK's AudienceNetwork.NativeAd (one native ad of a placement): no ad
// network is here, so LoadAd always fails with "No fill" and no ad ever loads; the members kept are those
// the game's glue (FacebookNativeBanner) and the project's bridge code use.
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public class NativeAd
	{
		public NativeAd(string placementId) { }

		public FBNativeAdBridgeCallback NativeAdDidLoad;

		public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError;

		// Raised (on the main thread) just before the ad logs an impression.
		public FBNativeAdBridgeCallback NativeAdWillLogImpression;

		// The ad's icon, shown by DiscoverNativeAd.
		public Sprite IconImage;

		public void LoadAd()
		{
			executeOnMainThread(() => {
				if (NativeAdDidFailWithError != null)
				{
					NativeAdDidFailWithError("No fill");
				}
			});
		}

		public void Dispose()
		{
			NativeAdDidLoad = null;
			NativeAdDidFailWithError = null;
			NativeAdWillLogImpression = null;
		}

		// There is only one thread here, so the action runs at once.
		public void executeOnMainThread(Action action)
		{
			if (action != null)
			{
				action();
			}
		}
	}
}
