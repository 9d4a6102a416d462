// Stand-in for the Tapjoy SDK's TapjoyUnity.TapjoyRuntimeCallbacks, the overridable hooks the SDK asks at
// run time; nothing asks here, since no Tapjoy SDK runs.
namespace TapjoyUnity
{
	public class TapjoyRuntimeCallbacks
	{
		public virtual string GetFyberUserId()
		{
			return null;
		}
	}
}
