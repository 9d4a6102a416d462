/*
 * DevToDev provider for Statistics2. The DevToDev SDK is not part of this build, so the provider
 * only keeps its application id and key and records nothing.
 */
public class Statistics2_DevToDev : Statistics2Provider
{
	private string _app_id;
	private string _key;

	public Statistics2_DevToDev(string app_id, string key)
	{
		_app_id = app_id;
		_key = key;
	}
}
