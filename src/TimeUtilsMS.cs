/*
 * Wall-clock time as milliseconds since the Unix epoch (1970-01-01 UTC), the unit the game and
 * its server use for every timestamp.
 */
using System;

public static class TimeUtilsMS
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long Now
	{
		get {
			return getTime(DateTime.UtcNow);
		}
	}

	/// <summary>
	/// A local date is converted to UTC first; a date of unspecified kind is taken as UTC, so
	/// new DateTime(2000, 1, 1) gives 946684800000.
	/// </summary>
	public static long getTime(DateTime date)
	{
		if (date.Kind == DateTimeKind.Local) {
			date = date.ToUniversalTime();
		}
		return (date.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
	}
}
