using System;

/// <summary>
/// The server's clock as this device sees it: the device clock plus the offset found at sync.
/// Times are Unix milliseconds (UTC).
/// </summary>
public class ServerTime
{
	private static ServerTime instance;

	public static ServerTime Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ServerTime();
			}
			return instance;
		}
	}

	/// <summary>
	/// Server time minus device time, in milliseconds.
	/// </summary>
	public long serverTimeMsOffset;

	public void SetCurrentTime(long serverTimeMs)
	{
		serverTimeMsOffset = serverTimeMs - DeviceTimeLong();
		Logger.InfoCh("comms", "Server time offset " + serverTimeMsOffset + "ms");
	}

	public long GetCurrentTimeLong()
	{
		return DeviceTimeLong() + serverTimeMsOffset;
	}

	public DateTime GetCurrentTime()
	{
		return DateUtils.UnixTimeStampToDateTime(GetCurrentTimeLong());
	}

	/// <summary>
	/// A server time as the device's local clock shows it.
	/// </summary>
	public DateTime ServerToLocalTime(long serverTimeMs)
	{
		return DateUtils.UnixTimeStampToDateTime(serverTimeMs - serverTimeMsOffset).ToLocalTime();
	}

	public DateTime ServerToLocalTime(DateTime serverTime)
	{
		return ServerToLocalTime(DateUtils.DateTimeToUnixMSTimestamp(serverTime));
	}

	private static long DeviceTimeLong()
	{
		return DateUtils.DateTimeToUnixMSTimestamp(DateTime.UtcNow);
	}
}
