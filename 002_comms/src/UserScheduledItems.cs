using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Tracks cooldowns for scheduled shop items from claim times held in profileExtraTo, with a
/// per-item cache of the next available time.
/// </summary>
public class UserScheduledItems : PlayerComponent
{
    private Dictionary<string, DateTime> nextPurchasableById = new Dictionary<string, DateTime>();
    public event Action<string> OnScheduledItemPurchased;


    public void PurchaseItem(string itemId, long purchaseTime)
    {
        ScheduledChestRewardClaimTO scheduledItem = ArrayUtils.Find(Profile.profileExtraTo.claimedItems, (a) =>
        {
            return a.itemId == itemId;
        });
        if (scheduledItem != null)
        {
            scheduledItem.lastClaimTime = purchaseTime;
        }
        else
        {
            ArrayUtils.AddToArray(ref Profile.profileExtraTo.claimedItems, new ScheduledChestRewardClaimTO()
            {
                itemId = itemId,
                lastClaimTime = purchaseTime
            });
        }

        // Drops the cached availability so the next query recomputes it from the new claim time.
        nextPurchasableById.Remove(itemId);

        if (OnScheduledItemPurchased != null) OnScheduledItemPurchased(itemId);

        // Reminders depend on item availability, so they are rebuilt after each purchase.
        Session.Instance.Reminders.Invalidate();
    }

    /// <summary>
    /// Returns the last purchase time in Unix Ticks (ms) if the item has ever been purchased (or is locked due to coolDownInHours).
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns>The last purchase time in ticks if the item is locked</returns>
    public long? GetLastPurchaseTimeForItem(string itemId)
    {
        long? lastPurchaseTime = null;
        ScheduledChestRewardClaimTO scheduledItem = ArrayUtils.Find(Profile.profileExtraTo.claimedItems, (a) =>
        {
            return a.itemId == itemId;
        });
        if (scheduledItem != null)
        {
            lastPurchaseTime = scheduledItem.lastClaimTime;
        }

        return lastPurchaseTime;
    }
    public bool IsItemReady(ShopCategoryItem item)
    {
        var nextAvailableTime = GetNextAvailableTime(item);
        // The boundary counts as ready, and an item never bought is always ready.
        if (nextAvailableTime <= ServerTime.Instance.GetCurrentTime()) return true;
        return false;
    }
    /// <summary>
    /// Returns the next availbale time for a scheduled item: the last purchase time plus the item's cooldown,
    /// or the current time if it has never been purchased.
    /// This method will cache results.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public DateTime GetNextAvailableTime(ShopCategoryItem item)
    {
        if (nextPurchasableById.ContainsKey(item.itemId))
        {
            return nextPurchasableById[item.itemId];
        }

        DateTime nextAvailableTime = DateTime.MinValue;
        long? lastPurchaseTime = GetLastPurchaseTimeForItem(item.itemId);

        if (lastPurchaseTime.HasValue)
        {
            // Example: claimed at 10:00 with an 8-hour cooldown gives 18:00.
            nextAvailableTime = DateUtils.UnixTimeStampToDateTime(lastPurchaseTime.Value).AddHours(item.scheduledCoolDownInHours);
        }
        else
        {
            // This "now" is cached as well, so a never-bought item keeps this time until
            // PurchaseItem clears it.
            nextAvailableTime = ServerTime.Instance.GetCurrentTime();
        }

        nextPurchasableById[item.itemId] = nextAvailableTime;
        return nextAvailableTime;
    }
}
