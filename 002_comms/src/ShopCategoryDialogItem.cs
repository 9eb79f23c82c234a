/*
 * Drives one shop entry in a category dialog. Setup takes a group of one or more shop items, wires
 * a button for each item, and fills the shared portrait from the first item, or shows
 * faction-specific group art when the group qualifies. The first item's kind (building, resource
 * bundle, chest, in-app bundle, timeline, time-limited bundle or chest) picks both the setup
 * routine and the highlight key, checked in a fixed order. Clicks from the portrait or the item
 * buttons reach DoClick, which dispatches to the purchase handler for that kind. Countdown clocks
 * report expiry through OnRefresh, and Update keeps the rooster indicator in step with the
 * scheduled, available buttons.
 */
using comms;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;

public class ShopCategoryDialogItem : MonoBehaviour
{
    public PortraitPanelSymbol Portrait;
    public ResourceAmountSymbol FirstResourceAward;

    [SerializeField]
    GameObject unavailableContainer;

    [SerializeField]
    UILabel unavailableReasonLabel;

    [SerializeField]
    UILabel numberBuiltLabel;

    public ActionHighlightUi Highlight;

    public GameObject CooldownOverlay;

    public GameObject CountdownOverlay;

    public GameObject CalloutContainer;

    public UILabel CalloutLabel;

    public RoosterSymbol Rooster;

    /// <summary>
    /// Atlas the background had when Setup first ran. PopulatePortrait restores it on every
    /// repopulation so that an earlier grayed state does not carry over.
    /// </summary>
    private UIAtlas originalBackgroundAtlas;

    private void Awake()
    {
        // Falls back to the first ActionHighlightUi found under this object when none is assigned
        // in the inspector, so Setup can still set a highlight key.
        if (Highlight == null) 
        {
            Highlight = GetComponentInChildren<ActionHighlightUi>();
        }
    }

    private void OnDisable()
    {
        // Unhooks the countdown callback when the item is hidden, including when a setup routine
        // deactivates this object because its bundle is missing.
        CleanCountdown();
    }

    void PopulatePortrait()
    {
        // Runs only for the generic layout. Setup sends faction-override groups to
        // PopulateGroupOverrides instead. Every branch below reads containedItem, so Setup must
        // assign it first.
        if (Portrait != null)
        {
            // Clean any gray stuff that might have been set before
            if (Portrait.ScalingSprite)
            {
                UIUtils.CleanGrayscale(Portrait.ScalingSprite);
            }
            if (background)
            {
                UIUtils.CleanGrayscale(background);
                background.atlas = originalBackgroundAtlas;
            }

            // check if we need to toggle the origin scaling of the scaling sprite
            if (Portrait.ScalingSprite)
            {
                Portrait.ScalingSprite.Mode = containedItem.scaleToFit ? UIScalingSprite.ScalingMode.ScaleToFillAuto : UIScalingSprite.ScalingMode.ScaleToFit;
            }

            // Only the first non-empty field decides the layout, in the order building, resource
            // bundle, chest, in-app bundle, timeline, time-limited bundle id, time-limited chest
            // id. An item with none of them only logs an error and keeps its previous visuals.
            if (containedItem.building != null)
            {
                SetupBuilding(containedItem);
            }
            else if (containedItem.resourceBundle != null)
            {
                Portrait.SetTemplate(containedItem.resourceBundle);
                SetupBundle(containedItem.resourceBundle);
            }
            else if (containedItem.chest != null)
            {
                SetupBundle(containedItem.chest);
            }
            else if (containedItem.inAppPurchaseBundle != null)
            {
                SetupTimelineAndBundle(null, containedItem.inAppPurchaseBundle);
            }
            else if (containedItem.inAppPurchaseTimeline != null)
            {
                // Looks up the player's timeline by the configured id so that its live status and
                // current bundle drive the countdown and overlays, rather than the static config
                // entry.
                var timeline = Session.Instance.Profile.Timelines.GetTimelineById(containedItem.inAppPurchaseTimeline.id);
                SetupTimelineAndBundle(timeline, timeline.Bundle);
            }
            else if (!string.IsNullOrEmpty(containedItem.timeLimitedBundleId))
            {
                var timeLimitedBundle = Config.LiveConfig.GetTimeLimitedBundleById(containedItem.timeLimitedBundleId);
                SetupTimeLimitedBundle(timeLimitedBundle);
            }
            else if (!string.IsNullOrEmpty(containedItem.timeLimitedChestId))
            {
                var timeLimitedChest = Config.LiveConfig.GetTimeLimitedChestById(containedItem.timeLimitedChestId);
                SetupTimeLimitedChest(timeLimitedChest);
            }
            else
            {
                Logger.ErrorCh("config", "Unknown shop item");
            }
            
            if (Portrait.Button != null)
            {
                // Resets the portrait's click handler to ButtonClicked, which always acts on
                // containedItem, the first item of the group.
                Portrait.Button.ResetOnClick(ButtonClicked);
            }
        }
    }

