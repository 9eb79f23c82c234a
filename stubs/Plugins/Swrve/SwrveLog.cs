// Stand-in for the Swrve SDK's SwrveLog: the log event the game listens to; nothing of Swrve runs, so it never fires.
public static class SwrveLog
{
	public enum SwrveLogType
	{
		Info,
		Warning,
		Error,
	}

	public delegate void SwrveLogEventHandler(SwrveLogType type, object message, string tag);

	public static event SwrveLogEventHandler OnLog;
}
