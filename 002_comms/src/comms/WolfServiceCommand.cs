/*
 * Base for game service commands, with a static registry that maps each request type to its
 * command class in both directions. A command builds its WolfServiceReq in BuildReq, where the
 * subclass fills it in Execute between two resource snapshots. It then either enqueues itself
 * without callbacks or sends itself with response and offline callbacks. The network later calls
 * HandleResponse, HandleOffline or HandleMocked. Stored requests are turned back into commands
 * through Recreate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.network.proto;

namespace comms
{
	/// <summary>
	/// Abstract base class for wolf service commands.
	/// </summary>
	public abstract class WolfServiceCommand
	{
		/// <summary>
		/// Maps a request type to its command class; Recreate uses it to rebuild stored commands.
		/// </summary>
		private static Dictionary<ReqRepType, Type> typeCommands;
		/// <summary>
		/// Maps a command class to its request type; BuildReq uses it to stamp the request's type.
		/// </summary>
		private static Dictionary<Type, ReqRepType> commandTypes;
	
		// Called by command. Set parameters which are derived from the command's derived attributes.
		protected abstract void Execute(WolfServiceReq req);   
	
		/// <summary>
		/// Set by BuildReq for new commands or by Reload for recreated ones, and null until one of
		/// them runs.
		/// </summary>
		private WolfServiceReq req;
		
		protected WolfServiceCommand()
		{
			
		}
		
		/// <summary>
		/// Stored after BuildReq by Execute(onResponse, onOffline) and called from HandleResponse.
		/// The private setter keeps subclasses from replacing it.
		/// </summary>
		protected System.Action<WolfServiceResp> onResponseDelegate
		{
			get;
			private set;
		}
		/// <summary>
		/// Called from HandleOffline and, through it, from HandleMocked.
		/// </summary>
		protected System.Action onOfflineDelegate
		{
			get;
			private set;
		}	

		// override for RPC commands
		internal virtual bool isRPC
		{
			// True only when a response callback is stored. Queued and reloaded commands therefore
			// report false unless a subclass overrides this.
			get
			{
				return onResponseDelegate != null;
			}
		}		
		
		// auditing commands
		internal bool isAudit
		{
			get
			{
				// Always the opposite of isRPC, including any override of it.
				return !isRPC;
			}
		}	
		
		// access to the request sent by this unique command.
		internal WolfServiceReq Req
		{
			get
			{
				return req;
			}
		}

		// used when loading commands from storage.
		internal virtual void Reload(WolfServiceReq req)
		{
			// Only the request is restored. The delegates stay null, so a recreated command has no
			// caller to notify.
			this.req = req;
		}	
	
		static WolfServiceCommand()
		{
			// A command class must be registered here before BuildReq can stamp its type or
			// Recreate can rebuild it. This runs once, before the class is first used.
			typeCommands = new Dictionary<ReqRepType, Type>();
			commandTypes = new Dictionary<Type, ReqRepType>();

			Register<SyncCommand> (ReqRepType.syncReq);
			Register<EditVillageCommand> (ReqRepType.villageEditReq);
			Register<FindPlayerToAttackPvPCommand> (ReqRepType.matchMakeReq);
			Register<NamePlayerCommand>(ReqRepType.setPlayerNameReq);
			Register<SaveBattleCommand>(ReqRepType.saveBattleReq);
			Register<StartBuildingCommand>(ReqRepType.startBuildingReq);
			Register<StartUpgradeBuildingCommand>(ReqRepType.startUpgradeBuildingReq);
			Register<FinishBuildingWorkCommand>(ReqRepType.finishBuildingReq);
			Register<StartUpgradeTroopStageCommand>(ReqRepType.startUpgradeTroopStageReq);	
			Register<FinishUpgradeTroopStageCommand>(ReqRepType.finishUpgradeTroopStageReq);	
			Register<PayToSkipUpgradeTroopStageCommand>(ReqRepType.payToSkipUpgradeTroopStageReq);
			Register<BuyResourceCommand>(ReqRepType.buyResourceReq);
			Register<BuyChestCommand>(ReqRepType.buyChestReq);
			Register<UpdatePreviousBattleSetupCommand>(ReqRepType.updatePreviousBattleSetupReq);
			Register<UpdateDisabledNotificationsCommand>(ReqRepType.updateDisabledNotificationsReq);
			Register<UpdateSwitchesCommand>(ReqRepType.updateSwitchesReq);
            Register<UpdateRateGameCommand>(ReqRepType.updateRateGameReq);
			Register<UpdatePushNotificationTimesCommand>(ReqRepType.updatePushNotificationTimesReq);
			Register<PayToSkipBuildingWorkCommand>(ReqRepType.paytoskipBuildingReq);
			Register<HarvestResourceCommand>(ReqRepType.harvestResourceReq);
			Register<SendChatCommand>(ReqRepType.sendChatReq);
			Register<GetChatCommand>(ReqRepType.getChatReq);
			Register<PollCommand>(ReqRepType.pollReq);
			Register<HarvestStonesCommand>(ReqRepType.harvestStonesReq);
			Register<ReconcileAttacksCommand>(ReqRepType.reconcileAttacksReq);
			Register<ClaimRewardCommand>(ReqRepType.claimRewardReq);
			Register<CreateAllianceCommand>(ReqRepType.createAllianceReq);
			Register<RequestJoinAllianceCommand>(ReqRepType.requestJoinAllianceReq);
			Register<LeaveAllianceCommand>(ReqRepType.leaveAllianceReq);
			Register<GetAllianceMembersCommand>(ReqRepType.getAllianceMembersReq);
			Register<GetOnlineStatusCommand>(ReqRepType.getOnlineStatusReq);
			Register<ChangeAllianceRoleCommand>(ReqRepType.changeAllianceRoleReq);
			Register<KickAllianceMemberCommand>(ReqRepType.kickAllianceMemberReq);
			Register<GetAllianceProjectsCommand>(ReqRepType.getAllianceProjectsReq);
			Register<ContributeToAllianceProjectCommand>(ReqRepType.contributeAllianceProjectReq);
			Register<StartKingdomLeagueCommand>(ReqRepType.startKingdomLeagueReq);
			Register<StartPersonalTournamentCommand>(ReqRepType.startPersonalTournamentReq);
			Register<StartEliteModeCommand>(ReqRepType.startEliteModeReq);
			Register<NudgeContestCommand>(ReqRepType.nudgeContestReq);
			Register<GetWarProgressCommand>(ReqRepType.getWarProgressReq);
			Register<AttackWarNodeCommand>(ReqRepType.attackWarNodeReq);
			Register<ClaimChestCommand>(ReqRepType.claimChestReq);
			Register<ReplayAttackCommand>(ReqRepType.replayAttackReq);
			Register<GetLeaderboardDashboardCommand>(ReqRepType.getLeaderboardDashboardReq);
			Register<GetLeaderboardCommand>(ReqRepType.getLeaderboardReq);
			Register<SetPersonalFlagCommand>(ReqRepType.setPersonalFlagReq);
			Register<SetAllianceFlagCommand>(ReqRepType.setAllianceFlagReq);
			Register<GetPlayerCommand>(ReqRepType.getPlayerReq);
			Register<PayToSkipContestCommand>(ReqRepType.payToSkipContestReq);
			Register<CompleteQuestCommand>(ReqRepType.completeQuestReq);
			Register<RegisterDeviceCommand>(ReqRepType.registerDeviceReq);
			Register<SearchAllianceCommand>(ReqRepType.searchAllianceReq);
			Register<UpdateAllianceSettingsCommand>(ReqRepType.updateAllianceSettingReq);
			Register<ApproveMembershipCommand>(ReqRepType.approveMembershipReq);
			Register<ClaimMembershipCommand>(ReqRepType.claimMembershipReq);
			Register<PayForBattleCommand>(ReqRepType.payForBattleReq);
			Register<ChargeBuildingCommand>(ReqRepType.chargeBuildingReq);
			Register<ReconcileEliteStageCommand>(ReqRepType.reconcileEliteStageReq);
			Register<StartPurchaseCommand>(ReqRepType.sendIapStartPurchase);
			Register<ConsumePurchaseCommand>(ReqRepType.sendIapConsumePurchase);
			Register<FreeTopupCommand>(ReqRepType.sendIapFreeTopup);
			Register<SetInAppPurchaseTimelinesCommand>(ReqRepType.setInAppPurchaseTimelineReq);
			Register<StartCampaignCommand>(ReqRepType.startOfflineModeReq);
			Register<SaveCampaignCommand>(ReqRepType.saveOfflineModeReq);
			Register<ConsumeInventoryCommand>(ReqRepType.consumeInventoryReq);
			Register<StashRewardCommand>(ReqRepType.stashRewardReq);
			Register<PayToSkipAllianceProjectCooldownCommand>(ReqRepType.payToSkipAllianceProjectCooldownReq);
			Register<UpdateRoostersCommand>(ReqRepType.updateRoostersReq);
			Register<ReportOffenceCommand>(ReqRepType.reportOffenceReq);
			Register<GetAllianceRecommendationsCommand>(ReqRepType.getAllianceRecommendationsReq);
			Register<RecordOngoingBattleStart>(ReqRepType.recordOngoingBattleStartReq);
			Register<RecordOngoingBattleInput>(ReqRepType.recordOngoingBattleInputReq);
			Register<RedeemPromoCode>(ReqRepType.redeemPromoCodeReq);
			Register<SelectFactionCommand>(ReqRepType.selectFactionReq);
			Register<ConfirmFactionCommand>(ReqRepType.confirmFactionReq);
			Register<UpgradeTroopInstantCommand>(ReqRepType.upgradeTroopInstantReq);
			Register<UnlockWorkshopSlotCommand>(ReqRepType.unlockWorkshopSlotReq);
			Register<UpdatePlayerLevelCommand>(ReqRepType.updatePlayerLevelReq);
			Register<AssignTroopToBuildingCommand>(ReqRepType.assignTroopToBuildingReq);
			Register<SwitchBuildingVariantCommand>(ReqRepType.switchBuildingVariantReq);
			Register<UpgradeTechniqueCommand>(ReqRepType.upgradeTechniqueReq);
			Register<AbdicateAllianceRoleCommand>(ReqRepType.abdicateAllianceRoleReq);
			Register<CancelAllianceJoinCommand>(ReqRepType.cancelAllianceJoinReq);
			Register<PreSyncCommand>(ReqRepType.preSyncReq);
			Register<ClaimTutorialGiftCommand>(ReqRepType.claimTutorialGiftReq);
			Register<PayToSkipTroopReturnTimeCommand>(ReqRepType.payToSkipTroopReturnTimeReq);
			Register<ConsumeChestCommand>(ReqRepType.consumeChestReq);
			Register<ScoutWarRivalCommand> (ReqRepType.scoutWarRivalReq);
			Register<GetPointsEventContributionLeaderboard>(ReqRepType.personalLabLeaderboardReq);
			Register<StartUnlockCombinerCommand>(ReqRepType.startUnlockCombinerReq);
			Register<PayToSkipUnlockCombinerCommand>(ReqRepType.payToSkipUnlockCombinerReq);
			Register<GetPointsEventTierLeaderboard>(ReqRepType.allianceLabLeaderboardReq);
			Register<LevelUpCombinerCommand>(ReqRepType.levelUpCombinerReq);
			Register<FinishLevelUpCombinerCommand>(ReqRepType.finishLevelUpCombinerReq);
			Register<ActivateCombinerLabCommand>(ReqRepType.activateCombinerLabReq);
			Register<RankUpCombinerCommand>(ReqRepType.rankUpCombinerReq);
			Register<FinishRankUpCombinerCommand>(ReqRepType.finishRankUpCombinerReq);
			Register<UpdateKochavaAttributionCommand>(ReqRepType.updateKochavaAttributionReq);
			Register<CheckOrderDroppingCommand>(ReqRepType.checkOrderDroppingReq);
		}
		
		internal static void Register<CommandType>(ReqRepType type) where CommandType : WolfServiceCommand
		{
			// Indexer assignment overwrites, so a repeated type or class replaces the earlier
			// entry in that dictionary only. For example, registering B for a type already held by
			// A makes typeCommands map the type to B, while commandTypes keeps A and adds B, both
			// pointing to that type.
			typeCommands[type] = typeof(CommandType);
			commandTypes[typeof(CommandType)] = type;
		}

		/// <summary>
		/// Call to recreate a command from a request, like when loading from storage.
		/// </summary>
		public static WolfServiceCommand Recreate(WolfServiceReq req)
		{
			Type type = null;
			WolfServiceCommand command = null;
			// Unknown types are logged and return null, so callers must handle a null command.
			if (typeCommands.TryGetValue(req.type, out type))
			{
				// Activator.CreateInstance(Type) needs a public parameterless constructor on the
				// registered class.
				command = (WolfServiceCommand)Activator.CreateInstance(type);
				command.Reload(req);
			}
			else
			{
				Logger.WarnCh("commQ", "Failed to find class for ", req.type);
			}

			return command;
		}
	
		/// <summary>
		/// Always replaces any previous request, so each Queue or Execute call on a command builds
		/// a fresh one.
		/// </summary>
		internal void BuildReq()
		{
			req = new WolfServiceReq();
			// The dictionary indexer throws KeyNotFoundException when the concrete class was never
			// registered.
			req.type = commandTypes[GetType()];
			req.timestamp = ServerTime.Instance.GetCurrentTimeLong();
			UserProfile profile = Session.Instance.Profile;
			if (profile != null)
			{
				// Resources are snapshotted before and after the subclass's Execute, so any change
				// it makes to the profile's resources shows as the difference between preResources
				// and postResources. With no profile, both stay unset.
				ArrayUtils.AddToArray(ref req.preResources, profile.Resources.CreateTos().ToArray());
			}
			Execute(req);
			if (profile != null)
			{
				ArrayUtils.AddToArray(ref req.postResources, profile.Resources.CreateTos().ToArray());
			}
		}
	
		/// <summary>
		/// Command to the network without a response from the server.
		/// </summary>
		public void Queue()
		{
			// The request is built before the network queue sees the command. No delegates are
			// set, so the command counts as an audit command.
			BuildReq();
			Session.Instance.Network.Enqueue(this);
		}
	
		/// <summary>
		/// Command the server with a response callback. Useful for synchronous forced connectivity commands.
		/// </summary>
		public void Execute(Action<WolfServiceResp> onResponse, Action onOffline)
		{
			BuildReq();
			// The delegates are set after BuildReq and before the hand-off, so isRPC is already
			// true when the network receives the command.
			onResponseDelegate = onResponse;
			onOfflineDelegate = onOffline;
			Session.Instance.Network.Execute(this);
		}
	
		private void AddLog()
		{
		}
		
		/// <summary>
		/// Enumerate commmands for use within a coroutine.
		/// </summary>
		public IEnumerator Execute(WolfServiceResult result)
		{
			// Either callback sets Finished, and the loop yields one frame at a time until it
			// does. Response or Offline then tells the caller which path ran.
			Execute(
				(WolfServiceResp resp) => 
					{ 
						result.Response = resp;
						result.Finished = true;
					}, 
				() => 
					{ 
						result.Offline = true;
						result.Finished = true;
					});
			while (!result.Finished)
			{
				yield return null;
			}
		}
	
		// Provide low-level framework handling by overriding.
		internal virtual void HandleResponse(WolfServiceResp resp)
		{
			// Null when the command was queued or reloaded; in that case a response is ignored
			// here.
			if (onResponseDelegate != null)
            {
                onResponseDelegate(resp);
            }
		}

		// Provide low-level framework handling by overriding.
		internal virtual void HandleOffline()
		{
			if (onOfflineDelegate != null)
            {
                onOfflineDelegate();
            }
		}
		
		internal virtual void HandleMocked()
		{
			// A mocked command takes the offline path, so it reaches the offline callback and
			// never the response one.
			HandleOffline();
		}
	}
}
