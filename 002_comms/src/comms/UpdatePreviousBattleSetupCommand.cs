/*
 * Records the squad selections from the last battle setup. The caller's array reference goes into
 * the request without being copied, so later changes to it made before Execute runs are sent too.
 */
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;
using comms;

namespace comms
{
	class UpdatePreviousBattleSetupCommand : WolfServiceCommand
	{
		private BattleSetupTO[] squadSelections = null;

		public UpdatePreviousBattleSetupCommand() : base()
		{
		}

		public static UpdatePreviousBattleSetupCommand CreateAndEnqueue(BattleSetupTO[] squadSelections)
		{
			UpdatePreviousBattleSetupCommand cmd = new UpdatePreviousBattleSetupCommand();
			cmd.squadSelections = squadSelections;
			Session.Instance.Network.Enqueue(cmd);
			return cmd;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.updatePreviousBattleSetup = new ReqUpdatePreviousBattleSetup()
			{
				squadSelections = squadSelections
			};
		}
	}
}
