/*
 * Saves a finished campaign battle. CreateAndEnqueue stores the campaign node and world, queues
 * the command and asks the network to flush soon. Execute, run later, marks the director as
 * saving, updates the node and the session profile, and attaches a newly built battle log to the
 * request. HandleResponse marks the director as saved once the reply is handled. With mocked comms
 * and a win, Execute also grants the node's win rewards locally.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /** Command to save campaign battle state */
    public class SaveCampaignCommand : WolfServiceCommand
    {
        private PlayerCampaignNode campaignNode;
        private TileWorld world;

        public SaveCampaignCommand()
            : base()
        {

        }

        public static void CreateAndEnqueue(PlayerCampaignNode campaignNode, TileWorld world)
        {
            SaveCampaignCommand command = new SaveCampaignCommand();
            command.campaignNode = campaignNode;
            command.world = world;
            Session.Instance.Network.Enqueue(command);
            Session.Instance.Network.FlushASAP();
        }

        protected override void Execute(WolfServiceReq req)
        {
            // The profile comes from the session, not from the caller.
            UserProfile profile = Session.Instance.Profile;
            WorldSetup setup = world.Setup;
            BattleDirector director = world.FindComponent<BattleDirector>();
            director.SaveState = BattleSaveState.Saving;

            if (director.AttackerWon)
            {
                // Only a win completes the node; a loss leaves Completed as it was.
                campaignNode.Completed = true;
            }

            RaidableTO raidableResources = null;
            if (setup.Raidable != null)
            {
                // Raid data and the node's running Raided tally are updated only when the setup
                // has raidable resources. Stolen resources still reach the profile below either
                // way.
                raidableResources = ResourceDistributionUtils.CreateRaided(setup.Raidable, world);
                director.StolenResources.AddTo(campaignNode.Raided);
            }

            director.StolenResources.AddTo(profile.Resources);
            profile.Boosts.SpendBoost(world.AttackerState.GetBoostUsed());

            // The battle log is built here from the profile, server time and node ids. The setup
            // then adds inputs, experience and return times to it before the troops read it.
            var battleLog = new BattleResultTO { raidable = raidableResources, attackerClide = profile.Clide, attackerName = profile.Name, timestamp = (ulong)ServerTime.Instance.GetCurrentTimeLong(), campaignGroupId = campaignNode.Group.GroupTemplate.id, campaignNodeId = campaignNode.NodeTemplate.id };

			setup.AddInputsAndXpAndReturnTimesToBattleResult(battleLog, world);

            profile.Troops.AddExperience(battleLog);
            profile.Troops.AddReturnTimes(battleLog);
            req.saveCampaignBattle = new ReqSaveCampaignBattle { battleLog = battleLog };

            RecordAnalytics(director);

            // Under mocked comms, a win applies each non-chest reward to the profile and shows
            // them in a no-claim reward dialog. Each chest reward is consumed through
            // ConsumeInventoryCommand instead.
            if (DeviceSettings.MockedComms && director.AttackerWon) 
            {
                List<BaseReward> nonChestRewards = new List<BaseReward>();
                foreach (BaseReward reward in campaignNode.NodeTemplate.winRewards)
                {
                    if (!(reward is ChestReward))
                    {
                        nonChestRewards.Add(reward);
                        Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                    }
                    else
                    {
                        ConsumeInventoryCommand.CreateAndExecute(Session.Instance.Profile, reward, true);
                    }
                }
				RewardDialog.EnqueueNoClaim(nonChestRewards, campaignNode.NodeTemplate.id, RewardSourceType.WAR_REWARD, false);
            }
        }

        private void RecordAnalytics(BattleDirector director)
        {
            string resultName = director.AttackerWon ? "pve.victory" : "pve.lost";
            // Each stolen resource with a non-zero amount gets its own ig.collect event tagged
            // with the node id.
            foreach (Resource r in director.StolenResources.GetList())
            {
                int amount = r.amount;
                if (amount != 0)
                {
                    Dictionary<string, string> mapParameters = new Dictionary<string, string>();
                    mapParameters.Add("pv_node", campaignNode.NodeTemplate.id);
                    mapParameters.Add("ig_item_currency_type", r.type.ToString());
                    mapParameters.Add("ig_item_quantity", amount.ToString());
                    mapParameters.Add("ig_item_group", "battle");
                    Analytics.TrackEvent("ig.collect", mapParameters);
                }
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("pv_node", campaignNode.NodeTemplate.id);
            // Duration is written in the float's own string form here, without truncating it.
            parameters.Add("pv_battle_duration", director.TimeSinceStart.ToString());
            parameters.Add("pv_damage", director.DestructionDone.ToString());
            parameters.Add("pv_defender_hq_level", world.DefensiveOwner.CastleLevel.ToString());
            parameters.Add("ig_item_group", "battle");
            parameters.Add("pv_max_squad_power", director.MaxSquadPower.ToString());
            parameters.Add("pv_selected_squad_power", director.SelectedSquadPower.ToString());

            Analytics.TrackEvent(resultName, parameters);

            //Track the battle retreat
            if (director.UserRetreated)
            {
                // A retreat sends a second event that reuses the same parameters as the result
                // event.
                Analytics.TrackEvent("pve.retreat", parameters);
            }

        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            base.HandleResponse(resp);
            BattleDirector director = world.FindComponent<BattleDirector>();
            director.SaveState = BattleSaveState.Saved;
        }
    }
}
