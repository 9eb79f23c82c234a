// Stand-in for JBConsole's logger: keeps the log lines that the game's console logger adds.
using System;
using System.Collections.Generic;

public class JBLogger
{
	static JBLogger _instance;

	public static JBLogger instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new JBLogger();
			}
			return _instance;
		}
	}

	public bool RecordStackTrace = true;

	public readonly List<ConsoleLog> Logs = new List<ConsoleLog>();

	public ConsoleLog AddLog(string channel, string message)
	{
		ConsoleLog log = new ConsoleLog
		{
			Time = DateTime.Now,
			Channel = channel,
			Message = message,
			StackTrace = RecordStackTrace ? Environment.StackTrace : null,
		};
		Logs.Add(log);
		return log;
	}
}
