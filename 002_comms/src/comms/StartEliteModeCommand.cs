using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Starts the contest for the player (or their alliance): the server answers whether it
	/// started and with the contest's state.
	/// </summary>
	public class StartEliteModeCommand : StartContestCommand
	{
		public static void Start(ContestTemplate contest)
		{
			StartEliteModeCommand command = new StartEliteModeCommand();
			command.contest = contest;
			Session.Instance.StartCoroutine(command.StartContestCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.startEliteMode = new ReqStartContest { contestId = contest.id };
		}

		protected override StartStatus getStatus(WolfServiceResp resp)
		{
			return resp.startEliteMode == null ? StartStatus.alreadyStarted : resp.startEliteMode.status;
		}

		protected override ContestTO getContest(WolfServiceResp resp)
		{
			return resp.startEliteMode == null ? null : resp.startEliteMode.contest;
		}
	}
}
