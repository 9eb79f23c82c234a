/*
 * Runs the battle setup first, then adds building components for harvesting and for the
 * blacksmith, space bridge and combiner lab types. It also replaces troop navigation, keeps
 * defence placeholders when loading layouts, and by default writes only buildings into layouts.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

public class CanvasEntityFactory : BattleEntityFactory
{
    public override void SetupEntity(TileEntity entity, ShuttleTemplate shuttle = null)
    {
        base.SetupEntity(entity, shuttle);

        if (entity.Template is BuildingTemplate)
        {
            BuildingTemplate template = entity.TemplateAsBuilding;
            if (template.productionResourcePerSec > 0) entity.AddComponent(new ResourceHarvestEntity());
            if (template.type == BuildingType.GEN_BLACKSMITH) entity.AddComponent(new EntityBlacksmith());
            else if (template.type == BuildingType.SPACE_BRIDGE) entity.AddComponent(new SpaceBridgeEntity());
            else if (template.type == BuildingType.COMBINER_LAB) entity.AddComponent(new EntityCombinerLab());
        }
    }

    protected override void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
    {
        // Unlike the battle factory, a shuttle troop here gets shuttle navigation only, with no
        // deployer.
        if (shuttle != null)
        {
            ShuttleNavigation nav = new ShuttleNavigation();
            entity.AddComponent(nav);
            nav.SetShuttle(shuttle);

            entity.ShuttleTemplate = shuttle;
        }
        else if (entity.TemplateAsTroop.troopUpgradePath == null || entity.TemplateAsTroop.troopUpgradePath.id.Equals("drone"))
        {
            // Troops with no upgrade path, or with the drone path, get drone navigation. All
            // others get canvas navigation plus the form-change component.
            entity.AddComponent(new DroneNav());
        }
        else
        {
            entity.AddComponent(new CanvasTroopNav());
            entity.AddComponent(new EntityCanvasChangeForm());
        }
    }

    protected override bool ShouldIgnoreBuilding(BuildingTemplate template)
    {
        return false;
    }

    public bool ShouldIncludeEntityInLayoutTO(TileEntity entity)
    {
        return entity.Template is BuildingTemplate;
    }

    public override VillageLayout PopulateLayoutTO(Func<TileEntity, bool> includePredicate = null)
    {
        // A predicate passed by the caller is used as given; only a null one falls back to the
        // buildings-only filter.
        return base.PopulateLayoutTO(includePredicate ?? ShouldIncludeEntityInLayoutTO);
    }
}
