// Stand-in for the game's glue over the Audience Network SDK, FacebookNativeBanner (one native ad
// fetched for a placement, shared by reference count): no ad network is here, so load reports back
// at once with no ad; hasAds stays false and nativeAd null.
using AudienceNetwork;

public class FacebookNativeBanner
{
	public delegate void Callback(FacebookNativeBanner banner);

	int _references;

	public bool hasAds
	{
		get { return nativeAd != null; }
	}

	public NativeAd nativeAd
	{
		get { return null; }
	}

	public void load(string placementId, Callback callback)
	{
		if (callback != null)
		{
			callback(this);
		}
	}

	public void retain()
	{
		_references++;
	}

	public void release()
	{
		if (_references > 0)
		{
			_references--;
		}
	}

	public void logImpression()
	{
	}

	public void finishImpression()
	{
	}

	public void destroy()
	{
	}
}
