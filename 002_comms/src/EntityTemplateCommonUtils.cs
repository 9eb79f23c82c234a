using System;
using com.torvinex.wolf.config;

/// <summary>
/// Reads the properties every kind of entity template has, taking each from where that kind keeps
/// it: the template itself, the troop's upgrade path and identity, or the combiner's identity.
/// </summary>
public static class EntityTemplateCommonUtils
{
	public static readonly AbilityTemplate[] EmptyAbilityList = new AbilityTemplate[0];

	private static readonly EffectTemplate[] EmptyEffectList = new EffectTemplate[0];

	private static readonly string[] EmptyTags = new string[0];

	public static string GetName(EntityTemplate template)
	{
		return template == null ? null : template.GetName();
	}

	public static string GetDescription(EntityTemplate template)
	{
		return template == null ? null : template.GetDescription();
	}

	public static string[] GetTags(EntityTemplate template)
	{
		return template == null || template.GetTags() == null ? EmptyTags : template.GetTags();
	}

	/// <summary>
	/// A building without a radius of its own reaches the edge of its smaller side.
	/// </summary>
	public static float GetPhysicalRadius(EntityTemplate template)
	{
		if (template == null)
		{
			return 0f;
		}
		BuildingTemplate building = template as BuildingTemplate;
		if (template.GetPhysicalRadius() <= 0f && building != null)
		{
			return Math.Min(building.width, building.height) * 0.5f;
		}
		return template.GetPhysicalRadius();
	}

	public static float GetSpeed(EntityTemplate template)
	{
		return template == null ? 0f : template.GetSpeed();
	}

	/// <summary>
	/// The template keeps the chance in percent.
	/// </summary>
	public static float GetDodgeChance(EntityTemplate template)
	{
		return template == null ? 0f : template.dodgeChance * 0.01f;
	}

	public static float GetProjectileTargetHeight(EntityTemplate template)
	{
		return template == null ? 0f : template.projectileTargetHeight;
	}

	public static string GetSoundKey(EntityTemplate template)
	{
		return template == null ? string.Empty : template.soundKey;
	}

	public static FeedbackLayer GetFeedbackLayer(EntityTemplate template)
	{
		return template == null ? null : template.feedbackLayer;
	}

	/// <summary>
	/// A faction prefab of a building wins over its plain prefab.
	/// </summary>
	public static UnityAsset GetPrefab(EntityTemplate template, FactionConfig faction = null)
	{
		if (template == null)
		{
			return null;
		}
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null && faction != null && building.factionPrefab != null)
		{
			foreach (FactionPrefab factionPrefab in building.factionPrefab)
			{
				if (factionPrefab != null && factionPrefab.faction_id == faction.id && factionPrefab.prefab != null)
				{
					return factionPrefab.prefab;
				}
			}
		}
		return template.GetPrefab();
	}

	public static EntityCombatAbilitiesTemplate GetCombatAbilities(EntityTemplate template)
	{
		return template == null ? null : template.combatAbilities;
	}

	public static AbilityTemplate[] GetAbilities(EntityTemplate template)
	{
		EntityCombatAbilitiesTemplate combat = GetCombatAbilities(template);
		return combat == null ? EmptyAbilityList : combat.abilities;
	}

	public static AbilityTemplate[] GetAbilitiesOnDestroy(EntityTemplate template)
	{
		EntityCombatAbilitiesTemplate combat = GetCombatAbilities(template);
		return combat == null ? EmptyAbilityList : combat.abilitiesOnDestroy;
	}

	public static AbilityTemplate[] GetAbilitiesProjectileWithinProximity(EntityTemplate template)
	{
		EntityCombatAbilitiesTemplate combat = GetCombatAbilities(template);
		return combat == null ? EmptyAbilityList : combat.abilitiesProjectileWithinProximity;
	}

	public static EffectTemplate[] GetPassiveEffects(EntityTemplate template)
	{
		return template == null || template.passiveEffects == null ? EmptyEffectList : template.passiveEffects;
	}

	/// <summary>
	/// Asks the shared config first and the baked one when the shared config has no asset.
	/// </summary>
	public static UnityAsset GetUnityAssetWithFallback(Func<GameConfig, UnityAsset> find)
	{
		UnityAsset asset = Config.Shared == null ? null : find(Config.Shared);
		if (asset == null && Config.SharedBaked != null)
		{
			asset = find(Config.SharedBaked);
		}
		return asset;
	}
}
