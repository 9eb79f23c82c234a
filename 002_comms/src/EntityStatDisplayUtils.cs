using System;
using System.Collections.Generic;
using System.Text;
using com.torvinex.wolf.config;

/// <summary>
/// The stats a unit shows (health, healing, damage per second, range, speed) worked out from its
/// template and abilities, and their texts: names, values, differences between levels, tooltips,
/// technique descriptions.
/// </summary>
public static class EntityStatDisplayUtils
{
	/// <summary>
	/// The template's default stats in order; ones it has nothing for are left out. The settings'
	/// effects adjust the numbers, and their sub-stat display decides whether a damage stat keeps
	/// its parts (single and splash damage) as sub-stats or lists them.
	/// </summary>
	public static List<EntityStat> GenerateStats(EntityTemplate template, EntityStatSettings settings)
	{
		List<EntityStat> stats = new List<EntityStat>();
		if (template == null)
		{
			return stats;
		}
		if (settings == null)
		{
			settings = new EntityStatSettings();
		}
		AbilityTemplate[] abilities = EntityConfigUtils.GetAbilities(template, null) ?? new AbilityTemplate[0];
		foreach (string name in EntityStatNames.GetDefaultStats(template))
		{
			EntityStat stat = null;
			if (name.StartsWith(EntityStatNames.HEALTH_PREFIX))
			{
				stat = Stat(name, template.hp + settings.EffHealthAdd);
			}
			else if (name == EntityStatNames.DPS)
			{
				float single = 0f;
				float splash = 0f;
				foreach (AbilityTemplate ability in abilities)
				{
					if (ability.damage != null && ability.damage.max > 0 && !ability.damage.percentage)
					{
						float perSecond = (ability.damage.min + ability.damage.max) * 0.5f / Math.Max(0.1f, ability.cooldown + ability.castTime);
						if (ability.areaRange != null && ability.areaRange.max > 0)
						{
							splash += perSecond;
						}
						else
						{
							single += perSecond;
						}
					}
				}
				if (single + splash > 0)
				{
					stat = Stat(name, (single + splash) * settings.EffDmgMulti * settings.EffCastSpeedMulti);
					List<EntityStat> parts = new List<EntityStat>();
					if (single > 0)
					{
						parts.Add(Stat(EntityStatNames.DAMAGE_SINGLE, single * settings.EffDmgMulti));
					}
					if (splash > 0)
					{
						parts.Add(Stat(EntityStatNames.DAMAGE_SPLASH, splash * settings.EffDmgMulti));
					}
					stat.subStats = settings.SubstatDisplay == EntityStatSettings.SubStateDisplayType.Hide ? new EntityStat[0] : parts.ToArray();
				}
			}
			else if (name == EntityStatNames.HEAL_PER_SEC)
			{
				float heal = 0f;
				foreach (AbilityTemplate ability in abilities)
				{
					if (ability.damage != null && ability.damage.max < 0)
					{
						heal += -(ability.damage.min + ability.damage.max) * 0.5f / Math.Max(0.1f, ability.cooldown + ability.castTime);
					}
				}
				if (heal > 0)
				{
					stat = Stat(name, heal);
				}
			}
			else if (name == EntityStatNames.RANGE)
			{
				float range = 0f;
				foreach (AbilityTemplate ability in abilities)
				{
					if (ability.range != null)
					{
						range = Math.Max(range, ability.range.max);
					}
				}
				if (range > 0)
				{
					stat = Stat(name, range);
				}
			}
			else if (name == EntityStatNames.WALK_SPEED)
			{
				TroopTemplate troop = template as TroopTemplate;
				if (troop != null && troop.GetSpeed() > 0)
				{
					stat = Stat(name, troop.GetSpeed() * settings.EffWalkSpeedMulti);
				}
			}
			if (stat != null)
			{
				stats.Add(stat);
			}
		}
		if (settings.SubstatDisplay == EntityStatSettings.SubStateDisplayType.Unroll)
		{
			UnrollSubStats(stats);
		}
		return stats;
	}

	/// <summary>
	/// Lists each stat's sub-stats after it, as stats of their own.
	/// </summary>
	public static void UnrollSubStats(List<EntityStat> stats)
	{
		for (int i = 0; i < stats.Count; i++)
		{
			EntityStat stat = stats[i];
			if (stat.subStats != null && stat.subStats.Length > 0)
			{
				EntityStat[] parts = stat.subStats;
				stat.subStats = new EntityStat[0];
				stats.InsertRange(i + 1, parts);
				i += parts.Length;
			}
		}
	}

