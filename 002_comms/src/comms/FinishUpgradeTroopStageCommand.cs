/*
 * Finishes a troop's current upgrade stage and shows the result. StartSequence resolves the target
 * template, queues the command and schedules a completion dialog. Execute builds the request,
 * applies the upgrade rewards locally and advances the troop level record. It records the troop id
 * both before and after that change.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    public class FinishUpgradeTroopStageCommand : WolfServiceCommand
    {
        private TroopLevelTO troopLevel;
        private TroopTemplate targetUpgrade;
        private long timeStamp;

        public FinishUpgradeTroopStageCommand()
        {
        }

        /// <summary>
        /// Returns without queuing or showing anything when no target template is found for the
        /// troop level.
        /// </summary>
        public static void StartSequence(TroopLevelTO troopLevel, long timeStamp)
        {
            TroopTemplate targetUpgrade = TroopUtils.GetTargetTemplate(troopLevel);
            if (targetUpgrade == null)
            {
                return;
            }

            WolfNetwork network = Session.Instance.Network;
            FinishUpgradeTroopStageCommand command = new FinishUpgradeTroopStageCommand();
            command.troopLevel = troopLevel;
            command.targetUpgrade = targetUpgrade;
            command.timeStamp = timeStamp;

            network.Enqueue(command);
            // The dialog goes through the canvas queue rather than being shown directly; the
            // ResearchLab feature flag picks which dialog appears.
            Session.Instance.Queues.QueueCanvas(delegate
            {
                if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ResearchLab))
                {
                    UpgradeTroopCompleteDialog.Show(targetUpgrade, true);
                }
                else
                {
                    UpgradedTroopDialog.ShowForTroop(targetUpgrade);
                }
            });
        }

        protected override void Execute(WolfServiceReq req)
        {
            UserProfile profile = Session.Instance.Profile;
            req.finishTroopStage = new ReqFinishTroopStage()
            {
                finishTimestamp = timeStamp,
                troopIdBefore = troopLevel.troopId,
            };

            // Each reward is added to the request and applied to the local records, and one reward
            // dialog then covers them all.
            if (targetUpgrade != null && targetUpgrade.upgradeRewards.Length > 0)
            {
                foreach (var reward in targetUpgrade.upgradeRewards)
                {
                    ArrayUtils.AddToArray(ref req.finishTroopStage.rewards, reward);
                    Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                }

                RewardDialog.EnqueueNoClaim(targetUpgrade.upgradeRewards, targetUpgrade.id,
                    RewardSourceType.TroopBasicUpgrade);
            }

            // The request's troopIdBefore is read above and troopIdAfter below this call, so the
            // two ids bracket the change the call makes to troopLevel.
            profile.Troops.ApplyFinishUpgradeTroopStage(troopLevel);
            req.finishTroopStage.troopIdAfter = troopLevel.troopId;

            // Reminders are refreshed once the troop state has changed.
            Session.Instance.Reminders.Invalidate();
        }
    }
}
