using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// What this device can do: its model, memory and performance class, and the device profile
/// that the game's detail settings follow.
/// </summary>
public static class WolfDevice
{
	private const int LowMemoryMegabytes = 1024;

	private const int LowPerformanceMemoryMegabytes = 2048;

	private static DeviceProfileTemplate deviceProfile;

	public static string Model
	{
		get { return SystemInfo.deviceName; }
	}

	public static bool IsLowMemory
	{
		get { return SystemInfo.systemMemorySize < LowMemoryMegabytes; }
	}

	public static ELODLevel GeneralLOD
	{
		get { return SystemInfo.systemMemorySize < LowPerformanceMemoryMegabytes ? ELODLevel.Low : ELODLevel.High; }
	}

	public static bool IsLowPerformance
	{
		get { return GeneralLOD == ELODLevel.Low; }
	}

	public static DeviceProfileTemplate DeviceProfile
	{
		get
		{
			if (deviceProfile == null)
			{
				UpdateUsingConfig();
			}
			return deviceProfile;
		}
	}

	/// <summary>
	/// Works the device profile out again, after the config has changed.
	/// </summary>
	public static void UpdateUsingConfig()
	{
		deviceProfile = new DeviceProfileTemplate { animatedAttachments = !IsLowPerformance };
		Logger.InfoCh("config", "Device " + Model + ": " + GeneralLOD + " detail, " + SystemInfo.systemMemorySize + "MB");
	}
}
