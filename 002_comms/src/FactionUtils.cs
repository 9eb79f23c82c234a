using com.torvinex.wolf.config;

/// <summary>
/// Picks what a faction gets: the entry of a per-faction list for the faction (the player's when
/// none is given), else the entry for no faction, else the first; and the faction's own sound
/// events.
/// </summary>
public static class FactionUtils
{
	/// <summary>
	/// A faction given, or else the player's.
	/// </summary>
	public static FactionConfig ResolveFaction(FactionConfig faction)
	{
		if (faction == null && Session.HasProfile)
		{
			faction = Session.Instance.Profile.GetFactionConfig();
		}
		return faction;
	}

	public static UnityAsset Resolve(FactionPrefab[] prefabs, FactionConfig faction)
	{
		FactionPrefab found = Find(prefabs, faction, p => p.faction_id);
		return found == null ? null : found.prefab;
	}

	public static ScalingSprite Resolve(FactionScalingSprite[] sprites, FactionConfig faction)
	{
		FactionScalingSprite found = Find(sprites, faction, s => s.faction_id);
		return found == null ? null : found.sprite;
	}

	public static CanvasSceneBundle Resolve(this CanvasSceneBundle[] bundles, FactionConfig faction)
	{
		return Find(bundles, faction, b => b.faction_id);
	}

	/// <summary>
	/// The chest's overrides for the player's faction; the chest's own details when it has none.
	/// </summary>
	public static ChestFactionOverrides CreateChestDetailsForFaction(ClientChestTemplate chest)
	{
		return chest == null ? null : Find(chest.factionOverrides, null, o => o.faction_id)
			?? (ChestFactionOverrides)new ChestFactionOverrides { name = chest.name, descr = chest.descr, icon_id = chest.icon_id, uiImage_id = chest.uiImage_id }.SetRoot(chest.Root);
	}

	/// <summary>
	/// The overrides of the shop item's chest.
	/// </summary>
	public static ChestFactionOverrides CreateChestDetailsForFaction(ShopChestItem item)
	{
		return CreateChestDetailsForFaction(item == null ? null : item.clientChest);
	}

	public static ChestFactionOverrides CreateChestDetailsForFaction(string chestId)
	{
		return CreateChestDetailsForFaction(Config.Shared.GetClientChestById(chestId));
	}

	private static FactionConfig soundFaction;

	/// <summary>
	/// Posts the event under the faction whose sounds are loaded ("event_faction") when
	/// factionSpecific is set and one is, else as it is.
	/// </summary>
	public static void PostSoundEvent(string soundEvent, bool factionSpecific)
	{
		if (string.IsNullOrEmpty(soundEvent))
		{
			return;
		}
		FactionConfig faction = factionSpecific ? soundFaction : null;
		Sound.PostEvent(faction == null ? soundEvent : soundEvent + "_" + faction.id);
	}

	/// <summary>
	/// Takes the player's faction for the faction's sound events.
	/// </summary>
	public static void LoadSFXForFaction()
	{
		soundFaction = ResolveFaction(null);
	}

	private static T Find<T>(T[] entries, FactionConfig faction, System.Func<T, string> factionId) where T : class
	{
		if (entries == null || entries.Length == 0)
		{
			return null;
		}
		faction = ResolveFaction(faction);
		string id = faction == null ? string.Empty : faction.id;
		T unfactioned = null;
		foreach (T entry in entries)
		{
			string entryFaction = factionId(entry);
			if (entryFaction == id)
			{
				return entry;
			}
			if (string.IsNullOrEmpty(entryFaction) && unfactioned == null)
			{
				unfactioned = entry;
			}
		}
		return unfactioned ?? entries[0];
	}
}
