// Stand-in for the game's glue over the Audience Network SDK, FacebookNativeAd (the view that draws a
// native ad in a pop-up): nothing renders, it only keeps the ad it was given.
using AudienceNetwork;
using UnityEngine;

public class FacebookNativeAd : MonoBehaviour
{
	NativeAd _ad;

	public void showNativeAd(NativeAd ad)
	{
		_ad = ad;
	}
}
