/*
 * Reward row for troop experience: it shows an "XP Gained" title and "+" plus the earned XP. When
 * a troop detail component is assigned, it fills that component with the troop's upgrade path from
 * config and passes the XP record to its xp gain view. An unknown troop id gives the detail a null
 * path, and Setup returns true.
 */
using com.torvinex.wolf.config;

using UnityEngine;

public class TroopXPRewardItem : ConsolidatedRewardItem
{
    [SerializeField] private TroopDetailComponent troopDetail;
    
    public override bool Setup(RewardData rewardData)
    {
        PopulateUtil.Activate(titleLabel, Lang.Tran("reward-xp-gained", "XP Gained"));
        PopulateUtil.Activate(amountLabel, "+" + rewardData.troopXp.xpEarned.ToString());

        if (troopDetail)
        {
            TroopTemplate template = Config.Shared.GetTroopById(rewardData.troopXp.troopId);

            troopDetail.Setup(template == null ? null : template.troopUpgradePath);
            if (troopDetail.xpGain != null)
            {
                troopDetail.xpGain.Setup(rewardData.troopXp);
            }
        }
        return true;
    }
}
