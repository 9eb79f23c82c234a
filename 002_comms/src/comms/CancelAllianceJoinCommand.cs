/*
 * Queues a request that cancels the player's membership request for one alliance, identified by
 * its id.
 */
using com.torvinex.wolf.commands;

namespace comms
{
	public class CancelAllianceJoinCommand : WolfServiceCommand
	{
		private string allianceId;

		public CancelAllianceJoinCommand()
		{
		}

		public static void Enqueue(string allianceId)
		{
			var comm = new CancelAllianceJoinCommand { allianceId = allianceId };
			Session.Instance.Network.Enqueue(comm);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.cancelMembership = new ReqCancelMembership
			{
				allianceId = allianceId,
			};
		}
	}
}
