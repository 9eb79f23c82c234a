/// <summary>
/// Definining constants for notification actions.
/// </summary>
public static class NotificationActions
{
	/// <summary>
	/// Identify reminders created by replay analytics. 
	/// </summary>
	public const string ReminderAnalytic = "reminderAnalytic";
	
	/// <summary>
	/// Key naming the replay a notification refers to.
	/// </summary>
	public const string ReplayId = "replayId";
}
