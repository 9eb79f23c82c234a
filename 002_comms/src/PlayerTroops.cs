using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's troops: the level reached on each upgrade path (a troop level names the template
/// of that level), their experience and technique level, the outpost they guard, the workshop
/// slots upgrading them and when each was last sent to battle.
/// </summary>
public class PlayerTroops : PlayerComponent
{
	private readonly List<TroopLevelTO> levels = new List<TroopLevelTO>();
	/// <summary>
	/// One entry for each workshop slot the config prices; null while the slot is locked.
	/// </summary>
	private WorkshopSlotTO[] slots = new WorkshopSlotTO[0];
	private readonly List<TroopUseTimeTO> useTimes = new List<TroopUseTimeTO>();

	public event Action<TroopLevelTO> OnTroopUnlocked;

	/// <summary>
	/// A troop began upgrading in a workshop slot (the slot's index, the troop's level).
	/// </summary>
	public event Action<int, TroopLevelTO> UpgradeStarted;

	/// <summary>
	/// A troop finished upgrading and left its workshop slot.
	/// </summary>
	public event Action<int, TroopLevelTO> UpgradeFinished;

	/// <summary>
	/// Spark a technique upgrade costs per technique level it reaches (no config holds it).
	/// </summary>
	public const int TechniqueUpgradeSparkPerLevel = 10;

	public override void PopulateFromTO(PlayerTO to)
	{
		PopulateFromTroopsTO(to.troops);
		WorkshopSlotTO[] unlocked = to.workshopSlots ?? new WorkshopSlotTO[0];
		slots = new WorkshopSlotTO[Math.Max(unlocked.Length, Config.Shared == null ? 0 : Config.Shared.globals.workshopSlots.Length)];
		Array.Copy(unlocked, slots, unlocked.Length);
		useTimes.Clear();
		if (to.troopUseTimes != null)
		{
			useTimes.AddRange(to.troopUseTimes);
		}
	}

	public override void PopulateToTO(PlayerTO to)
	{
		to.troops = PopulateToTroopTO();
		to.workshopSlots = Array.FindAll(slots, s => s != null);
		to.troopUseTimes = useTimes.ToArray();
	}

	public void PopulateFromTroopsTO(TroopLevelsTO troops)
	{
		levels.Clear();
		if (troops != null && troops.troopLevels != null)
		{
			levels.AddRange(troops.troopLevels);
		}
	}

	public TroopLevelsTO PopulateToTroopTO()
	{
		return new TroopLevelsTO { troopLevels = levels.ToArray() };
	}

