/// <summary>
/// Logging contract with a plain and a channel-tagged method for each level. Error methods also
/// take a numeric code, and every method accepts any number of objects.
/// </summary>
public interface Loggable {
	void Init();

	void Log(params object[] objects);
	void Debug(params object[] objects);
	void Warn(params object[] objects);
	void Info(params object[] objects);
	void Error(int errorCode, params object[] objects);

	void LogCh(string channel, params object[] objects);
	void DebugCh(string channel, params object[] objects);
	void InfoCh(string channel, params object[] objects);
	void WarnCh(string channel, params object[] objects);
	void ErrorCh(string channel, int errorCode, params object[] objects);
}
