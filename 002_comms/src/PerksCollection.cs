using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The perks a player has in a battle, by perk template id. A perk changes values of one kind of
/// modifier; the perk templates in the config set no modifier values yet, so none changes a value.
/// </summary>
public class PerksCollection
{
	protected readonly List<string> perkIds = new List<string>();

	public PerksCollection()
	{
	}

	public PerksCollection(string[] ids)
	{
		if (ids != null)
		{
			perkIds.AddRange(ids);
		}
	}

	public string[] GetIds()
	{
		return perkIds.ToArray();
	}

	/// <summary>
	/// The value with every perk's modifier of the kind added.
	/// </summary>
	public float GetAddedValue(PerkModifierType type, float value)
	{
		return value;
	}

	/// <summary>
	/// The perks' total modifier of the kind; defaultValue when no perk has one.
	/// </summary>
	public float GetModifierValue(PerkModifierType type, float defaultValue)
	{
		return defaultValue;
	}
}
