/*
 * Implements Loggable by joining the arguments with Logger.Join and writing one Unity log entry
 * per call. Warnings go to LogWarning, errors to LogError, and everything else to Log. Channel
 * variants put the channel in square brackets in front, and error variants add the code, e.g.
 * ErrorCh("net", 5, "x") writes "[net][5] x" at error level.
 */
using UnityEngine;

/// <summary>
/// Writes log messages to the Unity log, one line each: level, channel, then the message. Debug
/// messages are left out.
/// </summary>
public class ConsoleLogger : Loggable
{
	public void Init()
	{
	}

	public void Log(params object[] objects)
	{
		UnityEngine.Debug.Log(Logger.Join(objects));
	}

	/// <summary>
	/// Debug and DebugCh discard their arguments.
	/// </summary>
	public void Debug(params object[] objects)
	{
	}

	public void Warn(params object[] objects)
	{
		UnityEngine.Debug.LogWarning(Logger.Join(objects));
	}

	public void Info(params object[] objects)
	{
		UnityEngine.Debug.Log(Logger.Join(objects));
	}

	public void Error(int errorCode, params object[] objects)
	{
		UnityEngine.Debug.LogError("[" + errorCode + "] " + Logger.Join(objects));
	}

	public void LogCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.Log("[" + channel + "] " + Logger.Join(objects));
	}

	public void DebugCh(string channel, params object[] objects)
	{
	}

	public void InfoCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.Log("[" + channel + "] " + Logger.Join(objects));
	}

	public void WarnCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.LogWarning("[" + channel + "] " + Logger.Join(objects));
	}

	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		UnityEngine.Debug.LogError("[" + channel + "][" + errorCode + "] " + Logger.Join(objects));
	}
}
