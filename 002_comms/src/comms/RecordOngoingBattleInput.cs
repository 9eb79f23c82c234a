/*
 * Two commands send details of a battle still being fought: one sends its start with a replay
 * object and battle type, and the other sends a batch of player inputs. Neither changes local
 * state; each only fills its field on the request.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Linq;

namespace comms
{
	internal class RecordOngoingBattleInput : WolfServiceCommand
	{
		private string battleId;

		private BattleType battleType;

		/// <summary>
		/// Kept as a sequence and turned into an array only in Execute, so it is read when the
		/// request is built, not when the command is queued.
		/// </summary>
		private System.Collections.Generic.IEnumerable<PlayerInputTO> playerInputs;

		public RecordOngoingBattleInput()
		{
		}

		public static void CreateAndEnqueue(string battleId, BattleType battleType, System.Collections.Generic.IEnumerable<PlayerInputTO> playerInputs)
		{
			RecordOngoingBattleInput recordOngoingBattleInput = new RecordOngoingBattleInput();
			recordOngoingBattleInput.battleId = battleId;
			recordOngoingBattleInput.playerInputs = playerInputs;
			recordOngoingBattleInput.battleType = battleType;
			Session.Instance.Network.Enqueue(recordOngoingBattleInput);
		}

		protected override void Execute(WolfServiceReq baseReq)
		{
			ReqRecordOngoingBattleInput reqRecordOngoingBattleInput = new ReqRecordOngoingBattleInput();
			reqRecordOngoingBattleInput.battleId = this.battleId;
			// The request's inputs array is filled through ArrayUtils.AddToArray with every
			// collected input.
			ArrayUtils.AddToArray<PlayerInputTO>(ref reqRecordOngoingBattleInput.inputs, Enumerable.ToArray<PlayerInputTO>(this.playerInputs));
			reqRecordOngoingBattleInput.battleType = this.battleType;
			baseReq.recordOngoingBattleInput = reqRecordOngoingBattleInput;
		}
	}

	internal class RecordOngoingBattleStart : WolfServiceCommand
	{
		private string battleId;

		private BattleReplayTO battleReplayTo;
		private BattleType battleType;

		public RecordOngoingBattleStart()
		{
		}

		public static void CreateAndEnqueue(string battleId, BattleType battleType, BattleReplayTO battleReplayTo)
		{
			RecordOngoingBattleStart recordOngoingBattleStart = new RecordOngoingBattleStart();
			recordOngoingBattleStart.battleId = battleId;
			recordOngoingBattleStart.battleType = battleType;
			recordOngoingBattleStart.battleReplayTo = battleReplayTo;
			Session.Instance.Network.Enqueue(recordOngoingBattleStart);
		}

		protected override void Execute(WolfServiceReq req)
		{
			WolfServiceReq wolfServiceReq = req;
			ReqRecordOngoingBattleStart reqRecordOngoingBattleStart = new ReqRecordOngoingBattleStart()
			{
				battleId = this.battleId,
				battleType = this.battleType,
				battleReplay = this.battleReplayTo
			};
			wolfServiceReq.recordOngoingBattleStart = reqRecordOngoingBattleStart;
		}
	}
}
