/*
 * Asks the device about other apps and opens them or their store page. Which apps are installed
 * and which URL schemes can be opened is known only to the phone's system; without it (this
 * build) no app counts as installed and no scheme as openable, so an app is always offered through
 * its store page. Store pages are Google Play's, the platform the game reports to its server.
 */
using UnityEngine;

public static class IsPackageInstalled
{
	private const string STORE_URL = "https://play.google.com/store/apps/details?id=";

	public static bool isPackageInstalled(ApplicationPackage package)
	{
		if (package == null) {
			return false;
		}
		return isPackageInstalled(package.androidPackage);
	}

	public static bool isPackageInstalled(string android_package)
	{
		return false;
	}

	public static bool canUseUrlSchema(string schema)
	{
		return false;
	}

	/// <summary>
	/// Opens the app when it is installed, its store page otherwise.
	/// </summary>
	public static void openPackageOrInstall(ApplicationPackage package)
	{
		if (isPackageInstalled(package)) {
			Debug.Log("[PACKAGE] open " + package.androidPackage);
			return;
		}
		openStore(package);
	}

	public static void openStore(ApplicationPackage package)
	{
		if (package == null || package.androidPackage == null || package.androidPackage.Length == 0) {
			return;
		}
		Application.OpenURL(STORE_URL + package.androidPackage);
	}

	/// <summary>
	/// The Back key on the map sends the game to the background instead of closing it. There is
	/// no system to hand the screen to here, so the game just stays.
	/// </summary>
	public static void moveGameToBackground()
	{
		Debug.Log("[PACKAGE] move game to background");
	}
}
