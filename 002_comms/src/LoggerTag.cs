/// <summary>
/// Tags that lead a log line, naming where the problem lies.
/// </summary>
public static class LoggerTag
{
	public const string SERVER = "server";
}
