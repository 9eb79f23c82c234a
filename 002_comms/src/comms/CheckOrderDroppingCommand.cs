/*
 * Sends a check-order-dropping request carrying the current player's clide, logged on the iap
 * channel when queued. The response is left entirely to base handling.
 */
using com.torvinex.wolf.commands;
using UnityEngine;

namespace comms
{
	class CheckOrderDroppingCommand : WolfServiceCommand
	
	{
		public CheckOrderDroppingCommand()
		{
		}

		/// <summary>
		///     Create req.checkOrderDropping, and add command to queue.
		/// </summary>
		public static void CreateAndEnqueue()
		{
			var command = new CheckOrderDroppingCommand();
			Session.Instance.Network.Enqueue(command);
			Logger.WarnCh("iap", "Check Order Dropping");
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.checkOrderDropping = new ReqCheckOrderDropping { clide = Session.Instance.Profile.Clide, };
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			base.HandleResponse(resp);
		}
	}
}
