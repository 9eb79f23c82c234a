/// <summary>
/// log level 
/// </summary>
public enum ConsoleLevel : int
{
	/// <summary>
	/// debug level - fine grained details
	/// </summary>
	Debug,
	/// <summary>
	/// information level - coarser grained info good for debugging runtime performance
	/// </summary>
	Info,
	/// <summary>
	/// warning level - logged when an "unexpected but recoverable" event occurs
	/// </summary>
	Warn,
	/// <summary>
	/// error - something bad that impacts the immediate performance of the game but does not cause a crash
	/// </summary>
	Error,
	/// <summary>
	/// fatal = something bad has happened to cause the application to crash
	/// </summary>
    Fatal
}
