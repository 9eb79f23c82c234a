/*
 * Finishes a combiner's rank up, charging tachyons only when the remaining time has a price.
 * CreateAndEnqueue queues the command and returns it. Execute builds the request with the current
 * server time, attaches a cost when the price is above zero, and completes the rank up locally
 * within the same call.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Finish the rank up upgrade of a combiner.
    /// </summary>
    internal class FinishRankUpCombinerCommand : WolfServiceCommand
    {
        /// <summary>
        /// Set by CreateAndEnqueue and read in Execute.
        /// </summary>
        private ICombiner combiner;
        private Resource cost;
        private long finishTime;

        /////////////////////////////////////////////////////////////////////
        public FinishRankUpCombinerCommand()
        {

        }

        /////////////////////////////////////////////////////////////////////
        public static FinishRankUpCombinerCommand CreateAndEnqueue( ICombiner combiner )
        {
            FinishRankUpCombinerCommand command = new FinishRankUpCombinerCommand();
            command.combiner = combiner;
            Session.Instance.Network.Enqueue( command );
            return command;
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            CombinerLevelTO level = combiner.LevelTO;
            CombinerIdentity identity = combiner.IdentityTemplate;
            UserProfile profile = Session.Instance.Profile;

            DateTime ctime = ServerTime.Instance.GetCurrentTime();
            DateTime finishTime = DateUtils.UnixTimeStampToDateTime( level.willFinishRankUpAtTime );
            // This server time is sent as the finish time, while ctime above is only used to price
            // what is left.
            long timestamp = ServerTime.Instance.GetCurrentTimeLong();

            // The request is created before pricing so that a cost can be attached to it
            // afterwards.
            req.finishRankUpCombiner = new ReqFinishRankUpCombiner()
            {
                combinerId = identity.id,
                finishTime = timestamp
            };

            TimeSpan span = finishTime - ctime;
            int nbTach = TimeCost.GetCostForTime( span );

            // if we are finishing the rank up early, we need to charge tachyons
            if ( nbTach > 0 )
            {
                // When the price is zero, neither the resources nor the request's cost are
                // touched, so the cost stays unset.
                profile.Resources.Spend( ResourceType.TACHYON, nbTach );

                req.finishRankUpCombiner.cost = new Resource()
                {
                    type = ResourceType.TACHYON,
                    amount = nbTach
                };
            }

            // The local rank up completes here in Execute, right after the request is built, not
            // after any server reply.
            Session.Instance.Profile.Combiners.CompleteRankUp(combiner);
        }
    }
}
