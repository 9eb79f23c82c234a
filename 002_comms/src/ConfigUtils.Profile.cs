using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public static partial class ConfigUtils
{
	/// <summary>
	/// The free crystals the player can claim now: scheduled items of the chest shop that are ready.
	/// </summary>
	public static int GetRoosterCountForChestShopCategory()
	{
		if (!Session.HasProfile)
		{
			return 0;
		}
		UserScheduledItems scheduled = Session.Instance.Profile.ScheduledItems;
		return GetScheduledChestItems().Count(scheduled.IsItemReady);
	}

	/// <summary>
	/// When each free crystal the player has claimed before becomes free again.
	/// </summary>
	public static Dictionary<ShopCategoryItem, DateTime> GetTimesWhenFreeCrystalsBecomeAvailable(UserProfile profile)
	{
		Dictionary<ShopCategoryItem, DateTime> times = new Dictionary<ShopCategoryItem, DateTime>();
		foreach (ShopCategoryItem item in GetScheduledChestItems())
		{
			if (profile.ScheduledItems.GetLastPurchaseTimeForItem(item.itemId).HasValue)
			{
				times[item] = profile.ScheduledItems.GetNextAvailableTime(item);
			}
		}
		return times;
	}

	private static IEnumerable<ShopCategoryItem> GetScheduledChestItems()
	{
		if (Config.Shared == null)
		{
			return new ShopCategoryItem[0];
		}
		ShopCategory category = Config.Shared.shopCategories.FirstOrDefault(c => c != null && GetFirstItemMeetingCondition(c, i => i.chest != null) != null);
		if (category == null)
		{
			return new ShopCategoryItem[0];
		}
		return category.items.Concat(category.groupItems.Where(g => g != null).SelectMany(g => g.items)).Where(i => i != null && i.chest != null && IsScheduled(i)).ToArray();
	}

	/// <summary>
	/// The level of the troop's technique the player has reached; null when they do not have the troop.
	/// </summary>
	public static int? GetUsersCurrentTechniqueLevel(TroopTemplate template)
	{
		if (template == null || !Session.HasProfile || Session.Instance.Profile.Troops == null)
		{
			return null;
		}
		TroopLevelTO level = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(template.id, true);
		return level == null ? (int?)null : level.techniqueLevel;
	}

	/// <summary>
	/// What the requirement is checked for: the target's id, else the context's kind.
	/// </summary>
	public static string GetId(RequirementContext context)
	{
		if (context == null)
		{
			return null;
		}
		if (context.Target != null)
		{
			return context.Target.id;
		}
		return context.ClientContext != null ? context.ClientContext.GetType().Name : null;
	}
}
