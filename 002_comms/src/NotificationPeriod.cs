/// <summary>
/// When was the notification received.
/// Notifications can be received live, at initial sync, or during historic sync.
/// </summary>
public enum NotificationPeriod 
{
	/// <summary>
	/// Live means received while the game is running, as opposed to during initial or historic
	/// sync.
	/// </summary>
	Live,
	AtSync,
	Historic,
}
