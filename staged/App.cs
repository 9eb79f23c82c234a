using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start object: lives for the whole run. EnsureInit sets up logging, the configs, in-app
/// purchases and the session; when the start scene starts it, the session loads into the game.
/// Errors raised anywhere in the game go through Errors; Restart begins a new session.
/// </summary>
public class App : MonoBehaviour
{
	/// <summary>
	/// Errors raised by the game: critical ones (Throw) stop play until the player restarts;
	/// non-critical ones (ThrowNonCritical) tell the player and let play go on.
	/// </summary>
	public class ErrorHandler
	{
		private ErrorIncident shown;

		public void Throw(ErrorIncident incident)
		{
			if (incident.LogAsError)
			{
				Logger.ErrorCh(LogChannels.Error, incident.Code, incident.Message);
			}
			else
			{
				Logger.WarnCh(LogChannels.Error, incident.ToString());
			}
			if (shown != null)
			{
				return;
			}
			shown = incident;
			incident.Show();
		}

		/// <summary>
		/// buttonText names the button that reloads the game; without it the message only informs.
		/// </summary>
		public void ThrowNonCritical(string message, string buttonText)
		{
			Logger.WarnCh(LogChannels.Error, message);
			if (buttonText == null)
			{
				BasicDialog.Show(message);
			}
			else
			{
				BasicDialog.Show(message, new Dictionary<string, Action> { { buttonText, () => Instance.RestartWithTransition() } });
			}
		}
	}

	private const string AppVersion = "1.0.0.20";

	private const string AppVersionKey = "app-version";

	private const string LocalEnvironment = "local";

	public static App Instance { get; private set; }

	public ErrorHandler Errors { get; private set; }

	private bool? appVersionChanged;

	public static void EnsureInit()
	{
		if (Instance != null)
		{
			return;
		}
		new GameObject("App").AddComponent<App>();
	}

	/// <summary>
	/// The configs (the remote log output reads them), logging, and in-app purchases once for the
	/// run, then the session.
	/// </summary>
	private void Init()
	{
		Logger.InfoCh(LogChannels.Loading, "App starting, version " + AppVersion);
		InitConfigs();
		// A local environment has no remote log service: its error reports stay on the device.
		LogstashLogger.SendOnError = AppConfig.Selected().logEnv != LocalEnvironment;
		WolfLogging.Init();
		WolfIAP.Initialise();
		Session.Create();
	}

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		Errors = new ErrorHandler();
		Init();
	}

	/// <summary>
	/// The start scene's start: a session nothing has started yet loads into the game.
	/// </summary>
	private void Start()
	{
		if (Session.Exists && !Session.Instance.Started)
		{
			Session.Instance.StartPlaying();
		}
	}

	/// <summary>
	/// Ends the session and begins a new one that loads into the game again; the transition, if
	/// given, stays up until the new session's loading takes over.
	/// </summary>
	public void Restart(Transition.Lock transition = null)
	{
		Logger.InfoCh(LogChannels.Loading, "Restarting");
		Errors = new ErrorHandler();
		StartCoroutine(RestartTask(transition));
	}

	public void RestartWithTransition()
	{
		Restart(Transition.Show(TransitionType.Default));
	}

	private IEnumerator RestartTask(Transition.Lock transition)
	{
		if (Session.Exists)
		{
			Session.Instance.Destroy();
		}
		yield return null;
		Config.LiveHandle.Reset();
		Session.Create().StartPlaying();
		yield return null;
		if (transition != null)
		{
			transition.Release();
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Whether this run is the first since the app was installed or updated; cached configs saved
	/// by another version are not used.
	/// </summary>
	public bool DidAppVersionChange()
	{
		if (!appVersionChanged.HasValue)
		{
			appVersionChanged = PlayerPrefs.GetString(AppVersionKey, null) != AppVersion;
			PlayerPrefs.SetString(AppVersionKey, AppVersion);
			PlayerPrefs.Save();
		}
		return appVersionChanged.Value;
	}

	private static void InitConfigs()
	{
		Config.GameHandle = new ConfigHandle<com.torvinex.wolf.config.GameConfig>(Config.Root);
		Config.LangHandle = new LangConfigHandle(Config.Root);
		Config.NewsHandle = new NewsConfigHandle(Config.Root);
		Config.LiveHandle = new ConfigHandle<com.torvinex.wolf.liveconfig.LiveConfig>(Config.Root);
		Logger.InfoCh(LogChannels.Config, "Configs: game " + Config.GameHandle.VersionForServer + ", lang " + Config.LangHandle.VersionForServer + ", news " + Config.NewsHandle.VersionForServer + ", live " + Config.LiveHandle.VersionForServer);
	}
}
