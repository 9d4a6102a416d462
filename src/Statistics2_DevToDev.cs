/*
 * DevToDev provider for Statistics2. The DevToDev SDK is not part of this build, so the provider
 * records nothing; the application id and key it is created with go unused.
 */
public class Statistics2_DevToDev : Statistics2Provider
{
	public Statistics2_DevToDev(string app_id, string key)
	{
	}
}
