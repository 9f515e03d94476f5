using System;

public static class Utils
{
	/// <summary>
	/// "DD:HH:MM:SS", two digits each as the lives timer shows it (days may take more); whole
	/// seconds, and a span that has run out (negative) shows as zero.
	/// </summary>
	public static string GetTimeSpanToDHMSString(TimeSpan span)
	{
		if (span < TimeSpan.Zero)
		{
			span = TimeSpan.Zero;
		}
		return span.Days.ToString("00") + ":" + span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
	}
}
