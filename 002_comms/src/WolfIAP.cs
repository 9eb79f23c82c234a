/*
 * Runs in-app purchasing from one static class. Initialise requests product data, and
 * OnQueryYodo1SucceededEvent fills Prices. StartPurchaseTask asks the server to start a purchase
 * and, if the reply is OK, uses the cached price to launch payment. The store callbacks hide the
 * loading transition, and a success goes through Consume to a ConsumePurchaseCommand, which is
 * queued until a profile exists. OnConsumeFinished then applies each purchase the server
 * confirmed, updating spend stats and analytics, and shows a dialog for a stale receipt or a
 * failed validation. All state is static (transitionLock, purchaseInProgress, Prices and the last
 * start time), so every caller shares one purchase flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;

using UnityEngine;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;


public static class WolfIAP {
	/// <summary>
	/// Held while the loading transition is up. ShowTransition replaces it and HideTransition
	/// releases and clears it, so this class holds at most one lock at a time.
	/// </summary>
	public static Transition.Lock transitionLock = null;
	private static bool alreadyInitialised = false;
	/// <summary>
	/// Set only by the billing callbacks. A repeat Initialise queries inventory only while this is
	/// true.
	/// </summary>
	private static bool billingSupported = false;
	/// <summary>
	/// Store product data keyed by config SKU id, filled by OnQueryYodo1SucceededEvent. Until that
	/// runs, GetPriceStr returns null and StartPurchaseTask stops before payment.
	/// </summary>
	public static Dictionary<string, Yodo1U3dProductData> Prices = new Dictionary<string, Yodo1U3dProductData>();

	/// <summary>
	/// PlayerPrefs key marking that this device has consumed a purchase; it decides whether the
	/// FirstPayment event fires.
	/// </summary>
	private const string PREF_HAS_MADE_IAP_BEFORE = "HasMadeIAPBefore";
	/// <summary>
	/// Raised by OnConsume with the SKU id. It starts as an empty delegate, so raising it needs no
	/// null check.
	/// </summary>
	public static event Action<string> PurchaseConsumed = delegate {};
	/// <summary>
	/// Throttle timestamp for StartPurchaseTask. It starts at DateTime's default value, so the
	/// first call always passes the two-second check.
	/// </summary>
	private static DateTime lastStartPurcahseTime;
	
	/// <summary>
	/// Set by StartPurchaseTask just before the server request. OnPurchaseSucceededEvent only
	/// checks it for null.
	/// </summary>
	private static InAppPurchaseBundle purchaseInProgress = null;

	/// <summary>
	/// Skips setup when every configured SKU resolves to an empty Google Play SKU; an empty SKU
	/// list also counts, since All returns true. Otherwise the first call only marks the class as
	/// initialised and later calls re-query inventory if billing was reported as supported. Both
	/// paths then request product data from the payment SDK.
	/// </summary>
	public static void Initialise() {
		InAppPurchaseSku[] skus = Config.Shared.inAppPurchaseSkus;
		if (skus.All(sku => string.IsNullOrEmpty(ConfigUtils.Resolve(sku.googlePlaySku)))) {
			Logger.InfoCh("iap", "Not initializing IAP, no SKUs for this platform");
			return;
		}
		Logger.InfoCh("iap", "Initialize", alreadyInitialised);
		if (!alreadyInitialised) {
			alreadyInitialised = true;
			foreach (var sku in Config.Shared.inAppPurchaseSkus) {
			}
		} else {
			if (billingSupported) {
				QueryInventory();
			}
		}

		Yodo1U3dPayment.requestProductsData();
	}


	/// <summary>
	/// Fixed to Google Play whatever the device.
	/// </summary>
	public static StoreType GetStoreType() {
		return StoreType.GOOGLE_PLAY;
	}



	/// <summary>
	/// Marks billing as available and queries inventory at once; OnBillingNotSupportedEvent clears
	/// the flag again.
	/// </summary>
	static void OnBillingSupportedEvent() {
		Logger.DebugCh("iap", "Billing supported event");
		billingSupported = true;
		QueryInventory();
	}

	/// <summary>
	/// Collects the config ids (not the platform ids) of SKUs whose Google Play SKU resolves to a
	/// non-empty value, and only logs them.
	/// </summary>
	private static void QueryInventory() {
		var skus = Config.Shared.inAppPurchaseSkus
			.Where((skuConfig) => {
				var googlePlaySkuId = ConfigUtils.Resolve(skuConfig.googlePlaySku);
				return !string.IsNullOrEmpty(googlePlaySkuId);
			})
			.Select((skuConfig) => skuConfig.id)
			.ToArray();

		Logger.InfoCh("iap",
			"Querying inventory of IAPs: ", String.Join(", ", skus));
	}

	static void OnBillingNotSupportedEvent(string errorMessage) {
		billingSupported = false;
		Logger.WarnCh("iap", "Got OnBillingNotSupportedEvent ", errorMessage);
	}

	public static void OnQueryInventoryFailedEvent(string errorMessage) {
		Logger.WarnCh("iap", "Got OnQueryInventoryFailedEvent ", errorMessage);
	}

	/// <summary>
	/// Ignores the bundle and returns the current profile's Clide, so every bundle gets the same
	/// payload for a given profile.
	/// </summary>
	public static string GetDeveloperPayload(this InAppPurchaseBundle bundle) {
		return Session.Instance.Profile.Clide;
    }

    /// <summary>
    /// Looks up the display price in Prices by config SKU id. Returns null when products have not
    /// been fetched or the id was not matched.
    /// </summary>
    public static string GetPriceStr(this InAppPurchaseSku sku)
    {
        string priceModal = null;
        Yodo1U3dProductData value;
        if (Prices.TryGetValue(sku.id, out value))
        {
            priceModal = value.PriceDisplay;
        }
        return priceModal;
    }

    /// <summary>
    /// Coroutine for one purchase: it throttles, builds analytics parameters, asks the server to
    /// start the purchase and, only after an OK reply, hands the SKU to the payment SDK. bundle
    /// must not be null, because it is dereferenced once the throttle check passes.
    /// </summary>
    public static IEnumerator StartPurchaseTask(InAppPurchaseBundle bundle, UserTimeline timeline, TimeLimitedBundle timeLimitedBundle, string trafficSource) {
		Logger.DebugCh("iap", "Start purchase task " + (bundle == null ? "NO BUNDLE" : bundle.id) + " traffic source " + trafficSource);
		var now = DateTime.Now;
		var sincelast = now - lastStartPurcahseTime;
		// Drops a call made within two seconds of the last accepted one. For example, taps at 0.0
		// s and 1.5 s launch one purchase. A dropped call does not move the timestamp.
		if (sincelast.TotalSeconds < 2) {
			Logger.Debug("StartPurchaseTask too soon since last call. CANCELLED.");
			yield break;
		}
		lastStartPurcahseTime = now;
		
		var parameters = new Dictionary<string, string> {
			{ "iap_bundle", bundle.id },
			{ "iap_sku", bundle.sku_id },
		};
		
		if (timeline != null) {
			parameters["iap_timeline"] = timeline.Template.id;
            DateTime? nextEvent = timeline.NextEvent;
            if (nextEvent.HasValue) {
            	// Seconds from the server's current time to the timeline's next event; an event 90
            	// s away gives 90.
            	parameters["ig_time_taken"] = (timeline.NextEvent.Value - ServerTime.Instance.GetCurrentTime()).TotalSeconds.ToString();
            }
			Analytics.AddBundleParameters(parameters, timeline.Template, timeline.StepTemplate);
		}
		
		if (timeLimitedBundle != null) {
			Analytics.AddTimeLimitedBundleParameters(parameters, timeLimitedBundle);
		}

		if (!string.IsNullOrEmpty(trafficSource)) {
			parameters["ig_traffic_source"] = trafficSource;
		}
		
		var sku = bundle.sku;
		if (sku != null) {
			// Nominal USD cents from config, not the store's localised price.
			parameters["iap_usd_cents"] = sku.nominalUsdCentsValue.ToString();
		}
		
		purchaseInProgress = bundle;

		// Polled below and written by the command callbacks. Complete flips on either reply so the
		// wait can end, and OK records which reply came.
		var startPurchaseComplete = false;
		var startPurchaseOK = false;
		comms.StartPurchaseCommand.Request(bundle, timeLimitedBundle,
		                                   (resp) => {
			startPurchaseOK = true;
			startPurchaseComplete = true;
		}, () => {
			startPurchaseOK = false;
			startPurchaseComplete = true;
		});
		
		Analytics.TrackEvent("iap.buy", parameters);
		
		// The failure paths below and the store callbacks hide this transition.
		ShowTransition();
		
		// Asks the network layer to send queued traffic as soon as possible, so the start-purchase
		// reply is not held back.
		Session.Instance.Network.FlushASAP();

        // Short fixed pause. The loop below then checks once per frame with no timeout, so the
        // coroutine waits until one of the two callbacks fires.
        yield return new WaitForSeconds(0.25f);

		// Wait for the start purchase task to complete
		while (!startPurchaseComplete) {
			yield return null;
		}

		if (!startPurchaseOK) {
			HideTransition();
			Logger.InfoCh("iap", "Not continuing with purchase as StartPurchaseCommand wasn't happy");
			yield break;
		}
		
		// Payment needs the fetched price and currency. If the SKU is missing from Prices, the
		// purchase stops here with the transition hidden and the SDK never called.
		Yodo1U3dProductData details = null;
		if (Prices.TryGetValue(bundle.sku.id, out details))
		{
			var paras = new Dictionary<string, object>();
			paras["bundleId"] = bundle.id;
			paras["currency"] = details.Currency;
			paras["amount"] = details.Price;
			paras["clientId"] = Session.Instance.Profile.Clide;
			// Extra is a JSON object with bundleId, currency, amount and clientId, passed to the
			// SDK with the SKU id.
			string extra = Yodo1JSON.JSONObject.Serialize(paras);
			Logger.InfoCh("iap", "Extra: " + extra);
			Yodo1SDKLauncher.Pay(bundle.sku.id, extra);
		}
		else
		{
			HideTransition();
			Logger.WarnCh("iap", "No price details for sku ", bundle.sku.id);
		}
	}

    static void SafeErrorSkuDetails(InAppPurchaseBundle bundle) {
		try {
		} catch (Exception e) {
			Logger.ErrorCh("iap", (int)ClientErrorCodes.IAP_SkuDetailsSerializeFailed, "Can not Serialize prizes data, we did not get SKU details " + e.Message);
		}
	}
	
	
	
	
	/// <summary>
	/// Store success callback. It hides the transition, logs a warning if no purchase was started,
	/// then consumes. When the feature flag is on, it throws before Consume to simulate an error,
	/// so the purchase is not consumed here.
	/// </summary>
	public static void OnPurchaseSucceededEvent(Yodo1U3dProductData productID) {
		
		Logger.DebugCh("iap", "purchase succeeded event " + productID);

		HideTransition();

		if (purchaseInProgress == null) {
			Logger.WarnCh("iap", (int)ClientErrorCodes.IAP_NoPurchaseInProgress, "Got OnPurchaseSucceededEvent without purchase in progress!");
		}

		if (GameFeatures.Instance.IAP_ErrorBeforeServerConsumes) {
			throw new System.Exception("IAP - feature flag requested to simulate an error after purchase");
		}

		Consume(productID);
	}

	/// <summary>
	/// For purchases waiting on approval: hides the transition and shows a dialog with one button.
	/// dialog is assigned after Show returns, and the Close handler reads the captured variable
	/// when pressed.
	/// </summary>
	static void OnPurchaseDeferredEvent(string purchase) {
		Logger.InfoCh("iap", "OnPurchaseDeferredEvent " + JsonWriter.Serialize(purchase));
		HideTransition();
		
		BasicDialog dialog = null;
		
		var data = new BasicDialog.DialogData();
		data.Headline = Lang.Tran("iap-deferred-title", "Waiting for approval");
		data.Body = Lang.Tran("iap-deferred-body", "Waiting for approval for the transaction.");
		data.Buttons = new Dictionary<string, Action>() {
			{ "Close", delegate {
				dialog.Close();
			} }
		};
		dialog = BasicDialog.Show(data);
	}
	
	/// <summary>
	/// Hides the transition and shows a translated failure dialog with the error message filled in.
	/// Positive error codes go to the warning log; zero or negative codes go through LogstashLogger
	/// with the IAP_OnPurchaseFailedEvent code.
	/// </summary>
	public static void OnPurchaseFailedEvent(int errorCode, string errorMessage) {
		Logger.InfoCh("iap", "OnPurchaseFailedEvent " + errorCode + " " + errorMessage);
		HideTransition();
		
		var title = Lang.Tran("iap-failed-title", "Sorry!");
		var headline = Lang.Tran("iap-failed", null); // If we can't translate the general failed message, just give nothing.
		var body = Lang.Tran("iap-failed-body", "error", errorMessage, "Don't worry, you have not been charged!");
		var data = new BasicDialog.DialogData("title-headline-2") {
			Title = title,
			Headline = headline,
			Body = body,
		};
		BasicDialog.Show(data);
		
		if (errorCode > 0) {
			Logger.WarnCh("iap", "Got OnPurchaseFailedEvent ", errorCode, errorMessage);
		} else {
			LogstashLogger.Instance.SendMessageWithJBLog(
				"Got OnPurchaseFailedEvent " + errorCode + " " + errorMessage,
				new Dictionary<string, string> {
					{"errorCode", ((int)ClientErrorCodes.IAP_OnPurchaseFailedEvent).ToString()}
				});
		}
	}
	
	
	
	
	/// <summary>
	/// Sends the consume command at once when a profile exists. Otherwise it queues the command as
	/// a canvas callback on the session queues.
	/// </summary>
	static void Consume(Yodo1U3dProductData purchase) {
		if (Session.HasProfile) {
			Logger.InfoCh("iap", "Consume NOW! ", JsonWriter.Serialize(purchase));
			comms.ConsumePurchaseCommand.CreateAndExecute(purchase);
		} else {
			Logger.InfoCh("iap", "Consume on battle queue, once we have profile ", JsonWriter.Serialize(purchase));
			Session.Instance.Queues.QueueCanvas((hud) => {
				comms.ConsumePurchaseCommand.CreateAndExecute(purchase);
			});
		}
	}
	
	// Returns the inAppSku with the given skuId, whether it's id or googlePlaySku, or null
	static InAppPurchaseSku GetInAppPurchaseSkuById(string skuId) {
		InAppPurchaseSku inAppPurchaseSku = Config.Shared.GetInAppPurchaseSkuById(skuId);
		if (inAppPurchaseSku == null) {
			inAppPurchaseSku = Config.Shared.inAppPurchaseSkus.FirstOrDefault(
				iapsku => ConfigUtils.Resolve(iapsku.googlePlaySku) == skuId);
		}
		return inAppPurchaseSku;
	}
	
	/// <summary>
	/// Forwards the SKU id to PurchaseConsumed subscribers.
	/// </summary>
	public static void OnConsume(string skuId) {
		Logger.InfoCh("iap", "OnConsume", skuId);
		PurchaseConsumed(skuId);
	}
	
	/// <summary>
	/// Applies one purchase the server confirmed. With result OK it updates spend stats, the
	/// timeline and the time-limited bundle stat, then sends purchase analytics. A null result or
	/// any other result is only logged.
	/// </summary>
	static void consumePurchase(ConsumePurchaseResult consumePurchase) {
		var profile = Session.Instance.Profile;
		Logger.DebugCh("iap", "Profile is ", profile);
		Logger.DebugCh("iap", "consumePurchase", consumePurchase);
		if (consumePurchase != null && consumePurchase.result == PurchaseResult.OK) {
			var parameters = new Dictionary<string, string> {
				{ "iap_sku", consumePurchase.sku }
			};
			
			var sku = GetInAppPurchaseSkuById(consumePurchase.sku);
			Logger.DebugCh("iap", "sku", sku);
			// Stays 0 when the SKU is not found, so the stats are skipped and the purchase is
			// tracked with a value of 0.
			var usdCents = 0;
			if (sku != null) {
				parameters["iap_usd_cents"] = sku.nominalUsdCentsValue.ToString();
				usdCents = sku.nominalUsdCentsValue;
				profile.Stats.AddStat("iap-spend", (long)usdCents);
				profile.Stats.AddStat("iap-count", 1L);
				// Mean spend in cents: spends of 499 and 999 give 1498 / 2 = 749.
				profile.Stats.SetStat("mean-iap-spend", profile.Stats.GetStat("iap-spend") / profile.Stats.GetStat("iap-count"));
				// Keeps the largest single purchase in cents.
				if (usdCents > profile.Stats.GetStat("best-iap-spend")) {
					profile.Stats.SetStat("best-iap-spend", (long)usdCents);
				}

				Logger.DebugCh("iap", "profile.Timelines", profile.Timelines);
				UserTimeline userTimeline = profile.Timelines.GetInProgressTimelineWithSKU(sku.id);
				Logger.DebugCh("iap", "userTimeline", userTimeline);
				if (userTimeline != null) {
					Analytics.AddBundleParameters(parameters, userTimeline.Template, userTimeline.StepTemplate);
					// Updates the in-progress timeline that sells this SKU with the current server
					// time.
					userTimeline.BumpUpdate(ServerTime.Instance.GetCurrentTimeLong());
				}

				if (consumePurchase.timeLimitedBundleId != null) {
					TimeLimitedBundle bundle = Config.LiveConfig.GetTimeLimitedBundleById(consumePurchase.timeLimitedBundleId);
					if (bundle != null) {
						string statName = LiveConfigHandle.GetTimeLimitedBundleStatName(bundle);
						// Counts purchases of this time-limited bundle under its own stat name.
						Session.Instance.Profile.Stats.AddStat(statName, 1);
						Analytics.AddTimeLimitedBundleParameters(parameters, bundle);
					}
				}
			} else {
				Logger.ErrorCh("iap", (int)ClientErrorCodes.IAP_SkuNotFound, "OnConsume sku not found", consumePurchase.sku);
			}

			if (!string.IsNullOrEmpty(consumePurchase.bundleId)) {
				parameters["iap_bundle"] = consumePurchase.bundleId;
			}

			if (!String.IsNullOrEmpty(consumePurchase.transactionId)) {
				parameters["iap_order_id"] = consumePurchase.transactionId;
			}
			
			Analytics.TrackEvent("iap.consume", parameters);
			// Converts cents to dollars; 499 becomes 4.99.
			Analytics.TrackFBPurchase(usdCents / 100.0f, parameters);
			
			Logger.DebugCh("iap", "profile.Stats", profile.Stats);
            // FirstPayment fires only when total spend equals this purchase, meaning it is the
            // profile's first counted spend, and this device has no earlier purchase flag. The
            // flag is set afterwards in either case.
            if (profile.Stats.GetStat("iap-spend") == usdCents && PlayerPrefs.GetInt(PREF_HAS_MADE_IAP_BEFORE, 0) == 0)
            {
                Analytics.TrackFBEvent("FirstPayment", parameters);
            }
            PlayerPrefs.SetInt(PREF_HAS_MADE_IAP_BEFORE, 1);
            PlayerPrefs.Save();
        } else {
			Logger.WarnCh("iap", "consumePurchase on " + (consumePurchase == null ? "null consume purchase" : " purchase with result " + consumePurchase.result.ToString()));
		}
	}

	/// <summary>
	/// Handles the server's consume reply. Each listed purchase goes through consumePurchase first,
	/// then the overall result decides which dialog to show. resp and its consumedPurchases must
	/// not be null.
	/// </summary>
	public static void OnConsumeFinished(RespConsumePurchase resp) {
		Logger.InfoCh("iap", "OnConsumeFinished ", JsonWriter.Serialize(resp));

		foreach (ConsumePurchaseResult consumedPurchase in resp.consumedPurchases) {
			consumePurchase(consumedPurchase);
		}

		// A stale receipt with the PromptEmptyReceipts flag on queues a heavy non-battle dialog,
		// and both of its buttons only close it.
		if (resp.result == PurchaseResult.INVALID_PURCHASE_RECEIPT_REQUIRED_TO_BE_NEWER &&
		    ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.PromptEmptyReceipts)) {
			Session.Instance.Queues.QueueNonBattle(() => {
				// Assigned after Show, so the button lambdas read the live reference.
				BasicDialog dialog = null;
				var data = new BasicDialog.DialogData("title-headline-2") {
					Title = Lang.Tran("iap-emptyreceipt-title", "Your Purchase"),
					Headline = Lang.Tran("iap-emptyreceipt-headline", "Purchase Problem"),
					Body = Lang.Tran("iap-emptyreceipt-body",
					                 "The receipt for your purchase does not appear to be current, " +
					                 "should we refresh it or ignore it?"),
					Buttons = new Dictionary<string, Action> {
						{
							Lang.Tran("button-receipt-refresh", "Refresh"),
							() => { dialog.Close(); }
						},
						{
							Lang.Tran("button-receipt-ignore", "Ignore"),
							() => { dialog.Close(); }
						}
					}
				};
				dialog = BasicDialog.Show(data);
			}, null, SessionCallbackQueues.NonBattlePriority.HeavyDialog);
		}
		else {
			// The error dialog shows on a validation failure or when the server sets showError.
			// Its Continue button restarts the app.
			var showError = resp.showError || resp.result == PurchaseResult.VALIDATION_FAILED;
			if (showError) {
				var data = new BasicDialog.DialogData("title-headline-2") {
					Title = Lang.Tran("iap-purchase-validation-failed-title", "Your Purchase"),
					Headline = Lang.Tran("iap-purchase-validation-failed-headline", "Sorry!"),
					Body = Lang.Tran("iap-purchase-validation-failed", "Purchase validation failed"),
					Buttons = new Dictionary<string, Action> {
						{
							Lang.Tran("button-continue", "Continue"),
							() => { App.Instance.Restart(); }
						}
					}
				};
				BasicDialog.Show(data);
			}

			// Any non-OK result in this branch is reported with the retry and dialog details,
			// whether or not a dialog was shown.
			if (resp.result != PurchaseResult.OK) {
				LogstashLogger.Instance.SendMessageWithJBLog(
					"Purchase Validation Failed, result=" + resp.result + " retry=" + resp.retry
					+ " showError=" + resp.showError,
					new Dictionary<string, string> {
						{"errorCode", ((int)ClientErrorCodes.IAP_ValidationFailed).ToString()},
						{"purchaseRetry", resp.retry.ToString()},
						{"purchaseDidShowErrorDialog", showError.ToString()},
						{"purchaseResult", resp.result.ToString()},
						{"purchaseShowError", resp.showError.ToString()},
					});
			}
		}
	}

	static void OnConsumeSucceededEvent(string purchase) {
		Logger.InfoCh("iap", "Got OnConsumeSucceededEvent ", JsonWriter.Serialize(purchase));
	}
	
	static void OnConsumeFailedEvent(string errorMessage) {
		Logger.WarnCh("iap", "Got OnConsumeFailedEvent ", errorMessage);
	}
	
	static void OnRestoreFailedEvent(string errorMessage) {
		Logger.ErrorCh("iap", (int)ClientErrorCodes.IAP_OnRestoreFailed, "Got OnRestoreFailedEvent ", errorMessage);
	}
	
	static void OnRestoreSucceededEvent() {
		Logger.DebugCh("iap", "Got OnRestoreSucceededEvent");
	}
	
	static void OnTransactionRestoredEvent(string payload) {
		Logger.DebugCh("iap", "Got OnTransactionRestoredEvent ", payload);
	}
	
	/// <summary>
	/// Releases any earlier lock first, so repeated calls do not leave an older transition held.
	/// </summary>
	public static void ShowTransition() {
		HideTransition();
		transitionLock = Transition.Show(TransitionType.QuickLoad);
	}

	public static void HideTransition() {
		if(transitionLock != null) {
			transitionLock.Release();
			transitionLock = null;
		}
	}

    /// <summary>
    /// Matches returned products to config SKUs by config id and stores them in Prices. Products
    /// with no matching id are ignored, and a later fetch overwrites earlier entries.
    /// </summary>
    public static void OnQueryYodo1SucceededEvent(List<Yodo1U3dProductData> products)
    {
        for (int i = 0; i < products.Count; i++)
        {
            foreach (var a in Config.Shared.inAppPurchaseSkus)
            {
                if (a.id == products[i].ProductId)
                {
                    Prices[a.id] = products[i];
                }
            }
        }
    }
}
