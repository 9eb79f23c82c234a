/*
 * Battle entity factory that replaces troop navigation, keeps defence placeholder buildings when
 * loading layouts, and by default writes only buildings into layouts.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

public class VisitEntityFactory : BattleEntityFactory
{
    #region EntityFactory

    protected override void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
    {
        // Shuttle troops get shuttle navigation with no deployer. Troops with no upgrade path, or
        // with the drone path, get drone navigation; all others get canvas navigation and the
        // form-change component.
        if (shuttle != null)
        {
            ShuttleNavigation nav = new ShuttleNavigation();
            entity.AddComponent(nav);
            nav.SetShuttle(shuttle);

            entity.ShuttleTemplate = shuttle;
        }
        else if (entity.TemplateAsTroop.troopUpgradePath == null 
                 || entity.TemplateAsTroop.troopUpgradePath.id.Equals("drone"))
        {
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

    #endregion
}
