using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start object: lives for the whole run. EnsureInit sets up the configs, logging, in-app
/// purchases and the session; when the start scene starts it, the session loads
/// into the game. Errors raised anywhere in the game go through Errors; Restart begins a new
/// session.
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

		private BasicDialog nonCritical;

		private string nonCriticalKey;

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
		/// While the same message is still shown, it is not shown again.
		/// </summary>
		public void ThrowNonCritical(string message, string buttonText)
		{
			Logger.WarnCh(LogChannels.Error, message);
			string key = message + "\n" + buttonText;
			if (nonCritical && !nonCritical.IsClosed && nonCriticalKey == key)
			{
				return;
			}
			nonCriticalKey = key;
			nonCritical = ShowNonCritical(message, buttonText);
		}

		/// <summary>
		/// With a button, the player reloads the game; without, the dialog's own OK closes it.
		/// </summary>
		private BasicDialog ShowNonCritical(string message, string buttonText)
		{
			if (buttonText == null)
			{
				return BasicDialog.Show(message);
			}
			else
			{
				return BasicDialog.Show(message, new Dictionary<string, Action> { { buttonText, () => Instance.RestartWithTransition() } });
			}
		}
	}

	private const string AppVersion = "1.0.0.20";

	private const string AppVersionKey = "app-version";

	/// <summary>
	/// The game's page in the app store, where the player rates it or updates it.
	/// </summary>
	public const string StoreUrl = "market://details?id=com.torvinex.wolf";

	public static App Instance { get; private set; }

	public ErrorHandler Errors { get; private set; }

	private bool? appVersionChanged;

	private PromoCode.Attribution attribution;

	/// <summary>
	/// The ApeLink host; the debug console's menu joins it once the console has started.
	/// </summary>
	public com.torvinex.apelink.ApeLink ApeLink { get; private set; }

	private bool apeLinkHasConsole;

	/// <summary>
	/// The last session whose sign-in and sync were followed up (attribution, deep links, the
	/// device's fingerprint).
	/// </summary>
	private Session followedUpSession;

	public static void EnsureInit()
	{
		if (Instance != null)
		{
			if (!Session.Exists)
			{
				Session.Create();
			}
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
		DidAppVersionChange();
		InitConfigs();
		InitSession();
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
		Config.GameHandle = new GameConfigHandle(Config.Root);
		Config.LangHandle = new LangConfigHandle(Config.Root);
		Config.NewsHandle = new NewsConfigHandle(Config.Root);
		Config.LiveHandle = new LiveConfigHandle(Config.Root);
		Logger.InfoCh(LogChannels.Config, "Configs: game " + Config.GameHandle.VersionForServer + ", lang " + Config.LangHandle.VersionForServer + ", news " + Config.NewsHandle.VersionForServer + ", live " + Config.LiveHandle.VersionForServer);
	}

	/// <summary>
	/// Logging, in-app purchases and the session, once the configs are there (the remote log
	/// output reads them).
	/// </summary>
	private void InitSession()
	{
		LogstashLogger.Instance.ServerHostname = AppConfig.Selected().logHost;
		LogstashLogger.Instance.ServerPort = AppConfig.Selected().logPort;
		WolfLogging.Init();
		if (DeviceSettings.ShowPerformance)
		{
			PerformanceMonitor.Toggle();
		}
		Yodo1U3dSDK.setProductsDataDelegate(WolfIAP.OnQueryYodo1SucceededEvent);
		Yodo1U3dSDK.setPurchaseDelegate((paid, errorCode, errorMessage, product) => {
			if (paid)
			{
				WolfIAP.OnPurchaseSucceededEvent(product);
			}
			else
			{
				WolfIAP.OnPurchaseFailedEvent(errorCode, errorMessage);
			}
		});
		WolfIAP.Initialise();
		com.torvinex.wolf.push.PushNotificationUtils.Instance = new com.torvinex.wolf.push.IosPushNotification();
		Session session = Session.Create();
		attribution = new PromoCode.Attribution();
		attribution.Init(new PromoCode.PromoCodes(), gameObject, session);
		ApeLink = new com.torvinex.apelink.ApeLink();
	}

	/// <summary>
	/// Once a session has signed in and synced, attribution rewards and deep links are checked and
	/// the device's fingerprint is sent. The debug console, once started, joins ApeLink.
	/// </summary>
	private void Update()
	{
		if (!apeLinkHasConsole && JBConsole.instance)
		{
			apeLinkHasConsole = true;
			ApeLink.RegisterModule(new com.torvinex.apelink.ApeLinkJBConsoleModule());
		}
		if (Session.Exists && Session.Instance.CommsLoginFinished && followedUpSession != Session.Instance)
		{
			followedUpSession = Session.Instance;
			attribution.UpdateAndRewardAttributionIfAvailable();
			WolfSocial.DeepLinkingCheck();
			UserFingerPrintingUtils.SendFingerPrint();
		}
	}

	/// <summary>
	/// The start scene's start: a session nothing has started or given a profile yet loads into
	/// the game.
	/// </summary>
	private void Start()
	{
		if (Session.Exists && !Session.Instance.Started && !Session.HasProfile)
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
		WorldView.ClearCurrent();
		yield return new WaitForEndOfFrame();
		TileWorld.Primary = null;
		Errors = new ErrorHandler();
		Session.Create().StartPlaying();
		yield return null;
		if (transition != null)
		{
			transition.Release();
		}
	}
}
