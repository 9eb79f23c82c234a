using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Starts the contest for the player (or their alliance): the server answers whether it
	/// started and with the contest's state.
	/// </summary>
	public class StartKingdomLeagueCommand : StartContestCommand
	{
		public static void Start(ContestTemplate contest)
		{
			StartKingdomLeagueCommand command = new StartKingdomLeagueCommand();
			command.contest = contest;
			Session.Instance.StartCoroutine(command.StartContestCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.startKingdomLeague = new ReqStartContest { contestId = contest.id };
		}

		protected override StartStatus getStatus(WolfServiceResp resp)
		{
			return resp.startKingdomLeague == null ? StartStatus.alreadyStarted : resp.startKingdomLeague.status;
		}

		protected override ContestTO getContest(WolfServiceResp resp)
		{
			return resp.startKingdomLeague == null ? null : resp.startKingdomLeague.contest;
		}
	}
}
