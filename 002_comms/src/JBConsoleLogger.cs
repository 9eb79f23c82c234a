/// <summary>
/// Adds log messages to the in-game debug console's log, by channel ("" for none).
/// </summary>
public class JBConsoleLogger : Loggable
{
	public void Init()
	{
	}

	/// <summary>
	/// Every call ends here. A null channel becomes the empty string, and the level prefix goes
	/// before the joined text; e.g. WarnCh("ui", "x") adds "warning: x" under channel "ui".
	/// </summary>
	private static void Add(string channel, string level, object[] objects)
	{
		JBLogger.instance.AddLog(channel ?? string.Empty, level + Logger.Join(objects));
	}

	/// <summary>
	/// Log and Info both add text with no prefix, and Debug messages are kept with a "debug: "
	/// prefix.
	/// </summary>
	public void Log(params object[] objects)
	{
		Add(null, string.Empty, objects);
	}

	public void Debug(params object[] objects)
	{
		Add(null, "debug: ", objects);
	}

	public void Warn(params object[] objects)
	{
		Add(null, "warning: ", objects);
	}

	public void Info(params object[] objects)
	{
		Add(null, string.Empty, objects);
	}

	public void Error(int errorCode, params object[] objects)
	{
		// The error code goes into the prefix, e.g. "error 5: " before the text.
		Add(null, "error " + errorCode + ": ", objects);
	}

	public void LogCh(string channel, params object[] objects)
	{
		Add(channel, string.Empty, objects);
	}

	public void DebugCh(string channel, params object[] objects)
	{
		Add(channel, "debug: ", objects);
	}

	public void InfoCh(string channel, params object[] objects)
	{
		Add(channel, string.Empty, objects);
	}

	public void WarnCh(string channel, params object[] objects)
	{
		Add(channel, "warning: ", objects);
	}

	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		Add(channel, "error " + errorCode + ": ", objects);
	}
}
