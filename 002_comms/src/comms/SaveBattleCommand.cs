/*
 * Settles a finished PvP or war battle on the local profile and turns it into a save request plus
 * analytics events. CreateAndEnqueue stores the profile, world and castle level, queues the
 * command and asks the network to flush soon. When the command runs, Execute marks the battle
 * director as saving and moves stolen resources, rewards, streak, stats, troop experience and
 * event points into the profile. It then attaches the battle result to the request. HandleResponse
 * later marks the director as saved, so SaveState goes from Saving to Saved across one request and
 * its reply. The castle level is used only in the analytics sent at the end.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace comms
{
    /** Command to save battle state */
    public class SaveBattleCommand : WolfServiceCommand
    {
        private UserProfile profile;
        private TileWorld world;
        private int castleLevel;

        public SaveBattleCommand()
            : base()
        {

        }

        public static void CreateAndEnqueue(UserProfile profile, TileWorld world, int castleLevel)
        {
            SaveBattleCommand command = new SaveBattleCommand();
            command.profile = profile;
            command.world = world;
            command.castleLevel = castleLevel;
            Session.Instance.Network.Enqueue(command);
            // Enqueue only queues the command, so FlushASAP is requested right after to get the
            // save sent soon.
            Session.Instance.Network.FlushASAP();
        }

        protected override void Execute(WolfServiceReq req)
        {
            // The as cast gives null for any setup that is not a PVPWorldSetup.
            PVPWorldSetup pvpSetup = world.Setup as PVPWorldSetup;
            BattleDirector director = world.FindComponent<BattleDirector>();
            // Set to Saving before any profile change; HandleResponse sets Saved once the reply
            // has been handled.
            director.SaveState = BattleSaveState.Saving;

            BattleSetupRewards setupRewards = world.Setup.Rewards;

            // Captured before the streak changes below, so every analytics event reports the
            // streak going into this battle: a streak of 3 is still reported as 3 after a win
            // raises it to 4.
            int prevStreak = profile.Records.BattleStreak;

            // Loot taken during the battle reaches the profile whether the attacker won or lost;
            // the win or loss rewards are added separately below.
            director.StolenResources.AddTo(profile.Resources);
            profile.Boosts.SpendBoost(world.AttackerState.GetBoostUsed());
            // Each raidable resource that has a raided stat gets its stolen amount added to that
            // stat, so per-resource raid totals grow with every battle.
            foreach (ResourceTemplate resourceTemplate in Config.Shared.resourceTemplates)
            {
                if (resourceTemplate.raidable && resourceTemplate.raidedStatId != null)
                {
                    profile.Stats.AddStat(resourceTemplate.raidedStatId.id, director.StolenResources.Get(resourceTemplate.type));
                }
            }

            List<Resource> rewards = null;
            if (director.AttackerWon)
            {
                rewards = setupRewards.WinningResources.GetList();
                // Streak and offence stats change only for battles that advance the PvP stage. For
                // example, a streak of 3 with a stored best of 3 becomes 4, and best-streak is
                // raised to 4.
                if (pvpSetup.AdvancePvpBattleStage)
                {
                    profile.Records.BattleStreak++;
                    long bestStreak = profile.Stats.GetStat("battle-best-streak");
                    if (bestStreak < profile.Records.BattleStreak)
                    {
                        profile.Stats.SetStat("battle-best-streak", profile.Records.BattleStreak);
                    }
                    profile.Stats.AddStat("offence-won", 1);
                }
            }
            else
            {
                rewards = setupRewards.LosingResources.GetList();
                if (pvpSetup.AdvancePvpBattleStage)
                {
                    // A loss in a stage-advancing battle resets the streak to zero; other losses
                    // leave it as it was.
                    profile.Records.BattleStreak = 0;
                }
            }
            // rewards holds either the winning list or the losing list, never both.
            profile.Resources.Add(rewards);

            //  CONTEST REPORTING -----------------------------------------------
            if (pvpSetup != null && pvpSetup.IsWar && !String.IsNullOrEmpty(pvpSetup.ContestNodeId) && director.AttackerWon && 
                Session.Exists &&
                Session.HasProfile && 
                Session.Instance.Contests != null &&                
                Session.Instance.Contests.War != null)
            {
                // War points are scored only for a won war battle that has a contest node, a live
                // session with a profile, and an existing war contest.
                Session.Instance.Contests.War.ScorePointsForWinningNode(pvpSetup.ContestNodeId);
            }

            // The contest type is for analytics only. War battles count as KingdomLeague;
            // otherwise the battle is PersonalTournament while the player still has tournament
            // fights left, and PvP in every other case.
            string contestType = "PvP";
            if (pvpSetup.IsWar)
            {
                contestType = "KingdomLeague";
            }
            else
            {
                PTProgressItemTO progressItem = profile.Contests.PersonalTournament == null ? null : profile.Contests.PersonalTournament.FindPlayerProgress(profile.Clide);
                if (progressItem != null && progressItem.fightsRemaining > 0)
                {
                    contestType = "PersonalTournament";
                }
                else
                {
                    contestType = "PvP";
                }
            }

            if (Session.Instance.Contests != null)
            {
                // Contests are told about the finished battle before the battle result is built
                // from the world.
                Session.Instance.Contests.OnBattleFinished(world);
            }

            // The setup fills the battle result from the world. It becomes the save request's
            // payload and also supplies the battle id, zone and destruction used by the analytics
            // below.
            BattleResultTO battleLog = pvpSetup.PopulateToBattleResult(world);
            battleLog.snapshotTimestamp = pvpSetup.villageSnapshotTimestamp;
            req.reqSaveBattle = new ReqSaveBattle { battleResult = battleLog };

            if (director.AttackerWon && setupRewards.WinningRewards != null)
            {
                foreach (BaseReward reward in setupRewards.WinningRewards)
                {
                    // Each winning reward is appended to the request and applied to the session
                    // profile's records at the same time.
                    ArrayUtils.AddToArray(ref req.reqSaveBattle.rewards, reward);
                    Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                }
            }
            
            // The loop walks every reward resource. EVENT amounts are summed into
            // eventPointsEarned, and other types are reported together with what was stolen: a
            // 100-gold reward plus 250 stolen gold is tracked as 350.
            int eventPointsEarned = 0;
            foreach (Resource r in rewards)
            {
                int amount = r.amount;

                if (r.type == ResourceType.EVENT)
                {
                    eventPointsEarned += amount;
                }
                else
                {
                    amount += director.StolenResources.Get(r.type);
                }

                // A zero total produces no ig.collect event for that resource.
                if (amount != 0)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("transaction_id", battleLog.battleId);
                    parameters.Add("pv_node", prevStreak.ToString());
                    parameters.Add("pv_battlezone", battleLog.battleZoneId);
                    parameters.Add("ig_item_currency_type", r.type.ToString());
                    parameters.Add("ig_item_quantity", amount.ToString());
                    parameters.Add("ig_item_group", "battle");
                    Analytics.TrackEvent("ig.collect", parameters);
                }
            }
            // The honour change on the battle log is the EVENT reward total only, not the event
            // points committed below.
            battleLog.attackerHonourChange = eventPointsEarned;

            // The log is stored as a recent attack and then used for troop experience and return
            // times.
            profile.Records.RecentAttacks.Add(battleLog);
            profile.Troops.AddExperience(battleLog);
            profile.Troops.AddReturnTimes(battleLog);

            // committing: true asks the director for the points to commit; a result of zero leaves
            // the profile's event points unchanged.
            int eventPointsToCommit = director.GetEventPointsOrPotentialEventPoints(committing: true);
            if (eventPointsToCommit != 0)
            {
                profile.EventPoints.Add(eventPointsToCommit);
            }				

            // This is the same boost spent on the profile earlier; one boost.use event is sent
            // with quantity 1.
            BattleBoost boostUsed = world.AttackerState.GetBoostUsed();
            if (boostUsed != null)
            {
                Dictionary<string, string> boostsParams = new Dictionary<string, string>();
                boostsParams.Add("transaction_id", battleLog.battleId);
                boostsParams.Add("ig_item", boostUsed.id);
                boostsParams.Add("ig_item_quantity", "1");
                boostsParams.Add("ig_item_group", boostUsed.GetType().Name);
                Analytics.TrackEvent("boost.use", boostsParams);
            }
            float battleTimeInSeconds = director.TimeSinceStart;
            string resultName = director.AttackerWon ? "pvp.victory" : "pvp.lost";
            // One ig.collect event is sent per raidable resource type, even when the stolen amount
            // is zero.
            foreach (ResourceTemplate resourceTemplate in Config.Shared.resourceTemplates)
            {
                if (resourceTemplate.raidable)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("transaction_id", battleLog.battleId);
                    parameters.Add("pv_node", prevStreak.ToString());
                    parameters.Add("pv_battlezone", battleLog.battleZoneId);
                    parameters.Add("ig_item_currency_type", resourceTemplate.type.ToString());
                    parameters.Add("ig_item_quantity", director.StolenResources.Get(resourceTemplate.type).ToString());
                    parameters.Add("ig_item_group", "battle");
                    Analytics.TrackEvent("ig.collect", parameters);
                }
            }

            int defenderHonor = 0;
            // Defender honour stays 0 when the setup, defender, defender profile or its resources
            // are missing.
            if (pvpSetup != null && pvpSetup.Defender != null && pvpSetup.Defender.Profile != null && pvpSetup.Defender.Profile.Resources != null)
            {
                defenderHonor = pvpSetup.Defender.Profile.Resources.Get(ResourceType.EVENT);
            }

            Dictionary<string, string> eventParameters = new Dictionary<string, string>();
            eventParameters.Add("transaction_id", battleLog.battleId);
            eventParameters.Add("pv_node", prevStreak.ToString());
            eventParameters.Add("pv_battlezone", battleLog.battleZoneId);
            eventParameters.Add("pv_honor_change", eventPointsEarned.ToString());
            // The cast to int truncates, so 47.8 seconds is reported as 47.
            eventParameters.Add("pv_battle_duration", ((int)battleTimeInSeconds).ToString());
            eventParameters.Add("pv_damage", battleLog.destruction.ToString());
            eventParameters.Add("pv_defender_hq_level", castleLevel.ToString());
            eventParameters.Add("pv_defender_honor", "" + defenderHonor);
            // Missing defender or alliance data is stored as a null value instead of leaving the
            // key out.
            eventParameters.Add("pv_defender_alliance_id", pvpSetup.Defender == null || pvpSetup.Defender.Alliance == null ? null : pvpSetup.Defender.Alliance.Id);
            eventParameters.Add("pv_defender_role", (pvpSetup.Defender == null || pvpSetup.Defender.Profile == null || pvpSetup.Defender.Profile.AllianceMembership == null || pvpSetup.Defender.Profile.AllianceMembership.Role == null ? null : pvpSetup.Defender.Profile.AllianceMembership.Role.id));
            eventParameters.Add("ig_item_group", "battle");
            eventParameters.Add("pv_contest_type", contestType);
            eventParameters.Add("pv_max_squad_power", director.MaxSquadPower.ToString());
            eventParameters.Add("pv_selected_squad_power", director.SelectedSquadPower.ToString());

            //Add the personal tournament points to event parameters
            PersonalTournamentStage activeStage = profile.Contests.PersonalTournament;
            // Tournament fields are added only when a stage exists and IsWaitingActiveOrPost holds
            // for it.
            if (activeStage != null &&
                activeStage.IsWaitingActiveOrPost())
            {
                activeStage.PopulateAnalyticFields(eventParameters);
            }

            //Add matchmaking details
            if (pvpSetup.MatchMakingPickStats != null)
            {
                // These matchmaking keys are present only when the setup carries pick stats;
                // otherwise the event has none of them.
                eventParameters.Add("pv_defender_rating", pvpSetup.MatchMakingPickStats.defenderDefensiveRating.ToString());
                eventParameters.Add("pv_defender_power", pvpSetup.MatchMakingPickStats.defenderDefensivePower.ToString());
                eventParameters.Add("pv_defender_eff_power", pvpSetup.MatchMakingPickStats.defenderDefensiveEffPower.ToString());
                eventParameters.Add("pv_defender_score", pvpSetup.MatchMakingPickStats.defenderDefensiveScore.ToString());
                eventParameters.Add("pv_attack_score", pvpSetup.MatchMakingPickStats.attackerOffensiveScore.ToString());
                eventParameters.Add("pv_attack_power", pvpSetup.MatchMakingPickStats.attackerOffensivePower.ToString());
                eventParameters.Add("pv_attack_rating", pvpSetup.MatchMakingPickStats.attackerOffensiveRating.ToString());
                eventParameters.Add("pv_attack_defensive_power", pvpSetup.MatchMakingPickStats.attackerDefensivePower.ToString());
                eventParameters.Add("pv_attack_defensive_rating", pvpSetup.MatchMakingPickStats.attackerDefensiveRating.ToString());
                eventParameters.Add("pv_attack_defensive_score", pvpSetup.MatchMakingPickStats.attackerDefensiveScore.ToString());
                eventParameters.Add("pv_power_mapping", pvpSetup.MatchMakingPickStats.difficulty.ToString());
                eventParameters.Add("pv_power", pvpSetup.MatchMakingPickStats.power.ToString());
                eventParameters.Add("pv_ghost", pvpSetup.MatchMakingPickStats.ghost.ToString());
                eventParameters.Add("pv_queue", pvpSetup.MatchMakingPickStats.queue);
                eventParameters.Add("pv_attack_eff_score", pvpSetup.MatchMakingPickStats.attackerBattleZoneLimitedOffensiveScore.ToString());
            }

            // Points parameters are merged in before the single victory or lost event is sent.
            Analytics.AddPointsEventParameters(eventParameters, pvpSetup);
            Analytics.TrackEvent(resultName, eventParameters);

            WorldAttackerState attackerState = world.AttackerState;
            // Mana earned is reported as a separate ig.collect event whenever an attacker state
            // exists.
            if (attackerState != null)
            {
                Dictionary<string, string> manaParameters = new Dictionary<string, string>();
                manaParameters.Add("transaction_id", battleLog.battleId);
                manaParameters.Add("pv_node", prevStreak.ToString());
                manaParameters.Add("pv_battlezone", battleLog.battleZoneId);
                manaParameters.Add("ig_item_currency_type", "Mana");
                manaParameters.Add("ig_item_quantity", attackerState.ManaEarned.ToString());
                manaParameters.Add("ig_item_group", "battle");
                Analytics.TrackEvent("ig.collect", manaParameters);
            }
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            base.HandleResponse(resp);
            BattleDirector director = world.FindComponent<BattleDirector>();
            // The save is marked finished only after the base response handling has run.
            director.SaveState = BattleSaveState.Saved;
        }
    }
}
