/*
 * Unity Analytics provider for Statistics2. The Unity Analytics SDK is not part of this build, so the provider
 * records nothing: every event keeps the base class's empty handler.
 */
public class Statistics2_UnityAnalytics : Statistics2Provider
{
}