    /// <summary>
    /// Dialog that owns this entry. Purchase handlers may close it, and DoClick ignores clicks
    /// while it is null, meaning before Setup has run.
    /// </summary>
    BaseDialog parentDialog;

    // because these options are from the same image, we need to setup all the buttons, treating the portrait as a non interactive image.
    public void Setup(BaseDialog topDialog, ShopCategoryGroupItem groupItem)
    {
        parentDialog = topDialog;
        // Expects groupItem.items to hold at least one element. The first element becomes the item
        // that drives the portrait, the highlight and portrait clicks.
        containedItem = groupItem.items[0];

        for (int i = 0; i < ItemButtons.Length; i++)
        {
            if (ItemButtons[i] != null)
            {
                // Removes DoClick before possibly adding it again, so calling Setup repeatedly on
                // a reused item leaves at most one subscription per button.
                ItemButtons[i].OnButtonClick -= DoClick;
                if (i < groupItem.items.Length && groupItem.items[i] != null)
                {
                    // Each button gets its own item. The second argument is true only for real
                    // groups, for example true for a 3-item group and false for a single item.
                    ItemButtons[i].Setup(groupItem.items[i], groupItem.items.Length > 1);
                    ItemButtons[i].OnButtonClick += DoClick;
                }
                else
                {
                    // Buttons beyond the number of items, or whose slot is null, are hidden. A
                    // group of 2 items with 4 buttons hides buttons 2 and 3.
                    ItemButtons[i].gameObject.SetActive(false);
                }
            }
        }
        if (originalBackgroundAtlas == null && background != null)
        {
            originalBackgroundAtlas = background.atlas;
        }

        // Resets the per-item widgets (built count, remaining-purchase container, rooster,
        // unavailable notice, sale banner) to hidden or empty. The setup routines below then
        // switch on only the ones their item kind uses.
        if (numberBuiltLabel)
        {
            numberBuiltLabel.text = string.Empty;
        }

        GameObjectUtils.SetActiveIfExists(numberContainer, false);

        // Exactly one of the generic and group layouts is active, chosen by whether the player's
        // faction has complete override details for this group.
        bool hasGroupOverride = HasOverrideDetails(groupItem);
        GameObjectUtils.SetActiveIfExists(genericObject, !hasGroupOverride);
        GameObjectUtils.SetActiveIfExists(groupObject, hasGroupOverride);

        GameObjectUtils.SetActiveIfExists(Rooster, false);
        GameObjectUtils.SetActiveIfExists(unavailableContainer, false);
        GameObjectUtils.SetActiveIfExists(saleBanner, false);

        if (!hasGroupOverride)
        {
            PopulatePortrait();
        }
        else
        {
            PopulateGroupOverrides(groupItem);
        }

        // Uses the same dispatch order as PopulatePortrait, so the highlight key comes from the
        // same field that chose the layout.
        if (Highlight != null)
        {
            if (containedItem.building != null)
            {
                Highlight.SetHighlightKey(containedItem.building.id);
            }
            else if (containedItem.resourceBundle != null)
            {
                Highlight.SetHighlightKey(containedItem.resourceBundle.id);
            }
            else if (containedItem.chest != null)
            {
                Highlight.SetHighlightKey(containedItem.chest.id);
            }
            else if (containedItem.inAppPurchaseBundle != null)
            {
                Highlight.SetHighlightKey(containedItem.inAppPurchaseBundle_id);
            }
            else if (containedItem.inAppPurchaseTimeline != null)
            {
                var timeline = Session.Instance.Profile.Timelines.GetTimelineById(containedItem.inAppPurchaseTimeline.id);
                // A timeline without a current bundle falls back to its template id, so the
                // highlight key still comes from the timeline.
                if (timeline.Bundle != null)
                {
                    Highlight.SetHighlightKey(timeline.Bundle.id);
                }
                else
                {
                    Highlight.SetHighlightKey(timeline.Template.id);
                }
            }
            else if (!string.IsNullOrEmpty(containedItem.timeLimitedBundleId))
            {
                Highlight.SetHighlightKey(containedItem.timeLimitedBundleId);
            }
            else if (!string.IsNullOrEmpty(containedItem.timeLimitedChestId))
            {
                Highlight.SetHighlightKey(containedItem.timeLimitedChestId);
            }
            else
            {
                Logger.ErrorCh("config", "Unknown shop item highlight");
            }
        }
    }

