/*
 * Reports when the player confirmed or dismissed the push-notification prompt. The two long values
 * are stored when the command is created and copied into the request unchanged when Execute runs.
 */
using com.torvinex.wolf.commands;
using comms;

namespace comms
{
	class UpdatePushNotificationTimesCommand : WolfServiceCommand
	{
		private long pushNotificationConfirmedTime;
		private long pushNotificationDismissedTime;

		public UpdatePushNotificationTimesCommand() : base()
		{
		}

		/// <summary>
		/// Both timestamps are passed through as given, with no validation or conversion.
		/// </summary>
		public static UpdatePushNotificationTimesCommand CreateAndEnqueue(long pushNotificationConfirmedTime, long pushNotificationDismissedTime)
		{
			UpdatePushNotificationTimesCommand cmd = new UpdatePushNotificationTimesCommand();
			cmd.pushNotificationConfirmedTime = pushNotificationConfirmedTime;
			cmd.pushNotificationDismissedTime = pushNotificationDismissedTime;
			Session.Instance.Network.Enqueue(cmd);
			return cmd;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.updatePushNotificationTimes = new ReqUpdatePushNotificationTimes()
			{
				pushNotificationConfirmedTime = pushNotificationConfirmedTime,
				pushNotificationDismissedTime = pushNotificationDismissedTime
			};
		}
	}
}
