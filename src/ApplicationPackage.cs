/*
 * How to find an app on each platform: its Android package name, its App Store id, and the URL
 * scheme that opens it on iOS.
 */
public class ApplicationPackage
{
	public string androidPackage;
	public string iosAppStoreId;
	public string iosSchema;
}
