/*
 * Sets up logging for the app. Init sends logger output to three outputs, routes Unity error logs
 * through ExtraUnityLogHandler, and forwards SwrveLog messages to the analytics channel.
 * StartConsole starts the debug console once, hidden; while the console is visible, touch controls
 * are off and a quick-load transition is held. The static predicates classify log text by prefix
 * or substring, and the handler uses them to drop, relabel or raise each Unity error.
 */
using System;
using comms;
using UnityEngine;

public class WolfLogging
{
	private static Transition.Lock transitionLock;

	public static void Init()
	{
		Loggable[] outputs = new Loggable[3]
		{
			new JBConsoleLogger(),
			new ConsoleLogger(),
			LogstashLogger.Instance
		};
		Logger.Init(outputs);
		Logger.ListenForUnityLogs(ExtraUnityLogHandler);
		SwrveLog.OnLog += SwrveLog_OnLog;
	}

	/// <summary>
	/// Info messages go through LogCh, and the Warning and Error types are both written with
	/// WarnCh; any other type is not logged.
	/// </summary>
	private static void SwrveLog_OnLog(SwrveLog.SwrveLogType type, object message, string tag)
	{
		switch (type)
		{
		case SwrveLog.SwrveLogType.Info:
			Logger.LogCh("analytics", message);
			break;
		case SwrveLog.SwrveLogType.Warning:
			Logger.WarnCh("analytics", message);
			break;
		case SwrveLog.SwrveLogType.Error:
			Logger.WarnCh("analytics", message);
			break;
		}
	}

	public static void StartConsole()
	{
		// Checking JBConsole.instance keeps repeated calls from registering handlers, menus and
		// bindings a second time.
		if (!JBConsole.instance)
		{
			JBConsole.Start();
			JBConsole.instance.Visible = false;
			JBLogger.instance.RecordStackTrace = false;
			JBConsole.instance.OnVisiblityChanged += HandleOnVisiblityChanged;
			JBCVisibleOnPress.RegisterToConsole();
			JBCEmail bugReportEmail = JBCEmail.RegisterToConsole("bug-reports@studio.example", "Insert Bug Name Here");
			bugReportEmail.Inverted = true;
			new DebugConsoleMenus();
			new DebugKeyBindings();
		}
	}

	private static void HandleOnVisiblityChanged()
	{
		if (JBConsole.instance.Visible)
		{
			if (RootUI.Exists)
			{
				RootUI.Instance.TouchControlsEnabled = false;
			}
			// The lock is taken once per visible period and released on hide, so repeated
			// visibility events do not stack transitions.
			if (transitionLock == null)
			{
				transitionLock = Transition.Show(TransitionType.QuickLoad);
			}
		}
		else
		{
			if (RootUI.Exists)
			{
				RootUI.Instance.TouchControlsEnabled = true;
			}
			if (transitionLock != null)
			{
				transitionLock.Release();
				transitionLock = null;
			}
		}
	}

	/// <summary>
	/// Puts the device header block and a newline before the body.
	/// </summary>
	private static string PostFormatter(string body)
	{
		string deviceHeaderInfo = GetDeviceHeaderInfo();
		body = deviceHeaderInfo + "\n" + body;
		return body;
	}

	private static string GetDeviceHeaderInfo()
	{
		string info = string.Empty;
		// If building the header throws, for example from a null session instance or config, the
		// lines already gathered are kept and a failure note is appended.
		try
		{
			info = info + "Device Type: " + SystemInfo.deviceType + "\n";
			info = info + "Device Model: " + WolfDevice.Model + "\n";
			info = info + "Device Name: " + SystemInfo.deviceName + "\n";
			info = info + "Device OS: " + SystemInfo.operatingSystem + "\n";
			if (Session.Instance.Profile != null)
			{
				info = info + "Clide: " + Session.Instance.Profile.Clide + "\n";
			}
			info = info + "Environment: " + EnvironmentPrefs.environment + "\n";
			info += "App Version: 1.0.0.20\n";
			info = info + "CMS Version: " + Config.Shared.version + "\n";
			info = info + "Lang Version: " + Config.LangConfig.version + "\n";
			info += "*****";
		}
		catch (Exception)
		{
			info += "FAILED TO GET DEVICE INFO.\n";
		}
		return info;
	}

	private static void ExtraUnityLogHandler(string logString, string stackTrace, LogType type)
	{
		if (type != LogType.Error && type != LogType.Exception)
		{
			return;
		}
		if (IsIgnoredError(logString))
		{
			return;
		}
		string logLine = Logger.CreateUnityLogString(logString, stackTrace, type);
		int errorHash = Logger.CreateErrorHash(logLine);
		// Only Error and Exception logs reach this point. EGL and Fabric messages are logged with
		// fixed error codes. Any other error becomes an incident unless the config lists its hash
		// as passable, and while the config is not loaded, every such error is raised.
		if (IsEglError(logString))
		{
			Logger.Error(ErrorCodes.EGL_Error, "Egl Error: " + logString);
		}
		else if (IsFabricError(logString))
		{
			Logger.Error(ErrorCodes.Audio, logString);
		}
		else if (Config.Shared == null || Config.Globals == null || !ArrayUtils.Contains(Config.Globals.passableUnityErrorCodes, errorHash))
		{
			ErrorIncident errorIncident = new ErrorIncident(errorHash, null, logLine);
			errorIncident.LogAsError = false;
			errorIncident.ReleatedToAppIntegrity = IsAppIntegrityError(logString);
			errorIncident.ReleatedToWriteProblem = IsWriteError(logString);
			App.Instance.Errors.Throw(errorIncident);
		}
	}

	/// <summary>
	/// Returns false when the shared config or its globals are not loaded.
	/// </summary>
	public static bool IsIgnoredErrorCode(int errorCode)
	{
		com.torvinex.wolf.config.Globals globals = ((Config.Shared != null) ? Config.Shared.globals : null);
		if (globals != null && ArrayUtils.Contains(globals.ignoredErrorCodes, errorCode))
		{
			return true;
		}
		return false;
	}

	public static bool IsIgnoredError(string message)
	{
		if (message.StartsWith("Stale touch detected"))
		{
			return true;
		}
		// Stale touch reports and invalid seek position messages are dropped before any hashing or
		// reporting.
		return message.Contains("invalid seek position");
	}

	public static bool IsAppIntegrityError(string message)
	{
		return message.StartsWith("Inflate Error:");
	}

	public static bool IsEglError(string message)
	{
		if (!message.Contains("EGL_BAD_NATIVE_WINDOW"))
		{
			return message.Contains("[EGL]");
		}
		return true;
	}

	public static bool IsFabricError(string message)
	{
		return message.StartsWith("Fabric:");
	}

	public static bool IsWriteError(string message)
	{
		if (!message.StartsWith("IOException") && !message.StartsWith("UnauthorizedAccessException"))
		{
			return message.StartsWith("Failed to open file at path");
		}
		return true;
	}
}
