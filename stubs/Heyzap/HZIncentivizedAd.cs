// Stand-in for the Heyzap SDK's HZIncentivizedAd (rewarded video): no video is ever available, Show does
// nothing, and the display listener is kept but never called.
namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		// Receives (adState, adTag) when a shown ad changes state.
		public delegate void AdDisplayListener(string adState, string adTag);

		static AdDisplayListener _listener;

		public static bool IsAvailable()
		{
			return false;
		}

		public static void Show()
		{
		}

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}
	}
}
