/*
 * Requests one alliance's contribution leaderboard for a points event and hands the result to the
 * success callback, or calls the offline callback.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms {
	internal class GetPointsEventContributionLeaderboard : WolfServiceCommand {
		private string allianceId;
		private string eventId;

		public static GetPointsEventContributionLeaderboard Request(string allianceId, string eventId, System.Action<LeaderboardDataTO> onSuccess, System.Action onOffline) {
			var cmd = new GetPointsEventContributionLeaderboard {
				allianceId = allianceId,
				eventId = eventId
			};
			// The success callback gets only the nested leaderboard, not the whole response. The
			// command is returned after Execute has been called on it.
			cmd.Execute(resp => { onSuccess(resp.contributionLeaderboard.leaderboard); }, onOffline);

			return cmd;
		}

		protected override void Execute(WolfServiceReq req) {
			req.contributionLeaderboard = new ReqPointsEventContributionLeaderboard {
				allianceId = allianceId,
				eventId = eventId
			};
		}
	}
}
