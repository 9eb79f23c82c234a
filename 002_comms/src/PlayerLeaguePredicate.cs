/*
 * Passes when the player's league level lies inside the template's inclusive level range; a
 * missing range fails.
 */
using System;

using com.torvinex.wolf.config;
using UnityEngine;
using JsonFx.Json;

public class PlayerLeaguePredicate : Predicate<PlayerLeagueLevelRequirement>
{
    public PlayerLeaguePredicate(PlayerLeagueLevelRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        int currentLeagueLevel = GetCurrentProgress(context);
        IntRange requiredLeagueLevels = template.levelRange;

        // Example: a range of 2 to 4 passes levels 2, 3 and 4 and fails level 5.
        return (requiredLeagueLevels != null && currentLeagueLevel >= requiredLeagueLevels.min && currentLeagueLevel <= requiredLeagueLevels.max);
    }

    public override int GetGoalProgress()
    {
        // Only the lower bound is reported as the goal progress.
        return template.levelRange.min;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        return context.Profile.Info.LeagueLevel;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        // The message does not mention the range; it asks for a personal tournament.
        return Lang.Tran("require-complete-personal-tournament", "Complete a personal tournament");
    }
}
