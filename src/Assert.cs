/// <summary>
/// Checks a condition and, when it is false, passes a message to one private reporting method.
/// </summary>
public class Assert {

    private static void reportAssert(string message) {
    }

    public static void assert(bool condition) {
        if (!condition) {
            reportAssert("Assertion Failed");
        }
    }

    /// <summary>
    /// The caller's message replaces the default text used by the one-argument overload.
    /// </summary>
    public static void assert(bool condition, string message) {
        if (!condition) {
            reportAssert(message);
        }
    }
}
