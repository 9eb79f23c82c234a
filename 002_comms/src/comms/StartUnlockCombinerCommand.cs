/*
 * Queues a request to start unlocking a combiner; when the command runs, it writes the start time,
 * id and costs into the outgoing request and applies the spend and unlock timer to the local
 * profile at once.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	public class StartUnlockCombinerCommand : WolfServiceCommand
	{
		public static void CreateAndEnqueue(CombinerIdentity combiner)
		{
			// A null combiner enqueues nothing.
			if (combiner == null) {
				return;
			}
			
			var network = Session.Instance.Network;
			
			var command = new StartUnlockCombinerCommand();
			command.combiner = combiner;
			
			network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			DateTime startTime = ServerTime.Instance.GetCurrentTime();

			var profile = Session.Instance.Profile;

			// Add unlock combiner to request
			req.unlockCombiner = new ReqUnlockCombiner {
				startTime = DateUtils.DateTimeToUnixMSTimestamp( startTime ),
				combinerId = this.combiner.id,
				costs = this.combiner.unlockCosts,
			};

			//Spend unlock costs
			foreach( var resource in this.combiner.unlockCosts ) {
				profile.Resources.Spend(resource.type, resource.amount);
			}
			
			// Reuses the request's start time, so the local and sent times agree; a 300-second
			// unlock ends 300 seconds after start.
			DateTime unlockDoneTime = startTime.AddSeconds( this.combiner.unlockTimeInSeconds );
			profile.Combiners.StartUnlock( this.combiner.id, DateUtils.DateTimeToUnixMSTimestamp( unlockDoneTime ) );
			
		}

		private CombinerIdentity combiner;
	}
}
