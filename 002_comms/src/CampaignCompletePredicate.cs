/*
 * Checks whether the player has completed at least a configured number of nodes in a campaign.
 * Evaluate and GetCurrentProgress both get their count from CountNodesCompleted, which reads the
 * campaign group from a UserProfile. When the player has no group for the campaign itself, the
 * count falls back to the best completed count among that campaign's equivalent campaigns.
 */
using com.torvinex.wolf.config;

/// <summary>
/// Predicate requiring many campaign nodes to be completed
/// </summary>
public class CampaignCompletePredicate : Predicate<CampaignCompleteRequirement>
{
    public CampaignCompletePredicate(CampaignCompleteRequirement requirement) : base (requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        int nbNodesComplete = CountNodesCompleted(context);
        return nbNodesComplete >= template.numNodesComplete;
    }

    private int CountNodesCompleted(RequirementContext context)
    {
        if (context == null)
        {
            return 0;
        }
        // A null context, or a profile that is not a UserProfile, counts as zero nodes, so
        // Evaluate then passes only if numNodesComplete is zero or less.
        var playerProfile = context.Profile as UserProfile;
        if (playerProfile == null)
        {
            return 0;
        }
        var group = playerProfile.Campaign.FindGroup(template.campaign, false);
        if (group == null)
        {
            // Takes the highest count among equivalent campaigns, not the sum: groups with 3 and 5
            // completed nodes give 5.
            var max = 0;
            //checked equivalent campaigns
            foreach (var eqCampaign in template.campaign.equivalentCampaigns)
            {
                if (eqCampaign == null)
                {
                    continue;
                }
                var eqGroup = playerProfile.Campaign.FindGroup(eqCampaign, false);
                if (eqGroup != null)
                {
                    max = System.Math.Max(max, eqGroup.GetCompletedCount());
                }
            }
            return max;
        }
        // With the player's own group present, counting goes through the group's own
        // equivalent-aware method instead of the loop above.
        return group.GetCompletedCountIncludingEquivalent();
    }

    public override int GetGoalProgress()
    {
        return (int)template.numNodesComplete;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        return CountNodesCompleted(context);
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("require-campaign-complete",
            "campaignTitle", CampaignUtils.GetTitle(template.campaign),
            "You need to complete campaign [campaignTitle].");
    }
}
