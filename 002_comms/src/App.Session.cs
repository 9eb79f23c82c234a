using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class App
{
	public partial class ErrorHandler
	{
		/// <summary>
		/// With a button, the player reloads the game; without, the dialog's own OK closes it.
		/// </summary>
		partial void ShowNonCritical(string message, string buttonText)
		{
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

	private const string LocalEnvironment = "local";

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

	partial void InitSession()
	{
		// A local environment has no remote log service: its error reports stay on the device.
		LogstashLogger.SendOnError = AppConfig.Selected().logEnv != LocalEnvironment;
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
}
