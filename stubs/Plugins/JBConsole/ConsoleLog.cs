// Stand-in for JBConsole's ConsoleLog: one log line held by the console.
using System;

public class ConsoleLog
{
	public DateTime Time;
	public string Channel;
	public string Message;
	public string StackTrace;
}
