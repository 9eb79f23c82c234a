/*
 * Passes when the player's perk modifier value, truncated to an integer, lies inside the
 * template's inclusive float range. The range minimum is reported as the goal.
 */
using System;

using com.torvinex.wolf.config;
using UnityEngine;
using JsonFx.Json;

public class PerkModifierPredicate : Predicate<PerkModifierRequirement>
{
    public PerkModifierPredicate(PerkModifierRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        if (template.valueRange == null)
            return false;

        int current = GetCurrentProgress(context);
        FloatRange range = template.valueRange;
        // Example: a modifier of 2.7 becomes 2, so a range with min 3 fails. A missing range
        // always fails.
        return (current >= range.min && current <= range.max);
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("perk-" + template.perkModifier.ToString().ToLower() + "-required", "min", StringUtils.AddCommasToNumber((template.valueRange == null) ? 0 : template.valueRange.min));
    }

    public override int GetGoalProgress()
    {
        return ((template.valueRange == null) ? 0 : (int)template.valueRange.min);
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        // With no profile, current progress is 0.
        return ((context.Profile == null) ? 0 : (int)context.Profile.Perks.GetModifierValue(template.perkModifier, 0f));
    }
}
