/*
 * Facebook app events provider for Statistics2. The Facebook SDK is not part of this build, so
 * the provider records nothing: every event keeps the base class's empty handler.
 */
public class Statistics2_Facebook : Statistics2Provider
{
}
