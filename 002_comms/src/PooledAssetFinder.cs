/*
 * Walks game config objects (techniques, entity templates, abilities, effects, projectiles, boosts
 * and combiner levels) recursively and records, for each pooled asset they can reach, the largest
 * pool size configured for it, so pools can be prewarmed. Each public entry point creates a
 * HashSet of visited objects and passes it down. The private overloads call each other through
 * abilities, effects, spawned troops, buildings and combiners. The set stops a shared or
 * self-referencing ability, effect, entity or feedback group from being walked twice or looping.
 * Every leaf ends in UpdatePools, which writes into the caller's PoolSizeByAsset.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using System.Linq;

/// <summary>
/// Helper class for getting pooled assets from ownables and configs that might or might not be instantiated.
/// Scenarios:
/// 1) pooled asset exists at root AND in ability on ally destroy - need to get it just once
/// 2) ability being instantiated has the pooled asset AND it can also spawn something that has the pooled asset. Children goes deep - one might not know all children assets at design time
/// </summary>
public static class PooledAssetFinder
{
    /// <summary>
    /// Pool ids looked up in the shared config: VFX_POOL sizes warrior speed VFX, and DEATH_POOL
    /// sizes troop death overlays, deploy VFX and combiner in/out VFX.
    /// </summary>
    private const string VFX_POOL = "vfx";
    private const string DEATH_POOL = "troop-death-removal";

    /// <summary>
    /// Finds assets that a TechniqueTemplate might use. This is to allow Prewarming the Pools for assets that aren't in use yet at the start of a battle.
    /// </summary>
    public static void FindNestedPooledAssets(IEnumerable<EntityTechnique> techniques, PoolSizeByAsset poolsByAsset)
    {
        // One visited set serves the whole sequence, so an ability shared by two techniques is
        // walked once. Null entries and entries without a technique template are skipped.
        var processedObjects = new HashSet<object>();
        foreach (var entityTemplate in techniques)
        {
            if (entityTemplate != null && entityTemplate.GetTechniqueTemplate() != null)
            {
                FindNestedTechniquePooledAssets(entityTemplate.GetTechniqueTemplate(), poolsByAsset, processedObjects);
            }
        }
    }
    /// <summary>
    /// Finds assets that a EntityTemplate might use. This is to allow Prewarming the Pools for assets that aren't in use yet at the start of a battle.
    /// </summary>
    public static void FindNestedPooledAssets(IEnumerable<EntityTemplate> entities, PoolSizeByAsset poolsByAsset)
    {
        var processedObjects = new HashSet<object>();
        FindNestedEntityPooledAssets(entities, poolsByAsset, processedObjects);
    }
    /// <summary>
    /// Finds assets that a specific AbilityTemplate might use. This is to allow Prewarming the Pools for assets that aren't in use yet at the start of a battle.
    /// </summary>
    public static void FindNestedPooledAssets(AbilityTemplate abilityTemplate, PoolSizeByAsset poolsByAsset)
    {
        var processedObjects = new HashSet<object>();
        FindNestedPooledAssets(abilityTemplate, poolsByAsset, processedObjects);
    }
    public static void FindNestedPooledAssets(IEnumerable<TechniqueTemplate> techniques, PoolSizeByAsset poolsByAsset)
    {
        foreach (var techniqueTemplate in techniques)
        {
            // Unlike the EntityTechnique overload, this makes a fresh set per technique, so an
            // ability shared between two techniques is walked again for each. That only repeats
            // UpdatePools calls and cannot change the recorded maxima.
            var processedObjects = new HashSet<object>();
            FindNestedTechniquePooledAssets(techniqueTemplate, poolsByAsset, processedObjects);
        }
    }
    public static void FindNestedPooledAssets(IEnumerable<OwnedBoost> boosts, PoolSizeByAsset poolsByAsset)
    {
        foreach (var ownedBoost in boosts)
        {
            // A fresh visited set is made per boost, and only the boost's ability is walked; null
            // boosts or boosts without boost data are skipped by FindNestedBoostPooledAssets.
            var processedObjects = new HashSet<object>();
            FindNestedBoostPooledAssets(ownedBoost, poolsByAsset, processedObjects);
        }
    }

    public static void FindNestedCanvasPooledAssets(IEnumerable<TroopTemplate> troopTemplates, PoolSizeByAsset poolsByAsset)
    {
        foreach (var troopTemplate in troopTemplates)
        {
            // Goes straight to the troop and combiner part, skipping the common ability, effect
            // and building parts of the full entity walk, and does not mark the troop as visited.
            var processedObjects = new HashSet<object>();
            FindNestedTroopPooledAssets(troopTemplate, poolsByAsset, processedObjects);
        }
    }
    public static void FindNestedPooledAssets(CombinerLevelTemplate combiner, PoolSizeByAsset poolsByAsset)
    {
        var processedObjects = new HashSet<object>();
        // Takes the same troop-and-combiner-only path as the canvas overload; for a combiner this
        // walks its star-level techniques, its main VFX set and the shared combiner in/out VFX.
        FindNestedTroopPooledAssets(combiner, poolsByAsset, processedObjects);
    }

    /// <summary>
    /// Full walk for one entity: returns at once if it is null or already visited, otherwise covers
    /// abilities common to all entity types, then building fx, then the troop and combiner part.
    /// Marking the entity before recursing means a troop that spawns itself through one of its
    /// abilities stops here on the second visit.
    /// </summary>
    private static void FindNestedPooledAssets(EntityTemplate entityTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        if (CheckIfContainedOrAdd(processedObjects, entityTemplate)) return;

        // common 
        var combatAbilities = EntityTemplateCommonUtils.GetAbilities(entityTemplate);
        FindNestedPooledAssets(combatAbilities, poolsByAsset, processedObjects);
        var destroyAbilities = EntityTemplateCommonUtils.GetAbilitiesOnDestroy(entityTemplate);
        FindNestedPooledAssets(destroyAbilities, poolsByAsset, processedObjects);

        var effects = EntityTemplateCommonUtils.GetPassiveEffects(entityTemplate);
        FindNestedPooledAssets(effects, poolsByAsset, processedObjects);

        var buildingActions = EntityTemplateCommonUtils.GetCombatAbilities(entityTemplate);
        // Both lists are walked only when abilities is non-null; a null abilitiesOnDestroy is
        // handled by the list overload.
        if (buildingActions != null && buildingActions.abilities != null)
        {
            FindNestedPooledAssets(buildingActions.abilities, poolsByAsset, processedObjects);
            FindNestedPooledAssets(buildingActions.abilitiesOnDestroy, poolsByAsset, processedObjects);
        }

        // building only
        BuildingTemplate buildingTemplate = entityTemplate as BuildingTemplate;
        if (buildingTemplate != null && buildingTemplate.fxGroup != null)
        {
            // All five building fx assets are sized from the fxGroup's onDamagePool.
            UpdatePools(poolsByAsset, buildingTemplate.fxGroup.onDamage, buildingTemplate.fxGroup.onDamagePool);
            UpdatePools(poolsByAsset, buildingTemplate.fxGroup.destroyed, buildingTemplate.fxGroup.onDamagePool);
            UpdatePools(poolsByAsset, buildingTemplate.fxGroup.damagedLow, buildingTemplate.fxGroup.onDamagePool);
            UpdatePools(poolsByAsset, buildingTemplate.fxGroup.damagedHigh, buildingTemplate.fxGroup.onDamagePool);
            UpdatePools(poolsByAsset, buildingTemplate.fxGroup.onDeath, buildingTemplate.fxGroup.onDamagePool);
        }

        // troop only
        FindNestedTroopPooledAssets(entityTemplate, poolsByAsset, processedObjects);
    }

    /// <summary>
    /// Handles troops and combiner levels by runtime type; an entity of another type gets only the
    /// view-based death and deploy VFX at the end, if TroopUtils.GetView finds a view. It has no
    /// visited check of its own and relies on its callers for that.
    /// </summary>
    private static void FindNestedTroopPooledAssets(EntityTemplate entityTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        // troop only
        TroopTemplate troopTemplate = entityTemplate as TroopTemplate;
        if (troopTemplate != null)
        {
            FindNestedPooledAssets(troopTemplate.abilityAfterEntrance, poolsByAsset, processedObjects);
            var abilitiesVsEnemyTroops = TroopUtils.GetAbilitiesVsEnemyTroops(troopTemplate);
            FindNestedPooledAssets(abilitiesVsEnemyTroops, poolsByAsset, processedObjects);
            // The main and alt VFX sets each add their vfx entries with their own pools; each
            // getter is called twice, once to test for null and once to use.
            if (TroopUtils.GetMainVFXSet(troopTemplate) != null) FindNestedPooledAssets(TroopUtils.GetMainVFXSet(troopTemplate).vfx, poolsByAsset, processedObjects);
            if (TroopUtils.GetAltVFXSet(troopTemplate) != null) FindNestedPooledAssets(TroopUtils.GetAltVFXSet(troopTemplate).vfx, poolsByAsset, processedObjects);
        }
        // combiner only
        CombinerLevelTemplate combinerLevelTemplate = entityTemplate as CombinerLevelTemplate;
        if (combinerLevelTemplate != null)
        {
            // If the star level template is null the techniques are skipped, but the combiner
            // still adds its main VFX and in/out VFX.
            var combinerStarLevelTemplate = CombinerUtils.GetStarLevelTemplate(combinerLevelTemplate);
            if (combinerStarLevelTemplate != null)
            {
                // The same set: abilities already in processedObjects are not walked again here, and
                // what is found here is recorded there. techniques must be non-null.
                var processedTechniques = processedObjects;
                for (int i = 0; i < combinerStarLevelTemplate.techniques.Length; i++)
                {
                    FindNestedTechniquePooledAssets(combinerStarLevelTemplate.techniques[i], poolsByAsset, processedTechniques);
                }
            }
            if (TroopUtils.GetMainVFXSet(combinerLevelTemplate) != null) FindNestedPooledAssets(TroopUtils.GetMainVFXSet(combinerLevelTemplate).vfx, poolsByAsset, processedObjects);

            // Combiner in and out VFX come from the shared battle config, not the template, so
            // every combiner records the same two assets and UpdatePools keeps one entry for each.
            UpdatePools(poolsByAsset, Config.Shared.battleConfig.combinerUnitInVFX, Config.Shared.GetPoolById(DEATH_POOL));
            UpdatePools(poolsByAsset, Config.Shared.battleConfig.combinerUnitOutVFX, Config.Shared.GetPoolById(DEATH_POOL));
        }

        // Lastly the death removal for troop but not combiner. Combiners don't have death removal overlays but we do need the regular troop-death-removal pool
        TroopView troopView = entityTemplate == null ? null : TroopUtils.GetView(entityTemplate);
        if (troopView != null)
        {
            if (troopView.deathRemovalOverlay != null)
            {
                UpdatePools(poolsByAsset, troopView.deathRemovalOverlay, Config.Shared.GetPoolById(DEATH_POOL));
            }
            if (troopView.deployVFX != null)
            {
                UpdatePools(poolsByAsset, troopView.deployVFX, Config.Shared.GetPoolById(DEATH_POOL));
            }
        }
    }

    /// <summary>
    /// Public so callers with their own visited set can share it. The technique itself is not put
    /// in the set, only the abilities and entities beneath it. Warrior techniques also add their
    /// speed VFX to the vfx pool. Each technique level's modifier may override spawned troops or
    /// the spawned building, and those entities get the full entity walk.
    /// </summary>
    public static void FindNestedTechniquePooledAssets(TechniqueTemplate techniqueTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        if (techniqueTemplate != null)
        {
            if (techniqueTemplate is TechniqueWarrior)
            {
                var techniqueWarrior = (TechniqueWarrior)techniqueTemplate;
                UpdatePools(poolsByAsset, techniqueWarrior.speedVfx, Config.Shared.GetPoolById(VFX_POOL));
            }

            FindNestedPooledAssets(techniqueTemplate.abilityToCast, poolsByAsset, processedObjects);
            FindNestedPooledAssets(techniqueTemplate.abilityToPreCast, poolsByAsset, processedObjects);

            foreach (var techniqueLevelTemplate in techniqueTemplate.techniqueLevels)
            {
                if (techniqueLevelTemplate.modifier != null)
                {
                    if (techniqueLevelTemplate.modifier.overrideSpawnTroops != null)
                    {
                        foreach (var techniqueTroopTemplate in techniqueLevelTemplate.modifier.overrideSpawnTroops)
                        {
                            FindNestedPooledAssets(techniqueTroopTemplate, poolsByAsset, processedObjects);
                        }
                    }
                    if (techniqueLevelTemplate.modifier.overrideSpawnBuilding != null)
                    {
                        FindNestedPooledAssets(techniqueLevelTemplate.modifier.overrideSpawnBuilding, poolsByAsset, processedObjects);
                    }
                }
            }
        }
    }
    public static void FindNestedBoostPooledAssets(OwnedBoost ownedBoost, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        // Walks only the boost's ability; nothing else on the boost is looked at.
        if (ownedBoost != null && ownedBoost.boost != null) FindNestedPooledAssets(ownedBoost.boost.ability, poolsByAsset, processedObjects);
    }
    public static void FindNestedCombinerPooledAssets(ICombiner ownedCombiner, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        // Sends the combiner's level template through the full entity walk.
        if (ownedCombiner != null) FindNestedPooledAssets(ownedCombiner.LevelTemplate, poolsByAsset, processedObjects);
    }

    /// <summary>
    /// The ability's own cast overlay, spawn VFX and beam asset are recorded before the visited
    /// check, so an ability reached again refreshes them; this cannot change the result because
    /// UpdatePools keeps the maximum. A null ability skips the first block and then returns at the
    /// visited check, which treats null as processed. Past that check, child content is walked once
    /// per set: feedback, spawned troops, projectiles, child abilities, effects, building and
    /// combiner.
    /// </summary>
    private static void FindNestedPooledAssets(AbilityTemplate abilityTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        if (abilityTemplate != null)
        {
            UpdatePools(poolsByAsset, abilityTemplate.castOverlay, abilityTemplate.castOverlayPool);
            UpdatePools(poolsByAsset, abilityTemplate.spawnTechniqueVFX, abilityTemplate.castOverlayPool);

            if (abilityTemplate.beamTemplate != null && abilityTemplate.beamTemplate.pool != null)
            {
                UpdatePools(poolsByAsset, abilityTemplate.beamTemplate.beamAsset, abilityTemplate.beamTemplate.pool);
            }
        }

        if (CheckIfContainedOrAdd(processedObjects, abilityTemplate)) return;

        FindNestedPooledAssets(abilityTemplate.feedbackGroup, poolsByAsset, processedObjects);

        FindNestedPooledAssets(abilityTemplate.spawnTroops, poolsByAsset, processedObjects);
        FindNestedPooledAssets(abilityTemplate.spawnProjectiles, poolsByAsset, processedObjects);
        // Child abilities recurse back into this method; the visited check is what ends a chain in
        // which an ability lists itself or an ancestor.
        FindNestedPooledAssets(abilityTemplate.childAbilities, poolsByAsset, processedObjects);
        FindNestedPooledAssets(abilityTemplate.effects, poolsByAsset, processedObjects);
        FindNestedPooledAssets(abilityTemplate.spawnBuilding, poolsByAsset, processedObjects);

        var combinerTemplate = abilityTemplate.spawnCombiner;
        if (combinerTemplate != null)
        {
            // Note: if the scene is removed say during a unit test, such a test will throw a null reference exception
            if (WorldView.Current && WorldView.Current.gameObject.activeInHierarchy && WorldView.Current.World != null)
            {
                // When a battle world is active and the combiner's faction differs from the
                // world's defensive owner faction, the rival level template is walked instead.
                // With no active world, or with either faction null, the template as configured is
                // walked.
                var parentFaction = combinerTemplate.combiner.faction;
                var worldFaction = WorldView.Current.World.DefensiveOwner.Faction;

                if (parentFaction != null && worldFaction != null && parentFaction != worldFaction)
                {
                    combinerTemplate = CombinerUtils.GetRivalLevelTemplate(combinerTemplate);
                }
            }

            FindNestedPooledAssets(combinerTemplate, poolsByAsset, processedObjects);
        }
    }

    private static void FindNestedPooledAssets(EffectTemplate effectTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        // Null or already visited effects return here. The effect's own overlay is recorded, then
        // each optional sub-effect adds the abilities or effects it can trigger; each block is
        // skipped when its sub-effect is null.
        if (CheckIfContainedOrAdd(processedObjects, effectTemplate)) return;

        UpdatePools(poolsByAsset, effectTemplate.overlay, effectTemplate.overlayPool);

        if (effectTemplate.tickingEffect != null) FindNestedPooledAssets(effectTemplate.tickingEffect.abilities, poolsByAsset, processedObjects);
        if (effectTemplate.abilityOnDestroyEffect != null) FindNestedPooledAssets(effectTemplate.abilityOnDestroyEffect.abilities, poolsByAsset, processedObjects);
        if (effectTemplate.abilityOnHealthEffect != null)
        {
            FindNestedPooledAssets(effectTemplate.abilityOnHealthEffect.abilities, poolsByAsset, processedObjects);
            // abilityFromParent and abilityToParent are single abilities, so they go through the
            // single-ability overload, which handles null.
            FindNestedPooledAssets(effectTemplate.abilityOnHealthEffect.abilityFromParent, poolsByAsset, processedObjects);
            FindNestedPooledAssets(effectTemplate.abilityOnHealthEffect.abilityToParent, poolsByAsset, processedObjects);
        }

        // areaEffect.effect and the elemental fullManaEffect nest effects inside effects; the
        // visited set ends any cycle between them.
        if (effectTemplate.areaEffect != null) FindNestedPooledAssets(effectTemplate.areaEffect.effect, poolsByAsset, processedObjects);
     
        if (effectTemplate.bombRunnerEffect != null) FindNestedPooledAssets(effectTemplate.bombRunnerEffect.activeEffects, poolsByAsset, processedObjects);
  
        if (effectTemplate.disruptEffect != null) FindNestedPooledAssets(effectTemplate.disruptEffect.abilitiesOnFinish, poolsByAsset, processedObjects);
   
        if (effectTemplate.elementalEffect != null)
        {
            FindNestedPooledAssets(effectTemplate.elementalEffect.fullManaDeathAbility, poolsByAsset, processedObjects);
            FindNestedPooledAssets(effectTemplate.elementalEffect.fullManaEffect, poolsByAsset, processedObjects);
            FindNestedPooledAssets(effectTemplate.elementalEffect.normalManaDeathAbility, poolsByAsset, processedObjects);
        }

    }


    /// <summary>
    /// A null group counts as processed and returns. Otherwise each feedback's vfx is recorded with
    /// its own pool, once per group per visited set.
    /// </summary>
    public static void FindNestedPooledAssets(FeedbackGroup group, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        if (CheckIfContainedOrAdd(processedObjects, group)) return;
        foreach (var item in group.feedbacks)
        {
            UpdatePools(poolsByAsset, item.vfx, item.vfxPool);
        }
    }

    /// <summary>
    /// Null lists are skipped; null elements are handled by the single-ability overload.
    /// </summary>
    private static void FindNestedPooledAssets(IEnumerable<AbilityTemplate> abilities, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        if (abilities != null)
        {
            foreach (var abilityTemplate in abilities)
            {
                FindNestedPooledAssets(abilityTemplate, poolsByAsset, processedObjects);
            }
        }
    }

    private static void FindNestedPooledAssets(IEnumerable<EffectTemplate> effects, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        if (effects != null)
        {
            foreach (var effectTemplate in effects)
            {
                FindNestedPooledAssets(effectTemplate, poolsByAsset, processedObjects);
            }
        }
    }

    /// <summary>
    /// Each troop gets the full entity walk and shares the caller's visited set.
    /// </summary>
    private static void FindNestedPooledAssets(IEnumerable<TroopTemplate> entities, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        foreach (var troopTemplate in entities)
        {
            FindNestedPooledAssets(troopTemplate, poolsByAsset, processedObjects);
        }
    }

    private static void FindNestedPooledAssets(IEnumerable<VFXTemplate> vfxTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        foreach (var vfxDataTemplate in vfxTemplate)
        {
            UpdatePools(poolsByAsset, vfxDataTemplate.vfxEffect, vfxDataTemplate.vfxPool);
        }
    }

    /// <summary>
    /// Each projectile records its spawn, hit and miss VFX and every faction-specific spawn and hit
    /// prefab, all in the projectile's vfxPool. It also walks its three combat ability lists when
    /// combatAbilities is set.
    /// </summary>
    private static void FindNestedPooledAssets(IEnumerable<ProjectileTemplate> projectiles, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        foreach (var projectileTemplate in projectiles)
        {
            UpdatePools(poolsByAsset, projectileTemplate.spawnVfx, projectileTemplate.vfxPool);
            UpdatePools(poolsByAsset, projectileTemplate.hitVfx, projectileTemplate.vfxPool);
            UpdatePools(poolsByAsset, projectileTemplate.missVfx, projectileTemplate.vfxPool);

            if (projectileTemplate.combatAbilities != null)
            {
                FindNestedPooledAssets(projectileTemplate.combatAbilities.abilities, poolsByAsset, processedObjects);
                FindNestedPooledAssets(projectileTemplate.combatAbilities.abilitiesOnDestroy, poolsByAsset, processedObjects);
                FindNestedPooledAssets(projectileTemplate.combatAbilities.abilitiesProjectileWithinProximity, poolsByAsset, processedObjects);
            }
            
            foreach (var vfxFacsion in projectileTemplate.spawnVFXFactionPrefab)
            {
                UpdatePools(poolsByAsset, vfxFacsion.prefab, projectileTemplate.vfxPool);
            }

            foreach (var vfxFacsion in projectileTemplate.hitVFXFactionPrefab)
            {
                UpdatePools(poolsByAsset, vfxFacsion.prefab, projectileTemplate.vfxPool);
            }

            FindNestedPooledAssets(projectileTemplate, poolsByAsset, processedObjects);
        }
    }

    /// <summary>
    /// Public entry for callers that hold their own visited set; the set is shared across all the
    /// entities.
    /// </summary>
    public static void FindNestedEntityPooledAssets(IEnumerable<EntityTemplate> entities, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects)
    {
        foreach (var entityTemplate in entities)
        {
            FindNestedPooledAssets(entityTemplate, poolsByAsset, processedObjects);
        }
    }

    /// <summary>
    /// Records the largest configured pool size seen for an asset. A null asset or pool, or a pool
    /// size of 0 from ConfigUtils.GetPoolSize, leaves the map unchanged. Example: an asset first
    /// met with a pool of 5 is added as 5; met again with 8 it becomes 8; met again with 3 it stays
    /// 8.
    /// </summary>
    private static void UpdatePools(
        PoolSizeByAsset poolsByAsset,
        UnityAsset asset,
        AssetPoolConfig pool)
    {
        if (asset == null || pool == null) return;

        int currentSize = ConfigUtils.GetPoolSize(pool);

        if (currentSize == 0) return;

        int maxSize = 0;
        if(!poolsByAsset.TryGetValue(asset, out maxSize))
        {
            poolsByAsset.Add(asset, currentSize);
        }
        else if(currentSize > maxSize)
        {
            poolsByAsset[asset] = currentSize;
        }
    }

    /// <summary>
    /// Returns true, meaning stop, when obj is null, the set is null, or obj is already in the set;
    /// otherwise it adds obj and returns false so the caller walks it. With a null set every caller
    /// stops at its check, so nothing below that level is walked. Membership uses the objects' own
    /// equality.
    /// </summary>
    private static bool CheckIfContainedOrAdd(HashSet<object> hashset, object obj)
    {
        if (obj == null || hashset == null || hashset.Contains(obj)) return true;
        hashset.Add(obj);
        return false;
    }
}
