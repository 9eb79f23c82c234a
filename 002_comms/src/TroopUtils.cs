/*
 * Static extension helpers that answer questions about troops by combining three sources: the
 * shared game config (templates, upgrade paths, limits), the current session profile (owned troop
 * levels, resources, viewed flags), and two static caches keyed by upgrade-path id. CacheTroopData
 * must run on a config before GetTroopLevel, GetNextLevel, GetMaxTroopLevel and everything built
 * on them can return anything but null, because those lookups read only the caches. The usual path
 * goes from an owned TroopLevelTO to its TroopTemplate by troop id, then to that template's
 * upgrade path, and from there to neighbouring levels by level number. GetTroopState folds these
 * checks into one bit-flag value, and the time checks compare server time with a Unix start
 * timestamp plus the target stage's duration. The remaining methods read presentation data (views,
 * VFX, prefabs, sounds, backstory) from the path or identity, returning null, empty or zero when a
 * link in that chain is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public static class TroopUtils
{
	//---------------------------------
	// Constants
	//---------------------------------
	public static string WARP_SFX = "warp"; //Banner Sfx
	public static string LEVEL_UP_SFX = "level_up"; //Banner Sfx
	public static string QUEST_COMPLETE = "quest_complete"; //Banner Sfx
	public static string UPGRADE_SFX = "upgrade_ability"; //Upgrade Sfx
	/// <summary>
	/// Ability ids that CanUseTechniqueOnDefense rejects; matching is by exact id string.
	/// </summary>
	public static List<string> NON_DEFENSE_ABILITIES = new List<string>() { "atk-leader-inspire" };

	// Troop Upgrade Paths don't really *have* levels (their Level property is always zero), but these functions treat them
	// like they do. They have a many-to-one relationship with individual levels (TroopTemplates):
	//   troop.id = troopUpgradePathLevel.id = upgradePath.id + ":" + troopUpgradePathLevel.level
	//   upgradePath.id = troop.upgradePathId
	//   This is the convention as of this file's creation.
	//	Remote storage for TroopTemplates based on Upgrade Path ID
	private static Dictionary<string, List<TroopTemplate>> troopTemplatesByUpgradePath = new Dictionary<string, List<TroopTemplate>>();
	/// <summary>
	/// Holds, per upgrade-path id, the template with the highest level on that path. It is cleared
	/// and rebuilt together with troopTemplatesByUpgradePath in CacheTroopData, so both always
	/// reflect the last config passed there.
	/// </summary>
	private static Dictionary<string, TroopTemplate> maxTroopLevels = new Dictionary<string, TroopTemplate>();

	//Will return if the player has a rooster awaiting based on the upgrade path
	public static int GetRoosterValue(this TroopUpgradePath upgradePath)
	{
		// Returns 1 only when the profile owns a level on this path, that level is not locked, a
		// next level exists and the effective xp reaches its xpRequired. Every other case returns
		// 0, including a missing profile, troop list or template. Example: owned level 3 with 120
		// xp and level 4 requiring 100 gives 1.
		UserProfile profile = Session.Instance.Profile;
		if(profile != null) 
		{
			PlayerTroops playerTroop = profile.Troops;
			if(playerTroop != null)
			{
				TroopLevelTO highest = playerTroop.GetTroopLevelByUpgradePathId(upgradePath.id);
				if(highest != null)
				{
					TroopTemplate highestTroop = Config.Shared.GetTroopById(highest.troopId);
					if(highestTroop != null)
					{
						// The next level is looked up on the path of the owned troop's template,
						// not on the path passed in.
						TroopUpgradePath path = highestTroop.troopUpgradePath;
						if(path != null)
						{
							//Is locked
							if(highest.IsLocked())
							{
								return 0;
							}
							
							//no more levels available
							TroopTemplate highestLevelTemplate = path.GetTroopLevel(highestTroop.level + 1);
							if(highestLevelTemplate != null) {
								if( highest.GetEffectiveXp() >= highestLevelTemplate.xpRequired) {
									return 1;
								}
							}
						}
					}
				}
			}
		}
		return 0;
	}
	//--------------------
	// TroopLevel Class
	//--------------------
	//Shortcuts to utilize the methods exclusively with Trooplevels
	public static TroopTemplate GetTemplate(this TroopLevelTO troopLevel)
	{
		return Config.Shared.GetTroopById(troopLevel.troopId);
	}
	
	public static TroopTemplate GetTargetTemplate(this TroopLevelTO troopLevel)
	{
		TroopTemplate template = troopLevel.GetTemplate();
		// An upgradeStageStartTime of zero means no stage upgrade is running, so there is no
		// target; otherwise the target is the next level. The template is read first and
		// GetNextLevel dereferences it.
		return troopLevel.upgradeStageStartTime == 0L ? null : template.GetNextLevel();
	}
	
	public static bool IsLocked(this TroopLevelTO troopLevel)
	{
		if (troopLevel == null)
		{
			return true;
		}
		TroopTemplate troopTemplate = troopLevel.GetTemplate();
		// A missing template is treated as locked, the same as a level-0 template.
		return troopTemplate == null || troopTemplate.level == 0; // "Unown" Troops are always a member of Level 0
	}
	
	
	public static bool IsReadyForWorkshop(this TroopLevelTO troopLevel)
	{
		TroopTemplate troopTemplate = troopLevel.GetTemplate();
		TroopTemplate nextTemplate = troopTemplate.GetNextLevel();
		// Requires all four: a next level exists, no stage upgrade is running, xp meets the next
		// level's requirement, and that next level has a troop stage. GetTroopState, by contrast,
		// sets Upgradeable only for next levels without a stage.
		if (nextTemplate != null && troopLevel.upgradeStageStartTime == 0L && troopLevel.GetEffectiveXp() >= nextTemplate.xpRequired && nextTemplate.troopStage != null)
		{
			return true;
		}
		return false;
	}
	
	public static bool IsUpgradeStageFinished(this TroopLevelTO troopLevel)
	{
		TroopTemplate troopTemplate = troopLevel.GetTargetTemplate();
		bool result = false;
		if (troopTemplate != null)
		{
			// A target level without a stage counts as zero duration, so the finish time equals
			// the start time.
			long upgradeTimeSeconds = troopTemplate.troopStage == null ? 0L : troopTemplate.troopStage.upgradeTimeSeconds;
			DateTime now = ServerTime.Instance.GetCurrentTime();
			DateTime completeTime = DateUtils.UnixTimeStampToDateTime(troopLevel.upgradeStageStartTime).AddSeconds(upgradeTimeSeconds);
			// The comparison is strict: with a start time t and a 60-second stage, the upgrade
			// counts as finished only once now is later than t + 60 seconds.
			result = now > completeTime;
		}
		return result;
	}
	
	public static DateTime GetUpgradingFinishTime(this TroopLevelTO troopLevel)
	{
		TroopTemplate troopTemplate = troopLevel.GetTargetTemplate();
		if (troopTemplate == null)
		{
			// DateTime.MinValue is returned when no stage upgrade is running.
			return DateTime.MinValue;
		}
		DateTime completeTime = DateUtils.UnixTimeStampToDateTime(troopLevel.upgradeStageStartTime);
		TroopStage troopStage = troopTemplate.troopStage;
		if (troopStage != null)
		{
			completeTime = completeTime.AddSeconds(troopStage.upgradeTimeSeconds);
		}
		return completeTime;
	}
	
	public static int GetEffectiveXp(this TroopLevelTO troopLevel)
	{
		if (troopLevel == null)
		{
			return 0;
		}
		// A troop whose id no longer resolves to a template contributes no xp.
		if (troopLevel.GetTemplate() == null)
		{
			return 0;
		}
		return troopLevel.xp;
	}
	//---------------------------
	// TroopTemplate Class
	//---------------------------
	public static bool IsStageUpgradeAvailable(this TroopTemplate troopTemplate)
	{
		TroopUpgradePath upgradePath = troopTemplate.troopUpgradePath;
		// Uses the cached level lookup, so it finds nothing until CacheTroopData has run.
		TroopTemplate nextLevel = upgradePath.GetTroopLevel(troopTemplate.level + 1);
		return (nextLevel != null && nextLevel.troopStage != null);
	}
	
	public static bool IsTroopAtCap(this TroopTemplate troopTemplate, UserProfile profile)
	{
		TileWorld world = profile.World;
		// When no workshop exists, workshopTemplate is null, and only a limit configured for this
		// class with a null workshop can match.
		TileEntity workshopEntity = world.Entities.FindWorkshop();
		EntityTemplate workshopTemplate = (null == workshopEntity)? null : workshopEntity.Template;
		TroopClass troopClass = troopTemplate.GetTroopClass();
		TroopUpgradeLimit limit = Config.Shared.troopUpgradeLimits.FirstOrDefault(tul => tul.troopClass == troopClass && tul.workshop == workshopTemplate);
		// With no matching limit the troop is never at cap.
		return limit != null && troopTemplate.level >= limit.maxLevel;
	}
	
	public static bool IsTroopAtMaxLevelCap(this TroopTemplate troopTemplate)
	{
		// Levels at or above the global exposed maximum are always capped. Below it, the troop is
		// capped only at its path's cached max level. Example: global max 10, level 7, path max 7
		// gives true; path max 9 gives false; no cached max gives false.
		if (troopTemplate.level < Config.Globals.maxTroopLevelExposedToPlayer)
		{
			TroopTemplate maxTroopLevel = troopTemplate.troopUpgradePath.GetMaxTroopLevel();
			return maxTroopLevel != null && troopTemplate.level >= maxTroopLevel.level;
		}
		return true; // you are at or above the configured max troop level, must be capped!
	}
	
	//-----------------------------------
	// TroopUpgradePath Class
	//-----------------------------------
	public static TroopClass GetTroopClass(this TroopTemplate troopTemplate)
	{
		// A null at any link of the template, path and identity chain gives null.
		if (troopTemplate != null && troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null)
		{
			return troopTemplate.troopUpgradePath.troopIdentity.troopClass;
		}
		return null;
	}
	
	//Checks if a given key exists in the class' list of extensions
	public static bool HasExtension(this TroopClass troopClass, string key)
	{
		if(troopClass != null && troopClass.extensions != null && troopClass.extensions.Length > 0)
		{
			raksha.StringKeyStringValuePair ext = troopClass.extensions.FirstOrDefault(e => e.key == key);
			if(ext != null)
			{
				// A present key counts as enabled unless its value is exactly "0", "false" or
				// empty. The comparison is case-sensitive, and a null value also counts as
				// enabled.
				return (ext.value != "0" && ext.value != "false" && ext.value != string.Empty);
			}
		}
		return false;
	}
	
	
	//----------------------------
	// TroopUpgradeLimit Class
	//----------------------------
	public static int GetNextCap(this TroopTemplate troopTemplate)
	{
		TroopClass troopClass = troopTemplate.GetTroopClass();
		// Picks the lowest maxLevel among this class's limits that is at or above the current
		// level, whatever the workshop. Example: with limits 5, 10 and 15, level 5 gives 5, level
		// 6 gives 10, and level 16 gives 0.
		TroopUpgradeLimit upgradeLimit = 
			(from tul in Config.Shared.troopUpgradeLimits.OrderBy(a => a.maxLevel)
			where tul.maxLevel >= troopTemplate.level && tul.troopClass == troopClass
			select tul).FirstOrDefault();
		return upgradeLimit == null ? 0 : upgradeLimit.maxLevel;
	}
	
	
	//-----------------------------------
	// SpaceshipRoom class
	//-----------------------------------	
	public static List<TroopUpgradePath> GetUpgradePaths(this SpaceshipRoom room)
	{
		// Keeps config order and includes only paths whose identity belongs to this room and on
		// which the profile owns a level. It dereferences the session profile and its troops
		// without null checks.
		List<TroopUpgradePath> upgradePaths = new List<TroopUpgradePath>();
		TroopUpgradePath[] configPaths = Config.Shared.troopUpgradePaths;
		for (int i = 0; i < configPaths.Length; i++)
		{
			TroopUpgradePath path = configPaths[i];
			if (path.troopIdentity != null && path.troopIdentity.troopSpaceshipRoom == room) 
			{
				TroopLevelTO level = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(path.id);
				if(level != null) 
				{
					upgradePaths.Add(path);
				}
			}
		}
		return upgradePaths;
	}
	
	
	//-----------------------------------
	// TroopUpgradePath class
	//-----------------------------------	
	public static TroopTemplate GetTroopLevel(this TroopUpgradePath upgradePath, int level)
	{
		
		// Linear scan of the cached list that returns the first template with the requested level;
		// null when the path id was never cached.
		List<TroopTemplate> levels = GetTroopTemplatesByUpgradePathId(upgradePath.id);
		if(levels != null)
		{
			for (int i = 0; i < levels.Count; i++)
			{
				TroopTemplate troop = levels[i];
				if (troop.level == level)
				{
					return troop;
				}
			}
		}
		return null;
	}
	
	public static TroopUpgradePath GetMinimumUpgradePath(this TroopIdentityTemplate identity, int minStars = 1)
	{
		// Finds the path for this identity with the fewest stars that still meets minStars.
		// Because the comparison is strict, ties keep the first path in config order.
		TroopUpgradePath minPath = null;
		
		for(int i = 0; i < Config.Shared.troopUpgradePaths.Length; ++i)
		{
			TroopUpgradePath path = Config.Shared.troopUpgradePaths[i];
			if(path != null)
			{
				if(path.troopIdentity == identity && path.troopStars >= minStars)
				{
					//We want to ignore anything below the minimum value
					if(minPath == null || path.troopStars < minPath.troopStars)
					{
						minPath = path;
					}
				}
			}
		}
		return minPath;
	}
	
	//-----------------------------
	// TroopTemplate class
	//-----------------------------
	public static TroopTemplate GetNextLevel(this TroopTemplate troopTemplate)
	{
		// Requires a non-null troopUpgradePath; the level lookup goes through the cache.
		return troopTemplate.troopUpgradePath.GetTroopLevel(troopTemplate.level + 1);
	}
	
	public static List<TroopTemplate> GetTroopTemplatesByUpgradePathId(string upgradePathId)
	{
		// Returns null, not an empty list, for an unknown path id.
		return !troopTemplatesByUpgradePath.ContainsKey(upgradePathId) ? null : troopTemplatesByUpgradePath[upgradePathId];
	}
	
	//--------------------------------------------------
	// Cache troopTemplates by upgradePathId
	// Cache maxTroopLevel by upgradePathId
	//--------------------------------------------------
	public static void CacheTroopData(GameConfig config)
	{
		// A null config leaves both caches untouched.
		if (config != null) 
		{
			TroopTemplate[] troopTemplates = config.troops;
			// Both caches are cleared before the rebuild so that templates from a previous config
			// do not linger.
			troopTemplatesByUpgradePath.Clear();
			maxTroopLevels.Clear();
			HashSet<string> upgradePathIds = new HashSet<string>();
			// Cache template.id -=> template.troopUpgrade_id and template.id -=> template.troopUpgradePath_id as we iterate
			for (int i = 0; i < troopTemplates.Length; i++)
			{
				TroopTemplate template = troopTemplates[i];
				if (template != null)
				{
					string upgradePathId = template.troopUpgradePath_id;
					// Appends each template to the list for its troopUpgradePath_id, keeping
					// config order within a path.
					troopTemplatesByUpgradePath.Ensure(upgradePathId).Add(template);
					upgradePathIds.Add(upgradePathId);
				}
			}
			// Iterate all upgradePaths and cache their maxLevel TroopTemplates
			foreach (string upgradePathId in upgradePathIds)
			{
				// Max levels are computed only after grouping is complete, so each path sees all
				// of its templates.
				CacheMaxTroopLevel(upgradePathId);
			}
		}
	}
	
	public static TroopTemplate GetMaxTroopLevel(this TroopUpgradePath upgradePath)
	{
		TroopTemplate template;
		// TryGetValue leaves template null when the path id is not cached.
		maxTroopLevels.TryGetValue(upgradePath.id, out template);
		return template;
	}
	
	private static void CacheMaxTroopLevel(string upgradePathId)
	{
		TroopTemplate maxLevelTroop = null;
		List<TroopTemplate> levels = GetTroopTemplatesByUpgradePathId(upgradePathId);
		// Iterate all templates in this upgradePath
		if (levels.Count > 0)
		{
			// Because the comparison is strict, the first template in config order wins a tie for
			// the highest level.
			maxLevelTroop = levels[0];
			for (int i = 1, iend = levels.Count; i < iend; i ++)
			{
				if (levels[i].level > maxLevelTroop.level) 
				{
					maxLevelTroop = levels[i];
				}
			}
		}
		maxTroopLevels[upgradePathId] = maxLevelTroop;
	}
	
	
	//------------------------------
	// WorkshopSlot class
	//------------------------------
	public static TroopTemplate GetUpgradingTroopTemplate(this WorkshopSlotTO slot)
	{
		return Config.Shared.GetTroopById(slot.troopId);
	}
	
	//------------------------------
	// Troop Class
	//------------------------------
	public static string GenerateTranslatedBackstory(this TroopTemplate troop)
	{
		List<string> backstoryText = new List<string>();
		
		// Cumulatively build backstory upto the current level
		int currLevel = 0;
		// Walks levels 0 through troop.level inclusive and appends the translated paragraph of
		// each level that exists and has a translation.
		for (; currLevel <= troop.level; currLevel++)
		{
			TroopTemplate troopUpgradePath = troop.troopUpgradePath.GetTroopLevel(currLevel);
			if (troopUpgradePath != null && Lang.HasTran(troopUpgradePath.GetBackstoryParagraph()))
			{
				backstoryText.Add(Lang.Tran(troopUpgradePath.GetBackstoryParagraph()));
			}
		}
		
		// If there is more levels and a backstory paragraph, show the level up for more prompt
		TroopTemplate nextLevel;
		// currLevel now starts at troop.level + 1. The loop walks forward while levels exist and
		// stops at the first one with a translatable paragraph, adding a single prompt; if no
		// later level has one, no prompt is added.
		while ((nextLevel = troop.troopUpgradePath.GetTroopLevel(currLevel)) != null)
		{
			if (Lang.HasTran(nextLevel.GetBackstoryParagraph()))
			{
				// If never assigned before, prompt to unlock to learn more
				if(troop.level == 0)
				{
					backstoryText.Add(Lang.Tran("backstory-locked", "Unlock to learn more!")); 
				}
				else // prompt to level up to learn more
				{
					backstoryText.Add(Lang.Tran("backstory-levelupformore", "...\n\nLevel up to learn more!")); 
				}
				break;
			}
			currLevel++;
		}
		
		// Paragraphs are separated by blank lines; an empty list gives an empty string.
		return string.Join("\n\n", backstoryText.ToArray());
	}
	
	public static int GetCumulativeXPRequired(this TroopTemplate troop)
	{
		int cumulativeXP = 0;
		TroopUpgradePath upgradePath = troop.troopUpgradePath;
		// Sums xpRequired for levels 1 through troop.level, leaving out level 0. Example: levels 1
		// to 3 needing 0, 50 and 100 give 150 at level 3. A missing level is logged and adds
		// nothing.
		for (int i = 1; i <= troop.level; ++i)
		{
			TroopTemplate tier = upgradePath.GetTroopLevel(i);
			if (tier != null)
			{
				cumulativeXP += tier.xpRequired;
			}
			else
			{
				// We are missing the row in the database!
				Logger.Error(LogGroup.Default, "Missing troop level " + upgradePath.id + " level " + i);
			}
		}
		return cumulativeXP;
	}
	
	public static string GetTroopDeploySoundEvent(this TroopTemplate troop)
	{
		if (troop != null)
		{
			// The path overload is an extension method, so a null path reaches it and yields an
			// empty string.
			return troop.troopUpgradePath.GetTroopDeploySoundEvent();
		}
		return string.Empty;
	}
	
	public static string GetTroopDeploySoundEvent(this TroopUpgradePath upgradePath)
	{
		if (upgradePath != null && upgradePath.troopIdentity != null)
		{
			// The identity id string itself is used as the sound event name.
			return upgradePath.troopIdentity_id;
		}
		return string.Empty;
	}
	
	// Checks if a given troop matches the troopLevelSelector
	public static bool Matches(this TroopSelector selector, TroopTemplate template)
	{
		bool matches = false;

		if (selector != null)
	    {
			// A null selector or null template never matches. The class is checked only when the
			// selector sets one, and the level range is inclusive. Example: min 3, max 5 matches
			// levels 3, 4 and 5.
			matches = template != null;
			// Check the troop class
			if (matches && selector.troopClass != null)
			{
				matches = template.troopUpgradePath != null;
				if(matches)
				{
					matches = template.GetTroopClass() == selector.troopClass;
				}
			}

			// Check the troop level
			if (matches && selector.troopLevel != null)
			{
				matches = template.level >= selector.troopLevel.min && template.level <= selector.troopLevel.max;
			}
		}

		return matches;
	}
	
	/// <summary>
	/// Each named member is a distinct bit, and BusyDoingSomething combines two of them. HasState
	/// is true when any bit of the flag is set, so HasState(BusyDoingSomething) is true if the
	/// troop is either on dispatch or stage upgrading.
	/// </summary>
	[Flags]
	public enum TroopState
	{
		StasisLocked  = 0x00000001, 
		Unlockable    = 0x00000002, 
		Unlocked      = 0x00000004,
		Upgradeable   = 0x00000008, 
		StageUpgradeAvailable = 0x00000010, 
		IsOnDefense   = 0x00000020, 
		IsOnDispatch  = 0x00000040,		   
		Maximum       = 0x00000080, 
		IsStageUpgrading = 0x00000100, 
		MissingInAction = 0x000000200, // means the templates were not found and must have changed ids on us.
		IsNew           = 0x000000400,
		IsAnySiblingNew = 0x000000800,
		TechniqueUpgradeAvailable = 0x000001000,
		TechniqueMaximum = 0x000002000,

		BusyDoingSomething = IsOnDispatch | IsStageUpgrading,
	}

	public static bool HasState(this TroopState state, TroopState flag)
	{
		return (state & flag) != 0;
	}

	public static TroopState GetTroopState(this TroopLevelTO troopLevel)
	{
		// A null troop level yields only MissingInAction, and a locked one only StasisLocked.
		// Unlocked troops start from Unlocked and gain further bits below.
		TroopState troopState;

		if (troopLevel != null)
		{
			if (troopLevel.IsLocked())
			{
				troopState = TroopState.StasisLocked;
			}
			else
			{ 
				troopState = TroopState.Unlocked;

				TroopTemplate template = troopLevel.GetTemplate();
				TroopTemplate nextLevel = template.GetNextLevel();

				if (nextLevel != null)
				{
					// A next level with a stage sets StageUpgradeAvailable regardless of xp. A
					// next level without a stage sets Upgradeable only once xp suffices, and no
					// next level sets Maximum.
					if (nextLevel.troopStage != null)
					{
						troopState |= TroopState.StageUpgradeAvailable;
					}
					else if (troopLevel.GetEffectiveXp() >= nextLevel.xpRequired)
					{
						troopState |= TroopState.Upgradeable;
					}
				}
				else
				{
					troopState |= TroopState.Maximum;
				}

				if (troopLevel.IsAssignedToBuilding())
				{
					troopState |= TroopState.IsOnDefense;
				}
				
				if (troopLevel.upgradeStageStartTime != 0L) // 0 means not upgrading the stage
				{
					troopState |= TroopState.IsStageUpgrading;
				}

				if (!troopLevel.HasBeenViewed())
				{
					troopState |= TroopState.IsNew;
				}

				if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					// Scans every owned level with a level above 0 that shares this troop's
					// identity and has not been viewed. The loop does not skip this troop itself,
					// so an unviewed owned troop also marks itself.
					List<TroopLevelTO> ownedTroopLevels = Session.Instance.Profile.Troops.GetTroopLevels();

					if (ownedTroopLevels != null)
					{
						foreach (TroopLevelTO ownedTroopLevel in ownedTroopLevels)
						{
							TroopTemplate ownedTemplate = ownedTroopLevel.GetTemplate();
							if (ownedTemplate != null &&
								ownedTemplate.level > 0 &&
								template != null &&
							    ownedTemplate.troopUpgradePath != null &&
							    template.troopUpgradePath != null &&
							    ownedTemplate.troopUpgradePath.troopIdentity == template.troopUpgradePath.troopIdentity &&
							    !ownedTroopLevel.HasBeenViewed())
							{
								troopState |= TroopState.IsAnySiblingNew;
							}
						}
					}
				}

				if (template != null)
				{
					var techniqueTemplate = template.GetTechnique();
					if (techniqueTemplate != null)
					{
						// A technique level of 0 is treated as 1. Reaching the max level number
						// sets TechniqueMaximum; otherwise an upgrade is flagged only if the
						// profile can afford its cost.
						var techLevel = troopLevel.techniqueLevel;
						if (techLevel == 0)
							techLevel = 1;

						var maxTechLevelNumber = techniqueTemplate.GetMaxLevelNumber();

						if (maxTechLevelNumber == techLevel)
						{
							troopState |= TroopState.TechniqueMaximum;
						}
						else if (Session.HasProfile && Session.Instance.Profile.Troops != null)
						{
							var profile = Session.Instance.Profile;
							var cost = profile.Troops.GetCostApplyUpgradeTechnique(troopLevel);
							if (profile.Resources.CanAfford(cost))
							{
								troopState |= TroopState.TechniqueUpgradeAvailable;
							}
						}
					}
				}
			}
		}
		else
		{
			troopState = TroopState.MissingInAction;
		}

		return troopState;
	}

	//--------------------
	// TroopLevelTO Class
	//--------------------
	public static bool HasBeenViewed(this TroopLevelTO ownedTroop) // IsNew (Rooster nav "NEW" badge)
	{
		if (ownedTroop != null)
		{
			TroopTemplate template = ownedTroop.GetTemplate();
			if (template != null)
			{
				TroopUpgradePath upgradePath = template.troopUpgradePath;
				if (upgradePath != null && Session.HasProfile && Session.Instance.Profile.RoosterData != null)
				{
					// Viewed status is keyed by upgrade path id, so all levels of one path share
					// it. Any missing link returns false, which GetTroopState reports as IsNew.
					return Session.Instance.Profile.RoosterData.HasTroopBeenViewed(upgradePath.id);
				}
			}
		}
		return false;
	}
	
	public static bool IsAssignedToBuilding(this TroopLevelTO ownedTroop)
	{
		// A building id of 0 means the troop is not assigned to a building.
		return ownedTroop.assignedBuildingId != 0;
	}

	public static bool IsUpgrading(this TroopLevelTO ownedTroop)
	{
		return ownedTroop.upgradeStageStartTime != 0L;
	}
	
	//--------------------
	// TroopTemplate Class
	//--------------------
	public static float GetAutoSelectValue(this TroopTemplate a)
	{
		// The value is level times the path's dispatchAutoSelectLevelScale, plus 256 when the
		// owned troop is assigned to a building. Example: level 4 with scale 1.5 gives 6, or 262
		// when assigned.
		float aSortKey = a.level;
		if(a.troopUpgradePath != null)
		{
			aSortKey *= a.troopUpgradePath.dispatchAutoSelectLevelScale;
		}
		if(Session.HasProfile)
		{
			TroopLevelTO aTroopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(a.id, true, true);
			if(aTroopLevel != null && aTroopLevel.IsAssignedToBuilding())
			{
				aSortKey += 256; // to make sure this stands out
			}
		}
		return aSortKey;
	}

	public static UnityAsset GetUiPrefabAsset(this TroopTemplate e, bool forceLowLod = false)
	{
		UnityAsset prefab = null;
		if (e != null)
		{
			// The first level in this list that has a detail prefab wins, a search skipped when
			// forceLowLod is set; otherwise the first level with a common prefab is used.
			List<TroopTemplate> levelsBelow = e.GetAllLevelsBelow();

			if (!forceLowLod)
			{
				foreach (TroopTemplate upgradeLevel in levelsBelow)
				{
					if (upgradeLevel.GetDetailPrefab() != null)
					{
						prefab = upgradeLevel.GetDetailPrefab();
						break;
					}
				}
			}
			if (prefab == null)
			{			
				foreach (TroopTemplate upgradeLevel in levelsBelow)
				{
					if (EntityTemplateCommonUtils.GetPrefab(upgradeLevel) != null)
					{
						prefab = EntityTemplateCommonUtils.GetPrefab(upgradeLevel);
						break;
					}
				}
			}
		}
		return prefab;
	}
	
	
	// Determines if the given troop is upgradeable/at max level
	
	public static bool IsTechniqueUpgradeable(this TroopLevelTO troopLevel)
	{
		if (troopLevel == null)
			return false;

		var troopTemplate = troopLevel.GetTemplate();
		if (troopTemplate != null)
		{
			var techniqueTemplate = troopTemplate.GetTechnique();
			if (techniqueTemplate != null)
			{
				var techLevel = troopLevel.techniqueLevel;
				if (techLevel == 0)
					techLevel = 1;

				var maxTechLevelNumber = techniqueTemplate.GetMaxLevelNumber();

				if (maxTechLevelNumber == techLevel)
				{
					return false;
				}
				else if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					var profile = Session.Instance.Profile;
					var cost = profile.Troops.GetCostApplyUpgradeTechnique(troopLevel);
					return profile.Resources.CanAfford(cost);
				}
			}
		}
		return false;
	}

	public static bool IsTechniqueAtMax(this TroopLevelTO troopLevel)
	{
		if (troopLevel == null)
			return false;
		
		var troopTemplate = troopLevel.GetTemplate();
		if (troopTemplate != null)
		{
			var techniqueTemplate = troopTemplate.GetTechnique();
			if (techniqueTemplate != null)
			{
				var maxTechLevelNumber = techniqueTemplate.GetMaxLevelNumber();
				var techniqueLevel = troopLevel.techniqueLevel;
				if (techniqueLevel == 0)
					techniqueLevel = 1;
				if (maxTechLevelNumber == techniqueLevel)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public static FactionConfig GetTroopFaction(this TroopTemplate e)
    {
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
        {
			return e.troopUpgradePath.troopIdentity.faction;
        }
        return null;
    }

	// SHARED PROPERTIES
	public static string GetDescription(this TroopUpgradePath e)
    {
		if (e != null && e.troopIdentity != null)
        {
			return e.troopIdentity.description;
        }
        return null;
    }
	
	// INSTANCE (of troop type at any level) PROPERTIES
	public static float GetSpeed(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null)
		{
			return e.troopUpgradePath.speed;
		}
		return 0.0f;
	}
	
	public static float GetFlightHeight(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
		{
			return e.troopUpgradePath.troopIdentity.flightHeight;
		}
		return 0.0f;
	}
	
	public static EntranceTemplate GetEntrance(this EntityTemplate e)
    {
        TroopTemplate troop = e as TroopTemplate;
        if (troop != null && troop.troopUpgradePath != null && troop.troopUpgradePath.troopIdentity != null)
        {
            return troop.troopUpgradePath.troopIdentity.entrance;
        }
        return null;
    }

    public static AbilityTemplate[] GetAbilitiesVsEnemyTroops(this TroopTemplate e)
    {
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
        {
			return e.troopUpgradePath.abilitiesVsEnemyTroops;
        }
        return EntityTemplateCommonUtils.EmptyAbilityList;
    }

	public static TroopView GetView(this EntityTemplate e)
	{
		TroopTemplate troop = e as TroopTemplate;
		if (troop != null && troop.troopUpgradePath != null && troop.troopUpgradePath.troopIdentity != null)
		{
			return troop.troopUpgradePath.troopIdentity.view;
		}
		else
		{
			CombinerLevelTemplate combinerLevel = e as CombinerLevelTemplate;
			if (combinerLevel != null && combinerLevel.combiner != null)
			{
				return combinerLevel.combiner.view;
			}
		}
		return null;
	}
	
	public static ScalingSprite GetPortrait(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null)
		{
			return e.troopUpgradePath.portrait;
		}
		return null;
	}
	
	public static VFXSetTemplate GetMainVFXSet(this CombinerLevelTemplate e)
	{
		if (e != null && e.combiner != null)
		{
			return e.combiner.mainVFXSet;
		}
		return null;	
	}

	public static VFXSetTemplate GetMainVFXSet(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
		{
			return e.troopUpgradePath.troopIdentity.mainVFXSet;
		}
		return null;
	}
	
	public static VFXSetTemplate GetAltVFXSet(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
		{
			return e.troopUpgradePath.troopIdentity.altVFXSet;
		}
		return null;
	}

	public static string GetBackstoryParagraph(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
		{
			return e.troopUpgradePath.troopIdentity.backstoryParagraph;
		}
		return string.Empty;
	}
	
	public static UnityAsset GetDetailPrefab(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null)
		{
			return e.troopUpgradePath.detailPrefab;
		}
		return null;
	}
	
	public static int GetSortOrder(this TroopTemplate e)
	{
		if (e != null && e.troopUpgradePath != null && e.troopUpgradePath.troopIdentity != null)
		{
			return e.troopUpgradePath.troopIdentity.sortOrder;
		}
		return 0;
	}
	
	public static CharacterTemplate GetCharacterTemplate(string characterId)
	{
		CharacterTemplate characterTemplate = null;
		// Ids match case-insensitively. If the shared entry has no 3D portrait prefab, the baked
		// config is searched for the same id; if that search finds nothing, the shared entry is
		// kept.
		foreach(CharacterTemplate ct in Config.Shared.characterTemplates)
		{
			if(string.Compare(ct.id, characterId, true) == 0)
			{
				characterTemplate = ct;
				break;
			}
		}
		if (characterTemplate != null && characterTemplate.portrait3DPrefab == null)
		{
			foreach(CharacterTemplate ct in Config.SharedBaked.characterTemplates)
			{
				if(string.Compare(ct.id, characterId, true) == 0)
				{
					characterTemplate = ct;
					break;
				}
			}		
		}
		return characterTemplate;
	}	
	
	public static string GetPrefabId(this CharacterTemplate characterTemplate)
	{
		string characterPrefabId = null;
		// Low-performance devices prefer the low-detail prefab id. Each branch falls back to the
		// other id when its preferred one is null or empty.
		if (WolfDevice.IsLowPerformance)
		{
			characterPrefabId = (string.IsNullOrEmpty(characterTemplate.portrait3DPrefabLow_id) ? characterTemplate.portrait3DPrefab_id : characterTemplate.portrait3DPrefabLow_id);
		}
		else
		{
			characterPrefabId = (string.IsNullOrEmpty(characterTemplate.portrait3DPrefab_id) ? characterTemplate.portrait3DPrefabLow_id : characterTemplate.portrait3DPrefab_id);
		}
		return characterPrefabId;
	}
	
	public static int GetTroopPower(this TroopTemplate troop, int techniqueLevel = -1)
	{
		// -1 means the technique level is read from the profile. Without a profile it stays -1 and
		// is passed on as is.
		if(techniqueLevel == -1 && Session.HasProfile)
		{
			var profile = Session.Instance.Profile;
			if (profile != null && profile.Troops != null)
			{
				techniqueLevel = profile.Troops.GetTechniqueLevelForTemplate(troop);
			}
		}
		
		int power = 0;
		if(troop != null)
		{
			power += troop.offensivePower;
			var techTemplate = troop.GetTechnique();
			if(techTemplate != null)
			{
				var techLevelTemplate = techTemplate.GetTechniqueLevelTemplate(techniqueLevel);
				if(techLevelTemplate != null)
				{
					// The boost scales the base offensive power and is truncated to int. Example:
					// 200 with a 0.15 boost adds 30, giving 230.
					power += (int)(troop.offensivePower * techLevelTemplate.offensivePowerBoost);
				}
			}
		}
		return power;
	}

	public static UnityAsset GetTroopDepolySFXAsset(this com.torvinex.wolf.config.TroopTemplate troopTemplate)
	{
		if (troopTemplate != null && troopTemplate.troopUpgradePath != null)
		{
			return GetTroopDepolySFXAsset(troopTemplate.troopUpgradePath.troopIdentity_id);
		}
		return null;
	}
	
	public static UnityAsset GetTroopDepolySFXAsset(string troopIdentityId)
	{
		// The lambda resolves the identity by id in whichever config it receives and picks its
		// language-specific deploy SFX.
		UnityAsset sfxAsset = EntityTemplateCommonUtils.GetUnityAssetWithFallback(config => {
			com.torvinex.wolf.config.TroopIdentityTemplate troopIdentity = config.GetTroopIdentityById(troopIdentityId);
			
			UnityAsset ret = null;
			if (troopIdentity != null && troopIdentity.deploySFX != null) 
			{ 
				ret = troopIdentity.deploySFX.GetSFXAsset();
			}			
			return ret;
		});
		return sfxAsset;
	}

	public static UnityAsset GetSFXAsset(this StringKeyUnityAssetValuePair[] SFX)
	{
		UnityAsset asset = null;
		if (SFX != null)
		{
			// Tries the current language first, then the fallback language, and returns null if
			// neither key is present.
			StringKeyUnityAssetValuePair kvp = ArrayUtils.Find(SFX, e => e.key == Lang.CurrentLanguage);
			if (kvp == null)
			{
				// Fallback
				kvp = ArrayUtils.Find(SFX, e => e.key == Lang.FallbackLanguage);
			}
			
			if (kvp != null)
			{
				asset = kvp.value;
			}
		}
		return asset;
	}

	public static List<TroopTemplate> SortByPower(this List<TroopTemplate> unsortedList, TroopTemplate selectedTroop)
	{
		// Sorting a copy leaves the caller's list unchanged.
		List<TroopTemplate> orderedList = new List<TroopTemplate>(unsortedList);
	
		orderedList.Sort(
			(TroopTemplate l, TroopTemplate r) => 
			{ 
				// The selected troop gets Int32.MaxValue so that it sorts first; the rest are
				// ordered by descending power at the profile's technique level.
				int lPower = l != selectedTroop ? l.GetTroopPower(-1) : Int32.MaxValue;
				int rPower = r != selectedTroop ? r.GetTroopPower(-1) : Int32.MaxValue;
				return rPower - lPower; 
			});
	
		return orderedList;
	}
	
	public static string GetDescriptionLong(this TroopTemplate troopTemplate)
	{
		if (troopTemplate != null && troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null)
		{
			return troopTemplate.troopUpgradePath.troopIdentity.descriptionLong;
		}
		return string.Empty;
	}

	public static int GetDuplicateSparkAmount(this TroopUpgradePath path)
	{
		if (path == null)
			return 0;
		
		// sparkOnDuplicateUnlock is the default; the first Spark currency reward in
		// duplicateRewards overrides it.
		int sparkAmount = path.sparkOnDuplicateUnlock;
		if (path.duplicateRewards != null && path.duplicateRewards.Length > 0)
		{
			foreach (BaseReward reward in path.duplicateRewards)
			{
				if (reward is CurrencyReward && ((CurrencyReward)reward).resource.type == ResourceType.Spark)
				{
					sparkAmount = ((CurrencyReward)reward).resource.amount;
					break;
				}
			}
		}
		return sparkAmount;
	}
	
	public static bool CanUseTechniqueOnDefense(com.torvinex.wolf.config.AbilityTemplate ability)
	{
		return (ability != null && !NON_DEFENSE_ABILITIES.Contains(ability.id));
	}
	
	public static bool IsDeprecated(this TroopUpgradePath troopUpgradePath)
	{
		raksha.StringKeyStringValuePair[] extensions = troopUpgradePath.extensions;
		// Both the key and the value are compared case-insensitively.
		return ArrayUtils.Exists(extensions, e => e.key.ToLower() == "deprecated" && e.value.ToLower() == "true");
	}
	
	
	//--------------------------------
	// TroopIdentity Class
	//--------------------------------
	
	// Makes asset bundle name would be like "troop_atk-krishna.assetbundle"
	// Makes special rule to remove "tech-" from decoy
	public static string GetAssetBundleName(this TroopIdentityTemplate template)
	{
		string templateId = template.id;
		// Only ids longer than the two affixes combined that both start with "tech-" and end with
		// "-decoy" are stripped. Example: "tech-x-decoy" (length 12) becomes Substring(5, 1) =
		// "x", giving "troop_x.assetbundle".
		int decoyFilterLength = 
			"tech-".Length
			+ "-decoy".Length;
		
		if (templateId.Length > decoyFilterLength && 
		    templateId.StartsWith("tech-") &&
		    templateId.EndsWith("-decoy"))
		{
			templateId = templateId.Substring(
				"tech-".Length,
				templateId.Length - decoyFilterLength);
		}
		
		return "troop_" + templateId + ".assetbundle";
	}

	public static bool GetShakeValue(this TileEntity entity, out float intensity, out float duration)
	{
		intensity = 0f;
		duration = 0f;

		// Only entities whose template is a combiner level take shake values from the battle
		// config.
		var combinerLevelTemplate = entity.Template as com.torvinex.wolf.config.CombinerLevelTemplate;
		if (combinerLevelTemplate != null)
		{
			intensity = Config.Shared.battleConfig.combinerShakeIntensity;
			duration = Config.Shared.battleConfig.combinerShakeDuration;
		}

		// Returns true only when both intensity and duration are positive; the out values are zero
		// for all other entities.
		return (intensity > 0f && duration > 0f);
	}
}
