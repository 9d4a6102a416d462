/*
 * Formats a countdown given in milliseconds for timer labels.
 */

public static class TimeFormatMS
{
	/// <summary>
	/// With hours: "H:MM:SS", e.g. 3 hours gives "3:00:00". Without: "MM:SS", e.g. 90 seconds
	/// gives "01:30", and longer times keep counting minutes. Part seconds are dropped and a
	/// negative time shows as zero.
	/// </summary>
	public static string millisecondsToTime(long milliseconds, bool with_hours)
	{
		if (milliseconds < 0) {
			milliseconds = 0;
		}
		long seconds = milliseconds / 1000;
		if (with_hours) {
			return (seconds / 3600) + ":" + (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
		}
		return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
	}
}
