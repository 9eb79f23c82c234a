/*
 * Shows a full-screen offer for one in-app purchase bundle, either for a timeline step that is in
 * progress or, in a debug mode, without allowing a purchase. A static entry point loads the dialog
 * prefab, sets the traffic source and timeline id, then calls Setup. Setup merges neighbouring
 * duplicate items, fills the fixed item slots and a pooled grid, and wires the countdown and buy
 * button. It then sends its own view event. The dialog closes when a consumed purchase matches its
 * SKU (or any purchase, if a client flag is on), when the countdown ends, or when the buy button
 * is pressed in debug mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;
using UnityEngine;

public class FullscreenBundleDialog : BaseDialog
{
    /// <summary>
    /// One row of the bundle's contents after merging. Quantity is 1 for a non-chest item and the
    /// chest's own quantity for a chest reward, and it grows as equal neighbours are folded in.
    /// </summary>
    internal class ItemCounts
    {
        internal InAppPurchaseBundleItem item;
        internal int quantity = 1;
    }

    InAppPurchaseBundle bundle;
    [SerializeField] PortraitPanelSymbol portrait;
    [SerializeField] BundleItem[] staticItems;
    [SerializeField] SAPooledUITable Grid;
    [SerializeField] BundleItem itemPrefab;
    [SerializeField] GameObject countdownContainer;
    [SerializeField] Countdown countdown;
    [SerializeField] UILabel skuName;
    [SerializeField] UILabel bundleName;
    [SerializeField] UILabel tipText;
    [SerializeField] UILabel dividerText;
    [SerializeField] ButtonSymbol BuyButton;
    [SerializeField] UILabel calloutText;
    string trafficSource;
    string timelineId;
    /// <summary>
    /// Only ShowInProgressDebug clears this, which turns the buy button into a plain close button.
    /// </summary>
    bool allowPurchases = true;

    /// <summary>
    /// Automatic tracking is off, so Setup sends "bundle.view" itself and Close sends the close
    /// event.
    /// </summary>
    protected override bool TrackEventsAutomatically { get { return false; }}
    
    /// <summary>
    /// Nothing is shown while IAPs are disabled. A step with its own in-progress prefab uses this
    /// dialog; otherwise an in-progress timeline that has a bundle falls back to
    /// TimeLimitedBundleDialog. If the prefab fails to load, nothing is shown.
    /// </summary>
    public static void ShowInProgress(UserTimeline timeline, InAppPurchaseTimelineStepBundle step, string timelineId, string trafficSource)
    {
        if(ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
            return; //If IAPs are disabled globally, just don't even show this.

        if (step.inProgressDialog != null) {
            GameObject prefab = ResourceLoader.Instance.Load(step.inProgressDialog) as GameObject;
            if (prefab != null) {
                FullscreenBundleDialog dlg = RootUI.AddDialogPrefab<FullscreenBundleDialog>(prefab);
                // Both fields are set before Setup so the tracking parameters and the buy handler
                // can read them.
                dlg.trafficSource = trafficSource;
                dlg.timelineId = timelineId;
                dlg.Setup(timeline, step.bundle);
            }
        } else if (timeline != null && timeline.StepStatus == TimelineStatusTO.Status.IN_PROGRESS) {
            if (timeline.Bundle != null) {
                TimeLimitedBundleDialog.ShowInProgress(timeline, timeline.StepTemplate as InAppPurchaseTimelineStepBundle, trafficSource);
            }
        }
    }

    /// <summary>
    /// Same as ShowInProgress, but the caller chooses the prefab and bundle, and purchases are
    /// turned off.
    /// </summary>
    public static void ShowInProgressDebug(
        UserTimeline timeline, UnityAsset dialogPrefab, InAppPurchaseBundle bundle,
        string timelineId, string trafficSource
    ) {
        GameObject prefab = ResourceLoader.Instance.Load(dialogPrefab) as GameObject;
        if (prefab != null) {
            FullscreenBundleDialog dlg = RootUI.AddDialogPrefab<FullscreenBundleDialog>(prefab);
            dlg.trafficSource = trafficSource;
            dlg.timelineId = timelineId;
            dlg.allowPurchases = false;
            dlg.Setup(timeline, bundle);
        }
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "bundle_fullscreen";
    }

    void Awake()
    {
        // Subscribed for the dialog's whole lifetime and removed in OnDestroy, so a destroyed
        // dialog never receives purchase callbacks.
        WolfIAP.PurchaseConsumed += HandlePurchaseConsumed;
    }

    void OnDestroy()
    {
        WolfIAP.PurchaseConsumed -= HandlePurchaseConsumed;
    }

    /// <summary>
    /// When the AnyPurchaseClosesBundleDialog feature is enabled, any consumed purchase closes the
    /// dialog. Otherwise only a purchase whose SKU matches this bundle does. Other purchases are
    /// only logged as warnings.
    /// </summary>
    private void HandlePurchaseConsumed(string skuId)
    {
        if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.AnyPurchaseClosesBundleDialog))
        {
            Logger.InfoCh("iap", "HandlePurchaseConsumed Closing dialog for " + skuId + " because AnyPurchaseClosesBundleDialog");
            Close();
        }
        else if (bundle != null && bundle.sku_id == skuId)
        {
            Logger.InfoCh("iap", "HandlePurchaseConsumed Closing dialog sku_id=" + skuId
                + " bundle " + (bundle != null ? " sku_id=" + bundle.sku_id : " null"));
            Close();
        }
        else
        {
            Logger.WarnCh ("iap", "HandlePurchaseConsumed sku_id=" + skuId
                                                          + " bundle " + (bundle != null ? " sku_id=" + bundle.sku_id : " null"));
        }
    }

    /// <summary>
    /// Builds the whole view from the bundle and the optional timeline. The timeline controls the
    /// countdown, the purchase task and the timeline analytics parameters.
    /// </summary>
    void Setup(UserTimeline timeline, InAppPurchaseBundle bundle)
    {
        var dict = new Dictionary<string, string>();

        List<ItemCounts> distinctItems = MakeDistinctItems(bundle);

        int idx;
        // Distinct items fill the fixed slots in order. With 3 slots and 5 items, idx ends at 3. A
        // null slot still uses up its item, so that item is not shown.
        for (idx=0; idx < staticItems.Length && idx < distinctItems.Count; ++idx) {
            if (staticItems[idx] != null && distinctItems[idx] != null) {
                staticItems[idx].Setup(distinctItems[idx].item, distinctItems[idx].quantity);
            }
        }

        // Any items left after the fixed slots go into the pooled grid. In the 3-slot example,
        // items 3 and 4 form rest.
        if (Grid != null && idx < distinctItems.Count) {
            List<ItemCounts> rest = distinctItems.GetRange(idx, distinctItems.Count - idx);
            Grid.KeepInvisible = true;
            Grid.GenerateAllCellsFromStart = true;
            Grid.Populate<ItemCounts>((table, item, cellIndex) => {
                BundleItem inst = table.GetPooledInstance<BundleItem>(itemPrefab);
                inst.Setup(item.item, item.quantity);
                return inst.gameObject;
            }, rest);
            Grid.Refresh();
        }

        portrait.SetTemplateForDialog(bundle, null);

        if (countdownContainer) {
            countdownContainer.SetActive (timeline != null && timeline.NextEvent.HasValue);
        }
        // The countdown runs only when the timeline has a next event. When it finishes, the dialog
        // closes.
        if (countdown && timeline != null && timeline.NextEvent.HasValue) {
            countdown.SetTargetTime (timeline.NextEvent.Value);
            countdown.OnFinished += Close;
        }

        // Stored here so HandlePurchaseConsumed and AddTrackingParameters can match and report
        // this bundle.
        this.bundle = bundle;

        if (bundle != null) {
            Dialog.Title = Lang.Tran(bundle.bundleName);
            PopulateUtil.Activate(bundleName, Lang.Tran(bundle.bundleName));
            PopulateUtil.Activate(tipText, Lang.Tran(bundle.tipText));
            PopulateUtil.Activate(dividerText, Lang.Tran(bundle.dividerText));
            PopulateUtil.Activate(calloutText, Lang.Tran(bundle.calloutText));
            if (bundle.sku != null) {
                PopulateUtil.Activate(skuName, Lang.Tran(bundle.sku.name));
                if (BuyButton != null) {
                    // The purchase coroutine runs on Session rather than on this dialog, so
                    // closing the dialog does not stop it.
                    BuyButton.ResetOnClick((sym) => {
                        if(allowPurchases)
                            Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask (bundle, timeline, null, trafficSource));
                        else
                            Close();
                    });
                    BuyButton.SetText(WolfIAP.GetPriceStr (bundle.sku));
                }
            }
            dict["iap_bundle"] = bundle.id;
        }

        if (timeline != null) {
            dict["iap_timeline"] = timeline.Template.id;
            Analytics.AddBundleParameters(dict, timeline.Template, timeline.StepTemplate);
        }

        Analytics.TrackEvent("bundle.view", dict);
    }

    /// <summary>
    /// Adds the bundle id, traffic source and timeline id to the base parameters. Empty values are
    /// left out.
    /// </summary>
    protected override void AddTrackingParameters(Dictionary<string, string> parameters)
    {
        base.AddTrackingParameters(parameters);
            
        if (bundle != null) {
            parameters["iap_bundle"] = bundle.id;
        }
        if (!string.IsNullOrEmpty(trafficSource)) {
            parameters["ig_traffic_source"] = trafficSource;
        }
        if (!string.IsNullOrEmpty(timelineId)) {
            parameters["iap_timeline"] = timelineId;
        }
    }

    /// <summary>
    /// The close event is tracked after the base close.
    /// </summary>
    public override void Close()
    {
        base.Close ();
        TrackCloseEvent();
    }

    /// <summary>
    /// Only neighbouring items whose serialized JSON is equal are merged. For example, [chest×2,
    /// chest×2, gem] becomes [chest 4, gem]. A repeat that is not adjacent starts a new row.
    /// </summary>
    static List<ItemCounts> MakeDistinctItems(InAppPurchaseBundle bundle)
    {
        List<ItemCounts> out_list = new List<ItemCounts>();
        string lastItemJson = null;
        foreach (InAppPurchaseBundleItem item in bundle.items) {

            int quantity = 1;
            if (item.reward != null && (item.reward is ChestReward))
                quantity = (item.reward as ChestReward).quantity;

            string json = RakshaJson.Serialize(item);
            if (json == lastItemJson) {
                out_list.Last().quantity += quantity;
            }
            else {
                out_list.Add(new ItemCounts {
                    item = item,
                    quantity = quantity
                });
            }
            lastItemJson = json;
        }
        return out_list;
    }
}
