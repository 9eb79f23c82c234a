/*
 * Consumes an inventory reward and reports it to the server. The command either goes through the
 * network queue or runs directly as an RPC coroutine, which can show a quick-load transition until
 * the response arrives. In both paths Execute consumes the reward locally and attaches the
 * resulting data to the request. HandleMocked consumes through the inventory and releases any
 * transition lock.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    public class ConsumeInventoryCommand : WolfServiceCommand
    {
        private UserProfile profile;
        private BaseReward reward;
        private Transition.Lock transitionLock;
        private bool _isRPC;

        /// <summary>
        /// Only CreateAndExecute sets this, so queued commands are not RPC.
        /// </summary>
        internal override bool isRPC { get { return _isRPC; } }

        protected override void Execute( WolfServiceReq req )
        {
            req.consumeInventory = new ReqConsumeInventory()
            {
                reward = reward
            };
            //to prevent consumeInventory added to commandList, but that will block all frontend call (processing == true in WolfNetwork)
            req.type = ReqRepType.plainRequest;

            // consume returns a nullable result; when it has no value, the request is sent without
            // data.
            UserRecords.RewardResults? results = profile.Inventory.consume( reward );
            if ( results.HasValue )
            {
                req.consumeInventory.data = results.Value.PopulateToTO();
            }

            // This effectively gives the player a mission progress credit for stone consumption
            if (reward is CurrencyReward && reward.sourceType == RewardSourceType.stone)
            {
                Resource resource = ((CurrencyReward)reward).resource;
                ResourceTemplate resourceTemplate = ConfigUtils.GetResourceTemplateByType(resource.type);
                // Stone consumption credits the template's chest stat by the resource amount, so
                // consuming 50 adds 50. A resource with no template or no chestStatId adds
                // nothing.
                if (resourceTemplate != null && resourceTemplate.chestStatId != null)
                {
                    profile.Stats.AddStat(resourceTemplate.chestStatId.id, resource.amount);
                }
            }
        }

        /// <summary>
        /// Queued path: there is no transition lock and isRPC stays false; the command is returned
        /// to the caller.
        /// </summary>
        public static ConsumeInventoryCommand CreateAndEnqueue( UserProfile profile, BaseReward reward )
        {
            ConsumeInventoryCommand command = new ConsumeInventoryCommand();
            command.profile = profile;
            command.reward = reward;

            Session.Instance.Network.Enqueue( command );

            return command;
        }

        /// <summary>
        /// RPC path: skips the network queue and starts the base Execute coroutine on the session;
        /// the result object is not read here.
        /// </summary>
        public static void CreateAndExecute( UserProfile profile, BaseReward reward, bool withTransition = true )
        {
            Transition.Lock transitionLock = null;
            if ( withTransition )
            {
                transitionLock = Transition.Show( TransitionType.QuickLoad );
            }

            var command = new ConsumeInventoryCommand
            {
                profile = profile,
                reward = reward,
                transitionLock = transitionLock,
                _isRPC = true
            };

            var result = new WolfServiceResult();
            Session.Instance.StartCoroutine( command.Execute( result ) );
        }

        internal override void HandleResponse( WolfServiceResp resp )
        {
            // The lock is null when withTransition was false or the command was queued.
            if ( transitionLock != null )
            {
                transitionLock.Release();
            }
            base.HandleResponse( resp );
        }

        internal override void HandleMocked()
        {
            profile.Inventory.consume( reward );
            if ( transitionLock != null )
            {
                transitionLock.Release();
            }
        }
    }
}
