using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Reading config values: tri-state switches, optional strings, resources and templates.
/// </summary>
public static class ConfigUtils
{
	/// <summary>
	/// TRUE and FALSE as they say; DONT_CARE gives whenDontCare.
	/// </summary>
	public static bool Resolve(this BooleanOrDontCare value, bool whenDontCare = false)
	{
		switch (value)
		{
		case BooleanOrDontCare.TRUE:
			return true;
		case BooleanOrDontCare.FALSE:
			return false;
		default:
			return whenDontCare;
		}
	}

	/// <summary>
	/// An unset (empty) string gives whenUnset.
	/// </summary>
	public static string Resolve(string value, string whenUnset = null)
	{
		return string.IsNullOrEmpty(value) ? whenUnset : value;
	}

	/// <summary>
	/// Whether a value meets a condition that may not care.
	/// </summary>
	public static bool MatchesBooleanOrDontCare(bool value, BooleanOrDontCare condition)
	{
		return condition == BooleanOrDontCare.DONT_CARE || value == (condition == BooleanOrDontCare.TRUE);
	}

	public static Resource CreateResource(ResourceType type, int amount)
	{
		return new Resource { type = type, amount = amount };
	}

	/// <summary>
	/// A cost that asks for something: a resource of a positive amount.
	/// </summary>
	public static bool HasCost(Resource cost)
	{
		return cost != null && cost.amount > 0;
	}

	public static ResourceTemplate GetResourceTemplateByType(ResourceType type)
	{
		return Config.Shared == null ? null : Config.Shared.resourceTemplates.FirstOrDefault(r => r != null && r.type == type);
	}

	public static bool IsShard(ResourceType type)
	{
		ResourceTemplate template = GetResourceTemplateByType(type);
		return template != null && template.isShard;
	}

	public static string GetId(EntityTemplate template)
	{
		return template == null ? null : template.id;
	}

