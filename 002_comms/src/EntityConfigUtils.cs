/*
 * Static lookups over the shared game config. Given a building, troop or technique template, they
 * find the next or maximum level, the template at a path and level, the rival faction's
 * equivalent, variant-specific abilities and effects, and localized names and descriptions. Level
 * walks follow upgrade paths, either by scanning Config.Shared.buildings or through TroopUtils'
 * per-path troop lists, and the next-level lookups drop "hidden"-tagged results via HasTag.
 * Building type inference feeds the info-template lookup, which falls back step by step. None of
 * this keeps state of its own; results depend only on the loaded config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public static class EntityConfigUtils
{
	/// <summary>
	/// Dispatches on the runtime type of the template; any template that is neither a building nor
	/// a troop, and a null input, yields null.
	/// </summary>
	public static T FindNextLevel<T>(T entityTemplate, bool showHidden = false) where T : EntityTemplate
	{
		if (entityTemplate is BuildingTemplate)
		{
			return FindNextBuildingLevel(entityTemplate as BuildingTemplate, showHidden) as T;
		}
		if (entityTemplate is TroopTemplate)
		{
			return FindNextTroopLevel(entityTemplate as TroopTemplate, showHidden) as T;
		}
		return (T)((object)null);
	}

	public static BuildingTemplate FindNextBuildingLevel(BuildingTemplate entityTemplate, bool showHidden = false)
	{
		// Decorations never have a next level, so the scan is skipped for them.
		if (entityTemplate == null || entityTemplate.type == BuildingType.Decoration)
		{
			return null;
		}
		BuildingTemplate nextLevel = null;
		foreach (BuildingTemplate candidate in Config.Shared.buildings)
		{
			// Takes the first building on the same upgrade path whose level is exactly one higher,
			// so a level 3 template looks for level 4.
			if (candidate.buildingUpgradePath == entityTemplate.buildingUpgradePath && candidate.level == entityTemplate.level + 1)
			{
				nextLevel = candidate;
				break;
			}
		}
		// A "hidden" next level counts as absent unless showHidden is set.
		return (nextLevel == null || (!showHidden && HasTag(nextLevel, "hidden"))) ? null : nextLevel;
	}

	public static TroopTemplate FindNextTroopLevel(TroopTemplate entityTemplate, bool showHidden = false)
	{
		if (entityTemplate == null)
		{
			return null;
		}
		TroopTemplate nextLevel = null;
		// Only troops on the same upgrade path are searched, so the loop compares levels alone.
		List<TroopTemplate> troopTemplatesByUpgradePathId = TroopUtils.GetTroopTemplatesByUpgradePathId(entityTemplate.troopUpgradePath_id);
		for (int i = 0; i < troopTemplatesByUpgradePathId.Count; i++)
		{
			TroopTemplate candidate = troopTemplatesByUpgradePathId[i];
			if (candidate.level == entityTemplate.level + 1)
			{
				nextLevel = candidate;
				break;
			}
		}
		return (nextLevel == null || (!showHidden && HasTag(nextLevel, "hidden"))) ? null : nextLevel;
	}

	public static BuildingTemplate FindBuildingByPathAndLevel(BuildingUpgradePath upgradePath, int level, bool showHidden = false)
	{
		if (upgradePath == null)
		{
			return null;
		}
		foreach (BuildingTemplate buildingTemplate in Config.Shared.buildings)
		{
			if (buildingTemplate.buildingUpgradePath == upgradePath && buildingTemplate.level == level)
			{
				return buildingTemplate;
			}
		}
		return null;
	}

	/// <summary>
	/// Walks the next-level chain until it ends and returns the last template reached: for a level
	/// 3 whose level 4 has no successor, the result is level 4. A null input returns null. The walk
	/// calls FindNextLevel with showHidden false, so a hidden level ends it.
	/// </summary>
	public static EntityTemplate FindMaxLevel(EntityTemplate entityTemplate, bool showHidden = false)
	{
		EntityTemplate result;
		do
		{
			result = entityTemplate;
			entityTemplate = EntityConfigUtils.FindNextLevel<EntityTemplate>(entityTemplate, false);
		}
		while (entityTemplate != null);
		return result;
	}

	public static string GetName(EntityTemplate template, FactionConfig factionOverride = null)
	{
		if (template == null)
		{
			return null;
		}
		// Templates without a name key fall back to their config id, which is returned
		// untranslated.
		if (string.IsNullOrEmpty(EntityTemplateCommonUtils.GetName(template)))
		{
			return ConfigUtils.GetId(template);
		}
		string key = EntityTemplateCommonUtils.GetName(template);
		string factionSuffix = null;
		if (factionOverride != null)
		{
			// A faction with id "autobot" selects the "_A" suffix and every other faction selects
			// "_D".
			if (factionOverride.id == "autobot")
			{
				factionSuffix = "_A";
			}
			else
			{
				factionSuffix = "_D";
			}
		}
		// The suffixed key is used only when a translation for it exists; otherwise the plain key
		// is translated.
		if (!string.IsNullOrEmpty(factionSuffix) && Lang.HasTran(key + factionSuffix))
		{
			key += factionSuffix;
		}
		return Lang.Tran(key, (string)null);
	}

	public static string GetDesc(EntityTemplate template, string selectedVariant = null, FactionConfig factionOverride = null)
	{
		if (template == null)
		{
			return null;
		}
		string key;
		// A matching building variant supplies the description key, lower-cased, instead of the
		// template name.
		EntityVariantTemplate variant = template.GetVariant(selectedVariant);
		if (variant == null)
		{
			if (EntityTemplateCommonUtils.GetName(template) == null)
			{
				key = string.Empty;
			}
			else
			{
				key = EntityTemplateCommonUtils.GetName(template);
			}
		}
		else
		{
			key = variant.name.ToLower();
		}
		// The key always ends in "_desc" before any faction suffix, so "turret" becomes
		// "turret_desc" and then possibly "turret_desc_A".
		key += "_desc";
		string factionSuffix = null;
		if (factionOverride != null)
		{
			if (factionOverride.id == "autobot")
			{
				factionSuffix = "_A";
			}
			else
			{
				factionSuffix = "_D";
			}
		}
		if (!string.IsNullOrEmpty(factionSuffix) && Lang.HasTran(key + factionSuffix))
		{
			key += factionSuffix;
		}
		return Lang.Tran(key, (string)null);
	}

	public static string GetLevelString(int level)
	{
		string levelText = level.ToString();
		// The number is supplied to the "level-n" translation under the "Level" placeholder.
		return Lang.Tran("level-n", new Dictionary<string, string>
		{
			{
				"Level",
				levelText
			}
		}, levelText);
	}

	public static bool IsWall(EntityTemplate entityTemplate)
	{
		BuildingTemplate buildingTemplate = entityTemplate as BuildingTemplate;
		// A building counts as a wall either by its "wall" tag or by having the id
		// Constants.WALL_SLAVE_ID.
		return buildingTemplate != null && (HasTag(buildingTemplate, "wall") || buildingTemplate.id.Equals(Constants.WALL_SLAVE_ID));
	}

	public static bool ObscuresPathFinding(BuildingTemplate template)
	{
		// True when the physical radius reaches half the footprint width: width 4 with radius 2
		// obscures, radius 1.9 does not.
		return EntityTemplateCommonUtils.GetPhysicalRadius(template) >= (float)template.width * 0.5f;
	}

	public static bool HasTag(EntityTemplate template, string tag)
	{
		return ArrayUtils.Contains<string>(EntityTemplateCommonUtils.GetTags(template), tag);
	}

	public static BuildingType GetBuildingType(BuildingTemplate template)
	{
		BuildingType type = template.type;
		// Only an Unspecified type is inferred; an explicit type in the config is returned
		// unchanged.
		if (type == BuildingType.Unspecified)
		{
			// Inference checks in a fixed order and the first hit wins: a "castle" tag, then any
			// charges, then a production resource with a positive rate, then positive storage, and
			// Defence otherwise. A template with both charges and storage becomes TechBlock.
			if (ArrayUtils.Contains<string>(EntityTemplateCommonUtils.GetTags(template), "castle"))
			{
				type = BuildingType.Castle;
			}
			else if (template.charges.Length > 0)
			{
				type = BuildingType.TechBlock;
			}
			else if (template.productionResource != ResourceType.None && template.productionResourcePerSec > 0f)
			{
				type = BuildingType.Producer;
			}
			else if (template.resourceStorageAmount > 0)
			{
				type = BuildingType.Storage;
			}
			else
			{
				type = BuildingType.Defence;
			}
		}
		return type;
	}

	public static BuildingInfoTemplate FindInfoTemplate(BuildingTemplate template)
	{
		return EntityConfigUtils.FindInfoTemplate(EntityConfigUtils.GetBuildingType(template));
	}

	/// <summary>
	/// Looks in the shared config first, then the baked config, then retries as Defence.
	/// </summary>
	public static BuildingInfoTemplate FindInfoTemplate(BuildingType type)
	{
		if (type == BuildingType.Unspecified)
		{
			type = BuildingType.Defence;
		}
		BuildingInfoTemplate buildingInfoTemplate = Enumerable.FirstOrDefault<BuildingInfoTemplate>(Config.Shared.buildingInfoTemplates, (BuildingInfoTemplate t) => t.type == type);
		// A shared template without an infoPrefab is replaced only if the baked config has one
		// with a prefab; otherwise the shared one is kept.
		if (buildingInfoTemplate == null || buildingInfoTemplate.infoPrefab == null)
		{
			BuildingInfoTemplate bakedTemplate = Enumerable.FirstOrDefault<BuildingInfoTemplate>(Config.SharedBaked.buildingInfoTemplates, (BuildingInfoTemplate t) => t.type == type);
			if (bakedTemplate != null && bakedTemplate.infoPrefab != null)
			{
				buildingInfoTemplate = bakedTemplate;
			}
		}
		// The Defence retry cannot recurse again, because the guard excludes Defence itself.
		if (buildingInfoTemplate == null && type != BuildingType.Defence)
		{
			buildingInfoTemplate = EntityConfigUtils.FindInfoTemplate(BuildingType.Defence);
		}
		return buildingInfoTemplate;
	}

	public static void Sort<T>(List<T> list) where T : TroopTemplate
	{
		if (list != null)
		{
			// Sorts ascending by TroopUtils.GetSortOrder, treating null entries as order 0.
			list.Sort((T a, T b) => ((a == null) ? 0 : TroopUtils.GetSortOrder(a)) - ((b == null) ? 0 : TroopUtils.GetSortOrder(b)));
		}
	}

	public static int GetMaxBuildingCountAtCastle(BuildingTemplate template, int targetCastleLevel)
	{
		return EntityConfigUtils.GetMaxBuildingCountAtCastle(template.buildingUpgradePath, targetCastleLevel);
	}

	public static int GetMaxBuildingCountAtCastle(BuildingUpgradePath upgradePath, int targetCastleLevel)
	{
		// The array is indexed by castle level and clamped to its last entry: with 5 entries,
		// castle level 8 reads index 4. An empty array gives 0. A negative targetCastleLevel gives
		// a negative index, which the list indexer rejects, so callers pass levels of 0 or more.
		int[] maximumPerCastleLevel = upgradePath.maximumPerCastleLevel;
		if (maximumPerCastleLevel.Length == 0)
		{
			return 0;
		}
		return new List<int>(maximumPerCastleLevel)[Mathf.Min(targetCastleLevel, maximumPerCastleLevel.Length - 1)];
	}

	public static TroopTemplate FindTroopByPathAndLevel(TroopUpgradePath upgradePath, int level, bool showHidden = false)
	{
		if (upgradePath == null)
		{
			return null;
		}
		List<TroopTemplate> troopTemplatesByUpgradePathId = TroopUtils.GetTroopTemplatesByUpgradePathId(upgradePath.id);
		for (int i = 0; i < troopTemplatesByUpgradePathId.Count; i++)
		{
			TroopTemplate troopTemplate = troopTemplatesByUpgradePathId[i];
			if (troopTemplate != null && troopTemplate.level == level)
			{
				return troopTemplate;
			}
		}
		return null;
	}

	public static TroopTemplate GetEquivalentTroopForFaction(TroopTemplate troop, FactionConfig faction)
	{
		TroopTemplate result = troop;
		// Swaps only when the troop has a faction and it differs from the requested one; a troop
		// without a faction, or a null faction, is returned as is.
		if (faction != null && (TroopUtils.GetTroopFaction(troop) != null && TroopUtils.GetTroopFaction(troop) != faction))
		{
			TroopUpgradePath rivalUpgradePath = troop.troopUpgradePath.rivalUpgradePath;
			if (rivalUpgradePath != null)
			{
				// The rival path's troop at the same level replaces the original.
				result = TroopUtils.GetTroopLevel(rivalUpgradePath, troop.level);
			}
		}
		return result;
	}

	public static TroopUpgradePath GetEquivalentUpgradePathForFaction(this TroopUpgradePath troop, FactionConfig faction)
	{
		TroopUpgradePath result = troop;
		if (faction != null && (troop.troopIdentity != null && troop.troopIdentity.faction != faction))
		{
			// Without a rival path, the original path is kept.
			result = troop.rivalUpgradePath ?? troop;
		}
		return result;
	}

	public static AbilityTemplate[] GetAbilities(EntityTemplate entity, string variantName)
	{
		EntityVariantTemplate variant = entity.GetVariant(variantName);
		// A matching variant's abilities replace the template's base abilities entirely rather
		// than adding to them; the same rule holds for the three lookups below.
		return (variant == null) ? EntityTemplateCommonUtils.GetAbilities(entity) : variant.abilities;
	}

	public static AbilityTemplate[] GetAbilitiesOnDestroy(EntityTemplate entity, string variantName)
	{
		EntityVariantTemplate variant = entity.GetVariant(variantName);
		return (variant == null) ? EntityTemplateCommonUtils.GetAbilitiesOnDestroy(entity) : variant.abilitiesOnDestroy;
	}

	public static AbilityTemplate[] GetAbilitiesProjectileWithinProximity(EntityTemplate entity, string variantName)
	{
		EntityVariantTemplate variant = entity.GetVariant(variantName);
		return (variant == null) ? EntityTemplateCommonUtils.GetAbilitiesProjectileWithinProximity(entity) : variant.abilitiesProjectileWithinProximity;
	}

	public static EffectTemplate[] GetPassiveEffects(EntityTemplate entity, string variantName)
	{
		EntityVariantTemplate variant = entity.GetVariant(variantName);
		return (variant == null) ? EntityTemplateCommonUtils.GetPassiveEffects(entity) : variant.passiveEffects;
	}

	public static bool ProvidesShuttles(this BuildingTemplate building)
	{
		return building != null && building.providesShuttles != null && building.providesShuttles.Length > 0;
	}

	public static TechniqueLevelTemplate GetTechniqueLevelTemplate(this TechniqueTemplate template, int level)
	{
		if (template != null && template.techniqueLevels != null)
		{
			foreach (TechniqueLevelTemplate techniqueLevelTemplate in template.techniqueLevels)
			{
				// Technique levels are unsigned; both sides are widened to long, so a negative
				// requested level never matches.
				if ((long)((ulong)techniqueLevelTemplate.level) == (long)level)
				{
					return techniqueLevelTemplate;
				}
			}
		}
		return null;
	}

	public static TechniqueLevelTemplate GetNextTechniqueLevel(this TechniqueLevelTemplate template, TechniqueTemplate parentTechnique)
	{
		if (parentTechnique != null && template != null && parentTechnique.techniqueLevels != null)
		{
			foreach (TechniqueLevelTemplate techniqueLevelTemplate in parentTechnique.techniqueLevels)
			{
				// Matches the level exactly one above the given one, computed in ulong.
				if ((ulong)techniqueLevelTemplate.level == (ulong)template.level + 1UL)
				{
					return techniqueLevelTemplate;
				}
			}
		}
		return null;
	}

	public static int GetMaxLevelNumber(this TechniqueTemplate template)
	{
		// Starting at 0 means a null template, or one with no levels, reports 0.
		int maxLevel = 0;
		if (template != null)
		{
			foreach (TechniqueLevelTemplate techniqueLevelTemplate in template.techniqueLevels)
			{
				if ((long)((ulong)techniqueLevelTemplate.level) > (long)maxLevel)
				{
					maxLevel = (int)techniqueLevelTemplate.level;
				}
			}
		}
		return maxLevel;
	}

	public static TechniqueTemplate GetTechnique(this TroopTemplate template)
	{
		if (template != null && template.troopUpgradePath != null)
		{
			return template.troopUpgradePath.technique;
		}
		return null;
	}

	public static int GetTechniqueCost(this TroopTemplate template)
	{
		if (template != null && template.troopUpgradePath != null && template.troopUpgradePath.technique != null)
		{
			return template.troopUpgradePath.technique.techniqueCost;
		}
		return 0;
	}

	public static int GetAdditionalTechniqueCost(this TroopTemplate template)
	{
		if (template != null && template.troopUpgradePath != null && template.troopUpgradePath.technique != null)
		{
			int addedCost = template.troopUpgradePath.technique.addedCost;
			// An addedCost of 0 means none is configured for this technique, so the global
			// Technique_CostRise from GameFeatures is used instead.
			if (addedCost != 0)
			{
				return addedCost;
			}
		}
		return GameFeatures.Instance.Technique_CostRise;
	}

	public static CanvasVehicleFormTemplate GetCanvasVehicleBehaviour(this TroopTemplate temp)
	{
		if (temp != null)
		{
			TroopUpgradePath troopUpgradePath = temp.troopUpgradePath;
			if (troopUpgradePath != null)
			{
				TroopIdentityTemplate troopIdentity = troopUpgradePath.troopIdentity;
				if (troopIdentity != null)
				{
					return troopIdentity.canvasVehicleBehaviour;
				}
			}
		}
		return null;
	}

	public static EntityVariantTemplate GetVariant(this EntityTemplate temp, string variantName)
	{
		// Only buildings carry variants; for troops and other templates this returns null, so the
		// callers above fall back to the base template data.
		BuildingTemplate buildingTemplate = temp as BuildingTemplate;
		if (buildingTemplate != null && buildingTemplate.variants != null)
		{
			foreach (EntityVariantTemplate entityVariantTemplate in buildingTemplate.variants)
			{
				// The first variant with an exactly equal name wins; the match is case-sensitive.
				if (entityVariantTemplate.name == variantName)
				{
					return entityVariantTemplate;
				}
			}
		}
		return null;
	}
}
