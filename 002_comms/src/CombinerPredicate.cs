/*
 * Passes when the profile owns at least one unlocked combiner that meets every configured filter:
 * level range, star rating range and identity. Evaluate sets the rivalIsTarget field from the
 * profile's faction before counting, and the identity check reads that field, so the filters rely
 * on Evaluate having just run for the same profile. GetDescription names the required combiner and
 * shows the rival identity to players of the other faction when the requirement is faction
 * specific.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class CombinerPredicate : Predicate<CombinerRequirement>
{
    public CombinerPredicate(CombinerRequirement requirement) : base(requirement) { }

    // Whether the rival identity is the target for the profile being evaluated.
    private bool rivalIsTarget;

    public override bool Evaluate(RequirementContext context)
    {
        var playerProfile = context.Profile;
        var ret = false;
        if (playerProfile != null && playerProfile.Combiners.Combiners != null)
        {
            var combiners = playerProfile.Combiners.Combiners;
            var required = template != null ? template.CombinerIdentityRequired : null;
            // True only when a required identity with a rival exists and its faction differs from
            // the player's: a faction A identity evaluated for a faction B player targets the
            // rival.
            rivalIsTarget = required != null && required.rivalCombinerIdentity != null &&
                required.faction != playerProfile.Faction.Faction;
            // A profile whose combiner list is null fails without counting.
            ret = GetNumPassed(combiners) > 0;
        }
        return ret;
    }

    private int GetNumPassed(IEnumerable<ICombiner> combiners)
    {
        var count = 0;
        foreach (var combiner in combiners)
        {
            var unlocked = combiner.UnlockStatus == Combiner.UnlockState.Unlocked;
            if (unlocked &&
                LevelTemplateNullOrInLevelRange(combiner) &&
                StarTemplateNullOrInStarRange(combiner) &&
                CombinerIdentityNullOrIsCorrectIdentity(combiner))
            {
                count++;
            }
        }
        return count;
    }

    private bool LevelTemplateNullOrInLevelRange(ICombiner combiner)
    {
        // A null template fails this filter, so no combiner passes; a null range accepts any
        // level, and so does a null star range below.
        return (template != null) &&
        (template.levelRangeRequired == null || template.levelRangeRequired.InRangeInclusive(combiner.LevelTemplate.level));
    }

    private bool StarTemplateNullOrInStarRange(ICombiner combiner)
    {
        return (template != null) &&
        (template.rarityStarRequired == null || template.rarityStarRequired.InRangeInclusive(combiner.GetStarRating()));
    }

    private bool CombinerIdentityNullOrIsCorrectIdentity(ICombiner combiner)
    {
        var matchFaction = false;
        if (template != null)
        {
            var requireId = template.CombinerIdentityRequired_id;
            var combinerId = combiner.IdentityTemplate.id;

            // The identity matches directly or through the rival identity. Factions counts only the
            // identity of the player's side. Otherwise the rival identity also matches. A null required
            // identity matches any combiner.
            var combinerIdIsRequiredId = requireId == combinerId;
            var combinerIdIsRequiredIdsRival = requireId == combiner.IdentityTemplate.rivalCombinerIdentity_id;

            // Example: required identity X whose rival is Y, faction specific, player on the other
            // side: only combiners whose own rival id is X, such as Y, pass; X itself does not.
            var doesntMatchFaction = template.factionSpecific &&
                (rivalIsTarget ? combinerIdIsRequiredIdsRival : combinerIdIsRequiredId);
            var matchesFaction = !template.factionSpecific && (combinerIdIsRequiredId || combinerIdIsRequiredIdsRival);

            // A null required identity passes every combiner whatever the faction flags say.
            matchFaction = (template.CombinerIdentityRequired == null) || doesntMatchFaction || matchesFaction;
        }
        return matchFaction;
    }

    public override string GetDescription(RequirementContext context)
    {
        string reqDesc = null;
        if (template.CombinerIdentityRequired != null)
        {
            var combinerReq = template.CombinerIdentityRequired;
            // Needs context.Profile non-null; when no rival identity exists the required identity
            // is named as is.
            if (template.factionSpecific && combinerReq.faction != context.Profile.Faction.Faction)
            {
                combinerReq = combinerReq.rivalCombinerIdentity ?? combinerReq;
            }
            reqDesc = Lang.Tran("own-combiner-description", new System.Collections.Generic.Dictionary<string, string>
                {
                    {"Combiner", Lang.Tran(combinerReq.entityCommon.name)}
                }, "Own [Combiner]");
        }
        // Null when no identity is required, so no description is given.
        return reqDesc;
    }
}
