/*
 * Sends the player's switch names. The stored sequence is only materialized with ToArray when
 * Execute runs.
 */
using com.torvinex.wolf.commands;
using comms;
using System.Linq;
using System.Collections.Generic;

namespace comms
{
	class UpdateSwitchesCommand : WolfServiceCommand
	{
		private IEnumerable<string> switches;

		public UpdateSwitchesCommand() : base()
		{
		}

		public static UpdateSwitchesCommand CreateAndEnqueue(IEnumerable<string> switches)
		{
			UpdateSwitchesCommand cmd = new UpdateSwitchesCommand();
			cmd.switches = switches;
			Session.Instance.Network.Enqueue(cmd);
			return cmd;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.updateSwitches = new ReqUpdateSwitches();
			req.updateSwitches.switches = switches.ToArray();
		}
	}
}
