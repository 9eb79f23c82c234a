/*
 * Passes when the player's level is at least the template's minimum, with no upper bound. That
 * minimum serves as both the goal progress and the value inserted into the message.
 */
using System;

using com.torvinex.wolf.config;
using UnityEngine;
using JsonFx.Json;

public class PlayerLevelPredicate : Predicate<PlayerLevelRequirement>
{
    public PlayerLevelPredicate(PlayerLevelRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        int current = GetCurrentProgress(context);
        int minPlayerLevel = template.minPlayerLevel;

        // Example: a minimum of 10 passes at level 10 and above.
        return (current >= minPlayerLevel);
    }

    public override int GetGoalProgress()
    {
        return template.minPlayerLevel;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        return context.Profile.Info.GetLevel();
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("require-player-level", "minPlayerLevel", template.minPlayerLevel.ToString(), "You need to be player level [minPlayerLevel].");
    }
}
