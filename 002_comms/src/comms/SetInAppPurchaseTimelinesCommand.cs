using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Saves the state of the player's purchase offer timelines (which offer each has reached) on
	/// the server.
	/// </summary>
	public class SetInAppPurchaseTimelinesCommand : WolfServiceCommand
	{
		private TimelineStatusTO[] statuses;

		public static void CreateAndEnqueue(List<TimelineStatusTO> statuses)
		{
			SetInAppPurchaseTimelinesCommand command = new SetInAppPurchaseTimelinesCommand();
			command.statuses = statuses.ToArray();
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.setInAppPurchaseTimelines = new ReqSetInAppPurchaseTimelines { statuses = statuses };
		}
	}
}
