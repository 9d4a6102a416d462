/*
 * Performs the server sign-in step of the loading list. It sends the social data, if any, plus a
 * device identity. On failure it falls back to offline mode or offers a retry pop-up. The caller's
 * callback is kept in _callback and fired once by onEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApiLoading
{
	private const string DeviceIdKey = "DEVICE_ID_KEY_PLACEHOLDER";
	private const string UserIDKey = "UID4"; //change key when incompatible changes in local storage is done

	private LoadingScene _scene;
	private SocialAuthData _data;
	private CallbackVoid _callback;

	public ApiLoading(LoadingScene scene, SocialAuthData data)
	{
		_scene = scene;
		_data = data;
	}

	void authenticateUsingData(CallbackSuccess callback)
	{
		List<SocialAuthData> data = getAuthData ();
		Api.Instance.authenticate(data, callback);
	}

	void showNoInternetPopUp()
	{
		EachSecond.onSplashScreenGone(delegate() {
			NoInternetPopUp.createWithCancel(_scene, tryToAuthenticate, null);
		});
	}

	string getUserDeviceId()
	{
		// The id is made once and persisted, so later launches reuse it; an empty stored string
		// counts as missing.
		string res = KeyValue.readString (UserIDKey);
		if (res != null && res.Length > 0) {
			return res;
		}
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		if ("n/a" != deviceId) {
			KeyValue.writeString(UserIDKey, deviceId);
			KeyValue.flush();
			return deviceId;
		}
		// This path runs only when the device gives no identifier, and produces "mb-" plus a
		// random number plus the current milliseconds.
		float random_part = Random.Range (10000000, 90000000);
		long now_ms = TimeUtilsMS.Now;
		res = "mb-" + System.Math.Round (random_part) + "-" + now_ms;
		KeyValue.writeString(UserIDKey, res);
		KeyValue.flush();
		return res;
	}

	SocialAuthData getDeviceInfo()
	{
		string deviceId = getUserDeviceId();
		string token = Crypto.hash64(deviceId + DeviceIdKey);
		return new SocialAuthData { providerId = "device", userId = deviceId, token = token };
	}

	List<SocialAuthData> getAuthData()
	{
		List<SocialAuthData> list = new List<SocialAuthData>();
		if(_data != null)
		{
			list.Add(_data);
		}
		// The device entry is always present and always comes after the social one.
		list.Add(getDeviceInfo());
		return list;
	}

	void startOfflineMode()
	{
		Api.Instance.authenticateOffline (delegate() {
			onEnd ();
		});
	}

	void onEnd()
	{
		if (_callback != null) {
			// Clearing the callback keeps a second onEnd from calling it twice.
			_callback();
			_callback = null;
		}
	}

	void tryToAuthenticate ()
	{
		authenticateUsingData(delegate (bool success) {
			if (!success) {
				// With no connection the game goes offline. With a connection but a failed
				// sign-in, the pop-up is shown, and its retry calls this method again.
				if (!ApiOnline.hasInternetConnection){
					startOfflineMode();
				} else {
					showNoInternetPopUp();
				}
			} else {
				ApiOnline.setOnlineMode();
				onEnd();
			}
		});
	}

	public void performApiAuth(CallbackVoid callback)
	{
		_callback = callback;
		tryToAuthenticate ();
	}
}
