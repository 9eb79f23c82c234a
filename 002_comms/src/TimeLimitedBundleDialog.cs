/*
 * Opens a purchase dialog for a real-money bundle, fed either by a timeline step or by a
 * TimeLimitedBundle. Both entries go through Open, which refuses a null bundle or disabled
 * purchases. They then set their context fields before Start builds the view from them. The dialog
 * listens for consumed purchases from Awake to OnDestroy. It closes on its own sku, or when the
 * countdown ends.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

/// <summary>
/// A real-money offer while it runs: the bundle's name, description and items, its price on the buy
/// button and the time left. Buying starts the purchase; the dialog closes once it is consumed.
/// </summary>
public class TimeLimitedBundleDialog : BaseDialog
{
	public UILabel DescriptionLabel;
	public SAPooledUITable Grid;
	public BundleItem ItemPrefab;
	public ButtonSymbol BuyButton;
	public Countdown Countdown;

	private InAppPurchaseBundle bundle;
	private UserTimeline timeline;
	private TimeLimitedBundle timeLimitedBundle;
	private string trafficSource;

	/// <summary>
	/// A step with its own in-progress dialog shows that one (FullscreenBundleDialog) instead, and
	/// null is returned.
	/// </summary>
	public static TimeLimitedBundleDialog ShowInProgress(UserTimeline timeline, InAppPurchaseTimelineStepBundle step, string trafficSource)
	{
		if (step != null && step.inProgressDialog != null)
		{
			// The step's own dialog takes over, keyed by the timeline template id when there is a
			// timeline.
			FullscreenBundleDialog.ShowInProgress(timeline, step, timeline == null ? null : timeline.Template.id, trafficSource);
			return null;
		}
		// Without a step, the timeline's bundle is used, so timeline must then be non-null.
		TimeLimitedBundleDialog dialog = Open(step == null ? timeline.Bundle : step.bundle, trafficSource);
		if (dialog)
		{
			dialog.timeline = timeline;
		}
		return dialog;
	}

	public static TimeLimitedBundleDialog ShowInProgress(TimeLimitedBundle timeLimitedBundle, string trafficSource)
	{
		TimeLimitedBundleDialog dialog = Open(Config.Shared.GetInAppPurchaseBundleById(timeLimitedBundle.bundle), trafficSource);
		if (dialog)
		{
			dialog.timeLimitedBundle = timeLimitedBundle;
		}
		return dialog;
	}

	private static TimeLimitedBundleDialog Open(InAppPurchaseBundle bundle, string trafficSource)
	{
		if (bundle == null || ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
		{
			return null;
		}
		GameObject prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.timeLimitedBundleDialog) as GameObject;
		TimeLimitedBundleDialog dialog = RootUI.AddDialogPrefab<TimeLimitedBundleDialog>(prefab);
		if (dialog)
		{
			dialog.bundle = bundle;
			dialog.trafficSource = trafficSource;
		}
		return dialog;
	}

	void Awake()
	{
		// Paired with the removal in OnDestroy, so a destroyed dialog is dropped from the static
		// event.
		WolfIAP.PurchaseConsumed += HandlePurchaseConsumed;
	}

	void OnDestroy()
	{
		WolfIAP.PurchaseConsumed -= HandlePurchaseConsumed;
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			// A non-empty override name or description replaces the bundle's own.
			Dialog.Title = Lang.Tran(timeLimitedBundle != null && !string.IsNullOrEmpty(timeLimitedBundle.nameOverride) ? timeLimitedBundle.nameOverride : bundle.bundleName);
		}
		PopulateUtil.Activate(DescriptionLabel, Lang.Tran(timeLimitedBundle != null && !string.IsNullOrEmpty(timeLimitedBundle.descriptionOverride) ? timeLimitedBundle.descriptionOverride : bundle.description));
		if (Grid && ItemPrefab)
		{
			Grid.Populate(ItemPrefab, bundle.items, (cell, item) => cell.Setup(item, 1));
		}
		if (BuyButton)
		{
			BuyButton.SetText(bundle.sku == null ? string.Empty : bundle.sku.GetPriceStr());
			// The purchase runs as a coroutine on the session, so it keeps running after this
			// dialog closes.
			BuyButton.ResetOnClick(b => Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(bundle, timeline, timeLimitedBundle, trafficSource)));
		}
		// The timeline's next event ends the offer; otherwise endTime does, when positive, as a
		// Unix timestamp. With neither, the countdown is hidden and the dialog stays open until it
		// is closed.
		DateTime? end = null;
		if (timeline != null)
		{
			end = timeline.NextEvent;
		}
		else if (timeLimitedBundle != null && timeLimitedBundle.endTime > 0)
		{
			end = DateUtils.UnixTimeStampToDateTime((long)timeLimitedBundle.endTime);
		}
		if (Countdown)
		{
			Countdown.gameObject.SetActive(end.HasValue);
			if (end.HasValue)
			{
				Countdown.SetTargetTime(end.Value);
				Countdown.OnFinished += Close;
			}
		}
	}

	private void HandlePurchaseConsumed(string skuId)
	{
		// Purchases of other skus are ignored.
		if (bundle != null && bundle.sku_id == skuId)
		{
			Close();
		}
	}
}
