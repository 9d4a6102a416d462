/*
 * Declares callback signatures for banner, interstitial and native ads, plus a settings interface
 * that takes a URL prefix and test device IDs. The public delegates take no argument or an error
 * string. The internal ones put an int uniqueId ahead of those same arguments.
 */
namespace AudienceNetwork {
	public delegate void FBAdViewBridgeCallback();
	public delegate void FBAdViewBridgeErrorCallback(string error);
	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);
	/// <summary>
	/// Receives only a success flag, unlike the other callbacks, which report errors as strings.
	/// </summary>
	public delegate void FBNativeAdHandlerValidationCallback(bool success);
	internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);
	internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
	internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
	internal interface IAdSettingsBridge {
		void setUrlPrefix(string urlPrefix);
		void addTestDevice(string deviceID);
	}
}