	/// <summary>
	/// A prototype player owns the prototype's troops at the levels it names.
	/// </summary>
	public void PopulateFromPrototype(PrototypeConfig proto)
	{
		levels.Clear();
		foreach (string troopId in proto.troops_ids)
		{
			TroopTemplate troop = Config.Shared.GetTroopById(troopId);
			if (troop != null && GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id) == null)
			{
				levels.Add(new TroopLevelTO { troopId = troop.id, techniqueLevel = 1 });
			}
		}
	}

	/// <summary>
	/// A player with no troop gets the seeded troops of their faction.
	/// </summary>
	public void EnsureDefaultTroops()
	{
		if (GetTroopsUnlocked().Count > 0)
		{
			return;
		}
		FactionConfig faction = Profile.Faction.Faction;
		if (faction == null)
		{
			return;
		}
		foreach (TroopTemplate troop in faction.seededTroops)
		{
			if (troop != null && GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id) == null)
			{
				levels.Add(new TroopLevelTO { troopId = troop.id, techniqueLevel = 1 });
			}
		}
	}

	/// <summary>
	/// Drops levels whose troop the config no longer has, or of another faction than the player's.
	/// </summary>
	public void PruneInvalidTroops()
	{
		FactionConfig faction = Profile.Faction.Faction;
		levels.RemoveAll(l =>
		{
			TroopTemplate troop = l.GetTemplate();
			if (troop == null)
			{
				return true;
			}
			FactionConfig troopFaction = troop.GetTroopFaction();
			return faction != null && troopFaction != null && troopFaction != faction;
		});
	}

	public TroopLevelTO GetTroopLevelByUpgradePathId(string upgradePathId)
	{
		return levels.Find(l =>
		{
			TroopTemplate troop = l.GetTemplate();
			return troop != null && troop.troopUpgradePath_id == upgradePathId;
		});
	}

	/// <summary>
	/// The level of the troop itself, or (byUpgradePath) of whatever level of its upgrade path the
	/// player has; a locked one (level 0) only when includeLocked.
	/// </summary>
	public TroopLevelTO GetTroopLevelByTroopId(string troopId, bool byUpgradePath = false, bool includeLocked = false)
	{
		TroopLevelTO level = levels.Find(l => l.troopId == troopId);
		if (level == null && byUpgradePath)
		{
			TroopTemplate troop = Config.Shared.GetTroopById(troopId);
			level = troop == null ? null : GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
		}
		return level != null && (includeLocked || !level.IsLocked()) ? level : null;
	}

	public TroopTemplate GetTemplateByUpgradePath(TroopUpgradePath upgradePath)
	{
		TroopLevelTO level = upgradePath == null ? null : GetTroopLevelByUpgradePathId(upgradePath.id);
		return level == null ? null : level.GetTemplate();
	}

	public TroopTemplate GetOwnedTroopTemplate(TroopUpgradePath upgradePath)
	{
		TroopLevelTO level = upgradePath == null ? null : GetTroopLevelByUpgradePathId(upgradePath.id);
		return level == null || level.IsLocked() ? null : level.GetTemplate();
	}

	public int GetTechniqueLevelForTemplate(TroopTemplate troop)
	{
		TroopLevelTO level = troop == null ? null : GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
		return level == null ? 1 : Math.Max(1, level.techniqueLevel);
	}

	public List<TroopTemplate> GetTroopsUnlocked()
	{
		List<TroopTemplate> troops = new List<TroopTemplate>();
		foreach (TroopLevelTO level in levels)
		{
			if (!level.IsLocked())
			{
				troops.Add(level.GetTemplate());
			}
		}
		return troops;
	}

	/// <summary>
	/// Unlocked troops not guarding an outpost and not in the workshop.
	/// </summary>
	public List<TroopTemplate> GetTroopsAvailable()
	{
		return GetTroopsUnlocked().FindAll(t => IsAvailableForBattle(t, true, false));
	}

	public List<TroopTemplate> GetTroopsAvailableForBattle()
	{
		return GetTroopsUnlocked().FindAll(t => IsAvailableForBattle(t));
	}

	public bool IsAvailableForBattle(TroopTemplate troop, bool checkAssigned = true, bool checkReturnTime = true)
	{
		TroopLevelTO level = troop == null ? null : GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
		if (level == null || level.IsLocked() || level.IsUpgrading())
		{
			return false;
		}
		if (checkAssigned && level.IsAssignedToBuilding())
		{
			return false;
		}
		return !checkReturnTime || TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath);
	}

	public long GetCombinedPower()
	{
		long power = 0;
		foreach (TroopTemplate troop in GetTroopsUnlocked())
		{
			power += troop.GetTroopPower(GetTechniqueLevelForTemplate(troop));
		}
		return power;
	}

	public void AddExperience(BattleResultTO battle)
	{
		foreach (TroopExperienceEarnedTO earned in battle.troopsExperienceEarned)
		{
			TroopLevelTO level = GetTroopLevelByTroopId(earned.troopId, true, true);
			if (level != null)
			{
				level.xp += earned.xpEarned;
			}
		}
	}

	public void AddReturnTimes(BattleResultTO battle)
	{
		foreach (TroopUseTimeTO used in battle.troopLastUsedTimes)
		{
			SetUseTime(used.troopId, used.lastUsedTime);
		}
	}

	public void AddXpTroopXpReward(AdminTroopXpReward reward)
	{
		TroopLevelTO level = GetTroopLevelByUpgradePathId(reward.troopUpgradePath_id);
		if (level != null)
		{
			level.xp += reward.xp;
		}
	}

	/// <summary>
	/// Gives the player the first level of the reward's upgrade path, unless they have a level of
	/// it already.
	/// </summary>
	public void UnlockTroop(TroopUnlockReward reward)
	{
		TroopUpgradePath path = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);
		TroopTemplate first = path == null ? null : path.GetTroopLevel(1);
		if (first == null)
		{
			return;
		}
		TroopLevelTO level = GetTroopLevelByUpgradePathId(path.id);
		if (level == null)
		{
			level = new TroopLevelTO { troopId = first.id, techniqueLevel = 1 };
			levels.Add(level);
		}
		else if (level.IsLocked())
		{
			level.troopId = first.id;
		}
		else
		{
			return;
		}
		if (OnTroopUnlocked != null)
		{
			OnTroopUnlocked(level);
		}
	}

	public void AssignTroopToBuilding(TroopTemplate troop, TroopAssignableBuilding building)
	{
		int buildingId = building.Entity.Id;
		foreach (TroopLevelTO level in levels)
		{
			if (level.assignedBuildingId == buildingId)
			{
				level.assignedBuildingId = 0;
			}
		}
		TroopLevelTO assigned = troop == null ? null : GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
		if (assigned != null)
		{
			assigned.assignedBuildingId = buildingId;
		}
	}

	/// <summary>
	/// The troop (any level of its upgrade path) is back from battle.
	/// </summary>
	public void ClearTroopReturnTime(string troopId)
	{
		TroopTemplate troop = Config.Shared.GetTroopById(troopId);
		useTimes.RemoveAll(u =>
		{
			TroopTemplate used = Config.Shared.GetTroopById(u.troopId);
			return u.troopId == troopId || (troop != null && used != null && used.troopUpgradePath_id == troop.troopUpgradePath_id);
		});
	}

	/// <summary>
	/// When the troop (any level of its upgrade path) was last sent to battle, in server ms; 0 if
	/// never.
	/// </summary>
	public long GetLastUsedTime(TroopUpgradePath upgradePath)
	{
		long last = 0;
		foreach (TroopUseTimeTO used in useTimes)
		{
			TroopTemplate troop = Config.Shared.GetTroopById(used.troopId);
			if (troop != null && troop.troopUpgradePath_id == upgradePath.id)
			{
				last = Math.Max(last, used.lastUsedTime);
			}
		}
		return last;
	}

	public WorkshopSlotTO[] GetUpgradeSlots()
	{
		return slots;
	}

	public void ApplyUnlockSlot(int slotIndex)
	{
		if (slots.Length <= slotIndex)
		{
			Array.Resize(ref slots, slotIndex + 1);
		}
		if (slots[slotIndex] == null)
		{
			slots[slotIndex] = new WorkshopSlotTO();
		}
	}

	public void ApplyStartUpgradeTroopStage(int slotIndex, TroopTemplate source, TroopTemplate target, DateTime startTime)
	{
		slots[slotIndex].troopId = source.id;
		TroopLevelTO level = GetTroopLevelByUpgradePathId(source.troopUpgradePath_id);
		if (level != null)
		{
			level.upgradeStageStartTime = DateUtils.DateTimeToUnixMSTimestamp(startTime);
			if (UpgradeStarted != null)
			{
				UpgradeStarted(slotIndex, level);
			}
		}
	}

	/// <summary>
	/// The troop reaches the next level of its path and leaves its workshop slot.
	/// </summary>
	public void ApplyFinishUpgradeTroopStage(TroopLevelTO troopLevel)
	{
		TroopLevelTO level = GetTroopLevelByTroopId(troopLevel.troopId, true, true) ?? troopLevel;
		TroopTemplate next = level.GetTemplate().GetNextLevel();
		int slotIndex = -1;
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i] != null && slots[i].troopId == level.troopId)
			{
				slots[i].troopId = string.Empty;
				slotIndex = i;
			}
		}
		if (next != null)
		{
			level.troopId = next.id;
			Profile.Squads.ApplyUpgradeTroop(next, level);
		}
		level.upgradeStageStartTime = 0;
		if (UpgradeFinished != null)
		{
			UpgradeFinished(slotIndex, level);
		}
	}

	/// <summary>
	/// Every troop level the player holds, locked ones too.
	/// </summary>
	public List<TroopLevelTO> GetTroopLevels()
	{
		return new List<TroopLevelTO>(levels);
	}

	/// <summary>
	/// Troops whose workshop upgrade has run its time and waits to be collected.
	/// </summary>
	public IEnumerable<TroopLevelTO> IteratePendingUpgradeStages()
	{
		foreach (TroopLevelTO level in levels)
		{
			if (level.upgradeStageStartTime != 0 && level.IsUpgradeStageFinished())
			{
				yield return level;
			}
		}
	}

	/// <summary>
	/// Troops upgrading in the workshop whose time has not run yet.
	/// </summary>
	public IEnumerable<TroopLevelTO> IterateUpgradingStages()
	{
		foreach (TroopLevelTO level in levels)
		{
			if (level.upgradeStageStartTime != 0 && !level.IsUpgradeStageFinished())
			{
				yield return level;
			}
		}
	}

	/// <summary>
	/// Collects every finished workshop upgrade: each troop reaches its next level.
	/// </summary>
	public void TryFinishUpgrades()
	{
		foreach (TroopLevelTO level in new List<TroopLevelTO>(IteratePendingUpgradeStages()))
		{
			comms.FinishUpgradeTroopStageCommand.StartSequence(level, ServerTime.Instance.GetCurrentTimeLong());
		}
	}

	/// <summary>
	/// The strongest squad the player can field: the powers of their strongest troops available
	/// for battle, as many as the active shuttle seats.
	/// </summary>
	public int GetMaxSquadPower()
	{
		TroopShuttle shuttle = Profile == null || Profile.Squads == null ? null : Profile.Squads.GetActiveShuttle();
		int seats = shuttle == null ? int.MaxValue : shuttle.GetNumberSlots();
		List<int> powers = new List<int>();
		foreach (TroopTemplate troop in GetTroopsAvailableForBattle())
		{
			powers.Add(TroopUtils.GetTroopPower(troop, GetTechniqueLevelForTemplate(troop)));
		}
		powers.Sort((a, b) => b.CompareTo(a));
		int power = 0;
		for (int i = 0; i < powers.Count && i < seats; i++)
		{
			power += powers[i];
		}
		return power;
	}

	/// <summary>
	/// Unlocked troops that can guard the outpost: not in the workshop, and not guarding another
	/// building (the outpost's own troop stays on the list).
	/// </summary>
	public List<TroopTemplate> GetTroopsAvailableForOutpost(TroopAssignableBuilding outpost)
	{
		int outpostId = outpost == null ? 0 : outpost.Entity.Id;
		List<TroopTemplate> result = new List<TroopTemplate>();
		foreach (TroopTemplate troop in GetTroopsUnlocked())
		{
			TroopLevelTO level = GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
			if (level == null || level.IsUpgrading())
			{
				continue;
			}
			if (level.assignedBuildingId != 0 && level.assignedBuildingId != outpostId)
			{
				continue;
			}
			result.Add(troop);
		}
		return result;
	}

	/// <summary>
	/// The troops given replace the player's (a faction switch seeds the new faction's troops):
	/// each at its level, technique level 1.
	/// </summary>
	public void SetNewTroops(TroopTemplate[] troops, bool clearExisting, TroopsIncrementReason reason)
	{
		if (clearExisting)
		{
			levels.Clear();
			foreach (WorkshopSlotTO slot in slots)
			{
				if (slot != null)
				{
					slot.troopId = string.Empty;
				}
			}
		}
		if (troops != null)
		{
			foreach (TroopTemplate troop in troops)
			{
				if (troop != null && GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id) == null)
				{
					levels.Add(new TroopLevelTO { troopId = troop.id, techniqueLevel = 1 });
				}
			}
		}
		EnsureDefaultTroops();
	}

	/// <summary>
	/// What raising the troop's technique one level costs: spark, by the level reached.
	/// </summary>
	public Resource[] GetCostApplyUpgradeTechnique(TroopLevelTO troopLevel)
	{
		int next = Math.Max(1, troopLevel.techniqueLevel) + 1;
		return new[] { ConfigUtils.CreateResource(ResourceType.SPARK, TechniqueUpgradeSparkPerLevel * next) };
	}

	/// <summary>
	/// The troop's technique goes up a level, paid for in spark.
	/// </summary>
	public void ApplyUpgradeTechnique(TroopLevelTO troopLevel)
	{
		TroopLevelTO level = GetTroopLevelByTroopId(troopLevel.troopId, true, true) ?? troopLevel;
		TroopTemplate template = level.GetTemplate();
		int max = template == null ? 0 : template.GetTechnique().GetMaxLevelNumber();
		int current = Math.Max(1, level.techniqueLevel);
		if (current >= max)
		{
			return;
		}
		if (Profile != null)
		{
			Profile.Resources.Spend(GetCostApplyUpgradeTechnique(level));
		}
		level.techniqueLevel = current + 1;
		level.techniqueStep = 0;
	}

	/// <summary>
	/// The troop reaches its next level at once, spending the experience it required.
	/// </summary>
	public void ApplyUpgradeTroop(TroopLevelTO troopLevel)
	{
		TroopLevelTO level = GetTroopLevelByTroopId(troopLevel.troopId, true, true) ?? troopLevel;
		TroopTemplate next = level.GetTemplate() == null ? null : level.GetTemplate().GetNextLevel();
		if (next == null)
		{
			return;
		}
		level.xp = Math.Max(0, level.xp - next.xpRequired);
		level.troopId = next.id;
		level.upgradeStageStartTime = 0;
		Profile.Squads.ApplyUpgradeTroop(next, level);
	}

	private void SetUseTime(string troopId, long time)
	{
		TroopUseTimeTO used = useTimes.Find(u => u.troopId == troopId);
		if (used == null)
		{
			useTimes.Add(new TroopUseTimeTO { troopId = troopId, lastUsedTime = time });
		}
		else
		{
			used.lastUsedTime = Math.Max(used.lastUsedTime, time);
		}
	}
}
