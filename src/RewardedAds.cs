/*
 * Lazily created singleton over Heyzap incentivized video. init starts Heyzap and installs a
 * display listener, showVideo stores the caller's callback and shows the ad, and the listener
 * later reports the result through that callback exactly once.
 */
using System;
using UnityEngine;
using Heyzap;

public class RewardedAds {
	/// <summary>
	/// Non-null while a video is in flight, so canShow refuses a second show until lastCallback
	/// clears it.
	/// </summary>
	private CallbackSuccess _last_callback;
	
	static RewardedAds instance;
	
	public RewardedAds() {}
	
	static public RewardedAds Instance {
		get {
			if(instance == null) {
				instance = new RewardedAds();
			}
			return instance;
		}
	}
	
	public bool canShow() {
		return HZIncentivizedAd.IsAvailable() && _last_callback == null;
	}
	
	public void showVideo(CallbackSuccess callback) {
		if(canShow()) {
			_last_callback = callback;
			HZIncentivizedAd.Show();
		} else {
			callback(false);
		}
	}
	
	void lastCallback(bool success) {
		if(_last_callback != null) {
			_last_callback(success);
			_last_callback = null;
		}
	}
	
	static void fetchAds() {
	}

	public void init(string heyzap_id) {
		HeyzapAds.Start(heyzap_id, 0);
		fetchAds();
		
		HZIncentivizedAd.AdDisplayListener listener = 
			delegate( string adState, string adTag )
		{
			if( adState.Equals( "incentivized_result_complete" ) ) {
				lastCallback(true);
			}
			if( adState.Equals( "incentivized_result_incomplete" ) ) {
				lastCallback(false);
			}
			fetchAds();
		};
		HZIncentivizedAd.SetDisplayListener( listener );
	}
}
