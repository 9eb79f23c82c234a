public static class OfflineUtils
{
	/// <summary>
	/// Tells the player the server could not be reached; reloading tries again.
	/// </summary>
	public static void ShowOfflineDialog()
	{
		App.Instance.Errors.ThrowNonCritical(Lang.Tran("dialog-disconnected", "Could not connect to server. Please check your internet connection."), Lang.Tran("button-retry", "Retry"));
	}
}
