/*
 * Records each incoming reward once in the profile's recent rewards. If the reward is still
 * unclaimed, it goes through a swappable static handler that either claims it silently or queues a
 * reward dialog.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class RewardNotification : NotificationBase
{
    public delegate bool RewardHandlerDelegate (RewardTO reward);
    /// <summary>
    /// Shared by every instance. When it is null, or when it returns false, DefaultRewardHandler is
    /// used instead.
    /// </summary>
    static RewardHandlerDelegate rewardHandler;

    private RewardTO reward;

    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        reward = notificationTo.reward;
    }

    public override void OnAdded (NotificationPeriod period)
    {
        base.OnAdded (period);

        // The id check turns a repeated notification for the same reward into a no-op, so the
        // reward is neither stored nor handled twice.
        if (Profile.Records.RecentRewards.Exists(to => to.id == reward.id)){
            return;
        }
        Profile.Records.RecentRewards.Add(reward);

        if (!reward.claimed)
        {
            HandleReward (reward);
        }
    }

    private void HandleReward (RewardTO reward)
    {
        if (rewardHandler == null || !rewardHandler.Invoke (reward))
        {
            DefaultRewardHandler (reward);
        }
    }

    private static bool DefaultRewardHandler (RewardTO reward)
    {
        EventPointCount(reward);
        // League level, admin tool and supply drop rewards are claimed at once with a command. All
        // other rewards, including one with a null template, go to the reward dialog queue.
        if (ShouldClaimSilently (reward.rewardTemplate))
        {
            Logger.DebugCh ("reward", "Claiming " + reward.id + " silently.");
            comms.ClaimRewardCommand.CreateAndEnqueue (Session.Instance.Profile, reward);
        }
        else
        {
            RewardDialog.Enqueue (reward);
        }

        return true;
    }

    private static void EventPointCount(RewardTO reward)
    {
        // An event point reward is counted only when the template, the session profile and its
        // event point record all exist.
        if (reward != null && reward.rewardTemplate != null && reward.rewardTemplate.sourceType == RewardSourceType.FROM_EVENT_POINT && Session.HasProfile && Session.Instance.Profile != null && Session.Instance.Profile.EventPointsRewards != null)
        {
            Session.Instance.Profile.EventPointsRewards.AddReward(reward.id);
        }
    }

    public static void OverrideRewardHandler (RewardHandlerDelegate handler)
    {
        rewardHandler = handler;
    }

    public static void ResetRewardHandler ()
    {
        rewardHandler = DefaultRewardHandler;
    }

    private static bool ShouldClaimSilently (BaseReward rewardTemplate)
    {
        return rewardTemplate != null && (
            rewardTemplate is LeagueLevelReward ||
            rewardTemplate.sourceType == RewardSourceType.ADMIN_TOOLS ||
            ConfigUtils.IsFromSupplyDrop (rewardTemplate)
        );
    }
}
