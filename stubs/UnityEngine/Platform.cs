// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaProxy: no Java here, calls do nothing and
// return defaults), the UnityEngine.AI namespace (only imported), UnityEngine.Purchasing.Product (a store product
// reference), UnityEngine.Rendering.SplashScreen (headless there is no splash: always finished) and IndexFormat (a
// mesh's index size, only stored).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
	}
}

namespace UnityEngine.AI
{
	// The game only imports this namespace.
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Purchasing
{
	public class Product
	{
		public string transactionID { get; set; }
	}
}

namespace UnityEngine.Rendering
{
	public static class SplashScreen
	{
		public static bool isFinished { get { return true; } }
	}

	public enum IndexFormat { UInt16, UInt32 }
}
