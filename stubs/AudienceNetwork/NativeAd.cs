// Stand-in for the Audience Network SDK's AudienceNetwork.NativeAd (one loaded native ad): no ad ever
// loads here, so none is created; the members kept are those the project's bridge code reads.
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public class NativeAd
	{
		// Raised (on the main thread) just before the ad logs an impression.
		public FBNativeAdBridgeCallback NativeAdWillLogImpression;

		// The ad's icon, shown by DiscoverNativeAd.
		public Sprite IconImage;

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
