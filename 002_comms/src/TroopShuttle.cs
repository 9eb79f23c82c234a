using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// A squad: the troops (each with its technique level) that one shuttle carries into battle, in
/// the order they were put in, up to the shuttle's slots.
/// </summary>
public class TroopShuttle
{
	public ShuttleTemplate template;

	private readonly int index;
	private readonly List<TroopTemplate> troops = new List<TroopTemplate>();
	private readonly Dictionary<TroopTemplate, int> levels = new Dictionary<TroopTemplate, int>();

	public TroopShuttle(ShuttleTemplate template, int index)
	{
		this.template = template;
		this.index = index;
	}

	public int GetIndex()
	{
		return index;
	}

	public int GetNumberSlots()
	{
		return template == null ? 0 : template.numSlots;
	}

	public bool IsFull()
	{
		return troops.Count >= GetNumberSlots();
	}

	/// <summary>
	/// A troop is carried once; a full shuttle takes no more.
	/// </summary>
	public void AddTroop(TroopTemplate troop, int techniqueLevel)
	{
		if (troop == null || troops.Contains(troop) || IsFull())
		{
			return;
		}
		troops.Add(troop);
		levels[troop] = techniqueLevel;
	}

	public List<TroopTemplate> GetTroops()
	{
		return new List<TroopTemplate>(troops);
	}

	public Dictionary<TroopTemplate, int> GetTroopsAndLevels()
	{
		return new Dictionary<TroopTemplate, int>(levels);
	}

	public void ClearTroops()
	{
		troops.Clear();
		levels.Clear();
	}

	public void UpdateTemplate(ShuttleTemplate template)
	{
		this.template = template;
		while (troops.Count > GetNumberSlots())
		{
			RemoveTroop(troops[troops.Count - 1]);
		}
	}

	private void RemoveTroop(TroopTemplate troop)
	{
		troops.Remove(troop);
		levels.Remove(troop);
	}

	public List<BattleTroopTO> GetBattleTroopTOs()
	{
		List<BattleTroopTO> result = new List<BattleTroopTO>();
		foreach (TroopTemplate troop in troops)
		{
			result.Add(new BattleTroopTO
			{
				troopConfigId = troop.id,
				techniqueLevel = levels[troop],
				shuttleId = template == null ? string.Empty : template.id
			});
		}
		return result;
	}

	/// <summary>
	/// Technique levels are taken from the profile again, and troops the profile cannot field are
	/// swapped for ones it can.
	/// </summary>
	public void UpdateTroops(UserProfile profile)
	{
		PlayerTroops playerTroops = profile.Troops;
		foreach (TroopTemplate troop in GetTroops())
		{
			if (!playerTroops.IsAvailableForBattle(troop))
			{
				SwapOutUnavailableTroop(troop, playerTroops);
			}
			else
			{
				levels[troop] = playerTroops.GetTechniqueLevelForTemplate(troop);
			}
		}
	}

	/// <summary>
	/// The strongest troop the profile can field that is not aboard yet.
	/// </summary>
	public TroopTemplate FindHighestLevelAvailableTroop(PlayerTroops playerTroops)
	{
		TroopTemplate best = null;
		int bestPower = int.MinValue;
		foreach (TroopTemplate troop in playerTroops.GetTroopsAvailableForBattle())
		{
			if (troop == null || troops.Contains(troop) || ContainsUpgradePath(troop.troopUpgradePath_id))
			{
				continue;
			}
			int power = TroopUtils.GetTroopPower(troop, playerTroops.GetTechniqueLevelForTemplate(troop));
			if (power > bestPower)
			{
				best = troop;
				bestPower = power;
			}
		}
		return best;
	}

	private bool ContainsUpgradePath(string upgradePathId)
	{
		return !string.IsNullOrEmpty(upgradePathId) && troops.Exists(t => t.troopUpgradePath_id == upgradePathId);
	}

	public void SwapOutUnavailableTroop(TroopTemplate troop, PlayerTroops playerTroops)
	{
		int slot = troops.IndexOf(troop);
		if (slot < 0)
		{
			return;
		}
		RemoveTroop(troop);
		TroopTemplate replacement = FindHighestLevelAvailableTroop(playerTroops);
		if (replacement != null)
		{
			troops.Insert(slot, replacement);
			levels[replacement] = playerTroops.GetTechniqueLevelForTemplate(replacement);
		}
	}

	/// <summary>
	/// Drops troops whose template no longer exists in the config; true when any was dropped.
	/// </summary>
	public bool ClearUnavailableTroops()
	{
		bool changed = false;
		foreach (TroopTemplate troop in GetTroops())
		{
			if (Config.Shared.GetTroopById(troop.id) == null)
			{
				RemoveTroop(troop);
				changed = true;
			}
		}
		return changed;
	}

	/// <summary>
	/// A troop upgraded to the next level takes its lower level's place.
	/// </summary>
	public void ConsiderSwappingInUpgradedTroop(TroopTemplate upgraded, int techniqueLevel)
	{
		int slot = troops.FindIndex(t => t.troopUpgradePath_id == upgraded.troopUpgradePath_id && t != upgraded);
		if (slot >= 0)
		{
			levels.Remove(troops[slot]);
			troops[slot] = upgraded;
			levels[upgraded] = techniqueLevel;
		}
	}

	public int GetShuttlePower()
	{
		int power = 0;
		foreach (TroopTemplate troop in troops)
		{
			power += TroopUtils.GetTroopPower(troop, levels[troop]);
		}
		return power;
	}

	/// <summary>
	/// Empty slots are filled with the best troops on hand.
	/// </summary>
	public static bool ShouldFillShuttles()
	{
		return true;
	}

	/// <summary>
	/// Squads are kept between battles.
	/// </summary>
	public static bool ShouldEmptyShuttles()
	{
		return false;
	}
}
