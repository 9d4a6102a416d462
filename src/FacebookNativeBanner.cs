/*
 * One Facebook native ad fetched for a placement through the Audience Network SDK, shared by
 * reference count: load calls back once the SDK has answered, with hasAds telling whether an ad
 * came. The ad is disposed once the banner is destroyed and no one holds it any more.
 */
using AudienceNetwork;
using UnityEngine;

public class FacebookNativeBanner
{
	public delegate void Callback(FacebookNativeBanner banner);

	NativeAd _ad;
	bool _loaded;
	bool _destroyed;
	int _references;

	public bool hasAds
	{
		get { return _loaded; }
	}

	public NativeAd nativeAd
	{
		get { return _loaded ? _ad : null; }
	}

	public void load(string placementId, Callback callback)
	{
		Debug.Log("[ADS] loading a native ad for " + placementId);
		_ad = new NativeAd(placementId);
		_ad.NativeAdDidLoad = delegate() {
			_loaded = true;
			callback(this);
		};
		_ad.NativeAdDidFailWithError = delegate(string error) {
			Debug.Log("[ADS] no native ad for " + placementId + ": " + error);
			callback(this);
		};
		_ad.LoadAd();
	}

	public void retain()
	{
		_references++;
	}

	public void release()
	{
		_references--;
		disposeIfUnused();
	}

	// The ad is held while it is on screen.
	public void logImpression()
	{
		retain();
	}

	public void finishImpression()
	{
		release();
	}

	public void destroy()
	{
		_destroyed = true;
		disposeIfUnused();
	}

	void disposeIfUnused()
	{
		if (_destroyed && _references <= 0 && _ad != null) {
			_ad.Dispose();
			_ad = null;
			_loaded = false;
		}
	}
}
