/*
 * Queues a request that sends the current ads tracking ids to the service, but only while the
 * session has a profile.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;


namespace comms
{
	public class UpdateKochavaAttributionCommand : WolfServiceCommand
	{
		public static void CreateAndEnqueue()
		{
			if (Session.HasProfile) {
				Session.Instance.Network.Enqueue(new UpdateKochavaAttributionCommand());
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			// The ids are gathered when the command executes, not when it is enqueued.
			AdsTrackingId tracking = SyncCommand.CreateAdsTrackingId();

			req.updateKochavaAttribution = new ReqUpdateKochavaAttribution
			{
				trackingId = tracking                                       // id's for tracking (kochava)
			};

		}
	}
}