    /// <summary>
    /// Public click entry with no sender. It acts on the first item, the same as a portrait click.
    /// </summary>
    public void OnButtonClick()
    {
        ButtonClicked(null);
    }

    private void ButtonClicked(ButtonSymbol button)
    {
        DoClick(containedItem);
    }

    private void DoClick(ShopCategoryItem item)
    {
        // A null item or a missing dialog, such as a click before Setup, is ignored.
        if (item == null || parentDialog == null)
        {
            return;
        }

        // The order here differs from PopulatePortrait: the time-limited chest id is checked
        // before the time-limited bundle id and before in-app bundles and timelines.
        if (item.building != null)
        {
            HandlePurchase(parentDialog, item.building);
        }
        else if (item.resourceBundle != null)
        {
            HandlePurchase(parentDialog, item.resourceBundle);
        }
        else if (item.chest != null)
        {
            // Regular chests pass no time-limited chest, so HandlePurchase charges the chest's
            // normal cost.
            HandlePurchase(parentDialog, item.chest, null, item.itemId);
        } else if (!string.IsNullOrEmpty(item.timeLimitedChestId))
        {
            var chest = Config.LiveConfig.GetTimeLimitedChestById(item.timeLimitedChestId);
            if (chest != null)
            {
                // The live-config entry supplies both the chest to buy and its optional sale
                // price.
                HandlePurchase(parentDialog, chest.shopChest, chest, item.itemId);
            }
            else
            {
                Logger.WarnCh("liveevent", "Time limited chest not found " + item.timeLimitedChestId);
            }
        }
        else if (!string.IsNullOrEmpty(item.timeLimitedBundleId))
        {
            // Reads the bundle the portrait stored while SetupTimeLimitedBundle ran, not the
            // clicked item. Nothing happens if the portrait holds none.
            if (Portrait.TimeLimitedBundle != null)
            {
                var currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();
                // Start is inclusive and end is exclusive. With start 100 and end 200, times 100
                // through 199 open the dialog and 200 does not, unless the debug flag is set.
                var inProgress = currentTime >= Portrait.TimeLimitedBundle.startTime && currentTime < Portrait.TimeLimitedBundle.endTime;
                if (inProgress
                   || LiveConfigHandle.DebugTimeLimitedBundles) {
                    TimeLimitedBundleDialog.ShowInProgress(Portrait.TimeLimitedBundle, "shop");
                }
            }
        }
        else if (item.inAppPurchaseBundle != null)
        {
            // As with time-limited bundles, the purchase uses the bundle the portrait was set up
            // with.
            if (Portrait.InAppPurchaseBundle != null)
            {
                HandlePurchase(parentDialog, Portrait.InAppPurchaseBundle);
            }
        }
        else if (item.inAppPurchaseTimeline != null)
        {
            var timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline.id);
            // The dialog opens only while the player's timeline step is in progress and offers a
            // bundle. Other statuses ignore the click.
            if (timeline != null
                && timeline.StepStatus == TimelineStatusTO.Status.InProgress
                && timeline.Bundle != null)
            {
                TimeLimitedBundleDialog.ShowInProgress(timeline, timeline.StepTemplate as InAppPurchaseTimelineStepBundle, "shop");
            }
        }
        else
        {
            Logger.ErrorCh("config", "Unknown shop item");
        }

    }

    /// <summary>
    /// First item of the group, assigned by Setup. It drives portrait content, highlight, ShowInfo,
    /// IsScheduled and clicks on the portrait.
    /// </summary>
    ShopCategoryItem containedItem;
    // none of these have requirements to purchase (MaxBuildingsPurchased)
    //
    private void SetupBuilding(ShopCategoryItem item)
    {
        
        // Buildings always show the rooster indicator. Its formula is assigned at the end of this
        // method.
        GameObjectUtils.SetActiveIfExists(Rooster, true);

        var profile = Session.Instance.Profile;
        var reqContext = new RequirementContext(profile, item.building);
        var result = Requirements.EvalBuilding(reqContext);
        // With the SkipReqs device setting, the result of an empty evaluation replaces the
        // building's real requirement result.
        if (DeviceSettings.SkipReqs)
        {
            result = Requirements.Eval(null, null);
        }

        // A building counts as available when all requirements pass, or when only cost-related
        // ones fail. The player may still try to buy what they cannot yet afford, and the portrait
        // is flagged unavailable only for other failures.
        var available = result.Passed || result.IsCostRelatedRequirementOnly();

        SetAvailable(result);
        Portrait.SetTemplate(item.building, 1, false, !available);

        if (numberBuiltLabel)
        {
            // Counts placed buildings on the same upgrade path. The limit comes from the path's
            // per-castle-level maximum list, indexed by the player's castle level.
            var numBuilt = TileWorldUtils.CountBuildingsByUpgradePath(profile.World, item.building.buildingUpgradePath.id);
            var max = item.building.buildingUpgradePath.maximumPerCastleLevel.ElementAtClamped(profile.CastleLevel);
            numberBuiltLabel.text = Lang.Tran("number-of-number", new Dictionary<string, string> { { "Numerator", numBuilt.ToString() }, { "Denominator", max.ToString() } });
        }
        if (Rooster != null)
        {
            // The formula yields 0 when every cost is gold, which includes an empty cost list, 1
            // when the building is available with any non-gold cost, and 0 otherwise. For example,
            // a gems cost that fails only on price gives 1.
            Rooster.SetRoosterFormula(() =>
            {
                bool pass = item.building.costs.All(c => c.type == ResourceType.Gold);
                if (pass)
                    return 0;
                if (available)
                    return 1;
                return 0;
            });
        }
    }

    private void BlankDescription()
    {
        LabelSymbol labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            labelSymbol.SetText2(string.Empty); ;
        }
    }

    /// <summary>
    /// Overload for resource bundles. It shows the bundle amount as the portrait's third text and
    /// on the first-award widget.
    /// </summary>
    private void SetupBundle(ResourceBundle resourceBundle)
    {
        LabelSymbol labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            labelSymbol.SetText3(String.Empty);
            // The third text is cleared first and filled only for positive amounts: 500 shows the
            // localized string for 500 of the bundle's type, while 0 leaves it empty.
            if (resourceBundle.absoluteAmount > 0)
            {
                labelSymbol.SetText3(WolfLang.String(resourceBundle.type, resourceBundle.absoluteAmount));
            }
        }

        // Runs for any non-zero amount, unlike the text above, which needs a positive one.
        if (FirstResourceAward && resourceBundle.absoluteAmount != 0)
        {
            FirstResourceAward.SetType(resourceBundle.type);
            FirstResourceAward.SetAmount(resourceBundle.absoluteAmount, false);
        }
    }

    /// <summary>
    /// Overload for chests. The description appears only when the chest asks for it, the shopLimit
    /// config's AllEnable flag is on, and the translated text is not empty. Every other case clears
    /// the third text.
    /// </summary>
    private void SetupBundle(ShopChestItem item)
    {
        Portrait.SetTemplate(item);
        LabelSymbol labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            if (item.showDescCN && Config.Shared.GetYodo1ConfigById("shopLimit").AllEnable)
            {
                string description = Lang.Tran(item.descCN);
                if (!Yodo1.Utils.IsEmptyStringOrNull(description))
                {
                    labelSymbol.SetText3(description);
                }
                else
                {
                    labelSymbol.SetText3(string.Empty);
                }
            }
            else
            {
                labelSymbol.SetText3(string.Empty);
            }
        }
    }

    /// <summary>
    /// Serves both plain in-app bundles, where timeline is null, and timeline steps. A null
    /// timeline hides the countdown and both overlays.
    /// </summary>
    private void SetupTimelineAndBundle(UserTimeline timeline, InAppPurchaseBundle bundle)
    {
        if (countdownContainer)
        {
            // The countdown needs a next event and a status of waiting-for-start or in-progress.
            // The waiting statuses also pick the matching overlay: WaitingForExpire shows the
            // cooldown overlay, WaitingForStart the countdown overlay.
            bool showCountdown = timeline != null && timeline.NextEvent != null
                && (timeline.StepStatus == TimelineStatusTO.Status.WaitingForStart
                || timeline.StepStatus == TimelineStatusTO.Status.InProgress);

            countdownContainer.SetActive(showCountdown);
            if (countdownClock)
            {
                if (showCountdown)
                {
                    countdownClock.SetTargetTime(timeline.NextEvent.Value);
                }
            }
        }

        if (CooldownOverlay)
        {
            CooldownOverlay.SetActive(timeline != null && timeline.StepStatus == TimelineStatusTO.Status.WaitingForExpire);
        }

        if (CountdownOverlay)
        {
            CountdownOverlay.SetActive(timeline != null && timeline.StepStatus == TimelineStatusTO.Status.WaitingForStart);
        }

        var active = bundle != null;
        // A missing bundle hides the whole entry, which also fires OnDisable.
        this.gameObject.SetActive(active);

        if (active)
        {
            Portrait.SetTemplateForShop(bundle, null);
            var callout = Lang.Tran(bundle.calloutText);
            if (CalloutContainer)
            {
                CalloutContainer.SetActive(!string.IsNullOrEmpty(callout));
            }
            if (CalloutLabel)
            {
                PopulateUtil.Populate(CalloutLabel, callout);
            }
            if (FirstResourceAward)
            {
                // Only the first reward that is a CurrencyReward is shown on the award widget.
                // Bundles without one leave the widget untouched.
                foreach (var item in bundle.items)
                {
                    var currency = item.reward as CurrencyReward;
                    if (currency != null)
                    {
                        FirstResourceAward.SetCost(currency.resource);
                        break;
                    }
                }
            }
            setupBundleButtonText(bundle);
            
        }

        // Clears the third portrait text on every call, whether or not the bundle was found.
        LabelSymbol labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol != null)
        {
            labelSymbol.SetText3(string.Empty);
        }
    }

    /// <summary>
    /// A null bundle, such as an unknown id in live config, leaves the entry as Setup reset it.
    /// </summary>
    private void SetupTimeLimitedBundle(TimeLimitedBundle timeLimitedBundle)
    {
        if (timeLimitedBundle != null)
        {
            if (countdownContainer)
            {
                countdownContainer.SetActive(true);
                if (countdownClock)
                {
                    countdownClock.SetTargetTime(
                        DateUtils.UnixTimeStampToDateTime((long) timeLimitedBundle.endTime));
                    // When the clock reaches the bundle's end time, RefreshParent invokes
                    // OnRefresh so the owner can rebuild the list.
                    countdownClock.OnFinished += RefreshParent;
                }
            }

            // The time-limited entry only references an in-app bundle by id. That bundle supplies
            // the art, the default callout and the price.
            InAppPurchaseBundle first = Config.Shared.GetInAppPurchaseBundleById(timeLimitedBundle.bundle);
            
            var active = first != null;
            this.gameObject.SetActive(active);

            if (active)
            {
                Portrait.SetTemplateForShop(first, timeLimitedBundle);
                
                // A non-empty hudTextOverride on the time-limited bundle replaces the bundle's own
                // callout. The callout container is shown only when the translated text is not
                // empty.
                var calloutText = Lang.Tran(string.IsNullOrEmpty(timeLimitedBundle.hudTextOverride)
                    ? first.calloutText
                    : timeLimitedBundle.hudTextOverride);
                if (CalloutContainer)
                {
                    CalloutContainer.SetActive(!string.IsNullOrEmpty(calloutText));
                }
                if (CalloutLabel)
                {
                    PopulateUtil.Populate(CalloutLabel, calloutText);
                }

                setupBundleButtonText(first);
            }

            // The remaining-purchase line appears only when the count is above zero. Otherwise
            // numberContainer stays hidden as Setup left it.
            int remaining = Config.LiveHandle.GetNumTimeLimitedBundlePurchasesRemaining(timeLimitedBundle, Config.Shared);
            if (remaining > 0 && numberRemaining != null)
            {
                numberRemaining.text = Lang.Tran("bundle-purchases-remaining", new Dictionary<string, string>() { {"remaining", remaining.ToString()} }, "[remaining] Purchases Remaining");
                GameObjectUtils.SetActiveIfExists(numberContainer, true);
            }
        }
    }

    /// <summary>
    /// Puts the store price string for the bundle's sku on the buy button, if that button exists.
    /// </summary>
    private void setupBundleButtonText(InAppPurchaseBundle bundle)
    {
        if (bundleButton != null)
        {
            bundleButton.SetText(WolfIAP.GetPriceStr(bundle.sku));
        }
    }

    /// <summary>
    /// Sets portrait, countdown, sale banner and description for a chest that live config limits to
    /// a time window.
    /// </summary>
    private void SetupTimeLimitedChest(TimeLimitedChest timeLimitedChest)
    {
        Debug.Log("SetupTimeLimitedChest");
        
        if (timeLimitedChest != null)
        {
            if (Portrait != null)
            {
                Portrait.SetTemplate(timeLimitedChest.shopChest, timeLimitedChest);
            }

            if (countdownContainer)
            {
                countdownContainer.SetActive(true);
                if (countdownClock)
                {
                    countdownClock.SetTargetTime(
                        DateUtils.UnixTimeStampToDateTime((long) timeLimitedChest.endTime));
                    countdownClock.OnFinished += RefreshParent;
                }
            }
            
            // The sale banner shows only when the chest has a sale cost, the same cost
            // HandlePurchase charges instead of the normal price.
            GameObjectUtils.SetActiveIfExists(saleBanner, timeLimitedChest.saleCost != null);


            LabelSymbol labelSymbol = Portrait.GetComponent<LabelSymbol>();
            // When the shopLimit flag is off, the third text is left unchanged rather than
            // cleared.
            if (labelSymbol && Config.Shared.GetYodo1ConfigById("shopLimit").AllEnable)
            {
                var timeLimitedshopChest = timeLimitedChest.shopChest;
                if (timeLimitedshopChest != null && timeLimitedshopChest.showDescCN)
                {
                    string description = Lang.Tran(timeLimitedshopChest.descCN);
                    if (!Yodo1.Utils.IsEmptyStringOrNull(description))
                    {
                        labelSymbol.SetText3(description);
                    }
                    else
                    {
                        labelSymbol.SetText3(string.Empty);
                    }
                }
                else
                {
                    labelSymbol.SetText3(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Only a full pass counts here. A cost-only failure still grays the sprites and shows the
    /// reason, but it keeps the portrait button enabled.
    /// </summary>
    private void SetAvailable(Requirements.EvalResult result)
    {
        bool available = result.Passed;
        if (Portrait.ScalingSprite && !available)
        {
            UIUtils.Grayscale(Portrait.ScalingSprite);
            if (background)
            {
                UIUtils.Grayscale(background);
            }
        }

        GameObjectUtils.SetActiveIfExists(unavailableContainer, !available);

        if (Portrait.Button != null)
        {
            // once they can click the buidling, they can click the symbol
            Portrait.Button.Enabled = result.Passed || result.IsCostRelatedRequirementOnly();
        }
        if (!available && unavailableReasonLabel)
        {
            // Shows the short message from the evaluated requirements under the unavailable
            // notice.
            PopulateUtil.Populate(unavailableReasonLabel, result.GetShortMessage());
        }
    }

    /// <summary>
    /// Runs the building's requirement action, then on success starts placement at free space near
    /// the ground point under the screen centre.
    /// </summary>
    static void HandlePurchase(BaseDialog topDialog, BuildingTemplate building)
    {
        TileWorld world = WorldView.Current.World;
        // The analytics event is sent on every click, before requirements are checked, so
        // cancelled or failed attempts are tracked too.
        TrackEvent(building.id);
        Requirements.Act(building, (result) =>
        {
            if (result.Success)
            {
                Vector3 pt = WorldView.Current.GetGroundPointFromScreenCenter();
                TilePosition tps = TileWorldUtils.FindFreeSpaceToFit(world, pt, building);
                // Free-space search reports no fit with a negative coordinate. In that case the
                // player sees a no-space message and the dialog stays open.
                if (tps.x >= 0 && tps.y >= 0)
                {
                    WorldEditor editor = world.Editor;
                    editor.StartPlacement(building, tps);
                    if (topDialog != null)
                    {
                        topDialog.Close();
                    }
                }
                else
                {
                    BasicDialog.Show(Lang.Tran("buy-building-no-space", "You do not have enough space to build this"));
                }
            }

            // need to clear the dialogs because we started a purchase which is a long running action
            // and dialog may be invalid.
            if (!result.Cancelled)
            {
                RootUI.Instance.DestroyAllInactiveDialogs();
            }
        }, 1);
    }

    /// <summary>
    /// Checks storage before paying. If the purchased resource would not fit, a message appears and
    /// neither requirements nor confirmation run.
    /// </summary>
    static void HandlePurchase(BaseDialog topDialog, ResourceBundle bundle)
    {
        Resource cost = bundle.GetSpendResource();
        TrackEvent(bundle.id);
        Resource purchaseResource = bundle.GetPurchaseResource();
        if(!Session.Instance.Profile.Resources.CanAdd(purchaseResource))
        {
            BasicDialog.Show(Lang.Tran("buy-res-no-space", "You do not have enough free storage space to make this purchase"));
            return;
        }
        Requirements.Act(cost, (result) =>
        {
            if (result.Success)
            {
                var buyName = WolfLang.String(purchaseResource.type, purchaseResource.amount);
                var priceName = WolfLang.String(cost.type, cost.amount);
                // Builds a confirmation such as "Buy [buying] for [price]?" from the localized
                // names of the purchased and spent amounts.
                var confirm = Lang.Tran("purchase-confirm-text", new Dictionary<string, string> { { "buying", buyName }, { "price", priceName } }, "Buy [buying] for [price]?");

                
                // Maps button labels to actions. Only "yes" enqueues the buy command, closes the
                // dialog and clears inactive dialogs. "no" does nothing.
                var cancels = new Dictionary<string, Action>
                {
                    { Lang.Tran("yes"), () =>
                        { 
                            comms.BuyResourceCommand.CreateAndEnqueue(purchaseResource, cost, null);
                            if (topDialog != null)
                            {
                                topDialog.Close();
                            }

                            RootUI.Instance.DestroyAllInactiveDialogs();
                        }
                    },
                    { Lang.Tran("no"), () => {}
                    }
                };
                BasicDialog.Show(confirm, cancels);
            }
        });
    }

    /// <summary>
    /// Buys a regular chest, or a time-limited one when timeLimitedChest is given. The item id and
    /// the time-limited id, empty for regular chests, go to the buy command.
    /// </summary>
    static void HandlePurchase(BaseDialog topDialog, ShopChestItem chest, TimeLimitedChest timeLimitedChest, string itemId)
    {
        TrackEvent(chest.id);
        var reqContext = new ChestRequirementContext(chest);

        // Override the price
        var resource = timeLimitedChest == null || timeLimitedChest.saleCost == null ? chest.cost : timeLimitedChest.saleCost;
        // The charged resource always takes the currency type of the chest's normal cost, even
        // when the amount comes from the sale cost.
        resource.type = chest.cost.type;
        Requirements.Eval(ResourcePredicate.Create(resource), reqContext).Act((result) =>
        {
            if (result.Success)
            {
                comms.BuyChestCommand.StartCoroutine(chest, resource, itemId, timeLimitedChest == null ? string.Empty : timeLimitedChest.id);
            }
        } );
    }

    /// <summary>
    /// Starts the store purchase flow as a coroutine on the session instance rather than on this
    /// item, with "shop" as the source tag.
    /// </summary>
    private static void HandlePurchase(BaseDialog topDialog, InAppPurchaseBundle bundle)
    {
        TrackEvent(bundle.id);
        Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(bundle, null, null, "shop"));
    }

    private static void HandlePurchase(BaseDialog topDialog, TimeLimitedBundle bundle)
    {
        var actualBundle = Config.Shared.GetInAppPurchaseBundleById(bundle.bundle);
        if (actualBundle != null)
        {
            TrackEvent(bundle.id);
            Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(actualBundle, null, bundle, "shop"));
        }
    }
    
    /// <summary>
    /// Records a view event whose funnel page is "shop_button_" plus the id. An id of "gold_pack"
    /// gives "shop_button_gold_pack".
    /// </summary>
    private static void TrackEvent(string id)
    {
        Analytics.TrackEvent("app.view", new Dictionary<string, string>()
        {
            {"app_funnel_page", "shop_button_" + id}
        });
    }

    /// <summary>
    /// False before Setup. Otherwise the first item's own schedule decides.
    /// </summary>
    public bool IsScheduled()
    {
        return containedItem != null && containedItem.IsScheduled();
    }

    // rooster is generic
    public void Update()
    {
        // While the first item is scheduled, this reassigns the rooster formula each frame. It
        // yields 1 if any scheduled button is available and 0 otherwise, and it overrides the
        // building formula set in SetupBuilding.
        if (IsScheduled())
        {
            bool rooster = false;
            foreach (ShopCategoryDialogGroupButton mItemButton in ItemButtons)
            {
                if (mItemButton != null && mItemButton.IsScheduled() && mItemButton.IsAvailable)
                {
                    rooster = true;
                }
            }
            if (Rooster != null)
            {
                Rooster.gameObject.SetActive(true);
                Rooster.SetRoosterFormula(() =>
                {
                    return !rooster ? 0 : 1;
                });
            }

        }
    }

    private void OnDestroy()
    {
        CleanCountdown();
    }

    /// <summary>
    /// Removes RefreshParent from the clock. OnDisable and OnDestroy both call this so that an
    /// expired clock no longer reaches an entry that is hidden or gone.
    /// </summary>
    private void CleanCountdown()
    {
        if (countdownClock)
        {
            countdownClock.OnFinished -= RefreshParent;
        }
    }

    private void RefreshParent()
    {
        if (OnRefresh != null)
        {
            OnRefresh();
        }
    }
    
    /// <summary>
    /// For time-limited chests, the chest is looked up in live config. A missing entry passes null,
    /// which skips the contents dialog and falls through to the switcher.
    /// </summary>
    public void ShowInfo()
    {
        if (!string.IsNullOrEmpty(containedItem.timeLimitedChestId))
        {
            var chest = Config.LiveConfig.GetTimeLimitedChestById(containedItem.timeLimitedChestId);
            ShowInfoForChest(chest == null ? null : chest.shopChest);
        }
        else
        {
            ShowInfoForChest(containedItem.chest);   
        }
    }

    private void ShowInfoForChest(ShopChestItem chest)
    {
        // The contents dialog opens only when the chest's client data lists at least one promoted
        // troop upgrade path. Otherwise the boolean switcher toggles, if one is assigned.
        if (chest != null && chest.clientChest != null && chest.clientChest.promotedTroopUpgradePaths != null &&
            chest.clientChest.promotedTroopUpgradePaths.Length > 0)
        {
            CrystalContentsDialog.Show(chest.clientChest);
        }
        else if (booleanSwitcher != null)
        {
            booleanSwitcher.ToggleSwitcher();
        }
    }

    #region Generic Element Overrides by Faction

    /// <summary>
    /// True only for groups of at least 2 items whose override list has an entry for the player's
    /// faction with both an image and a headline. A single-item group always uses the generic
    /// layout.
    /// </summary>
    private bool HasOverrideDetails(ShopCategoryGroupItem groupItem)
    {
        if (groupItem.items.Length < 2)
        {
            return false;
        }

        if (groupItem.factionDetails.Length == 0)
        {
            return false;
        }

        FactionConfig faction = Session.Instance.Profile.GetFactionConfig();

        foreach (ShopCategoryGroupFactionItem factionItem in groupItem.factionDetails)
        {
            if (factionItem.faction == faction && factionItem.uiImage != null && !string.IsNullOrEmpty(factionItem.headline))
            {
                return true;
            }
        }

        return false;
    }

    private void PopulateGroupOverrides(ShopCategoryGroupItem groupItem)
    {
        FactionConfig faction = Session.Instance.Profile.GetFactionConfig();
        // Applies every entry that matches the player's faction, so a later matching entry
        // overwrites the text and image set by an earlier one.
        foreach (ShopCategoryGroupFactionItem factionItem in groupItem.factionDetails)
        {
            if (factionItem.faction == faction)
            {
                if (titleGroupOverride != null)
                {
                    titleGroupOverride.text = Lang.Tran(factionItem.headline);
                }
                if (descriptionGroupOverride != null)
                {
                    descriptionGroupOverride.text = Lang.Tran(factionItem.bodyText);
                }
                if (imageGroupOverride)
                {
                    if (factionItem.uiImage != null)
                    {
                        imageGroupOverride.Mode = UIScalingSprite.ScalingMode.ScaleToFillAuto;
                        ResourceLoader.Instance.LoadInto(imageGroupOverride, factionItem.uiImage);
                    }
                    else
                    {
                        // A matching entry without an image clears the sprite name instead of
                        // keeping art from a previous Setup.
                        imageGroupOverride.spriteName = null;
                    }
                }
            }
        }
    }

    #endregion

    [SerializeField]
    BooleanSwitcher booleanSwitcher;

    [SerializeField]
    GameObject numberContainer;

    [SerializeField]
    UILabel numberRemaining;

    /// <summary>
    /// Per-item buttons, filled in order from the group's items. Update also reads them to decide
    /// the rooster.
    /// </summary>
    [SerializeField]
    ShopCategoryDialogGroupButton[] ItemButtons;

    [SerializeField]
    GameObject genericObject;

    [SerializeField]
    GameObject groupObject;

    [SerializeField]
    UILabel titleGroupOverride;

    [SerializeField]
    UILabel descriptionGroupOverride;

    [SerializeField]
    UIScalingSprite imageGroupOverride;

    [SerializeField]
    GameObject saleBanner;

    [SerializeField]
    ButtonSymbol bundleButton;

    /// <summary>
    /// Invoked when a countdown clock finishes, so the owner can refresh this entry.
    /// </summary>
    public System.Action OnRefresh;
    [SerializeField]
    GameObject countdownContainer;
    
    [SerializeField]
    UISprite background;
    
    /// <summary>
    /// Clock shared by the timeline, time-limited bundle and time-limited chest setups. Only the
    /// time-limited setups subscribe RefreshParent to its finish event.
    /// </summary>
    [SerializeField]
    Countdown countdownClock;
}
