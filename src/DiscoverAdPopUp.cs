/*
 * Pop-up that shows one Facebook native ad. createPopUp opens the "DiscoverAdPopUp" prefab, init
 * wires the skip button, shows the ad and logs an impression, and disabling the pop-up finishes
 * that impression.
 */
using UnityEngine;

public class DiscoverAdPopUp : PopUp {
	[Header("DiscoverAdPopUp config")]
	public CandyButton skip;
	public FacebookNativeAd adViewer;
	
	FacebookNativeBanner banner;

	//инициализирует поп-ап.
	void init(FacebookNativeBanner banner) {
		this.banner = banner;
		skip.signalOnClick.AddListener(hide);
		adViewer.showNativeAd(banner.nativeAd);
		banner.logImpression();
	}
	
	void OnDisable() {
		if(banner != null) {
			banner.finishImpression();
		}
	}
	
	public static void createPopUp(GameScene parent, FacebookNativeBanner banner, PopUp.Callback<DiscoverAdPopUp> callback) {
		PopUp.openPopUp<DiscoverAdPopUp>(parent, "DiscoverAdPopUp", delegate(DiscoverAdPopUp popup) {
			popup.init(banner);
			// The callback is optional.
			if (callback != null) {
				callback(popup);
			}
		});
	}
}
