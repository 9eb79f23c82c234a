/*
 * Consolidated reward row that fills a title and amount label according to the reward type.
 * Currency shows the resource name and "+" plus the resource's own amount. Boosts, chests and name
 * changes show their name and "+" plus the reward count, and boosts also load their image. Other
 * types get fixed fallback text. Setup returns true for every type.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class RewardItem : ConsolidatedRewardItem
{
    [SerializeField] private UIScalingSprite genericSprite;
    [SerializeField] private PortraitPanelSymbol portrait;

    public override bool Setup(RewardData rewardData)
    {
        BaseReward reward = rewardData.baseReward.rewardTemplate;

        if (portrait)
        {
            // The portrait is filled before type handling, whatever the reward type.
            portrait.SetTemplate( reward, rewardData.count, false );
        }

        if(reward is CurrencyReward)
        {
            PopulateUtil.Activate(titleLabel, WolfLang.GetName(((CurrencyReward)reward).resource.type));
            // The amount comes from the resource rather than rewardData.count; for example, a
            // resource amount of 50 with count 2 shows "+50".
            PopulateUtil.Activate(amountLabel, "+" + ((CurrencyReward)reward).resource.amount.ToString());
            return true;
        }

        if(reward is BattleBoosterReward)
        {
            BattleBoost battleBoost = Config.Shared.GetBoostById(((BattleBoosterReward)reward).boost_id);

            if (titleLabel)
            {
                titleLabel.text = Lang.Tran(battleBoost.name);
            }

            if (battleBoost.image != null && genericSprite != null)
            {
                genericSprite.gameObject.SetActive(true);
                ResourceLoader.Instance.LoadInto(genericSprite, battleBoost.image);
            }
            // Boosts, chests and name changes all display the reward count, so a count of 3 shows
            // "+3".
            PopulateUtil.Activate(amountLabel, "+" + rewardData.count.ToString());
            return true;
        }

        if(reward is ChestReward)
        {
            PopulateUtil.Activate(titleLabel, ConfigUtils.GetChestName(((ChestReward)reward).chestId_id));
            PopulateUtil.Activate(amountLabel, "+" + rewardData.count.ToString());
            return true;
        }

        if(reward is PlayerNameChangeReward)
        {
            PopulateUtil.Activate(titleLabel, Lang.Tran("reward-name-change", "Name Change"));
            PopulateUtil.Activate(amountLabel, "+" + rewardData.count.ToString());
            return true;
        }


        PopulateUtil.Activate(titleLabel, "UNHANDLED REWARD TYPE");
        PopulateUtil.Activate(amountLabel, "FIX THIS");

        return true;
    }
}
