/*
 * Tapjoy provider for Statistics2. The Tapjoy SDK is not part of this build, so the provider
 * records nothing: every event keeps the base class's empty handler.
 */
public class Statistics2_TapJoyBasic : Statistics2Provider
{
}
