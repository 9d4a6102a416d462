// Stand-in for UnityEngine's Application, SystemInfo and NetworkReachability. persistentDataPath is a writable
// folder ($GAME_DATA_PATH, else "game-data" under the temp folder); OpenURL opens nothing and records the URL;
// the device id is $GAME_DEVICE_ID or a fixed string. internetReachability can be set by tests.
using System;
using System.Collections.Generic;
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
		// Every URL passed to OpenURL since the last EngineLoop.Reset.
		public static readonly List<string> openedUrls = new List<string>();

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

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
			openedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		internal static void reset()
		{
			openedUrls.Clear();
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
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
