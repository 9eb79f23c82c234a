using System;
using System.Collections.Generic;

/// <summary>
/// Unix timestamps (UTC; milliseconds unless the name says seconds) and time spans as player text.
/// </summary>
public static class DateUtils
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime UnixTimeStampToDateTime(long timestampMs)
	{
		return Epoch.AddMilliseconds(timestampMs);
	}

	public static DateTime UnixTimeStampSecondsToDateTime(int timestampSeconds)
	{
		return Epoch.AddSeconds(timestampSeconds);
	}

	public static long DateTimeToUnixMSTimestamp(DateTime dateTime)
	{
		return (long)(ToUtc(dateTime) - Epoch).TotalMilliseconds;
	}

	public static long DateTimeToUnixMs(DateTime dateTime)
	{
		return DateTimeToUnixMSTimestamp(dateTime);
	}

	public static int DateTimeToUnixMSTimestampSeconds(DateTime dateTime)
	{
		return (int)(ToUtc(dateTime) - Epoch).TotalSeconds;
	}

	/// <summary>
	/// The two largest units, e.g. "2d 5h", "3h 10m", "4m 30s". Without seconds, seconds show
	/// only under a minute. A span of zero or less gives zeroText.
	/// </summary>
	public static string CreateFriendlyTimeSpanString(TimeSpan span, string zeroText = "", bool showSeconds = true)
	{
		if (span <= TimeSpan.Zero)
		{
			return zeroText;
		}
		List<string> parts = Parts(span, span.TotalMinutes < 1 || showSeconds);
		return string.Join(" ", parts.GetRange(0, Math.Min(2, parts.Count)).ToArray());
	}

	public static string CreateFriendlyTimeSpanString(int seconds, string zeroText = "", bool showSeconds = true)
	{
		return CreateFriendlyTimeSpanString(TimeSpan.FromSeconds(seconds), zeroText, showSeconds);
	}

	/// <summary>
	/// The largest unit only, e.g. "5m".
	/// </summary>
	public static string CreateShortTimeSpanString(TimeSpan span, string zeroText = "")
	{
		if (span <= TimeSpan.Zero)
		{
			return zeroText;
		}
		return Parts(span, true)[0];
	}

	/// <summary>
	/// Every unit, e.g. "1d 2h 3m 4s".
	/// </summary>
	public static string CreateFullTimeSpanString(TimeSpan span)
	{
		if (span < TimeSpan.Zero)
		{
			span = TimeSpan.Zero;
		}
		return string.Join(" ", Parts(span, true).ToArray());
	}

	private static List<string> Parts(TimeSpan span, bool withSeconds)
	{
		List<string> parts = new List<string>();
		if (span.Days > 0)
		{
			parts.Add(span.Days + Lang.Tran("time-days-short", "d"));
		}
		if (span.Hours > 0)
		{
			parts.Add(span.Hours + Lang.Tran("time-hours-short", "h"));
		}
		if (span.Minutes > 0)
		{
			parts.Add(span.Minutes + Lang.Tran("time-minutes-short", "m"));
		}
		if (withSeconds && (span.Seconds > 0 || parts.Count == 0))
		{
			parts.Add(span.Seconds + Lang.Tran("time-seconds-short", "s"));
		}
		return parts;
	}

	private static DateTime ToUtc(DateTime dateTime)
	{
		return dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
	}
}
