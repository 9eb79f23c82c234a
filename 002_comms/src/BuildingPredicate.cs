using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Predicate for counting the number of buildings that match a BuildingSelector and range
/// If the quantity range is null it will default to count at least 1.
/// e.g.
/// max = 2
/// min = 0
/// Results:
/// if there are 0, 1 or 2 then this predicate passes else false.
/// 
/// e.g.
/// max = 5
/// min = 2
/// Results:
/// if there are 2, 3, 4 or 5 then this predicate passes else false
/// </summary>
public class BuildingPredicate : Predicate<BuildingRequirement>
{
    public BuildingPredicate(BuildingRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        var numMatching = GetNumMatching(context);
        // With no quantity range, one matching building is enough.
        if (template.quantityRequired == null)
        {
            return numMatching > 0;
        }
        return numMatching >= template.quantityRequired.min && numMatching <= template.quantityRequired.max;
    }

    private int GetNumMatching(RequirementContext context)
    {
        TileWorld matchWorld;
        // onCanvas counts buildings in the primary world instead of the one held by the context's
        // profile.
        if (template.onCanvas)
        {
            matchWorld = TileWorld.Primary;
        }
        else
        {
            if (context.Profile == null) return 0;
            matchWorld = context.Profile.World;
        }
        if (matchWorld == null)
        {
            Logger.WarnCh("actions", "matchWorld is null! ", context);
            return 0;
        }
        // The scan stops early once the answer can no longer change. With no range it stops at 1,
        // so a non-null count is 0 or 1. With max 99 or more it stops at min, which still
        // satisfies min but is never above max. Otherwise it stops at max+1, just enough to fail
        // the upper bound. Example: min 2, max 5 stops at 6.
        int max;
        if (template.quantityRequired == null) max = 1;
        else if (template.quantityRequired.max >= 99) max = template.quantityRequired.min;
        else max = template.quantityRequired.max + 1;

        int count = 0;
        List<TileEntity> allEntities = matchWorld.Entities.Entities;
        foreach (TileEntity tileEntity in allEntities)
        {
            if (tileEntity != null && tileEntity.Matches(template.selector))
            {
                count++;
            }
            if (count >= max)
            {
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// The goal is the lower bound only; the upper bound plays no part in progress.
    /// </summary>
    public override int GetGoalProgress()
    {
        //if there was no minimum, then return 1.
        return template.quantityRequired == null ? 1 : template.quantityRequired.min;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        // Because counting stops early, this value is capped as described in GetNumMatching, not a
        // full total.
        return GetNumMatching(context);
    }

    public override string GetShortMessage(RequirementContext context)
    {
        if (template.selector != null && template.selector.upgradePath != null)
        {
            string buildingName = Lang.Tran(template.selector.upgradePath.name);
            //used for requirements that look for or are waiting for a specific building
            if (template.selector.levelRange != null && template.selector.levelRange.min > 1)
            {
                buildingName = Lang.Tran("building-name-level", new Dictionary<string, string>
                {
                    {"BuildingName", buildingName},
                    {"LevelNumber", template.selector.levelRange.min.ToString()}
                }, "[BuildingName] Level [LevelNumber]");
            }
            if (template.quantityRequired != null && template.quantityRequired.min > 1)
            {
                return Lang.Tran("requires-n-of-building", new Dictionary<string, string>
                {
                    {"BuildingName", buildingName},
                    {"NumberRequired", template.quantityRequired.min.ToString()}
                }, "Requires [BuildingName] x[NumberRequired]");
            }
            return Lang.Tran("requires-building", "BuildingName", buildingName, "Requires [BuildingName]");
        }
        // Null when there is no upgrade path to name the building by.
        return null;
    }
}
