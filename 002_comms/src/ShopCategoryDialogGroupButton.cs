/*
 * Sets up one shop cell's cost button from a ShopCategoryItem, passes clicks on to OnButtonClick,
 * and tracks the purchase cooldown of scheduled items. Setup takes costs from the item's building,
 * then a time-limited chest, then a plain chest, in that order of priority. It hands those costs
 * to the button and sets the label. For scheduled items, Setup subscribes to the profile's
 * purchase event, and Update re-checks the cooldown every frame, which sets IsAvailable and a
 * requirement message. OnPurchased clears the cached purchase time so it is fetched again, and
 * OnDestroy unsubscribes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

/// <summary>
/// Behaviour that extends a MultiCostButton to fulfill the requirements of the Shop dialog group cells.
/// </summary>
public class ShopCategoryDialogGroupButton : MonoBehaviour
{

    /// <summary>
    /// Underlying cost button that this extension is attached to.
    /// </summary>
    public MultiCostButton CostButton;

    /// <summary>
    /// Public delegate for this button's click.
    /// </summary>
    public Action<ShopCategoryItem> OnButtonClick;


    //--------------------------------------------------------------------------
    // member variables
    //--------------------------------------------------------------------------
    private ShopCategoryItem containedItem;

    //--------------------------------------------------------------------------
    // Scheduled Item additions
    //--------------------------------------------------------------------------
    public bool IsAvailable { get; private set; }
    /// <summary>
    /// Cached Unix timestamp of the item's last purchase. Null means it is not yet loaded or was
    /// cleared by a purchase, so ProcessScheduledItem asks the profile for it again.
    /// </summary>
    private long? scheduledItemLastPurchaseTime;

    //--------------------------------------------------------------------------
    // Update
    //--------------------------------------------------------------------------
    public void Update() {
        // Runs every frame so the remaining-time text counts down and IsAvailable turns true once
        // the cooldown ends.
        if (IsScheduled()) {
            ProcessScheduledItem();
        }
    }

    //--------------------------------------------------------------------------
    // Setup & Button Callbacks
    //--------------------------------------------------------------------------
    public void Setup(ShopCategoryItem item, bool isGrouped) {

        // Each Setup starts as available; for scheduled items ProcessScheduledItem may set it
        // false at the end of Setup.
        IsAvailable = true;
        containedItem = item;

        if (CostButton != null) {
            
            // Clicks go through OnClickFunc, which passes containedItem to OnButtonClick if a
            // listener is set.
            CostButton.ResetOnClick(OnClickFunc);
            var requirementSymbol = CostButton.GetComponent<RequirementSymbol>();
            if (requirementSymbol != null && item.building != null) {
                var predicate = Requirements.GetBuildingPredicate(item.building, Session.Instance.Profile, true, 1);
                if (predicate != null) {
                    requirementSymbol.SetRequirements(predicate, true, true);
                }
            }

            var resources = new List<Resource>();
            Resource discountedResource = null;
            var buttonUse = MultiCostButton.ButtonUse.Regular;
            // Number of chests in the offer, shown as "Buy [number]" in grouped cells; it stays 1
            // for buildings and single-chest offers.
            int amount = 1;

            if (containedItem.building != null) {
                // ElementAtOrDefault gives null past the end of costs, so a building with zero or
                // one cost adds only what exists, and at most two costs are shown.
                var cost0 = (containedItem.building.costs.ElementAtOrDefault(0));
                if (cost0 != null)
                    resources.Add(cost0);
                var cost1 = (containedItem.building.costs.ElementAtOrDefault(1));
                if (cost1 != null)
                    resources.Add(cost1);
            }
            else if (!string.IsNullOrEmpty(containedItem.timeLimitedChestId)) {
                var timeLimitedChest = Config.LiveConfig.GetTimeLimitedChestById(containedItem.timeLimitedChestId);
                if (timeLimitedChest != null) {
                    if (timeLimitedChest.shopChest.chestIds.Length > 1) {
                        amount = timeLimitedChest.shopChest.chestIds.Length;
                    }

                    discountedResource = timeLimitedChest.saleCost;
                    var resource = timeLimitedChest.shopChest.cost;
                    if (resource != null) {
                        // The sale price takes the regular cost's resource type so both prices
                        // show the same currency.
                        if (discountedResource != null)
                            discountedResource.type = resource.type;
                        // A MONEY cost of 0 makes the button a Claim button with no cost listed,
                        // so resources stays empty for this chest.
                        if (resource.type == ResourceType.MONEY && resource.amount == 0) {
                            buttonUse = MultiCostButton.ButtonUse.Claim;
                        }
                        else {
                            resources.Add(resource);
                        }
                    }
                }
            }
            else if (containedItem.chest != null) {
                if (containedItem.chest.chestIds.Length > 1) {
                    amount = containedItem.chest.chestIds.Length;
                }

                var shopChestResource = containedItem.chest.cost;
                if (shopChestResource != null) {
                    if (shopChestResource.type == ResourceType.MONEY && shopChestResource.amount == 0) {
                        buttonUse = MultiCostButton.ButtonUse.Claim;
                    }
                    else {
                        resources.Add(shopChestResource);
                    }
                }
            }
               
            // Only the sale button variant takes discountedResource, which is null unless a
            // time-limited chest has a saleCost.
            if (!(CostButton is MultiCostSaleButton)) {
                CostButton.SetupCosts(resources.ToArray(), buttonUse);
            }
            else {
                var multiCostSaleButton = CostButton as MultiCostSaleButton;
                multiCostSaleButton.SetupCosts(resources.ToArray(), discountedResource, buttonUse);
            }

            // Claim text wins over the grouped buy text; an ungrouped cell that is not a claim
            // keeps the button's own text.
            if (buttonUse == MultiCostButton.ButtonUse.Claim) {
                CostButton.SetText(Lang.Tran("shop-button-claim", "Claim Now"), false);
            } 
            else if (isGrouped) {
                CostButton.SetText(Lang.Tran("shop-button-buy-value", "number", amount.ToString(), "Buy [number]"), false);
            }
        }

        //ScheduledItem
        if (IsScheduled() && Session.Instance.Profile != null) {
            // This handler is removed again in OnDestroy.
            Session.Instance.Profile.ScheduledItems.OnScheduledItemPurchased += OnPurchased;
            ProcessScheduledItem();
        }
    }

    private void OnClickFunc(ButtonSymbol obj) {
        if (OnButtonClick != null) {
            OnButtonClick(containedItem);
        }
    }

    //--------------------------------------------------------------------------
    // Scheduled Item
    //--------------------------------------------------------------------------
    /// <summary> OnScheduledItemPurchased
    /// Update Scheduled Item last purchase time stamp
    /// </summary>
    private void OnPurchased(string itemId) {
        // Reacts only to this cell's item. Clearing the timestamp forces ProcessScheduledItem to
        // load the new purchase time from the profile.
        if (containedItem != null && containedItem.itemId == itemId) {
            scheduledItemLastPurchaseTime = null;
            ProcessScheduledItem();
        }
    }

    public bool IsScheduled() {
        return containedItem != null && ConfigUtils.IsScheduled(containedItem);
    }

    private void ProcessScheduledItem() {
        // The profile is queried only when nothing is cached, so the per-frame Update call usually
        // reuses the stored time.
        if (!scheduledItemLastPurchaseTime.HasValue
            && Session.Instance.Profile != null) {
            scheduledItemLastPurchaseTime = Session.Instance.Profile.ScheduledItems.GetLastPurchaseTimeForItem(containedItem.itemId);
        }

        bool isItemAvailable = true;
        // With no recorded purchase, no button, or no RequirementSymbol, the item stays available.
        if (scheduledItemLastPurchaseTime.HasValue && CostButton != null) {
            RequirementSymbol requirementSymbol = CostButton.GetComponent<RequirementSymbol>();
            if (requirementSymbol != null) {
                //Check cool down and set requirement
                uint coolDownInHours = containedItem.scheduledCoolDownInHours;
                // Time elapsed since the last purchase, measured against server time rather than
                // the device clock.
                TimeSpan purchasedTimespan = ServerTime.Instance.GetCurrentTime() - DateUtils.UnixTimeStampToDateTime(scheduledItemLastPurchaseTime.Value);
                if (purchasedTimespan.TotalHours < coolDownInHours) {
                    // Seconds left in the cooldown; for example, a 24-hour cooldown with 20.5
                    // hours elapsed gives 86400 - 73800 = 12600 seconds.
                    var remainingCoolDownInSeconds = (int)coolDownInHours*60*60 - (int)purchasedTimespan.TotalSeconds;
                    string time = DateUtils.CreateFriendlyTimeSpanString(remainingCoolDownInSeconds, string.Empty);
                    var parameters = new Dictionary<string, string> {{"time", time.ToString()}};
                    isItemAvailable = false;
                    // An always-false predicate shows the "Next Available in [time]" message as an
                    // unmet requirement on the button.
                    requirementSymbol.SetRequirements(new FalseDummyPredicate(SALang.Tran("scheduled-chest-in-cooldown", parameters, "Next Available in [time]"), null), true, true);
                }
                else {
                    // The cooldown has passed, so any cooldown message is removed.
                    requirementSymbol.ResetRequirements();
                }
            }
        }


        IsAvailable = isItemAvailable;
    }

    /// <summary>
    /// Unsubscribes from the purchase event so the profile no longer calls back into this destroyed
    /// cell.
    /// </summary>
    private void OnDestroy() {
        if (Session.Instance.Profile != null)
            Session.Instance.Profile.ScheduledItems.OnScheduledItemPurchased -= OnPurchased;
    }
}