	/// <summary>
	/// The stat of that name; with includeSubStats also a sub-stat of one.
	/// </summary>
	public static EntityStat FindStat(List<EntityStat> stats, string name, bool includeSubStats = false)
	{
		if (stats == null)
		{
			return null;
		}
		foreach (EntityStat stat in stats)
		{
			if (stat.name == name)
			{
				return stat;
			}
			if (includeSubStats && stat.subStats != null)
			{
				EntityStat sub = Array.Find(stat.subStats, s => s.name == name);
				if (sub != null)
				{
					return sub;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The names of the stats whose value differs from the one of the same name in next.
	/// </summary>
	public static List<string> GetChangedStatNames(List<EntityStat> current, List<EntityStat> next)
	{
		List<string> changed = new List<string>();
		if (next == null)
		{
			return changed;
		}
		foreach (EntityStat stat in next)
		{
			EntityStat was = FindStat(current, stat.name);
			if (was == null || was.value != stat.value)
			{
				changed.Add(stat.name);
			}
		}
		return changed;
	}

	public static string GetLocalisedName(EntityStat stat)
	{
		return stat == null ? string.Empty : Lang.Tran(stat.name);
	}

	/// <summary>
	/// Speeds and ranges keep one decimal place, the rest none.
	/// </summary>
	public static int GetDecimalPlaces(EntityStat stat)
	{
		return stat != null && (stat.name == EntityStatNames.WALK_SPEED || stat.name == EntityStatNames.RANGE || stat.name == EntityStatNames.CAST_SPEED) ? 1 : 0;
	}

	public static string GetLocalisedValue(EntityStat stat)
	{
		if (stat == null)
		{
			return string.Empty;
		}
		return string.IsNullOrEmpty(stat.textValue) ? StringUtils.AddCommasToNumber(stat.value, GetDecimalPlaces(stat)) : Lang.Tran(stat.textValue);
	}

	/// <summary>
	/// "100 (+20)" for a stat going up by 20 at the next level; the value alone when it does not
	/// change.
	/// </summary>
	public static string GenerateDiffValueString(EntityStat current, EntityStat next)
	{
		string value = GetLocalisedValue(current);
		if (current == null || next == null || next.value == current.value)
		{
			return value;
		}
		float diff = next.value - current.value;
		return value + " (" + (diff > 0 ? "+" : string.Empty) + StringUtils.AddCommasToNumber(diff, GetDecimalPlaces(current)) + ")";
	}

	/// <summary>
	/// The sub-stats of the stat, one per line; null when it has none.
	/// </summary>
	public static string GetTooltipString(EntityStat current, EntityStat next)
	{
		if (current == null || current.subStats == null || current.subStats.Length == 0)
		{
			return null;
		}
		StringBuilder text = new StringBuilder();
		foreach (EntityStat sub in current.subStats)
		{
			EntityStat nextSub = next == null || next.subStats == null ? null : Array.Find(next.subStats, s => s.name == sub.name);
			text.AppendLine(GetLocalisedName(sub) + ": " + GenerateDiffValueString(sub, nextSub));
		}
		return text.ToString().TrimEnd();
	}

	/// <summary>
	/// Every stat on a line of its own, with its change at the next level when next is given.
	/// </summary>
	public static string CombinedStatsString(List<EntityStat> current, List<EntityStat> next)
	{
		StringBuilder text = new StringBuilder();
		foreach (EntityStat stat in current)
		{
			text.AppendLine(GetLocalisedName(stat) + ": " + GenerateDiffValueString(stat, FindStat(next, stat.name)));
		}
		return text.ToString().TrimEnd();
	}

	/// <summary>
	/// The technique's description with its numbers filled in: the level's power boost and cost.
	/// </summary>
	public static string TranslateDescription(TechniqueTemplate technique, TechniqueLevelTemplate level, TroopTemplate troop = null)
	{
		if (technique == null)
		{
			return string.Empty;
		}
		Dictionary<string, string> values = new Dictionary<string, string>
		{
			{ "boost", level == null ? "0" : StringUtils.AddCommasToNumber(level.offensivePowerBoost * 100f) },
			{ "level", level == null ? "1" : level.level.ToString() },
			{ "cost", technique.techniqueCost.ToString() },
			{ "range", StringUtils.AddCommasToNumber(technique.techniqueRange, 1) },
			{ "troop", troop == null ? string.Empty : Lang.Tran(EntityConfigUtils.GetName(troop)) }
		};
		return Lang.Tran(technique.name + "-desc", values, string.Empty);
	}

	/// <summary>
	/// A combiner's technique at the level of the combiner.
	/// </summary>
	public static string TranslateDescription(TechniqueTemplate technique, CombinerLevelTemplate combiner)
	{
		TechniqueLevelTemplate level = technique == null || combiner == null ? null : technique.GetTechniqueLevelTemplate(combiner.level);
		return TranslateDescription(technique, level);
	}

	private static EntityStat Stat(string name, float value)
	{
		return new EntityStat { name = name, value = value };
	}
}
