/*
 * Loads Facebook native banners for one placement. A banner that arrives with an ad is passed to
 * the base provider through registerBanner, and an empty one is destroyed.
 */
using System.Collections.Generic;

public class FacebookNativeProvider : BannerAds.Provider {
	private string _placement_id;
	/// <summary>
	/// Holds each banner from the start of its load until onBannerReady runs for it.
	/// </summary>
	private List<FacebookNativeBanner> _loading = new List<FacebookNativeBanner>();
	
	public FacebookNativeProvider(string placement_id) {
		timeToLoadNext = 30;
		_placement_id = placement_id;
	}
	
	void onBannerReady(FacebookNativeBanner banner) {
		_loading.Remove(banner);
		if (banner.hasAds) {
			registerBanner(banner);
		} else {
			banner.destroy();
		}
	}
	
	override public void start() {
		base.start();
	}
	
	override public void loadNewBanner() {
		base.loadNewBanner();
		
		FacebookNativeBanner banner = new FacebookNativeBanner();
		_loading.Add(banner);
		banner.load(_placement_id, new FacebookNativeBanner.Callback(onBannerReady));
	}
}
