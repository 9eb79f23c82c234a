/*
 * Attacks a war node through the shared attack flow. StartCoroutine builds a command for one node
 * and runs the base coroutine. Execute tells an in-progress war that the player started attacking
 * and fills the request with the node id. A non-None status in the response means the attack was
 * refused; it is kept so OnFailed can choose its message. On success, the war setup is applied and
 * the battle cost is queued against the battle id instead of being charged here.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	internal class AttackWarNodeCommand : AttackPlayerCommand
	{
		private WarNodeTO node;
		private RespAttackContestNode.AttackContestNodeStatus respStatus;

		public AttackWarNodeCommand()
		{
		}

		public static Coroutine StartCoroutine(WarNodeTO node)
		{
			var command = new AttackWarNodeCommand
			{
				node = node,
			};
			return Session.Instance.StartCoroutine(command.GetAndFightCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			// Only a war in the in-progress stage is notified; the request is built in every case.
			var war = Session.Instance.Contests.War;
			if (war is WarStageInProgress)
			{
				Session.Instance.Contests.War.OnPlayerStartAttackNode(
					Session.Instance.Profile, node.nodeId);
			}

			req.attackContestNode = new ReqAttackContestNode
			{
				contestNodeId = node.nodeId,
			};
		}

		protected override void PrepareWorldSetup(PVPWorldSetup setup)
		{
			SetupWorldSetupForWar(setup, node);
			DoPayForBattle(setup);
		}

		private static void DoPayForBattle(PVPWorldSetup setup)
		{
			// Battle stones count as enabled when no feature flags are configured.
			bool battleStoneFlag = Config.Shared.featureFlags == null || Config.Shared.featureFlags.battleStones;
			if (battleStoneFlag)
			{
				var allianceConfig = Session.Instance.MyAlliance.Info.GetLeagueLevelConfig();
				// Without a league-level config, nothing is queued for payment.
				if (allianceConfig == null)
					return;
				var battleCost = allianceConfig.battleCost;

				// queue up the cost of the war battle
				PayForBattleCommand.EnqueueForWarNode(setup.battleId, battleCost);
			}
		}

		protected override PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result)
		{
			var resp = result.Response;
			// Any status other than None is stored and turned into a null target, which makes the
			// base coroutine call OnFailed.
			if (resp != null && resp.attackContestNode != null && resp.attackContestNode.status != RespAttackContestNode.AttackContestNodeStatus.None)
			{
				respStatus = resp.attackContestNode.status;
				return null; // war ended
			}

			return resp == null || resp.attackContestNode == null ? null : resp.attackContestNode.playerToAttack;
		}

		protected override void OnFailed(WolfServiceResult result)
		{
			var dialog = BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
			{
				Title = Lang.Tran("attackcontestnode-fail-title", "Could not attack player"),
				Headline = Lang.Tran("attackcontestnode-fail-headline", "Sorry!"),
				Body = Lang.Tran("attackcontestnode-fail-" + respStatus.ToString().ToLower(), "The war has ended"),
			});
			// Closing the dialog always returns the player to their home world.
			dialog.Closed += d => Session.Instance.Scenes.GoToHomeWorld();
		}

		/// <summary>
		/// The league config's battle cost is used; null skips the payment step in the base
		/// coroutine.
		/// </summary>
		protected override Resource BattleStoneCost()
		{
			var ally = Session.Instance.MyAlliance;
			var leagueConfig = ally.Info.GetLeagueLevelConfig();
			return leagueConfig == null ? null : leagueConfig.battleCost;
		}

		protected override int RecommendedPower()
		{
			return 0;
		}

		protected override string GetBattleZoneId()
		{
			return "NA";
		}
	}
}
