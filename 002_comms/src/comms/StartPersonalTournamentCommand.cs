using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Starts the contest for the player (or their alliance): the server answers whether it
	/// started and with the contest's state.
	/// </summary>
	public class StartPersonalTournamentCommand : StartContestCommand
	{
		public static void Start(ContestTemplate contest)
		{
			StartPersonalTournamentCommand command = new StartPersonalTournamentCommand();
			command.contest = contest;
			Session.Instance.StartCoroutine(command.StartContestCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.startPersonalTournament = new ReqStartContest { contestId = contest.id };
		}

		protected override StartStatus getStatus(WolfServiceResp resp)
		{
			return resp.startPersonalTournament == null ? StartStatus.alreadyStarted : resp.startPersonalTournament.status;
		}

		protected override ContestTO getContest(WolfServiceResp resp)
		{
			return resp.startPersonalTournament == null ? null : resp.startPersonalTournament.contest;
		}
	}
}
