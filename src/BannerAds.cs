/*
 * Native ad banners by placement. A Provider loads banners for its placement and registers the
 * ones that arrived with an ad; the placement's icon (DiscoverNativeAd) takes the ready banner.
 * Each placement's provider is created and started with the instance.
 */
using System.Collections.Generic;

public class BannerAds
{
	private const string FacebookNativePlacementId = "YOUR_FACEBOOK_NATIVE_PLACEMENT_ID";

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

		public object banner
		{
			get { return _banner; }
		}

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

	private Dictionary<ProviderId, Provider> _providers = new Dictionary<ProviderId, Provider>();

	private BannerAds()
	{
		_providers[ProviderId.FacebookNative] = new FacebookNativeProvider(FacebookNativePlacementId);
		foreach (Provider provider in _providers.Values) {
			provider.start();
		}
	}

	/// <summary>
	/// The ready banner of the placement, or null.
	/// </summary>
	public object getBanner(ProviderId id)
	{
		return _providers[id].banner;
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
