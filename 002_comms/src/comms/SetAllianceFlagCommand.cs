/*
 * CreateAndEnqueue queues a command whose Execute puts the flag into the request's setAllianceFlag
 * and also sets it right away on the local alliance info.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Sets the flag of the player's alliance.
	/// </summary>
	public class SetAllianceFlagCommand : WolfServiceCommand
	{
		private AllianceFlag flag;

		public static void CreateAndEnqueue(AllianceFlag flag)
		{
			var cmd = new SetAllianceFlagCommand();
			cmd.flag = flag;
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.setAllianceFlag = new ReqSetAllianceFlag
			{
				flag = flag
			};
			Alliance alliance = Session.Instance.MyAlliance;
			// A player with no alliance still sends the request; only the local update is skipped.
			if (alliance != null)
			{
				alliance.Info.SetFlag(flag);
			}
		}
	}
}
