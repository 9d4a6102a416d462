/*
 * Draws one Facebook native ad in a pop-up (DiscoverAdPopUp): the ad's icon.
 */
using AudienceNetwork;
using UnityEngine;

public class FacebookNativeAd : MonoBehaviour
{
	public UI2DSprite icon;

	public void showNativeAd(NativeAd ad)
	{
		icon.sprite2D = ad.IconImage;
	}
}
