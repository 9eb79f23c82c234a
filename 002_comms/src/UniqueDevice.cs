/// <summary>
/// This device's identity for analytics: its advertising identifier and the login key stored on it.
/// </summary>
public static class UniqueDevice
{
	/// <summary>
	/// The device offers no advertising identifier, so tracking by it is off.
	/// </summary>
	public static bool GetAdvertisingTrackingEnabled()
	{
		return false;
	}

	/// <summary>
	/// Null: the device offers no advertising identifier.
	/// </summary>
	public static string GetAdvertisingId()
	{
		return null;
	}

	/// <summary>
	/// The login key (cinta) saved for this device's account.
	/// </summary>
	public static string GetCinta()
	{
		return AuthSettings.Instance.Cinta;
	}
}
