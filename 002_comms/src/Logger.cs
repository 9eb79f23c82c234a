using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Hands each message on to the registered outputs (see Init). Until Init is called, messages go
/// to the Unity log. Channels are the names in LogChannels.
/// </summary>
public static class Logger
{
	private static Loggable[] outputs;

	[ThreadStatic]
	private static bool writing;

	private static Application.LogCallback unityLogHandler;

	public static void Init(Loggable[] loggers)
	{
		outputs = loggers;
		foreach (Loggable output in outputs)
		{
			output.Init();
		}
	}

	/// <summary>
	/// The handler gets what Unity logs; messages that the outputs themselves write to the Unity log
	/// are not handed back.
	/// </summary>
	public static void ListenForUnityLogs(Application.LogCallback handler)
	{
		if (unityLogHandler != null)
		{
			Application.logMessageReceived -= OnUnityLog;
		}
		unityLogHandler = handler;
		Application.logMessageReceived += OnUnityLog;
	}

	private static void OnUnityLog(string condition, string stackTrace, LogType type)
	{
		if (writing || unityLogHandler == null)
		{
			return;
		}
		unityLogHandler(condition, stackTrace, type);
	}

	public static string CreateUnityLogString(string logString, string stackTrace, LogType type)
	{
		return type + ": " + logString + "\n" + stackTrace;
	}

	/// <summary>
	/// A stable hash of the text (the same on every run and device), so known errors can be listed
	/// in config.
	/// </summary>
	public static int CreateErrorHash(string text)
	{
		int hash = 17;
		foreach (char c in text)
		{
			hash = hash * 31 + c;
		}
		return hash;
	}

	public static void Debug(params object[] objects)
	{
		Write(o => o.Debug(objects), LogType.Log, null, objects);
	}

	public static void Info(params object[] objects)
	{
		Write(o => o.Info(objects), LogType.Log, null, objects);
	}

	public static void Warn(params object[] objects)
	{
		Write(o => o.Warn(objects), LogType.Warning, null, objects);
	}

	public static void Error(int errorCode, params object[] objects)
	{
		Write(o => o.Error(errorCode, objects), LogType.Error, "[" + errorCode + "]", objects);
	}

	public static void Error(params object[] objects)
	{
		Error(ErrorCodes.UnityError, objects);
	}

	public static void LogCh(string channel, params object[] objects)
	{
		Write(o => o.LogCh(channel, objects), LogType.Log, channel, objects);
	}

	public static void DebugCh(string channel, params object[] objects)
	{
		Write(o => o.DebugCh(channel, objects), LogType.Log, channel, objects);
	}

	public static void InfoCh(string channel, params object[] objects)
	{
		Write(o => o.InfoCh(channel, objects), LogType.Log, channel, objects);
	}

	public static void WarnCh(string channel, params object[] objects)
	{
		Write(o => o.WarnCh(channel, objects), LogType.Warning, channel, objects);
	}

	public static void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		Write(o => o.ErrorCh(channel, errorCode, objects), LogType.Error, channel + "][" + errorCode, objects);
	}

	public static void ErrorCh(string channel, params object[] objects)
	{
		ErrorCh(channel, ErrorCodes.UnityError, objects);
	}

	/// <summary>
	/// The objects joined with spaces; null shows as "null".
	/// </summary>
	internal static string Join(object[] objects)
	{
		if (objects == null)
		{
			return "null";
		}
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < objects.Length; i++)
		{
			if (i > 0)
			{
				sb.Append(' ');
			}
			sb.Append(objects[i] == null ? "null" : objects[i].ToString());
		}
		return sb.ToString();
	}

	private static void Write(Action<Loggable> write, LogType type, string prefix, object[] objects)
	{
		bool wasWriting = writing;
		writing = true;
		try
		{
			if (outputs == null)
			{
				string line = (prefix == null ? string.Empty : "[" + prefix + "] ") + Join(objects);
				if (type == LogType.Error)
				{
					UnityEngine.Debug.LogError(line);
				}
				else if (type == LogType.Warning)
				{
					UnityEngine.Debug.LogWarning(line);
				}
				else
				{
					UnityEngine.Debug.Log(line);
				}
				return;
			}
			foreach (Loggable output in outputs)
			{
				try
				{
					write(output);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("Logger output " + output.GetType().Name + " failed: " + e.Message);
				}
			}
		}
		finally
		{
			writing = wasWriting;
		}
	}
}
