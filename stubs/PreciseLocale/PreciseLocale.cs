// Stand-in for the PreciseLocale plug-in, which asks the device for its locale: the region is fixed to
// "US".
public static class PreciseLocale
{
	public static string GetRegion()
	{
		return "US";
	}
}
