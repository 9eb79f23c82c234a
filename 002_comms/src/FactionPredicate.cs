/*
 * Passes when the configured faction equals the profile's faction under ==; with no profile the
 * user faction is null, so only a null configured faction passes.
 */
using com.torvinex.wolf.config;

internal class FactionPredicate : Predicate<FactionRequirement>
{
    public FactionPredicate(FactionRequirement requirement) : base(requirement) {}

    public override bool Evaluate(RequirementContext context)
    {
        FactionConfig userFaction = null;
        if (context.Profile != null)
        {
            userFaction = context.Profile.Faction.Faction;
        }
        return template.faction == userFaction;
    }
}
