/*
 * Gates an action on the castle level of the world's defensive owner. A positive minCastleLevel
 * requires at least that level, -1 always fails and shows a limit message, and other values pass.
 * Act builds a requirement dialog whose text depends on the target: an upgrade, removing an
 * expansion room, an impossible build, a build, or no target. Unless the level is -1, Act also
 * attaches the castle so the dialog's callback can point to it.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class CastleLevelPredicate : Predicate<CastleLevelRequirement>
{
    public CastleLevelPredicate(CastleLevelRequirement castleLevelRequirement) : base (castleLevelRequirement) {}
    /// <summary>
    /// Wraps a bare level in a new CastleLevelRequirement.
    /// </summary>
    public CastleLevelPredicate(int minCastleLevel) : this(new CastleLevelRequirement { minCastleLevel = minCastleLevel }) {}

    public override int GetGoalProgress()
    {
        return template.minCastleLevel;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        // Reads the profile's own CastleLevel without the null checks Evaluate makes, so context
        // and Profile must be non-null here.
        return context.Profile.CastleLevel;
    }

    public override bool Evaluate(RequirementContext context)
    {
        // Starts as true, so a positive minimum still passes when any link from context to the
        // defensive owner is null.
        var ret = true;
        if (template.minCastleLevel > 0)
        {
            if (context != null && context.Profile != null && context.Profile.World != null && context.Profile.World.DefensiveOwner != null)
            {
                // With minCastleLevel 5, an owner at level 4 fails and one at level 5 or higher
                // passes.
                ret = context.Profile.World.DefensiveOwner.CastleLevel >= template.minCastleLevel;
            }
        }
        else if (template.minCastleLevel == -1)
        {
            ret = false;
        }
        return ret;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        // The -1 case is handled first so it never renders as "Level -1 castle required".
        if (template.minCastleLevel == -1)
        {
            return Lang.Tran("reached-your-limit", "You have reached your limit");
        }
        return Lang.Tran("level-n-castle-required", new Dictionary<string, string>
        {
            {"Level", template.minCastleLevel.ToString()}
        }, "Level [Level] castle required");
    }

    public override string GetDescription(RequirementContext context)
    {
        return Lang.Tran("level-n-castle-description", new Dictionary<string, string>
        {
            {"Level", template.minCastleLevel.ToString()}
        }, "Headquarters Level [Level]");
    }

    public override void Act(RequirementContext context, System.Action<RequirementActionResult> callback)
    {
        var data = new RequirementDialogData();
        data.Title = GetShortMessage(context);
        if (context.Target != null)
        {
            // Targets above level 1 are upgrades and take this text; only level-1 targets reach
            // the expansion-room, negative-level and build branches.
            if (context.Target.level > 1)
            {
                data.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n-to-upgrade", new Dictionary<string, string>
                {
                    {"Level", template.minCastleLevel.ToString()},
                    {"BuildingName", Lang.Tran(context.Target.GetName())}
                }, "You need to upgrade your castle to level [Level] to upgrade this building.");
            }
            else if (context.Target is BuildingTemplate && (context.Target as BuildingTemplate).type == BuildingType.CASTLE_EXPANSION_ROOM)
            {
                data.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n-to-remove", new Dictionary<string, string>
                {
                    {"Level", template.minCastleLevel.ToString()},
                    {"BuildingName", Lang.Tran(context.Target.GetName())}
                }, "You need to upgrade your castle to level [Level] to remove a [BuildingName].");
            }
            else if (template.minCastleLevel < 0)
            {
                data.Desc = Lang.Tran("castle-unable-to-support", new Dictionary<string, string>
                {
                    {"BuildingName", Lang.Tran(context.Target.GetName())}
                }, "You cannot have any more [BuildingName]");
            }
            else
            {
                data.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n-to-build", new Dictionary<string, string>
                {
                    {"Level", template.minCastleLevel.ToString()},
                    {"BuildingName", Lang.Tran(context.Target.GetName())}
                }, "You need to upgrade your castle to level [Level] to build a [BuildingName].");
            }
        }
        else
        {
            data.Desc = Lang.Tran("you-need-to-upgrade-your-castle-to-level-n", new Dictionary<string, string>
            {
                {"Level", template.minCastleLevel.ToString()}
            }, "You need to upgrade your castle to level [Level].");
        }

        // For -1 this method sets no CTA, building image or Callback, so it never calls callback
        // itself.
        if (template.minCastleLevel != -1)
        {
            if (RequirementDialog.CanPointToWorldEntity())
            {
                data.CTA = Lang.Tran("showme", "Show Me");
            }
            // Requires Profile and EntitiesOwner to be non-null; a null castle leaves the plain
            // dialog without an image.
            var castle = context.Profile.EntitiesOwner.Castle;
            if (castle != null)
            {
                var buildingPath = castle.TemplateAsBuilding.buildingUpgradePath;
                // Finds the castle building at the required level along the castle's upgrade path;
                // only when one is found is the image dialog used.
                data.buildingTemplate = EntityConfigUtils.FindBuildingByPathAndLevel(buildingPath, template.minCastleLevel);
                if (data.buildingTemplate !=  null)
                {
                    data.Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
                }
            }
            // Confirming points to the castle when there is one; either way the result reports
            // Cancelled as the inverse of actioned.
            data.Callback = (bool actioned) =>
            {
                if (actioned && castle != null)
                {
                    RequirementDialog.PointToWorldEntity(castle);
                }
                var result = new RequirementActionResult();
                result.Cancelled = !actioned;
                callback(result);
            };
        }

        RequirementDialog.Show(data);
    }
}
