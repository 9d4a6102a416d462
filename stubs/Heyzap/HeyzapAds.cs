// Stand-in for the Heyzap SDK's HeyzapAds: starting the SDK does nothing; no ad network is contacted.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options)
		{
		}
	}
}
