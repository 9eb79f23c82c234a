/*
 * Completes a quest locally and on the server in one step. Execute sends an analytics event, marks
 * the quest completed with the current server time, awards the social achievement, builds the
 * request and applies the quest rewards locally. Rewards that applied are then queued in a reward
 * dialog that needs no claim step.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Collections.Generic;

namespace comms
{
    public class CompleteQuestCommand : WolfServiceCommand
    {
        private QuestTemplate template;

        public static void CreateAndEnqueue(QuestTemplate template)
        {
            var command = new CompleteQuestCommand();
            command.template = template;

            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            var profile = Session.Instance.Profile;
            var questStatus = profile.Quests.GetQuestStatus(template);

            //Analytics
            var analyEventId = "ig.quest.collect";
            // Progress is read before the quest is recorded as completed, so the event carries the
            // percentage at collection.
            var props = new Dictionary<string, string>();
            props.Add("ig_item_group", Config.Shared.GetQuestById(template.id).upgradePath);
            props.Add("ig_item", template.id);
            props.Add("ig_progress", questStatus.GetPercentageProgress().ToString());
            Analytics.TrackEvent(analyEventId, props);

            profile.Quests.AddCompletedQuest(new CompletedQuestTO() { id = template.id, completedTime = ServerTime.Instance.GetCurrentTimeLong() });

            WolfSocial.AwardAchievement(template);

            req.completeQuest = new ReqCompleteQuest
            {
                questId = template.id
            };

            var claimable = new List<BaseReward>();
            foreach (var reward in template.rewards)
            {
                UserRecords.RewardResults results = Session.Instance.Profile.Records.ApplyReward(
                    reward, Session.Instance.Profile.Inventory);
                // Only rewards that ApplyReward reports as applied are collected for display; the
                // others are skipped silently.
                if (results.applied)
                {
                    claimable.Add(reward);
                }
            }
            // When no reward applied, no dialog is queued.
            if (claimable.Count > 0)
            {
                RewardDialog.EnqueueNoClaim(claimable, template.id, RewardSourceType.quest, false);
            }
        }
    }
}
