/*
 * Attaches behaviour components to a new entity according to its template kind: building, troop,
 * combiner level or projectile. Buildings get components chosen from template fields such as mana,
 * charges, storage, production and abilities. Troops get navigation through the overridable
 * AddTroopNav. Defence placeholder buildings are reported as ignorable, so
 * EntityFactory.PopulateFromLayoutTO skips them when loading a layout.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

public class BattleEntityFactory : EntityFactory
{
    public override void SetupEntity(TileEntity entity, ShuttleTemplate shuttle = null)
    {
        // Auto-casting is turned off for every entity in a peaceful setup, whatever its template.
        entity.Abilities.CanAutoCast = !Setup.IsPeaceful;

        if (entity.Template is BuildingTemplate)
        {
            BuildingTemplate template = entity.TemplateAsBuilding;
            entity.AddComponent(new EntityBuilding());

            if (template.mana > 0) entity.AddComponent(new ManaStorage(template.mana));
            if (template.charges.Length > 0) entity.AddComponent(new EntityBuildingCharges());
            // Only walls wider than one tile get the large-wall component; a one-wide wall gets
            // none.
            if (ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(template), "wall") && template.width > 1) entity.AddComponent(new EntityLargeWall());

            // The two navigation components are alternatives, so each building gets exactly one:
            // defensive navigation if it has any ability, plain navigation otherwise.
            if (entity.GetAbilities().Length > 0)
                entity.AddComponent(new EntityNavBuildingDefence());
            else
                entity.AddComponent(new EntityNavigation());
            
            if (template.resourceStorageAmount > 0) entity.AddComponent(new EntityResourceStorage());
            if (template.productionResourcePerSec > 0) entity.AddComponent(new ProductionEntity());
            if (template.providesBuilder > 0) entity.AddComponent(new DronePadEntity());

            if (EntityConfigUtils.ObscuresPathFinding(template))
            {
                // A range of zero or less turns the obstacle component off, even for buildings
                // that obscure pathfinding.
                int range = GameFeatures.Instance.Battle_WallRepathfindRange;
                if (range > 0)
                {
                    entity.AddComponent(new EntityNavObstacle(range));
                }
            }

            if (EntityConfigUtils.GetBuildingType(template) == BuildingType.TROOP_SETUP)
            {
                entity.AddComponent(new TroopAssignableBuilding());
            }

            entity.AddComponent(new EntitySelectable());
        }
        else if (entity.Template is TroopTemplate)
        {
            AddTroopNav(entity, shuttle);
            if (TroopUtils.GetEntrance(entity.Template) != null) entity.AddComponent(new EntityEntrance());
            if (EntityConfigUtils.GetTechnique(entity.TemplateAsTroop) != null) entity.AddComponent(new EntityCanvasChangeForm());
        }
        else if (entity.Template is CombinerLevelTemplate)
        {
            entity.AddComponent(new RobotNav(), entity.Abilities);
            entity.AddComponent(new EntityEntranceCombiner());
        }
        else if (entity.Template is ProjectileTemplate) entity.AddComponent(new EntityProjectile());
    }

    protected virtual void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
    {
        // A shuttle takes priority over the troop's own movement. The navigation and the deployer
        // are both pointed at the same shuttle, which is also stored on the entity.
        if (shuttle != null)
        {
            ShuttleNavigation nav = new ShuttleNavigation();
            entity.AddComponent(nav);
            nav.SetShuttle(shuttle);

            ShuttleTroopDeployer deployer = new ShuttleTroopDeployer();
            entity.AddComponent(deployer);
            deployer.SetShuttle(shuttle);

            entity.ShuttleTemplate = shuttle;
        }
        else if (entity.Template.GetSpeed() > 0)
        {
            // This branch is reached only for troops with positive speed, so a troop with zero
            // speed and no shuttle gets no navigation. A flight height above zero selects flyer
            // navigation; any other troop gets ground navigation.
            TroopTemplate troopTemplate = entity.TemplateAsTroop;
            if (TroopUtils.GetFlightHeight(troopTemplate) > 0)
            {
                entity.AddComponent(new EntityFlyerNavigation());
            }
            else
            {
                entity.AddComponent(new RobotNav(), entity.Abilities);
            }
        }
    }

    protected override bool ShouldIgnoreBuilding(BuildingTemplate template)
    {
        // Defence placeholders are dropped here. The Canvas and Visit factories return false
        // instead, so they keep them.
        return EntityConfigUtils.GetBuildingType(template) == BuildingType.DEFENCE_PLACEHOLDER;
    }
}
