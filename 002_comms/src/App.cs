using UnityEngine;

/// <summary>
/// The start object: lives for the whole run. EnsureInit sets up the configs, logging, in-app
/// purchases and the session (App.Session.cs); when the start scene starts it, the session loads
/// into the game. Errors raised anywhere in the game go through Errors; Restart begins a new
/// session.
/// </summary>
public partial class App : MonoBehaviour
{
	/// <summary>
	/// Errors raised by the game: critical ones (Throw) stop play until the player restarts;
	/// non-critical ones (ThrowNonCritical) tell the player and let play go on.
	/// </summary>
	public partial class ErrorHandler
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
			ShowNonCritical(message, buttonText);
		}

		partial void ShowNonCritical(string message, string buttonText);
	}

	private const string AppVersion = "1.0.0.20";

	private const string AppVersionKey = "app-version";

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
		Logger.InfoCh(LogChannels.Loading, "App starting, version " + AppVersion);
		InitConfigs();
		InitSession();
	}

	/// <summary>
	/// Logging, in-app purchases and the session, once the configs are there (the remote log
	/// output reads them).
	/// </summary>
	partial void InitSession();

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
		Config.GameHandle = new GameConfigHandle(Config.Root);
		Config.LangHandle = new LangConfigHandle(Config.Root);
		Config.NewsHandle = new NewsConfigHandle(Config.Root);
		Config.LiveHandle = new LiveConfigHandle(Config.Root);
		Logger.InfoCh(LogChannels.Config, "Configs: game " + Config.GameHandle.VersionForServer + ", lang " + Config.LangHandle.VersionForServer + ", news " + Config.NewsHandle.VersionForServer + ", live " + Config.LiveHandle.VersionForServer);
	}
}
