/*
 * Shows the player's most recent defences from the session profile on a battle result panel,
 * newest first and capped at a configured count. Setup copies the tail of the profile's defence
 * records into a shortlist. It then shows or hides the holder depending on whether anything was
 * copied, and hands the shortlist to the pooled table to build one item per record.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultInfoRecentDefences : BattleResultInfo {

    [SerializeField] private GameObject RecentDefencesHolder;
    [SerializeField] private SAPooledUITable RecentDefencesGrid;
    [SerializeField] private BattleLogItem RecentDefenceItem;

    /// <summary>
    /// A value of zero or less copies no records, so the holder is hidden.
    /// </summary>
    [SerializeField] private int MaxRecentDefencesToShow;

    public override void Setup(BattleDirector director) {
        // If any of these checks fails, the holder's active state is left unchanged.
        if (RecentDefencesGrid != null && RecentDefenceItem != null && Session.HasProfile) {
            List<com.torvinex.wolf.model.BattleResultTO> allRecentDefences = Session.Instance.Profile.Records.RecentDefences;
            // Cache in shortlists...

            List<com.torvinex.wolf.model.BattleResultTO> recentDefencesShortlist = new List<com.torvinex.wolf.model.BattleResultTO>();
            int allRecentHigherIndex = allRecentDefences.Count - 1;
            int allRecentLowerIndex = Mathf.Max(allRecentHigherIndex - MaxRecentDefencesToShow + 1, 0);
            // With 10 records and a maximum of 3, indices 9, 8 and 7 are copied, newest first.
            // With zero records the loop never runs.
            for (int i = allRecentHigherIndex; i >= allRecentLowerIndex; i--) {
                recentDefencesShortlist.Add(allRecentDefences[i]);
            }

            // ...And populate the grid

            GameObjectUtils.SetActiveIfExists(RecentDefencesHolder, recentDefencesShortlist.Count > 0);

            if (recentDefencesShortlist.Count > 0) {
                RecentDefencesGrid.Populate<BattleLogItem, com.torvinex.wolf.model.BattleResultTO>(
                    RecentDefenceItem,
                    recentDefencesShortlist,
                    (BattleLogItem item, com.torvinex.wolf.model.BattleResultTO defence) => {
                        item.Populate(defence, false);
                    }
                );
            }
        }
    }
}
