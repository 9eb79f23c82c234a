/*
 * Reports the player's response to the rate-game prompt, with confirmed and dismissed times and
 * the client version string. All three values are captured at creation and copied into
 * ReqUpdateRateGame unchanged.
 */
using com.torvinex.wolf.commands;
using comms;
using com.torvinex.wolf.config;

namespace comms
{
	class UpdateRateGameCommand : WolfServiceCommand
	{
		private long rateGameConfirmedTime;
		private long rateGameDismissedTime;
		private string rateGameClientVersion;

		public UpdateRateGameCommand() : base()
		{
		}

		/// <summary>
		/// The values are not checked, so a null version string is passed through as it is.
		/// </summary>
		public static UpdateRateGameCommand CreateAndEnqueue(long rateGameConfirmedTime, long rateGameDismissedTime, string rateGameClientVersion)
		{
			UpdateRateGameCommand cmd = new UpdateRateGameCommand();
			cmd.rateGameConfirmedTime = rateGameConfirmedTime;
			cmd.rateGameDismissedTime = rateGameDismissedTime;
			cmd.rateGameClientVersion = rateGameClientVersion;
			Session.Instance.Network.Enqueue(cmd);
			return cmd;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.updateRateGame = new ReqUpdateRateGame()
			{
				rateGameConfirmedTime = rateGameConfirmedTime,
				rateGameDismissedTime = rateGameDismissedTime,
				rateGameClientVersion = rateGameClientVersion
			};
		}
	}
}
