/*
 * Sets the heading of one tier section in the points event alliance leaderboard, choosing between
 * a no-rank text, a single rank and a rank range. It also shows either the my-tier or the
 * other-tier decoration.
 */
using System.Collections.Generic;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventTierLeaderboardHeader : MonoBehaviour
{
    public UILabel titleLabel;
    public GameObject myTier;
    public GameObject otherTier;

    public void Populate(PointsEventLeaderboardTier tierConfig, int tierIndex, bool isMyTier)
    {
        string rankString = null;
        if (tierConfig == null || tierConfig.ranks == null)
        {
            rankString = Lang.Tran("points-event-leaderboard-no-tier", "No Rank");
        }
        else if (tierConfig.ranks.max == tierConfig.ranks.min)
        {
            rankString = Lang.Tran("leaderboard-rank-title", "num", LiveConfigUtils.GetTranslation(tierConfig.ranks), "Rank [num]");
        }
        else
        {
            // Used when a tier covers more than one rank, with both ends comma formatted. For
            // example, min 11 and max 1000 give "Ranks 11 - 1,000".
            const string messageKey = "leaderboard-ranks-title";
            var parameters = new Dictionary<string, string>
                                 {
                                     {"min", StringUtils.AddCommasToNumber(tierConfig.ranks.min)},
                                     {"max", StringUtils.AddCommasToNumber(tierConfig.ranks.max)},
                                 };
            rankString = Lang.Tran(messageKey, parameters, "Ranks [min] - [max]");
        }

        titleLabel.text = rankString;
        // Exactly one of the two decorations ends up active. SetActiveIfExists lets either object
        // be left unassigned.
        myTier.SetActiveIfExists(isMyTier);
        otherTier.SetActiveIfExists(!isMyTier);
    }
}
