/*
 * Passes for a UserProfile whose contest of the configured type exists and is either in one of the
 * listed stage types or, when none are listed, waiting, active or post by IsWaitingActiveOrPost.
 * Other profile types, a missing contest or a null stage template all fail.
 */
using com.torvinex.wolf.config;

/// <summary>
/// A predicate that returns true if there is an active contest of a given type.
/// </summary>
public class ContestPredicate : Predicate<ContestRequirement>
{
    public ContestPredicate(ContestRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        if (context.Profile is UserProfile)
        {
            var profile = (UserProfile)context.Profile;
            var stage = profile.Contests.Get(template.contestType);
            if (stage != null)
            {
                // requiredStages must be non-null; an empty array means any waiting, active or
                // post stage is accepted.
                if (template.requiredStages.Length > 0)
                {
                    var stageTemplate = stage.StageTemplate;
                    if (stageTemplate != null)
                    {
                        return ArrayUtils.Contains(template.requiredStages, stageTemplate.type);
                    }
                }
                else
                {
                    return stage.IsWaitingActiveOrPost();
                }
            }
        }
        return false;
    }
}
