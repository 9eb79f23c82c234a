/*
 * Queues a nudge request for a contest, identified by its contest id, template id and stage id;
 * Execute only copies these ids into the request and changes no local state.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms {
	internal class NudgeContestCommand : WolfServiceCommand {
		private ContestTemplate contestTemplate;
		private ContestStage stage;
		private string contestId;

		public static void CreateAndEnqueue( string contestId, ContestTemplate contestTemplate, ContestStage stage ) {
			var cmd = new NudgeContestCommand{
				contestId = contestId,
				contestTemplate = contestTemplate,
				stage = stage
			};
			Session.Instance.Network.Enqueue( cmd );
		}

		protected override void Execute(WolfServiceReq req) {
			req.nudgeContest = new ReqNudgeContest{
				contestTemplateId = contestTemplate.id,
				contestId = contestId,
				stageId = stage.id
			};
		}
	}
}
