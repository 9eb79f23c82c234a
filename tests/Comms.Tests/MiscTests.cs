/*
 * Covers the game's side services, each reached through its own entry point, in a game started by
 * StartGame against the server the constructor starts. The services are in-app purchases and lost
 * orders through the payment class, promo codes and deep links, the client-version upgrade dialog,
 * push registration, the device fingerprint, error reports to a local log service, the privacy
 * links and the debug console. Checks read the captured log, the requests the server received, or
 * the dialog now on top of RootUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.push;
using logservice;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// Purchases, lost orders, promo codes, push, device ids, remote logs and the debug console,
	/// each through its own entry point, in a game started as the start program starts it.
	/// </summary>
	[Collection("game")]
	public class MiscTests : GameTest
	{
		/// <summary>
		/// The payment class holds its products and lost orders statically, so both are cleared
		/// before each test sets its own.
		/// </summary>
		public MiscTests()
		{
			StartServer();
			Yodo1U3dPayment.SetProducts(null);
			Yodo1U3dPayment.SetLossOrders(null);
		}

		[Fact]
		public void APurchaseIsAnsweredUnpaidAndTakesTheFailurePath()
		{
			StartGame();
			Yodo1U3dPayment.SetProducts(new List<Yodo1U3dProductData> {
				new Yodo1U3dProductData { ProductId = "sku-gems-small", Price = "4.99", Currency = "USD", PriceDisplay = "$4.99" }
			});
			Yodo1U3dPayment.requestProductsData();
			// Requesting product data feeds the product into the shared config, so the SKU's price
			// string becomes the display price "$4.99".
			Assert.Equal("$4.99", Config.Shared.GetInAppPurchaseSkuById("sku-gems-small").GetPriceStr());

			Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(Config.Shared.GetInAppPurchaseBundleById("bundle-gems-small"), null, null, "shop"));
			// The payment answers this SKU as unpaid, so the purchase ends on the failure event,
			// and the transition lock must afterwards be null.
			RunUntil(() => log.Exists(l => l.Contains("OnPurchaseFailedEvent")));

			Assert.Contains(log, l => l.Contains("Yodo1 pay sku-gems-small: unpaid"));
			Assert.Null(WolfIAP.transitionLock);
		}

		[Fact]
		public void LostOrdersAreCheckedWithTheServerAfterSync()
		{
			// Lost orders are set before StartGame because they are checked while the game starts.
			Yodo1U3dPayment.SetLossOrders(new List<Yodo1U3dProductData> { new Yodo1U3dProductData { ProductId = "sku-gems-large", OrderId = "order-1" } });
			StartGame();
			Assert.Contains(log, l => l.Contains("Check Order Dropping"));
			// The test passes only once the server has received a checkOrderDropping request, and
			// that list is read under the lock on server.Players.
			RunUntil(() => { lock (server.Players) { return Me.Received.Exists(r => r.checkOrderDropping != null); } });
		}

		[Fact]
		public void APromoCodeIsRedeemedThroughTheServer()
		{
			StartGame();
			RespRedeemPromoCode.RedeemPromoCodeResult? result = null;
			new PromoCode.PromoCodes().Redeem("WELCOME", r => result = r);
			// The test passes as soon as the server's answer reaches the callback; the result
			// value itself is not checked.
			RunUntil(() => result.HasValue);
		}

		[Fact]
		public void AServerThatWantsANewerClientSendsThePlayerToTheStorePage()
		{
			StartGame();
			// Raising the required client version makes the server's next answer demand an
			// upgrade, which shows a BasicDialog whose Continue button opens the store page.
			server.RequiredClientVersion = "1.0.0.21";
			new PromoCode.PromoCodes().Redeem("WELCOME", r => { });
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);

			BasicDialog upgrade = (BasicDialog)RootUI.Instance.GetCurrentDialog();
			UICamera.Notify(upgrade.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == "Continue").gameObject, "OnClick", null);
			Assert.Contains("OpenURL: market://details?id=com.torvinex.wolf", log);
		}

		[Fact]
		public void AfterAnErrorAndItsRestartTheUpgradeRequiredAnswerShowsItsDialog()
		{
			StartGame();
			// Logging an error brings up an error dialog straight away, and its Restart button
			// restarts the session; frames then run until login has finished and the home land is
			// shown.
			Debug.LogError("save failed");
			BasicDialog error = (BasicDialog)RootUI.Instance.GetCurrentDialog();
			UICamera.Notify(error.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == "Restart").gameObject, "OnClick", null);
			RunUntil(() => Session.Exists && Session.Instance.CommsLoginFinished && Session.Instance.Scenes.AtHomeLand());

			// The upgrade answer must still show its dialog in the restarted session.
			server.RequiredClientVersion = "1.0.0.21";
			new PromoCode.PromoCodes().Redeem("WELCOME", r => { });
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);
			Assert.Contains(RootUI.Instance.GetCurrentDialog().GetComponentsInChildren<ButtonSymbol>(), b => b.InternalLabels[0].text == "Continue");
		}

		[Fact]
		public void ADeepLinkRedeemsItsPromoCode()
		{
			List<string> redeemed = new List<string>();
			PromoCode.DeepLinking deepLinking = new PromoCode.DeepLinking();
			deepLinking.Init(new RecordingPromoCodes(redeemed));
			deepLinking.RedeemPromoCode(new Dictionary<string, string> { { "promoCode", "FRIEND" }, { "source", "link" } });
			// A link without a promoCode entry redeems nothing, so only FRIEND is recorded.
			deepLinking.RedeemPromoCode(new Dictionary<string, string> { { "source", "link" } });
			Assert.Equal(new[] { "FRIEND" }, redeemed);
		}

		[Fact]
		public void APlayerWhoSaidYesRegistersThisDeviceForPush()
		{
			StartGame();
			// Registration is remembered only after the player has confirmed push and the
			// registration has completed, which takes frames.
			Assert.False(PushNotificationUtils.CanRememberThatWeRegisteredForPushOnThisDevice());
			Profile.ConfirmPushNotification();
			PushNotificationUtils.RegisterForRemoteNotification();
			RunUntil(() => PushNotificationUtils.CanRememberThatWeRegisteredForPushOnThisDevice());
		}

		[Fact]
		public void TheFingerprintGoesOutOnceTheAdvertisingIdArrives()
		{
			StartGame();
			UserFingerPrintingUtils.SendFingerPrint();
			// Off Android the identity interface is missing, so the fingerprint waits;
			// broadcasting RecieveAdvertisingId supplies the id, and the fingerprint is then
			// logged with it.
			Assert.Contains(log, l => l.Contains("Couldn't get the AndroidJNI interface for Android-Identity"));
			AndroidIdentity.GetInstance().gameObject.BroadcastMessage("RecieveAdvertisingId", "ad-id-1", SendMessageOptions.RequireReceiver);
			Assert.Equal("ad-id-1", UserFingerPrintingUtils.GetAdvertisingId());
			Assert.Contains(log, l => l.Contains("User Fingerprint") && l.Contains("ad-id-1"));
		}

		[Fact]
		public void AnErrorReachesTheLogServiceOnThisMachine()
		{
			// The log service's sender is made once a run; an earlier test's game left it mid-send.
			typeof(LogstashLogger).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The selected config's log port is shared by later tests, so it is saved here and
			// restored in finally.
			int port = AppConfig.Selected().logPort;
			// LogService(0) listens on a port the system picks, and that port is written into the
			// config before StartGame so the game's logger sends its reports here.
			LogService logService = new LogService(0);
			logService.Start();
			AppConfig.Selected().logPort = logService.Port;
			try
			{
				StartGame();
				Assert.Equal("127.0.0.1", LogstashLogger.Instance.ServerHostname);
				Logger.Error(97, "purchase check failed");
				// The report must carry both the message and the error code 97 as a JSON string
				// field.
				RunUntil(() => { lock (logService.Reports) { return logService.Reports.Exists(r => r.Contains("purchase check failed") && r.Contains("\"errorCode\":\"97\"")); } });
				// The report the service took is not kept to be sent again at the next launch.
				RunUntil(() => !System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "crashlog/crashlog.bytes")));
			}
			finally
			{
				AppConfig.Selected().logPort = port;
				logService.Stop();
			}
		}

		[Fact]
		public void ThePrivacyButtonOpensThePolicyPage()
		{
			StartGame();
			Transition.Show();
			// Transition.Show puts the transition screen up so that its PrivacyButton under
			// Persisted UI can be clicked, and the click opens an http link.
			UICamera.Notify(GameObject.Find("Persisted UI").GetComponentInChildren<Transition>().PrivacyButton.gameObject, "OnClick", null);
			Assert.Contains(log, l => l.StartsWith("OpenURL: http"));
		}

		[Fact]
		public void TheAccountSettingsHideWhatIsSwitchedOffAndOpenThePolicyPage()
		{
			StartGame();
			Transform account = SettingsDialog.Show().transform.Find("Frame/Pages/Account");
			// One frame runs so the account page applies which of its entries are switched on:
			// CDKey is shown and GoogleLogin is hidden.
			PlayerLoop.RunFrame();
			Assert.True(account.Find("CDKey").gameObject.activeSelf);
			Assert.False(account.Find("GoogleLogin").gameObject.activeSelf);
			Assert.DoesNotContain(log, l => l.StartsWith("OpenURL: http"));
			UICamera.Notify(account.Find("Privacy").gameObject, "OnClick", null);
			Assert.Contains(log, l => l.StartsWith("OpenURL: http"));
		}

		[Fact]
		public void TheHomeWorldsLoadIsTimed()
		{
			StartGame();
			// Loading the home world logs a Load time line that names the world.
			Assert.Contains(log, l => l.Contains("Load time") && l.Contains("world-"));
		}

		[Fact]
		public void TheDebugConsolesMenuRunsThroughApeLink()
		{
			StartGame();
			WolfLogging.StartConsole();
			// A frame runs after StartConsole so the console's menu is in place before the views
			// are read.
			PlayerLoop.RunFrame();
			Assert.Contains(App.Instance.ApeLink.GetViews(), v => v.id == "JBConsole/Debug/Troop_animations");
			// Running the Troop_animations command adds a TroopBattleAnimationTester to the App
			// object.
			Assert.True(App.Instance.ApeLink.RunCommand("JBConsole/Debug/Troop_animations", null, null));
			Assert.NotNull(App.Instance.GetComponent<TroopBattleAnimationTester>());
		}

		[Fact]
		public void ThePerformanceOverlayTogglesOnAndOff()
		{
			// Toggle returns true when it turns the overlay on; after the second toggle and a
			// frame, the MemoryMonitor object no longer has the component.
			Assert.True(PerformanceMonitor.Toggle());
			PlayerLoop.RunFrame();
			PerformanceMonitor.Toggle();
			PlayerLoop.RunFrame();
			Assert.False(GameObject.Find("MemoryMonitor").GetComponent<PerformanceMonitor>());
		}

		/// <summary>
		/// Records each code it is asked to redeem and answers Ok at once, so DeepLinking can be
		/// checked without a server.
		/// </summary>
		private class RecordingPromoCodes : PromoCode.IPromoCodes
		{
			private readonly List<string> redeemed;

			public RecordingPromoCodes(List<string> redeemed)
			{
				this.redeemed = redeemed;
			}

			public void Redeem(string promoCode, Action<RespRedeemPromoCode.RedeemPromoCodeResult> callback)
			{
				redeemed.Add(promoCode);
				callback(RespRedeemPromoCode.RedeemPromoCodeResult.Ok);
			}
		}
	}
}
