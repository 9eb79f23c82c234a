/*
 * Sends the player's disabled notification preferences. The caller's sequence is stored as given
 * and only turned into an array in Execute, so it reflects the sequence's contents at that moment.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using comms;
using System.Collections.Generic;
using System.Linq;

namespace comms
{
	class UpdateDisabledNotificationsCommand : WolfServiceCommand
	{
		private IEnumerable<NotificationPref> disabledNotifications;

		public UpdateDisabledNotificationsCommand() : base()
		{
		}

		public static UpdateDisabledNotificationsCommand CreateAndEnqueue(IEnumerable<NotificationPref> disabledNotifications)
		{
			UpdateDisabledNotificationsCommand cmd = new UpdateDisabledNotificationsCommand();
			cmd.disabledNotifications = disabledNotifications;
			Session.Instance.Network.Enqueue(cmd);
			// Returns the queued command to the caller.
			return cmd;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.updateDisabledNotifications = new ReqUpdateDisabledNotifications();
			ArrayUtils.AddToArray<NotificationPref>(ref req.updateDisabledNotifications.disabledNotifications, disabledNotifications.ToArray());
		}
	}
}
