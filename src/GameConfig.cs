/*
 * Holds the game's fixed identifiers, endpoints, keys and store data as constants and read-only
 * properties. Host switches on Debug.isDebugBuild, and the other properties return fixed values.
 */
using UnityEngine;

public class GameConfig {
	public const string Platform = "android";
	public const string GameId = "zoo-rescue";
	public const string FacebookAppPrefix = "zoo-rescue";
	public const string HeyzapId = "YOUR_HEYZAP_PUBLISHER_ID";
	public const string ProductionApi = "https://zoo-cdn.example/m3/zoo/api";
	public const string ProductionEndpoint = "/g/zoogame";
	public const string FacebookGroupId = "YOUR_FACEBOOK_GROUP_ID";
	public const string InviteImage = "https://cdn-api.example/m3/madagascar/web/res/Share/zoorescue.png";
	public const string ShareCaption = "Zoo Rescue";
	public const string ShareImageUrlPrefix = "https://cdn-api.example/m3/madagascar/web/res/Share/";
	public const string DevToDev_AppId = "YOUR_DEVTODEV_APP_ID";
	public const string DevToDev_Key = "YOUR_DEVTODEV_SECRET_KEY";
	public const string GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	/// <summary>
	/// Built once from Host and ApiPath when the class is first used, so later reads do not check
	/// the build type again.
	/// </summary>
	public static string ApiUrl = Host + ApiPath;
	
	public static string Host {
		get {
			if (Debug.isDebugBuild) return "http://192.168.3.4:4545";
			return ProductionApi;
		}
	}
	
	public static string ApiPath {
		get {
			if (Debug.isDebugBuild) {
				return ProductionEndpoint;
			} else {
				return ProductionEndpoint;
			}
		}
	}

	public static string BackendShareUrl {
		get {
			return "https://zoo-cdn.example/m3/zoo/api/g/zoogame/fbshare/?q=";
		}
	}

	public static string InviteUrl {
		get {
			return BackendShareUrl + "e30="; // "{}"
		}
	}

	/// <summary>
	/// Returns a new ApplicationPackage on every read, so changing the returned object does not
	/// affect later reads.
	/// </summary>
	public static ApplicationPackage PackageId {
		get {
			return new ApplicationPackage() {
				androidPackage = "zoo.rescue",
				iosAppStoreId = "YOUR_APP_STORE_ID",
			};
		}
	}
	
	public const string StorePrefix = "";
}