	/// <summary>
	/// Whether the selected building (described as a selector) passes the test: each part the test
	/// sets must match.
	/// </summary>
	public static bool MatchesClientContext(BuildingSelector test, BuildingSelector selected)
	{
		if (test == null)
		{
			return true;
		}
		if (selected == null)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(test.upgradePath_id) && test.upgradePath_id != selected.upgradePath_id)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(test.tag) && test.tag != selected.tag)
		{
			return false;
		}
		if (test.levelRange != null && (selected.levelRange == null || !test.levelRange.InRangeInclusive(selected.levelRange.min)))
		{
			return false;
		}
		return MatchesCondition(test.underConstruction, selected.underConstruction) && MatchesCondition(test.readyToFinish, selected.readyToFinish);
	}

	private static bool MatchesCondition(BooleanOrDontCare test, BooleanOrDontCare selected)
	{
		return test == BooleanOrDontCare.DONT_CARE || test == selected;
	}

	/// <summary>
	/// Resources the player has no other way to get than buying them with premium currency.
	/// </summary>
	public static bool CanBeTransferedFromPremium(ResourceType type)
	{
		switch (type)
		{
		case ResourceType.GOLD:
		case ResourceType.STONES:
		case ResourceType.ALLOY:
		case ResourceType.PLATINUM:
			return true;
		default:
			return false;
		}
	}

	public static string GetChestName(string chestId)
	{
		ClientChestTemplate chest = Config.Shared == null ? null : Config.Shared.GetClientChestById(chestId);
		return chest == null ? string.Empty : Lang.Tran(chest.name);
	}

	/// <summary>
	/// Rewards that came as a chest dropped to the player.
	/// </summary>
	public static bool IsFromSupplyDrop(BaseReward reward)
	{
		return reward is ChestReward || (reward != null && reward.sourceType == RewardSourceType.SUPPLY_DROP);
	}

	/// <summary>
	/// A pool's size; low-performance devices keep half (at least one).
	/// </summary>
	public static int GetPoolSize(AssetPoolConfig pool)
	{
		if (pool == null)
		{
			return 0;
		}
		return WolfDevice.IsLowPerformance ? Math.Max(1, pool.size / 2) : pool.size;
	}

	/// <summary>
	/// What the attacker took, by resource, from mines and storage together.
	/// </summary>
	public static Resource[] GetRaidedResources(BattleResultTO result)
	{
		if (result == null || result.raided == null)
		{
			return new Resource[0];
		}
		return result.raided.resources.Where(r => r != null).Select(r => CreateResource(r.type, r.mineAmount + r.storageAmount)).ToArray();
	}

	/// <summary>
	/// An item with a cooldown between purchases.
	/// </summary>
	public static bool IsScheduled(ShopCategoryItem item)
	{
		return item != null && item.scheduledCoolDownInHours > 0;
	}

	/// <summary>
	/// The category's first item, single or in a group, that meets the condition.
	/// </summary>
	public static ShopCategoryItem GetFirstItemMeetingCondition(ShopCategory category, Func<ShopCategoryItem, bool> condition)
	{
		if (category == null)
		{
			return null;
		}
		IEnumerable<ShopCategoryItem> grouped = category.groupItems.Where(g => g != null).SelectMany(g => g.items);
		return category.items.Concat(grouped).FirstOrDefault(i => i != null && condition(i));
	}

	/// <summary>
	/// The shop category that sells the chest; with no chest id, the first that sells any chest.
	/// </summary>
	public static ShopCategory GetChestShopCategory(string chestId)
	{
		return FindShopCategory(i => i.chest != null && (string.IsNullOrEmpty(chestId) || i.chest_id == chestId || i.chest.chestIds.Contains(chestId)));
	}

	/// <summary>
	/// The shop category that sells premium currency for real money.
	/// </summary>
	public static ShopCategory GetIAPShopCategory()
	{
		return FindShopCategory(i => !string.IsNullOrEmpty(i.inAppPurchaseBundle_id));
	}

	private static ShopCategory FindShopCategory(Func<ShopCategoryItem, bool> condition)
	{
		return Config.Shared == null ? null : Config.Shared.shopCategories.FirstOrDefault(c => c != null && GetFirstItemMeetingCondition(c, condition) != null);
	}

	/// <summary>
	/// A player's avatar picked by the number (the same number, the same avatar).
	/// </summary>
	public static PersonalFlag RandomPersonalFlag(int seed)
	{
		return PickFlag(Config.Shared == null ? new AvatarTemplate[0] : Config.Shared.avatars, seed);
	}

	public static PersonalFlag RandomPersonalFlag(string clide)
	{
		return RandomPersonalFlag(Seed(clide));
	}

	/// <summary>
	/// An avatar of the faction, picked by the player's id.
	/// </summary>
	public static PersonalFlag RandomPersonalFlagForFaction(string clide, FactionConfig faction)
	{
		AvatarTemplate[] avatars = Config.Shared == null ? new AvatarTemplate[0] : Config.Shared.avatars.Where(a => a != null && faction != null && a.faction_id == faction.id).ToArray();
		return avatars.Length > 0 ? PickFlag(avatars, Seed(clide)) : RandomPersonalFlag(clide);
	}

	/// <summary>
	/// An alliance flag on a background colour picked by the number.
	/// </summary>
	public static AllianceFlag RandomAllianceFlag(int seed)
	{
		FlagColour[] colours = Config.Shared == null ? new FlagColour[0] : Config.Shared.flagColours;
		return new AllianceFlag { background_id = colours.Length == 0 ? string.Empty : colours[(seed & int.MaxValue) % colours.Length].id };
	}

	/// <summary>
	/// Whether the player's avatar is a female one ("female" in its id); without one, the player's id decides.
	/// </summary>
	public static bool IsFemale(PersonalFlag flag, string clide)
	{
		if (flag != null && !string.IsNullOrEmpty(flag.avatar_id))
		{
			return flag.avatar_id.IndexOf("female", StringComparison.OrdinalIgnoreCase) >= 0;
		}
		return Seed(clide) % 2 == 1;
	}

	/// <summary>
	/// How long a battle ran: from its first input to its last, in world steps. For display it is
	/// given in whole seconds.
	/// </summary>
	public static TimeSpan GetTimeTaken(BattleResultTO result, bool forDisplay)
	{
		if (result == null || result.replay == null || result.replay.inputs.Length == 0)
		{
			return TimeSpan.Zero;
		}
		uint first = result.replay.inputs.Min(i => i.tickNumber);
		uint last = result.replay.inputs.Max(i => i.tickNumber);
		double seconds = (last - first) * (double)Constants.WORLD_DELTA_TIME;
		if (forDisplay)
		{
			seconds = Math.Round(seconds);
		}
		return TimeSpan.FromSeconds(seconds);
	}

	private static PersonalFlag PickFlag(AvatarTemplate[] avatars, int seed)
	{
		return new PersonalFlag { avatar_id = avatars.Length == 0 ? string.Empty : avatars[(seed & int.MaxValue) % avatars.Length].id };
	}

	private static int Seed(string text)
	{
		return string.IsNullOrEmpty(text) ? 0 : Logger.CreateErrorHash(text) & int.MaxValue;
	}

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
