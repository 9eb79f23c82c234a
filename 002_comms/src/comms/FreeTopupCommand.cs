/*
 * Uses one free battle-stone top-up. The request asks for the stones cap as the amount, and the
 * local profile loses one free top-up and gains that amount.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Free topup.
    /// </summary>
    internal class FreeTopupCommand : WolfServiceCommand
    {
        /////////////////////////////////////////////////////////////////////
        public FreeTopupCommand()
        {

        }

        /////////////////////////////////////////////////////////////////////
        public static void CreateAndEnqueue()
        {
            Session.Instance.Network.Enqueue( new FreeTopupCommand());
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            // The amount is the configured stones cap cast to int, and it is added on top of the
            // current stones rather than setting them to the cap.
            req.freeTopup = new ReqFreeTopup()
            {
                amount = (int)Config.Shared.globals.stonesCap,
                resource = ResourceType.BATTLE_STONE
            };

            UserProfile profile = Session.Instance.Profile;

            profile.profileExtraTo.freeBattleStoneTopups -= 1;
            // Amount and resource are read back from the request, so the local change matches what
            // is sent.
            profile.Resources.Add(req.freeTopup.resource, req.freeTopup.amount);
        }
    }
}
