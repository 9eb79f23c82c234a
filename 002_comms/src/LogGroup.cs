/// <summary>
/// Groups of log lines; most lines belong to the default group.
/// </summary>
public static class LogGroup
{
	public const string Default = "default";
}
