/*
 * Sends the player's alliance type, message of the day and motto. The values are read when Execute
 * runs, not when the command is queued.
 */
using System;
using com.torvinex.wolf.commands;
using comms;

namespace comms
{
	public class UpdateAllianceSettingsCommand : WolfServiceCommand
	{
		public UpdateAllianceSettingsCommand() : base()
		{
		}

		public static void CreateAndEnqueue()
		{
			// Without an alliance nothing is queued, because Execute dereferences MyAlliance.
			if (Session.Instance.MyAlliance == null)
			{
				return;
			}

			UpdateAllianceSettingsCommand cmd = new UpdateAllianceSettingsCommand();
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Alliance alliance = Session.Instance.MyAlliance;
			req.updateAllianceSettings = new ReqUpdateAllianceSettings()
			{
				type	= alliance.Info.Type,
				motd	= alliance.Info.MotD,
				moto	= alliance.Info.Motto,

			};
		}
	}
}
