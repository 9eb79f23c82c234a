/*
 * Finishes a combiner's level up at once, charging tachyons for the time still left.
 * CreateAndEnqueue queues the command with its combiner. Execute prices the remaining time, spends
 * the tachyons, builds the request with the current server time and the cost, and then completes
 * the level up in the local profile.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Finish the level up upgrade of a combiner.
    /// </summary>
    public class FinishLevelUpCombinerCommand : WolfServiceCommand
    {
        /// <summary>
        /// Must be set before Execute runs; CreateAndEnqueue sets it.
        /// </summary>
        public ICombiner Combiner;

        /////////////////////////////////////////////////////////////////////
        public FinishLevelUpCombinerCommand()
        {

        }

        /////////////////////////////////////////////////////////////////////
        public static void CreateAndEnqueue( ICombiner Combiner )
        {
            WolfNetwork network = Session.Instance.Network;
            FinishLevelUpCombinerCommand command = new FinishLevelUpCombinerCommand();
            command.Combiner = Combiner;
            network.Enqueue( command );
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            CombinerLevelTO level = Combiner.LevelTO;
            CombinerIdentity identity = Combiner.IdentityTemplate;
            UserProfile profile = Session.Instance.Profile;

            DateTime ctime = ServerTime.Instance.GetCurrentTime();
            DateTime finishTime = DateUtils.UnixTimeStampToDateTime( level.willFinishUpgradeAtTime );
            // Time left until the scheduled finish; it nears zero or goes negative as that finish
            // approaches.
            TimeSpan span = finishTime - ctime;

            int nbTach = TimeCost.GetCostForTime( span );
            // The spend happens for whatever count TimeCost returns, with no check for zero.
            profile.Resources.Spend( ResourceType.TACHYON, nbTach );

            Resource cost = new Resource()
            {
                type = ResourceType.TACHYON,
                amount = nbTach
            };

            // Complete the level up
            long timestamp = ServerTime.Instance.GetCurrentTimeLong();

            // One timestamp is sent to the server and used for the local completion, so both
            // record the same finish time.
            req.finishLevelUpCombiner = new ReqFinishLevelUpCombiner()
            {
                combinerId = identity.id,
                finishTime = timestamp,
                cost = cost
            };

            // Update our local state
            profile.Combiners.CompleteLevelUp( identity.id, timestamp );
        }
    }
}
