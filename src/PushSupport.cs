/*
 * Permission for push notifications. It is granted by the phone's system, which this build
 * doesn't have: permission is never given, and asking changes nothing.
 */
public static class PushSupport
{
	public static bool hasGivenPermissions()
	{
		return false;
	}

	public static void askForPermissions()
	{
	}
}
