/*
 * Native ad banners by placement. A Provider loads banners for its placement and registers the
 * ones that arrived with an ad; the placement's icon (DiscoverNativeAd) takes the ready banner.
 * No ad network is part of this build, so no provider runs and no banner is ever ready.
 */
public class BannerAds
{
	public enum ProviderId
	{
		FacebookNative
	}

	public class Provider
	{
		/// <summary>
		/// Seconds to wait before loading the next banner.
		/// </summary>
		public float timeToLoadNext;

		/// <summary>
		/// The latest banner that arrived with an ad.
		/// </summary>
		private object _banner = null;

		protected void registerBanner(object banner)
		{
			_banner = banner;
		}

		public virtual void start()
		{
			loadNewBanner();
		}

		public virtual void loadNewBanner()
		{
		}
	}

	private static BannerAds _instance = null;

	/// <summary>
	/// The ready banner of the placement, or null. No provider runs in this build, so it is null.
	/// </summary>
	public object getBanner(ProviderId id)
	{
		return null;
	}

	public static BannerAds Instance
	{
		get {
			if (_instance == null) {
				_instance = new BannerAds();
			}
			return _instance;
		}
	}
}
