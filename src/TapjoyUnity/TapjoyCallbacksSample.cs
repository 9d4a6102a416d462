using UnityEngine;

namespace TapjoyUnity
{
    // Simple example class to override some TapjoyRuntimeCallbacks methods
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        // Provide the User ID for Fyber offerwall
        // this value will be sent to the server, to be later sent over a callback
        public override string GetFyberUserId () { return string.Empty; }
    }

}
