using UnityEngine;

namespace TapjoyUnity.Internal
{
	//! A simple script attachment to register Tapjoy JAR communication classes
	public sealed class TapjoyUnityInit : MonoBehaviour
	{
		void Awake ()
		{
#if UNITY_ANDROID
			ApiBindingAndroid.Install();
#endif
		}
	}
}
