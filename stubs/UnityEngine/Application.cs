// Stand-in for UnityEngine's Application, SystemInfo and NetworkReachability. persistentDataPath is a writable
// folder ($GAME_DATA_PATH, else "game-data" under the temp folder); OpenURL opens nothing and logs the URL;
// the device id is $GAME_DEVICE_ID or a fixed string. The network is always reachable (the game finds out itself).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string bundleIdentifier { get { return "com.headless.zoo"; } }


		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				return string.IsNullOrEmpty(id) ? "headless-device" : id;
			}
		}
	}
}
